/*
 * Makes an enemy throw an absorber ball when it enters an ATTACK_SPOT trigger: the trigger fires
 * the THROW animation, and ThrowProjectile spawns the ball at absorberBallSource.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class EnemyScavenger : MonoBehaviour
{
    [SerializeField]
    private GameObject absorberBallPrefab;

    [SerializeField]
    private Transform absorberBallSource;

    [SerializeField]
    private Vector2 throwForceMin;

    [SerializeField]
    private Vector2 throwForceMax;

    private Animator animator;

    void Start ()
    {
        animator = GetComponent<Animator>();
	}
	
	void Update ()
    {
	}

    public void ThrowProjectile()
    {
        GameObject projectile = Instantiate(absorberBallPrefab, absorberBallSource.position, Quaternion.identity);
        Rigidbody2D rb2D = projectile.GetComponent<Rigidbody2D>();

        // Each component is drawn independently between the min and max vectors, then applied as
        // one impulse so the ball leaves at once.
        Vector2 force = new Vector2(Random.Range(throwForceMin.x, throwForceMax.x), Random.Range(throwForceMin.y, throwForceMax.y));
        rb2D.AddForce(force, ForceMode2D.Impulse);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("ATTACK_SPOT"))
        {
            animator.SetTrigger("THROW");
        }
    }
}
