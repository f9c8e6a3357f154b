/*
 * Shared enums and named values used across the game: ownership, status ailments, parachute types,
 * scene and input axis names, power names and tuning defaults.
 */
using UnityEngine;

public class GameConstants
{
    public enum Owner
    {
        PLAYER = 0,
        ENEMY,
        POWERUP,
    }

    /// <summary>
    /// COUNT equals the number of values before it, 4 here, and can size arrays indexed by the
    /// enum.
    /// </summary>
    public enum StatusAilment
    {
        NONE = 0,
        SLOW,
        CONFUSE,
        BLIND,
        COUNT
    }

	public enum ParachuteType
	{
		PLAIN = 0,
		PIRATE,
		COUNT
	}

    /// <summary>
    /// These are static fields rather than constants, so any code can reassign them at runtime;
    /// INPUT_INTERVAL is the only const.
    /// </summary>
    public static string TAG_BULLET = "BULLET";
    public static string TAG_BARN = "BARN";

    #region Power Related
	
	public static string POW_SLOT_1 = "POW_SLOT_1";
	public static string POW_SLOT_2 = "POW_SLOT_2";
	public static string POW_SLOT_3 = "POW_SLOT_3";
	public static string POW_SLOT_4 = "POW_SLOT_4";

	public const float INPUT_INTERVAL = 0.15f;
	
	public static int POWER_LOADOUT_COUNT = 3;
	
	public static string POWER_MAGIC_MISSILE = "Magic Missiles";
	public static string POWER_POWER_BURST = "Power Burst";
	public static string POWER_FLAME_THROW = "Flame Throw";
	public static string POWER_HEAL = "Repair";
	public static string POWER_RESTOCK = "Resupply";
	public static string POWER_CURE = "Cure";
	public static string POWER_SPEED_BOOST = "Speed Boost";
	
	public static int BACKGROUND_COUNT = 3;
	
    #endregion

    public static string SCENE_TITLE = "title";
    public static string SCENE_WAR_ROOM = "war_room";
    public static string SCENE_MAP1 = "map1";

    /// <summary>
    /// Axis and button names passed to Unity's Input calls; each must match an entry in the
    /// project's input settings or the call throws.
    /// </summary>
    public static string AXIS_HORIZONTAL = "Horizontal";
    public static string AXIS_HORIZONTAL_UI = "HorizontalUI";
    public static string AXIS_VERTICAL = "Vertical";
    public static string AXIS_VERTICAL_UI = "VerticalUI";
	public static string AXIS_SPEED_BOOST = "Speed Boost";
	
    public static string AXIS_CANCEL = "Cancel";
    public static string AXIS_SUBMIT = "Submit";
    public static string AXIS_PAUSE = "Pause";
	public static string AXIS_PAUSE_WEBGL = "Pause_WebGL";
    public static string AXIS_ALT = "Alt";
    public static string AXIS_GAMEPAD_X = "Gamepad_X";
    public static string AXIS_GAMEPAD_LB = "Gamepad_LB";
    public static string AXIS_GAMEPAD_RB = "Gamepad_RB";
    public static string AXIS_FIRE1 = "Fire1";
    public static string AXIS_FIRE2 = "Fire2";
	public static string AXIS_DEBUG = "Debug";

	public static float REPAIR_AMOUNT = 0.1f;
	public static float RESUPPLY_AMOUNT = 0.1f;
	
	public static float DROP_RATE_MULTIPLIER = 1f;
	public static float DROP_QUANTITY_MULTIPLIER = 1f;
	
	/// <summary>
	/// Directions are signs, so multiplying a speed by EAST or WEST sets its horizontal direction;
	/// NORTH and SOUTH use the same values on the vertical axis.
	/// </summary>
	public static int DIRECTION_NONE = 0;

    public static int DIRECTION_EAST = 1;
    public static int DIRECTION_WEST = -1;

    public static int DIRECTION_NORTH = 1;
    public static int DIRECTION_SOUTH = -1;
	
	public static int CHECKPOINT_INTERVAL = 5;
	
	public static int POWERUP_CAP_DEFAULT = 50;
	public static int POWERUP_COLLECT_CHARGE_DEFAULT = 3;
	
	public static float SLOW_TIMESCALE_MODIFIER = 0.25f;

    public static float PHYSICS_GRAVITY = -0.98f;
	
	public static int CART_ARMOR_DEFAULT = 30;

	public static int BARN_STOCK_DEFAULT = 30;
	
	public static string AD_GAME_ID = "YOUR_AD_GAME_ID";
	public static string AD_PLACEMENT_CONTINUE = "freeContinueVideo";
	public static bool UNITY_ADS_TEST_MODE = true;
}
