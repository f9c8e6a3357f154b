/*
 * Base class for assists that holds shared ammo, cooldown, projectile prefab and source.
 * Subclasses call Start and Update from their own methods, gate actions with IsActive, and
 * override ThrowProjectile to spawn their projectile.
 */
using UnityEngine;

public class AssistUpgrade : MonoBehaviour
{
    [SerializeField]
    protected GameObject projectilePrefab;

    [SerializeField]
    protected Transform projectileSource;

    [SerializeField]
    protected int ammo;

    [SerializeField]
    protected float cooldown;

    protected float timer;
    /// <summary>
    /// Holds the starting ammo, copied in Start.
    /// </summary>
    protected int ammoCount;

    protected Animator animator;

    // Start is called before the first frame update
    protected void Start()
    {
        animator = GetComponent<Animator>();
        ammoCount = ammo;

        // The cooldown is measured from the start tick, so the first shot waits a full cooldown.
        timer = LevelManager.Tick;
        animator.SetInteger("AMMO", ammo);
    }

    protected bool IsActive()
    {
        if (!LevelManager.SessionStarted)
            return false;

        if (LevelManager.IsPaused)
            return false;

        return true;
    }

    // Update is called once per frame
    protected void Update()
    {
        // The animator's AMMO is set once at start and then only dropped to zero, here, when ammo
        // runs out.
        if (ammo == 0 && animator.GetInteger("AMMO") > 0)
        {
            animator.SetInteger("AMMO", 0);
        }
    }

    public virtual void ThrowProjectile()
    {
        Debug.Log("Uh oh...somebody forgot to override me!");
    }
}
