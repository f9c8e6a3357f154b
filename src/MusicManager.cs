/*
 * Plays background music through a shared AudioSource, choosing the track from the AudioSource on
 * each scene's main camera. It loops the section between loopStart and loopEnd. Static methods
 * change a shared Volume, which Update writes to the source every frame, and pause or resume all
 * audio through AudioListener.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour
{
    public float musicStart = 0.0f;     // The start of the main track
    public float loopStart = 0.0f;      // Where the loop portion starts
    public float loopEnd = 0.0f;        // where the loop portion ends (0 means don't loop)

    public bool continueFromLastScene;

    /// <summary>
    /// Static, so the static play, stop and volume methods reach the source of the most recently
    /// awakened instance.
    /// </summary>
    static AudioSource myAudio;
    bool continuous = false;

    public static bool Audio { get; set; }
    public static float Volume { get; set; }
    static float normalVolume;

    // Use this for initialization
    void Awake()
    {
        myAudio = GetComponent<AudioSource>();
        myAudio.time = musicStart;
        SceneManager.sceneLoaded += OnSceneWasLoaded;
        // Passing forcePlay restarts the track on every Awake, whatever continueFromLastScene
        // says.
        ProcessAudio(true);
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneWasLoaded;
    }

    void Update()
    {
        // Example: with loopStart 30 and loopEnd 90, playback reaching 90 seconds jumps back to
        // 30. The check runs once per frame, so it can pass loopEnd by up to one frame.
        if (loopEnd > 0.0f)
        {
            if (myAudio.time >= loopEnd)
            {
                myAudio.time = loopStart;
            }
        }

        if(myAudio)
        {
            myAudio.volume = Volume;
        }
    }

    public static void VolumeUp(float step)
    {
        if (Audio)
        {
            // The last step can pass normalVolume: with normalVolume 1.0 and step 0.2, a Volume of
            // 0.9 becomes 1.1.
            if (Volume < normalVolume)
                Volume += step;
        }
    }

    public static void VolumeDown(float step)
    {
        if (Audio)
        {
            // Likewise the last step can go below zero, for example 0.1 minus 0.2.
            if (Volume > 0.0f)
                Volume -= step;
        }
    }

    public static void VolumeSilence()
    {
        Volume = 0.0f;
    }

    public static void VolumeNormalize()
    {
        if (Audio)
            Volume = normalVolume;
        else
            Volume = 0.0f;
    }

    public static void On()
    {
        AudioListener.pause = false;
    }

    public static void Off()
    {
        AudioListener.pause = true;
    }

    void ProcessAudio(bool forcePlay)
    {
        bool changeMusic = false;
        // The main camera's AudioSource names the scene's track, which is loaded from Resources by
        // that clip name. With no camera source, music stops and the clip is cleared.
        AudioSource cameraAudio = Camera.main.GetComponent<AudioSource>();

        if (cameraAudio == null)
        {
            myAudio.Stop();
            myAudio.clip = null;
            return;
        }

        // The current track carries on across a scene load only when continueFromLastScene is
        // true, forcePlay is false and the clip names match.
        if (!myAudio.clip)
        {   
            changeMusic = true;
        }
        else
        {
            if (myAudio.clip.name != cameraAudio.clip.name)
            {
                changeMusic = true;
            }
        }

        if (!continueFromLastScene)
        {
            changeMusic = true;
        }
       
        if (forcePlay)
        {
            changeMusic = true;
        }

        if (changeMusic)
        {
            myAudio.clip = Resources.Load(cameraAudio.clip.name) as AudioClip;
            // The camera source's volume becomes the shared Volume that Update applies.
            Volume = cameraAudio.volume;
            myAudio.time = musicStart;
            myAudio.Play();
        }
    }

    void OnSceneWasLoaded(Scene scene, LoadSceneMode mode)
    {
        ProcessAudio(false);
    }

    public static void MusicStop()
    {
        myAudio.Stop();
    }

    public static void MusicPlay()
    {
        myAudio.Play();
    }

    public static void Initialize()
    {
        AudioListener.pause = false;
        // VolumeUp, VolumeDown and VolumeNormalize only act while Audio is true.
        Audio = true;
    }

}
