/*
 * A shootable parachute. When its Collideable life drops to zero it explodes and awards score
 * once. It removes itself once the explode animation reaches an INVISIBLE-tagged state, or once it
 * drifts in the idle state more than 200 units above the screen. FlyAway detaches it and pushes it
 * upward.
 */
using UnityEngine;

public class Parachute : MonoBehaviour
{
    const string ANIM_STRING_APPEAR = "APPEAR";
	const string ANIM_STRING_IDLE = "IDLE";
	const string ANIM_STRING_EXPLODE = "EXPLODE";
	const string ANIM_STRING_INVISIBLE = "INVISIBLE";

	public GameConstants.ParachuteType type;
    public Collideable collideable;

    public float windResistance = 0.5f;
    public int score = 20;

    AudioSource audioSource;
    Animator animator;
    AnimatorStateInfo animInfo;
    
    bool hasExploded;
    bool flyAway;

    Rigidbody2D rigidBody;

    void Start ()
	{
        audioSource = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();
        rigidBody = GetComponent<Rigidbody2D>();
	}

    void FixedUpdate()
    {
        if (flyAway)
        {
            // With the default resistance of 0.5, gravity scale is 9.3, while an upward force of
            // 100 is added every physics step.
            rigidBody.gravityScale = 9.8f - windResistance;
            rigidBody.AddForce(Vector2.up*100f);
        }
    }
	void Update ()
    {  
		animInfo = animator.GetCurrentAnimatorStateInfo(0);

        // hasExploded limits scoring, the text popup and the pop sound to a single time.
        if (collideable.life <= 0 && !hasExploded)
		{
            hasExploded = true;
            
            if (animator)
                animator.SetTrigger(ANIM_STRING_EXPLODE);

            //Parachute is destroyed, pass score to shooter          
            LevelManager.AddScore(score);

            Grid.floatyTextManager.ShowPoints(score, transform.position);

            SoundManager.PlaySfx(SoundManager.SfxIndex.POP, audioSource);
		}
            
      	if(animInfo.IsTag(ANIM_STRING_INVISIBLE))
		{
			// Reaching an invisible state before exploding triggers APPEAR again instead of
			// removal.
			if(hasExploded)
			{
				Grid.graveyard.AddToGraveyard(gameObject);
                windResistance = 0;
            }
			else
				animator.SetTrigger(ANIM_STRING_APPEAR);
		}
		else
		{
			if(animInfo.IsTag(ANIM_STRING_EXPLODE))
			{
			}
			else
			{
				if(animInfo.IsTag(ANIM_STRING_IDLE))
				{
					// The limit is 200 units above the camera's upper-right screen corner.
					if(transform.position.y > CameraControls.screenUpperRight.y + 200f)
					{
						Grid.graveyard.AddToGraveyard(gameObject);
					}
				}
			}
		}
	}

    public void FlyAway()
    {
        flyAway = true;
        // Disabling kinematic mode lets the forces in FixedUpdate act. Unparenting stops the
        // parachute from following its former parent.
        rigidBody.isKinematic = false;
        transform.parent = null;
    }
}
