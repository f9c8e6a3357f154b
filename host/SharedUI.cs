/*
 * Builds the Grid object from the splash scene and its long-lived UI, plus helpers that other
 * scenes call. MakeGrid adds Grid and then runs one builder per section. Each builder creates a
 * manager component, lays out its window (usually inactive) and wires buttons to the manager's
 * methods through Btn. The helpers build on each other: Btn uses Caption, Caption uses Loc for
 * string-table ids, and Window pairs a UIPanelAnimator with PanelController's states. Factories
 * creates DataFactory and PrefabFactory with empty lists before DataAssets.Fill and
 * LevelPrefabs.Fill add to them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The Grid object of the splash scene: the shared UI, factories and menus that live from then on,
/// and the pieces every scene holds (main camera, event system).
/// </summary>
public static class SharedUI
{
    /// <summary>The main camera (its AudioSource names the scene's music) and an EventSystem moved by the UI axes.</summary>
    public static Camera CameraAndEvents(string music)
    {
        // The MainCamera tag is what Unity's Camera.main looks up.
        GameObject cam = Build.Go("Main Camera", (Transform)null, true, "MainCamera");
        Camera camera = cam.AddComponent<Camera>();
        // Only the clip's name is set, taken from the music argument.
        cam.AddComponent<AudioSource>().clip = new AudioClip { name = music };
        EventSystem events = Build.Make<EventSystem>("EventSystem");
        // Navigation reads the HorizontalUI and VerticalUI axes instead of the default axis names.
        events.horizontalAxis = "HorizontalUI";
        events.verticalAxis = "VerticalUI";
        return camera;
    }

    /// <summary>A Text whose words come from the string table.</summary>
    public static LocalizedText Loc(string name, GameObject parent, string stringId)
    {
        // Creates the Text first, then attaches a LocalizedText that holds both the id and that
        // Text.
        Text text = Build.Label(name, parent);
        LocalizedText loc = text.gameObject.AddComponent<LocalizedText>();
        loc.stringId = stringId;
        loc.textBox = text;
        return loc;
    }

    /// <summary>A Text showing label: a string-table id, or plain text.</summary>
    public static Text Caption(string name, GameObject parent, string label)
    {
        // Labels starting with "ID_" are localized; for example, "ID_YES" goes through Loc. Any
        // other label is shown as is, so "Back" stays "Back", and null becomes an empty Text.
        return label != null && label.StartsWith("ID_") ? Loc(name, parent, label).textBox : Build.Label(name, parent, label ?? "");
    }

    /// <summary>A button (Image, Button, child Text "Text" when it has a label) that calls onClick.</summary>
    public static Button Btn(string name, GameObject parent, string label, UnityAction onClick, bool active = true)
    {
        // With a null label no child Text is made, and with a null onClick no listener is added.
        GameObject go = Build.Go(name, parent, active);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (label != null) Caption("Text", go, label);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>A window shown and hidden by a UIPanelAnimator (states "visible"/"invisible", off when hidden).</summary>
    public static UIPanelAnimator Window(string name, GameObject parent)
    {
        // The window starts inactive. Its panel animator uses PopIn and PopOut and is set to
        // deactivate the window when hidden.
        GameObject go = Build.Go(name, parent, false);
        Build.Anim(go, PanelController());
        UIPanelAnimator panel = go.AddComponent<UIPanelAnimator>();
        Build.Set(panel, "deactivateWhenHidden", true);
        Build.Set(panel, "entryAnimation", UIPanelAnimator.EntryAnimations.PopIn);
        Build.Set(panel, "exitAnimation", UIPanelAnimator.ExitAnimations.PopOut);
        return panel;
    }

    /// <summary>Entry triggers lead to "visible", exit triggers to "invisible".</summary>
    public static AnimatorController PanelController()
    {
        // Starts in invisible. Every name in EntryAnimations becomes a trigger to visible, and
        // every name in ExitAnimations a trigger to invisible.
        AnimatorController c = new AnimatorController("invisible").State("invisible").State("visible");
        foreach (string t in System.Enum.GetNames(typeof(UIPanelAnimator.EntryAnimations))) c.On(t, "visible");
        foreach (string t in System.Enum.GetNames(typeof(UIPanelAnimator.ExitAnimations))) c.On(t, "invisible");
        return c;
    }

    public static Image Img(string name, GameObject parent, bool active = true)
    {
        return Build.Make<Image>(name, parent, active);
    }

    public static RectTransform Rect(string name, GameObject parent, bool active = true)
    {
        // Adds a RectTransform to a new object.
        return Build.Go(name, parent, active).AddComponent<RectTransform>();
    }

    /// <summary>The Grid object with its shared children. Grid goes on first, so its Awake runs before theirs.</summary>
    public static GameObject MakeGrid()
    {
        GameObject root = Build.Go("Grid");
        root.AddComponent<Grid>();
        Loading(root);
        Dialog(root);
        Pause(root);
        Summary(root);
        Continue(root);
        Reward(root);
        Assistant(root);
        FloatyText(root);
        Build.Make<GameObjectGraveyard>("Graveyard", root);
        Factories(root);
        DebugWindow(root);
        ControlsTutorial(root);
        return root;
    }

    static void Loading(GameObject root)
    {
        LoadingScreen loading = Build.Make<LoadingScreen>("LoadingScreen", root);
        // The screen is an inactive child holding one "Loading..." label.
        loading.screen = Build.Go("Screen", loading.gameObject, false);
        Build.Label("Text", loading.screen, "Loading...");
    }

    static void Dialog(GameObject root)
    {
        UIDialogBox box = Build.Make<UIDialogBox>("DialogBox", root);
        box.dialogWindow = Build.Go("DialogWindow", box.gameObject, false);
        // Header and message start as ID_BLANK. Yes and Ok call OnClick_Positive, No and Cancel
        // call OnClick_Negative, and Close calls OnClick_Close.
        box.header = Loc("Header", box.dialogWindow, "ID_BLANK");
        box.message = Loc("Message", box.dialogWindow, "ID_BLANK");
        box.hintYes = Btn("DialogYes", box.dialogWindow, "ID_YES", box.OnClick_Positive).gameObject;
        box.hintNo = Btn("DialogNo", box.dialogWindow, "ID_NO", box.OnClick_Negative).gameObject;
        box.hintOk = Btn("DialogOk", box.dialogWindow, "ID_OK", box.OnClick_Positive).gameObject;
        box.hintCancel = Btn("DialogCancel", box.dialogWindow, "ID_CANCEL", box.OnClick_Negative).gameObject;
        box.hintClose = Btn("DialogClose", box.dialogWindow, "ID_CLOSE", box.OnClick_Close).gameObject;
    }

    static void Pause(GameObject root)
    {
        PauseMenu menu = Build.Make<PauseMenu>("PauseMenu", root);
        UIPanelAnimator window = Window("PauseWindow", menu.gameObject);
        // The pause window's own object is both menu.menuWindow and the holder of the menu's
        // CanvasGroup.
        GameObject w = menu.menuWindow = window.gameObject;
        menu.myCanvasGroup = w.AddComponent<CanvasGroup>();
        menu.header = Loc("Header", w, "ID_PAUSE");
        menu.mainWindow = Build.Go("MainPage", w);
        Loc("VolumeLabel", menu.mainWindow, "ID_VOLUME");
        menu.volume = Build.Make<Slider>("Volume", menu.mainWindow);
        // The listener ignores the slider value and only calls AdjustVolume.
        menu.volume.onValueChanged.AddListener(v => menu.AdjustVolume());
        Loc("ControlLabel", menu.mainWindow, "ID_CONTROL");
        // The toggles are stored on the menu right after they are built, and SchemeToggle's
        // listener relies on these fields to find the other toggle.
        menu.toggleVirtualPad = SchemeToggle("VirtualPad", menu, "ID_VIRTUAL_PAD");
        menu.toggleTouchscreen = SchemeToggle("Touchscreen", menu, "ID_TOUCHSCREEN");
        Btn("Controls", menu.mainWindow, "ID_CONTROLS", menu.SwitchToControls);
        Btn("Credits", menu.mainWindow, "ID_CREDITS", menu.SwitchToCredits);
        Btn("Tutorial", menu.mainWindow, "ID_TUTORIAL", menu.ShowTutorial);
        menu.controlsWindow = Build.Go("ControlsPage", w, false);
        Loc("Header", menu.controlsWindow, "ID_CONTROLS");
        menu.creditsWindow = Build.Go("CreditsPage", w, false);
        Loc("Header", menu.creditsWindow, "ID_CREDITS");
        // Back starts inactive, and its label "Back" has no ID_ prefix, so it is plain text.
        menu.buttonBack = Btn("PauseBack", w, "Back", menu.SwitchToMain, false).gameObject;
        menu.buttonClose = Btn("PauseClose", w, "ID_CLOSE", menu.Close).gameObject;
        menu.buttonQuit = Btn("PauseQuit", w, "ID_QUIT", menu.AskQuit).gameObject;
        // Stacks every Selectable under the window, inactive ones included, 60 units apart. Each
        // is placed relative to its own parent.
        int row = 0;
        // In hierarchy order the six MainPage controls take rows 0 to 5, and Back, Close and Quit
        // take rows 6 to 8, so Quit ends at y -480.
        foreach (Selectable s in w.GetComponentsInChildren<Selectable>(true)) s.transform.localPosition = new Vector3(0, -60 * row++);
    }

    /// <summary>One of the two control-scheme toggles; turning one on turns the other off (a toggle group's work).</summary>
    static Toggle SchemeToggle(string name, PauseMenu menu, string label)
    {
        Toggle toggle = Build.Make<Toggle>(name, menu.mainWindow);
        Loc("Text", toggle.gameObject, label);
        toggle.onValueChanged.AddListener(on =>
        {
            // The fields are read when the toggle changes, not when it is built, so both are
            // assigned by then.
            Toggle other = toggle == menu.toggleVirtualPad ? menu.toggleTouchscreen : menu.toggleVirtualPad;
            // Turning one toggle on turns the other off, but turning one off leaves the other
            // alone, so both can be off. Setting other.isOn fires the other listener too, so
            // SetControlScheme runs twice in that case.
            if (on && other.isOn) other.isOn = false;
            menu.SetControlScheme();
        });
        return toggle;
    }

    static void Summary(GameObject root)
    {
        UILevelSummary summary = Build.Make<UILevelSummary>("LevelSummary", root);
        GameObject w = Build.Go("SummaryWindow", summary.gameObject, false);
        // The window starts in appear and moves to idle after 0.5; the APPEAR trigger restarts it.
        Build.Anim(w, new AnimatorController("appear").State("appear", null, 0.5f, "idle").State("idle", "IDLE")
            .On("APPEAR", "appear").On("HIDE", "hidden"));
        UILevelSummaryWindow window = summary.summaryWindow = w.AddComponent<UILevelSummaryWindow>();
        Tutorials.Attach(w, Tutorial.TutorialGroup.GROUP_INFINITY_MODE);
        Build.Set(window, "resultText", Loc("Result", w, "ID_BLANK"));
        Loc("ScoreLabel", w, "ID_SCORE");
        Build.Set(window, "scoreText", Build.Label("Score", w));
        Build.Set(window, "bestScoreIcon", Img("BestScore", w, false).gameObject);
        Loc("WaveLabel", w, "ID_WAVES");
        Build.Set(window, "waveText", Build.Label("Wave", w));
        Build.Set(window, "bestWaveIcon", Img("BestWave", w, false).gameObject);
        Build.Set(window, "cellContainer", Build.Go("Cells", w).transform);
        // The enemy cell is built as a root object, not under the window, and becomes the window's
        // cell prefab through Engine.MakePrefab.
        GameObject cell = Build.Go("EnemyCell");
        UISummaryEnemyCell enemyCell = cell.AddComponent<UISummaryEnemyCell>();
        enemyCell.imageIcon = Img("Icon", cell);
        enemyCell.textCount = Build.Label("Count", cell);
        Build.Set(window, "enemyCellPrefab", Engine.MakePrefab(cell));
        List<BonusReward> rewards = new List<BonusReward>();
        // The bonusRewards list keeps this fixed order: Gold, Gems, RepairKits, SupplyCrates. Each
        // entry has an icon and an Amount label.
        foreach (string name in new[] { "Gold", "Gems", "RepairKits", "SupplyCrates" })
        {
            BonusReward reward = Build.Make<BonusReward>(name, w);
            Img("Icon", reward.gameObject);
            Build.Set(reward, "text", Build.Label("Amount", reward.gameObject));
            rewards.Add(reward);
        }
        Build.Set(window, "bonusRewards", rewards);
        window.stars = new List<Animator>();
        // Three star images, Star1 to Star3, are added in order, each with the animator built from
        // When("FILL", "filled", "empty").
        for (int i = 1; i <= 3; i++)
        {
            AnimatorController star = new AnimatorController("empty").When("FILL", "filled", "empty");
            window.stars.Add(Build.Anim(Img("Star" + i, w).gameObject, star));
        }
        GameObject burst = Build.Go("StarBurst");
        ParticleSystem particles = burst.AddComponent<ParticleSystem>();
        // A non-looping 1-second burst, wrapped in OneShotParticleEffect and stored as the star
        // particle prefab.
        particles.loop = false;
        particles.duration = 1f;
        Build.Set(burst.AddComponent<OneShotParticleEffect>(), "ps", new List<ParticleSystem> { particles });
        Build.Set(window, "prefabParticleStar", Engine.MakePrefab(burst));
        // The buttons start inactive; SummaryNext calls window.Hide.
        window.buttonSet = Build.Go("SummaryButtons", w, false);
        Btn("SummaryNext", window.buttonSet, "ID_OK", window.Hide);
    }

    static void Continue(GameObject root)
    {
        UIContinue cont = Build.Make<UIContinue>("Continue", root);
        UIPanelAnimator panel = Window("ContinueWindow", cont.gameObject);
        GameObject w = panel.gameObject;
        // Chained assignment: the continue window component sits on the panel's object and is also
        // stored on UIContinue.
        UIContinueWindow window = cont.continueWindow = w.AddComponent<UIContinueWindow>();
        Build.Label("Header", w, "Continue?");
        Build.Set(window, "panel", panel);
        Build.Set(window, "textGemCost", Build.Label("GemCost", w));
        // The gem and ad buttons have no label, so they get no child Text.
        Build.Set(window, "buttonGems", Btn("UseGems", w, null, window.OnClick_UseGem));
        Button ads = Btn("WatchAd", w, null, window.OnClick_WatchAd);
        // The ad button also carries a FreeContinueButton with the continue placement id, and that
        // component is what the window holds as buttonAds.
        FreeContinueButton free = ads.gameObject.AddComponent<FreeContinueButton>();
        Build.Set(free, "placementId", GameConstants.AD_PLACEMENT_CONTINUE);
        Build.Set(window, "buttonAds", free);
        Btn("ContinueClose", w, "ID_CLOSE", window.OnClick_Close);
    }

    static void Reward(GameObject root)
    {
        UIRewardBox box = Build.Make<UIRewardBox>("RewardBox", root);
        UIPanelAnimator panel = Window("RewardWindow", box.gameObject);
        GameObject w = panel.gameObject;
        Build.Set(box, "rewardWindow", panel);
        Loc("Header", w, "ID_CONGRATULATIONS");
        Build.Set(box, "itemName", Loc("Name", w, "ID_BLANK"));
        Build.Set(box, "itemCount", Build.Label("Count", w));
        Build.Set(box, "itemIcon", Img("Icon", w));
        Btn("RewardClose", w, "ID_CLOSE", box.OnClick_Close);
    }

    static void Assistant(GameObject root)
    {
        GameAssistant assistant = Build.Make<GameAssistant>("GameAssistant", root);
        // Turns on both tutorials and the saving of tutorial progress.
        assistant.tutorialEnabled = true;
        assistant.enableTutorialSaving = true;
        GameObject a = assistant.gameObject;

        UIPanelAnimator panel = Window("AssistantWindow", a);
        GameObject w = panel.gameObject;
        GameAssistantWindow window = assistant.gameAssistantWindow = w.AddComponent<GameAssistantWindow>();
        Build.Set(window, "inputBlocker", Img("InputBlocker", w, false));
        // Creates one anchor per TutorialData.Position value below Count, each named "Anchor" plus
        // the value's name. The message box is parented under the first anchor.
        Transform[] anchors = new Transform[(int)TutorialData.Position.Count];
        for (int i = 0; i < anchors.Length; i++) anchors[i] = Rect("Anchor" + (TutorialData.Position)i, w);
        Build.Set(window, "anchorPositions", anchors);
        RectTransform box = Rect("AssistantMessage", anchors[0].gameObject);
        box.gameObject.AddComponent<Image>();
        // Tapping the message box calls window.Tap. The skip button starts inactive.
        box.gameObject.AddComponent<Button>().onClick.AddListener(window.Tap);
        Build.Set(window, "window", box);
        Build.Set(window, "speakerImage", Img("Speaker", box.gameObject, false));
        Build.Set(window, "headerText", Build.Label("Header", box.gameObject));
        Build.Set(window, "messageText", Build.Label("Message", box.gameObject));
        Build.Set(window, "nextIcon", Img("Next", box.gameObject, false));
        Build.Set(window, "skipButton", Btn("AssistantSkip", w, "ID_SKIP", window.OnClick_Skip, false).gameObject);

        VignetteOverlay vignette = assistant.vignetteOverlay = Build.Make<VignetteOverlay>("VignetteOverlay", a);
        // The vignette is a child of the overlay, which is a child of the VignetteOverlay object.
        vignette.overlay = Rect("Overlay", vignette.gameObject);
        vignette.vignette = Rect("Vignette", vignette.overlay.gameObject);

        TutorialPointer pointer = assistant.tutorialPointer = Build.Make<TutorialPointer>("TutorialPointer", a);
        // Creates four anchor points named "Point" plus the PointerPosition names for values 0 to
        // 3. The pointer image starts inactive.
        RectTransform[] points = new RectTransform[4];
        for (int i = 0; i < points.Length; i++) points[i] = Rect("Point" + (TutorialPointer.PointerPosition)i, pointer.gameObject);
        Build.Set(pointer, "anchorPoints", points);
        pointer.tutorialPointer = Img("Pointer", pointer.gameObject, false).gameObject;
    }

    static void FloatyText(GameObject root)
    {
        FloatyTextManager floaty = Build.Make<FloatyTextManager>("FloatyTextManager", root);
        // Floaty texts are parented to the manager's own transform.
        floaty.parent = floaty.transform;
        GameObject text = Build.Go("FloatyText");
        // Each floaty text plays float for 1 and then moves to gone. Its OneShotEffect plays no
        // sound.
        Build.Anim(text, new AnimatorController("float").State("float", null, 1f, "gone").State("gone", "INVISIBLE"));
        text.AddComponent<OneShotEffect>().soundEffect = SoundManager.SfxIndex.NONE;
        Build.Label("Text", text);
        Img("Icon", text);
        floaty.prefabFloatyText = Engine.MakePrefab(text);
        floaty.iconList = new List<Sprite>();
        // Adds one sprite per ICONS name except COUNT, named "icon_" plus the lower-cased name;
        // for example, a name X becomes icon_x.
        foreach (string icon in System.Enum.GetNames(typeof(FloatyTextManager.ICONS)))
            if (icon != "COUNT") floaty.iconList.Add(new Sprite { name = "icon_" + icon.ToLower() });
    }

    static void Factories(GameObject root)
    {
        // Both factories start with empty lists, which Fill then adds to.
        DataFactory data = Build.Make<DataFactory>("DataFactory", root);
        data.powerUpList = new List<PowerupData>();
        data.upgradeCardsList = new List<UpgradeCardData>();
        data.cartSkinList = new List<CartSkinData>();
        DataAssets.Fill(data);
        PrefabFactory prefabs = Build.Make<PrefabFactory>("PrefabFactory", root);
        prefabs.listBackground = new List<GameObject>();
        prefabs.currencySprite = new List<Sprite>();
        LevelPrefabs.Fill(prefabs);
    }

    static void DebugWindow(GameObject root)
    {
        DebugMenu menu = Build.Make<DebugMenu>("DebugMenu", root);
        // The debug window starts inactive. Its button labels have no ID_ prefix, so none are
        // localized.
        GameObject w = menu.debugWindow = Build.Go("DebugWindow", menu.gameObject, false);
        Build.Set(menu, "dropdownPowerup1", Build.Make<Dropdown>("Powerup1", w));
        Build.Set(menu, "inputPowerup1Amount", Build.Make<InputField>("Powerup1Amount", w));
        Btn("SetPowerup1", w, "Set power-up 1", menu.SetPowerup1);
        Build.Set(menu, "dropdownPowerup2", Build.Make<Dropdown>("Powerup2", w));
        Build.Set(menu, "inputPowerup2Amount", Build.Make<InputField>("Powerup2Amount", w));
        Btn("SetPowerup2", w, "Set power-up 2", menu.SetPowerup2);
        Build.Set(menu, "inputWaveCount", Build.Make<InputField>("WaveCount", w));
        Btn("SetWave", w, "Set wave", menu.SetWave);
        Build.Set(menu, "inputDifficultyModifier", Build.Make<InputField>("DifficultyModifier", w));
        Btn("SetDifficulty", w, "Set difficulty", menu.SetDifficulty);
        Btn("GiveGold", w, "+1000 gold", menu.GiveGold);
        Btn("GiveBadge", w, "+1 badge", menu.GiveBadge);
        Btn("GiveGem", w, "+5 gems", menu.GiveGem);
        Btn("GiveRepairKit", w, "+50 repair kits", menu.GiveRepairKit);
        Btn("GiveSupplyCrate", w, "+50 supply crates", menu.GiveSupplyCrate);
        Btn("ClearCards", w, "Clear card inventory", menu.ClearCardInventory);
        Btn("DeleteSave", w, "Delete save data", menu.DeleteSaveData);
        Btn("Refresh", w, "Refresh", menu.Refresh);
        Btn("DebugClose", w, "Close", menu.Close);
    }

    static void ControlsTutorial(GameObject root)
    {
        TutorialControls controls = Build.Make<TutorialControls>("TutorialControls", root);
        // The controls tutorial window starts inactive, with pages Page1 to Page3 in pageList
        // order.
        GameObject w = controls.mainWindow = Build.Go("ControlsTutorial", controls.gameObject, false);
        controls.pageList = new List<GameObject>();
        for (int i = 1; i <= 3; i++) controls.pageList.Add(Img("Page" + i, w).gameObject);
        controls.pageText = Build.Label("PageNumber", w);
        Btn("PagePrevious", w, null, controls.PreviousPage);
        Btn("PageNext", w, null, controls.NextPage);
        // Previous and Next have no label. Skip uses the ID_SKIP string.
        Btn("PageSkip", w, "ID_SKIP", controls.Skip);
    }
}
