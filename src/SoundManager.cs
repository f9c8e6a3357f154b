/*
 * Static store and player for sound effects, indexed by SfxIndex. Initialize loads each clip once
 * from Resources into an array sized by ENUM_COUNT. Sfx reads that array and returns null before
 * initialization. Both PlaySfx overloads go through Sfx, so playing before Initialize, or with
 * Audio false, does nothing. One overload plays at the main camera with a volume, and the other
 * routes the clip through a given AudioSource.
 */
using UnityEngine;


public class SoundManager {


    /// <summary>
    /// Member order sets each clip's array slot, and ENUM_COUNT sizes the array, so a new member
    /// belongs before ENUM_COUNT and needs its own load line in Initialize; NONE has no load line,
    /// so its slot stays null and playing it is silent.
    /// </summary>
    public enum SfxIndex
    {
        ABSORB,
        BLAST,
        FALL,
        HEAL,
        JUMP1,
        MAGIC_MISSILE,
        POP,
        ROPE,
        STEAL,
        THROW,
        PUFF,
        CANNON,
        DEFLECT,
        EXPLODE,
        HAMMER,
        CANNON_COMPLETE,
        PICKUP,
        READY,
        SET,
        GO,
        WAVE,
        SUCCESS,
        FAIL,
        CURSOR1,
        CURSOR2,
        BIRD_TAKEOFF,
        DIALOG_POP,
        NONE,
        REWARD,
        ORB_FIZZ,
        ORB_BOUNCE,
        FIZZ,
        CHAIN_LIGHTNING,
        ELECTRIC_SHOCK,
        WIND_BLADE,
        HIT_WIND_BLADE,
        BARRIER,
        BARRIER_PULSE,
        BARRIER_DISAPPEAR,
        PROPELER,
        SLOW_TIME,
        SWOOSH,
        CHARGE_UP,
        STAR_BURST1,
        STAR_BURST2,
        STAR_BURST3,
        ENUM_COUNT

    }

    //static vars
    public static bool isInitialized;
    

    /// <summary>
    /// Holds one entry per SfxIndex member; a slot stays null when its resource does not load as an
    /// AudioClip, because of the as-cast.
    /// </summary>
    static AudioClip[] soundEffect = null;

    /// <summary>
    /// Global on/off switch checked by both PlaySfx overloads; Initialize turns it on.
    /// </summary>
    public static bool Audio { get; set;}

    //Setup Audio source, initialize all the sounds needed.
    public static void Initialize()
    {
        if (isInitialized)
            return;

        // Clears any pause on the AudioListener so the loaded clips can be heard.
        AudioListener.pause = false; //repair audio

        Audio = true;

        // Set before loading, so a second call returns at once and the clips are not loaded again.
        isInitialized = true;

        soundEffect = new AudioClip[(int)SfxIndex.ENUM_COUNT];

        soundEffect[(int)SfxIndex.ABSORB]       = Resources.Load("absorb") as AudioClip;
        soundEffect[(int)SfxIndex.BLAST]        = Resources.Load("blast") as AudioClip;
        soundEffect[(int)SfxIndex.FALL]         = Resources.Load("fall") as AudioClip;
        soundEffect[(int)SfxIndex.HEAL]         = Resources.Load("heal") as AudioClip;
        soundEffect[(int)SfxIndex.JUMP1]        = Resources.Load("jump1") as AudioClip;
        soundEffect[(int)SfxIndex.MAGIC_MISSILE]   = Resources.Load("magic_missile") as AudioClip;
        soundEffect[(int)SfxIndex.POP]          = Resources.Load("pop") as AudioClip;
        soundEffect[(int)SfxIndex.ROPE]         = Resources.Load("rope") as AudioClip;
        soundEffect[(int)SfxIndex.STEAL]        = Resources.Load("steal") as AudioClip;
        soundEffect[(int)SfxIndex.THROW]        = Resources.Load("throw") as AudioClip;
        soundEffect[(int)SfxIndex.PUFF]         = Resources.Load("puff") as AudioClip;
        soundEffect[(int)SfxIndex.CANNON]       = Resources.Load("cannon") as AudioClip; 
        soundEffect[(int)SfxIndex.DEFLECT]      = Resources.Load("deflect") as AudioClip; 
        soundEffect[(int)SfxIndex.EXPLODE]      = Resources.Load("explode") as AudioClip; 
        soundEffect[(int)SfxIndex.HAMMER]       = Resources.Load("hammer") as AudioClip; 
        soundEffect[(int)SfxIndex.CANNON_COMPLETE] = Resources.Load("cannon_complete") as AudioClip; 
        soundEffect[(int)SfxIndex.PICKUP]       = Resources.Load("pickup") as AudioClip; 
        soundEffect[(int)SfxIndex.READY]        = Resources.Load("ready") as AudioClip; 
        soundEffect[(int)SfxIndex.SET]          = Resources.Load("set") as AudioClip; 
        soundEffect[(int)SfxIndex.GO]           = Resources.Load("go") as AudioClip; 
        soundEffect[(int)SfxIndex.WAVE]         = Resources.Load("wave") as AudioClip; 
        soundEffect[(int)SfxIndex.SUCCESS]      = Resources.Load("success") as AudioClip; 
        soundEffect[(int)SfxIndex.FAIL]         = Resources.Load("fail") as AudioClip; 
        soundEffect[(int)SfxIndex.CURSOR1]      = Resources.Load("cursor1") as AudioClip; 
        soundEffect[(int)SfxIndex.CURSOR2]      = Resources.Load("cursor2") as AudioClip; 
        soundEffect[(int)SfxIndex.BIRD_TAKEOFF] = Resources.Load("bird_takeoff") as AudioClip; 
        soundEffect[(int)SfxIndex.DIALOG_POP]   = Resources.Load("dialog_pop") as AudioClip; 
        soundEffect[(int)SfxIndex.REWARD]       = Resources.Load("reward") as AudioClip; 
        soundEffect[(int)SfxIndex.ORB_FIZZ]     = Resources.Load("orb_fizz") as AudioClip; 
        soundEffect[(int)SfxIndex.ORB_BOUNCE]   = Resources.Load("orb_bounce") as AudioClip; 
        soundEffect[(int)SfxIndex.FIZZ]         = Resources.Load("fizz") as AudioClip; 
        soundEffect[(int)SfxIndex.CHAIN_LIGHTNING] = Resources.Load("chain_lightning") as AudioClip; 
        soundEffect[(int)SfxIndex.ELECTRIC_SHOCK] = Resources.Load("electric_shock") as AudioClip; 
        soundEffect[(int)SfxIndex.WIND_BLADE]     = Resources.Load("wind_blade") as AudioClip; 
        soundEffect[(int)SfxIndex.HIT_WIND_BLADE] = Resources.Load("hit_wind_blade") as AudioClip; 
        soundEffect[(int)SfxIndex.BARRIER]        = Resources.Load("barrier") as AudioClip; 
        soundEffect[(int)SfxIndex.BARRIER_PULSE]  = Resources.Load("barrier_pulse") as AudioClip; 
        soundEffect[(int)SfxIndex.BARRIER_DISAPPEAR]  = Resources.Load("barrier_disappear") as AudioClip; 
        soundEffect[(int)SfxIndex.PROPELER]           = Resources.Load("propeler") as AudioClip; 
        soundEffect[(int)SfxIndex.SLOW_TIME]          = Resources.Load("slow_time") as AudioClip; 
        soundEffect[(int)SfxIndex.SWOOSH]             = Resources.Load("swoosh") as AudioClip; 
        soundEffect[(int)SfxIndex.CHARGE_UP]          = Resources.Load("charge_up") as AudioClip; 
        soundEffect[(int)SfxIndex.STAR_BURST1]        = Resources.Load("star_burst1") as AudioClip;
        soundEffect[(int)SfxIndex.STAR_BURST2]        = Resources.Load("star_burst2") as AudioClip;
        soundEffect[(int)SfxIndex.STAR_BURST3]        = Resources.Load("star_burst3") as AudioClip;
    }


    public static AudioClip Sfx(SfxIndex index)
    {
        // Guards against reading the array before Initialize has created it.
        if (!isInitialized)
            return null;

        return soundEffect[(int)index];
    }

    /// <summary>
    /// The default volume of 0.5 applies when the caller gives none.
    /// </summary>
    public static void PlaySfx(SfxIndex index, float volume =0.5f)
    {
        bool timeScaleChanged =false;
        float oldTimeScale = 0;

        if (Sfx(index) != null && Audio)
        {
            //restore the time scale back to 1
            if (Time.timeScale != 1.0f)
            {
                oldTimeScale = Time.timeScale;
                Time.timeScale = 1.0f;
                timeScaleChanged = true;
            }
            // Plays at the main camera's position, so a main camera must exist when this runs.
            AudioSource.PlayClipAtPoint(Sfx(index), Camera.main.transform.position, volume);

            //revert timescale to the original value
            if(timeScaleChanged)
                Time.timeScale = oldTimeScale;
        }
    }

    public static void PlaySfx(SfxIndex index, AudioSource source)
    {
        // A null source, a missing clip or Audio turned off skips playback.
        if (Sfx(index) != null && Audio && source!=null)
        {
            // A looping source gets its clip replaced and restarted, so the sound repeats until
            // the source is stopped. A non-looping source uses PlayOneShot, which leaves
            // source.clip alone and lets overlapping effects play together.
            if(source.loop)
            {
                source.clip = Sfx(index);
                source.Play();
            }
            else
                source.PlayOneShot(Sfx(index));
        }
    }




}
