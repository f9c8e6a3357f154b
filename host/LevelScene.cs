/*
 * Builds the level scene in code, one object at a time. The first call to Build also creates the
 * scene's prefabs and keeps them in static fields, and later calls reuse them. Build then creates
 * the camera and the LevelManager with its music and countdown texts. Next come the HUD widgets,
 * the power panel, the touch pad and fire button, the cart and the two power-up droppers. Cage and
 * Slot read the cached bullet, character and slotFlash fields, so Prefabs must have run before
 * either is called. PadTrigger forwards pointer events from a widget to the VirtualGamepad, either
 * as named messages or as swipe data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Build;
using G = Tutorial.TutorialGroup;

/// <summary>
/// The map1 scene, one for every map (LevelManager loads the selected map's Background): the level
/// driver, the HUD (in screen pixels, 1920x1080), the cart on its rope with the player character,
/// the virtual buttons and touch pad, the power panel and the power-up droppers.
/// </summary>
public static class LevelScene
{
    /// <summary>
    /// CART_X is the cart's x in world units, and the rope end and the three pullers (offset by
    /// ±60) line up on it. CART_TOP is the cart's starting y, and ROPE_END is the y of the rope's
    /// vanishing point, 410 units below the cart's start.
    /// </summary>
    const float CART_X = 560, CART_TOP = 200, ROPE_END = -210;
    /// <summary>
    /// Prefab cache filled by Prefabs. Build treats a null bullet as "not built yet", so all seven
    /// are set together on the first Build and shared by every later build of the scene.
    /// </summary>
    static GameObject bullet, character, ready, set, go, gameOver, slotFlash;

    public static void Build()
    {
        // Only the first Build, while bullet is still null, creates the prefabs. Later builds skip
        // this step and reuse the cached objects.
        if (bullet == null) Prefabs();
        Camera cam = SharedUI.CameraAndEvents("music_level");
        // An orthographic size of 360 shows 720 world units from top to bottom, centred on the
        // origin. At a 16:9 aspect the visible width is 1280, so x runs from -640 to 640 and the
        // cart at x 560 sits near the right edge.
        cam.orthographicSize = 360;
        // z -10 puts the camera in front of the scene objects, which are all placed at z 0.
        cam.transform.position = new Vector3(0, 0, -10);
        cam.gameObject.AddComponent<CameraControls>();

        LevelManager level = B.Make<LevelManager>("LevelManager");
        level.gameObject.AddComponent<AudioSource>();
        level.gameClip = new AudioClip { name = "music_battle" };
        B.Set(level, "endClip", new AudioClip { name = "music_summary" });
        level.prefabBitmapTextReady = ready;
        level.prefabBitmapTextSet = set;
        level.prefabBitmapTextGo = go;
        level.prefabBitmapTextGameOver = gameOver;
        Tutorials.Attach(level.gameObject, G.GROUP_CONTROLS);

        GameObject hud = B.Go("hud");
        level.hudLayer = hud.AddComponent<CanvasGroup>();
        // The HUD starts fully transparent. Nothing in Build raises the alpha; the canvas group is
        // handed to LevelManager as hudLayer.
        level.hudLayer.alpha = 0;
        UIGameHUD gameHud = hud.AddComponent<UIGameHUD>();
        // The swipe hint and swipe area animators are created inactive (third argument false) and
        // stored on UIGameHUD.
        B.Set(gameHud, "swipeAnimation", B.Make<Animator>("swipe_hint", hud, false));
        B.Set(gameHud, "swipeArea", B.Make<Animator>("swipe_area", hud, false));
        SharedUI.Loc("wave_label", hud, "ID_WAVES");
        level.waveText = B.Label("wave_text", hud);
        level.enemyCountText = B.Label("enemy_count_text", hud);
        level.lifeBar = B.Make<Image>("life_bar", hud);
        level.resourcesBar = B.Make<Image>("stock_bar", hud);
        level.enemyCountBar = B.Make<Image>("enemy_count_bar", hud);
        B.Label("score", hud).gameObject.AddComponent<Score>();
        // The pause button has no label, so Btn adds no child Text, and a click calls
        // level.PauseGame.
        B.Set(level, "pauseButton", SharedUI.Btn("button_pause", hud, null, level.PauseGame));
        // Creates three shot indicators with bulletCountMark 1, 2 and 3; for example,
        // bullet_count_2 gets mark 2. Each one uses its own child Image object as its indicator.
        for (int i = 1; i <= 3; i++)
        {
            BulletCountIndicator shots = B.Make<BulletCountIndicator>("bullet_count_" + i, hud);
            shots.bulletCountMark = i;
            shots.indicator = B.Make<Image>("indicator", shots.gameObject).gameObject;
        }

        UIPowerPanel panel = B.Make<UIPowerPanel>("panel_power_t2", hud);
        // The list order matches the slot number: slot 1 at (1500,120) and slot 2 at (1700,120),
        // both in HUD pixels.
        panel.powerSlot = new List<UIPowerSlot> { Slot(panel, 1, new Vector2(1500, 120)), Slot(panel, 2, new Vector2(1700, 120)) };

        // The touch pad is centred at (960,540), the middle of the 1920x1080 HUD. Its PadTrigger
        // has no pressed or released names, so presses and drags go to VirtualGamepad.Swipe.
        GameObject pad = Widget("touch_pad", hud, new Vector2(960, 540));
        VirtualGamepad gamepad = pad.AddComponent<VirtualGamepad>();
        pad.AddComponent<PadTrigger>().pad = gamepad;
        GameObject fire = Widget("button_fire", hud, new Vector2(1780, 300));
        fire.AddComponent<Button>();
        // The fire button's trigger sends AttackPressed on pointer down and AttackReleased on
        // pointer up. Because pressed is set, dragging on this button never reaches Swipe.
        PadTrigger fireTrigger = fire.AddComponent<PadTrigger>();
        fireTrigger.pad = gamepad;
        fireTrigger.pressed = "AttackPressed";
        fireTrigger.released = "AttackReleased";

        // The wave counter is an inactive root object outside the hud, so the hud's CanvasGroup
        // alpha does not apply to it.
        GameObject counter = B.Go("wave_counter", (Transform)null, false);
        // The animator starts in hidden. The APPEAR trigger moves it to appear, which runs for 3
        // seconds and then returns to hidden.
        B.Anim(counter, new AnimatorController("hidden").State("hidden").State("appear", null, 3f, "hidden").On("APPEAR", "appear"));
        level.waveCounter = counter;
        level.waveCounterText = B.Label("wave_counter_text", counter);
        level.uiLayer = B.Go("ui").AddComponent<CanvasGroup>();

        // The cart is built after the panel because CageControls is given the panel. The up and
        // down buttons are inactive pads on the left edge at y 640 and 440.
        CageControls cage = Cage(panel);
        cage.virtualButtonUp = Pad("button_up", hud, new Vector2(140, 640), VirtualButton.ButtonType.UP);
        cage.virtualButtonDown = Pad("button_down", hud, new Vector2(140, 440), VirtualButton.ButtonType.DOWN);
        cage.touchPad = pad;

        // The spawn chances are read from the selected map when the scene is built, so each map's
        // own percentages go to the two droppers.
        MapTable.MAP_ID map = GlobalData.GetSelectedMapId();
        // The red dropper (offensive) is at x -120 and the blue dropper (defensive) at x 120, both
        // at y 390.
        Dropper("powerup_manager_red", PowerupData.POWERUP_TYPE.OFFENSIVE, -120, MapTable.GetOffensiveSpawnChance(map));
        Dropper("powerup_manager_blue", PowerupData.POWERUP_TYPE.DEFENSIVE, 120, MapTable.GetDefensiveSpawnChance(map));
    }

    /// <summary>The prefabs only this scene uses: the player's shot, the player character and the bitmap texts.</summary>
    static void Prefabs()
    {
        // The player's shot deals 1 damage, moves at speed 700 and is marked deflectable. Only the
        // object returned by LevelPrefabs.Prefab is kept in the cache.
        ProjectileStraight shot = B.Make<ProjectileStraight>("bullet");
        shot.gameObject.AddComponent<SpriteRenderer>();
        LevelPrefabs.Body(shot.gameObject, true, 0);
        LevelPrefabs.Collider<CircleCollider2D>(shot.gameObject, 10);
        shot.damage = 1;
        shot.speed = 700;
        shot.deflectable = true;
        shot.prefabHitEffect = LevelPrefabs.Effect("bullet_hit", 0.3f);
        bullet = LevelPrefabs.Prefab(shot.gameObject);

        PlayerCharacter pc = B.Make<PlayerCharacter>("player_character");
        GameObject p = pc.gameObject;
        // The animator starts idle, and the triggers IDLE, WIN and DEAD select the states idle,
        // win and dead.
        B.Anim(p, new AnimatorController("idle").State("idle", "IDLE").State("win", "WIN").State("dead", "DEAD")
            .On("IDLE", "idle").On("WIN", "win").On("DEAD", "dead"));
        // The staff effect is instantiated as a child of the character, switched off, and its
        // Animator is handed to the PlayerCharacter.
        GameObject staff = Object.Instantiate(LevelPrefabs.Effect("staff_effect", 0.3f, null, false), p.transform);
        staff.SetActive(false);
        B.Set(pc, "staffEffect", staff.GetComponent<Animator>());
        // Maps the field uiConfuse to an inactive child status_confuse and uiBlind to
        // status_blind.
        foreach (string ailment in new[] { "uiConfuse", "uiBlind" })
            B.Set(pc, ailment, B.Make<Animator>(ailment == "uiConfuse" ? "status_confuse" : "status_blind", p, false));
        // The bullet source is offset (-40, 0) from the character. The head anchor at (0, 40) is
        // created but not stored in any field here.
        B.Set(pc, "bulletSource", LevelPrefabs.Anchor("bullet_source", p, -40, 0));
        LevelPrefabs.Anchor("freija_head", p, 0, 40);
        character = LevelPrefabs.Prefab(p);

        // The countdown texts get lifetimes of 1.5, 1.4, 1.2 and 2.8 and are passed to
        // LevelManager in Build. slotFlash is given to each power slot by Slot.
        ready = LevelPrefabs.Effect("text_ready", 1.5f, "READY");
        set = LevelPrefabs.Effect("text_set", 1.4f, "SET");
        go = LevelPrefabs.Effect("text_go", 1.2f, "GO!");
        gameOver = LevelPrefabs.Effect("text_game_over", 2.8f, "GAME OVER");
        slotFlash = LevelPrefabs.Effect("slot_flash", 0.3f);
    }

    /// <summary>The cart (tag Player) on its rope: moves along it, takes enemy shots, holds the skin and the player character.</summary>
    static CageControls Cage(UIPowerPanel panel)
    {
        // A root object, active and tagged Player, placed at (CART_X, CART_TOP).
        GameObject c = B.Go("cage", (Transform)null, true, "Player");
        c.transform.position = new Vector3(CART_X, CART_TOP, 0);
        LevelPrefabs.Body(c, true, 0);
        LevelPrefabs.Collider<BoxCollider2D>(c, 80, 100);
        c.AddComponent<AudioSource>();
        // A hitbox of 999 with reaction ABSORBS, owned by PLAYER.
        LevelPrefabs.Hitbox(c, 999, true, Collideable.CollisionReaction.ABSORBS, GameConstants.Owner.PLAYER);
        CageControls cage = c.AddComponent<CageControls>();
        Tutorials.Attach(c, G.GROUP_DAMAGE);
        B.Set(cage, "cartAnchor", B.Go("cart_anchor", c).transform);
        cage.particleEffect = B.Make<ParticleSystem>("heal_effect", c);
        // playOnAwake is false, so the heal effect does not play when the scene starts.
        cage.particleEffect.playOnAwake = false;
        cage.rope = B.Make<Rope>("rope", c);
        // Adds four rope segments 60 units apart below the rope object, at local y -60, -120, -180
        // and -240.
        for (int i = 1; i <= 4; i++) LevelPrefabs.Anchor("rope_segment_" + i, cage.rope.gameObject, 0, -60 * i);
        // The vanishing point is a root object, not a child of the cart, so it stays at (560,-210)
        // when the cart moves.
        cage.rope.vanishingPoint = B.Go("rope_end").transform;
        cage.rope.vanishingPoint.position = new Vector3(CART_X, ROPE_END, 0);
        // All three pullers sit at y 330: pulley at x 560, rethos at 620 and filipo at 500.
        cage.pulley = Puller("pulley", CART_X);
        cage.rethos = Puller("rethos", CART_X + 60);
        cage.filipo = Puller("filipo", CART_X - 60);
        cage.prefabBullet1 = bullet;
        cage.uiPowerPanel = panel;
        B.Set(cage, "playerCharacterPrefab", character);
        return cage;
    }

    /// <summary>
    /// Creates a root Animator at (x, 330) and returns it.
    /// </summary>
    static Animator Puller(string name, float x)
    {
        Animator a = B.Make<Animator>(name);
        a.transform.position = new Vector3(x, 330, 0);
        return a;
    }

    /// <summary>
    /// Places the widget directly at the given HUD pixel point and adds an Image; the widget is
    /// active unless told otherwise.
    /// </summary>
    static GameObject Widget(string name, GameObject parent, Vector2 screen, bool active = true)
    {
        GameObject w = B.Go(name, parent, active);
        w.transform.position = screen;
        w.AddComponent<Image>();
        return w;
    }

    /// <summary>
    /// An inactive widget with a VirtualButton of the given type, which is given the Button added
    /// to the same object.
    /// </summary>
    static GameObject Pad(string name, GameObject parent, Vector2 screen, VirtualButton.ButtonType type)
    {
        GameObject w = Widget(name, parent, screen, false);
        VirtualButton v = w.AddComponent<VirtualButton>();
        v.buttonType = type;
        v.button = w.AddComponent<Button>();
        return w;
    }

    /// <summary>A power slot (slot_pow_1 offensive, slot_pow_2 defensive) with its charge text, icon, cooldown and press button.</summary>
    static UIPowerSlot Slot(UIPowerPanel panel, int n, Vector2 screen)
    {
        // The icon and highlight start inactive. The charge text, starting at "0", is a child of
        // the icon, so it is hidden while the icon is.
        UIPowerSlot slot = B.Make<UIPowerSlot>("slot_pow_" + n, panel.gameObject);
        slot.transform.position = screen;
        B.Set(slot, "prefabUIEffect", slotFlash);
        slot.hotKey = n == 1 ? UIPowerSlot.HOTKEY.POW_SLOT_1 : UIPowerSlot.HOTKEY.POW_SLOT_2;
        slot.icon = B.Make<Image>("icon", slot.gameObject, false);
        slot.chargeText = B.Label("charges", slot.icon.gameObject, "0");
        slot.highlight = B.Make<Image>("highlight", slot.gameObject, false);
        B.Set(slot, "cooldown", B.Make<Image>("cooldown", slot.gameObject));
        // The press button is an inactive pad at the slot's own position: POW1 for slot 1 and POW2
        // for any other n.
        B.Set(slot, "button", Pad("button_pow_" + n, slot.gameObject, screen, n == 1 ? VirtualButton.ButtonType.POW1 : VirtualButton.ButtonType.POW2));
        Tutorials.Attach(slot.gameObject, G.GROUP_POWERUP_COLLECTED);
        return slot;
    }

    /// <summary>A PowerupManager above the screen that drops the load-out's power-ups of its type, with the map's spawn chance.</summary>
    static void Dropper(string name, PowerupData.POWERUP_TYPE type, float x, int chancePercent)
    {
        // Checks every 12 time units. The percent becomes a fraction by float division; for
        // example, 25 becomes 0.25.
        PowerupManager m = B.Make<PowerupManager>(name);
        m.transform.position = new Vector3(x, 390, 0);
        m.type = type;
        m.spawnInterval = 12f;
        m.spawnChance = chancePercent / 100f;
        Tutorials.Attach(m.gameObject, G.GROUP_POWERUP);
    }
}

/// <summary>
/// Stands in for the event trigger a scene wires to VirtualGamepad: a press and release call the named
/// methods; with none named, a press or drag passes the pointer to Swipe (the touch pad).
/// </summary>
public class PadTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    /// <summary>
    /// Presses and releases go to this gamepad, as named messages or as Swipe calls.
    /// </summary>
    public VirtualGamepad pad;
    public string pressed, released;

    /// <summary>
    /// With pressed set, the press is sent by name through SendMessage to the gamepad's object.
    /// With pressed null, the pointer data goes to Swipe instead.
    /// </summary>
    public void OnPointerDown(PointerEventData e) { if (pressed == null) pad.Swipe(e); else pad.SendMessage(pressed); }
    /// <summary>
    /// A release is sent only when released is set. The touch pad, which has no names, does nothing
    /// on pointer up.
    /// </summary>
    public void OnPointerUp(PointerEventData e) { if (released != null) pad.SendMessage(released); }
    public void OnDrag(PointerEventData e) { if (pressed == null) pad.Swipe(e); }
}
