/*
 * Builds up a cannon turret whose life rises through Construct until it reaches maxHP. Once the
 * base class reports it complete, it turns its barrel toward the Player-tagged object and fires
 * cannonballs on a timer. Firing is split across the animator: Update sets the FIRE trigger while
 * the current state is tagged IDLE, and spawns the puff and projectile when the state tagged
 * FIRE_END is reached. Animator speed, turn rate and fire interval all scale with
 * LevelManager.EnemyTimeScale, and nothing runs while paused or before the session starts. The
 * object explodes and is destroyed once life falls to zero or below.
 */
using UnityEngine.UI;
using UnityEngine;

public class Cannon : BuildObject
{
    public Image        hpBar;
    public bool         autoComplete;
    public GameObject   prefabPuff;
    public GameObject   prefabCannonball;
    public GameObject   prefabExplode;
    public Transform    barrel;
    public Transform    ballSource;

    /// <summary>
    /// Compared with the tick difference multiplied by EnemyTimeScale, so at a scale of 0.5 a shot
    /// needs 6 units of LevelManager.Tick to pass instead of 3.
    /// </summary>
    private float                   fireInterval = 3f;
    private float                   fireTimer;
    private Transform               target;
    private const string            ANIM_INT_COMPLETION = "COMPLETION";
    private const string            ANIM_STRING_IDLE    = "IDLE";
    private const string            ANIM_STRING_FIRE    = "FIRE";
    private const string            ANIM_STRING_FIRE_END= "FIRE_END";
    private const string            TAG_PLAYER          = "Player";
    /// <summary>
    /// Guards the FIRE_END state so one projectile is spawned per shot even though Update sees that
    /// state over several frames; cleared when FIRE is triggered.
    /// </summary>
    private bool                    hasFired;
    private Animator                animator;
    private AnimatorStateInfo       aInfo;
    private Quaternion              targetRotation;
    /// <summary>
    /// Reset to zero whenever the target moves; the Slerp in Update adds the scaled frame time to
    /// it.
    /// </summary>
    private float                   percent;
    private Vector3                 targetPositionRemembered;

    /// <summary>
    /// Adds amount to life; when life reaches or passes maxHP it is capped there, the completion
    /// sound plays and fireTimer starts, so the first shot waits a full interval. The animator's
    /// COMPLETION integer follows life, e.g. maxHP 10, life 8, Construct(5) leaves 10.
    /// </summary>
    public override void Construct(int amount)
    {
        life += amount;

        if (life >= maxHP)
        {
            isCompleted = true;
            SoundManager.PlaySfx(SoundManager.SfxIndex.CANNON_COMPLETE, audioSource);
            fireTimer = LevelManager.Tick;
            life = maxHP;
        }
        
        animator.SetInteger(ANIM_INT_COMPLETION, life);
    }

    protected override void Start()
    {
        base.Start();
        // The animator must be fetched before Construct below, which writes to it.
        animator = GetComponent<Animator>();
        life = 1;
        target = GameObject.FindGameObjectWithTag(TAG_PLAYER).transform;
        hasFired = false;
        isCompleted = false;
        
        if(autoComplete)
        {
            animator.SetTrigger(ANIM_STRING_IDLE);
            // Construct(maxHP) from a life of 1 overshoots and is capped, so the cannon is
            // completed at once.
            Construct(maxHP);
        }
    }

    void Update()
    {
        // Read before the pause checks, so the state info stays current even while paused.
        aInfo = animator.GetCurrentAnimatorStateInfo(0);
        if (LevelManager.IsPaused) return;
        if (!LevelManager.SessionStarted) return;
        
        animator.speed = LevelManager.EnemyTimeScale;
        
        if(IsComplete())
        {
            // UPDATE rotation towards target
            if(!targetPositionRemembered.Equals(target.position))
            {
                targetPositionRemembered = target.position;
                // The up hint is the barrel's own up axis in world space, so the look rotation is
                // built relative to the barrel's current roll.
                Quaternion look = Quaternion.LookRotation(target.position - barrel.position, barrel.TransformDirection(Vector3.up));
                // Keeps only the z and w parts of the look rotation so the barrel turns within the
                // 2D plane.
                targetRotation = new Quaternion(0, 0, look.z, look.w);
                percent = 0f;
            }
            // With percent at zero the factor is frame time times time scale, e.g. 60 fps at scale
            // 1 gives about 0.017, closing roughly 1.7% of the remaining angle each frame.
            barrel.rotation = Quaternion.Slerp(barrel.rotation, targetRotation, percent + Time.deltaTime * LevelManager.EnemyTimeScale);

            if(hpBar != null) hpBar.fillAmount = (float) life / (float) maxHP;
            
            if(aInfo.IsTag(ANIM_STRING_IDLE))
            {           
                // Tick difference times time scale must reach fireInterval; fireTimer is reset
                // when the trigger is set, so the next interval counts from this shot.
                if((LevelManager.Tick - fireTimer) * LevelManager.EnemyTimeScale >= fireInterval)
                {
                    fireTimer = LevelManager.Tick;
                    animator.SetTrigger(ANIM_STRING_FIRE);
                    hasFired = false;
                }
            }
            else if(aInfo.IsTag(ANIM_STRING_FIRE_END))
            {
                if(!hasFired)
                {
                    Instantiate(prefabPuff, ballSource.position, Quaternion.identity);
                    
                    GameObject newProjectile = Instantiate(prefabCannonball, ballSource.position, Quaternion.identity);
                    Projectile p = newProjectile.GetComponent<Projectile>();
                    
                    // Owner is set to ENEMY before launch so Collideable components owned by ENEMY
                    // let the ball pass.
                    p.owner = GameConstants.Owner.ENEMY;
                    
                    Vector3 direction = ballSource.up;
                    
                    // A single impulse of 650 along ballSource.up gives the ball its launch speed.
                    p.GetComponent<Rigidbody2D>().AddForce(direction * 650f, ForceMode2D.Impulse);
                    SoundManager.PlaySfx(SoundManager.SfxIndex.CANNON, audioSource);
                    hasFired = true;
                }
            }
        }
        else
        {
            if(hpBar != null) hpBar.fillAmount = (float) life / (float) maxHP;
        }
        
        // Checked every frame whether or not the cannon is complete, so an unfinished cannon can
        // be destroyed too.
        if(life <= 0)
        {
            Instantiate(prefabExplode, transform.position, Quaternion.identity);
            SoundManager.PlaySfx(SoundManager.SfxIndex.EXPLODE, audioSource);
            Destroy(gameObject);
        }
    }
}
