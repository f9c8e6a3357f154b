/*
 * Builds the enemy prefabs and what they bring along: parachutes, thrown shots, the scavenger's
 * absorber ball, the pirate's parrots, the builders' cannons and totems, and the status bubble.
 * Foe assembles one enemy from DataAssets.Enemy data and wires private fields through Build.Set.
 * It also copies the shared effect prefabs (puff, hit, shadow, parachute, grave), so
 * LevelPrefabs.Fill must create those before any Foe call. Mounted nests a rider under a flying
 * mount before the pair becomes one prefab. Animation events come from AnimEvents, which checks
 * the animator's current state each LateUpdate and sends a method name when a listed state is
 * entered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using E = GlobalData.Gnomepedia.EnemyType;

/// <summary>The enemies of every kind with their parachutes, shots, pets and the structures the builders raise.</summary>
public static partial class LevelPrefabs
{
    static GameObject Parachute()
    {
        GameObject go = Build.Go("parachute");
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<AudioSource>();
        // A kinematic body with a 50x30 trigger box and an indestructible hitbox of life 1.
        Body(go, true);
        Collider<BoxCollider2D>(go, 50, 30);
        Parachute p = go.AddComponent<Parachute>();
        p.windResistance = 7f;
        p.collideable = Hitbox(go, 1, true);
        // appear is the start state and chains to idle after 0.3. The EXPLODE trigger leads
        // through explode to invisible, and APPEAR restarts the chute.
        Build.Anim(go, new AnimatorController("appear").State("appear", null, 0.3f, "idle").State("idle", "IDLE")
            .State("explode", "EXPLODE", 0.3f, "invisible").State("invisible", "INVISIBLE")
            .On("EXPLODE", "explode").On("APPEAR", "appear"));
        return Prefab(go);
    }

    /// <summary>The states and tags Enemy reads; after a throw it goes back to the given state.</summary>
    static AnimatorController EnemyController(string afterThrow)
    {
        // Throwing chains throw to throw_end and then to afterThrow, so a rider returns to ride
        // and any other enemy to parachute. Dropping off chains dropoff to dropoff_done and then
        // to run.
        AnimatorController c = new AnimatorController("run")
            .State("run", "RUN").State("jump", "JUMP").State("parachute", "PARACHUTE").State("fall", "FALL")
            .State("throw", "THROW", 0.4f, "throw_end").State("throw_end", "THROW_END", 0.2f, afterThrow)
            .State("ride", "RIDE").State("fly", "FLY").State("build", "BUILD").State("man_cannon", "MAN_CANNON")
            .State("dropoff", "DROPOFF", 1f, "dropoff_done").State("dropoff_done", "DROPOFF_DONE", 0.1f, "run");
        // Each trigger leads to the state with the same name in lower case, e.g. "MAN_CANNON" to
        // "man_cannon".
        foreach (string t in new[] { "RUN", "JUMP", "PARACHUTE", "FALL", "THROW", "RIDE", "FLY", "BUILD", "MAN_CANNON", "DROPOFF" })
            c.On(t, t.ToLower());
        return c;
    }

    /// <summary>An enemy of a kind (not yet a prefab): its data, animator, body, the shootable sprite and the anchors Enemy reads.</summary>
    static Enemy Foe(E kind, bool rider = false)
    {
        // The data is a fresh instance per call, so the changes below to its settings touch only
        // this enemy.
        EnemyData data = DataAssets.Enemy(kind);
        // The (Transform)null cast selects Build.Go's Transform overload, which makes a scene
        // root.
        GameObject go = Build.Go("enemy_" + kind.ToString().ToLower(), (Transform)null, true, "ENEMY");
        bool mount = kind == E.WINGRIDER || kind == E.WINGRIDER_AXEMAN;
        // Only the two wingrider kinds get Mount; since it is stored as an Enemy, Mount is a kind
        // of Enemy.
        Enemy e = mount ? go.AddComponent<Mount>() : go.AddComponent<Enemy>();
        e.properties = data;
        go.AddComponent<AudioSource>();
        // A kinematic body with gravity scale 9.81.
        Body(go, true, 9.81f);
        Build.Set(e, "physicObject", go.AddComponent<EnemyPhysicObject>());
        // rider selects the state after a throw and sets the private mounted flag, so a rider
        // keeps riding after it throws.
        Build.Anim(go, EnemyController(rider ? "ride" : "parachute"));
        Build.Set(e, "mounted", rider);

        // The shootable shape sits on its own child on ENEMY_LAYER: a 40x60 box raised 30, whose
        // hitbox life comes from data.life.
        GameObject sprite = Build.Go("sprite", go);
        sprite.layer = ENEMY_LAYER;
        sprite.AddComponent<SpriteRenderer>();
        Collider<BoxCollider2D>(sprite, 40, 60, 30);
        e.collideablePart = Hitbox(sprite, data.life, true);
        e.mainBody = Build.Go("body", go).transform;
        // parachuteSource is an array holding one anchor, placed under the body child rather than
        // the root.
        Build.Set(e, "parachuteSource", new[] { Anchor("chute", e.mainBody.gameObject, 0, 75) });
        Build.Set(e, "carryItemSource", Anchor("carry", go, 0, 65));
        Build.Set(e, "bulletSource", Anchor("bullet_source", go, 20, 40));
        Build.Set(e, "statusBubblePosition", Anchor("bubble", go, 0, 90));
        // These copy LevelPrefabs' static effect prefabs; if Fill had not created them yet, null
        // would be stored.
        Build.Set(e, "prefabShadow", shadow);
        Build.Set(e, "prefabParachute", parachute);
        Build.Set(e, "prefabEffectPuff", puff);
        Build.Set(e, "prefabGrave", grave);

        EnemyData.AttackSettings attack = data.attackSettings;
        string throwEvent = "Throw";
        // Shielded kinds get a thin 10x60 box, 26 to the right and 30 up, with life 3, which
        // deflects shots instead of absorbing them.
        if (data.shielded)
        {
            GameObject shield = Build.Go("shield", go);
            shield.layer = ENEMY_LAYER;
            Collider<BoxCollider2D>(shield, 10, 60, 30).offset = new Vector2(26, 30);
            Hitbox(shield, 3, false, Collideable.CollisionReaction.DEFLECTS);
        }
        // The scavenger's throw event becomes ThrowProjectile. It gets an absorber ball and throw
        // forces from (150, 80) to (300, 160), and skips the attack branch below.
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
            // The pirate's throw state sends SignalToAttack instead, and three parrots are added
            // under him.
            if (kind == E.PIRATE) { throwEvent = "SignalToAttack"; Parrots(go, e); }
        }
        // The healer shaman builds a DefenseUp totem and the berserker an AttackUp totem. Every
        // other builder, engineer and tinker included, builds a cannon. Each call makes a new
        // structure prefab.
        if (data.buildSettings.builder)
            data.buildSettings.buildObject = kind == E.SHAMAN_HEALER ? Totem(ShamanTotemMagic.EffectType.DefenseUp)
                : kind == E.SHAMAN_BERSERKER ? Totem(ShamanTotemMagic.EffectType.AttackUp) : Cannon();
        // Registers the throw state with whichever event name was chosen above; it stays "Throw"
        // unless a branch changed it.
        Events(go, "throw", throwEvent);
        return e;
    }

    /// <summary>A flying mount with its rider (an enemy of another kind, mounted) as its child.</summary>
    static Enemy Mounted(E kind, E riderKind)
    {
        // The rider is built with rider set, so after a throw it goes back to ride. Only the
        // mount's tree becomes the prefab, and it now contains the rider.
        Enemy m = Foe(kind);
        Enemy rider = Foe(riderKind, true);
        rider.transform.SetParent(m.transform, false);
        return Prefab(m.gameObject).GetComponent<Enemy>();
    }

    internal static Transform Anchor(string name, GameObject parent, float x, float y)
    {
        // An empty child placed at local (x, y), which scripts read as a position.
        Transform t = Build.Go(name, parent).transform;
        t.localPosition = new Vector3(x, y, 0);
        return t;
    }

    /// <summary>Stands in for the animation events of a state: on entering it, the method is sent to the object's scripts.</summary>
    static void Events(GameObject go, string state, string method)
    {
        // Repeated calls on the same object append one pair each, so states and methods stay
        // parallel arrays of equal length.
        AnimEvents ev = go.GetComponent<AnimEvents>() ?? go.AddComponent<AnimEvents>();
        ev.states = Add(ev.states, state);
        ev.methods = Add(ev.methods, method);
    }

    static string[] Add(string[] a, string s)
    {
        // Copies into an array one longer; a null array counts as empty.
        List<string> l = new List<string>(a ?? new string[0]) { s };
        return l.ToArray();
    }

    /// <summary>The pirate's parrot flock: parrots resting on him that fly at the cart when he signals.</summary>
    static void Parrots(GameObject pirate, Enemy master)
    {
        // Three parrots rest on the pirate at local x -15, 0 and 15, height 70.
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
            // The parrot's straight shot starts disabled and is not destroyed at its destination;
            // the private projectileEntity field points at it.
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
        // Shot receives damage 0, life 99, radius 16 and gravity 3. Since gravity is not negative,
        // the ball gets a dynamic body with gravity scale 3. It lasts 6 and leaves no hit effect.
        ProjectileSpawnAndDie p = Shot<ProjectileSpawnAndDie>("absorber_ball", 0, 99, 16, 3f);
        Build.Set(p, "duration", 6f);
        p.prefabHitEffect = null;
        // Adds an indestructible hitbox of life 99 and a JugglableObject owned by ENEMY.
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
        // T derives from BuildObject and is passed to Hitbox<T>, so a structure is itself a
        // Collideable; it is added with life 1 and indestructible set.
        T b = Hitbox<T>(go, 1, true);
        b.prefabDestroyEffect = puff;
        // maxHP is private and is set by name.
        Build.Set(b, "maxHP", maxHP);
        // The structure starts in build, and the complete condition (e.g. "COMPLETION=10") moves
        // it from build to idle. FIRE chains fire and fire_end back to idle.
        Build.Anim(go, new AnimatorController("build").State("build").State("idle", "IDLE")
            .State("fire", "FIRE", 0.5f, "fire_end").State("fire_end", "FIRE_END", 0.3f, "idle")
            .When(complete, "idle", "build").On("IDLE", "idle").On("FIRE", "fire", "idle"));
        return b;
    }

    static GameObject Cannon()
    {
        // The cannon has maxHP 10 and completes at COMPLETION=10; the totem below has maxHP 5 and
        // completes at COMPLETION=100.
        Cannon c = Structure<Cannon>("cannon", 10, "COMPLETION=10");
        c.barrel = Anchor("barrel", c.gameObject, 0, 30);
        c.ballSource = Anchor("ball_source", c.barrel.gameObject, 0, 30);
        // The ball source sits 30 above the barrel, which is 30 above the base, and is turned -90
        // degrees about z.
        c.ballSource.localRotation = Quaternion.Euler(0, 0, -90);
        c.prefabPuff = puff;
        c.prefabExplode = Effect("explosion", 0.5f);
        c.prefabCannonball = Thrown("cannonball", 2);
        return Prefab(c.gameObject);
    }

    static GameObject Totem(ShamanTotemMagic.EffectType effect)
    {
        // The prefab name comes from the effect, e.g. "totem_defenseup".
        ShamanTotem t = Structure<ShamanTotem>("totem_" + effect.ToString().ToLower(), 5, "COMPLETION=100");
        Build.Set(t, "fireInterval", 4f);
        Build.Set(t, "magicEffect", Effect("totem_glow", 0.5f));
        GameObject magic = Build.Go("totem_magic");
        // The totem's magic is a separate prefab with a circle trigger of radius 900, stored in
        // the private totemMagic field.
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
        // Three sprites, named "status_defenseUp", "status_attackUp" and "status_speedUp", go into
        // the same-named fields.
        foreach (string s in new[] { "defenseUp", "attackUp", "speedUp" }) Build.Set(b, s, new Sprite { name = "status_" + s });
        return Prefab(go);
    }
}

/// <summary>
/// Stands in for the animation events of the host's animator tables: when the object's animator
/// enters one of the named states (layer 0), the matching method is sent to the object's scripts.
/// </summary>
public class AnimEvents : MonoBehaviour
{
    /// <summary>
    /// states[i] pairs with methods[i].
    /// </summary>
    public string[] states, methods;
    Animator animator;
    bool[] inside;

    void LateUpdate()
    {
        // Set up on the first LateUpdate. inside is sized from states at that moment, so all pairs
        // must be added before this object first runs.
        if (animator == null) { animator = GetComponent<Animator>(); inside = new bool[states.Length]; }
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
        for (int i = 0; i < states.Length; i++)
        {
            // Only a change from outside to inside sends the message. Staying in the state sends
            // nothing, and leaving and coming back sends it again.
            bool now = info.IsName(states[i]);
            if (now && !inside[i]) SendMessage(methods[i]);
            inside[i] = now;
        }
    }
}
