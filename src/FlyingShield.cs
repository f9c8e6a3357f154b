/*
 * Moves a shield toward a random point inside the air obstruction area while its animator is in an
 * IDLE tagged state, and holds its rigidbody still in that state.
 */
using UnityEngine;

public class FlyingShield : MonoBehaviour
{
	private GameObject flyArea;
	
	private Animator animator;
	
	private Vector3 targetPosition;
	
	private Rigidbody2D rigidBody;
	
	void Start ()
	{
		flyArea = GameObject.FindGameObjectWithTag("AIR_OBSTRUCTIONS_AREA");
		
		Collider2D collider = flyArea.GetComponent<Collider2D>();
		
		animator = GetComponent<Animator>();
		rigidBody = GetComponent<Rigidbody2D>();
		
		// The point comes from the collider's axis-aligned bounds, so for a non-rectangular area
		// it can land outside the shape itself.
		float x = Random.Range(collider.bounds.min.x, collider.bounds.max.x);
		float y = Random.Range(collider.bounds.min.y, collider.bounds.max.y);
		
		targetPosition = new Vector3(x, y, transform.position.z);
	}
	
	void FixedUpdate()
	{
		AnimatorStateInfo animInfo = animator.GetCurrentAnimatorStateInfo(0);
		
		if (animInfo.IsTag("IDLE"))
		{
			rigidBody.isKinematic = true;
			rigidBody.velocity = Vector2.zero;
		}
	}
	
	void Update ()
	{
		AnimatorStateInfo animInfo = animator.GetCurrentAnimatorStateInfo(0);
		
		animator.speed = LevelManager.EnemyTimeScale;
		
		if (animInfo.IsTag("IDLE"))
		{
			transform.position = Vector3.MoveTowards(transform.position, targetPosition,  Time.deltaTime * 20f * LevelManager.EnemyTimeScale);
		}
	}
}
