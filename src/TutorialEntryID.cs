/*
 * Defines the string identifiers of tutorial entries as constants on an Enumeration subclass,
 * whose items array lists every identifier. TutorialNotifier marks its targetEntry field with
 * EnumString naming this type, and passes that string to Tutorial.Notify.
 */
using UnityEngine;

/// <summary>
/// Values are plain strings, so a serialized field holding one stores the text itself; changing a
/// constant's value breaks any entry already saved with the old text.
/// </summary>
public class TutorialEntryID : Enumeration
{
    /// <summary>
    /// Each value matches its constant's name, and matching happens on the string, so the value,
    /// not the C# identifier, is what must stay stable.
    /// </summary>
    public const string ID_INTRO                        = "ID_INTRO";
    public const string ID_CONTROLS_MOVE_TOUCH          = "ID_CONTROLS_MOVE_TOUCH";
    public const string ID_CONTROLS_BOOST_TOUCH         = "ID_CONTROLS_BOOST_TOUCH";
    public const string ID_CONTROLS_FIRE_TOUCH          = "ID_CONTROLS_FIRE_TOUCH";
    public const string ID_POWERUP_INTRO                = "ID_POWERUP_INTRO";
    public const string ID_POWERUP                      = "ID_POWERUP";
    public const string ID_POWERUP_SHOOT                = "ID_POWERUP_SHOOT";
    public const string ID_POWERUP_SHUFFLE              = "ID_POWERUP_SHUFFLE";
    public const string ID_DAMAGE_1                     = "ID_DAMAGE_1";
    public const string ID_DAMAGE_2                     = "ID_DAMAGE_2";
    public const string ID_DAMAGE_3                     = "ID_DAMAGE_3";
    public const string ID_STOLEN_1                     = "ID_STOLEN_1";
    public const string ID_STOLEN_2                     = "ID_STOLEN_2";
    public const string ID_STOLEN_3                     = "ID_STOLEN_3";
    /// <summary>
    /// Numbered IDs such as the four ID_INFINITY_MODE entries are independent constants; nothing
    /// here links them as a sequence or checks their order.
    /// </summary>
    public const string ID_INFINITY_MODE_1              = "ID_INFINITY_MODE_1";
    public const string ID_INFINITY_MODE_2              = "ID_INFINITY_MODE_2";
    public const string ID_INFINITY_MODE_3              = "ID_INFINITY_MODE_3";
    public const string ID_INFINITY_MODE_4              = "ID_INFINITY_MODE_4";
    public const string ID_POWERUP_COLLECTED_1          = "ID_POWERUP_COLLECTED_1";
    public const string ID_POWERUP_COLLECTED_2          = "ID_POWERUP_COLLECTED_2";
    public const string ID_POWERUP_COLLECTED_3          = "ID_POWERUP_COLLECTED_3";

    /// <summary>
    /// From here the IDs name war room, marketplace, map select, powerup menu and upgrades menu
    /// entries; the blank line above, repeated in items, has no effect on values or order.
    /// </summary>
    public const string ID_WARROOM_INTERMISSION_1       = "ID_WARROOM_INTERMISSION_1";  
    public const string ID_WARROOM_INTERMISSION_2       = "ID_WARROOM_INTERMISSION_2";
    public const string ID_WARROOM_INTERMISSION_3       = "ID_WARROOM_INTERMISSION_3";
    public const string ID_WARROOM_INTERMISSION_4       = "ID_WARROOM_INTERMISSION_4";
    public const string ID_WARROOM_INTERMISSION_5       = "ID_WARROOM_INTERMISSION_5";
    public const string ID_WARROOM_INTERMISSION_6       = "ID_WARROOM_INTERMISSION_6";
    public const string ID_MARKETPLACE_1                = "ID_MARKETPLACE_1";
    public const string ID_MAPSELECT_1                  = "ID_MAPSELECT_1";
    public const string ID_MAPSELECT_2                  = "ID_MAPSELECT_2";
    public const string ID_MAPSELECT_3                  = "ID_MAPSELECT_3";
    public const string ID_POWERUP_MENU_1               = "ID_POWERUP_MENU_1";
    public const string ID_POWERUP_MENU_2               = "ID_POWERUP_MENU_2";
    public const string ID_POWERUP_MENU_3               = "ID_POWERUP_MENU_3";
    public const string ID_POWERUP_MENU_4               = "ID_POWERUP_MENU_4";
    public const string ID_POWERUP_MENU_5               = "ID_POWERUP_MENU_5";
    public const string ID_POWERUP_MENU_6               = "ID_POWERUP_MENU_6";
    public const string ID_POWERUP_MENU_7               = "ID_POWERUP_MENU_7";
    public const string ID_POWERUP_MENU_8               = "ID_POWERUP_MENU_8";
    public const string ID_POWERUP_MENU_9               = "ID_POWERUP_MENU_9";
    public const string ID_POWERUP_MENU_10              = "ID_POWERUP_MENU_10";
    public const string ID_UPGRADES_MENU_1              = "ID_UPGRADES_MENU_1";
    public const string ID_UPGRADES_MENU_2              = "ID_UPGRADES_MENU_2";
    public const string ID_UPGRADES_MENU_3              = "ID_UPGRADES_MENU_3";
    public const string ID_UPGRADES_MENU_4              = "ID_UPGRADES_MENU_4";

    /// <summary>
    /// Lists all 45 constants in declaration order, and a new constant must be added here by hand
    /// or it is missing from this list. The readonly modifier fixes only the array reference; its
    /// elements can still be reassigned.
    /// </summary>
    public static readonly string[] items = {
        ID_INTRO                   ,
        ID_CONTROLS_MOVE_TOUCH     ,
        ID_CONTROLS_BOOST_TOUCH    ,
        ID_CONTROLS_FIRE_TOUCH     ,
        ID_POWERUP_INTRO           ,
        ID_POWERUP                 ,
        ID_POWERUP_SHOOT           ,
        ID_POWERUP_SHUFFLE         ,
        ID_DAMAGE_1                ,
        ID_DAMAGE_2                ,
        ID_DAMAGE_3                ,
        ID_STOLEN_1                ,
        ID_STOLEN_2                ,
        ID_STOLEN_3                ,
        ID_INFINITY_MODE_1         ,
        ID_INFINITY_MODE_2         ,
        ID_INFINITY_MODE_3         ,
        ID_INFINITY_MODE_4         ,
        ID_POWERUP_COLLECTED_1     ,
        ID_POWERUP_COLLECTED_2     ,
        ID_POWERUP_COLLECTED_3     ,
        
        ID_WARROOM_INTERMISSION_1  ,
        ID_WARROOM_INTERMISSION_2  ,
        ID_WARROOM_INTERMISSION_3  ,
        ID_WARROOM_INTERMISSION_4  ,
        ID_WARROOM_INTERMISSION_5  ,
        ID_WARROOM_INTERMISSION_6  ,
        ID_MARKETPLACE_1           ,
        ID_MAPSELECT_1             ,
        ID_MAPSELECT_2             ,
        ID_MAPSELECT_3             ,
        ID_POWERUP_MENU_1          ,
        ID_POWERUP_MENU_2          ,
        ID_POWERUP_MENU_3          ,
        ID_POWERUP_MENU_4          ,
        ID_POWERUP_MENU_5          ,
        ID_POWERUP_MENU_6          ,
        ID_POWERUP_MENU_7          ,
        ID_POWERUP_MENU_8          ,
        ID_POWERUP_MENU_9          ,
        ID_POWERUP_MENU_10         ,
        ID_UPGRADES_MENU_1         ,
        ID_UPGRADES_MENU_2         ,
        ID_UPGRADES_MENU_3         ,
        ID_UPGRADES_MENU_4         ,
    };
}
