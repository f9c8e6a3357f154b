/*
 * Projectile that moves straight toward dest at speed units per second, or chases a GameObject
 * when homing. If no target was set before Start, Start derives one from direction: each axis aims
 * 100 units past the screen edge, or, when randomized, at a random point between 50 units ahead
 * and the edge. Other direction values keep that coordinate. Update moves the shot, refreshes a
 * homing target and flags TargetReached on arrival. Deflect, Bounce and FindNewTarget override the
 * base hooks to redirect it.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class ProjectileStraight : Projectile
{
    private bool hasTarget;

    private GameObject targetObject;

    public bool TargetReached { get; set; }

    public Vector3 direction;

    public bool randomizeOnX;

    public bool randomizeOnY;

    public bool homing;

    public bool destroyOnDest = true;

    void Start()
    {
        base.Start();

        // hasTarget is set only by SetTarget, so a target given by the spawner right after
        // instantiation, before Start runs, overrides the direction-based one.
        if (!hasTarget)
        {
            float x = 0;

            if (direction.x == GameConstants.DIRECTION_WEST)
            {
                if (randomizeOnX)
                {
                    // With x at 200 and the left screen edge at 0, the pick lies between 150 and
                    // 0.
                    x = Random.Range(transform.position.x - 50, CameraControls.screenLowerLeft.x);
                }
                else
                {
                    // Without randomizing, the shot aims 100 units past the left edge, the same
                    // margin at which the base class removes off-screen shots.
                    x = CameraControls.screenLowerLeft.x - 100;
                }

            }
            else if (direction.x == GameConstants.DIRECTION_EAST)
            {
                if (randomizeOnX)
                {
                    x = Random.Range(transform.position.x + 50, CameraControls.screenUpperRight.x);
                }
                else
                {
                    x = CameraControls.screenUpperRight.x + 100;
                }

            }
            else
            {
                // Any other x direction keeps the current x, so the shot moves only vertically.
                x = transform.position.x;
            }

           

            float y = 0;
            if (direction.y == GameConstants.DIRECTION_SOUTH)
            {
                if (randomizeOnY)
                {
                    y = Random.Range(transform.position.y - 50, CameraControls.screenLowerLeft.y);
                }
                else
                {
                    y = CameraControls.screenLowerLeft.y - 100;
                }

            }
            else if (direction.y == GameConstants.DIRECTION_NORTH)
            {
                if (randomizeOnY)
                {
                    y = Random.Range(transform.position.y + 50, CameraControls.screenUpperRight.y);
                }
                else
                {
                    y = CameraControls.screenUpperRight.y + 100;
                }
            }
            else
            {
                y = transform.position.y;
            }

            SetTarget(new Vector3(x, y));
        }
    }

    void SetOrientation()
    {
        if (lookAtTarget)
        {
            // Looks from the current position toward dest; keeping only z and w leaves a rotation
            // about Z.
            Quaternion lookRot = Quaternion.LookRotation(dest - transform.position, transform.TransformDirection(Vector3.up));

            transform.rotation = new Quaternion(0, 0, lookRot.z, lookRot.w);
        }
    }

    public void SetTarget(Vector3 target)
    {
        hasTarget = true;
        TargetReached = false;
        // Clearing TargetReached lets Update move the shot again after an earlier arrival.
        dest = target;

        SetOrientation();
    }

    public void SetTarget(GameObject target)
    {
        hasTarget = true;
        TargetReached = false;
        targetObject = target;
        // Targeting a GameObject always turns homing on.
        homing = true;
        dest = targetObject.transform.position;
        SetOrientation();
    }

    public void SetSpeed(float speed)
    {
        this.speed = speed;
    }

    public void SetDirection(Vector2 direction)
    {
        this.direction = direction;
        // Negates direction.x to flip the sprite: direction.x of 1 gives an x scale of -1. The y
        // component does not affect the scale.
        transform.localScale = new Vector3(-direction.x, 1, 1);
    }

    void Update()
    {
        if (LevelManager.IsPaused)
        {
            return;
        }

        float scale = 1;
        float s = speed;

        if (owner == GameConstants.Owner.ENEMY)
        {
            scale = LevelManager.EnemyTimeScale;
        }

        LifeCheckAndDie();

        if (!TargetReached)
        {
            if (homing && targetObject != null)
            {
                // Homing re-reads the target position each frame while there is a target object.
                dest = targetObject.transform.position;
                SetOrientation();

            }

            // MoveTowards never overshoots. For example, speed 200 with enemy scale 0.5 at
            // deltaTime 0.02 moves 2 units this frame.
            transform.position = Vector3.MoveTowards(transform.position, dest, s * Time.deltaTime * scale);

            // Arrival is measured in 2D, ignoring z, within 0.01 units.
            if (Vector2.Distance(transform.position,dest) <= 0.01f)
            {
                // Without destroyOnDest the shot stays at dest, because TargetReached stops
                // further movement until a new SetTarget.
                if (destroyOnDest)
                {
                    Grid.graveyard.AddToGraveyard(gameObject);
                }

                TargetReached = true;

                if (targetObject != null)
                {
                    Debug.Log("I have reached target " + targetObject.name);
                }
            }
        }

    }

    public override void Deflect(Collideable collideable)
    {
        // Negates both coordinates of dest, reflecting it through the world origin: (300,-50)
        // becomes (-300,50). Homing is switched off so the new destination holds.
        dest = new Vector3(-dest.x, -dest.y, dest.z);
        homing = false;
        SetOrientation();
        SetDirection(new Vector2(-direction.x,1));
        owner = collideable.owner;
    }

    public override void Bounce()
    {
        // Rotates the offset from the shot to dest by a, which Mathf.Cos and Mathf.Sin treat as
        // radians. The offset keeps its length, so the new dest is the same distance away in
        // another direction.
        int a = Random.Range(0, 360);
        Vector2 p = dest - transform.position;
        float xx = p.x * Mathf.Cos(a) + p.y * Mathf.Sin(a);
        float yy = p.y * Mathf.Cos(a) - p.x * Mathf.Sin(a);

        dest = new Vector2(xx, yy);

        dest += transform.position;
        homing = false;

        SetOrientation();
    }

    public override void FindNewTarget(GameObject currentTarget)
    {
        Debug.Log("Find new target...");

        // Asks the child GetNearestEnemy for a target other than the one just hit. If none is
        // found, life 0 makes the next Update remove the shot; otherwise the shot homes on the
        // target found.
        Transform t = GetComponentInChildren<GetNearestEnemy>().Get(currentTarget);

        if (t == null)
        {
            Debug.Log("Found none!");
            life = 0;
        }
        else
        {
            Debug.Log("Found " + t.name);
            SetTarget(t.gameObject);
        }
    }
}
