/*
 * Lands a dropped trap on the ground: a ground trigger freezes its body and snaps it to the
 * ground's height. When the object is disabled, it reports itself through trapDisable so a
 * listener can reclaim it.
 */
using UnityEngine;

public class PlayerTrap : MonoBehaviour
{
    new Rigidbody2D rigidBody;

    public delegate void OnTrapDisable(GameObject g);
    public OnTrapDisable trapDisable;

    void Start()
    {
        rigidBody = GetComponent<Rigidbody2D>();
    }


    void Update()
    {
    }

    void OnDisable()
    {
        // Hands this GameObject to whichever method was stored in trapDisable.
        trapDisable(this.gameObject);
    }

    protected void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("GROUND"))
        {
            rigidBody.isKinematic = true;
            rigidBody.velocity = Vector2.zero;
            // Takes y from the ground object's transform; the two-argument Vector3 sets z to 0.
            rigidBody.transform.position = new Vector3(
            rigidBody.transform.position.x,
            other.transform.position.y);
        }
    }
}
