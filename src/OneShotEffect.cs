/*
 * Plays an optional sound once per enable, then ends itself. With an animator, it ends when the
 * animator reaches a state tagged INVISIBLE; without one, it ends when its particle system is no
 * longer alive. Ending either hands the object to the graveyard or just deactivates it.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class OneShotEffect : MonoBehaviour
{
    public SoundManager.SfxIndex soundEffect;
    public bool destroyOnEnd = true;

    const string ANIM_IDLE = "IDLE";
    const string ANIM_INVISIBLE = "INVISIBLE";

    Animator myAnim;
    ParticleSystem particle;
    AudioSource audioSource;

    bool hasPlayedSound;

	// Use this for initialization
	void Start ()
	{
        myAnim = GetComponent<Animator>();
        particle = GetComponent<ParticleSystem>();
        audioSource = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        // Resetting the flag here lets a reused, re-enabled effect play its sound again.
        hasPlayedSound = false;
    }

	// Update is called once per frame
	void Update ()
    {
    	// When an animator is present it takes precedence, and the sound only plays in this
    	// branch; a particle-only effect stays silent.
    	if (myAnim != null)
        {
            if (!hasPlayedSound)
            {
                if (soundEffect != SoundManager.SfxIndex.NONE)
                {
                    SoundManager.PlaySfx(soundEffect);
                }
                hasPlayedSound = true;
            }

            if (myAnim.GetCurrentAnimatorStateInfo(0).IsTag(ANIM_INVISIBLE))
            {
                EndMe();
            }
        }
        else if (particle != null)
        {
            if (!particle.IsAlive())
            {
                particle.Stop();
                EndMe();
            }
        }
    }

    void EndMe()
    {
        // destroyOnEnd false keeps the object for reuse by reactivation instead of sending it to
        // the graveyard.
        if (destroyOnEnd)
        {
            Grid.graveyard.AddToGraveyard(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
