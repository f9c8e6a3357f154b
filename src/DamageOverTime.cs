/*
 * Damages the Collideable on its parent object by a fixed amount every interval, starting
 * immediately, until that life reaches zero or this component is disabled.
 */
using UnityEngine;

public class DamageOverTime : MonoBehaviour
{
    public int damage;
    public float interval;
    
    public Collideable collideable
    {
        get;
        set;
    }
    
    void Start()
    {
        if(transform.parent)
        {
            collideable = transform.parent.GetComponent<Collideable>();
            
            if(collideable)
            {
                InvokeRepeating("ApplyDamage", 0f, interval);
            }
        }
    }
    
    void Update()
    {
    }
    
    void ApplyDamage()
    {
        // Unity's null check also catches a destroyed parent, which ends the repetition.
        if(collideable == null)
        {
            CancelInvoke();
            return;
        }
        
        if(collideable.prefabHitEffect != null)
        {
            Instantiate(collideable.prefabHitEffect, collideable.transform.position, Quaternion.identity);
        }
        
        // Stops repeating once life is zero; like a hit, the last one stops life at zero.
        if(collideable.life > 0)
        {
            collideable.life = Mathf.Clamp(collideable.life - damage, 0, collideable.life);
        }
        else
        {
            CancelInvoke();
        }
    }
    
    /// <summary>
    /// Damage stays off after re-enabling, because Start, which schedules it, runs only once per
    /// component.
    /// </summary>
    void OnDisable()
    {
        CancelInvoke();
    }
}
