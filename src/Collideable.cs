/*
 * Gives a 2D object a life count that trigger contacts wear down: projectiles of a different owner
 * subtract their damage and, unless ignoreEnemies is set, any Enemy subtracts one. Hit and destroy
 * effects come from Grid.graveyard, the hit effect either once at Start and reused, or anew per
 * hit when spawnHitEffectRealtime is set. The reaction field picks the sound and whether a
 * deflectable projectile is bounced. When life is zero and the object is not indestructible,
 * Update shows the destroy effect and hands the object to the graveyard.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Collideable : MonoBehaviour
{
    public enum CollisionReaction
    {
        DEFLECTS,
        ABSORBS,
        IGNORE,
        EXCHANGE
    }
    
    public int              life = 1;
    [SerializeField]
    private bool            spawnHitEffectRealtime;
    [SerializeField]
    private bool            ignoreProjectile;
    [SerializeField]
    private bool            ignoreEnemies = true;
    public GameObject       prefabHitEffect;
    public GameObject       prefabDestroyEffect;

    public bool             indestructible;
    public GameConstants.Owner      owner;
    public CollisionReaction        reaction;

    protected AudioSource   audioSource;
    
    private GameObject      destroyEffect;
    private GameObject      hitEffect;

    public bool IgnoreProjectile
    {
        get
        {
            return ignoreProjectile;
        }
        set
        {
            ignoreProjectile = value;
        }
    }

    protected virtual void Start ()
    {
        audioSource = GetComponent<AudioSource>();

        if(prefabHitEffect != null && !spawnHitEffectRealtime)
        {
            // Created once; every later hit moves and re-activates this same object.
            hitEffect = Grid.graveyard.CreateObject(prefabHitEffect, false);
        }
        
        if(prefabDestroyEffect != null)
        {
            destroyEffect = Grid.graveyard.CreateObject(prefabDestroyEffect, false);
        }
    }

    void Update()
    {
        // Checks exactly zero; hit damage and DamageOverTime both stop life at zero.
        if(life == 0 && !indestructible)
        {
            if(prefabDestroyEffect != null)
            {
                // destroyEffect is created in Start only when prefabDestroyEffect is set, which is
                // why the same check guards it here.
                destroyEffect.transform.position = transform.position;
                destroyEffect.SetActive(true);
            }
            
            Grid.graveyard.AddToGraveyard(gameObject);
        }
    }
    
    public void OnTriggerEnter2D(Collider2D other)
    {
        // Triggers tagged FOV never count as contacts.
        if(other.CompareTag("FOV")) return;
        
        if(!ignoreProjectile)
        {
            Projectile p = other.GetComponentInParent<Projectile>();
            if(p != null && p.owner != owner)
            {
                if(prefabHitEffect != null && spawnHitEffectRealtime)
                {
                    hitEffect = Grid.graveyard.CreateObject(prefabHitEffect, false);
                }
                
                if(hitEffect != null)
                {
                    hitEffect.transform.position = p.transform.position;
                    hitEffect.SetActive(true);
                }
                
                // Clamping to the range 0 to life floors at zero and keeps negative damage from
                // healing, e.g. life 3 with damage 5 gives 0, damage -2 keeps 3.
                life = Mathf.Clamp(life - p.damage, 0, life);
                
                // ABSORBS and IGNORE both take the damage above and differ from DEFLECTS only
                // here; EXCHANGE plays no sound and does not deflect.
                if(reaction == CollisionReaction.ABSORBS || reaction == CollisionReaction.IGNORE)
                {
                    SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB, audioSource);
                }
                else if(reaction == CollisionReaction.DEFLECTS)
                {
                    SoundManager.PlaySfx(SoundManager.SfxIndex.DEFLECT, audioSource);
                    if(p.deflectable) p.Deflect(GetComponent<Collideable>());
                }
            }
        }

        if(!ignoreEnemies)
        {
            Enemy e = other.gameObject.GetComponentInParent<Enemy>();
            if(e != null)
            {
                // An enemy contact costs exactly one life, whatever the enemy.
                life = Mathf.Clamp(life - 1, 0, life);
                if(prefabHitEffect != null && spawnHitEffectRealtime)
                {
                    hitEffect = Grid.graveyard.CreateObject(prefabHitEffect, false);
                }
                
                if(hitEffect != null)
                {
                    hitEffect.transform.position = e.transform.position;
                    hitEffect.SetActive(true);
                }
            }
        }
    }
}
