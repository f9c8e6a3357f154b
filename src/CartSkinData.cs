/*
 * Asset describing one cart skin: its string-table name, which is also what equip and lookup
 * compare against, its icon and prefab, and its prices in four currencies.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Cart Skin Data", menuName = "Database/Cart Skin Data", order = 0)]
public class CartSkinData : ScriptableObject
{
    [EnumString(typeof(StringTable))]
    public string           name;
    public GameObject       icon;
    public GameObject       prefab;
    
    public int  coinCost;
    public int  gemCost;
    public int  repairKitCost;
    public int  supplyKitCost;
}
