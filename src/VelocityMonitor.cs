/*
 * Displays the velocity of the parent Rigidbody2D as text, updated every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class VelocityMonitor : MonoBehaviour
{

	Rigidbody2D rigidBody;
	Text text;

	void Start ()
	{
		rigidBody = GetComponentInParent<Rigidbody2D> ();
		text = GetComponent<Text> ();
	}

	void Update ()
	{
		text.text = rigidBody.velocity.ToString ();
	}
}
