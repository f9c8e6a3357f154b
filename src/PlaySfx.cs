/*
 * Plays a sound effect through SoundManager on request. A fire-and-forget call passes 0.5f, and a
 * looping call routes the sound through this object's AudioSource.
 */
using UnityEngine;

public class PlaySfx : MonoBehaviour
{
    void Start()
    {
        // Initializes SoundManager on first use, so this works even in a scene with no other
        // setup.
        if (!SoundManager.isInitialized)
        {
            SoundManager.Initialize();
        }

        audioSource = gameObject.GetComponent<AudioSource>();
    }
    void Update() {

    }

    public void PlayOneShot(SoundManager.SfxIndex i)
    {
        SoundManager.PlaySfx(i,0.5f);
    }

    public void Play(SoundManager.SfxIndex i)
    {
        // Sets looping on the source before SoundManager plays the effect on it; audioSource is
        // only assigned once Start has run.
        audioSource.loop = true;
        SoundManager.PlaySfx(i,audioSource);
    }

    private AudioSource audioSource;
}
