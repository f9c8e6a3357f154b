/*
 * Builds the war room's whole object tree in code and wires its parts into the WarRoom component
 * and the window controllers. Build is the entry point. After camera, events and music, it makes
 * the root and fills the hub: backgrounds, currency bar, player panel, settings button and the two
 * menus. It then looks up menu items by their child names and builds the five windows under a
 * Windows object beside the hub, storing each returned controller on the room. Every helper
 * returns the component it adds, so the caller can hand it on to a field. The cart-skin item
 * prefab is made once and kept in a static field for later builds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SharedUI;
using B = Build;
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
        // Runs before anything else in the scene. The EventSystem lookup at the end of the hub
        // setup needs an object named EventSystem to exist by then, or GetComponent is called on
        // the null that GameObject.Find returns.
        CameraAndEvents("music_war_room");
        B.Make<AudioSource>("MusicManager").gameObject.AddComponent<MusicManager>();
        GameObject root = B.Go("WarRoom");
        WarRoom room = root.AddComponent<WarRoom>();
        Tutorials.Attach(root, Tutorial.TutorialGroup.GROUP_WARROOM_INTERMISSION);
        GameObject hub = B.Go("Hub", root);
        room.myCanvas = hub.AddComponent<CanvasGroup>();

        // The room receives one array, so order matters: main at index 0, customize at 1, market
        // at 2. Only the main one is made without the false flag.
        Image[] backgrounds = { Img("BackgroundMain", hub), Img("BackgroundCustomize", hub, false), Img("BackgroundMarket", hub, false) };
        B.Set(room, "background", backgrounds);
        Image screen = Img("BackgroundScreen", hub);
        // White with alpha 0, so the overlay starts fully transparent and shows nothing until its
        // alpha is raised.
        screen.color = new Color(1f, 1f, 1f, 0f);
        B.Set(room, "backgroundScreen", screen);
        Currencies(hub);
        Player(hub, room);
        Btn("Settings", hub, "ID_SETTINGS", room.OnClick_Settings);

        // Each item string is "ChildName:Label". The child names given here are the ones Find
        // looks up just below. The main menu's object is kept for those lookups, while the
        // customize menu's return value is not needed.
        GameObject main = Menu("MainMenu", hub, room, "mainMenuList", "mainMenu",
            "Maps:ID_MAPS", "Market:ID_MARKET", "Customization:ID_CUSTOMIZE", "Gnomepedia:ID_GNOMEPEDIA", "Play:ID_PLAY");
        Menu("CustomizeMenu", hub, room, "customizeMenuList", "customizeMenu",
            "Carts:ID_CARTS", "PowerUp:ID_POWERUPS", "Upgrades:ID_UPGRADES", "Back:Back");
        // Transform.Find returns null for a missing child, so renaming "Maps" or "Play" in the
        // item strings above makes these lines throw a NullReferenceException.
        room.buttonMapSelect = main.transform.Find("Maps").GetComponent<UIListItem>();
        B.Set(room, "buttonPlay", main.transform.Find("Play").GetComponent<UIListItem>());
        // The path "Play/Text" relies on Item naming the label child "Text".
        room.textPlay = main.transform.Find("Play/Text").GetComponent<LocalizedText>();
        // Gamepad and keyboard navigation starts on the Maps button, so the customize menu's items
        // are never the first selected.
        GameObject.Find("EventSystem").GetComponent<EventSystem>().firstSelectedGameObject = room.buttonMapSelect.gameObject;

        // The windows hang under the root next to the hub, not inside it, so the hub's CanvasGroup
        // does not reach them.
        GameObject windows = B.Go("Windows", root);
        room.windowMapSelect = MapSelect(windows);
        room.windowPowerUpMenu = PowerUps(windows);
        room.windowUpgradeMenu = Upgrades(windows);
        room.windowCartSkinMenu = CartSkins(windows);
        room.windowGnomepedia = Gnomepedia(windows);
    }

    /// <summary>A value Text after a label from the string table (or plain text).</summary>
    static Text Field(string name, GameObject parent, string label)
    {
        // Makes two objects. For example, Field("Wave", map, "ID_WAVES") makes "WaveLabel",
        // showing ID_WAVES, and "Wave", the empty value Text that is returned.
        Caption(name + "Label", parent, label);
        return B.Label(name, parent);
    }

    /// <summary>A window (UIPanelAnimator, off when hidden) with a header, holding T.</summary>
    static T Window<T>(string name, GameObject parent, string header) where T : Component
    {
        // Qualified with SharedUI because inside this class the bare name Window resolves to this
        // generic method, which hides the statically imported one.
        UIPanelAnimator panel = SharedUI.Window(name, parent);
        panel.gameObject.AddComponent<RectTransform>();
        Loc("Header", panel.gameObject, header);
        // The controller sits on the same object as the UIPanelAnimator, which is why callers
        // later fetch the animator with GetComponent on the controller's object.
        return panel.gameObject.AddComponent<T>();
    }

    static void Currencies(GameObject hub)
    {
        GameObject bar = B.Go("Currencies", hub);
        // Index i serves both as the Cur value and the label. Entries 0 to 3 are plain text, and
        // entry 4 is a string-table id. Reordering either this array or the enum pairs a currency
        // with the wrong label.
        string[] labels = { "Gold", "Gems", "Repair kits", "Supply crates", "ID_MAP_BADGE" };
        for (int i = 0; i < labels.Length; i++)
        {
            // The object is named after the enum value; a cast to an undefined value would name it
            // by its number instead.
            CurrencyText c = Field(((Cur)i).ToString(), bar, labels[i]).gameObject.AddComponent<CurrencyText>();
            // Points the CurrencyText at the value Text that Field returned, which lives on the
            // same object.
            c.text = c.GetComponent<Text>();
            c.currencyType = (Cur)i;
        }
    }

    /// <summary>The chosen map, wave and load-out, and the cart's life and the barn's stock with repair and restock.</summary>
    static void Player(GameObject hub, WarRoom room)
    {
        GameObject map = B.Go("ActiveMap", hub);
        room.mapThumbnail = Img("MapThumbnail", map);
        room.mapName = B.Label("MapName", map);
        room.currentWave = Field("Wave", map, "ID_WAVES");
        // Both arrays have two entries: index 0 is the offensive slot and index 1 the defensive
        // one, matching the icon names chosen in the loop.
        room.powerUpIcon = new Image[2];
        room.powerUpCharge = new Text[2];
        for (int i = 0; i < 2; i++)
        {
            room.powerUpIcon[i] = Img(i == 0 ? "PowerUpOffensive" : "PowerUpDefensive", map, false);
            // Each charges label is a child of its icon, so its path is "PowerUpOffensive/Charges"
            // or "PowerUpDefensive/Charges".
            room.powerUpCharge[i] = B.Label("Charges", room.powerUpIcon[i].gameObject);
        }
        // Made with the false flag, unlike the rest of the map panel. The difficulty modifier
        // lives inside it, so both share its visibility.
        GameObject infinity = B.Go("InfinityMode", map, false);
        B.Set(room, "infinityModePanel", infinity);
        B.Set(room, "difficultyModifier", Field("DifficultyModifier", infinity, "ID_DIFFICULTY"));

        // Assigns the room's playerInfo and the local in one step, so the fields below fill the
        // object the room holds.
        PlayerInfo info = room.playerInfo = B.Make<PlayerInfo>("PlayerInfo", hub);
        info.textLife = Field("Life", info.gameObject, "Armor");
        info.lifeBar = Img("LifeBar", info.gameObject);
        info.textStocks = Field("Stock", info.gameObject, "Stock");
        info.stocksBar = Img("StockBar", info.gameObject);
        // Repair and Restock call straight into PlayerInfo, not into WarRoom.
        Btn("Repair", info.gameObject, "Repair", info.OnClick_Repair);
        Btn("Restock", info.gameObject, "Restock", info.OnClick_Restock);
    }

    /// <summary>A hub menu: a GenericList (confirmed by Submit) of items "Name:ID_LABEL", shown and hidden by a panel animator.</summary>
    static GameObject Menu(string name, GameObject hub, WarRoom room, string listField, string panelField, params string[] items)
    {
        // Qualified for the same reason as in Window<T>: the local Menu and Window names would
        // otherwise shadow SharedUI's.
        UIPanelAnimator panel = SharedUI.Window(name, hub);
        GameObject go = panel.gameObject;
        // Menus are switched on here, whereas the windows built through Window<T> keep the state
        // SharedUI.Window leaves them in.
        go.SetActive(true);
        go.AddComponent<RectTransform>();
        GenericList list = go.AddComponent<GenericList>();
        // The menu's own object is the list container. It has no scroll rect and is confirmable,
        // so Submit confirms the highlighted item.
        List(list, go, null, true);
        foreach (string item in items)
        {
            // Everything before the first colon is the child name, and the next part is the label;
            // "Back:Back" gives a plain-text label. A string with no colon throws an
            // IndexOutOfRangeException at p[1], and parts after a second colon are ignored.
            string[] p = item.Split(':');
            Item<UIListItem>(p[0], go, p[1]);
        }
        // Child 0 is the first item only if nothing was parented to the menu object before the
        // items loop.
        B.Set(panel, "firstSelectedObject", go.transform.GetChild(0).gameObject);
        // The two field names come from the caller, so one helper can fill either pair:
        // mainMenuList/mainMenu or customizeMenuList/customizeMenu.
        B.Set(room, listField, list);
        B.Set(room, panelField, panel);
        return go;
    }

    static void List(UIList list, GameObject container, ScrollRect scroll, bool confirmable)
    {
        // Takes whatever CanvasGroup the list's object already has. This helper adds none, and
        // Unity's GetComponent gives null when there is none.
        B.Set(list, "myCanvas", list.GetComponent<CanvasGroup>());
        B.Set(list, "listContainer", container);
        B.Set(list, "scrollRect", scroll);
        B.Set(list, "confirmable", confirmable);
    }

    /// <summary>A list item with its highlight, a label (a string-table id, or plain text) and an icon.</summary>
    static T Item<T>(string name, GameObject parent, string label) where T : UIListItem
    {
        // A null parent, as CartSkinItem passes, leaves the item at the scene root. A null label,
        // as the power-up list passes, is handed on to Caption as is.
        GameObject go = Rect(name, parent).gameObject;
        T item = go.AddComponent<T>();
        // The highlight starts hidden (false flag), while the icon is made with the default.
        B.Set(item, "highlightImage", Img("Highlight", go, false).gameObject);
        B.Set(item, "text", Caption("Text", go, label));
        B.Set(item, "icon", Img("Icon", go));
        return item;
    }

    static ScrollRect Scroll(string name, GameObject parent, string content, float contentWidth, float contentHeight, out GameObject inner)
    {
        RectTransform view = Rect(name, parent);
        // The viewport is always 600 by 400, whatever the content. Power-ups (300 by 1000)
        // therefore overflow it vertically, and cart skins (1000 by 300) horizontally.
        view.sizeDelta = new Vector2(600, 400);
        ScrollRect scroll = view.gameObject.AddComponent<ScrollRect>();
        // The scroll rect's own RectTransform is its viewport. The content is its only child,
        // handed back through inner so items can be parented to it.
        scroll.viewport = view;
        scroll.content = Rect(content, view.gameObject);
        scroll.content.sizeDelta = new Vector2(contentWidth, contentHeight);
        inner = scroll.content.gameObject;
        return scroll;
    }

    static AnimatorController Triggers(string entry, params string[] triggers)
    {
        // One state named after entry. Each trigger name is passed to On with its lower-cased
        // copy, so Triggers("locked", "UNLOCK") pairs UNLOCK with unlock.
        AnimatorController c = new AnimatorController(entry).State(entry);
        foreach (string t in triggers) c.On(t, t.ToLower());
        return c;
    }

    static MapSelectControls MapSelect(GameObject parent)
    {
        MapSelectControls map = Window<MapSelectControls>("MapSelect", parent, "ID_SELECT_MAP");
        GameObject w = map.gameObject;
        Tutorials.Attach(w, Tutorial.TutorialGroup.GROUP_MAP_SELECT);
        RectTransform content = Rect("MapStrip", w);
        B.Set(map, "contentContainer", content);
        map.mapThumbnailList = new List<MapThumbnail>();
        // One thumbnail per MAP_ID value below COUNT, named after the value. Its value field is
        // the same index as its mapId.
        for (int i = 0; i < (int)MapTable.MAP_ID.COUNT; i++)
        {
            GameObject t = Rect(((MapTable.MAP_ID)i).ToString(), content.gameObject).gameObject;
            // Laid out in one row 330 units apart at height 100: map 0 at x 0, map 2 at x 660.
            t.transform.localPosition = new Vector3(330 * i, 100);
            Button button = t.AddComponent<Button>();
            MapThumbnail thumb = t.AddComponent<MapThumbnail>();
            thumb.mapId = (MapTable.MAP_ID)i;
            thumb.value = i;
            thumb.header = Img("Header", t);
            thumb.mapThumbnail = Img("Thumbnail", t);
            // The cost fields are children of the Locked overlay, so hiding the overlay hides the
            // prices with it.
            thumb.overlay = Img("Locked", t).gameObject;
            thumb.coinCost = Field("Coins", thumb.overlay, "Gold");
            thumb.gemCost = Field("Gems", thumb.overlay, "Gems");
            thumb.mapBadgeCost = Field("Badges", thumb.overlay, "ID_MAP_BADGE");
            thumb.myAnim = B.Anim(t, Triggers("idle", "Confirm"));
            thumb.overlayAnim = B.Anim(thumb.overlay, Triggers("locked", "UNLOCK"));
            button.onClick.AddListener(thumb.OnClick_Thumbnail);
            map.mapThumbnailList.Add(thumb);
        }
        B.Set(map, "mapName", B.Label("MapName", w));
        map.description = Loc("Description", w, "ID_BLANK");
        map.difficultyIcons = new List<Image>();
        Loc("DifficultyLabel", w, "ID_DIFFICULTY");
        // Counts 1 to 3 to name Difficulty1 to Difficulty3, so the list index is i - 1. Each icon
        // gets a "*" star label.
        for (int i = 1; i <= 3; i++)
        {
            map.difficultyIcons.Add(Img("Difficulty" + i, w));
            B.Label("Star", map.difficultyIcons[i - 1].gameObject, "*");
        }
        map.crown = Img("Crown", w, false);
        map.bestScore = Field("BestScore", w, "ID_BEST_SCORE");
        map.bestWave = Field("BestWave", w, "ID_BEST_WAVE");
        map.maxWaves = Field("MaxWaves", w, "ID_WAVES");
        B.Set(map, "offensiveSpawnChance", Field("OffensiveSpawn", w, "ID_OFFENSIVE"));
        B.Set(map, "offensiveSpawnChanceModifier", B.Label("OffensiveSpawnModifier", w));
        B.Set(map, "defensiveSpawnChance", Field("DefensiveSpawn", w, "ID_DEFENSIVE"));
        B.Set(map, "defensiveSpawnChanceModifier", B.Label("DefensiveSpawnModifier", w));
        Btn("PreviousMap", w, "<", map.OnClick_PrevMap).transform.localPosition = new Vector3(-200, -200);
        Btn("NextMap", w, ">", map.OnClick_NextMap).transform.localPosition = new Vector3(200, -200);
        Button confirm = Btn("ConfirmMap", w, "ID_CONFIRM", map.OnClick_ConfirmMap);
        confirm.transform.localPosition = new Vector3(0, -200);
        // Opening the window selects Confirm rather than a thumbnail.
        B.Set(w.GetComponent<UIPanelAnimator>(), "firstSelectedObject", confirm.gameObject);
        // The true argument lets the search include inactive children.
        B.Set(map, "selectButtonTextPC", confirm.GetComponentInChildren<LocalizedText>(true));
        B.Set(map, "selectButtonTextGamepad", Loc("ConfirmHint", w, "ID_CONFIRM"));
        Btn("CloseMaps", w, "ID_CLOSE", map.OnClick_Close).transform.localPosition = new Vector3(400, 300);
        // Of the five windows, only this one gets its own CanvasGroup here.
        w.AddComponent<CanvasGroup>();
        return map;
    }

    static PowerUpMenu PowerUps(GameObject parent)
    {
        PowerUpMenu menu = Window<PowerUpMenu>("PowerUpMenu", parent, "ID_POWERUPS");
        GameObject w = menu.gameObject;
        Tutorials.Attach(w, Tutorial.TutorialGroup.GROUP_POWERUP_MENU);
        UITabbedMenu tabs = Tabs(w, "ID_OFFENSIVE", "ID_DEFENSIVE");
        B.Set(menu, "tabbedMenu", tabs);
        // GetChild(0) and GetChild(1) are the offensive and defensive tab buttons, in the order of
        // the labels passed to Tabs, provided Make puts no other child before them.
        B.Set(menu, "tabOffensive", tabs.transform.GetChild(0));
        B.Set(menu, "tabDefensive", tabs.transform.GetChild(1));

        GameObject items;
        ScrollRect scroll = Scroll("PowerUpScroll", w, "PowerUpItems", 300, 1000, out items);
        PowerUpList list = B.Make<PowerUpList>("PowerUpList", w);
        // Not confirmable, unlike the hub menus and the cart list.
        List(list, items, scroll, false);
        B.Set(list, "powerUpMenu", menu);
        B.Set(list, "count", B.Label("Count", list.gameObject));
        B.Set(list, "type", Loc("Type", list.gameObject, "ID_OFFENSIVE"));
        // Always ten item slots, with no label; how many are used is left to the list at run time.
        for (int i = 0; i < 10; i++) Item<PowerUpListItem>("PowerUp" + i, items, null);
        B.Set(menu, "list", list);

        PowerUpDetails details = B.Make<PowerUpDetails>("Details", w);
        GameObject d = details.gameObject;
        B.Set(details, "powerUpName", B.Label("Name", d));
        B.Set(details, "description", B.Label("Description", d));
        B.Set(details, "icon", Img("Icon", d));
        B.Set(details, "lockedIcon", Img("Locked", d));
        B.Set(details, "costText", Field("Cost", d, "Gold"));
        B.Set(details, "chargesText", Field("Charges", d, "Charges"));
        B.Set(details, "cooldownText", Field("Cooldown", d, "Cooldown"));
        B.Set(details, "assignButton", Btn("AssignPowerUp", d, "ID_ASSIGN", menu.AssignPowerUpLoadout).transform);
        B.Set(details, "unlockButton", Btn("UnlockPowerUp", d, "ID_UNLOCK", menu.UnlockPowerUp).transform);
        B.Set(menu, "details", details);

        PowerUpLoadOutMenu loadout = B.Make<PowerUpLoadOutMenu>("LoadOut", w);
        loadout.gameObject.AddComponent<Image>();
        Loc("Header", loadout.gameObject, "ID_LOAD_OUT");
        Image[] icons = new Image[GameConstants.POWER_LOADOUT_COUNT], slots = new Image[GameConstants.POWER_LOADOUT_COUNT];
        for (int i = 0; i < GameConstants.POWER_LOADOUT_COUNT; i++)
        {
            // Each button needs its own copy of the index. A lambda capturing i itself would see
            // its final value, POWER_LOADOUT_COUNT, on every button, past the end of the slots.
            int slot = i;
            Button b = Btn("LoadOutSlot" + i, loadout.gameObject, null, () => loadout.SetActiveSlot(slot));
            slots[i] = b.GetComponent<Image>();
            icons[i] = Img("Icon", b.gameObject);
        }
        B.Set(loadout, "icons", icons);
        B.Set(loadout, "slots", slots);
        B.Set(loadout, "highlight", Img("Highlight", loadout.gameObject));
        B.Set(menu, "loadout", loadout);
        Tutorials.Notifier(Btn("ClosePowerUps", w, "ID_CLOSE", menu.Hide).gameObject, "ID_POWERUP_MENU_10");
        return menu;
    }

    /// <summary>A tabbed menu: one UITab (clicked by its button) per label, in index order.</summary>
    static UITabbedMenu Tabs(GameObject parent, params string[] labels)
    {
        UITabbedMenu menu = B.Make<UITabbedMenu>("Tabs", parent);
        UITab[] tabs = new UITab[labels.Length];
        for (int i = 0; i < labels.Length; i++)
        {
            // Substring(3) drops the first three characters, so "ID_OFFENSIVE" names the button
            // "TabOFFENSIVE". A label shorter than three characters throws an
            // ArgumentOutOfRangeException. The null listener is because the tab component only
            // exists after the button.
            Button b = Btn("Tab" + labels[i].Substring(3), menu.gameObject, labels[i], null);
            UITab tab = tabs[i] = b.gameObject.AddComponent<UITab>();
            B.Set(tab, "tabImage", b.GetComponent<Image>());
            // Index follows label order, so tab 0 matches the first label.
            tab.Index = i;
            b.onClick.AddListener(tab.OnClicked);
        }
        B.Set(menu, "tab", tabs);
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
            // Copied per iteration for the same reason as the load-out slots.
            int slot = i;
            Button b = Btn("UpgradeSlot" + i, w, null, () => menu.OnClick_UpgradeSlot(slot));
            active.Add(Img("Card", b.gameObject, false));
        }
        B.Set(menu, "activeUpgradesList", active);
        B.Set(menu, "cursor", Img("Cursor", w).transform);
        B.Set(menu, "panel", w.GetComponent<UIPanelAnimator>());
        // The change and remove buttons sit in a panel that starts hidden.
        GameObject options = B.Go("Options", w, false);
        Btn("ChangeCard", options, "ID_CHANGE", menu.OnClick_ChangeUpgrade);
        Btn("RemoveCard", options, "ID_REMOVE", menu.OnClick_RemoveUpgrade);
        B.Set(menu, "optionsPanel", options);
        Btn("CloseUpgrades", w, "ID_CLOSE", menu.Hide);

        // The deck is a window nested inside the upgrades window, and its card-info window is
        // nested again inside the deck, so each hides with its parent.
        UpgradeCardsDeck deck = Window<UpgradeCardsDeck>("Deck", w, "ID_UPGRADES");
        GameObject k = deck.gameObject;
        B.Set(deck, "panel", k.GetComponent<UIPanelAnimator>());
        // One tab per CARD_FACE value in enum order, labelled "ID_" plus the value's name, so each
        // label must exist as a string-table id.
        string[] faces = System.Enum.GetNames(typeof(UpgradeCardData.CARD_FACE));
        for (int i = 0; i < faces.Length; i++) faces[i] = "ID_" + faces[i];
        B.Set(deck, "tabbedMenu", Tabs(k, faces));
        B.Set(deck, "textPage", B.Label("Page", k));
        // Both page buttons pass true to the deck's paging methods.
        B.Set(deck, "buttonPrevious", Btn("PreviousPage", k, "<", () => deck.PreviousPage(true)));
        B.Set(deck, "buttonNext", Btn("NextPage", k, ">", () => deck.NextPage(true)));
        List<UpgradeCard> cards = new List<UpgradeCard>();
        for (int i = 0; i < 4; i++)
        {
            int slot = i;
            Button b = Btn("CardSlot" + i, k, null, () => deck.OnClick_CardSlot(slot));
            UpgradeCard card = b.gameObject.AddComponent<UpgradeCard>();
            B.Set(card, "cardImage", Img("Card", b.gameObject, false));
            B.Set(card, "lockIcon", Img("Lock", b.gameObject, false));
            cards.Add(card);
        }
        B.Set(deck, "cardSlots", cards);
        B.Set(deck, "cursor", Img("Cursor", k).transform);
        // The locked and select panels both start hidden.
        GameObject locked = B.Go("PanelLocked", k, false);
        Btn("CardUnlockDetails", locked, "ID_UNLOCK", deck.OnClick_CardDetails);
        GameObject select = B.Go("PanelSelect", k, false);
        Btn("AssignCard", select, "ID_ASSIGN", deck.OnClick_Assign);
        Btn("CardDetails", select, "ID_DETAILS", deck.OnClick_CardDetails);
        B.Set(deck, "panelLocked", locked.transform);
        B.Set(deck, "panelSelect", select.transform);
        Btn("CloseDeck", k, "ID_CLOSE", deck.Hide);

        UpgradeCardDetails details = Window<UpgradeCardDetails>("CardInfo", k, "ID_DETAILS");
        GameObject d = details.gameObject;
        Image image = Img("Card", d);
        B.Set(details, "cardImage", image);
        // The card image plays the same locked/unlock pair as the map overlays.
        B.Set(details, "animator", B.Anim(image.gameObject, Triggers("locked", "UNLOCK")));
        B.Set(details, "coinCost", Field("Coins", d, "Gold"));
        B.Set(details, "repairKitCost", Field("RepairKits", d, "Repair kits"));
        B.Set(details, "supplyKitCost", Field("SupplyCrates", d, "Supply crates"));
        B.Set(details, "unlockButton", Btn("UnlockCard", d, "ID_UNLOCK", details.OnClick_Unlock).gameObject);
        B.Set(details, "equipButton", Btn("EquipCard", d, "ID_ASSIGN", details.OnClick_Assign).gameObject);
        B.Set(details, "particleEffects", B.Go("Particles", d, false));
        Btn("CloseCardInfo", d, "ID_CLOSE", details.Hide);
        B.Set(deck, "cardDetails", details);
        B.Set(menu, "upgradeCardsDeck", deck);
        return menu;
    }

    static CartSkinMenu CartSkins(GameObject parent)
    {
        CartSkinMenu menu = Window<CartSkinMenu>("CartSkinMenu", parent, "ID_CARTS");
        GameObject w = menu.gameObject;
        GameObject items;
        ScrollRect scroll = Scroll("CartScroll", w, "CartItems", 1000, 300, out items);
        // The menu itself is the list, confirmable, with the scroll's content as its container.
        List(menu, items, scroll, true);
        B.Set(menu, "panel", w.GetComponent<UIPanelAnimator>());
        // The prefab is built on the first call only; later scene builds reuse the same prefab
        // object.
        if (cartSkinItem == null) cartSkinItem = CartSkinItem();
        B.Set(menu, "cartSkinListPrefab", cartSkinItem);
        Btn("CloseCarts", w, "ID_CLOSE", menu.Hide);
        return menu;
    }

    /// <summary>
    /// Null until the first CartSkins call. Being static, it outlives each built scene.
    /// </summary>
    static GameObject cartSkinItem;

    /// <summary>The cart-skin list item prefab: name, prices, and one of unlock / equip / equipped.</summary>
    static GameObject CartSkinItem()
    {
        CartSkinListItem item = Item<CartSkinListItem>("CartSkin", null, null);
        GameObject go = item.gameObject;
        // "Text" is the label child Item made, reused as the cart name.
        B.Set(item, "cartName", go.transform.Find("Text").GetComponent<Text>());
        B.Set(item, "coinCost", Field("Coins", B.Go("CoinPrice", go), "Gold"));
        B.Set(item, "gemCost", Field("Gems", B.Go("GemPrice", go), "Gems"));
        B.Set(item, "iconAnchor", Rect("IconAnchor", go));
        B.Set(item, "unlockEffectAnchor", Rect("EffectAnchor", go));
        // The unlock effect is its own prefab made from a fresh, empty object.
        B.Set(item, "unlockEffectPrefab", Engine.MakePrefab(B.Go("UnlockEffect")));
        // Holds three panels: unlock and equip buttons and an "Equipped" label, stored as their
        // GameObjects.
        B.Set(item, "panelUnlock", Btn("UnlockSkin", go, "ID_UNLOCK", item.OnClick_Unlock).gameObject);
        B.Set(item, "panelEquip", Btn("EquipSkin", go, "ID_ASSIGN", item.OnClick_Equip).gameObject);
        B.Set(item, "panelEquipped", B.Label("Equipped", go, "Equipped").gameObject);
        return Engine.MakePrefab(go);
    }

    static GnomepediaControls Gnomepedia(GameObject parent)
    {
        GnomepediaControls g = Window<GnomepediaControls>("GnomepediaWindow", parent, "ID_GNOMEPEDIA");
        GameObject w = g.gameObject;
        GameObject content;
        g.scrollRect = Scroll("EnemyScroll", w, "Enemies", 660, 800, out content);
        // The enemy grid starts hidden.
        content.SetActive(false);
        g.contentContainer = (RectTransform)content.transform;
        g.infoName = Field("EnemyName", w, "ID_NAME");
        g.infoScore = Field("EnemyScore", w, "ID_SCORE");
        g.infoSpeed = Field("EnemySpeed", w, "ID_SPEED");
        g.infoDescription = B.Label("EnemyDescription", w);
        // This order fixes the index in infoSpecialsIcons, and each name must also exist as an
        // ID_ENEMY_SPECIAL_ id.
        string[] traits = { "STEALS", "AGGRESSIVE", "BUILDER", "SHIELDED", "ARMOURED" };
        g.infoSpecialsIcons = new GameObject[traits.Length];
        for (int i = 0; i < traits.Length; i++)
        {
            g.infoSpecialsIcons[i] = Img("Trait" + traits[i], w, false).gameObject;
            Loc("Text", g.infoSpecialsIcons[i], "ID_ENEMY_SPECIAL_" + traits[i]);
        }
        for (int i = 0; i < (int)GlobalData.Gnomepedia.EnemyType.COUNT; i++)
        {
            GlobalData.Gnomepedia.EnemyType type = (GlobalData.Gnomepedia.EnemyType)i;
            GameObject t = Rect("Enemy" + type, content).gameObject;
            // Six per row, 110 apart, each row 200 lower: enemy 7 sits at (110, -200).
            t.transform.localPosition = new Vector3(110 * (i % 6), -200 * (i / 6));
            GnomepediaThumbnail thumb = t.AddComponent<GnomepediaThumbnail>();
            B.Anim(t, Triggers("idle", "IDLE", "HIGHLIGHT"));
            thumb.data = DataAssets.Enemy(type);
            thumb.index = i;
            thumb.mainContainer = g;
            // Only the first enemy is the default selection.
            thumb.defaultSelected = i == 0;
            thumb.icon = Img("Icon", t);
            thumb.textName = B.Label("Name", t);
            B.Set(thumb, "lockedIcon", Img("Locked", t).gameObject);
        }
        Btn("CloseGnomepedia", w, "ID_CLOSE", g.OnClick_Close).transform.localPosition = new Vector3(800, 400);
        return g;
    }
}
