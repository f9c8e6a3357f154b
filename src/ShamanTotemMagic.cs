/*
 * A short-lived trigger object that buffs each enemy it touches, as long as that enemy's
 * collideablePart still has life. It returns itself to the graveyard once duration has passed on
 * LevelManager.Tick. It is not removed on contact, so one instance can buff several enemies.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class ShamanTotemMagic : MonoBehaviour
{

    #region SCRIPT_ENUMS
    public enum EffectType
    {
        DefenseUp,
        AttackUp,
        SpeedUp,
    }
    #endregion

    //inspector variables
    [SerializeField] GameObject prefabHitEffect;
    [SerializeField] float duration = 2.0f;
    [SerializeField] EffectType effectType;

    //private vars
    GameObject hitEffect;
    float timer;

    void Start()
    {
        timer = LevelManager.Tick;
    }

    void Update()
    {
        //no update during pause or when the level hasnt started yet
        if(LevelManager.IsPaused)
            return;

        if(!LevelManager.SessionStarted)
            return;

        if (LevelManager.Tick - timer > duration)
            Grid.graveyard.AddToGraveyard(gameObject);
    }

    void OnTriggerEnter2D(Collider2D other)
    {


        Enemy  e = other.GetComponentInParent<Enemy>();
        if (e != null)
        {
            // Enemies at zero life get neither the hit effect nor the buff.
            if (e.collideablePart.life > 0)
            {
                //Instantiate the optional hit effect
                hitEffect = Grid.graveyard.CreateObject(prefabHitEffect, true);
                hitEffect.transform.SetParent(e.transform, false);
                hitEffect.transform.position = e.transform.position;

                ExecuteMagicEffect(e);
            }

        }

    }

    //the numeric value change of a certain effect depending on the level
    void ExecuteMagicEffect(Enemy e)
    {
        e.ApplyStatusEffect(effectType);

        // SpeedUp has no case here, so it only goes through ApplyStatusEffect.
        switch (effectType)
        {
            case EffectType.DefenseUp:
                // Adds one life, kept within 1 to 3: life 1 becomes 2, while life 3 stays 3.
                e.collideablePart.life = Mathf.Clamp(e.collideablePart.life + 1, 1, 3);
                Grid.floatyTextManager.ShowHeal(e.collideablePart.life, e.transform.position);
                break;
            case EffectType.AttackUp:
                // These assignments replace the enemy's attack settings outright rather than
                // adding to them.
                e.properties.attackSettings.attackCount = 99;
                e.properties.attackSettings.attackInterval = 2.0f;
                break;
        }
    }

}
