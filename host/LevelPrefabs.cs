using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using E = GlobalData.Gnomepedia.EnemyType;
using P = PowerupData.POWERUP_ID;
using C = UpgradeCardData.CARD_ID;

/// <summary>
/// The prefabs the game instantiates, made in code: one Background per map (the field, barn and enemy
/// managers), the enemies of every kind, their shots, parachutes and effects, the power-up drop,
/// charge orbs, power-up and upgrade-card prefabs. World units are pixels: the screen spans
/// x -640..640, y -360..360; enemies come from the upper left, the barn and the cart are on the right.
/// </summary>
public static class LevelPrefabs
{
    public const float GROUND_Y = -250f, BARN_X = 400f;
    const int ENEMY_LAYER = 9;

    static Dictionary<E, Enemy> enemies;
    static GameObject puff, hit, parachute, shadow, grave, burn;

    /// <summary>Fills the prefab factory (backgrounds per map, loot giver, power-up drop and prefabs, charge orbs, ...).</summary>
    public static void Fill(PrefabFactory factory)
    {
        puff = Effect("puff", 0.5f);
        hit = Effect("hit", 0.3f);
        grave = Effect("grave", 3f);
        shadow = Prefab(Build.Go("shadow").AddComponent<SpriteRenderer>().gameObject);
        burn = Effect("burn", 3f);
        DamageOverTime dot = burn.AddComponent<DamageOverTime>();
        dot.damage = 1; dot.interval = 1f;
        parachute = Parachute();
        enemies = new Dictionary<E, Enemy>();
        foreach (E e in Enum.GetValues(typeof(E))) if (e != E.COUNT && e != E.WINGRIDER && e != E.WINGRIDER_AXEMAN) enemies[e] = Prefab(Foe(e).gameObject).GetComponent<Enemy>();
        enemies[E.WINGRIDER] = Mounted(E.WINGRIDER, E.SAND);
        enemies[E.WINGRIDER_AXEMAN] = Mounted(E.WINGRIDER_AXEMAN, E.AXEMAN);

        factory.listBackground.Clear();
        factory.listBackground.Add(Background("background_freijas_barn", false,
            new[] { Wave(1, 5, 1, 2, (E.GREEN, 1f)), Wave(2, 8, 1, 2, (E.GREEN, 1f)), Wave(3, 10, 1, 3, (E.GREEN, .7f), (E.BLUE, .3f)),
                Wave(5, 12, 2, 3, (E.GREEN, .5f), (E.BLUE, .3f), (E.RED, .2f)),
                Wave(7, 14, 2, 3, (E.GREEN, .4f), (E.BLUE, .3f), (E.RED, .2f), (E.ENGINEER, .1f)),
                Wave(9, 16, 2, 4, (E.GREEN, .3f), (E.BLUE, .3f), (E.RED, .25f), (E.ENGINEER, .15f)) }));
        factory.listBackground.Add(Background("background_desert_hideout", false,
            new[] { Wave(1, 8, 1, 2, (E.SAND, .7f), (E.ORANGE, .3f)), Wave(3, 10, 1, 3, (E.SAND, .5f), (E.ORANGE, .3f), (E.ALCHEMIST, .2f)),
                Wave(6, 12, 2, 3, (E.SAND, .3f), (E.ORANGE, .2f), (E.ALCHEMIST, .2f), (E.SCAVENGER, .15f), (E.TINKER, .15f)),
                Wave(10, 16, 2, 4, (E.SAND, .2f), (E.ORANGE, .2f), (E.ALCHEMIST, .15f), (E.SCAVENGER, .15f), (E.TINKER, .1f), (E.BOMBER, .1f), (E.VANGUARD, .1f)) },
            new[] { Wave(1, 2, 1, 1, (E.EAGRETT, 1f)), Wave(5, 4, 1, 2, (E.EAGRETT, .5f), (E.WINGRIDER, .5f)) }));
        factory.listBackground.Add(Background("background_kodama_port", true,
            new[] { Wave(1, 8, 1, 2, (E.BUCCANEER, .7f), (E.BLUEGREEN, .3f)), Wave(4, 12, 2, 3, (E.BUCCANEER, .4f), (E.BLUEGREEN, .2f), (E.MAGE, .2f), (E.PIRATE, .2f)),
                Wave(8, 14, 2, 3, (E.BUCCANEER, .3f), (E.BLUEGREEN, .2f), (E.MAGE, .15f), (E.PIRATE, .15f), (E.SHAMAN_HEALER, .1f), (E.SHAMAN_BERSERKER, .1f)),
                Wave(12, 18, 2, 4, (E.BUCCANEER, .2f), (E.AXEMAN, .2f), (E.MAGE, .15f), (E.PIRATE, .15f), (E.SHAMAN_HEALER, .1f), (E.SHAMAN_BERSERKER, .1f), (E.BLUEGREEN, .1f)) },
            new[] { Wave(1, 2, 1, 1, (E.EAGRETT, 1f)), Wave(6, 4, 1, 2, (E.EAGRETT, .4f), (E.WINGRIDER_AXEMAN, .6f)) }));

        factory.lootGiver = Prefab(Build.Go("loot_giver").AddComponent<LootGiver>().gameObject);
        factory.currencySprite.Clear();
        foreach (string c in new[] { "gold", "gem", "repair_kit", "stock_crate", "map_badge" }) factory.currencySprite.Add(new Sprite { name = "currency_" + c });
        factory.statusBubble = StatusBubble();
        factory.powerUpDrop = PowerUpDrop();
        factory.powerUpChargeOrbOffensive = Orb("charge_orb_red", "slot_pow_1");
        factory.powerUpChargeOrbDefensive = Orb("charge_orb_blue", "slot_pow_2");
        PowerUps(factory.powerupTable.dictionary);
        Cards(factory.upgradePrefabs.dictionary);
    }

    /// <summary>
    /// The title's demo waves: the first map's field under parent, its enemy managers in demo mode
    /// (no score, theft or summary), for Titlescreen.enemyManager. Call after Fill.
    /// </summary>
    public static List<EnemyManager> Demo(Transform parent)
    {
        GameObject bg = UnityEngine.Object.Instantiate(Grid.prefabFactory.listBackground[0], parent);
        Build.Set(bg.GetComponent<Background>(), "demoMode", true);
        List<EnemyManager> managers = bg.GetComponent<Background>().enemyManager;
        foreach (EnemyManager m in managers) m.demoMode = true;
        return managers;
    }

    // ---- small shapes ----

    internal static GameObject Prefab(GameObject go) { return Engine.MakePrefab(go); }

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
        Rigidbody2D rb = go.GetComponent<Rigidbody2D>() ?? go.AddComponent<Rigidbody2D>();
        rb.isKinematic = kinematic;
        rb.gravityScale = gravity;
        return rb;
    }

    static GameObject Area(string name, GameObject parent, Vector2 pos, float w, float h, string tag = null, float dy = 0)
    {
        GameObject go = Build.Go(name, parent, true, tag);
        go.transform.localPosition = pos;
        if (w > 0) Collider<BoxCollider2D>(go, w, h, dy);
        return go;
    }

    static AnimatorController Fade(float seconds)
    {
        return new AnimatorController("show").State("show", null, seconds, "gone").State("gone", "INVISIBLE");
    }

    /// <summary>A one-shot effect (sprite, or a text when given) that retires itself after the given time.</summary>
    public static GameObject Effect(string name, float seconds, string text = null, bool destroyOnEnd = true)
    {
        GameObject go = Build.Go(name);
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
        if (owner == GameConstants.Owner.ENEMY) c.prefabHitEffect = hit;
        return c;
    }

    static void SetEnum(object target, string field, int value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, Enum.ToObject(f.FieldType, value)); return; }
        }
    }

    /// <summary>A shot: the projectile script, a kinematic (or falling) body, a round trigger and a hit effect.</summary>
    static T Shot<T>(string name, int damage, int life = 1, float radius = 10, float gravity = -1) where T : Projectile
    {
        GameObject go = Build.Go(name);
        go.AddComponent<SpriteRenderer>();
        Body(go, gravity < 0, Math.Max(gravity, 0));
        Collider<CircleCollider2D>(go, radius);
        T p = go.AddComponent<T>();
        p.damage = damage;
        p.life = life;
        p.prefabHitEffect = hit;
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
        Projectile p = Shot<Projectile>(name, damage, 1, 12, 8f);
        p.statusAilment = ailment;
        return Prefab(p.gameObject);
    }

    // ---- parachute, enemies ----

    static GameObject Parachute()
    {
        GameObject go = Build.Go("parachute");
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<AudioSource>();
        Body(go, true);
        Collider<BoxCollider2D>(go, 50, 30);
        Parachute p = go.AddComponent<Parachute>();
        p.windResistance = 7f;
        p.collideable = Hitbox(go, 1, true);
        Build.Anim(go, new AnimatorController("appear").State("appear", null, 0.3f, "idle").State("idle", "IDLE")
            .State("explode", "EXPLODE", 0.3f, "invisible").State("invisible", "INVISIBLE")
            .On("EXPLODE", "explode").On("APPEAR", "appear"));
        return Prefab(go);
    }

    /// <summary>The states and tags Enemy reads; after a throw it goes back to the given state.</summary>
    static AnimatorController EnemyController(string afterThrow)
    {
        AnimatorController c = new AnimatorController("run")
            .State("run", "RUN").State("jump", "JUMP").State("parachute", "PARACHUTE").State("fall", "FALL")
            .State("throw", "THROW", 0.4f, "throw_end").State("throw_end", "THROW_END", 0.2f, afterThrow)
            .State("ride", "RIDE").State("fly", "FLY").State("build", "BUILD").State("man_cannon", "MAN_CANNON")
            .State("dropoff", "DROPOFF", 1f, "dropoff_done").State("dropoff_done", "DROPOFF_DONE", 0.1f, "run");
        foreach (string t in new[] { "RUN", "JUMP", "PARACHUTE", "FALL", "THROW", "RIDE", "FLY", "BUILD", "MAN_CANNON", "DROPOFF" })
            c.On(t, t.ToLower());
        return c;
    }

    /// <summary>An enemy of a kind (not yet a prefab): its data, animator, body, the shootable sprite and the anchors Enemy reads.</summary>
    static Enemy Foe(E kind, bool rider = false)
    {
        EnemyData data = DataAssets.Enemy(kind);
        GameObject go = Build.Go("enemy_" + kind.ToString().ToLower(), (Transform)null, true, "ENEMY");
        bool mount = kind == E.WINGRIDER || kind == E.WINGRIDER_AXEMAN;
        Enemy e = mount ? go.AddComponent<Mount>() : go.AddComponent<Enemy>();
        e.properties = data;
        go.AddComponent<AudioSource>();
        Body(go, true, 9.81f);
        Build.Set(e, "physicObject", go.AddComponent<EnemyPhysicObject>());
        Build.Anim(go, EnemyController(rider ? "ride" : "parachute"));
        Build.Set(e, "mounted", rider);

        GameObject sprite = Build.Go("sprite", go);
        sprite.layer = ENEMY_LAYER;
        sprite.AddComponent<SpriteRenderer>();
        Collider<BoxCollider2D>(sprite, 40, 60, 30);
        e.collideablePart = Hitbox(sprite, data.life, true);
        e.mainBody = Build.Go("body", go).transform;
        Build.Set(e, "parachuteSource", new[] { Anchor("chute", e.mainBody.gameObject, 0, 75) });
        Build.Set(e, "carryItemSource", Anchor("carry", go, 0, 65));
        Build.Set(e, "bulletSource", Anchor("bullet_source", go, 20, 40));
        Build.Set(e, "statusBubblePosition", Anchor("bubble", go, 0, 90));
        Build.Set(e, "prefabShadow", shadow);
        Build.Set(e, "prefabParachute", parachute);
        Build.Set(e, "prefabEffectPuff", puff);
        Build.Set(e, "prefabGrave", grave);

        EnemyData.AttackSettings attack = data.attackSettings;
        string throwEvent = "Throw";
        if (data.shielded)
        {
            GameObject shield = Build.Go("shield", go);
            shield.layer = ENEMY_LAYER;
            Collider<BoxCollider2D>(shield, 10, 60, 30).offset = new Vector2(26, 30);
            Hitbox(shield, 3, false, Collideable.CollisionReaction.DEFLECTS);
        }
        if (kind == E.SCAVENGER)
        {
            throwEvent = "ThrowProjectile";
            EnemyScavenger sc = go.AddComponent<EnemyScavenger>();
            Build.Set(sc, "absorberBallPrefab", AbsorberBall());
            Build.Set(sc, "absorberBallSource", Anchor("ball_source", go, 20, 40));
            Build.Set(sc, "throwForceMin", new Vector2(150, 80));
            Build.Set(sc, "throwForceMax", new Vector2(300, 160));
        }
        else if (attack.attackCount > 0 && !data.flying)
        {
            attack.attackRate = Math.Max(attack.attackRate, 50f);
            attack.attackForce = new Vector2(450, 120);
            attack.attackProjectile = kind == E.ALCHEMIST ? Thrown("potion", 1, GameConstants.StatusAilment.CONFUSE)
                : kind == E.MAGE ? Thrown("magic_orb", 1, GameConstants.StatusAilment.BLIND)
                : kind == E.BOMBER ? Thrown("bomb", 2) : Thrown(kind == E.AXEMAN ? "axe" : "rock", 1);
            if (kind == E.PIRATE) { throwEvent = "SignalToAttack"; Parrots(go, e); }
        }
        if (data.buildSettings.builder)
            data.buildSettings.buildObject = kind == E.SHAMAN_HEALER ? Totem(ShamanTotemMagic.EffectType.DefenseUp)
                : kind == E.SHAMAN_BERSERKER ? Totem(ShamanTotemMagic.EffectType.AttackUp) : Cannon();
        Events(go, "throw", throwEvent);
        return e;
    }

    /// <summary>A flying mount with its rider (an enemy of another kind, mounted) as its child.</summary>
    static Enemy Mounted(E kind, E riderKind)
    {
        Enemy m = Foe(kind);
        Enemy rider = Foe(riderKind, true);
        rider.transform.SetParent(m.transform, false);
        return Prefab(m.gameObject).GetComponent<Enemy>();
    }

    internal static Transform Anchor(string name, GameObject parent, float x, float y)
    {
        Transform t = Build.Go(name, parent).transform;
        t.localPosition = new Vector3(x, y, 0);
        return t;
    }

    /// <summary>Stands in for the animation events of a state: on entering it, the method is sent to the object's scripts.</summary>
    static void Events(GameObject go, string state, string method)
    {
        AnimEvents ev = go.GetComponent<AnimEvents>() ?? go.AddComponent<AnimEvents>();
        ev.states = Add(ev.states, state);
        ev.methods = Add(ev.methods, method);
    }

    static string[] Add(string[] a, string s)
    {
        List<string> l = new List<string>(a ?? new string[0]) { s };
        return l.ToArray();
    }

    /// <summary>The pirate's parrot flock: parrots resting on him that fly at the cart when he signals.</summary>
    static void Parrots(GameObject pirate, Enemy master)
    {
        for (int i = 0; i < 3; i++)
        {
            GameObject go = Build.Go("parrot_" + i, pirate);
            go.transform.localPosition = new Vector3(-15 + 15 * i, 70, 0);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<AudioSource>();
            Body(go, true);
            Collider<CircleCollider2D>(go, 10);
            Hitbox(go, 1, false);
            ProjectileStraight s = go.AddComponent<ProjectileStraight>();
            s.damage = 1; s.destroyOnDest = false; s.prefabHitEffect = hit; s.enabled = false;
            Build.Anim(go, new AnimatorController("idle").State("idle", "IDLE").State("fly", "FLY").State("flock", "FLOCK").State("die", "DIE")
                .On("FLY", "fly").On("FLOCK", "flock").On("DIE", "die"));
            EnemyParrot parrot = go.AddComponent<EnemyParrot>();
            parrot.master = master;
            Build.Set(parrot, "projectileEntity", s);
        }
    }

    static GameObject AbsorberBall()
    {
        ProjectileSpawnAndDie p = Shot<ProjectileSpawnAndDie>("absorber_ball", 0, 99, 16, 3f);
        Build.Set(p, "duration", 6f);
        p.prefabHitEffect = null;
        Hitbox(p.gameObject, 99, true);
        Build.Set(p.gameObject.AddComponent<JugglableObject>(), "owner", GameConstants.Owner.ENEMY);
        return Prefab(p.gameObject);
    }

    /// <summary>A structure the builders raise: a shootable Collideable whose animator follows COMPLETION.</summary>
    static T Structure<T>(string name, int maxHP, string complete) where T : BuildObject
    {
        GameObject go = Build.Go(name);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<AudioSource>();
        Collider<BoxCollider2D>(go, 50, 50, 25);
        T b = Hitbox<T>(go, 1, true);
        b.prefabDestroyEffect = puff;
        Build.Set(b, "maxHP", maxHP);
        Build.Anim(go, new AnimatorController("build").State("build").State("idle", "IDLE")
            .State("fire", "FIRE", 0.5f, "fire_end").State("fire_end", "FIRE_END", 0.3f, "idle")
            .When(complete, "idle", "build").On("IDLE", "idle").On("FIRE", "fire", "idle"));
        return b;
    }

    static GameObject Cannon()
    {
        Cannon c = Structure<Cannon>("cannon", 10, "COMPLETION=10");
        c.barrel = Anchor("barrel", c.gameObject, 0, 30);
        c.ballSource = Anchor("ball_source", c.barrel.gameObject, 0, 30);
        c.prefabPuff = puff;
        c.prefabExplode = Effect("explosion", 0.5f);
        c.prefabCannonball = Thrown("cannonball", 2);
        return Prefab(c.gameObject);
    }

    static GameObject Totem(ShamanTotemMagic.EffectType effect)
    {
        ShamanTotem t = Structure<ShamanTotem>("totem_" + effect.ToString().ToLower(), 5, "COMPLETION=100");
        Build.Set(t, "fireInterval", 6f);
        Build.Set(t, "magicEffect", Effect("totem_glow", 0.5f));
        GameObject magic = Build.Go("totem_magic");
        Collider<CircleCollider2D>(magic, 900);
        ShamanTotemMagic m = magic.AddComponent<ShamanTotemMagic>();
        Build.Set(m, "effectType", effect);
        Build.Set(m, "prefabHitEffect", Effect("buff", 0.5f));
        Build.Set(t, "totemMagic", Prefab(magic));
        return Prefab(t.gameObject);
    }

    static GameObject StatusBubble()
    {
        GameObject go = Build.Go("status_bubble");
        EnemyStatusBubble b = go.AddComponent<EnemyStatusBubble>();
        Build.Set(b, "icon", Build.Make<SpriteRenderer>("icon", go));
        foreach (string s in new[] { "defenseUp", "attackUp", "speedUp" }) Build.Set(b, s, new Sprite { name = "status_" + s });
        return Prefab(go);
    }

    // ---- the field of each map ----

    static EnemyManager.SpawnCountMatrix Wave(int wave, int total, int min, int max, params (E kind, float ratio)[] kinds)
    {
        EnemyManager.SpawnCountMatrix m = new EnemyManager.SpawnCountMatrix { wave = wave, totalCount = total, minSpawnCount = min, maxSpawnCount = max,
            spawnInterval = 0.75f, minInterval = 2f, maxinterval = 4f, enemySpawnList = new List<EnemyManager.SpawnCountMatrix.EnemySpawn>() };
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
        Area("ground", go, new Vector2(0, GROUND_Y), 2400, 20, "GROUND");
        Area("platform_ground", go, new Vector2(0, GROUND_Y), 0, 0);
        Area("platform", go, new Vector2(-500, 290), 360, 120, "PLATFORM");
        Area("marker_enemy_attack", go, new Vector2(0, 100), 0, 0);
        Area("fly_area", go, new Vector2(-250, 130), 500, 260, "FLY_AREA");
        GameObject obstructions = Area("air_obstructions_area", go, new Vector2(-50, 130), 300, 200, "AIR_OBSTRUCTIONS_AREA");
        Area("BUILD", go, new Vector2(-600, GROUND_Y), 0, 0, "BUILD");
        Area("BUILDER", go, new Vector2(-580, GROUND_Y), 10, 60, "BUILDER", 30);
        Area("DROPOFF", go, new Vector2(-520, GROUND_Y), 10, 60, "DROPOFF", 30);
        Area("attack_spot", go, new Vector2(-200, GROUND_Y), 10, 60, "ATTACK_SPOT", 30);

        GameObject barn = Area("BARN", go, new Vector2(BARN_X, GROUND_Y), 120, 100, "BARN", 50);
        barn.AddComponent<SpriteRenderer>();
        Build.Make<ParticleSystem>("barn_fx", barn);
        Barn b = barn.AddComponent<Barn>();
        b.prefabResources = new List<GameObject>();
        foreach (string item in new[] { "sack", "crate", "barrel" }) b.prefabResources.Add(Prefab(Build.Go(item).AddComponent<SpriteRenderer>().gameObject));
        Tutorials.Attach(barn, Tutorial.TutorialGroup.GROUP_RESOURCES);
        bg.barn = barn;

        Build.Set(bg, "assistKookaiMarker", Anchor("assist_kookai", go, 470, GROUND_Y + 60));
        Build.Set(bg, "assistKikiMarker", Anchor("assist_kiki", go, 380, GROUND_Y + 110));
        Build.Set(bg, "assistMonomMarker", Anchor("assist_monom", go, 300, GROUND_Y));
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
        Hitbox(go, 5, false, Collideable.CollisionReaction.DEFLECTS);
        Build.Anim(go, new AnimatorController("idle").State("idle", "IDLE"));
        go.AddComponent<FlyingShield>();
    }

    // ---- power-ups ----

    static GameObject PowerUpDrop()
    {
        GameObject go = Build.Go("powerup_drop");
        go.AddComponent<AudioSource>();
        Body(go, false, 2f);
        Collider<CircleCollider2D>(go, 18);
        PowerUp p = go.AddComponent<PowerUp>();
        p.prefabParachute = parachute;
        p.parachuteMarker = Anchor("parachute_marker", go, 0, 45);
        p.spriteRender = Build.Make<SpriteRenderer>("sprite", go);
        p.prefabEffectPuff = puff;
        Build.Anim(go, new AnimatorController("parachute").State("parachute", "PARACHUTE").State("hit", "PARACHUTE", 0.2f, "parachute")
            .State("captured", "CAPTURED", 2f, "invisible").State("invisible", "INVISIBLE")
            .On("CAPTURED", "captured").On("HIT", "hit"));
        return Prefab(go);
    }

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
        table[P.MAGIC_MISSILE] = table[P.MAGIC_MISSILE_II] = table[P.MAGIC_MISSILE_III] = Straight("magic_missile", 1, 1, 800, false);
        table[P.POWER_BURST] = Straight("power_burst", 3, 3, 600, false);
        table[P.WIND_BLADE] = Straight("wind_blade", 2, 6, 900, false);
        ProjectileStraight orb = Shot<ProjectileStraight>("electro_orb", 2, 3, 14);
        orb.speed = 450;
        SetEnum(orb, "collisionEvent", 1);
        table[P.ELECTRO_ORB] = Prefab(orb.gameObject);
        ProjectileStraight chain = Shot<ProjectileStraight>("chain_lightning", 2, 4, 12);
        chain.speed = 900;
        SetEnum(chain, "collisionEvent", 2);
        GameObject fov = Build.Go("fov", chain.gameObject, true, "FOV");
        Body(fov, true);
        Collider<CircleCollider2D>(fov, 400);
        fov.AddComponent<GetNearestEnemy>();
        table[P.CHAIN_LIGHTNING] = Prefab(chain.gameObject);
        ProjectileOrbitElliptical boomerang = Shot<ProjectileOrbitElliptical>("wind_boomerang", 2, 1, 20);
        boomerang.speed = 180;
        boomerang.indestructible = true;
        table[P.WIND_BOOMERANG] = Prefab(boomerang.gameObject);
        Projectile flame = Shot<Projectile>("flame", 1, 3, 24, 0.2f);
        flame.prefabHitEffect = burn;
        flame.hitEffectToLocal = true;
        Build.Set(flame, "spawnHitEffectRealtime", true);
        table[P.FLAME_THROW] = Prefab(flame.gameObject);
        table[P.SHELL] = Shield("shell", 3, 15f, 70, null);
        table[P.SHELL_II] = Shield("shell_ii", 5, 20f, 70, null);
        table[P.SHELL_III] = Shield("shell_iii", 8, 30f, 70, null);
        table[P.BARRIER] = Shield("barrier", 99, 10f, 90, "BARRIER");
        table[P.BARRIER_II] = Shield("barrier_ii", 99, 15f, 90, "BARRIER");
        table[P.BARRIER_III] = Shield("barrier_iii", 99, 20f, 90, "BARRIER");
        table[P.SLOW_TIME] = Effect("slow_time", 5f);
    }

    /// <summary>A ProtectiveShield: the cart's shell absorbs enemy shots; the barn's barrier (tag BARRIER) fells enemies that touch it.</summary>
    static GameObject Shield(string name, int life, float duration, float radius, string tag)
    {
        GameObject go = Build.Go(name, (Transform)null, true, tag);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<AudioSource>();
        Collider<CircleCollider2D>(go, radius);
        Collideable c = Hitbox(go, life, true, Collideable.CollisionReaction.ABSORBS, GameConstants.Owner.PLAYER);
        ProtectiveShield s = go.AddComponent<ProtectiveShield>();
        Build.Set(s, "duration", duration);
        Build.Set(s, "collideable", c);
        Build.Anim(go, new AnimatorController("appear").State("appear", null, 0.3f, "visible").State("visible", "VISIBLE")
            .State("disappear", null, 0.3f, "invisible").State("invisible", "INVISIBLE")
            .On("DISAPPEAR", "disappear").On("DESTROY", "disappear"));
        return Prefab(go);
    }

    // ---- upgrade cards that act in the level ----

    static void Cards(Dictionary<C, GameObject> table)
    {
        GameObject trap = Trap("caltrops", 1, 2), bear = Trap("bear_trap", 2, 4);
        table[C.CALTROPS] = Assist<AssistKookai>("kookai", trap, 3, 12f, "THROW");
        table[C.MORE_CALTROPS] = Assist<AssistKookai>("kookai", trap, 6, 10f, "THROW");
        table[C.LOADS_OF_CALTROPS] = Assist<AssistKookai>("kookai", trap, 10, 8f, "THROW");
        table[C.BEAR_TRAPS] = Assist<AssistKookai>("kookai", bear, 6, 10f, "THROW");
        table[C.BOW_N_ARROW] = Assist<AssistKiki>("kiki", Straight("arrow", 1, 1, 900), 10, 3f, "ATTACK");
        ProjectileStraight fireArrow = Shot<ProjectileStraight>("fire_arrow", 1, 1, 8);
        fireArrow.speed = 900;
        fireArrow.prefabHitEffect = burn;
        fireArrow.hitEffectToLocal = true;
        table[C.FIRE_ARROWS] = Assist<AssistKiki>("kiki", Prefab(fireArrow.gameObject), 10, 3f, "ATTACK");
        GameObject boulder = Prefab(Shot<Projectile>("boulder", 3, 5, 30, 3f).gameObject);
        table[C.CATAPULT] = Assist<AssistMonom>("monom", boulder, 3, 15f, "ATTACK");
        table[C.CATAPULT_II] = Assist<AssistMonom>("monom", boulder, 5, 12f, "ATTACK");
        table[C.SHELL_10_PERCENT] = Passive("auto_shell", AutoTriggerSpells.TRIGGER_CRITERIA.HEALTH_PERCENT_BELOW, 0.1f);
        table[C.SHELL_15_PERCENT] = Passive("auto_shell_2", AutoTriggerSpells.TRIGGER_CRITERIA.HEALTH_PERCENT_BELOW, 0.15f);
        table[C.RESTOCK_15_PERCENT] = Passive("auto_restock", AutoTriggerSpells.TRIGGER_CRITERIA.STOCK_PERCENT_BELOW, 0.15f);
        table[C.RESTOCK_25_PERCENT] = Passive("auto_restock_2", AutoTriggerSpells.TRIGGER_CRITERIA.STOCK_PERCENT_BELOW, 0.25f);
    }

    static GameObject Trap(string name, int damage, int life)
    {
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
        AnimatorController c = new AnimatorController("idle").State("idle").State("attack", null, 0.4f, "idle").On(trigger, "attack");
        if (typeof(T) == typeof(AssistMonom))
            c.Layer("catapult_idle").State("catapult_idle").State("catapult_loaded", null, 0f).State("catapult_launch", null, 0.5f, "catapult_idle")
                .On("SPAWN", "catapult_loaded", "catapult_idle").On("LAUNCH", "catapult_launch");
        Build.Anim(go, c);
        Events(go, "attack", "ThrowProjectile");
        return Prefab(go);
    }

    static GameObject Passive(string name, AutoTriggerSpells.TRIGGER_CRITERIA criteria, float below)
    {
        AutoTriggerSpells s = Build.Make<AutoTriggerSpells>(name);
        Build.Set(s, "triggerCriteria", criteria);
        Build.Set(s, "triggerValue", below);
        return Prefab(s.gameObject);
    }
}

/// <summary>
/// Stands in for the animation events of the host's animator tables: when the object's animator
/// enters one of the named states (layer 0), the matching method is sent to the object's scripts.
/// </summary>
public class AnimEvents : MonoBehaviour
{
    public string[] states, methods;
    Animator animator;
    bool[] inside;

    void LateUpdate()
    {
        if (animator == null) { animator = GetComponent<Animator>(); inside = new bool[states.Length]; }
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
        for (int i = 0; i < states.Length; i++)
        {
            bool now = info.IsName(states[i]);
            if (now && !inside[i]) SendMessage(methods[i]);
            inside[i] = now;
        }
    }
}
