/*
 * Drives a parrot attached to an enemy through an attack cycle keyed on animator state tags. When
 * master signals an attack while the parrot is in IDLE, the projectile component is aimed at a
 * named scene object, and the parrot detaches and flies. On reaching it, the parrot parents itself
 * to the target and flocks for flockDuration, then flies toward a point past the right screen
 * edge. Death, or leaving the screen by more than 100 units, sends it to the graveyard.
 */
using System;
using UnityEngine;


public class EnemyParrot : MonoBehaviour
{
	public Enemy master;

	const string ANIM_STRING_IDLE		= "IDLE";
	const string ANIM_STRING_FLY   		= "FLY";
	const string ANIM_STRING_FLOCK		= "FLOCK";
	const string ANIM_STRING_DIE        = "DIE";
	
	[SerializeField] private ProjectileStraight projectileEntity;

	private Collideable collideablePart;

	AudioSource audioSource;
	Animator animator;
	AnimatorStateInfo animInfo;
	
	Rigidbody2D rigidBody;
	
	Transform target;
	
	float flockTimer = 0f;
	float flockDuration = 1.5f;

	void Start ()
	{
		animator = gameObject.GetComponent<Animator>();
		audioSource = gameObject.GetComponent<AudioSource>();
		
		projectileEntity.SetSpeed(50f);
		
		rigidBody = gameObject.GetComponent<Rigidbody2D>();
		
		collideablePart = gameObject.GetComponent<Collideable>();
		
		rigidBody.gravityScale = 9.81f;
		
		target = GameObject.Find("freija_head").transform;

		projectileEntity.owner = GameConstants.Owner.ENEMY;
	}

	void Update ()
	{
		if (LevelManager.IsPaused)
			return;
		
		animInfo = animator.GetCurrentAnimatorStateInfo(0);
		
		animator.speed = LevelManager.EnemyTimeScale;
		
		if (master.AttackSignal)
		{
			if (animInfo.IsTag(ANIM_STRING_IDLE))
			{
				projectileEntity.SetTarget(target.gameObject);
				projectileEntity.enabled = true;
				
				animator.SetTrigger(ANIM_STRING_FLY);
				
				transform.parent = null;
			}
			else if (animInfo.IsTag(ANIM_STRING_FLY))
			{
				if (projectileEntity.TargetReached)
				{
					animator.SetTrigger(ANIM_STRING_FLOCK);
					
					flockTimer = LevelManager.Tick;
					
					transform.SetParent(target);
				}
				
				// The flee target lies 150 units past the edge, so this 100 unit check retires the
				// parrot before it arrives.
				if (transform.position.x > CameraControls.screenUpperRight.x + 100f)
				{
					Grid.graveyard.AddToGraveyard(gameObject);
				}
			}
			else if (animInfo.IsTag(ANIM_STRING_FLOCK))
			{
				// Elapsed ticks are scaled by the enemy time scale, so at 0.25 the 1.5 second
				// flock needs 6 seconds of ticks.
				if (((LevelManager.Tick - flockTimer) * LevelManager.EnemyTimeScale) > flockDuration)
				{
					transform.SetParent(null);
					
					projectileEntity.SetTarget(new Vector3(CameraControls.screenUpperRight.x + 150f, UnityEngine.Random.Range(CameraControls.screenUpperRight.y, CameraControls.screenLowerLeft.y)));
					projectileEntity.homing = false;
					
					animator.SetTrigger(ANIM_STRING_FLY);
				}
			}
		}	
		
		
		if (collideablePart.life <= 0)
		{
			// Runs every frame while life is zero or less; turning off projectile movement and
			// kinematic mode lets gravity take the parrot down.
			animator.SetTrigger(ANIM_STRING_DIE);
			
			rigidBody.isKinematic = false;
			
			projectileEntity.enabled = false;
			
			
			collideablePart.IgnoreProjectile = true;
		}
				
		if ((transform.position.x > CameraControls.screenUpperRight.x + 100f) ||
			(transform.position.x < CameraControls.screenLowerLeft.x - 100f) ||
			(transform.position.y > CameraControls.screenUpperRight.y + 100f) ||
			(transform.position.y < CameraControls.screenLowerLeft.y - 100f))
		{
			Grid.graveyard.AddToGraveyard(gameObject);
		}
	}
}
