/*
 * Projectile that travels an ellipse around a fixed center point. Each frame it advances an angle
 * by speed degrees per second and lerps toward the point at that angle. Enemy-owned ones are
 * slowed or sped by LevelManager.EnemyTimeScale. After orbitCount laps it sets life to 0, so
 * LifeCheckAndDie removes it on the next frame.
 */
using UnityEngine;

public class ProjectileOrbitElliptical : Projectile
{
    [SerializeField]private int orbitCount = 1;

    [SerializeField]private Vector2 center;
    
    [SerializeField]private float semiMajor;
    
    [SerializeField]private float semiMinor;

    private int orbit;

    private float angle;

    public Vector2 MajorMinor
    {
        set
        {
            semiMajor = value.x;
            semiMinor = value.y;
        }
    }

    public Vector2 Center
    {
        get
        {
            return center;
        }
        set
        {
            center = value;
        }
    }

    private Vector3 Final{get;set;}

    void Start()
    {
        base.Start();
    }

    void Update () 
    {
        if(LevelManager.IsPaused)
        {
            return;
        }

        LifeCheckAndDie();

        float scale = 1;

        if(owner == GameConstants.Owner.ENEMY)
        {
            scale = LevelManager.EnemyTimeScale;
        }

        angle += speed * Time.deltaTime * scale;
        // Center (0,0), semiMajor 30, semiMinor 10 and angle 90 give the point (0,10); z stays at
        // the current depth.
        Final = new Vector3(center.x + semiMajor * Mathf.Cos(angle * Mathf.Deg2Rad), center.y + semiMinor * Mathf.Sin(angle * Mathf.Deg2Rad), transform.position.z);
        Quaternion lookRot = Quaternion.LookRotation(Final - transform.position, transform.TransformDirection(Vector3.up));
        // Keeping only the z and w parts of the look rotation leaves a turn about the Z axis, so
        // the 2D sprite faces along its path.
        transform.rotation = new Quaternion(0,0,lookRot.z,lookRot.w);
        // The lerp factor of 3 × deltaTime × scale makes the shot trail the moving ellipse point
        // rather than sit on it.
        transform.position = Vector3.Lerp(transform.position, Final, 3.0f * Time.deltaTime * scale);

        // A lap is counted only once the angle passes 400, 40 degrees beyond a full turn, and then
        // the angle restarts at 0.
        if (angle > 360 + 40)
        {
            orbit++;
            angle = 0;

            if(orbit >= orbitCount)
            {
            	life = 0;
            }
        }
    }
}
