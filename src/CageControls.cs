/*
 * Drives the player's cart each frame: it reads keyboard, virtual-pad or touch input, turns it
 * into a target height, and moves the cart along the rope within the rope's up/down limits,
 * keeping the three pulley animators in step. Start must run first, because it builds the cart
 * skin and player character and reads from them the anchors, bullet source and ailment indicators
 * that everything else uses. Once a session has started, Update also refills and fires basic
 * bullets and sends the power spent from the power panel to one spawn, heal or restock method.
 * Ailments from enemy hits sit in a four-slot array that is ticked once a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CageControls : MonoBehaviour
{
	#region AXIS

	/// <summary>
	/// Set by Update on each frame that allows movement: 1 for up, -1 for down, 0 for still.
	/// </summary>
	public int Direction { get; set; }
	/// <summary>
	/// Written from outside by on-screen controls; Update treats a positive value as pressed, and a
	/// negative vertical value as down.
	/// </summary>
	public int VirtualAxisVertical { get; set; }
	public int VirtualAxisBoost { get; set; }
	public int VirtualAxisFire { get; set; }
	public int VirtualAxisPow1 { get; set; }
	public int VirtualAxisPow2 { get; set; }

	#endregion AXIS

	#region PARAMETERS

	/// <summary>
	/// Integer parameter name that all three pulley animators receive with the same value.
	/// </summary>
	private const string ANIM_INT_DIRECTION					= "DIRECTION";

	#endregion PARAMETERS

	#region REFERENCES

	[SerializeField] private Transform				cartAnchor;
	[SerializeField] private Transform				shellSource;
	[SerializeField] private Transform				barrierSource;
	/// <summary>
	/// Heal effect; Start moves it under the cart skin's anchor, Heal plays it and Update stops it
	/// once no particles are left.
	/// </summary>
	public ParticleSystem                           particleEffect;

    /// <summary>
    /// These three get the same direction and speed so their animations stay in step.
    /// </summary>
    public Animator                                 pulley;
    public Animator                                 rethos;
    public Animator                                 filipo;
    /// <summary>
    /// Its canGoUp and canGoDown flags gate every upward or downward move.
    /// </summary>
    public Rope                                     rope;

    /// <summary>
    /// Replaced in Start by the character's own source; its y is used as the cart's current height.
    /// </summary>
    public Transform                                bulletSource;
    /// <summary>
    /// Restock text and barriers appear here; AssignBarn can replace it together with
    /// barnParticleSystem.
    /// </summary>
    public Transform                                barn;
    public ParticleSystem                           barnParticleSystem;			// Barn effects
    public GameObject                               prefabBullet1;				// Bullet object
    
	public UIPowerPanel                             uiPowerPanel;
    public Animator                                 staffEffect;
    /// <summary>
    /// Both indicators are replaced in Start by the character's own UI elements.
    /// </summary>
    public Animator                                 indicatorConfuse;			// UI Element for CONFUSE				
    public Animator                                 indicatorBlind;				// UI element for BLIND
    private CartSkin                                cartSkin;
    [SerializeField] private GameObject             playerCharacterPrefab;

    public GameObject                               virtualButtonUp;			// Virtual joystick buttons
    public GameObject                               virtualButtonDown; 
    public GameObject                               touchPad; 


	#endregion REFERENCES

	#region VARIABLES

	/// <summary>
	/// Movement multiplier of 1 or 3; it also sets the animator speed and shortens the rope sound
	/// interval.
	/// </summary>
	private int                                     speed;						
    /// <summary>
    /// This and the next two timers hold the LevelManager.Tick value of the last rope sound, last
    /// shot and last refill step; elapsed time is the current Tick minus them.
    /// </summary>
    private float                                   ropeSfxTimer;						
    private float                                   bulletTimer;							
    private float                                   bulletReloadTimer;					
    private Animator                                playerCharacterAnimator;
    /// <summary>
    /// Static, so other classes can read it and every instance shares it; kept between 0 and
    /// maxBulletCount by the reload and fire steps.
    /// </summary>
    public static int                               bulletCount;

	#endregion VARIABLES

	#region CONSTANTS

	/// <summary>
	/// Re-read from settings on every unpaused frame, so a change in settings takes effect at once.
	/// </summary>
	private GlobalData.Settings.CONTROL_SCHEME      controlScheme;
	private const float                             ropeSfxInterval      = 0.45f;
	private const int                               maxBulletCount       = 3;
    private const float                             bulletCooldown       = 0.35f;        // Projectile Rate of Fire
    /// <summary>
    /// With these values, holding fire spends the three stocked bullets 0.35 s apart, after which
    /// shots come roughly as fast as refills arrive.
    /// </summary>
    private const float                             bulletReload         = 0.55f;        // CD for Player gaining Projectiles
    /// <summary>
    /// Slots 0 and 1 have no indicator object and nothing here activates them, but Cure and the
    /// heartbeat still loop over all four.
    /// </summary>
    private StatusAilmentClass[] statusAilment;                                         // CONFUSE:= 2, BLIND := 3


	#endregion CONSTANTS

	private float                           swipeDelta;
	/// <summary>
	/// Only its y is compared with the cart's height. Touch input sets it through
	/// SetSwipePointerPosition; keys and the virtual pad set y to height ± speed each frame.
	/// </summary>
	private Vector2                         targetPosition;
	/// <summary>
	/// Cart position taken in Start; ResetPosition sends the target back to it.
	/// </summary>
	private Vector2                         startPosition;
	/// <summary>
	/// These three flags are overwritten from input on each session frame, so a value set from
	/// outside lasts only until then.
	/// </summary>
	private bool                            attack;
	private bool                            usePower1;
	private bool                            usePower2;
	/// <summary>
	/// Holds the power the panel just spent until the dispatch in Update clears it; the spawn
	/// methods read its id to pick a prefab, so they depend on it being set.
	/// </summary>
	private PowerupData                     powerUsed;
	private Tutorial                        tutorial;
	/// <summary>
	/// At most one shell and one barrier are tracked; spawning a new one makes an active old one
	/// disappear. An active shell also blocks enemy projectile damage.
	/// </summary>
	private ProtectiveShield                shell;
	private ProtectiveShield                barrier; 

	public PlayerCharacter PlayerCharacter { get; set; }

	/// <summary>
	/// Order matters: the cart skin must exist before its anchors are read, the character before
	/// its indicators, staff effect and bullet source, and statusAilment must be filled before the
	/// heartbeat can act on it.
	/// </summary>
	private void Start()
        {
            // Retrieve cart skin
            CartSkinData cartSkinData = Grid.dataFactory.FindCartSkin(GlobalData.CartSkins.cartSkinEquipped);

            // Instantiate cart prefab and put into position
            GameObject cartSkinGo = Instantiate(cartSkinData.prefab, cartAnchor);
            cartSkinGo.transform.localPosition = Vector3.zero;

            // Retrieve cart skin component (which is attached to the cart skin prefab)
            cartSkin = cartSkinGo.GetComponent<CartSkin>();

            // Put particle effects prefab in position
            particleEffect.transform.SetParent(cartSkin.ParticleEffectsAnchor);
            particleEffect.transform.localPosition = Vector3.zero;

            // Instantiate player character prefab and put in position
            GameObject go = Instantiate(playerCharacterPrefab, cartSkin.PlayerAnchor);
            go.transform.localPosition = Vector3.zero;

            // Retrieve player character component
            PlayerCharacter = go.GetComponent<PlayerCharacter>();

            // Retrieve player character animator
            playerCharacterAnimator = go.GetComponent<Animator>();

            // Retrieve status ailment indicator
            indicatorBlind = PlayerCharacter.UiBlind;
            indicatorConfuse = PlayerCharacter.UiConfuse;

            // Retrieve reference to player magic effects
            staffEffect = PlayerCharacter.StaffEffect;

            // Retrieve bullet source
            bulletSource = PlayerCharacter.BulletSource;

            // Retrieve shell source
            shellSource = cartSkin.ShellSource;

            // Projectile count := 3
            bulletCount = maxBulletCount;

            swipeDelta = 0.0f;

            startPosition = transform.position;
            targetPosition = startPosition;

            // Set up status ailments
            statusAilment = new StatusAilmentClass[4];
            // Each slot gets its indicator object; slots 0 and 1 get none.
            statusAilment[3] = new StatusAilmentClass(indicatorBlind.gameObject);
            statusAilment[2] = new StatusAilmentClass(indicatorConfuse.gameObject);
            statusAilment[1] = new StatusAilmentClass(null);
            statusAilment[0] = new StatusAilmentClass(null);

            // Function is activated every second
            if (!IsInvoking("StatusAilmentHeartbeat"))
            {
                // Runs at once and then every second; the guard keeps this component to a single
                // repeating heartbeat.
                InvokeRepeating("StatusAilmentHeartbeat", 0.0f, 1.0f);
            }

            tutorial = GetComponent<Tutorial>();

            // Called after shellSource is set, since the passive spells it hooks up spawn shells
            // there.
            LoadPassiveUpgrades();
        }

	public void SetPlayerCharacterState(string trigger)
	{
		playerCharacterAnimator.SetTrigger(trigger);
	}

	public bool CheckPlayerCharacterState(string tag)
	{
		// Looks only at the current state of animator layer 0.
		return playerCharacterAnimator.GetCurrentAnimatorStateInfo(0).IsTag(tag);
	}

	public void SetAttackState(bool state)
	{
		attack = state;
	}

	public void SetPower1State(bool state)
	{
		usePower1 = state;
	}

	public void SetPower2State(bool state)
	{
		usePower2 = state;
	}

	public void SetSwipeDelta(float delta)
	{
		swipeDelta = delta;
	}

	public void SetSwipePointerPosition(Vector2 position)
	{
		// Converts screen pixels to world units with the main camera; only the y of the result is
		// used later, so the touch's horizontal position has no effect.
		targetPosition = Camera.main.ScreenToWorldPoint(position);
	}

	public void ResetPosition()
	{
		targetPosition = startPosition;
	}

	private void SetPulleyAnimations(int direction)
	{
		pulley.SetInteger(ANIM_INT_DIRECTION, direction);
		rethos.SetInteger(ANIM_INT_DIRECTION, direction);
		filipo.SetInteger(ANIM_INT_DIRECTION, direction);
	}

    private void Update()
    {
        // While paused nothing runs: no control switching, movement, reloading or firing.
        if (LevelManager.IsPaused) { return; }

        controlScheme = GlobalData.Settings.GetControlScheme();
        // Keyboard and virtual pad show the up/down buttons and hide the touch pad; any other
        // scheme does the reverse.
        if (controlScheme == GlobalData.Settings.CONTROL_SCHEME.INPUT || controlScheme == GlobalData.Settings.CONTROL_SCHEME.VIRTUAL_PAD)
        {
            touchPad.SetActive(false);
            virtualButtonUp.SetActive(true);
            virtualButtonDown.SetActive(true);
        }
        else
        {
            touchPad.SetActive(true);
            virtualButtonUp.SetActive(false);
            virtualButtonDown.SetActive(false);
        }

		if (!LevelManager.MovementAllowed)
		{
			// With movement blocked, the pulleys show idle and the rest of the frame is skipped,
			// so reloading, firing and powers also stop.
			SetPulleyAnimations(0);
			return;
		}

		// The character's bullet source height is taken as the cart's current height.
		float playerY = bulletSource.position.y;

		if (controlScheme == GlobalData.Settings.CONTROL_SCHEME.INPUT || controlScheme == GlobalData.Settings.CONTROL_SCHEME.VIRTUAL_PAD)
		{
			// Any positive boost input triples the speed.
			if (GameInput.GetAxis(GameConstants.AXIS_SPEED_BOOST) > 0 || VirtualAxisBoost > 0)
			{
				speed = 3;
			}
			else
			{
				speed = 1;
			}

			// Example: at speed 3 with the cart at y 100, holding up sets the target to 103, so
			// the distance of 3 passes the threshold below and the cart moves up. The target is
			// reset every frame, so it never runs far ahead.
			if ((GameInput.GetAxis(GameConstants.AXIS_VERTICAL) > 0 || VirtualAxisVertical > 0) && rope.canGoUp)
			{
				targetPosition.y = playerY + speed;
			}
			else if ((GameInput.GetAxis(GameConstants.AXIS_VERTICAL) < 0 || VirtualAxisVertical < 0) && rope.canGoDown)
			{
				targetPosition.y = playerY - speed;
			}
			else
			{
				Direction = 0;
			}
		}

		// Under touch control the target comes from the pointer instead, so the distance can be
		// large.
		float distance = Mathf.Abs(targetPosition.y - playerY);

		Direction = 0;

		// Below one unit of distance the cart stays still, which keeps it from jittering around
		// the target. Keyboard input sets the target ±speed away; the margin lets speed 1 pass
		// when float rounding makes that distance a hair under 1.
		if (distance >= 0.999f)
		{
			if (targetPosition.y > playerY && rope.canGoUp)
			{
				Direction = 1;
			}
			else if (targetPosition.y < playerY && rope.canGoDown)
			{
				Direction = -1;
			}
			else
			{
				Direction = 0;
			}

			if (controlScheme == GlobalData.Settings.CONTROL_SCHEME.TOUCHSCREEN)
			{
				// Example: a target 5 units away picks speed 3, one 2 units away picks speed 1.
				if (distance >= 3.0f)
				{
					speed = 3;
				}
				else
				{
					speed = 1;
				}
			}
		}

		SetPulleyAnimations(Direction);

		if (Direction != 0)
		{
            pulley.speed = speed;
            rethos.speed = speed;
            filipo.speed = speed;
            // Moves speed × 50 units per second, scaled by frame time and the player time scale;
            // at 60 fps and scale 1 that is about 0.83 units a frame at speed 1 and 2.5 at speed
            // 3.
            transform.Translate(Vector3.up * Direction * (speed * 50f) * Time.deltaTime * LevelManager.PlayerTimeScale);

			// The interval is divided by speed: a rope sound every 0.45 s at speed 1 and every
			// 0.15 s at speed 3.
			if (LevelManager.Tick - ropeSfxTimer > ropeSfxInterval / speed)
			{
				SoundManager.PlaySfx(SoundManager.SfxIndex.ROPE, 0.5f);
				ropeSfxTimer = LevelManager.Tick;
			}
		}

		// Before the session starts the cart can move, but no refills, shots or powers happen.
		if (!LevelManager.SessionStarted)
		{
			return;
		}

		// Adds one bullet per 0.55 s, capped at three. The timer resets even when the stock is
		// full, so after a shot the next refill comes anywhere from almost at once to a full
		// interval later.
		if (LevelManager.Tick - bulletReloadTimer >= bulletReload)
		{
			if (bulletCount < maxBulletCount)
			{
				bulletCount++;
			}

			bulletReloadTimer = LevelManager.Tick;
		}

		// The fire axes count only under the INPUT scheme, while the virtual fire button counts
		// under every scheme.
		if (controlScheme == GlobalData.Settings.CONTROL_SCHEME.INPUT && (GameInput.GetAxis(GameConstants.AXIS_FIRE1) > 0 || GameInput.GetAxis(GameConstants.AXIS_FIRE2) > 0))
		{
			SetAttackState(true);
		}
		else 
		if (VirtualAxisFire > 0)
		{
			SetAttackState(true);
		}
		else
		{
			SetAttackState(false);
		}

		// The power slot axes are read by name under every scheme.
		if (GameInput.GetAxis("POW_SLOT_1") > 0 || VirtualAxisPow1 > 0)
		{
			SetPower1State(true);
		}
		else
		{
			SetPower1State(false);
		}

		if (GameInput.GetAxis("POW_SLOT_2") > 0 || VirtualAxisPow2 > 0)
		{
			SetPower2State(true);
		}
		else
		{
			SetPower2State(false);
		}

		if (attack)
		{
            // Blind triples the cooldown, from 0.35 s to 1.05 s between shots, and a bullet must
            // be in stock.
            if (LevelManager.Tick - bulletTimer >= (statusAilment[3].isActive ? bulletCooldown * 3 : bulletCooldown) && bulletCount > 0)
			{
				FireBullet1();
			}
		}

		// Slot 1 wins when both are pressed, so at most one power is spent per frame; when the
		// panel returns null, clearing the virtual axis releases the on-screen press.
		if (usePower1)
		{
			powerUsed = uiPowerPanel.UsePower(0);
			if (powerUsed == null) VirtualAxisPow1 = 0;
		}
		else if (usePower2)
		{
			powerUsed = uiPowerPanel.UsePower(1);
			if (powerUsed == null) VirtualAxisPow2 = 0;
		}

		// The numbers passed are amounts: SHELL heals 3, SHELL_II and III heal 2, BARRIER restocks
		// 3, BARRIER_II and III restock 2. Ids not listed here are cleared without effect.
		if (powerUsed != null)
		{
			if (powerUsed.id == PowerupData.POWERUP_ID.MAGIC_MISSILE)
			{
				MagicMissile();
			}
			else if (powerUsed.id == PowerupData.POWERUP_ID.MAGIC_MISSILE_II)
			{
				MagicMissile2();
			}
			else if (powerUsed.id == PowerupData.POWERUP_ID.MAGIC_MISSILE_III)
			{
				MagicMissile3();
			}
			else if (powerUsed.id == PowerupData.POWERUP_ID.WIND_BOOMERANG)
			{
				// The orbit centre is at a random x between -80 and 0, at the cart's height.
				SpawnOrbitingEllipticalProjectile(new Vector3(Random.Range(-80f, 0f), bulletSource.position.y, 0));
			}
			else if (powerUsed.id == PowerupData.POWERUP_ID.POWER_BURST || powerUsed.id == PowerupData.POWERUP_ID.WIND_BLADE || powerUsed.id == PowerupData.POWERUP_ID.ELECTRO_ORB || powerUsed.id == PowerupData.POWERUP_ID.CHAIN_LIGHTNING)
			{
				ReleaseStraightProjectilePower();            
			}
			else if (powerUsed.id == PowerupData.POWERUP_ID.FLAME_THROW)
			{
				FlameThrow();
			}
			else if (powerUsed.id == PowerupData.POWERUP_ID.HEAL)
			{
				Heal(5);
			}
			else if (powerUsed.id == PowerupData.POWERUP_ID.RESTOCK)
			{
				Restock(5);
			}
			else if (powerUsed.id == PowerupData.POWERUP_ID.CURE)
			{
				Cure();
			}
			else if (powerUsed.id == PowerupData.POWERUP_ID.SHELL)
			{
				SpawnShell(3, PowerupData.POWERUP_ID.SHELL);
			}
			else if (powerUsed.id == PowerupData.POWERUP_ID.SHELL_II || powerUsed.id == PowerupData.POWERUP_ID.SHELL_III)
			{
				SpawnShell(2, powerUsed.id);
			}
			else if (powerUsed.id == PowerupData.POWERUP_ID.BARRIER)
			{
				SpawnBarrier(3);
			}
			else if (powerUsed.id == PowerupData.POWERUP_ID.BARRIER_II || powerUsed.id == PowerupData.POWERUP_ID.BARRIER_III)
			{
				SpawnBarrier(2);
			}
			else if (powerUsed.id == PowerupData.POWERUP_ID.SLOW_TIME)
			{
				SlowTimeForEnemies(5.0f);
			}

			// Cleared so the same power is not cast again next frame.
			powerUsed = null;
		}

		// Stops the heal effect once it has no live particles but is not yet marked as stopped.
		if (!particleEffect.IsAlive() && !particleEffect.isStopped)
		{
			particleEffect.Stop();
		}
	}

    /// <summary>
    /// For each active card of the four passive kinds, creates the card's prefab, copies cooldown
    /// and ammo from the card data, and gives it a wrapper method to call. Other card ids are
    /// skipped, and a repeated id makes another instance.
    /// </summary>
    private void LoadPassiveUpgrades()
    {
        foreach (UpgradeCardData.CARD_ID cardId in GlobalData.ActiveUpgrades.cardIdList)
        {
            var isPassive = false; 
            if (cardId == UpgradeCardData.CARD_ID.SHELL_10_PERCENT || cardId == UpgradeCardData.CARD_ID.SHELL_15_PERCENT || cardId == UpgradeCardData.CARD_ID.RESTOCK_15_PERCENT || cardId == UpgradeCardData.CARD_ID.RESTOCK_25_PERCENT)
            {
                isPassive = true; 
            }

            if (isPassive)
            {
                GameObject go = Instantiate(Grid.prefabFactory.upgradePrefabs.dictionary[cardId]);

                AutoTriggerSpells autoTriggerSpells = go.GetComponent<AutoTriggerSpells>();

                autoTriggerSpells.Cooldown = Grid.dataFactory.FindUpgradeCardbyId(cardId).cooldown;
                autoTriggerSpells.Ammo = Grid.dataFactory.FindUpgradeCardbyId(cardId).ammo;

                if (cardId == UpgradeCardData.CARD_ID.SHELL_10_PERCENT)
                {
                    // Mapping: SHELL_10_PERCENT casts a shell healing 3, SHELL_15_PERCENT a
                    // SHELL_II healing 2, RESTOCK_15_PERCENT restocks 5 and RESTOCK_25_PERCENT
                    // restocks 3.
                    autoTriggerSpells.TriggerSpell = CastShell;
                }
                else if (cardId == UpgradeCardData.CARD_ID.SHELL_15_PERCENT)
                {
                    autoTriggerSpells.TriggerSpell = CastShell_2;
                }
                else if (cardId == UpgradeCardData.CARD_ID.RESTOCK_15_PERCENT)
                {
                    autoTriggerSpells.TriggerSpell = Restock_5;
                }
                else if (cardId == UpgradeCardData.CARD_ID.RESTOCK_25_PERCENT)
                {
                    autoTriggerSpells.TriggerSpell = Restock_3;
                }
            }
        }
    }

    /// <summary>
    /// These wrappers take no parameters so they fit TriggerSpell. They pass the shell id directly
    /// because powerUsed is null outside Update's dispatch.
    /// </summary>
    private void CastShell()
    {
        SpawnShell(3, PowerupData.POWERUP_ID.SHELL);
    }

    private void CastShell_2()
    {
        SpawnShell(2, PowerupData.POWERUP_ID.SHELL_II); 
    }

    private void Restock_5()
    {
        Restock(5); 
    }

    private void Restock_3()
    {
        Restock(3);
    }

    /// <summary>
    /// Must be started as a coroutine; it waits in real seconds, so Time.timeScale does not stretch
    /// the delay, then calls the action if there is one.
    /// </summary>
    private IEnumerator InvokeRealtime(System.Action action, float Delay)
	{
		yield return new WaitForSecondsRealtime(Delay);

		if (action != null)
		{
			action();
		}
	}

	/// <summary>
	/// Sets the enemy time scale to 0.15, pushes it to each listed enemy, spawns the power's prefab
	/// at the origin and schedules the restore. Casting again within the window schedules a second
	/// restore, and the first one still fires at its own time.
	/// </summary>
	private void SlowTimeForEnemies(float duration)
	{
		LevelManager.EnemyTimeScale = 0.15f;
		foreach (EnemyPhysicObject enemyPhysicObject in LevelManager.EnemyPhysicObjectsList)
		{
			enemyPhysicObject.TimeScale = LevelManager.EnemyTimeScale;
		}

		GameObject go = Instantiate(Grid.prefabFactory.powerupTable.dictionary[powerUsed.id], Vector3.zero, Quaternion.identity);
		Invoke("RestoreTimeForEnemies", duration);
	}

	private void RestoreTimeForEnemies()
	{
		LevelManager.EnemyTimeScale = 1;
		foreach (EnemyPhysicObject enemyPhysicObject in LevelManager.EnemyPhysicObjectsList)
		{
			enemyPhysicObject.TimeScale = LevelManager.EnemyTimeScale;
		}
	}

	/// <summary>
	/// Reads powerUsed.id for the prefab, so it only works while a power is being dispatched.
	/// </summary>
	private void SpawnProjectileOnLocation(Vector3 pos)
	{
		GameObject go = Instantiate(Grid.prefabFactory.powerupTable.dictionary[powerUsed.id], pos, Quaternion.identity);
		ProjectileSpawnAndDie tempBullet = go.GetComponent<ProjectileSpawnAndDie>();
		tempBullet.owner = GameConstants.Owner.PLAYER;

		staffEffect.gameObject.SetActive(true);
	}

	private void SpawnOrbitingEllipticalProjectile(Vector3 pos)
	{
		GameObject go = Instantiate(Grid.prefabFactory.powerupTable.dictionary[powerUsed.id], bulletSource.position, Quaternion.identity);
		ProjectileOrbitElliptical tempBullet = go.GetComponent<ProjectileOrbitElliptical>();
		tempBullet.owner = GameConstants.Owner.PLAYER;
		tempBullet.Center = pos;
		// The first axis value is the distance from the centre to the bullet source, e.g. 60 when
		// the source is 60 units away; the second is random between 50 and 200.
		tempBullet.MajorMinor = new Vector2(Vector3.Distance(pos, bulletSource.position),UnityEngine.Random.Range(50.0f,200f));
		staffEffect.gameObject.SetActive(true);
	}

	/// <summary>
	/// Replaces any active barrier, parents the new one under the barn so it follows the barn, then
	/// restocks by the given amount when it is positive.
	/// </summary>
	private void SpawnBarrier(int restock)
	{
		if (barrier != null && barrier.gameObject.activeInHierarchy)
		{
			barrier.Disappear();
		}

		GameObject go = Instantiate(Grid.prefabFactory.powerupTable.dictionary[powerUsed.id], barn.position, Quaternion.identity);
		barrier = go.GetComponent<ProtectiveShield>();

		go.transform.SetParent(barn);

		if (restock > 0)
		{
			Restock(restock);
		}
	}

	public void AssignBarn(GameObject barn)
	{
		this.barn = barn.transform;
		// The first ParticleSystem found on the barn or its children becomes the restock effect.
		barnParticleSystem = this.barn.GetComponentInChildren<ParticleSystem>();
	}

	/// <summary>
	/// Like SpawnBarrier, but uses the given id, parents the shell under shellSource and heals
	/// instead of restocking.
	/// </summary>
	private void SpawnShell(int heal, PowerupData.POWERUP_ID id)
	{
		if (shell != null && shell.gameObject.activeInHierarchy)
		{
			shell.Disappear();
		}

		GameObject go = Instantiate(Grid.prefabFactory.powerupTable.dictionary[id], shellSource.position, Quaternion.identity);
		shell = go.GetComponent<ProtectiveShield>();

		go.transform.SetParent(shellSource);

		if (heal > 0)
		{
			Heal(heal);
		}
	}

	private void Cure()
	{
		foreach(StatusAilmentClass ailment in statusAilment)
		{
			ailment.DeactivateAilment();
		}
		// Deactivates all four ailment slots, then heals 1.
		Heal(1);
	}

	private void Heal(int heal)
	{		
		// Shows the amount at the character, passes it to LevelManager, and plays the effect only
		// when it is not already playing, so it is not restarted.
		Grid.floatyTextManager.ShowHeal(heal, bulletSource.position);

		LevelManager.HealPlayer(heal);

		if (!particleEffect.isPlaying)
		{
			particleEffect.Play();
		}

		SoundManager.PlaySfx(SoundManager.SfxIndex.HEAL, 0.5f);
	}

	private void Restock(int restock)
	{
		// Needs barn and barnParticleSystem to be set, from the Inspector or AssignBarn.
		Grid.floatyTextManager.ShowRestock(restock, barn.position);

		LevelManager.RestockResources(restock);

		if (!barnParticleSystem.isPlaying)
		{
			barnParticleSystem.Play();
		}

		SoundManager.PlaySfx(SoundManager.SfxIndex.HEAL, 0.5f);
	}

	private void FireBullet1()
	{
		GameObject go = Instantiate(prefabBullet1, bulletSource.position, Quaternion.identity);
		ProjectileStraight bullet = go.GetComponent<ProjectileStraight>();
		bullet.owner = GameConstants.Owner.PLAYER;
        // While confused, a coin flip sends the bullet up-left or down-left toward a random point
        // 100 units past the left edge. Up-left aims between 50 above the source and the top of
        // the screen; down-left aims between 50 below the source and the bottom.
        if (statusAilment[2].isActive)
        {
            int randomP = Random.Range(0,2);
            if (randomP == 0)
            {
                bullet.SetDirection(new Vector3(GameConstants.DIRECTION_WEST, GameConstants.DIRECTION_NORTH));
                bullet.SetTarget(new Vector3(CameraControls.screenLowerLeft.x - 100, Random.Range(bulletSource.position.y+50f, CameraControls.screenUpperRight.y)));
            }
            else
            {
                bullet.SetDirection(new Vector3(GameConstants.DIRECTION_WEST, GameConstants.DIRECTION_SOUTH));
                bullet.SetTarget(new Vector3(CameraControls.screenLowerLeft.x - 100, Random.Range(bulletSource.position.y - 50f, CameraControls.screenLowerLeft.y)));
            }
        } else { 
		bullet.SetDirection(Vector3.left);
        }

		// Update checks the stock before calling this, so the decrement cannot take the count
		// below zero.
		bulletTimer = LevelManager.Tick;
		bulletCount--;

		staffEffect.gameObject.SetActive(true);
	}

	/// <summary>
	/// Three shots: straight left, and two aimed 150 above and 150 below the source, 100 units past
	/// the left edge.
	/// </summary>
	private void MagicMissile()
	{
		GameObject go = Instantiate(Grid.prefabFactory.powerupTable.dictionary[powerUsed.id], bulletSource.position, Quaternion.identity);
		ProjectileStraight magic1 = go.GetComponent<ProjectileStraight>();
		magic1.SetDirection(Vector3.left);
		magic1.owner = GameConstants.Owner.PLAYER;

		go = Instantiate(Grid.prefabFactory.powerupTable.dictionary[powerUsed.id], bulletSource.position, Quaternion.identity);
		ProjectileStraight magic2 = go.GetComponent<ProjectileStraight>();
		magic2.owner = GameConstants.Owner.PLAYER;
		magic2.SetDirection(new Vector3(GameConstants.DIRECTION_WEST, GameConstants.DIRECTION_NORTH));
		magic2.SetTarget(new Vector3(CameraControls.screenLowerLeft.x - 100, bulletSource.position.y + 150f));

		go = Instantiate(Grid.prefabFactory.powerupTable.dictionary[powerUsed.id], bulletSource.position, Quaternion.identity);
		ProjectileStraight magic3 = go.GetComponent<ProjectileStraight>();
		magic3.owner = GameConstants.Owner.PLAYER;
		magic3.SetDirection(new Vector3(GameConstants.DIRECTION_WEST, GameConstants.DIRECTION_SOUTH));
		magic3.SetTarget(new Vector3(CameraControls.screenLowerLeft.x - 100, bulletSource.position.y - 150f));

		staffEffect.gameObject.SetActive(true);
	}

	/// <summary>
	/// Two shots aimed 50 above and 50 below the source, past the left edge.
	/// </summary>
	private void MagicMissile2()
	{
		GameObject go = Instantiate(Grid.prefabFactory.powerupTable.dictionary[powerUsed.id], bulletSource.position, Quaternion.identity);
		ProjectileStraight magic2 = go.GetComponent<ProjectileStraight>();
		magic2.owner = GameConstants.Owner.PLAYER;
		magic2.SetDirection(new Vector3(GameConstants.DIRECTION_WEST, GameConstants.DIRECTION_NORTH));
		magic2.SetTarget(new Vector3(CameraControls.screenLowerLeft.x - 100, bulletSource.position.y + 50f));

		go = Instantiate(Grid.prefabFactory.powerupTable.dictionary[powerUsed.id], bulletSource.position, Quaternion.identity);
		ProjectileStraight magic3 = go.GetComponent<ProjectileStraight>();
		magic3.owner = GameConstants.Owner.PLAYER;
		magic3.SetDirection(new Vector3(GameConstants.DIRECTION_WEST, GameConstants.DIRECTION_SOUTH));
		magic3.SetTarget(new Vector3(CameraControls.screenLowerLeft.x - 100, bulletSource.position.y - 50f));

		staffEffect.gameObject.SetActive(true);
	}

	private void MagicMissile3()
	{
		// The int range excludes 6, so rand is 1 to 5: 1 fires straight only, 2 the ±50 pair, 3
		// the ±150 pair, 4 both pairs (four shots), 5 straight plus the ±150 pair.
		int rand = Random.Range(1, 6);

		GameObject go;

		if (rand == 1 || rand == 5)
		{
			go = Instantiate(Grid.prefabFactory.powerupTable.dictionary[powerUsed.id], bulletSource.position, Quaternion.identity);
			ProjectileStraight magic1 = go.GetComponent<ProjectileStraight>();
			magic1.SetDirection(Vector3.left);
			magic1.owner = GameConstants.Owner.PLAYER;
		}

		if (rand == 3 || rand == 4 || rand == 5)
		{
			go = Instantiate(Grid.prefabFactory.powerupTable.dictionary[powerUsed.id], bulletSource.position, Quaternion.identity);
			ProjectileStraight magic2 = go.GetComponent<ProjectileStraight>();
			magic2.owner = GameConstants.Owner.PLAYER;
			magic2.SetDirection(new Vector3(GameConstants.DIRECTION_WEST, GameConstants.DIRECTION_NORTH));
			magic2.SetTarget(new Vector3(CameraControls.screenLowerLeft.x - 100, bulletSource.position.y + 150f));

			go = Instantiate(Grid.prefabFactory.powerupTable.dictionary[powerUsed.id], bulletSource.position, Quaternion.identity);
			ProjectileStraight magic3 = go.GetComponent<ProjectileStraight>();
			magic3.owner = GameConstants.Owner.PLAYER;
			magic3.SetDirection(new Vector3(GameConstants.DIRECTION_WEST, GameConstants.DIRECTION_SOUTH));
			magic3.SetTarget(new Vector3(CameraControls.screenLowerLeft.x - 100, bulletSource.position.y - 150f));
		}

		if (rand == 2 || rand == 4)
		{
			go = Instantiate(Grid.prefabFactory.powerupTable.dictionary[powerUsed.id], bulletSource.position, Quaternion.identity);
			ProjectileStraight magic2 = go.GetComponent<ProjectileStraight>();
			magic2.owner = GameConstants.Owner.PLAYER;
			magic2.SetDirection(new Vector3(GameConstants.DIRECTION_WEST, GameConstants.DIRECTION_NORTH));
			magic2.SetTarget(new Vector3(CameraControls.screenLowerLeft.x - 100, bulletSource.position.y + 50f));

			go = Instantiate(Grid.prefabFactory.powerupTable.dictionary[powerUsed.id], bulletSource.position, Quaternion.identity);
			ProjectileStraight magic3 = go.GetComponent<ProjectileStraight>();
			magic3.owner = GameConstants.Owner.PLAYER;
			magic3.SetDirection(new Vector3(GameConstants.DIRECTION_WEST, GameConstants.DIRECTION_SOUTH));
			magic3.SetTarget(new Vector3(CameraControls.screenLowerLeft.x - 100, bulletSource.position.y - 50f));
		}

		staffEffect.gameObject.SetActive(true);
	}

	/// <summary>
	/// One straight shot to the left; four power ids share it and differ only by prefab.
	/// </summary>
	private void ReleaseStraightProjectilePower()
	{
		GameObject go = Instantiate(Grid.prefabFactory.powerupTable.dictionary[powerUsed.id], bulletSource.position, Quaternion.identity);
		ProjectileStraight projectile = go.GetComponent<ProjectileStraight>();
		projectile.owner = GameConstants.Owner.PLAYER;
		projectile.SetDirection(Vector3.left);

		staffEffect.gameObject.SetActive(true);
	}

	private void FlameThrow()
	{
		GameObject go = Instantiate(Grid.prefabFactory.powerupTable.dictionary[powerUsed.id], bulletSource.position, Quaternion.identity);
		Projectile bullet = go.GetComponent<Projectile>();
		bullet.owner = GameConstants.Owner.PLAYER;

		// An impulse mostly to the left with a slight upward push; resetting bulletTimer makes
		// basic fire wait a cooldown afterwards.
		bullet.GetComponent<Rigidbody2D>().AddForce(new Vector2(-180, 10), ForceMode2D.Impulse);

		bulletTimer = LevelManager.Tick;

		staffEffect.gameObject.SetActive(true);
	}

    /// <summary>
    /// Only enemy projectiles can hurt the cart, and none do while movement is blocked or a shell
    /// is active; otherwise the hit deals damage, plays a sound and may apply an ailment.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        Projectile projectile = other.gameObject.GetComponent<Projectile>();


        if (projectile != null)
        {
            // only projectiles from enemies
            if (projectile.owner != GameConstants.Owner.ENEMY)
            {
                return;
            }

            if (!LevelManager.MovementAllowed)
            {
                return;
            }

            // can be absorbed by shell if it's not destroyed
            if (shell != null && shell.gameObject.activeInHierarchy)
            {
                return;
            }

            // Each hit that gets through starts tutorial sequence 1 when a Tutorial component is
            // on this object.
            if (tutorial != null)
            {
                tutorial.StartTutorialSequence(1);
            }

            LevelManager.DamagePlayer(projectile.damage);
            SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB, 0.5f);

            // CONFUSE fills slot 2 and BLIND slot 3; any other ailment value applies nothing.
            switch (projectile.statusAilment)
            {
                case GameConstants.StatusAilment.CONFUSE:
                    {
                        statusAilment[2].ActivateAilment();
                        break;
                    }
                case GameConstants.StatusAilment.BLIND:
                    {
                        statusAilment[3].ActivateAilment();
                        break;
                    }
                default: { break; }
            }
        }
    }

    /// <summary>
    /// Called once a second; the null check covers a call before Start has built the array, and
    /// only active ailments are ticked.
    /// </summary>
    private void StatusAilmentHeartbeat()
    {
        if (statusAilment == null)
        {
            return;
        }

        foreach (StatusAilmentClass debuff in statusAilment)
        {
            if (debuff.isActive)
            {
                debuff.Heartbeat();
            }
        }
    }
}
