/*
 * Base behaviour for shots. Start caches the rigidbody, creates a hit effect through the graveyard
 * ahead of time unless one is made per hit, and plays a spawn sound. Each frame the shot returns
 * itself to the graveyard when its life is spent (unless indestructible) or when it is over 100
 * units outside the camera bounds. On touching a Collideable of another owner, it shows the hit
 * effect, runs the configured collision event through virtual hooks and usually loses one life.
 * Touching ground removes it.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Projectile: MonoBehaviour 
{
	public GameConstants.Owner owner{get;set;}

	/// <summary>
	/// Counted hits remaining; the default of 1 ends the shot on its first counted hit.
	/// </summary>
	public int life = 1;

	public float speed = 1f;

	public bool deflectable;

	public bool indestructible;

	public bool lookAtTarget;

	[SerializeField]private bool spawnHitEffectRealtime;

	public int damage;

	public GameObject prefabHitEffect;

	public bool hitEffectToLocal;

	public GameConstants.StatusAilment statusAilment;

	[SerializeField]private SoundManager.SfxIndex soundEffectOnSpawn;

	[SerializeField]private CollisionEvent collisionEvent;

	protected Vector3 dest;

	[SerializeField]private bool dieOnGroundCollision = true;

	private Rigidbody2D rigidBody;

	private enum CollisionEvent
	{
		None,
		Bounce,
		FindNewTarget
	}

	private GameObject hitEffect;

	protected const string TAG_GROUND = "GROUND";

	private Vector2 defaultVelocity;


	// Use this for initialization
	protected void Start () 
	{
		rigidBody = GetComponent<Rigidbody2D>();

		if(!spawnHitEffectRealtime)
		{
			// This single effect instance is created inactive and reused: each hit moves it and
			// switches it on again.
			hitEffect = Grid.graveyard.CreateObject(prefabHitEffect,false);
		}

		SoundManager.PlaySfx(soundEffectOnSpawn,0.5f);
	}
	
	void FixedUpdate()
	{
	}

	// Update is called once per frame
	void Update () 
	{
		
		LifeCheckAndDie();

		// The 100-unit margin lets shots leave the screen fully before they are removed.
		if(transform.position.x > (CameraControls.screenUpperRight.x + 100f)
			|| transform.position.x < (CameraControls.screenLowerLeft.x - 100f)
			|| transform.position.y > (CameraControls.screenUpperRight.y + 100f)
			|| transform.position.y < (CameraControls.screenLowerLeft.y - 100f)) {
			Grid.graveyard.AddToGraveyard(gameObject);

		}
	}

	public virtual void Deflect(Collideable collideable)
	{
		// Reverses the velocity and takes the deflector's owner, so the owner check in
		// OnTriggerEnter2D now lets the shot hit its former owner's side.
		float x = -(GetComponent<Rigidbody2D>().velocity.x);
		float y = -(GetComponent<Rigidbody2D>().velocity.y);
		
		GetComponent<Rigidbody2D>().velocity = new Vector2(x,y);
		owner = collideable.owner;
	
	}

	public virtual void Bounce()
	{
		Debug.Log("Ooops! This is a virtual function");
	}


	public virtual void FindNewTarget(GameObject currentTarget)
	{
		Debug.Log("Ooops! This is a virtual function");
	}

	#region Lifecycle

	protected void LifeCheckAndDie()
	{
		// Negative life is clamped to 0; an indestructible shot stays alive at 0.
		if(life<=0)
		{
			life = 0;
			if(!indestructible)
			{
				Die();
			}
		}
	}

	protected virtual void Die()
	{
		Grid.graveyard.AddToGraveyard(this.gameObject);
	}

	#endregion

	#region Trigger
	protected void OnTriggerEnter2D(Collider2D other)
	{
		Collideable collideable = other.GetComponentInParent<Collideable>();

		if(collideable!=null)	
		{
			
			// Same-owner contacts pass through with no effect, event or life loss.
			if(owner == collideable.owner)
			{
				return;
			}

			if(collideable.IgnoreProjectile)
			{
				return;
			}

			if(prefabHitEffect != null)
			{

				if(spawnHitEffectRealtime)
				{
					hitEffect = Grid.graveyard.CreateObject(prefabHitEffect,false);				
				}

				if(hitEffectToLocal)
				{
					// A local effect is attached to the struck object at the point on the collider
					// bounds nearest the shot.
					hitEffect.transform.SetParent(collideable.transform,false);
					hitEffect.transform.position = other.bounds.ClosestPoint(transform.position);
					hitEffect.SetActive(true);
				}
				else
				{
					hitEffect.transform.position = transform.position;
					hitEffect.SetActive(true);
				}
			}

			switch(collisionEvent)
			{
				#region Event Fetch Target
				case CollisionEvent.Bounce:
				Bounce();
				break;

				case CollisionEvent.FindNewTarget:
				Debug.Log("Collided with "+other.name);

				FindNewTarget(other.gameObject);
				break;
				#endregion
			}

			// With life 2, two contacts whose reaction is not IGNORE or EXCHANGE bring it to 0,
			// and the next Update removes the shot.
			if(collideable.reaction!=Collideable.CollisionReaction.IGNORE
				&&collideable.reaction!=Collideable.CollisionReaction.EXCHANGE)
			{
				life--;
			}

		}

		// The hit effect, when there is one, stays on the ground.
		if(other.CompareTag(TAG_GROUND) && dieOnGroundCollision)
		{
			if(hitEffect != null)
			{
				hitEffect.transform.position = transform.position;
				hitEffect.transform.SetParent(other.transform);
				hitEffect.SetActive(true);
			}

			// Ground contact removes the shot at once, whatever its life; with
			// dieOnGroundCollision false, ground is passed through.
			Grid.graveyard.AddToGraveyard(gameObject);	
		}
	}
	#endregion
}
