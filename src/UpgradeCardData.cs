/*
 * Asset describing one upgrade card: its price in coins, repair kits and supply kits, cooldown,
 * ammo, image, face and id, which DataFactory uses for lookup.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Upgrade Card Data", menuName = "Database/Upgrade Card Data", order = 1)]
public class UpgradeCardData : ScriptableObject
{
    /// <summary>
    /// Unity saves CARD_ID fields as integers, so inserting or reordering members changes which
    /// card existing assets refer to; NONE is 0 and CATAPULT_II is 31.
    /// </summary>
    public enum CARD_ID
    {
        NONE,
        POW_SLOT_PLUS_20,
        POW_SLOT_PLUS_30,
        POW_SLOT_PLUS_50,
        ARMOR_PLUS_5,
        ARMOR_PLUS_10,
        ARMOR_PLUS_20,
        RED_SPAWN_UP,
        BLUE_SPAWN_UP,
        BARN_PLUS_10,
        CATAPULT,
        BOW_N_ARROW,
        CALTROPS,
        RED_SPAWN_UP_PLUS,
        BLUE_SPAWN_UP_PLUS,
        RED_CHARGE_UP,
        BLUE_CHARGE_UP,
        ALL_CHARGE_UP,
        RECHARGE_25,
        RECHARGE_50,
        BETTER_RECHARGE,
        SHELL_10_PERCENT,
        SHELL_15_PERCENT,
        BARN_PLUS_30,
        RESTOCK_15_PERCENT,
        RESTOCK_25_PERCENT,
        BARN_PLUS_20,
        MORE_CALTROPS,
        LOADS_OF_CALTROPS,
        BEAR_TRAPS,
        FIRE_ARROWS,
        CATAPULT_II
    }
    
    public enum CARD_FACE
    {
        FILIPO,
        RETHOS,
        ATHOS,
        KIKI,
        MONOM,
        MOSHA,
        KOOKAI
    }
    
    public int              coinCost;
    public int              repairKitCost;
    public int              supplyKitCost;
    
    /// <summary>
    /// Defaults of 5 and 10 only seed newly created assets; saved assets keep their own values.
    /// </summary>
    public float            cooldown = 5f;
    public int              ammo = 10;
    
    public Sprite           cardImage;
    public CARD_FACE        face;
    public CARD_ID          id;
}
