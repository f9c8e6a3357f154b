/*
 * Builds the prefabs a level needs and stores them in a PrefabFactory. Fill works in a set order.
 * Shared effects come first, because Foe and Hitbox copy them. Every enemy prefab then goes into
 * the enemies dictionary, which Wave reads. The three map backgrounds come next, then loot,
 * currency sprites, the power-up drop, charge orbs, power-ups and cards. The small helpers below
 * take sizes in world pixels; the partial class continues with the enemy builders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using E = GlobalData.Gnomepedia.EnemyType;

/// <summary>
/// The prefabs the game instantiates, made in code: one Background per map (the field, barn and enemy
/// managers), the enemies of every kind, their shots, parachutes and effects, the power-up drop,
/// charge orbs, power-up and upgrade-card prefabs. World units are pixels: the screen spans
/// x -640..640, y -360..360; enemies come from the upper left, the barn and the cart are on the right.
/// </summary>
public static partial class LevelPrefabs
{
    /// <summary>
    /// The ground line and the barn's x position, used for the ground, the markers, the barn and
    /// the assistants' anchors.
    /// </summary>
    public const float GROUND_Y = -250f, BARN_X = 400f;
    /// <summary>
    /// Layer given to enemy sprites and shields.
    /// </summary>
    const int ENEMY_LAYER = 9;

    /// <summary>
    /// Filled by Fill and read by Wave. Each Fill call rebuilds all of these statics.
    /// </summary>
    static Dictionary<E, Enemy> enemies;
    static GameObject puff, hit, parachute, shadow, grave, burn;

    /// <summary>Fills the prefab factory (backgrounds per map, loot giver, power-up drop and prefabs, charge orbs, ...).</summary>
    public static void Fill(PrefabFactory factory)
    {
        // Created before any enemy or hitbox, since those copy these references.
        puff = Effect("puff", 0.5f);
        hit = Effect("hit", 0.3f);
        grave = Effect("grave", 3f);
        shadow = Prefab(Build.Go("shadow").AddComponent<SpriteRenderer>().gameObject);
        burn = Effect("burn", 3f);
        // The burn effect deals 1 damage each 1-second interval while it lasts.
        DamageOverTime dot = burn.AddComponent<DamageOverTime>();
        dot.damage = 1; dot.interval = 1f;
        parachute = Parachute();
        enemies = new Dictionary<E, Enemy>();
        // Every kind except COUNT and the two wingriders is built directly. The wingriders are
        // built next as mounted pairs: WINGRIDER carries a SAND rider and WINGRIDER_AXEMAN an
        // AXEMAN.
        foreach (E e in Enum.GetValues(typeof(E))) if (e != E.COUNT && e != E.WINGRIDER && e != E.WINGRIDER_AXEMAN) enemies[e] = Prefab(Foe(e).gameObject).GetComponent<Enemy>();
        enemies[E.WINGRIDER] = Mounted(E.WINGRIDER, E.SAND);
        enemies[E.WINGRIDER_AXEMAN] = Mounted(E.WINGRIDER_AXEMAN, E.AXEMAN);

        // Clearing first keeps a repeated Fill from adding backgrounds twice.
        factory.listBackground.Clear();
        // Wave takes the wave number, total count, minimum and maximum spawned at once, then
        // (kind, ratio) pairs. For example, Freija's barn wave 3 has 10 enemies, 1 to 3 at a time,
        // 70% green and 30% blue. The ratios in every row add up to 1.
        factory.listBackground.Add(Background("background_freijas_barn", false,
            new[] { Wave(1, 5, 1, 2, (E.GREEN, 1f)), Wave(2, 8, 1, 2, (E.GREEN, 1f)), Wave(3, 10, 1, 3, (E.GREEN, .7f), (E.BLUE, .3f)),
                Wave(5, 12, 2, 3, (E.GREEN, .5f), (E.BLUE, .3f), (E.RED, .2f)),
                Wave(7, 14, 2, 3, (E.GREEN, .4f), (E.BLUE, .3f), (E.RED, .2f), (E.ENGINEER, .1f)),
                Wave(9, 16, 2, 4, (E.GREEN, .3f), (E.BLUE, .3f), (E.RED, .25f), (E.ENGINEER, .15f)) }));
        // Only the desert and port maps get a second table, and with it an air manager for flyers.
        factory.listBackground.Add(Background("background_desert_hideout", false,
            new[] { Wave(1, 8, 1, 2, (E.SAND, .7f), (E.ORANGE, .3f)), Wave(3, 10, 1, 3, (E.SAND, .5f), (E.ORANGE, .3f), (E.ALCHEMIST, .2f)),
                Wave(6, 12, 2, 3, (E.SAND, .3f), (E.ORANGE, .2f), (E.ALCHEMIST, .2f), (E.SCAVENGER, .15f), (E.TINKER, .15f)),
                Wave(10, 16, 2, 4, (E.SAND, .2f), (E.ORANGE, .2f), (E.ALCHEMIST, .15f), (E.SCAVENGER, .15f), (E.TINKER, .1f), (E.BOMBER, .1f), (E.VANGUARD, .1f)) },
            new[] { Wave(1, 2, 1, 1, (E.EAGRETT, 1f)), Wave(5, 4, 1, 2, (E.EAGRETT, .5f), (E.WINGRIDER, .5f)) }));
        // The port passes true, so two flying shields are added in its air-obstructions area.
        factory.listBackground.Add(Background("background_kodama_port", true,
            new[] { Wave(1, 8, 1, 2, (E.BUCCANEER, .7f), (E.BLUEGREEN, .3f)), Wave(4, 12, 2, 3, (E.BUCCANEER, .4f), (E.BLUEGREEN, .2f), (E.MAGE, .2f), (E.PIRATE, .2f)),
                Wave(8, 14, 2, 3, (E.BUCCANEER, .3f), (E.BLUEGREEN, .2f), (E.MAGE, .15f), (E.PIRATE, .15f), (E.SHAMAN_HEALER, .1f), (E.SHAMAN_BERSERKER, .1f)),
                Wave(12, 18, 2, 4, (E.BUCCANEER, .2f), (E.AXEMAN, .2f), (E.MAGE, .15f), (E.PIRATE, .15f), (E.SHAMAN_HEALER, .1f), (E.SHAMAN_BERSERKER, .1f), (E.BLUEGREEN, .1f)) },
            new[] { Wave(1, 2, 1, 1, (E.EAGRETT, 1f)), Wave(6, 4, 1, 2, (E.EAGRETT, .4f), (E.WINGRIDER_AXEMAN, .6f)) }));

        factory.lootGiver = Prefab(Build.Go("loot_giver").AddComponent<LootGiver>().gameObject);
        factory.currencySprite.Clear();
        // Five currency sprites are added in this order.
        foreach (string c in new[] { "gold", "gem", "repair_kit", "stock_crate", "map_badge" }) factory.currencySprite.Add(new Sprite { name = "currency_" + c });
        factory.statusBubble = StatusBubble();
        factory.powerUpDrop = PowerUpDrop();
        // Each orb prefab is named with its colour and paired with a slot name: red with
        // "slot_pow_1" for offensive charge, blue with "slot_pow_2" for defensive.
        factory.powerUpChargeOrbOffensive = Orb("charge_orb_red", "slot_pow_1");
        factory.powerUpChargeOrbDefensive = Orb("charge_orb_blue", "slot_pow_2");
        PowerUps(factory.powerupTable.dictionary);
        Cards(factory.upgradePrefabs.dictionary);
    }

    // ---- small shapes ----

    internal static GameObject Prefab(GameObject go) { return Engine.MakePrefab(go); }

    /// <summary>
    /// w is a box's width or a circle's radius, and h is used only by boxes. dy raises the shape.
    /// For example, (40, 60, 30) gives a 40x60 box centred 30 up. Colliders are triggers unless
    /// told otherwise.
    /// </summary>
    internal static T Collider<T>(GameObject go, float w, float h = 0, float dy = 0, bool trigger = true) where T : Collider2D
    {
        T c = go.AddComponent<T>();
        c.isTrigger = trigger;
        c.offset = new Vector2(0, dy);
        if (c is BoxCollider2D box) box.size = new Vector2(w, h);
        if (c is CircleCollider2D circle) circle.radius = w;
        return c;
    }

    internal static Rigidbody2D Body(GameObject go, bool kinematic, float gravity = 1f)
    {
        // Reuses an existing body, so calling Body twice on an object never adds a second
        // Rigidbody2D.
        Rigidbody2D rb = go.GetComponent<Rigidbody2D>() ?? go.AddComponent<Rigidbody2D>();
        rb.isKinematic = kinematic;
        rb.gravityScale = gravity;
        return rb;
    }

    static GameObject Area(string name, GameObject parent, Vector2 pos, float w, float h, string tag = null, float dy = 0)
    {
        GameObject go = Build.Go(name, parent, true, tag);
        go.transform.localPosition = pos;
        // A width of 0 makes a bare marker with no collider; positions are local to the parent.
        if (w > 0) Collider<BoxCollider2D>(go, w, h, dy);
        return go;
    }

    static AnimatorController Fade(float seconds)
    {
        // show lasts the given seconds, then moves to gone, which is tagged INVISIBLE.
        return new AnimatorController("show").State("show", null, seconds, "gone").State("gone", "INVISIBLE");
    }

    /// <summary>A one-shot effect (sprite, or a text when given) that retires itself after the given time.</summary>
    public static GameObject Effect(string name, float seconds, string text = null, bool destroyOnEnd = true)
    {
        GameObject go = Build.Go(name);
        // A text effect gets a Text child named "Text" instead of a sprite.
        if (text != null) Build.Label("Text", go, text); else go.AddComponent<SpriteRenderer>();
        Build.Anim(go, Fade(seconds));
        OneShotEffect e = go.AddComponent<OneShotEffect>();
        e.soundEffect = SoundManager.SfxIndex.NONE;
        e.destroyOnEnd = destroyOnEnd;
        return Prefab(go);
    }

    /// <summary>What shots hit: a Collideable with its owner, life and reaction (enemies absorb shots; shields deflect them).</summary>
    internal static Collideable Hitbox(GameObject go, int life, bool indestructible,
        Collideable.CollisionReaction reaction = Collideable.CollisionReaction.ABSORBS, GameConstants.Owner owner = GameConstants.Owner.ENEMY)
    {
        return Hitbox<Collideable>(go, life, indestructible, reaction, owner);
    }

    static T Hitbox<T>(GameObject go, int life, bool indestructible,
        Collideable.CollisionReaction reaction = Collideable.CollisionReaction.ABSORBS, GameConstants.Owner owner = GameConstants.Owner.ENEMY) where T : Collideable
    {
        T c = go.AddComponent<T>();
        c.owner = owner;
        c.life = life;
        c.indestructible = indestructible;
        c.reaction = reaction;
        // Only enemy-owned hitboxes get the shared hit effect; other owners keep whatever the
        // component starts with.
        if (owner == GameConstants.Owner.ENEMY) c.prefabHitEffect = hit;
        return c;
    }

    /// <summary>A shot: the projectile script, a kinematic (or falling) body, a round trigger and a hit effect.</summary>
    static T Shot<T>(string name, int damage, int life = 1, float radius = 10, float gravity = -1) where T : Projectile
    {
        GameObject go = Build.Go(name);
        go.AddComponent<SpriteRenderer>();
        // The default gravity of -1 gives a kinematic body with scale 0. A gravity of 0 or more
        // gives a dynamic, falling body with that scale; Thrown's 8 gives gravity scale 8.
        Body(go, gravity < 0, Math.Max(gravity, 0));
        Collider<CircleCollider2D>(go, radius);
        T p = go.AddComponent<T>();
        p.damage = damage;
        p.life = life;
        p.prefabHitEffect = hit;
        // Straight shots default to speed 700, which Straight then overrides with its own
        // argument.
        if (p is ProjectileStraight s) s.speed = 700;
        return p;
    }

    static GameObject Straight(string name, int damage, int life = 1, float speed = 700, bool deflectable = true)
    {
        ProjectileStraight s = Shot<ProjectileStraight>(name, damage, life);
        s.speed = speed;
        s.deflectable = deflectable;
        return Prefab(s.gameObject);
    }

    /// <summary>A thrown (falling) enemy shot, with a status ailment.</summary>
    static GameObject Thrown(string name, int damage, GameConstants.StatusAilment ailment = GameConstants.StatusAilment.NONE)
    {
        // Thrown shots have life 1, radius 12 and fall with gravity 8.
        Projectile p = Shot<Projectile>(name, damage, 1, 12, 8f);
        p.statusAilment = ailment;
        return Prefab(p.gameObject);
    }

    // ---- the field of each map ----

    static EnemyManager.SpawnCountMatrix Wave(int wave, int total, int min, int max, params (E kind, float ratio)[] kinds)
    {
        // Every wave shares spawnInterval 0.75 and intervals from 2 to 4.
        EnemyManager.SpawnCountMatrix m = new EnemyManager.SpawnCountMatrix { wave = wave, totalCount = total, minSpawnCount = min, maxSpawnCount = max,
            spawnInterval = 0.75f, minInterval = 2f, maxinterval = 4f, enemySpawnList = new List<EnemyManager.SpawnCountMatrix.EnemySpawn>() };
        // Looks kinds up in enemies, so Wave only works after Fill has filled the dictionary; a
        // missing kind throws KeyNotFoundException.
        foreach (var k in kinds) m.enemySpawnList.Add(new EnemyManager.SpawnCountMatrix.EnemySpawn { enemy = enemies[k.kind], ratio = k.ratio });
        return m;
    }

    /// <summary>
    /// A map's Background: ground, the platform the enemies jump from, the barn, the builders' spots,
    /// the markers and areas the scripts find by name and tag, the assistants' markers and the enemy
    /// managers (ground enemies from the platform; flyers, if any, from off the left edge).
    /// </summary>
    static GameObject Background(string name, bool airObstructions, EnemyManager.SpawnCountMatrix[] ground, EnemyManager.SpawnCountMatrix[] air = null)
    {
        GameObject go = Build.Go(name);
        Background bg = go.AddComponent<Background>();
        // The ground is 2400 wide and 20 tall, tagged GROUND. platform_ground, marker_enemy_attack
        // and BUILD have width 0 and so carry no collider.
        Area("ground", go, new Vector2(0, GROUND_Y), 2400, 20, "GROUND");
        Area("platform_ground", go, new Vector2(0, GROUND_Y), 0, 0);
        Area("platform", go, new Vector2(-500, 290), 360, 120, "PLATFORM");
        Area("marker_enemy_attack", go, new Vector2(0, 100), 0, 0);
        Area("fly_area", go, new Vector2(-250, 130), 500, 260, "FLY_AREA");
        GameObject obstructions = Area("air_obstructions_area", go, new Vector2(-50, 130), 300, 200, "AIR_OBSTRUCTIONS_AREA");
        Area("BUILD", go, new Vector2(-600, GROUND_Y), 0, 0, "BUILD");
        // The builder, drop-off and attack spots are 10x60 boxes raised 30, at x -580, -520 and
        // -200 on the ground line.
        Area("BUILDER", go, new Vector2(-580, GROUND_Y), 10, 60, "BUILDER", 30);
        Area("DROPOFF", go, new Vector2(-520, GROUND_Y), 10, 60, "DROPOFF", 30);
        Area("attack_spot", go, new Vector2(-200, GROUND_Y), 10, 60, "ATTACK_SPOT", 30);

        // The barn is a 120x100 box raised 50, at BARN_X on the ground line.
        GameObject barn = Area("BARN", go, new Vector2(BARN_X, GROUND_Y), 120, 100, "BARN", 50);
        barn.AddComponent<SpriteRenderer>();
        Build.Make<ParticleSystem>("barn_fx", barn);
        Barn b = barn.AddComponent<Barn>();
        b.prefabResources = new List<GameObject>();
        // Three resource prefabs, sack, crate and barrel, each a plain sprite.
        foreach (string item in new[] { "sack", "crate", "barrel" }) b.prefabResources.Add(Prefab(Build.Go(item).AddComponent<SpriteRenderer>().gameObject));
        Tutorials.Attach(barn, Tutorial.TutorialGroup.GROUP_RESOURCES);
        bg.barn = barn;

        // The assistants' markers are private fields, set by name, placed right of centre above
        // the ground.
        Build.Set(bg, "assistKookaiMarker", Anchor("assist_kookai", go, 470, GROUND_Y + 60));
        Build.Set(bg, "assistKikiMarker", Anchor("assist_kiki", go, 380, GROUND_Y + 110));
        Build.Set(bg, "assistMonomMarker", Anchor("assist_monom", go, 300, GROUND_Y + 40));
        // The ground manager sits at (-520, 280), beside the platform at (-500, 290). The air
        // manager sits at x -720, past the left edge at -640.
        bg.enemyManager = new List<EnemyManager> { Manager("enemy_manager", go, new Vector2(-520, 280), ground) };
        if (air != null) bg.enemyManager.Add(Manager("enemy_manager_air", go, new Vector2(-720, 160), air));
        if (airObstructions)
            for (int i = 0; i < 2; i++) FlyingShield(obstructions, i);
        return Prefab(go);
    }

    static EnemyManager Manager(string name, GameObject parent, Vector2 pos, EnemyManager.SpawnCountMatrix[] waves)
    {
        EnemyManager m = Build.Make<EnemyManager>(name, parent, true, "ENEMY_MANAGER");
        m.transform.localPosition = pos;
        m.generateEnemies = true;
        // The waves array is copied into a new list.
        m.spawnCountMatrix = new List<EnemyManager.SpawnCountMatrix>(waves);
        return m;
    }

    /// <summary>A floating shield in the air that deflects shots.</summary>
    static void FlyingShield(GameObject area, int i)
    {
        GameObject go = Build.Go("flying_shield_" + i, area);
        go.transform.localPosition = new Vector3(-60 + 120 * i, 0, 0);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<AudioSource>();
        Body(go, true);
        Collider<CircleCollider2D>(go, 24);
        // Each shield is a circle of radius 24 whose hitbox deflects shots and has life 5, without
        // being indestructible.
        Hitbox(go, 5, false, Collideable.CollisionReaction.DEFLECTS);
        Build.Anim(go, new AnimatorController("idle").State("idle", "IDLE"));
        go.AddComponent<FlyingShield>();
    }
}
