/*
 * Registers an enemy rigidbody in LevelManager's list so its physics can be slowed or sped up
 * through TimeScale, and unregisters it on disable.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class EnemyPhysicObject : MonoBehaviour
{
    [SerializeField]
    private Rigidbody2D rigidBody;

    private float timeScale = 1f;

    private void Awake()
    {
    }

    void Start ()
    {
        rigidBody = gameObject.GetComponent<Rigidbody2D>();

        TimeScale = LevelManager.EnemyTimeScale;

        if (LevelManager.EnemyPhysicObjectsList.Contains(this) == false)
        {
            LevelManager.EnemyPhysicObjectsList.Add(this);
        }
    }

    public float TimeScale
    {
        get
        {
            return timeScale;
        }

        set
        {
            // Velocities are multiplied by the new scale, not by its ratio to the old one: setting
            // 0.25 quarters them and sets drag to 0.75, while setting 1 leaves them as they are.
            timeScale = Mathf.Abs(value);

            rigidBody.velocity *= TimeScale;
            rigidBody.drag = 1f - TimeScale;

            rigidBody.angularVelocity *= TimeScale;
        }
    }

	void FixedUpdate ()
    {
	}
	
    void Update () 
    {
	}

    void OnDisable()
    {
        LevelManager.EnemyPhysicObjectsList.Remove(this);
    }
}
