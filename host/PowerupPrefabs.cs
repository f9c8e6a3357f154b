/*
 * Builds the level prefabs for power-ups and upgrade cards as part of LevelPrefabs. PowerUpDrop
 * and Orb make the falling drop and its charge orbs. PowerUps fills a table keyed by power-up id,
 * and Cards fills a table keyed by card id. Each builder creates a scene object, configures it and
 * returns what Prefab gives back. Several ids share one prefab object: the three missile levels,
 * the three caltrop cards and the two catapult cards. The class's parachute, puff and burn fields
 * are read when these builders run, so they must already hold their prefabs.
 */
using System.Collections.Generic;
using UnityEngine;
using P = PowerupData.POWERUP_ID;
using C = UpgradeCardData.CARD_ID;

/// <summary>The power-up drop, its charge orbs, the prefab of each power-up and the upgrade cards that act in the level.</summary>
public static partial class LevelPrefabs
{
    /// <summary>
    /// The drop gets a drag of 0.5 and a radius-18 circle collider.
    /// </summary>
    static GameObject PowerUpDrop()
    {
        GameObject go = Build.Go("powerup_drop");
        go.AddComponent<AudioSource>();
        Body(go, false, 2f).drag = 0.5f;
        Collider<CircleCollider2D>(go, 18);
        PowerUp p = go.AddComponent<PowerUp>();
        p.prefabParachute = parachute;
        p.parachuteMarker = Anchor("parachute_marker", go, 0, 45);
        p.spriteRender = Build.Make<SpriteRenderer>("sprite", go);
        p.prefabEffectPuff = puff;
        // The animator starts in parachute. HIT goes to hit and back to parachute after 0.2.
        // CAPTURED goes to captured, then to invisible after 2.
        Build.Anim(go, new AnimatorController("parachute").State("parachute", "PARACHUTE").State("hit", "PARACHUTE", 0.2f, "parachute")
            .State("captured", "CAPTURED", 2f, "invisible").State("invisible", "INVISIBLE")
            .On("CAPTURED", "captured").On("HIT", "hit"));
        return Prefab(go);
    }

    /// <summary>
    /// slot names the UI object the orb looks for, such as the slot_pow_n objects that LevelScene
    /// creates.
    /// </summary>
    static GameObject Orb(string name, string slot)
    {
        GameObject go = Build.Go(name);
        go.AddComponent<SpriteRenderer>();
        PowerupChargeOrb orb = go.AddComponent<PowerupChargeOrb>();
        Build.Set(orb, "targetUIName", slot);
        Build.Set(orb, "prefabUIEffect", Effect("charge_flash", 0.3f));
        return Prefab(go);
    }

    /// <summary>The prefab of each power-up CageControls instantiates.</summary>
    static void PowerUps(Dictionary<P, GameObject> table)
    {
        // Chained assignment, so all three missile levels map to the same prefab object.
        table[P.MAGIC_MISSILE] = table[P.MAGIC_MISSILE_II] = table[P.MAGIC_MISSILE_III] = Straight("magic_missile", 1, 1, 800, false);
        table[P.POWER_BURST] = Straight("power_burst", 3, 3, 600, false);
        table[P.WIND_BLADE] = Straight("wind_blade", 2, 6, 900, false);
        // The electro orb moves at speed 450 with collisionEvent 1. The chain lightning below
        // moves at 900 with collisionEvent 2.
        ProjectileStraight orb = Shot<ProjectileStraight>("electro_orb", 2, 3, 14);
        orb.speed = 450;
        Build.Set(orb, "collisionEvent", 1);
        table[P.ELECTRO_ORB] = Prefab(orb.gameObject);
        ProjectileStraight chain = Shot<ProjectileStraight>("chain_lightning", 2, 4, 12);
        chain.speed = 900;
        Build.Set(chain, "collisionEvent", 2);
        // The chain lightning carries a child tagged FOV with a radius-400 circle collider and a
        // GetNearestEnemy component.
        GameObject fov = Build.Go("fov", chain.gameObject, true, "FOV");
        Body(fov, true);
        Collider<CircleCollider2D>(fov, 400);
        fov.AddComponent<GetNearestEnemy>();
        table[P.CHAIN_LIGHTNING] = Prefab(chain.gameObject);
        // The boomerang orbits at speed 180 and is indestructible.
        ProjectileOrbitElliptical boomerang = Shot<ProjectileOrbitElliptical>("wind_boomerang", 2, 1, 20);
        boomerang.speed = 180;
        boomerang.indestructible = true;
        table[P.WIND_BOOMERANG] = Prefab(boomerang.gameObject);
        // The flame's burn hit effect is attached to the target (hitEffectToLocal) and set to
        // spawn in real time.
        Projectile flame = Shot<Projectile>("flame", 1, 3, 24, 0.2f);
        flame.prefabHitEffect = burn;
        flame.hitEffectToLocal = true;
        Build.Set(flame, "spawnHitEffectRealtime", true);
        table[P.FLAME_THROW] = Prefab(flame.gameObject);
        // Shells are untagged, radius 70, with life and duration rising together: 3/15, 5/20 and
        // 8/30. Barriers have life 99, radius 90 and durations 10, 15 and 20.
        table[P.SHELL] = Shield("shell", 3, 15f, 70, null);
        table[P.SHELL_II] = Shield("shell_ii", 5, 20f, 70, null);
        table[P.SHELL_III] = Shield("shell_iii", 8, 30f, 70, null);
        table[P.BARRIER] = Shield("barrier", 99, 10f, 90, "BARRIER");
        table[P.BARRIER_II] = Shield("barrier_ii", 99, 15f, 90, "BARRIER");
        table[P.BARRIER_III] = Shield("barrier_iii", 99, 20f, 90, "BARRIER");
        // SLOW_TIME is a plain effect with 5f and no projectile or shield component.
        table[P.SLOW_TIME] = Effect("slow_time", 5f);
    }

    /// <summary>A ProtectiveShield: the cart's shell absorbs enemy shots; the barn's barrier (tag BARRIER) fells enemies that touch it.</summary>
    static GameObject Shield(string name, int life, float duration, float radius, string tag)
    {
        GameObject go = Build.Go(name, (Transform)null, true, tag);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<AudioSource>();
        Collider<CircleCollider2D>(go, radius);
        // The shield's Collideable is stored on the ProtectiveShield along with its duration.
        Collideable c = Hitbox(go, life, true, Collideable.CollisionReaction.ABSORBS, GameConstants.Owner.PLAYER);
        ProtectiveShield s = go.AddComponent<ProtectiveShield>();
        Build.Set(s, "duration", duration);
        Build.Set(s, "collideable", c);
        // The animator starts in appear and moves to visible after 0.3. Both DISAPPEAR and DESTROY
        // lead to disappear, which goes to invisible after 0.3.
        Build.Anim(go, new AnimatorController("appear").State("appear", null, 0.3f, "visible").State("visible", "VISIBLE")
            .State("disappear", null, 0.3f, "invisible").State("invisible", "INVISIBLE")
            .On("DISAPPEAR", "disappear").On("DESTROY", "disappear"));
        return Prefab(go);
    }

    // ---- upgrade cards that act in the level ----

    static void Cards(Dictionary<C, GameObject> table)
    {
        // One caltrops prefab (damage 1, life 2) is shared by three cards, and one bear trap
        // (damage 2, life 4) by BEAR_TRAPS.
        GameObject trap = Trap("caltrops", 1, 2), bear = Trap("bear_trap", 2, 4);
        // The caltrop cards differ only in ammo and cooldown: 3 and 12, then 6 and 10, then 10 and
        // 8.
        table[C.CALTROPS] = Assist<AssistKookai>("kookai", trap, 3, 12f, "THROW");
        table[C.MORE_CALTROPS] = Assist<AssistKookai>("kookai", trap, 6, 10f, "THROW");
        table[C.LOADS_OF_CALTROPS] = Assist<AssistKookai>("kookai", trap, 10, 8f, "THROW");
        table[C.BEAR_TRAPS] = Assist<AssistKookai>("kookai", bear, 6, 10f, "THROW");
        // The fire arrow below matches the arrow's speed of 900 but adds the burn hit effect
        // attached to the target.
        table[C.BOW_N_ARROW] = Assist<AssistKiki>("kiki", Straight("arrow", 1, 1, 900), 10, 3f, "ATTACK");
        ProjectileStraight fireArrow = Shot<ProjectileStraight>("fire_arrow", 1, 1, 8);
        fireArrow.speed = 900;
        fireArrow.prefabHitEffect = burn;
        fireArrow.hitEffectToLocal = true;
        table[C.FIRE_ARROWS] = Assist<AssistKiki>("kiki", Prefab(fireArrow.gameObject), 10, 3f, "ATTACK");
        // One boulder prefab is shared by both catapult cards: 3 ammo with cooldown 15, or 5 ammo
        // with cooldown 12.
        GameObject boulder = Prefab(Shot<Projectile>("boulder", 3, 5, 30, 3f).gameObject);
        table[C.CATAPULT] = Assist<AssistMonom>("monom", boulder, 3, 15f, "ATTACK");
        table[C.CATAPULT_II] = Assist<AssistMonom>("monom", boulder, 5, 12f, "ATTACK");
        // The thresholds are fractions, so 0.1 triggers below 10% health and 0.25 below 25% stock.
        table[C.SHELL_10_PERCENT] = Passive("auto_shell", AutoTriggerSpells.TRIGGER_CRITERIA.HEALTH_PERCENT_BELOW, 0.1f);
        table[C.SHELL_15_PERCENT] = Passive("auto_shell_2", AutoTriggerSpells.TRIGGER_CRITERIA.HEALTH_PERCENT_BELOW, 0.15f);
        table[C.RESTOCK_15_PERCENT] = Passive("auto_restock", AutoTriggerSpells.TRIGGER_CRITERIA.STOCK_PERCENT_BELOW, 0.15f);
        table[C.RESTOCK_25_PERCENT] = Passive("auto_restock_2", AutoTriggerSpells.TRIGGER_CRITERIA.STOCK_PERCENT_BELOW, 0.25f);
    }

    static GameObject Trap(string name, int damage, int life)
    {
        // Traps are built with an extra 4f argument and dieOnGroundCollision set to false, and
        // they carry a PlayerTrap component.
        Projectile p = Shot<Projectile>(name, damage, life, 10, 4f);
        Build.Set(p, "dieOnGroundCollision", false);
        p.gameObject.AddComponent<PlayerTrap>();
        return Prefab(p.gameObject);
    }

    /// <summary>An assistant: its script with ammo and cooldown, an animator whose attack state throws (THROW or ATTACK trigger).</summary>
    static GameObject Assist<T>(string name, GameObject projectile, int ammo, float cooldown, string trigger) where T : AssistUpgrade
    {
        GameObject go = Build.Go("assist_" + name);
        go.AddComponent<SpriteRenderer>();
        T a = go.AddComponent<T>();
        Build.Set(a, "projectilePrefab", projectile);
        Build.Set(a, "projectileSource", Anchor("projectile_source", go, -20, 30));
        Build.Set(a, "ammo", ammo);
        Build.Set(a, "cooldown", cooldown);
        // The attack state lasts 0.4 and then returns to idle. The trigger argument, THROW or
        // ATTACK, enters it.
        AnimatorController c = new AnimatorController("idle").State("idle").State("attack", null, 0.4f, "idle").On(trigger, "attack");
        // Only AssistMonom gets a second layer: SPAWN goes to catapult_loaded, and LAUNCH goes to
        // catapult_launch, which returns to catapult_idle after 0.5.
        if (typeof(T) == typeof(AssistMonom))
            c.Layer("catapult_idle").State("catapult_idle").State("catapult_loaded", null, 0f).State("catapult_launch", null, 0.5f, "catapult_idle")
                .On("SPAWN", "catapult_loaded", "catapult_idle").On("LAUNCH", "catapult_launch");
        Build.Anim(go, c);
        // Hooks ThrowProjectile to the attack state through Events.
        Events(go, "attack", "ThrowProjectile");
        return Prefab(go);
    }

    /// <summary>
    /// A card with no visuals, just an AutoTriggerSpells component configured with its criterion
    /// and threshold.
    /// </summary>
    static GameObject Passive(string name, AutoTriggerSpells.TRIGGER_CRITERIA criteria, float below)
    {
        AutoTriggerSpells s = Build.Make<AutoTriggerSpells>(name);
        Build.Set(s, "triggerCriteria", criteria);
        Build.Set(s, "triggerValue", below);
        return Prefab(s.gameObject);
    }
}
