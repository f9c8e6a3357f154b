/*
 * Checks that progress survives a restart. One run either plays through the title, debug menu and
 * settings, or writes GlobalData directly, and a second TestGame built on the first one's DataPath
 * must read it all back. Currencies, maps, shop and card state go through the save file in the
 * data folder, while volume, control scheme and tutorial progress go through PlayerPrefs. Deleting
 * the save from the debug menu is expected to clear both stores and restart at the title.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using C = GlobalData.Currencies;

/// <summary>The save file, the settings kept in PlayerPrefs, and the debug menu that edits them.</summary>
public class SaveTests
{
    /// <summary>
    /// The first run reaches the war room through the UI, gains currency from the debug menu,
    /// changes settings and presses Play. The second run only reaches the hub and checks what it
    /// loaded.
    /// </summary>
    [Fact]
    public void WhatThePlayerEarnedAndChoseIsSavedOnPlayAndBackAfterARestart()
    {
        string path;
        using (TestGame first = new TestGame())
        {
            path = first.DataPath;
            // TUTORIAL is set after the host has started, so LoadTutorialSaveState is called to
            // pull it into the tutorial's state. With it, Fire1 at the title leads to the war room
            // rather than the tutorial map.
            PlayerPrefs.SetInt("TUTORIAL", 1);
            Tutorial.LoadTutorialSaveState();
            first.Do("wait 4", "press Fire1", "wait 0.5", "press Debug", "click GiveGold", "click GiveGem", "click DebugClose",
                "click Settings", "wait 0.2");
            // Sets the settings window's Volume field to 0.4; the second run expects exactly this
            // value back.
            first.Do("set Volume 0.4");
            // Play writes the save file, and the second run needs that file for the gold and gems
            // granted above.
            first.Do("click VirtualPad", "click PauseClose", "wait 0.2", "click Play", "wait 0.1");
            Assert.Equal("map1", Engine.activeScene);
        }
        using (TestGame g = new TestGame(path))
        {
            g.Do("wait 4", "press Fire1", "wait 0.5");
            // One GiveGold click and one GiveGem click give 1000 gold and 5 gems, in line with the
            // debug test, where two GiveGold clicks make 2000.
            Assert.Contains("Gold\n1000\nGems\n5\n", g.Screen());
            Assert.Equal(0.4f, GlobalData.Settings.GetVolume());
            Assert.Equal(GlobalData.Settings.CONTROL_SCHEME.VIRTUAL_PAD, GlobalData.Settings.GetControlScheme());
        }
    }

    /// <summary>
    /// Skips the UI: each kind of saved data is set straight on GlobalData and written by
    /// StoreToSaveData, then compared field by field after a fresh start.
    /// </summary>
    [Fact]
    public void ASaveFileWrittenByOneRunIsReadByTheNext()
    {
        string path;
        using (TestGame first = new TestGame())
        {
            path = first.DataPath;
            first.Do("wait 4");
            C.AddCurrency(C.Type.GOLD, 1234);
            C.AddCurrency(C.Type.MAP_BADGE, 2);
            GlobalData.PlayerStats.score = 4321;
            GlobalData.PlayerStats.currentWave = 7;
            GlobalData.PlayerStats.powerUp[0] = PowerupData.POWERUP_ID.FLAME_THROW;
            GlobalData.PlayerStats.powerCharges[0] = 9;
            // Map 0 is unlocked explicitly and map 2 by Unlock, so map 1 is left as the one that
            // must still read as locked after loading.
            GlobalData.MapInfo.SetLockStatus(0, true);
            GlobalData.MapInfo.Unlock(2);
            GlobalData.MapInfo.SetBestScore(2, 5000);
            GlobalData.MapInfo.SetBestWave(2, 12);
            GlobalData.PowerUpInventory.UnlockPowerup(PowerupData.POWERUP_TYPE.OFFENSIVE, PowerupData.POWERUP_ID.CHAIN_LIGHTNING);
            GlobalData.PowerLoadOut.offensiveLoadOut[2] = PowerupData.POWERUP_ID.CHAIN_LIGHTNING;
            GlobalData.Gnomepedia.Unlock((int)GlobalData.Gnomepedia.EnemyType.PIRATE);
            // The card is unlocked before it is assigned. The reloaded maxLife below, default plus
            // 10, shows that the assigned card's effect is reapplied on load, not only its id.
            GlobalData.UpgradeCardsInventory.UnlockUpgrade(UpgradeCardData.CARD_ID.ARMOR_PLUS_10);
            GlobalData.ActiveUpgrades.AssignUpgrade(1, UpgradeCardData.CARD_ID.ARMOR_PLUS_10);
            GlobalData.CartSkins.UnlockCartSkin("ID_CART_BARREL");
            GlobalData.CartSkins.EquipCartSkin("ID_CART_BARREL");
            GlobalData.Settings.SetVolume(0.25f);
            GlobalData.Settings.SetControlScheme(GlobalData.Settings.CONTROL_SCHEME.VIRTUAL_PAD);
            GlobalData.StoreToSaveData();
        }
        using (TestGame g = new TestGame(path))
        {
            g.Do("wait 4");
            Assert.Equal(1234, C.GetCurrency(C.Type.GOLD));
            Assert.Equal(2, C.GetCurrency(C.Type.MAP_BADGE));
            Assert.Equal(4321, GlobalData.PlayerStats.score);
            Assert.Equal(7, GlobalData.PlayerStats.currentWave);
            Assert.Equal(PowerupData.POWERUP_ID.FLAME_THROW, GlobalData.PlayerStats.powerUp[0]);
            Assert.Equal(9, GlobalData.PlayerStats.powerCharges[0]);
            Assert.False(GlobalData.MapInfo.IsLocked(0));
            Assert.False(GlobalData.MapInfo.IsLocked(2));
            Assert.True(GlobalData.MapInfo.IsLocked(1));
            Assert.Equal(5000, GlobalData.MapInfo.GetBestScore(2));
            Assert.Equal(12, GlobalData.MapInfo.GetBestWave(2));
            Assert.False(GlobalData.PowerUpInventory.IsPowerupLocked(PowerupData.POWERUP_TYPE.OFFENSIVE, PowerupData.POWERUP_ID.CHAIN_LIGHTNING));
            Assert.Equal(PowerupData.POWERUP_ID.CHAIN_LIGHTNING, GlobalData.PowerLoadOut.offensiveLoadOut[2]);
            Assert.False(GlobalData.Gnomepedia.IsLocked((int)GlobalData.Gnomepedia.EnemyType.PIRATE));
            // GREEN was never unlocked, so this checks that loading unlocks nothing beyond what
            // was saved.
            Assert.True(GlobalData.Gnomepedia.IsLocked((int)GlobalData.Gnomepedia.EnemyType.GREEN));
            Assert.False(GlobalData.UpgradeCardsInventory.IsUpgradeLocked(UpgradeCardData.CARD_ID.ARMOR_PLUS_10));
            Assert.Equal(UpgradeCardData.CARD_ID.ARMOR_PLUS_10, GlobalData.ActiveUpgrades.GetUpgradeId(1));
            Assert.Equal(GameConstants.CART_ARMOR_DEFAULT + 10, GlobalData.PlayerStats.maxLife);
            Assert.False(GlobalData.CartSkins.IsCartSkinLocked("ID_CART_BARREL"));
            Assert.Equal("ID_CART_BARREL", GlobalData.CartSkins.cartSkinEquipped);
            Assert.Equal(0.25f, GlobalData.Settings.GetVolume());
            Assert.Equal(GlobalData.Settings.CONTROL_SCHEME.VIRTUAL_PAD, GlobalData.Settings.GetControlScheme());
        }
    }

    /// <summary>
    /// Each set command fills a debug field, and the matching Set button copies it into
    /// PlayerStats. Give buttons add a fixed amount per click, and ClearCards empties the card
    /// state.
    /// </summary>
    [Fact]
    public void TheDebugMenuSetsTheRunAndGrantsCurrencies()
    {
        using (TestGame g = new TestGame())
        {
            g.Do("wait 4", "press Debug");
            g.Do("set Powerup1 FLAME_THROW");
            g.Do("set Powerup1Amount 4");
            g.Do("set Powerup2 HEAL");
            g.Do("set Powerup2Amount 6");
            g.Do("set WaveCount 8");
            g.Do("set DifficultyModifier 2");
            // A card is unlocked and assigned so that ClearCards has something to remove from both
            // the inventory and the active slots.
            GlobalData.UpgradeCardsInventory.UnlockUpgrade(UpgradeCardData.CARD_ID.ARMOR_PLUS_10);
            GlobalData.ActiveUpgrades.AssignUpgrade(0, UpgradeCardData.CARD_ID.ARMOR_PLUS_10);
            g.Do("click SetPowerup1", "click SetPowerup2", "click SetWave", "click SetDifficulty", "click GiveGold", "click GiveGold",
                "click GiveBadge", "click GiveGem", "click GiveRepairKit", "click GiveSupplyCrate", "click ClearCards");
            Assert.Equal(new[] { PowerupData.POWERUP_ID.FLAME_THROW, PowerupData.POWERUP_ID.HEAL }, GlobalData.PlayerStats.powerUp);
            Assert.Equal(new[] { 4, 6 }, GlobalData.PlayerStats.powerCharges);
            Assert.Equal(8, GlobalData.PlayerStats.currentWave);
            Assert.Equal(2, GlobalData.PlayerStats.difficultyModifier);
            // Two GiveGold clicks make 2000, so each gives 1000. One click each of the others
            // gives 5 gems, 50 repair kits, 50 supply crates and 1 badge.
            Assert.Equal(new long[] { 2000, 5, 50, 50, 1 },
                new[] { C.Type.GOLD, C.Type.GEM, C.Type.REPAIRKIT, C.Type.STOCKCRATE, C.Type.MAP_BADGE }.Select(C.GetCurrency));
            Assert.Empty(GlobalData.UpgradeCardsInventory.cardIdList);
            Assert.All(GlobalData.ActiveUpgrades.cardIdList, id => Assert.Equal(UpgradeCardData.CARD_ID.NONE, id));
            // DebugClose removes the window from the scene, and the Menu button opens it again as
            // a second way in besides Debug.
            g.Do("click DebugClose");
            Assert.Null(GameHost.Find("DebugWindow"));
            g.Do("press Menu");
            Assert.NotNull(GameHost.Find("DebugWindow"));
        }
    }

    /// <summary>
    /// A save file and the TUTORIAL key are created first, so the delete can be seen to remove
    /// them.
    /// </summary>
    [Fact]
    public void DeletingTheSaveDataReloadsTheTitleAndTheGameStartsAsNew()
    {
        using (TestGame g = new TestGame())
        {
            g.Do("wait 4");
            C.AddCurrency(C.Type.GOLD, 500);
            GlobalData.StoreToSaveData();
            PlayerPrefs.SetInt("TUTORIAL", 1);
            Tutorial.LoadTutorialSaveState();
            string save = g.DataPath + "/gamesavedata.gmw";
            Assert.True(File.Exists(save));
            // After DeleteSave the file and the three PlayerPrefs keys are gone, the in-memory
            // gold is zero and the title shows again.
            g.Do("press Debug", "click DeleteSave", "wait 0.1");
            Assert.False(File.Exists(save));
            foreach (string key in new[] { "VOLUME", "CONTROL SCHEME", "TUTORIAL" }) Assert.False(PlayerPrefs.HasKey(key));
            Assert.Equal(0, C.GetCurrency(C.Type.GOLD));
            Assert.Contains("Press any button to start", g.Screen());
            // With the TUTORIAL key gone, Fire1 leads to the tutorial map as on a first run.
            g.Do("press Fire1", "wait 0.01");
            Assert.Equal("map1", Engine.activeScene);
        }
    }
}
