/*
 * Arrow-shooting assist that scans for a target each physics step and fires at it. When the base
 * class reports an active session and there is ammo and the cooldown has passed, it casts a ray
 * leftward from the "BARN" object. The first enemy hit that accepts projectiles costs one ammo,
 * has its position stored and triggers the "ATTACK" animation. ThrowProjectile later spawns a
 * straight arrow aimed at that stored position.
 */
using UnityEngine;

public class AssistKiki : AssistUpgrade
{
    [SerializeField]
    private Transform lineOfSight;

    private Vector3 target;

    // Start is called before the first frame update
    private void Start()
    {
        base.Start();

        // Overrides any inspector value, so the ray always starts at the scene object named
        // "BARN".
        lineOfSight = GameObject.Find("BARN").transform;
    }

    // Update is called once per frame
    private void FixedUpdate()
    {
        if (IsActive() && ammo > 0 && LevelManager.Tick - timer >= cooldown)
        {
            // Infinite distance with a fixed layer mask, so only colliders on the masked layer can
            // be hit, however far away.
            RaycastHit2D hit = Physics2D.Raycast(lineOfSight.position, Vector2.left, Mathf.Infinity, 512);

            if (hit.collider != null)
            {
                Enemy e = hit.collider.gameObject.GetComponentInParent<Enemy>();

                if (e != null && e.collideablePart.IgnoreProjectile == false)
                {
                    ammo--;
                    // ThrowProjectile aims at this saved position, not at where the enemy stands
                    // when the arrow spawns.
                    target = e.transform.position;
                    animator.SetTrigger("ATTACK");
                    timer = LevelManager.Tick;
                }
            }
        }
    }

    public override void ThrowProjectile()
    {
        GameObject arrow = Instantiate(projectilePrefab, projectileSource.position, Quaternion.identity);

        ProjectileStraight ps = arrow.GetComponent<ProjectileStraight>();
        ps.owner = GameConstants.Owner.PLAYER;
        ps.SetTarget(target);
    }
}
