/*
 * Asset describing one powerup: display name, string-table description, coin and gem price,
 * cooldown, charges, three sprites, type and id.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Powerup Data", menuName = "Database/Powerup Data", order = 1)]
public class PowerupData : ScriptableObject
{
    public enum POWERUP_TYPE
    {
        OFFENSIVE,
        DEFENSIVE
    }
    
    /// <summary>
    /// Unity saves these as integers and DebugMenu matches them by name, so reordering or renaming
    /// changes existing assets; NONE is 0 and COUNT equals 21.
    /// </summary>
    public enum POWERUP_ID
    {
        NONE,
        MAGIC_MISSILE,
        POWER_BURST,
        FLAME_THROW,
        HEAL,
        RESTOCK,
        CURE,
        ELECTRO_ORB,
        MAGIC_MISSILE_II,
        MAGIC_MISSILE_III,
        FLAME_BOMB,
        CHAIN_LIGHTNING,
        WIND_BLADE,
        WIND_BOOMERANG,
        SHELL,
        SHELL_II,
        SHELL_III,
        BARRIER,
        BARRIER_II,
        BARRIER_III,
        SLOW_TIME,
        
        COUNT
    }
 
    public string           powerUpName;
    [EnumString(typeof(StringTable))]
    public string           descriptionID;

    public int              coinCost;
    public int              gemCost;
    
    public float            cooldown = 0.25f;
    public int              charges;
    
    public Sprite           icon;
    public Sprite           thumbnail;
    public Sprite           inGame;
    public POWERUP_TYPE     type;
    public POWERUP_ID       id;
}
