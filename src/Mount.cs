/*
 * An enemy that carries a rider enemy. While the rider is mounted, the mount pins it to its own
 * origin and copies its airborne and landed state onto it each frame. When the mount's life
 * reaches zero, the rider is dismounted.
 */
using UnityEngine;

public class Mount : Enemy
{
    Enemy rider;

    public Enemy Rider {
        get { return rider; }
        set { rider = value; }
    }

    void Awake()
    {
        // GetComponentsInChildren returns the mount's own Enemy first, so index 1 is the rider. At
        // least one Enemy must exist below the mount.
        Rider = GetComponentsInChildren<Enemy>()[1];
    }

    void Start()
    {
        base.Start();
        Rider.Parent = this.Parent;
    }

    void Update()
    {
        if (rider.IsMounted)
        {
            if (rider.transform.localPosition != Vector3.zero)
            {
                rider.transform.localPosition = Vector3.zero;
            }

            rider.IsAirborne = this.IsAirborne;
            rider.HasLanded = this.HasLanded;

            LifeCheckAndRelayToRider();
        }
        base.Update();
    }

    void LifeCheckAndRelayToRider()
    {
        // Only a life of exactly zero dismounts the rider.
        if (collideablePart.life == 0 )
        { 
            rider.IsMounted = false;
        }
        if (AirborneStalling)
        {
        }
    }

}
