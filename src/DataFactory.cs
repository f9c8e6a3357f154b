/*
 * Holds the Inspector-filled lists of powerup, upgrade card and cart skin assets and looks entries
 * up by linear scan, returning the first match or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataFactory : MonoBehaviour
{
    public List<PowerupData>    powerUpList;
    public List<UpgradeCardData> upgradeCardsList;
    public List<CartSkinData>   cartSkinList;
    
    public CartSkinData FindCartSkin(string id)
    {
        foreach(CartSkinData data in cartSkinList)
        {
            // Case-sensitive ordinal comparison of id against the skin's name.
            if(id.Equals(data.name))
            {
                return data;
            }
        }
        return null;
    }
    
    public PowerupData FindPowerUpbyId(PowerupData.POWERUP_ID id)
    {
        foreach(PowerupData data in powerUpList)
        {
            // Null slots in the list are skipped.
            if(data == null) continue;

            if(data.id == id)
            {
                return data;
            }
        }
        return null;
    }
    
    public UpgradeCardData FindUpgradeCardbyId(UpgradeCardData.CARD_ID id)
    {
        foreach(UpgradeCardData data in upgradeCardsList)
        {
            if(data == null) continue;
            
            if(data.id == id)
            {
                return data;
            }
        }
        return null;
    }
}
