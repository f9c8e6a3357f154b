/*
 * Catapult assist that loads while idle and fires only when the field is crowded. Each frame it
 * reads animator layer 1, keeps the base ammo sync running, and then checks two rules. It spends
 * ammo on "ATTACK" once five or more "ENEMY" tagged objects exist. It sets "SPAWN" while the idle
 * state plays and ammo remains. ThrowProjectile launches the boulder, clears "SPAWN" and sets
 * "LAUNCH".
 */
using UnityEngine;

public class AssistMonom : AssistUpgrade
{
    private const int layerBullet = 2;

    // Start is called before the first frame update
    private void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    private void Update()
    {
        // The state is read before base.Update, which may set the animator's AMMO to zero on this
        // same frame.
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(1);

        base.Update();

        if (IsActive())
        {
            if (ammo > 0 && LevelManager.Tick - timer >= cooldown)
            {
                GameObject[] enemies = GameObject.FindGameObjectsWithTag("ENEMY");
                // For example, four tagged enemies do nothing, while five spend one ammo and
                // restart the cooldown.
                if (enemies.Length >= 5)
                {
                    ammo--;
                    animator.SetTrigger("ATTACK");
                    timer = LevelManager.Tick;
                }
            }

            // "SPAWN" is set again on every frame the idle state plays, as long as ammo remains.
            if (info.IsName("catapult_idle") && ammo > 0)
            {
                animator.SetTrigger("SPAWN");
            }
        }
    }

    public override void ThrowProjectile()
    {
        GameObject boulder = Instantiate(projectilePrefab, projectileSource.position, Quaternion.identity);

        Projectile p = boulder.GetComponent<Projectile>();
        p.owner = GameConstants.Owner.PLAYER;
        Vector2 force = new Vector2(-130, 50);
        p.GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Impulse);

        // Clearing "SPAWN" keeps a trigger that is still set from firing the spawn again after the
        // launch.
        animator.ResetTrigger("SPAWN");
        animator.SetTrigger("LAUNCH");
    }
}
