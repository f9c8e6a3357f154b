/*
 * Drives one enemy through a state machine keyed on the Animator's current state tag. Update reads
 * the layer-0 state each frame and runs the movement, attack, build and death logic for that tag.
 * FixedUpdate reuses that cached state for physics work such as dismount jumps, parachute
 * deployment and falling. OnTriggerEnter2D turns contacts with tagged objects into flags that
 * later Update branches act on. A typical ground enemy jumps off a platform, parachutes down, runs
 * east to the barn, steals and runs west off screen, while builders turn west to build or resupply
 * a build object. Zero life leads through Fall or TurnToGrave to Die, which reports through
 * DecreaseEnemyCount and hands the object to Grid.graveyard.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

public class Enemy : MonoBehaviour
{
	/// <summary>
	/// Per-type settings read throughout: speed, score, life, resource damage, loot table, and the
	/// attack and build settings.
	/// </summary>
	public EnemyData properties;
	[SerializeField]
	private Transform statusBubblePosition;
	[SerializeField]
	private Transform[] parachuteSource;
	[SerializeField]
	private Transform carryItemSource;
	[SerializeField]
	private Transform bulletSource;
	[SerializeField]
	private GameObject prefabShadow;
	[SerializeField]
	private GameObject prefabParachute;
	[SerializeField]
	private GameObject prefabEffectPuff;
	[SerializeField]
	private GameObject prefabGrave;
	[SerializeField]
	private bool mounted;
	[SerializeField]
	private EnemyPhysicObject physicObject;
	public Transform mainBody;
	public Collideable collideablePart;

	private AudioSource audioSource;
	private Animator animator;
	private AnimatorStateInfo animInfo;
	private Rigidbody2D rigidBody;
	
	/// <summary>
	/// Either GameConstants.DIRECTION_EAST or DIRECTION_WEST, used both as the sign of the RUN
	/// translation and as the x scale that flips the sprites.
	/// </summary>
	private int faceDirection;
	/// <summary>
	/// Created only when a parachute deploys, one per parachuteSource; it stays null before that,
	/// which CheckParachuteCount and ReleaseParachute treat as no parachutes.
	/// </summary>
	private Parachute[] parachute;
	/// <summary>
	/// Attack allows a throw only while fewer than attackCount throws are counted and
	/// attackInterval ticks have passed since attackTimer.
	/// </summary>
	private int attackCounter;
	private float attackTimer;
	private float buildTimer;
	private float initialGroundDistance;
	private int origScore;
	public bool AttackSignal {get; set;}
	private List<SpriteRenderer> sprites;
	/// <summary>
	/// While true, Start skips summary registration and unlocking, and the code skips score,
	/// resource theft and loot; movement, effects and enemy-count callbacks still run.
	/// </summary>
	private bool demoMode;
	private EnemyStatusBubble statusBubble;

	private GameObject effectPuff;
	private AudioSource effectSource;
	private GameObject grave;
	private GameObject shadow;
	private LootGiver lootGiver;

	private Transform buildSpot;
	private Transform builderSpot;
	private Transform dropOffSpot;
	private Transform attackStartLine;
	private Transform groundLevel;
	private BuildObject buildObject;

	private const string ANIM_STRING_MAN_CANNON = "MAN_CANNON";
	private const string ANIM_STRING_HIT = "HIT";
	private const string ANIM_STRING_BUILD = "BUILD";
	private const string ANIM_STRING_RIDE = "RIDE";
	private const string ANIM_STRING_DROPOFF = "DROPOFF";
	private const string ANIM_STRING_DROPOFF_DONE = "DROPOFF_DONE";
	private const string ANIM_STRING_RUN = "RUN";
	private const string ANIM_STRING_JUMP = "JUMP";
	private const string ANIM_STRING_PARACHUTE = "PARACHUTE";
	private const string ANIM_STRING_FALL = "FALL";
	private const string ANIM_STRING_THROW = "THROW";
	private const string ANIM_STRING_THROW_END = "THROW_END";
	private const string ANIM_BOOL_CARRY = "CARRY";
	private const string ANIM_BOOL_MOUNTED = "MOUNTED";
	private const string ANIM_STRING_FLY = "FLY";
	private string currentState;
	public const string TAG_PLATFORM = "PLATFORM";
	public const string TAG_GROUND = "GROUND";
	private const string TAG_BUILD_SPOT = "BUILD";
	private const string TAG_BUILDER_SPOT = "BUILDER";
	private const string TAG_DROPOFF_SPOT = "DROPOFF";
	private const string TAG_BARN = "BARN";
	private const string TAG_ATTACK_LINE = "marker_enemy_attack";
	private const string TAG_GROUND_LEVEL = "platform_ground";
	private const string TAG_FLY_AREA = "FLY_AREA";
	private const string TAG_BARRIER = "BARRIER";
	private const float ATTACK_INTERVAL = 2f;
	private const float BUILD_INTERVAL = 1.0f;
	/// <summary>
	/// The FALL branch of FixedUpdate stops adding downward speed once the vertical speed reaches
	/// this magnitude.
	/// </summary>
	private const float MAX_FALL_VELOCITY = 200f;
	/// <summary>
	/// Base movement in units per second before speedModifier and TimeScale; a FAST enemy moves 160
	/// * 1.5 = 240.
	/// </summary>
	private const float NORMAL_SPEED = 160f;
	private bool hasDeployedParachute;
	private bool canDeployParachute;
	private bool canThrowBullet;
	/// <summary>
	/// Set by the GROUND trigger and cleared by Jump; most RUN, PARACHUTE and FALL decisions branch
	/// on it.
	/// </summary>
	private bool hasLanded;
	private bool hasDecidedExit;
	/// <summary>
	/// Set by the first Jump; it stops further dismount jumps and keeps later PLATFORM contacts
	/// from re-arming canDeployParachute.
	/// </summary>
	private bool hasJumped;
	private bool doDropOff;
	private bool doBuild;
	private bool manCannon;
	private bool hasStolenResource;
	private Vector2 saveVelocity;
	private bool velocitySaved;
	private bool attackStarted;
	private bool inFlight;
	private bool airborne;
	private bool airborneStalling;
	private bool airborneExit;
	private bool isFalling;
	/// <summary>
	/// Set five seconds after touching ground; if the enemy is still in the PARACHUTE state then,
	/// Update removes it.
	/// </summary>
	private bool dieIfStuckInParachute;
	private int facing;
	/// <summary>
	/// Vector3.zero serves as the "no target chosen" value; the FLY_AREA trigger only picks a
	/// target while it is zero.
	/// </summary>
	private Vector3 flyTargetLocation = Vector3.zero;
	private float speedModifier = 1f;
	private const float airborneStallDuration = 10f;
	/// <summary>
	/// Counts whole seconds through AirborneStallTimer; after airborneStallDuration calls, the
	/// flyer leaves.
	/// </summary>
	private float airborneStallTime;

	/// <summary>
	/// Both callbacks are invoked without a null check, so they must be assigned before the enemy
	/// dies or takes a builder spot.
	/// </summary>
	public EnemyManagerCallback DecreaseEnemyCount;
	public EnemyManagerCallback IncreaseEnemyCount;

	public bool IsMounted 
	{
		get { return mounted; }
		set { mounted = value; }
	}

	public bool HasLanded 
	{
		get { return hasLanded; }
		set { hasLanded = value; }
	}

	public bool IsAirborne 
	{
		get { return airborne; }
		set { airborne = value; }
	}

	public Transform Parent
	{
		get;
		set;
	}

	public bool AirborneStalling 
	{
		get { return airborneStalling; }
	}

	protected void Start ()
	{
		animator = GetComponent<Animator>();
		audioSource = GetComponent<AudioSource>();
		rigidBody = GetComponent<Rigidbody2D>();
		// The Rigidbody2D gravity is set here rather than taken from the prefab; parachute
		// deployment and FALL later overwrite it.
		rigidBody.gravityScale = 9.81f;

		if(physicObject == null)
		{
			physicObject = GetComponent<EnemyPhysicObject>();
		}

		// With no ground attack tag configured, a projectile enables throwing immediately;
		// otherwise OnTriggerEnter2D enables it on touching that tag.
		if(properties.attackSettings.groundAttackSpot.Length == 0
			&& properties.attackSettings.attackProjectile != null)
		{
			canThrowBullet = true;
		}

		// Starting the timer now makes the first Attack wait a full attackInterval.
		attackTimer = LevelManager.Tick;

		// These are looked up by object name with GameObject.Find; a missing object yields null
		// and the following .transform access throws, so the scene must contain all five.
		GameObject go = GameObject.Find(TAG_BUILD_SPOT);
		buildSpot = go.transform;
		go = GameObject.Find(TAG_BUILDER_SPOT);
		builderSpot = go.transform;
		go = GameObject.Find(TAG_DROPOFF_SPOT);
		dropOffSpot = go.transform;
		go = GameObject.Find(TAG_ATTACK_LINE);
		attackStartLine = go.transform;
		go = GameObject.Find(TAG_GROUND_LEVEL);
		groundLevel = go.transform;

		origScore = properties.score;

		if(collideablePart == null)
		{
			// Falls back to a child named "sprite" that carries the Collideable holding this
			// enemy's life.
			collideablePart = transform.Find("sprite").GetComponent<Collideable>();
		}

		collideablePart.life = properties.life;

		// Cached so parachute deployment can raise every child sprite's sortingOrder.
		sprites = new List<SpriteRenderer>(gameObject.GetComponentsInChildren<SpriteRenderer>());

		if(!demoMode)
		{
			Grid.levelSummary.summaryWindow.RegisterEnemy(this);

			if(GlobalData.Gnomepedia.IsLocked((int)properties.enemyType))
			{
				GlobalData.Gnomepedia.Unlock((int)properties.enemyType);
			}
		}

		// -1 selects the modifier from properties.speed.
		SetSpeed(-1);

		// The puff, grave, shadow and loot giver are created through the graveyard up front, so
		// TurnToGrave only has to place and activate them.
		effectPuff = Grid.graveyard.CreateObject(prefabEffectPuff, false);
		effectSource = effectPuff.GetComponent<AudioSource>();
		grave = Grid.graveyard.CreateObject(prefabGrave, false);
		shadow = Grid.graveyard.CreateObject(prefabShadow, false);
		go = Grid.graveyard.CreateObject(Grid.prefabFactory.lootGiver, false);
		lootGiver = go.GetComponent<LootGiver>();

		if(mounted)
		{
			animator.SetTrigger(ANIM_STRING_RIDE);
			animator.SetBool(ANIM_BOOL_MOUNTED, mounted);
		}

		// Flyers start in the FLY state and move toward flyTargetLocation once a FLY_AREA contact
		// sets it.
		if(properties.flying)
		{
			IsAirborne = true;
			inFlight = true;

			animator.SetTrigger(ANIM_STRING_FLY);
		}

		faceDirection = GameConstants.DIRECTION_EAST;
	}

	/// <summary>
	/// -1 maps properties.speed to a multiplier, for example VERY_SLOW gives 0.25 and 160 * 0.25 =
	/// 40 units per second; any other value is used directly, so SetSpeed(2) gives 320. An enum
	/// value outside these cases leaves the previous modifier.
	/// </summary>
	private void SetSpeed(int speed)
	{
		if(speed == -1)
		{
			switch(properties.speed)
			{
				case EnemyData.EnemySpeed.VERY_SLOW:
					speedModifier = 0.25f;
				break;

				case EnemyData.EnemySpeed.SLOW:
					speedModifier = 0.5f;
				break;

				case EnemyData.EnemySpeed.NORMAL:
					speedModifier = 1f;
				break;

				case EnemyData.EnemySpeed.FAST:
					speedModifier = 1.5f;
				break;

				case EnemyData.EnemySpeed.VERY_FAST:
					speedModifier = 1.75f;
				break;
			}
		}
		else
		{
			speedModifier = (float)speed;
		}
	}

	/// <summary>
	/// Runs on the animInfo cached by the last Update; before the first Update it matches no tag,
	/// so nothing happens.
	/// </summary>
	private void FixedUpdate()
	{
		if(LevelManager.IsPaused)
		{
			return;
		}

		if(animInfo.IsTag(ANIM_STRING_FLY))
		{

		}
		else if(animInfo.IsTag(ANIM_STRING_RIDE))
		{
			// The rider jumps off when already unmounted, when it has landed and is a thief or a
			// builder, or when it can no longer throw; hasJumped limits this to one jump.
			if(!IsMounted || (HasLanded && (properties.resourceDamage != 0 || properties.buildSettings.builder))
				|| !canThrowBullet)
			{
				if(!hasJumped)
				{
					IsMounted = false;

					Jump(new Vector2(20, 30), new Vector2(20, 60));
				}
			}
		}
		else if(animInfo.IsTag(ANIM_STRING_RUN))
		{
			// canDeployParachute comes from a PLATFORM contact. After this jump, Update's RUN
			// branch sees hasJumped and switches the animator to JUMP.
			if(!hasDeployedParachute && canDeployParachute)
			{
				Jump(new Vector2(100, 250), new Vector2(20, 80));
			}
		}
		else if(animInfo.IsTag(ANIM_STRING_JUMP))
		{
			// Parachutes open only once the jump is descending faster than 4 units per second.
			if(rigidBody.velocity.y < -4f && !hasDeployedParachute)
			{
				float airResist = 0f;

				//stop
				rigidBody.velocity = new Vector2(1, 10) * physicObject.TimeScale;

				animator.SetTrigger(ANIM_STRING_PARACHUTE);

				initialGroundDistance = Mathf.Abs(groundLevel.position.y - transform.position.y);

				// Moving to z = -3 puts the parachuting enemy in front of the scene.
				transform.position = new Vector3(transform.position.x, transform.position.y, -3f);

				if(prefabParachute != null)
				{
					parachute = new Parachute[parachuteSource.Length];

					for(int i = 0; i < parachuteSource.Length; i++)
					{
						GameObject tmp = Instantiate(prefabParachute, parachuteSource[i].position, Quaternion.identity);
						tmp.transform.parent = mainBody;
						parachute[i] = tmp.GetComponent<Parachute>();
						airResist += parachute[i].windResistance;
					}
				}
				// Each parachute's windResistance lowers gravity; two parachutes of 4 each leave
				// 9.8 - 8 = 1.8.
				rigidBody.gravityScale = 9.8f - airResist;

				rigidBody.velocity += Vector2.up * (-(NORMAL_SPEED * speedModifier) * 0.5f) * physicObject.TimeScale;
				hasDeployedParachute = true;

				foreach(SpriteRenderer sprite in sprites)
				{
					// Raising every sprite by one keeps the body drawn over the newly attached
					// parachutes.
					sprite.sortingOrder++;
				}
			}
		}
		else if(animInfo.IsTag(ANIM_STRING_FALL))
		{
			if(!HasLanded)
			{
				if(Mathf.Abs(rigidBody.velocity.y) < MAX_FALL_VELOCITY)
				{
					// Adds 2 downward each physics step until the speed cap is reached; gravity
					// goes back to full once the parachute is gone.
					rigidBody.velocity += Vector2.up * -2 * physicObject.TimeScale;
				}
				rigidBody.gravityScale = 9.8f;
			}
		}
	}

	protected void Update ()
	{
		if(LevelManager.IsPaused)
		{
			return;
		}

		animInfo = animator.GetCurrentAnimatorStateInfo(0);
		// Ties animation playback to the same time scale as movement.
		animator.speed = physicObject.TimeScale;

		if(animInfo.IsTag(ANIM_STRING_FLY))
		{
			if(collideablePart.life == 0)
			{
				Fall();
			}
			else
			{
				if(!airborneStalling)
				{
					// At NORMAL speed, TimeScale 1 and 60 frames per second, this moves about 160
					// / 60 ≈ 2.67 units per frame.
					transform.position = Vector3.MoveTowards(transform.position, flyTargetLocation, NORMAL_SPEED * speedModifier * Time.deltaTime * physicObject.TimeScale);
				}
				
				if(!airborneStalling && !airborneExit)
				{
					// On reaching the target, the flyer hovers and AirborneStallTimer starts
					// ticking once per second.
					if(Vector3.Distance(transform.position, flyTargetLocation) < 0.01f)
					{
						airborneStalling = true;
						airborneStallTime = 0f;
						InvokeRepeating("AirborneStallTimer", 0f, 1f); 
					}
				}
				else if(airborneExit)
				{
					airborneStalling = false;
					// During the exit, the target is the point above the screen set by
					// AirborneStallTimer; reaching it removes the enemy.
					if(Vector3.Distance(transform.position, flyTargetLocation) < 0.01f)
					{
						Die();
					}
				}
			}
		}
		else if(animInfo.IsTag(ANIM_STRING_RIDE))
		{
			if(collideablePart.life == 0)
			{
				IsMounted = false;
				// Reattaches to Parent before falling, so the rider no longer follows the mount.
				transform.SetParent(Parent);
				Fall();
			}
			else
			{
				if(IsAirborne && canThrowBullet && properties.attackSettings.attackInAir)
				{
					Attack();
				}

				// IsMounted is cleared by FixedUpdate's dismount jump; this restores the normal
				// parent and upright rotation and hands the animation to JUMP.
				if(!IsMounted)
				{
					transform.SetParent(Parent);
					transform.rotation = Quaternion.identity;
					animator.SetBool(ANIM_BOOL_MOUNTED, false);
					animator.SetTrigger(ANIM_STRING_JUMP);
				}
			}
		}
		else if(animInfo.IsTag(ANIM_STRING_RUN))
		{
			// LifeCheckAndDie handles zero life here by awarding score and turning into a grave.
			if(!IsMounted && !LifeCheckAndDie())
			{
				if(!attackStarted)
				{
					// While a throw is in progress, the enemy stands still.
					transform.Translate(Vector3.right * (float)faceDirection * NORMAL_SPEED * speedModifier * Time.deltaTime * physicObject.TimeScale);
				}

				// Before landing, the enemy either attacks on the ground or, once it has jumped,
				// switches to the JUMP animation. The HasLanded branch is reached only after a
				// parachute or during an attack.
				if(!hasDeployedParachute && !attackStarted)
				{
					if(!hasJumped)
					{
						if(canThrowBullet && properties.attackSettings.attackInGround)
						{
							Attack();
						}
					}
					else
					{
						IsAirborne = true;
						animator.SetTrigger(ANIM_STRING_JUMP);
						SoundManager.PlaySfx(SoundManager.SfxIndex.JUMP1, audioSource);
					}
				}
				else if(HasLanded)
				{
					IsAirborne = false;

					if(!hasDecidedExit)
					{
						// The exit direction is chosen once after landing: builders and enemies
						// with no resource damage head west, the rest head east toward the barn.
						if(properties.buildSettings.builder || properties.resourceDamage == 0)
						{
							faceDirection = GameConstants.DIRECTION_WEST;
						}
						else
						{
							faceDirection = GameConstants.DIRECTION_EAST;
						}
						hasDecidedExit = true;
					}
					else
					{
						if(!doBuild && !doDropOff)
						{
							if(faceDirection == GameConstants.DIRECTION_EAST)
							{
								// hasStolenResource is set by the BARN trigger; the resources are
								// charged here once, because the enemy turns west right after.
								if(hasStolenResource) 
								{
									if(!demoMode)
									{
										LevelManager.StealResources(properties.resourceDamage);
									}

									SoundManager.PlaySfx(SoundManager.SfxIndex.STEAL, audioSource);
									faceDirection = GameConstants.DIRECTION_WEST;
								}
							}
							else if(faceDirection == GameConstants.DIRECTION_WEST)
							{
								// Leaving 100 units past the left screen edge counts as escaping
								// and removes the enemy.
								if(transform.position.x < (CameraControls.screenLowerLeft.x - 100f))
								{
									Die();
								}
							}
	
							transform.localScale = new Vector3((float)faceDirection, 1f, 1f);
						}
						else
						{
							if(doBuild)
							{
								animator.SetTrigger(ANIM_STRING_BUILD);

								// The build object is created only once, parented under buildSpot,
								// and its build timer starts now.
								if(!buildObject)
								{
									GameObject tmp = Instantiate(properties.buildSettings.buildObject, buildSpot.position, Quaternion.identity);
									tmp.transform.parent = buildSpot;
									buildObject = tmp.GetComponent<BuildObject>();
									buildTimer = LevelManager.Tick;
								}
							}
							else if(doDropOff)
							{
								animator.SetTrigger(ANIM_STRING_DROPOFF);
							}
						}
					}
				}
			}
		}
		else if(animInfo.IsTag(ANIM_STRING_THROW))
		{
			// Landing mid-throw returns to PARACHUTE, whose landed branch releases the parachutes
			// and starts running.
			if(HasLanded)
			{
				animator.SetTrigger(ANIM_STRING_PARACHUTE);
			}
		}
		else if(animInfo.IsTag(ANIM_STRING_THROW_END))
		{
			// Clearing this lets RUN movement resume and allows the next Attack.
			attackStarted = false;
		}
		else if(animInfo.IsTag(ANIM_STRING_JUMP))
		{
		}
		else if(animInfo.IsTag(ANIM_STRING_PARACHUTE))
		{
			// The branches are checked in order: the stuck timeout, dropping below the screen,
			// losing every parachute in the air, zero life, landing, and finally the air attack.
			if(dieIfStuckInParachute)
			{
				Die();
			}
			else if(transform.position.y < (CameraControls.screenLowerLeft.y - 100f))
			{
				Die();
			}
			else
			{
				// Parachutes no longer active in the hierarchy do not count, so losing all of them
				// in the air makes the enemy fall.
				if(CheckParachuteCount() == 0 && !HasLanded)
				{
					Fall();
				}
				else if(collideablePart.life == 0)
				{
					ReleaseParachute();
					Fall();
				}
				else if(HasLanded)
				{
					ReleaseParachute();
					animator.SetTrigger(ANIM_STRING_RUN);
					animator.SetBool(ANIM_BOOL_CARRY, false);

					if(shadow.activeInHierarchy)
					{
						shadow.transform.SetParent(transform);
					}
				}
				else if(canThrowBullet && properties.attackSettings.attackInAir) 
				{
					// Air attacks wait until the enemy has descended below the attack start line.
					if(transform.position.y < attackStartLine.position.y)
					{
						Attack();
					}
				}

				ProcessShadow();
			}
		}
		else if(animInfo.IsTag(ANIM_STRING_FALL))
		{
			if(HasLanded)
			{
				TurnToGrave();
			}

			ProcessShadow();

			if(transform.position.y < (CameraControls.screenLowerLeft.y - 100f))
			{
				Die();
			}
		}
		else if(animInfo.IsTag(ANIM_STRING_DROPOFF))
		{

		}
		else if(animInfo.IsTag(ANIM_STRING_DROPOFF_DONE))
		{
			// The flag is consumed so one drop-off applies only one bonus: a complete object is
			// repaired with twice buildSpeed, an incomplete one is built with five times
			// buildSpeed.
			if(doDropOff)
			{
				doDropOff = false;

				if(buildObject != null)
				{
					if(buildObject.IsComplete())
					{
						buildObject.Repair(properties.buildSettings.buildSpeed * 2);
					}
					else
					{
						buildObject.Construct(properties.buildSettings.buildSpeed * 5);
					}
				}
			}
		}
		else if(animInfo.IsTag(ANIM_STRING_BUILD))
		{
			// Unity's overloaded bool treats a destroyed build object as false. The builder then
			// leaves, and IncreaseEnemyCount restores the count it took off when it claimed the
			// builder spot.
			if(!buildObject)
			{
				transform.parent = null;

				if(doBuild)
				{
					Debug.Log("Builder " + this.GetComponent<Enemy>().name + " ran away");
					IncreaseEnemyCount.Invoke();
				}

				doBuild = false;	
				animator.SetTrigger(ANIM_STRING_RUN);
			}
			else
			{
				if(buildObject.IsComplete())
				{
					animator.SetTrigger(ANIM_STRING_MAN_CANNON);
					doBuild = false;
					manCannon = true;
				}
				else
				{
					// Each full BUILD_INTERVAL of LevelManager ticks adds one buildSpeed step; a
					// completed object moves the builder to MAN_CANNON.
					if(LevelManager.Tick - buildTimer >= BUILD_INTERVAL)
					{
						buildObject.Construct(properties.buildSettings.buildSpeed);
						buildTimer = LevelManager.Tick;
					}
				}
			}
		}
		else if(animInfo.IsTag(ANIM_STRING_MAN_CANNON))
		{
			// The cannoneer's count is restored the same way as in BUILD, guarded by manCannon so
			// it happens once.
			if(!buildObject)
			{
				transform.parent = null;

				if(manCannon)
				{
					Debug.Log("Cannoneer " + this.GetComponent<Enemy>().name + " ran away");
					IncreaseEnemyCount.Invoke();
				}

				manCannon = false;

				animator.SetTrigger(ANIM_STRING_RUN);
			}
		}
	}

	/// <summary>
	/// Counts the enemy, and a mounted rider if this is a mount, in the level summary. It then
	/// shows the puff and grave at this position, drops loot outside demo mode, returns the shadow
	/// to the graveyard and calls Die.
	/// </summary>
	private void TurnToGrave()
	{
		if(!demoMode)
		{
			Grid.levelSummary.summaryWindow.AddEnemyToCount(this.GetComponent<Enemy>());
		}

		Mount mount = GetComponent<Mount>();

		if(mount != null)
		{
			if(mount.Rider.IsMounted && !demoMode)
			{
				Grid.levelSummary.summaryWindow.AddEnemyToCount(mount.Rider);
			}
		}

		effectPuff.transform.position = transform.position;
		effectPuff.SetActive(true);

		grave.transform.position = transform.position;
		grave.SetActive(true);

		if(!demoMode)
		{
			lootGiver.transform.position = transform.position;
			lootGiver.gameObject.SetActive(true);
			lootGiver.SetLootTable(properties.lootTable);
		}

		Grid.graveyard.AddToGraveyard(shadow);
		Die();
	}

	/// <summary>
	/// Returns true after awarding score and turning into a grave when life is zero; the caller
	/// then skips the rest of the RUN logic.
	/// </summary>
	private bool LifeCheckAndDie()
	{
		if(collideablePart.life == 0)
		{
			if(!demoMode)
			{
				LevelManager.AddScore(properties.score);
			}
			Grid.floatyTextManager.ShowPoints(properties.score, transform.position);
			TurnToGrave();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns 0 before deployment, since the array is still null.
	/// </summary>
	private int CheckParachuteCount()
	{
		int count = 0;
		if(parachute != null)
		{
			foreach(Parachute p in parachute)
			{
				if(p.gameObject.activeInHierarchy)
				{
					count++;
				}
			}
		}
		return count;
	}

	private void ReleaseParachute()
	{
		if(parachute != null)
		{
			foreach(Parachute p in parachute)
			{
				if(p.gameObject.activeInHierarchy)
				{
					p.FlyAway();
				}
			}
		}
	}

	/// <summary>
	/// Within 90 units of the ground, the shadow appears at ground height and grows linearly: 90
	/// away gives scale 0, 45 gives 0.5, and 0 gives 1.
	/// </summary>
	private void ProcessShadow()
	{
		if(!HasLanded)
		{
			float groundDist = Mathf.Abs(transform.position.y - groundLevel.position.y);

			if(!shadow.activeInHierarchy && groundDist <= 90f)
			{
				shadow.transform.position = new Vector3(transform.position.x, groundLevel.position.y, transform.position.z);
				shadow.SetActive(true);
			}

			shadow.transform.localScale = Vector3.one * ((90f - groundDist) / 90f);
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		// A contact with the configured ground attack tag only enables throwing and returns early,
		// so it skips every other tag check.
		if(properties.attackSettings.groundAttackSpot.Length > 0
			&& other.CompareTag(properties.attackSettings.groundAttackSpot))
		{
			if(properties.attackSettings.attackProjectile != null)
			{
				canThrowBullet = true;
			}
			return;
		}

		if(other.CompareTag(TAG_FLY_AREA) && properties.flying)
		{
			float xTarget = 0f;
			// Picks a random x inside the fly area's bounds once, keeping the current height.
			if(inFlight && flyTargetLocation == Vector3.zero)
			{
				xTarget = UnityEngine.Random.Range(other.bounds.min.x, other.bounds.max.x);
				flyTargetLocation = new Vector3(xTarget, transform.position.y, transform.position.z);
			}
		}

		if(other.CompareTag(TAG_PLATFORM))
		{
			if(!hasJumped)
			{
				canDeployParachute = true;
			}
		}
		else if(other.CompareTag(TAG_GROUND))
		{
			// Landing stops the body, makes it kinematic, disables further throws and snaps it to
			// the ground object's y at z = 0. DieIfStuckInParachute is scheduled for five seconds
			// later.
			rigidBody.velocity = Vector2.zero;
			rigidBody.isKinematic = true;
			canDeployParachute = false;
			canThrowBullet = false;
			attackStarted = false;
			IsAirborne = false;
			transform.position = new Vector3(transform.position.x, other.transform.position.y, 0f);
			ProcessShadow();

			HasLanded = true;

			Invoke("DieIfStuckInParachute", 5f);
		}

		if(other.CompareTag(TAG_DROPOFF_SPOT) && properties.buildSettings.builder)
		{
			// A drop-off applies only when buildSpot already holds a build object, which becomes
			// the object to resupply.
			if(buildSpot.childCount > 0)
			{
				doDropOff = true;
				buildObject = buildSpot.GetComponentInChildren<BuildObject>();
			}
		}
		else if(other.CompareTag(TAG_BUILDER_SPOT) && properties.buildSettings.builder)
		{
			// Only one builder can hold the spot. The claiming enemy is parented there, and
			// DecreaseEnemyCount takes it out of the count until BUILD or MAN_CANNON gives it
			// back.
			if(builderSpot.childCount == 0)
			{
				transform.parent = builderSpot;
				transform.position = builderSpot.position;
				transform.localScale = builderSpot.localScale;
				doBuild = true;

				Debug.Log(this.GetComponent<Enemy>().name + " builds cannon");
				DecreaseEnemyCount.Invoke();
			}
		}

		// Steals at most once. StealResource may return a prefab to carry, and the RUN animation
		// switches to its CARRY variant.
		if(other.CompareTag(TAG_BARN) && !hasStolenResource)
		{
			Barn barn = other.GetComponent<Barn>();
			GameObject go = barn.StealResource(properties.resourceDamage, !demoMode);

			if(go != null)
			{
				GameObject item = Instantiate(go, carryItemSource.position, Quaternion.identity);
				item.transform.SetParent(carryItemSource);
			}
			hasStolenResource = true;

			animator.SetTrigger(ANIM_STRING_RUN);
			animator.SetBool(ANIM_BOOL_CARRY, true);
		}

		if(other.CompareTag(TAG_BARRIER))
		{
			// Zero life is acted on by whichever state branch runs in the next Update.
			collideablePart.life = 0;
		}
	}

	private void DieIfStuckInParachute()
	{
		dieIfStuckInParachute = true;
	}

	/// <summary>
	/// Counts toward attackCount and restarts the interval the same way a throw does.
	/// </summary>
	public void SignalToAttack()
	{
		AttackSignal = true;
		IncrementAttackCounter();
		attackTimer = LevelManager.Tick;
	}

	public void Throw()
	{
		// The projectile is marked as enemy-owned and launched with attackForce as an impulse; the
		// count and timer updates can end throwing through IncrementAttackCounter.
		GameObject go = Instantiate(properties.attackSettings.attackProjectile, bulletSource.position, Quaternion.identity);
		Projectile p = go.GetComponent<Projectile>();
		p.owner = GameConstants.Owner.ENEMY;
		p.GetComponent<Rigidbody2D>().AddForce(properties.attackSettings.attackForce, ForceMode2D.Impulse);
		IncrementAttackCounter();
		attackTimer = LevelManager.Tick;
	}

	public void SetDemoMode(bool val)
	{
		demoMode = val;
	}

	/// <summary>
	/// Also reports a mounted rider through the rider's own callback before the object goes to the
	/// graveyard and is detached from any parent.
	/// </summary>
	private void Die()
	{	
		Debug.Log(this.GetComponent<Enemy>().name + " has died");
		DecreaseEnemyCount.Invoke();

		Mount mount = GetComponent<Mount>();

		if(mount != null)
		{
			if(mount.Rider.IsMounted)
			{
				Debug.Log("Rider " + mount.Rider.name + " has died");
				mount.Rider.DecreaseEnemyCount.Invoke();
			}
		}

		Grid.graveyard.AddToGraveyard(gameObject);
		transform.SetParent(null);
	}

	private void Fall() 
	{
		// The guard makes scoring and the FALL trigger happen once. Shots are then ignored, and
		// FixedUpdate's FALL branch accelerates the body until landing turns it into a grave.
		if(!isFalling && !HasLanded) 
		{
			isFalling = true;
			HasLanded = false;
			animator.SetTrigger(ANIM_STRING_FALL);

			if(!demoMode)
			{
				LevelManager.AddScore(properties.score);
			}

			Grid.floatyTextManager.ShowPoints(properties.score, transform.position);

			SoundManager.PlaySfx(SoundManager.SfxIndex.FALL, audioSource);

			//make unshootable
			collideablePart.IgnoreProjectile = true;
		}
	}

	private void Attack()
	{
		// A roll of 0 to 100 below attackRate starts a throw; with attackRate 30, about 30% of
		// eligible checks succeed. A failed roll restarts the timer, so the next try waits another
		// attackInterval. A successful roll leaves the timer for Throw to reset.
		if(LevelManager.Tick - attackTimer >= properties.attackSettings.attackInterval 
			&& attackCounter < properties.attackSettings.attackCount)
		{
			float res = UnityEngine.Random.Range(0f, 100f);
			if(res <= properties.attackSettings.attackRate)
			{
				animator.SetTrigger(ANIM_STRING_THROW);
				attackStarted = true;
			}
			else
			{
				attackTimer = LevelManager.Tick;
			}
		}
	}

	/// <summary>
	/// With attackCount 3, the third counted throw disables throwing for good.
	/// </summary>
	private void IncrementAttackCounter()
	{
		attackCounter++;
		if(attackCounter >= properties.attackSettings.attackCount)
		{
			canThrowBullet = false;
		}
	}

	private void Jump(Vector2 horizontal, Vector2 vertical)
	{
		rigidBody.isKinematic = false;
		// Each component is drawn independently from its range, then scaled by TimeScale; the body
		// becomes dynamic again so gravity applies.
		float randomX = UnityEngine.Random.Range(horizontal.x, horizontal.y);
		float randomY = UnityEngine.Random.Range(vertical.x, vertical.y);

		rigidBody.velocity = new Vector2(randomX, randomY);
		rigidBody.velocity *= physicObject.TimeScale;

		hasJumped = true;
		IsAirborne = true;

		HasLanded = false;

		SoundManager.PlaySfx(SoundManager.SfxIndex.JUMP1, audioSource);
	}

	/// <summary>
	/// Called once per second by InvokeRepeating. After ten calls, the target becomes a point 50
	/// units right of the flyer and 100 above the top of the screen, and the repeat is cancelled.
	/// </summary>
	private void AirborneStallTimer()
	{
		airborneStallTime += 1f;

		if(airborneStallTime >= airborneStallDuration)
		{
			flyTargetLocation = new Vector3(transform.position.x + 50f, CameraControls.screenUpperRight.y + 100f, transform.position.z);
			airborneExit = true;
			CancelInvoke("AirborneStallTimer");
		}
	}

	/// <summary>
	/// The status bubble is created once and attached at statusBubblePosition; later calls only set
	/// the flag for the given effect, and other effect values change nothing.
	/// </summary>
	public void ApplyStatusEffect(ShamanTotemMagic.EffectType effect)
	{
		if(statusBubble == null)
		{
			GameObject obj = Grid.graveyard.CreateObject(Grid.prefabFactory.statusBubble, true);
			statusBubble = obj.GetComponent<EnemyStatusBubble>();

			obj.transform.SetParent(statusBubblePosition, false);
			obj.transform.position = statusBubblePosition.position;
		}

		if(effect == ShamanTotemMagic.EffectType.AttackUp)
		{
			statusBubble.AttackUpFlag = true;
		}
		else if(effect == ShamanTotemMagic.EffectType.DefenseUp)
		{
			statusBubble.DefenseUpFlag = true;
		}
		else if(effect == ShamanTotemMagic.EffectType.SpeedUp)
		{
			statusBubble.SpeedUpFlag = true;
		}
	}

    public delegate void EnemyManagerCallback();
}
