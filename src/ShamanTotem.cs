/*
 * A buildable totem that is raised by repeated Construct calls and, once complete, periodically
 * fires a magic object and a local effect while the level runs. Construct adds to life until it
 * reaches maxHP, then marks completion, plays the completion sound and starts the fire timer.
 * Update then gates firing on the animator's IDLE tag and on elapsed scaled time.
 */
using UnityEngine;

public class ShamanTotem : BuildObject
{
    //inspector variables
    [SerializeField] float fireInterval;
    [SerializeField] GameObject totemMagic;
    [SerializeField] GameObject magicEffect;

    //private variables
    float fireTimer;
    Animator animator;
    AnimatorStateInfo aInfo;

    //const variables
    const string ANIM_INT_COMPLETION = "COMPLETION";
    const string ANIM_STRING_IDLE = "IDLE";
    const string ANIM_STRING_FIRE = "FIRE";
    const string TAG_PLAYER = "Player";

    public override void Construct(int amount)
    {
        life += amount;

        //completed
        if(life>= maxHP)
        {
            isCompleted = true;

            SoundManager.PlaySfx(SoundManager.SfxIndex.PUFF, audioSource);

            fireTimer = LevelManager.Tick;

            life = maxHP;
        }

        // Passes completion to the animator as a whole percentage, e.g. life 3 of maxHP 10 gives
        // 30.
        animator.SetInteger(ANIM_INT_COMPLETION, (int)((float)life/(float)maxHP*100.0f));
    }

    protected override void Start()
    {
        base.Start();
        animator = GetComponent<Animator>();

        // Assigned after base.Start, so this starting value replaces any life set there.
        life = 1;
    }

    void Update()
    {
        aInfo = animator.GetCurrentAnimatorStateInfo(0);

        if(LevelManager.IsPaused)
            return;

        if(!LevelManager.SessionStarted)
            return;

        //reset the animatior speed during game play
        animator.speed = LevelManager.EnemyTimeScale;

        if(IsComplete())
        {
            if(aInfo.IsTag(ANIM_STRING_IDLE) 
                && ((LevelManager.Tick-fireTimer)*LevelManager.EnemyTimeScale)>=fireInterval)
            {
                //update the fire timer
                fireTimer = LevelManager.Tick;

                //fire
                animator.SetTrigger(ANIM_STRING_FIRE);

                //create magic missile
                GameObject instance = Grid.graveyard.CreateObject(totemMagic, true);
                // The magic is placed at the world origin, while the effect below is parented to
                // the totem and placed at its position.
                instance.transform.position = Vector3.zero;

                //create magic effect
                instance = Grid.graveyard.CreateObject(magicEffect, true);
                instance.transform.SetParent(transform, false);
                instance.transform.position = transform.position;


            }

            //Destory(but spawn death particle effect) if life reaches 0
            if(life<=0)
            {
                Instantiate(prefabDestroyEffect, transform.position, Quaternion.identity);
                Destroy(gameObject);
            }
        }
    }
}
