/*
 * Exercises the war room hub and its windows for a returning player. Enter marks the tutorial done
 * and lets a test change GlobalData on the title before the hub is built. Windows are driven by
 * clicks and by Keys, which turns axis moves into hold, release and wait commands. Purchases are
 * checked with exact currency: the funds dialog refuses when short, then the balances fall by the
 * price, and Reload confirms what the save file holds. Cancel at the hub with no window open ends
 * the program.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using C = GlobalData.Currencies;
using P = PowerupData.POWERUP_ID;

/// <summary>The war room: the hub and its windows, reached from the title as a returning player.</summary>
public class WarRoomTests
{
    /// <summary>
    /// Text of the dialog shown when a purchase is refused for lack of currency.
    /// </summary>
    const string FUNDS = "You don't have enough to buy this.";

    /// <summary>A returning player (tutorial done) at the war room; prepare runs on the title, before Fire1.</summary>
    static TestGame Enter(System.Action prepare = null)
    {
        TestGame g = new TestGame();
        // Set after the host has started, so LoadTutorialSaveState is called to load it. This
        // value makes Fire1 lead to the war room instead of the tutorial map.
        PlayerPrefs.SetInt("TUTORIAL", 1023);
        Tutorial.LoadTutorialSaveState();
        g.Do("wait 4");
        // Runs while the title shows, so the hub built after Fire1 reads whatever prepare put into
        // GlobalData.
        if (prepare != null) prepare();
        g.Do("press Fire1", "wait 0.5");
        Assert.Equal("war_room", Engine.activeScene);
        return g;
    }

    /// <summary>What the save file holds: the game's data reloaded from it.</summary>
    static void Reload()
    {
        // Reset comes first so that nothing held in memory survives; every value asserted
        // afterwards must come from the save file.
        GlobalData.Reset();
        GlobalData.LoadFromSaveData();
    }

    static string[] Keys(string axis, float value, int times)
    {
        // Each step is three commands: hold the axis at value, release it to 0, wait 0.2 seconds.
        // For example, Keys("VerticalUI", -1, 3) gives nine commands and three downward moves.
        string[] c = new string[times * 3];
        for (int i = 0; i < times; i++) { c[3 * i] = "hold " + axis + " " + value; c[3 * i + 1] = "hold " + axis + " 0"; c[3 * i + 2] = "wait 0.2"; }
        return c;
    }

    [Fact]
    public void TheHubShowsMapWaveAndPowerUpsAndItsMenusOpenByClickAndByKeysAndCancelQuits()
    {
        using (TestGame g = Enter(() =>
        {
            // Wave 4 and 7 flame throw charges, set on the title, show in the hub text. No
            // defensive power-up is set, so its icon object does not exist.
            GlobalData.PlayerStats.currentWave = 4;
            GlobalData.PlayerStats.powerUp[0] = P.FLAME_THROW;
            GlobalData.PlayerStats.powerCharges[0] = 7;
        }))
        {
            string s = g.Screen();
            Assert.Contains("Active Map: Freija's Barn\nWaves\n4\n7\n", s);
            Assert.Equal("Flame Throw icon", GameHost.Find("PowerUpOffensive").GetComponent<Image>().sprite.name);
            Assert.Null(GameHost.Find("PowerUpDefensive"));
            g.Do("click Customization", "wait 0.3");
            Assert.Contains("Carts\nPower-ups\nUpgrades\nBack\n", g.Screen());
            Assert.Null(GameHost.Find("Maps"));
            // Three steps down and Submit lead back to the hub's menu. Two more steps and Submit
            // bring up Carts again, using keys alone.
            g.Do(Keys("VerticalUI", -1, 3));
            g.Do("press Submit", "wait 0.3");
            Assert.Contains("Maps\nMarket\nCustomize\nGnomepedia\nPlay\n", g.Screen());
            g.Do(Keys("VerticalUI", -1, 2));
            g.Do("press Submit", "wait 0.3");
            Assert.NotNull(GameHost.Find("Carts"));
            g.Do("click Back", "wait 0.3", "press Cancel");
            Assert.True(g.Host.Finished);
        }
    }

    [Fact]
    public void TheMarketSaysComingSoonUntilItsDialogIsClosed()
    {
        using (TestGame g = Enter())
        {
            // With the Coming soon dialog open, Cancel does not end the program; only after
            // DialogClose does Cancel at the hub quit.
            g.Do("click Market", "wait 0.1");
            Assert.Contains("Warning\nComing soon!\nClose\n", g.Screen());
            g.Do("press Cancel", "wait 0.1");
            Assert.False(g.Host.Finished);
            g.Do("click Market", "wait 0.1", "click DialogClose", "wait 0.1");
            Assert.DoesNotContain("Coming soon!", g.Screen());
            g.Do("press Cancel");
            Assert.True(g.Host.Finished);
        }
    }

    [Fact]
    public void MapSelectShowsEachMapAndUnlocksALockedOneOnlyWithEnoughGoldGemsAndBadges()
    {
        using (TestGame g = Enter())
        {
            // PreviousMap from the selected Freija's Barn shows Kodama Port, locked, with no best
            // score or wave. Two NextMap clicks go on to Desert Hideout, which is map 1.
            g.Do("click Maps", "wait 0.3", "click PreviousMap");
            string s = g.Screen();
            Assert.Contains("Kodama Port\n", s);
            Assert.Contains("Best Score\nN/A\nBest Wave\nN/A\nWaves\n20\nOffensive\n30%\n(+0)\n", s);
            Assert.Contains("Unlock\n", s);
            g.Do("click NextMap", "click NextMap");
            Assert.Contains("Desert Hideout\n", g.Screen());
            // 500 gold, 2 gems and 1 badge are refused with nothing spent. One more gem is enough,
            // and all three then drop to 0, so this unlock costs 500 gold, 3 gems and 1 badge.
            C.AddCurrency(C.Type.GOLD, 500);
            C.AddCurrency(C.Type.GEM, 2);
            C.AddCurrency(C.Type.MAP_BADGE, 1);
            g.Do("click ConfirmMap", "wait 0.1", "click DialogYes", "wait 0.1");
            Assert.Contains(FUNDS, g.Screen());
            Assert.Equal(500, C.GetCurrency(C.Type.GOLD));
            Assert.True(GlobalData.MapInfo.IsLocked(1));
            g.Do("click DialogClose", "wait 0.1");
            C.AddCurrency(C.Type.GEM, 1);
            g.Do("click ConfirmMap", "wait 0.1", "press Submit", "wait 0.1");
            Assert.Equal(new long[] { 0, 0, 0 }, new[] { C.GetCurrency(C.Type.GOLD), C.GetCurrency(C.Type.GEM), C.GetCurrency(C.Type.MAP_BADGE) });
            Assert.False(GlobalData.MapInfo.IsLocked(1));
            // The reload shows the unlock is already in the save file.
            Reload();
            Assert.False(GlobalData.MapInfo.IsLocked(1));
        }
    }

    [Fact]
    public void ByKeysTheMapSelectMovesToTheNextMapAndConfirmsIt()
    {
        using (TestGame g = Enter(() => GlobalData.MapInfo.Unlock(1)))
        {
            // Submit on the hub with nothing moved opens the map select. The key moves and Submits
            // below are expected to end with Desert Hideout selected and named on the hub.
            g.Do("press Submit", "wait 0.5");
            g.Do(Keys("HorizontalUI", 1, 1));
            g.Do("press Submit", "wait 0.1");
            Assert.Contains("Desert Hideout\n", g.Screen());
            g.Do(Keys("HorizontalUI", -1, 1));
            g.Do("press Submit", "wait 1.5");
            Assert.Equal(MapTable.MAP_ID.MAP_DESERT_HIDEOUT, GlobalData.GetSelectedMapId());
            Assert.Contains("Active Map: Desert Hideout\n", g.Screen());
        }
    }

    [Fact]
    public void ChoosingAnotherMapDuringARunAsksToResetProgressAndTheHubThenShowsThatMap()
    {
        // Score 900 and wave 5 make a run in progress, which brings up the reset dialog. Map 2 is
        // unlocked so it can be chosen.
        using (TestGame g = Enter(() =>
        {
            GlobalData.MapInfo.Unlock(2);
            GlobalData.PlayerStats.score = 900;
            GlobalData.PlayerStats.currentWave = 5;
        }))
        {
            g.Do("click Maps", "wait 0.3", "click PreviousMap", "click ConfirmMap", "wait 0.1");
            Assert.Contains("Confirm\nChanging maps will reset your current progress. Continue?\nYes\nNo\n", g.Screen());
            // No keeps Freija's Barn. Yes then selects Kodama Port, zeroes the score and shows the
            // hub at wave 1.
            g.Do("click DialogNo", "wait 0.1");
            Assert.Equal(MapTable.MAP_ID.MAP_FREIJAS_BARN, GlobalData.GetSelectedMapId());
            g.Do("click ConfirmMap", "wait 0.1", "click DialogYes", "wait 1.5");
            Assert.Equal(MapTable.MAP_ID.MAP_KODAMA_PORT, GlobalData.GetSelectedMapId());
            Assert.Equal(0, GlobalData.PlayerStats.score);
            Assert.Contains("Active Map: Kodama Port\nWaves\n1\n", g.Screen());
        }
    }

    [Fact]
    public void ThePowerUpShopUnlocksWithEnoughGoldAndAssignsToTheActiveLoadOutSlotSavedOnClose()
    {
        using (TestGame g = Enter())
        {
            // PowerUp3 is the fourth of nine offensive entries, Electro Orb; with no gold its
            // unlock is refused.
            g.Do("click Customization", "wait 0.3", "click PowerUp", "wait 0.3", "click PowerUp3");
            Assert.Contains("4 of 9\nOffensive\nElectro Orb\n", g.Screen());
            g.Do("click UnlockPowerUp", "wait 0.1");
            Assert.Contains(FUNDS, g.Screen());
            g.Do("click DialogClose", "wait 0.1");
            C.AddCurrency(C.Type.GOLD, 1000);
            // After 1000 gold is added, RB switches to the defensive list and three steps down
            // reach Shell. Submit unlocks it for 300, leaving 700.
            g.Do("press Gamepad_RB", "wait 0.2");
            g.Do(Keys("VerticalUI", -1, 3));
            Assert.Contains("4 of 10\nDefensive\nShell\n", g.Screen());
            g.Do("press Submit", "wait 0.2");
            Assert.Equal(700, C.GetCurrency(C.Type.GOLD));
            // Two steps right and Submit put Shell into the third defensive slot. After Cancel
            // closes the menu, the reload shows both the unlock and the load-out saved, while
            // Electro Orb stays locked.
            g.Do(Keys("HorizontalUI", 1, 2));
            g.Do("press Submit", "wait 0.2", "press Cancel", "wait 0.3");
            Assert.Null(GameHost.Find("PowerUpMenu"));
            Reload();
            Assert.False(GlobalData.PowerUpInventory.IsPowerupLocked(PowerupData.POWERUP_TYPE.DEFENSIVE, P.SHELL));
            Assert.Equal(new[] { P.HEAL, P.RESTOCK, P.SHELL }, GlobalData.PowerLoadOut.defensiveLoadOut);
            Assert.True(GlobalData.PowerUpInventory.IsPowerupLocked(PowerupData.POWERUP_TYPE.OFFENSIVE, P.ELECTRO_ORB));
        }
    }

    [Fact]
    public void UpgradeCardsUnlockWithAllThreeCurrenciesOneCardAFaceAndApplyOnClose()
    {
        using (TestGame g = Enter())
        {
            // 700 gold and 3 repair kits are not enough for ARMOR_PLUS_20 but are enough for
            // ARMOR_PLUS_10. That purchase leaves 200 and 1, a price of 500 gold and 2 kits.
            C.AddCurrency(C.Type.GOLD, 700);
            C.AddCurrency(C.Type.REPAIRKIT, 3);
            g.Do("click Customization", "wait 0.3", "click Upgrades", "wait 0.3", "click UpgradeSlot0", "wait 0.3");
            Assert.Contains("Page 1/2\n>\n", g.Screen());
            g.Do("click CardSlot2", "click CardUnlockDetails", "wait 0.1", "click UnlockCard", "wait 0.1");
            Assert.Contains(FUNDS, g.Screen());
            Assert.True(GlobalData.UpgradeCardsInventory.IsUpgradeLocked(UpgradeCardData.CARD_ID.ARMOR_PLUS_20));
            g.Do("click DialogClose", "click CloseCardInfo", "wait 0.1", "click CardSlot1", "click CardUnlockDetails", "wait 0.1",
                "click UnlockCard", "click EquipCard", "wait 0.5");
            Assert.Equal(new long[] { 200, 1 }, new[] { C.GetCurrency(C.Type.GOLD), C.GetCurrency(C.Type.REPAIRKIT) });
            Assert.Equal(UpgradeCardData.CARD_ID.ARMOR_PLUS_10, GlobalData.ActiveUpgrades.GetUpgradeId(0));
            // Two more cards are unlocked directly. Assigning at once in slot 1 is refused, since
            // a card of that face sits in slot 0. The ATHOS tab's card then goes there, and
            // ARMOR_PLUS_5 replaces the removed card in slot 0.
            GlobalData.UpgradeCardsInventory.UnlockUpgrade(UpgradeCardData.CARD_ID.ARMOR_PLUS_5);
            GlobalData.UpgradeCardsInventory.UnlockUpgrade(UpgradeCardData.CARD_ID.BARN_PLUS_30);
            g.Do("click UpgradeSlot1", "wait 0.3", "click AssignCard", "wait 0.1");
            Assert.Contains("A card with this face is already assigned.", g.Screen());
            g.Do("click DialogClose", "click TabATHOS", "click CardSlot1", "click AssignCard", "wait 0.5");
            g.Do("click UpgradeSlot0", "click RemoveCard", "click UpgradeSlot0", "wait 0.3", "click AssignCard", "wait 0.5");
            Assert.Equal(UpgradeCardData.CARD_ID.ARMOR_PLUS_5, GlobalData.ActiveUpgrades.GetUpgradeId(0));
            // Inside the menu the bars still read 30/30. Once Cancel closes it, the cards apply:
            // +5 armor makes 35 and +30 stock makes 60 on the maximums.
            Assert.Contains("Armor\n30/30\nStock\n30/30\n", g.Screen());
            g.Do("press Cancel", "wait 0.3");
            Assert.Contains("Armor\n30/35\nStock\n30/60\n", g.Screen());
            Reload();
            Assert.Equal(new[] { UpgradeCardData.CARD_ID.ARMOR_PLUS_5, UpgradeCardData.CARD_ID.BARN_PLUS_30 },
                GlobalData.ActiveUpgrades.cardIdList.GetRange(0, 2).ToArray());
        }
    }

    [Fact]
    public void ByKeysTheDeckStepsBackToThePreviousPagesLastCardAndAFaceWithNoCardsHasNoneToOpen()
    {
        // Removes every KIKI card from the data factory's list before the hub is built, so the
        // KIKI tab has no cards.
        using (TestGame g = Enter(() => Grid.dataFactory.upgradeCardsList.RemoveAll(c => c.face == UpgradeCardData.CARD_FACE.KIKI)))
        {
            g.Do("click Customization", "wait 0.3", "click Upgrades", "wait 0.3", "click UpgradeSlot0", "wait 0.3");
            // Four steps right and one back left must land on the previous page's last card, whose
            // info lists 600 gold, 2 repair kits and 1 supply crate.
            g.Do(Keys("HorizontalUI", 1, 4));
            g.Do(Keys("HorizontalUI", -1, 1));
            g.Do("press Submit", "wait 0.3");
            Assert.Contains("Gold\n600\nRepair kits\n2\nSupply crates\n1\n", g.Screen());
            // Do returns only what was printed during its own commands, so log gathers the KIKI
            // steps' output alone. With no cards there, Submit must neither throw nor open
            // CardInfo.
            string log = g.Do("click CloseCardInfo", "wait 0.3", "click TabKIKI");
            log += g.Do(Keys("HorizontalUI", 1, 4));
            log += g.Do("press Submit", "wait 0.3");
            Assert.DoesNotContain("Exception", log);
            Assert.Null(GameHost.Find("CardInfo"));
        }
    }

    [Fact]
    public void CartSkinsUnlockOnlyWithEnoughGoldAndGemsAndTheEquippedOneIsSaved()
    {
        using (TestGame g = Enter())
        {
            // With 1000 gold and 4 gems, the skin three steps right is refused and stays locked.
            // The Barrel, at 300 gold, leaves 700.
            C.AddCurrency(C.Type.GOLD, 1000);
            C.AddCurrency(C.Type.GEM, 4);
            g.Do("click Customization", "wait 0.3", "click Carts", "wait 0.3");
            Assert.Contains("Default\nEquipped\nBarrel\nGold\n300\nUnlock\n", g.Screen());
            g.Do(Keys("HorizontalUI", 1, 3));
            g.Do("press Submit", "wait 0.1");
            Assert.Contains(FUNDS, g.Screen());
            Assert.True(GlobalData.CartSkins.IsCartSkinLocked("ID_CART_MUSHROOM"));
            // After the refusal the Barrel is unlocked and equipped, which moves Equipped from
            // Default to Barrel; CloseCarts saves what the reload reads.
            g.Do("click DialogClose", "wait 0.1", "click UnlockSkin", "click EquipSkin");
            Assert.Equal(700, C.GetCurrency(C.Type.GOLD));
            Assert.Contains("Default\nAssign\nBarrel\nGold\n300\nEquipped\n", g.Screen());
            g.Do("click CloseCarts", "wait 0.3");
            Reload();
            Assert.Equal("ID_CART_BARREL", GlobalData.CartSkins.cartSkinEquipped);
            Assert.False(GlobalData.CartSkins.IsCartSkinLocked("ID_CART_BARREL"));
        }
    }

    [Fact]
    public void TheGnomepediaHidesUnmetEnemiesAndDescribesMetOnes()
    {
        using (TestGame g = Enter(() => GlobalData.Gnomepedia.Unlock((int)GlobalData.Gnomepedia.EnemyType.ENGINEER)))
        {
            // GREEN was never met, so every field reads ???. The unlocked ENGINEER shows its name,
            // score 30, speed Slow, description and special, and it is the only one named among
            // its grid neighbours.
            g.Do("click Gnomepedia", "wait 0.3", "click EnemyGREEN");
            Assert.Contains("Name\n???\nScore\n???\nSpeed\n???\n???\n", g.Screen());
            g.Do("click EnemyENGINEER");
            string s = g.Screen();
            Assert.Contains("???\nEngineer\n???\n", s);
            Assert.Contains("Name\nEngineer\nScore\n30\nSpeed\nSlow\n", s);
            Assert.Contains(StringTable.StringById("ID_ENEMY_DESC_ENGINEER") + "\n" + StringTable.StringById("ID_ENEMY_SPECIAL_BUILDER") + "\nClose\n", s);
            g.Do("press Cancel", "wait 0.3");
            Assert.Null(GameHost.Find("GnomepediaWindow"));
        }
    }

    [Fact]
    public void ByKeysTheGnomepediaMovesAlongARowAndDownAColumn()
    {
        using (TestGame g = Enter(() => { GlobalData.Gnomepedia.Unlock(1); GlobalData.Gnomepedia.Unlock(6); }))
        {
            // Three steps down and Submit open the Gnomepedia on a locked entry. One step right
            // reaches Blue Gnome; back left and one down reach Tinker. After key use, AutoScroll
            // is still off two seconds later.
            g.Do(Keys("VerticalUI", -1, 3));
            g.Do("press Submit", "wait 0.5");
            Text name = GameHost.Find("EnemyName").GetComponent<Text>();
            Assert.Equal("???", name.text);
            g.Do(Keys("HorizontalUI", 1, 1));
            Assert.Equal("Blue Gnome", name.text);
            g.Do(Keys("HorizontalUI", -1, 1));
            g.Do(Keys("VerticalUI", -1, 1));
            Assert.Equal("Tinker", name.text);
            g.Do("wait 2");
            Assert.False(GameHost.Find("GnomepediaWindow").GetComponent<GnomepediaControls>().AutoScroll);
        }
    }

    [Fact]
    public void ARepairKitOrSupplyCrateAddsTenPercentAndWithNoneTheGameRefuses()
    {
        // Armor 12 and stock 20 of 30. One repair kit adds 3, a tenth of 30, for 15, and the
        // second Repair with no kits left is refused. With two supply crates, stock ends at 26,
        // two steps of 3.
        using (TestGame g = Enter(() => { GlobalData.PlayerStats.life = 12; GlobalData.PlayerStats.stock = 20; }))
        {
            C.AddCurrency(C.Type.REPAIRKIT, 1);
            g.Do("click Repair", "click Repair", "press Gamepad_RB", "wait 0.1");
            Assert.Contains("Armor\n15/30\nStock\n20/30\n", g.Screen());
            Assert.Equal(0, C.GetCurrency(C.Type.REPAIRKIT));
            C.AddCurrency(C.Type.STOCKCRATE, 2);
            g.Do("press Gamepad_RB", "wait 0.1", "click Restock");
            Assert.Contains("Armor\n15/30\nStock\n26/30\n", g.Screen());
        }
    }

    [Fact]
    public void AltOpensTheSettingsWhoseVolumeAndControlSchemeAreKeptAndClosingReturnsToTheHub()
    {
        using (TestGame g = Enter())
        {
            // Alt opens settings. The Volume slider is set directly, then Virtual Pad is chosen
            // and Credits opened.
            g.Do("press Alt", "wait 0.3");
            Assert.Contains("Settings\nVolume\nControl\nVirtual Pad\nTouchscreen\nControls\nCredits\nTutorial\nClose\n", g.Screen());
            GameHost.Find("Volume").GetComponent<Slider>().value = 0.4f;
            g.Do("click VirtualPad", "click Credits");
            Assert.Contains("Settings\nCredits\nBack\n", g.Screen());
            // After Credits and Controls are left and settings closed, volume and scheme are in
            // PlayerPrefs and the volume is on AudioListener.
            g.Do("press Cancel", "click Controls", "click PauseBack", "click PauseClose", "wait 0.3");
            Assert.Equal(0.4f, PlayerPrefs.GetFloat("VOLUME"));
            Assert.Equal((int)GlobalData.Settings.CONTROL_SCHEME.VIRTUAL_PAD, PlayerPrefs.GetInt("CONTROL SCHEME"));
            Assert.Equal(0.4f, AudioListener.volume);
            g.Do("press Cancel");
            Assert.True(g.Host.Finished);
        }
    }

    [Fact]
    public void PlaySavesAndLoadsTheLevelWithTheChosenMap()
    {
        // Map 1 is unlocked and selected on the title. Play writes the save file before map1
        // loads, and the reload reads Desert Hideout back as the selected map.
        using (TestGame g = Enter(() => { GlobalData.MapInfo.Unlock(1); GlobalData.SelectMapId(MapTable.MAP_ID.MAP_DESERT_HIDEOUT); }))
        {
            g.Do("click Play", "wait 0.5");
            Assert.Equal("map1", Engine.activeScene);
            Assert.True(File.Exists(g.DataPath + "/gamesavedata.gmw"));
            Reload();
            Assert.Equal(MapTable.MAP_ID.MAP_DESERT_HIDEOUT, GlobalData.GetSelectedMapId());
        }
    }
}
