using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Cur = GlobalData.Currencies.Type;

/// <summary>
/// The war room: the hub (WarRoom, its two menus, the chosen map, wave, load-out, life and stock) and its
/// windows: map select, power-up shop and load-out, upgrade cards, cart skins, Gnomepedia. The windows sit
/// beside the hub, not under its CanvasGroup, which the hub closes to the pointer while a window is open.
/// </summary>
public static class WarRoomScene
{
    public static void Build()
    {
        SharedUI.CameraAndEvents("music_war_room");
        global::Build.Make<AudioSource>("MusicManager").gameObject.AddComponent<MusicManager>();
        GameObject root = global::Build.Go("WarRoom");
        WarRoom room = root.AddComponent<WarRoom>();
        Tutorials.Attach(root, Tutorial.TutorialGroup.GROUP_WARROOM_INTERMISSION);
        GameObject hub = global::Build.Go("Hub", root);
        room.myCanvas = hub.AddComponent<CanvasGroup>();

        Image[] backgrounds = { Img("BackgroundMain", hub), Img("BackgroundCustomize", hub, false), Img("BackgroundMarket", hub, false) };
        global::Build.Set(room, "background", backgrounds);
        Image screen = Img("BackgroundScreen", hub);
        screen.color = new Color(1f, 1f, 1f, 0f);
        global::Build.Set(room, "backgroundScreen", screen);
        Currencies(hub);
        Player(hub, room);
        SharedUI.Btn("Settings", hub, "ID_SETTINGS", room.OnClick_Settings);

        GameObject main = Menu("MainMenu", hub, room, "mainMenuList", "mainMenu",
            "Maps:ID_MAPS", "Market:ID_MARKET", "Customization:ID_CUSTOMIZE", "Gnomepedia:ID_GNOMEPEDIA", "Play:ID_PLAY");
        Menu("CustomizeMenu", hub, room, "customizeMenuList", "customizeMenu",
            "Carts:ID_CARTS", "PowerUp:ID_POWERUPS", "Upgrades:ID_UPGRADES", "Back:Back");
        room.buttonMapSelect = main.transform.Find("Maps").GetComponent<UIListItem>();
        global::Build.Set(room, "buttonPlay", main.transform.Find("Play").GetComponent<UIListItem>());
        room.textPlay = main.transform.Find("Play/Text").GetComponent<LocalizedText>();
        GameObject.Find("EventSystem").GetComponent<EventSystem>().firstSelectedGameObject = room.buttonMapSelect.gameObject;

        GameObject windows = global::Build.Go("Windows", root);
        room.windowMapSelect = MapSelect(windows);
        room.windowPowerUpMenu = PowerUps(windows);
        room.windowUpgradeMenu = Upgrades(windows);
        room.windowCartSkinMenu = CartSkins(windows);
        room.windowGnomepedia = Gnomepedia(windows);
    }

    static GameObject R(string name, GameObject parent, bool active = true)
    {
        GameObject go = global::Build.Go(name, parent, active);
        go.AddComponent<RectTransform>();
        return go;
    }

    static Image Img(string name, GameObject parent, bool active = true)
    {
        return global::Build.Make<Image>(name, parent, active);
    }

    /// <summary>A value Text after a label from the string table (or plain text).</summary>
    static Text Field(string name, GameObject parent, string label)
    {
        if (label.StartsWith("ID_")) SharedUI.Loc(name + "Label", parent, label);
        else global::Build.Label(name + "Label", parent, label);
        return global::Build.Label(name, parent);
    }

    static Button Btn(string name, GameObject parent, string label, UnityAction onClick, bool active = true)
    {
        return SharedUI.Btn(name, parent, label, onClick, active);
    }

    /// <summary>A window (UIPanelAnimator, off when hidden) with a header, holding T.</summary>
    static T Window<T>(string name, GameObject parent, string header) where T : Component
    {
        UIPanelAnimator panel = SharedUI.Window(name, parent);
        panel.gameObject.AddComponent<RectTransform>();
        SharedUI.Loc("Header", panel.gameObject, header);
        return panel.gameObject.AddComponent<T>();
    }

    static void Currencies(GameObject hub)
    {
        GameObject bar = global::Build.Go("Currencies", hub);
        string[] labels = { "Gold", "Gems", "Repair kits", "Supply crates", "ID_MAP_BADGE" };
        for (int i = 0; i < labels.Length; i++)
        {
            CurrencyText c = Field(((Cur)i).ToString(), bar, labels[i]).gameObject.AddComponent<CurrencyText>();
            c.text = c.GetComponent<Text>();
            c.currencyType = (Cur)i;
        }
    }

    /// <summary>The chosen map, wave and load-out, and the cart's life and the barn's stock with repair and restock.</summary>
    static void Player(GameObject hub, WarRoom room)
    {
        GameObject map = global::Build.Go("ActiveMap", hub);
        room.mapThumbnail = Img("MapThumbnail", map);
        room.mapName = global::Build.Label("MapName", map);
        room.currentWave = Field("Wave", map, "ID_WAVES");
        room.powerUpIcon = new Image[2];
        room.powerUpCharge = new Text[2];
        for (int i = 0; i < 2; i++)
        {
            room.powerUpIcon[i] = Img(i == 0 ? "PowerUpOffensive" : "PowerUpDefensive", map, false);
            room.powerUpCharge[i] = global::Build.Label("Charges", room.powerUpIcon[i].gameObject);
        }
        GameObject infinity = global::Build.Go("InfinityMode", map, false);
        global::Build.Set(room, "infinityModePanel", infinity);
        global::Build.Set(room, "difficultyModifier", Field("DifficultyModifier", infinity, "ID_DIFFICULTY"));

        PlayerInfo info = room.playerInfo = global::Build.Make<PlayerInfo>("PlayerInfo", hub);
        info.textLife = Field("Life", info.gameObject, "Armor");
        info.lifeBar = Img("LifeBar", info.gameObject);
        info.textStocks = Field("Stock", info.gameObject, "Stock");
        info.stocksBar = Img("StockBar", info.gameObject);
        Btn("Repair", info.gameObject, "Repair", info.OnClick_Repair);
        Btn("Restock", info.gameObject, "Restock", info.OnClick_Restock);
    }

    /// <summary>A hub menu: a GenericList (confirmed by Submit) of items "Name:ID_LABEL", shown and hidden by a panel animator.</summary>
    static GameObject Menu(string name, GameObject hub, WarRoom room, string listField, string panelField, params string[] items)
    {
        UIPanelAnimator panel = SharedUI.Window(name, hub);
        GameObject go = panel.gameObject;
        go.SetActive(true);
        go.AddComponent<RectTransform>();
        GenericList list = go.AddComponent<GenericList>();
        List(list, go, null, true);
        foreach (string item in items)
        {
            string[] p = item.Split(':');
            Item<UIListItem>(p[0], go, p[1]);
        }
        global::Build.Set(panel, "firstSelectedObject", go.transform.GetChild(0).gameObject);
        global::Build.Set(room, listField, list);
        global::Build.Set(room, panelField, panel);
        return go;
    }

    static void List(UIList list, GameObject container, ScrollRect scroll, bool confirmable)
    {
        global::Build.Set(list, "myCanvas", list.GetComponent<CanvasGroup>());
        global::Build.Set(list, "listContainer", container);
        global::Build.Set(list, "scrollRect", scroll);
        global::Build.Set(list, "confirmable", confirmable);
    }

    /// <summary>A list item with its highlight, a label (a string-table id, or plain text) and an icon.</summary>
    static T Item<T>(string name, GameObject parent, string label) where T : UIListItem
    {
        GameObject go = R(name, parent);
        T item = go.AddComponent<T>();
        global::Build.Set(item, "highlightImage", Img("Highlight", go, false).gameObject);
        Text text = label != null && label.StartsWith("ID_") ? SharedUI.Loc("Text", go, label).textBox : global::Build.Label("Text", go, label ?? "");
        global::Build.Set(item, "text", text);
        global::Build.Set(item, "icon", Img("Icon", go));
        return item;
    }

    static ScrollRect Scroll(string name, GameObject parent, string content, float contentWidth, float contentHeight, out GameObject inner)
    {
        GameObject view = R(name, parent);
        ((RectTransform)view.transform).sizeDelta = new Vector2(600, 400);
        ScrollRect scroll = view.AddComponent<ScrollRect>();
        scroll.viewport = (RectTransform)view.transform;
        inner = R(content, scroll.gameObject);
        scroll.content = (RectTransform)inner.transform;
        scroll.content.sizeDelta = new Vector2(contentWidth, contentHeight);
        return scroll;
    }

    static AnimatorController Triggers(string entry, params string[] triggers)
    {
        AnimatorController c = new AnimatorController(entry).State(entry);
        foreach (string t in triggers) c.On(t, t.ToLower());
        return c;
    }

    static MapSelectControls MapSelect(GameObject parent)
    {
        MapSelectControls map = Window<MapSelectControls>("MapSelect", parent, "ID_SELECT_MAP");
        GameObject w = map.gameObject;
        Tutorials.Attach(w, Tutorial.TutorialGroup.GROUP_MAP_SELECT);
        GameObject content = R("MapStrip", w);
        global::Build.Set(map, "contentContainer", (RectTransform)content.transform);
        map.mapThumbnailList = new List<MapThumbnail>();
        for (int i = 0; i < (int)MapTable.MAP_ID.COUNT; i++)
        {
            GameObject t = R(((MapTable.MAP_ID)i).ToString(), content);
            t.transform.localPosition = new Vector3(330 * i, 100);
            Button button = t.AddComponent<Button>();
            MapThumbnail thumb = t.AddComponent<MapThumbnail>();
            thumb.mapId = (MapTable.MAP_ID)i;
            thumb.value = i;
            thumb.header = Img("Header", t);
            thumb.mapThumbnail = Img("Thumbnail", t);
            thumb.overlay = Img("Locked", t).gameObject;
            thumb.coinCost = Field("Coins", thumb.overlay, "Gold");
            thumb.gemCost = Field("Gems", thumb.overlay, "Gems");
            thumb.mapBadgeCost = Field("Badges", thumb.overlay, "ID_MAP_BADGE");
            thumb.myAnim = global::Build.Anim(t, Triggers("idle", "Confirm"));
            thumb.overlayAnim = global::Build.Anim(thumb.overlay, Triggers("locked", "UNLOCK"));
            button.onClick.AddListener(thumb.OnClick_Thumbnail);
            map.mapThumbnailList.Add(thumb);
        }
        global::Build.Set(map, "mapName", global::Build.Label("MapName", w));
        map.description = SharedUI.Loc("Description", w, "ID_BLANK");
        map.difficultyIcons = new List<Image>();
        SharedUI.Loc("DifficultyLabel", w, "ID_DIFFICULTY");
        for (int i = 1; i <= 3; i++)
        {
            map.difficultyIcons.Add(Img("Difficulty" + i, w));
            global::Build.Label("Star", map.difficultyIcons[i - 1].gameObject, "*");
        }
        map.crown = Img("Crown", w, false);
        map.bestScore = Field("BestScore", w, "ID_BEST_SCORE");
        map.bestWave = Field("BestWave", w, "ID_BEST_WAVE");
        map.maxWaves = Field("MaxWaves", w, "ID_WAVES");
        global::Build.Set(map, "offensiveSpawnChance", Field("OffensiveSpawn", w, "ID_OFFENSIVE"));
        global::Build.Set(map, "offensiveSpawnChanceModifier", global::Build.Label("OffensiveSpawnModifier", w));
        global::Build.Set(map, "defensiveSpawnChance", Field("DefensiveSpawn", w, "ID_DEFENSIVE"));
        global::Build.Set(map, "defensiveSpawnChanceModifier", global::Build.Label("DefensiveSpawnModifier", w));
        Btn("PreviousMap", w, "<", map.OnClick_PrevMap).transform.localPosition = new Vector3(-200, -200);
        Btn("NextMap", w, ">", map.OnClick_NextMap).transform.localPosition = new Vector3(200, -200);
        Button confirm = Btn("ConfirmMap", w, "ID_CONFIRM", map.OnClick_ConfirmMap);
        confirm.transform.localPosition = new Vector3(0, -200);
        global::Build.Set(w.GetComponent<UIPanelAnimator>(), "firstSelectedObject", confirm.gameObject);
        global::Build.Set(map, "selectButtonTextPC", confirm.GetComponentInChildren<LocalizedText>(true));
        global::Build.Set(map, "selectButtonTextGamepad", SharedUI.Loc("ConfirmHint", w, "ID_CONFIRM"));
        Btn("CloseMaps", w, "ID_CLOSE", map.OnClick_Close).transform.localPosition = new Vector3(400, 300);
        w.AddComponent<CanvasGroup>();
        return map;
    }

    static PowerUpMenu PowerUps(GameObject parent)
    {
        PowerUpMenu menu = Window<PowerUpMenu>("PowerUpMenu", parent, "ID_POWERUPS");
        GameObject w = menu.gameObject;
        Tutorials.Attach(w, Tutorial.TutorialGroup.GROUP_POWERUP_MENU);
        UITabbedMenu tabs = Tabs(w, "ID_OFFENSIVE", "ID_DEFENSIVE");
        global::Build.Set(menu, "tabbedMenu", tabs);
        global::Build.Set(menu, "tabOffensive", tabs.transform.GetChild(0));
        global::Build.Set(menu, "tabDefensive", tabs.transform.GetChild(1));

        GameObject items;
        ScrollRect scroll = Scroll("PowerUpScroll", w, "PowerUpItems", 300, 1000, out items);
        PowerUpList list = global::Build.Make<PowerUpList>("PowerUpList", w);
        List(list, items, scroll, false);
        global::Build.Set(list, "powerUpMenu", menu);
        global::Build.Set(list, "count", global::Build.Label("Count", list.gameObject));
        global::Build.Set(list, "type", SharedUI.Loc("Type", list.gameObject, "ID_OFFENSIVE"));
        for (int i = 0; i < 10; i++) Item<PowerUpListItem>("PowerUp" + i, items, null);
        global::Build.Set(menu, "list", list);

        PowerUpDetails details = global::Build.Make<PowerUpDetails>("Details", w);
        GameObject d = details.gameObject;
        global::Build.Set(details, "powerUpName", global::Build.Label("Name", d));
        global::Build.Set(details, "description", global::Build.Label("Description", d));
        global::Build.Set(details, "icon", Img("Icon", d));
        global::Build.Set(details, "lockedIcon", Img("Locked", d));
        global::Build.Set(details, "costText", Field("Cost", d, "Gold"));
        global::Build.Set(details, "chargesText", Field("Charges", d, "Charges"));
        global::Build.Set(details, "cooldownText", Field("Cooldown", d, "Cooldown"));
        global::Build.Set(details, "assignButton", Btn("AssignPowerUp", d, "ID_ASSIGN", menu.AssignPowerUpLoadout).transform);
        global::Build.Set(details, "unlockButton", Btn("UnlockPowerUp", d, "ID_UNLOCK", menu.UnlockPowerUp).transform);
        global::Build.Set(menu, "details", details);

        PowerUpLoadOutMenu loadout = global::Build.Make<PowerUpLoadOutMenu>("LoadOut", w);
        loadout.gameObject.AddComponent<Image>();
        SharedUI.Loc("Header", loadout.gameObject, "ID_LOAD_OUT");
        Image[] icons = new Image[3], slots = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            int slot = i;
            Button b = Btn("LoadOutSlot" + i, loadout.gameObject, null, () => loadout.SetActiveSlot(slot));
            slots[i] = b.GetComponent<Image>();
            icons[i] = Img("Icon", b.gameObject);
        }
        global::Build.Set(loadout, "icons", icons);
        global::Build.Set(loadout, "slots", slots);
        global::Build.Set(loadout, "highlight", Img("Highlight", loadout.gameObject));
        global::Build.Set(menu, "loadout", loadout);
        Tutorials.Notifier(Btn("ClosePowerUps", w, "ID_CLOSE", menu.Hide).gameObject, "ID_POWERUP_MENU_10");
        return menu;
    }

    /// <summary>A tabbed menu: one UITab (clicked by its button) per label, in index order.</summary>
    static UITabbedMenu Tabs(GameObject parent, params string[] labels)
    {
        UITabbedMenu menu = global::Build.Make<UITabbedMenu>("Tabs", parent);
        UITab[] tabs = new UITab[labels.Length];
        for (int i = 0; i < labels.Length; i++)
        {
            Button b = Btn("Tab" + labels[i].Substring(3), menu.gameObject, labels[i], null);
            UITab tab = tabs[i] = b.gameObject.AddComponent<UITab>();
            global::Build.Set(tab, "tabImage", b.GetComponent<Image>());
            tab.Index = i;
            b.onClick.AddListener(tab.OnClicked);
        }
        global::Build.Set(menu, "tab", tabs);
        return menu;
    }

    static UpgradesMenu Upgrades(GameObject parent)
    {
        UpgradesMenu menu = Window<UpgradesMenu>("UpgradesMenu", parent, "ID_UPGRADES");
        GameObject w = menu.gameObject;
        Tutorials.Attach(w, Tutorial.TutorialGroup.GROUP_UPGRADES);
        List<Image> active = new List<Image>();
        for (int i = 0; i < 5; i++)
        {
            int slot = i;
            Button b = Btn("UpgradeSlot" + i, w, null, () => menu.OnClick_UpgradeSlot(slot));
            active.Add(Img("Card", b.gameObject, false));
        }
        global::Build.Set(menu, "activeUpgradesList", active);
        global::Build.Set(menu, "cursor", Img("Cursor", w).transform);
        global::Build.Set(menu, "panel", w.GetComponent<UIPanelAnimator>());
        GameObject options = global::Build.Go("Options", w, false);
        Btn("ChangeCard", options, "ID_CHANGE", menu.OnClick_ChangeUpgrade);
        Btn("RemoveCard", options, "ID_REMOVE", menu.OnClick_RemoveUpgrade);
        global::Build.Set(menu, "optionsPanel", options);
        Btn("CloseUpgrades", w, "ID_CLOSE", menu.Hide);

        UpgradeCardsDeck deck = Window<UpgradeCardsDeck>("Deck", w, "ID_UPGRADES");
        GameObject k = deck.gameObject;
        global::Build.Set(deck, "panel", k.GetComponent<UIPanelAnimator>());
        string[] faces = System.Enum.GetNames(typeof(UpgradeCardData.CARD_FACE));
        for (int i = 0; i < faces.Length; i++) faces[i] = "ID_" + faces[i];
        global::Build.Set(deck, "tabbedMenu", Tabs(k, faces));
        global::Build.Set(deck, "textPage", global::Build.Label("Page", k));
        global::Build.Set(deck, "buttonPrevious", Btn("PreviousPage", k, "<", () => deck.PreviousPage(true)));
        global::Build.Set(deck, "buttonNext", Btn("NextPage", k, ">", () => deck.NextPage(true)));
        List<UpgradeCard> cards = new List<UpgradeCard>();
        for (int i = 0; i < 4; i++)
        {
            int slot = i;
            Button b = Btn("CardSlot" + i, k, null, () => deck.OnClick_CardSlot(slot));
            UpgradeCard card = b.gameObject.AddComponent<UpgradeCard>();
            global::Build.Set(card, "cardImage", Img("Card", b.gameObject, false));
            global::Build.Set(card, "lockIcon", Img("Lock", b.gameObject, false));
            cards.Add(card);
        }
        global::Build.Set(deck, "cardSlots", cards);
        global::Build.Set(deck, "cursor", Img("Cursor", k).transform);
        GameObject locked = global::Build.Go("PanelLocked", k, false);
        Btn("CardUnlockDetails", locked, "ID_UNLOCK", deck.OnClick_CardDetails);
        GameObject select = global::Build.Go("PanelSelect", k, false);
        Btn("AssignCard", select, "ID_ASSIGN", deck.OnClick_Assign);
        Btn("CardDetails", select, "ID_DETAILS", deck.OnClick_CardDetails);
        global::Build.Set(deck, "panelLocked", locked.transform);
        global::Build.Set(deck, "panelSelect", select.transform);
        Btn("CloseDeck", k, "ID_CLOSE", deck.Hide);

        UpgradeCardDetails details = Window<UpgradeCardDetails>("CardInfo", k, "ID_DETAILS");
        GameObject d = details.gameObject;
        Image image = Img("Card", d);
        global::Build.Set(details, "cardImage", image);
        global::Build.Set(details, "animator", global::Build.Anim(image.gameObject, Triggers("locked", "UNLOCK")));
        global::Build.Set(details, "coinCost", Field("Coins", d, "Gold"));
        global::Build.Set(details, "repairKitCost", Field("RepairKits", d, "Repair kits"));
        global::Build.Set(details, "supplyKitCost", Field("SupplyCrates", d, "Supply crates"));
        global::Build.Set(details, "unlockButton", Btn("UnlockCard", d, "ID_UNLOCK", details.OnClick_Unlock).gameObject);
        global::Build.Set(details, "equipButton", Btn("EquipCard", d, "ID_ASSIGN", details.OnClick_Assign).gameObject);
        global::Build.Set(details, "particleEffects", global::Build.Go("Particles", d, false));
        Btn("CloseCardInfo", d, "ID_CLOSE", details.Hide);
        global::Build.Set(deck, "cardDetails", details);
        global::Build.Set(menu, "upgradeCardsDeck", deck);
        return menu;
    }

    static CartSkinMenu CartSkins(GameObject parent)
    {
        CartSkinMenu menu = Window<CartSkinMenu>("CartSkinMenu", parent, "ID_CARTS");
        GameObject w = menu.gameObject;
        GameObject items;
        ScrollRect scroll = Scroll("CartScroll", w, "CartItems", 1000, 300, out items);
        List(menu, items, scroll, true);
        global::Build.Set(menu, "panel", w.GetComponent<UIPanelAnimator>());
        if (cartSkinItem == null) cartSkinItem = CartSkinItem();
        global::Build.Set(menu, "cartSkinListPrefab", cartSkinItem);
        Btn("CloseCarts", w, "ID_CLOSE", menu.Hide);
        return menu;
    }

    static GameObject cartSkinItem;

    /// <summary>The cart-skin list item prefab: name, prices, and one of unlock / equip / equipped.</summary>
    static GameObject CartSkinItem()
    {
        CartSkinListItem item = Item<CartSkinListItem>("CartSkin", null, null);
        GameObject go = item.gameObject;
        global::Build.Set(item, "cartName", go.transform.Find("Text").GetComponent<Text>());
        global::Build.Set(item, "coinCost", Field("Coins", global::Build.Go("CoinPrice", go), "Gold"));
        global::Build.Set(item, "gemCost", Field("Gems", global::Build.Go("GemPrice", go), "Gems"));
        global::Build.Set(item, "iconAnchor", (RectTransform)R("IconAnchor", go).transform);
        global::Build.Set(item, "unlockEffectAnchor", (RectTransform)R("EffectAnchor", go).transform);
        global::Build.Set(item, "unlockEffectPrefab", Engine.MakePrefab(global::Build.Go("UnlockEffect")));
        global::Build.Set(item, "panelUnlock", Btn("UnlockSkin", go, "ID_UNLOCK", item.OnClick_Unlock).gameObject);
        global::Build.Set(item, "panelEquip", Btn("EquipSkin", go, "ID_ASSIGN", item.OnClick_Equip).gameObject);
        global::Build.Set(item, "panelEquipped", global::Build.Label("Equipped", go, "Equipped").gameObject);
        return Engine.MakePrefab(go);
    }

    static GnomepediaControls Gnomepedia(GameObject parent)
    {
        GnomepediaControls g = Window<GnomepediaControls>("GnomepediaWindow", parent, "ID_GNOMEPEDIA");
        GameObject w = g.gameObject;
        GameObject content;
        g.scrollRect = Scroll("EnemyScroll", w, "Enemies", 660, 800, out content);
        content.SetActive(false);
        g.contentContainer = (RectTransform)content.transform;
        g.infoName = Field("EnemyName", w, "ID_NAME");
        g.infoScore = Field("EnemyScore", w, "ID_SCORE");
        g.infoSpeed = Field("EnemySpeed", w, "ID_SPEED");
        g.infoDescription = global::Build.Label("EnemyDescription", w);
        string[] traits = { "STEALS", "AGGRESSIVE", "BUILDER", "SHIELDED", "ARMOURED" };
        g.infoSpecialsIcons = new GameObject[traits.Length];
        for (int i = 0; i < traits.Length; i++)
        {
            g.infoSpecialsIcons[i] = Img("Trait" + traits[i], w, false).gameObject;
            SharedUI.Loc("Text", g.infoSpecialsIcons[i], "ID_ENEMY_SPECIAL_" + traits[i]);
        }
        for (int i = 0; i < (int)GlobalData.Gnomepedia.EnemyType.COUNT; i++)
        {
            GlobalData.Gnomepedia.EnemyType type = (GlobalData.Gnomepedia.EnemyType)i;
            GameObject t = R("Enemy" + type, content);
            t.transform.localPosition = new Vector3(110 * (i % 6), -200 * (i / 6));
            GnomepediaThumbnail thumb = t.AddComponent<GnomepediaThumbnail>();
            global::Build.Anim(t, Triggers("idle", "IDLE", "HIGHLIGHT"));
            thumb.data = DataAssets.Enemy(type);
            thumb.index = i;
            thumb.mainContainer = g;
            thumb.defaultSelected = i == 0;
            thumb.icon = Img("Icon", t);
            thumb.textName = global::Build.Label("Name", t);
            global::Build.Set(thumb, "lockedIcon", Img("Locked", t).gameObject);
        }
        Btn("CloseGnomepedia", w, "ID_CLOSE", g.OnClick_Close).transform.localPosition = new Vector3(800, 400);
        return g;
    }
}
