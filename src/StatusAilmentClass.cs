/*
 * A timed on/off flag with an optional indicator GameObject that is shown while the flag is
 * active. ActivateAilment sets the time to 20 units, and Heartbeat removes one unit per unpaused
 * call.
 */
using UnityEngine;

public class StatusAilmentClass
{
    //const variables
    const float DURATION = 20f;

    //private variables
    private float timeRemaining;
    private GameObject indicator;

    public StatusAilmentClass(GameObject indicatorObject)
    {
        indicator = indicatorObject;
        isActive = false;
    }

    //properties
    public bool isActive { get; set;}

    //set Ailment to be active
    public void ActivateAilment()
    {
        if (indicator != null)
            indicator.SetActive(true);
        timeRemaining = DURATION;
        isActive = true;
    }

    public void DeactivateAilment()
    {
        timeRemaining = 0;
        isActive = false;

        if (indicator != null)
            indicator.SetActive(false);
    }

    public void Heartbeat()
    {
        if (LevelManager.IsPaused)
            return;

        --timeRemaining;

        // Starting from 20, the count reaches 0 after 20 heartbeats and goes negative on the 21st,
        // which deactivates it; an ailment that is already inactive is deactivated again on each
        // heartbeat.
        if(timeRemaining < 0)
        {
            timeRemaining = 0;
            DeactivateAilment();
        }
    }

    public float checkRemaining()
    {
        return timeRemaining;
    }
}
