/*
 * Kicks its Rigidbody2D upward when a projectile from another owner enters its trigger; colliders
 * tagged FOV are ignored.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class JugglableObject : MonoBehaviour
{
    [SerializeField]
    private GameConstants.Owner owner;

    private Rigidbody2D rigidBody;
    void Start()
    {
        rigidBody = GetComponent<Rigidbody2D>();
    }
    
    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("FOV"))
        {
            return;
        }
               
        // The search also covers parents, so a projectile's child colliders count as hits.
        Projectile p = other.GetComponentInParent<Projectile>();
        if(p != null)
        {
            if(p.owner != owner)
            {
                // A single upward impulse of 100 for each entering trigger.
                rigidBody.AddForce(Vector2.up * 100, ForceMode2D.Impulse);
            }
        }
    }
}
