/*
 * Fires a subscribed spell callback when a player stat drops below a threshold. Ammo and Cooldown
 * are set from outside through their properties. Each frame, if ammo remains and the cooldown has
 * passed, it compares either the life or the stock percentage from GlobalData.PlayerStats with
 * triggerValue. On a match it invokes TriggerSpell, spends one ammo and restarts the timer.
 */
using UnityEngine;

public class AutoTriggerSpells : MonoBehaviour
{
    public delegate void OnTriggerSpell();

    public enum TRIGGER_CRITERIA
    {
        HEALTH_PERCENT_BELOW,
        STOCK_PERCENT_BELOW
    };

    private int ammo;
    private float cooldown;

    [SerializeField]
    private TRIGGER_CRITERIA triggerCriteria;

    [SerializeField]
    private float triggerValue;

    /// <summary>
    /// Other code assigns this, and it is invoked without a null check whenever the criteria are
    /// met.
    /// </summary>
    public OnTriggerSpell TriggerSpell;

    private int ammoCount;
    private float timer;

    public int Ammo
    {
        get
        {
            return ammo;
        }

        set
        {
            ammo = value;
        }
    }

    public float Cooldown
    {
        get
        {
            return cooldown;
        }

        set
        {
            cooldown = value;
        }
    }

    // Start is called before the first frame update
    private void Start()
    {
        // Ammo must be assigned before Start runs for this copy to reflect it.
        ammoCount = ammo;
        // The timer starts at zero rather than the current tick, so the first trigger needs only
        // LevelManager.Tick to reach cooldown.
        timer = 0;
    }

    // Update is called once per frame
    private void Update()
    {
        if (ammo > 0 && LevelManager.Tick - timer >= cooldown)
        {
            switch (triggerCriteria)
            {
                case TRIGGER_CRITERIA.HEALTH_PERCENT_BELOW:
                {
                    // The comparison is strict. With triggerValue 30, a LifePercent of 29 fires
                    // and 30 does not, assuming both use the same scale.
                    if (GlobalData.PlayerStats.LifePercent() < triggerValue)
                    {
                        TriggerSpell();
                        ammo--;
                        timer = LevelManager.Tick;
                    }
                    break;
                }
                case TRIGGER_CRITERIA.STOCK_PERCENT_BELOW:
                {
                    if (GlobalData.PlayerStats.StockPercent() < triggerValue)
                    {
                        TriggerSpell();
                        ammo--;
                        timer = LevelManager.Tick;
                    }
                    break;
                }
            }
        }
    }

    private void OnDestroy()
    {
        // Dropping subscribers on destroy releases references to the objects that own the
        // callbacks.
        TriggerSpell = null;
    }
}
