using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using G = Tutorial.TutorialGroup;

/// <summary>
/// The tutorial groups as the scenes' assets hold them: a Tutorial hung on the object whose script
/// starts the sequence, with one TutorialData per entry.
/// </summary>
public static class Tutorials
{
    const string HEADER = "ID_FILIPO";

    /// <summary>
    /// Per group, its entries: "ENTRY_ID [notify] | pre events | post events", events split by spaces,
    /// parameters by ':' ("*" is the object the group hangs on). Every entry but the last ends with
    /// ShowNextMessage, the last with SaveTutorialGroupState.
    /// </summary>
    static readonly Dictionary<G, string[]> table = new Dictionary<G, string[]>
    {
        { G.GROUP_CONTROLS, new[] {
            "ID_INTRO | PauseGame |",
            "ID_CONTROLS_MOVE_TOUCH | ExecuteSpecialEvent:ShowSwipeControl | ExecuteSpecialEvent:HideSwipeControl",
            "ID_CONTROLS_BOOST_TOUCH | |",
            "ID_CONTROLS_FIRE_TOUCH | ShowTutorialPointer:button_fire:0 | HideTutorialPointer UnPauseGame" } },
        { G.GROUP_POWERUP, new[] {
            "ID_POWERUP_INTRO | PauseGame |", "ID_POWERUP | |", "ID_POWERUP_SHOOT | |", "ID_POWERUP_SHUFFLE | | UnPauseGame" } },
        { G.GROUP_DAMAGE, new[] {
            "ID_DAMAGE_1 | PauseGame |", "ID_DAMAGE_2 | |", "ID_DAMAGE_3 | | UnPauseGame" } },
        { G.GROUP_RESOURCES, new[] {
            "ID_STOLEN_1 | PauseGame ShowTutorialPointer:*:0 |", "ID_STOLEN_2 | HideTutorialPointer |", "ID_STOLEN_3 | | UnPauseGame" } },
        { G.GROUP_POWERUP_COLLECTED, new[] {
            "ID_POWERUP_COLLECTED_1 | PauseGame ShowTutorialPointer:*:0 |", "ID_POWERUP_COLLECTED_2 | |",
            "ID_POWERUP_COLLECTED_3 | | HideTutorialPointer UnPauseGame" } },
        { G.GROUP_INFINITY_MODE, new[] {
            "ID_INFINITY_MODE_1 | |", "ID_INFINITY_MODE_2 | |", "ID_INFINITY_MODE_3 | |", "ID_INFINITY_MODE_4 | |" } },
        { G.GROUP_WARROOM_INTERMISSION, new[] {
            "ID_WARROOM_INTERMISSION_1 | |", "ID_WARROOM_INTERMISSION_2 | |", "ID_WARROOM_INTERMISSION_3 | |",
            "ID_WARROOM_INTERMISSION_4 | |", "ID_WARROOM_INTERMISSION_5 | |", "ID_WARROOM_INTERMISSION_6 | |", "ID_MARKETPLACE_1 | |" } },
        { G.GROUP_MAP_SELECT, new[] { "ID_MAPSELECT_1 | |", "ID_MAPSELECT_2 | |", "ID_MAPSELECT_3 | |" } },
        { G.GROUP_POWERUP_MENU, new[] {
            "ID_POWERUP_MENU_1 | |", "ID_POWERUP_MENU_2 | |", "ID_POWERUP_MENU_3 | |", "ID_POWERUP_MENU_4 | |", "ID_POWERUP_MENU_5 | |",
            "ID_POWERUP_MENU_6 | |", "ID_POWERUP_MENU_7 | |", "ID_POWERUP_MENU_8 | |", "ID_POWERUP_MENU_9 | |", "ID_POWERUP_MENU_10 notify | |" } },
        { G.GROUP_UPGRADES, new[] { "ID_UPGRADES_MENU_1 | |", "ID_UPGRADES_MENU_2 | |", "ID_UPGRADES_MENU_3 | |", "ID_UPGRADES_MENU_4 | |" } },
    };

    /// <summary>The war room's windows start their group when they first wake; the level's groups wait for the game's call.</summary>
    static readonly G[] onAwake = { G.GROUP_WARROOM_INTERMISSION, G.GROUP_MAP_SELECT, G.GROUP_POWERUP_MENU, G.GROUP_UPGRADES };

    /// <summary>Hangs the group on go: a Tutorial with the group's entries.</summary>
    public static Tutorial Attach(GameObject go, G group)
    {
        Tutorial tutorial = go.AddComponent<Tutorial>();
        string[] rows = table[group];
        TutorialData[] data = new TutorialData[rows.Length];
        for (int i = 0; i < rows.Length; i++)
        {
            string[] f = rows[i].Split('|');
            string[] id = f[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            TutorialData d = data[i] = ScriptableObject.CreateInstance<TutorialData>();
            d.name = d.ID = id[0];
            d.header = HEADER;
            string tutorialId = "ID_TUTORIAL_" + id[0].Substring(3);
            d.message = Array.IndexOf(StringTable.items, tutorialId) >= 0 ? tutorialId : id[0];
            d.position = TutorialData.Position.Bottom;
            d.dismissMechanism = id.Length > 1 ? TutorialData.DismissMechanism.Notify : TutorialData.DismissMechanism.TapOnWindow;
            d.preEvents = Events(f[1], go);
            d.postEvents = Events(f[2] + (i + 1 < rows.Length ? " ShowNextMessage" : " SaveTutorialGroupState"), go);
        }
        Build.Set(tutorial, "tutorialData", data);
        Build.Set(tutorial, "groupID", group);
        Build.Set(tutorial, "startSequenceOnAwake", Array.IndexOf(onAwake, group) >= 0);
        return tutorial;
    }

    /// <summary>A TutorialNotifier on go for the Tutorial on it or a parent; a Button on go notifies when clicked.</summary>
    public static TutorialNotifier Notifier(GameObject go, string entry)
    {
        Tutorial tutorial = null;
        for (Transform t = go.transform; tutorial == null && t != null; t = t.parent) tutorial = t.GetComponent<Tutorial>();
        TutorialNotifier notifier = go.AddComponent<TutorialNotifier>();
        Build.Set(notifier, "targetTutorial", tutorial);
        Build.Set(notifier, "targetEntry", entry);
        Button button = go.GetComponent<Button>();
        if (button != null) button.onClick.AddListener(notifier.Notify);
        return notifier;
    }

    static TutorialEvent[] Events(string text, GameObject go)
    {
        List<TutorialEvent> events = new List<TutorialEvent>();
        foreach (string e in text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] p = e.Split(':');
            Func<int, TutorialEvent.Parameter> param = i => new TutorialEvent.Parameter {
                value = i >= p.Length ? "" : p[i] == "*" ? go.name : p[i] };
            events.Add(new TutorialEvent { eventName = p[0], param1 = param(1), param2 = param(2), param3 = param(3), param4 = param(4) });
        }
        return events.ToArray();
    }
}
