/*
 * Drives a level through scripted TestGame commands and checks it by its HUD, its screen text and
 * game state: the wave intro, cart moves under each control scheme, firing and reload, enemies and
 * loot, wave and checkpoint progress, the continue window and ads, game over, the star rating and
 * pause. Every test starts its game through Play, which writes the tutorial and control-scheme
 * prefs, waits through the start, runs an optional prepare hook in the war room, clicks Play and
 * runs the level for a set time. Level, CartY and Enemies look their objects up again on each
 * access. Tests force outcomes by writing GlobalData.PlayerStats and enemy lives directly, and
 * dispose of each TestGame through using.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using C = GlobalData.Currencies;

/// <summary>A level (map1) as a returning player plays it from the war room's Play.</summary>
public class LevelTests
{
    /// <summary>
    /// A returning player (tutorials done) with the given control scheme; prepare runs in the war room,
    /// then Play; the level runs until just after GO.
    /// </summary>
    internal static TestGame Play(int scheme = 1, Action prepare = null, float run = 9)
    {
        TestGame g = new TestGame();
        PlayerPrefs.SetInt("TUTORIAL", 1023);
        // Scheme 1 gives a touch_pad and no button_up, and scheme 2 gives no touch_pad, as the
        // tests below check.
        PlayerPrefs.SetInt("CONTROL SCHEME", scheme);
        Tutorial.LoadTutorialSaveState();
        // prepare runs after this wait and press and before Play is clicked, so values it sets,
        // such as currentWave = 5, are in place when the level loads.
        g.Do("wait 4", "press Fire1", "wait 0.5");
        if (prepare != null) prepare();
        g.Do("click Play", "wait " + run);
        return g;
    }

    internal static LevelManager Level { get { return GameHost.Find("LevelManager").GetComponent<LevelManager>(); } }
    internal static float CartY { get { return GameHost.Find("cage").transform.position.y; } }
    internal static Enemy[] Enemies() { return Engine.SceneObjects().SelectMany(r => r.GetComponentsInChildren<Enemy>()).ToArray(); }
    /// <summary>
    /// Counts only active objects named as instantiated bullet copies, so a spent bullet that is
    /// deactivated drops out of the count.
    /// </summary>
    static int Shots() { return Engine.SceneObjects().Count(o => o.name == "bullet(Clone)" && o.activeInHierarchy); }
    static float Bar(string name) { return GameHost.Find(name).GetComponent<Image>().fillAmount; }

    /// <summary>Fells every enemy on the field (as hits that take their last life) each second, for the given time or until the wave ends.</summary>
    internal static void Fell(TestGame g, int seconds)
    {
        // The phase is checked before each pass, so felling stops as soon as the wave leaves PLAY,
        // and Fell(g, 20) waits at most 20 s. Zeroing lives on every pass also catches enemies
        // that arrived during the last wait.
        for (int i = 0; i < seconds && Level.CurrentPhase == LevelManager.Phase.PLAY; i++)
        {
            foreach (Enemy e in Enemies()) e.collideablePart.life = 0;
            g.Do("wait 1");
        }
    }

    [Fact]
    public void ALevelStartsWithTheWaveNumberThenReadySetGoAndTheHudShowsItsBars()
    {
        // run: 4 returns before READY. The waits below, 1.8 + 1.6 + 1.5 = 4.9 s, bring the level
        // to 8.9 s, just short of the default run of 9, when GO has just shown and the phase is
        // PLAY.
        using (TestGame g = Play(run: 4))
        {
            Assert.Equal(LevelManager.Phase.WAIT, Level.CurrentPhase);
            Assert.Equal("1", GameHost.Find("wave_counter_text").GetComponent<Text>().text);
            Assert.Contains("READY", g.Do("wait 1.8", "screen"));
            Assert.Contains("SET", g.Do("wait 1.6", "screen"));
            Assert.Contains("GO!", g.Do("wait 1.5", "screen"));
            Assert.Equal(LevelManager.Phase.PLAY, Level.CurrentPhase);
            Assert.Equal("1", GameHost.Find("wave_text").GetComponent<Text>().text);
            Assert.Equal(1f, Bar("life_bar"));
            Assert.Equal(1f, Bar("stock_bar"));
            // Between 1 and 4 enemies are queued, and the bar shows that count out of 5 to three
            // places: 3 queued gives 0.6.
            int queued = int.Parse(GameHost.Find("enemy_count_text").GetComponent<Text>().text);
            Assert.InRange(queued, 1, 4);
            Assert.Equal(queued / 5f, Bar("enemy_count_bar"), 3);
        }
    }

    [Fact]
    public void TheCartFollowsSwipesOnTheTouchPadAndTheRopeStopsItAtBothEnds()
    {
        using (TestGame g = Play())
        {
            Assert.Null(GameHost.Find("button_up"));
            // A drag of 0, -150 settles the cart near -100 (-102 to -98). A further 540 down ends
            // at the lower stop, -212 to -205, and 540 up ends at the upper stop, 199 to 205.
            g.Do("drag touch_pad 0 -150", "wait 3");
            Assert.InRange(CartY, -102, -98);
            g.Do("drag touch_pad 0 -540", "wait 3");
            Assert.InRange(CartY, -212, -205);
            g.Do("drag touch_pad 0 540", "wait 4");
            Assert.InRange(CartY, 199, 205);
        }
    }

    [Fact]
    public void UnderTheKeyboardSchemeTheVerticalAxisAndTheUpDownButtonsMoveTheCart()
    {
        using (TestGame g = Play(2))
        {
            Assert.Null(GameHost.Find("touch_pad"));
            // Two seconds of Vertical at -1 bring the cart to 95..110, and two seconds up with
            // Speed Boost held reach the upper stop, 199..205. Ten seconds on button_down reach
            // the lower stop, and one second on button_up lifts the cart to -165..-155, about 50
            // above it.
            g.Do("hold Vertical -1", "wait 2", "hold Vertical 0");
            Assert.InRange(CartY, 95, 110);
            g.Do("hold Speed Boost 1", "hold Vertical 1", "wait 2", "hold Vertical 0", "hold Speed Boost 0");
            Assert.InRange(CartY, 199, 205);
            g.Do("down button_down", "wait 10");
            Assert.InRange(CartY, -212, -205);
            g.Do("up button_down", "down button_up", "wait 1", "up button_up");
            Assert.InRange(CartY, -165, -155);
        }
    }

    [Fact]
    public void VirtualPadChosenInThePauseMenuShowsTheUpDownButtonsThatMoveTheCartAndADoubleTapBoosts()
    {
        using (TestGame g = Play())
        {
            g.Do("press Pause", "wait 1", "click VirtualPad", "click PauseClose", "wait 1");
            Assert.Null(GameHost.Find("touch_pad"));
            float top = CartY;
            // One second on button_down moves the cart 48 to 53 below its start, and two seconds
            // on button_up bring it back to within 1 of that start. A down, up, down tap and then
            // a one-second hold move it 148 to 155 down, about three times the single-press
            // distance.
            g.Do("down button_down", "wait 1", "up button_down");
            Assert.InRange(CartY, top - 53, top - 48);
            g.Do("wait 1", "down button_up", "wait 2", "up button_up", "wait 1");
            Assert.InRange(CartY, top - 1, top + 1);
            g.Do("down button_down", "up button_down", "down button_down", "wait 1", "up button_down");
            Assert.InRange(CartY, top - 155, top - 148);
        }
    }

    [Fact]
    public void FiringSpendsTheThreeShotMagazineAtTheCooldownAndReloadRefillsIt()
    {
        using (TestGame g = Play())
        {
            // The press fires at once, leaving bulletCount at 2 with one bullet active. After 0.3
            // s no second shot has fired, but by 0.4 s one has, so the cooldown ends between the
            // two. Two seconds after release the magazine is back to 3 and no bullet is still
            // active.
            g.Do("down button_fire");
            Assert.Equal(2, CageControls.bulletCount);
            Assert.Equal(1, Shots());
            g.Do("wait 0.3");
            Assert.Equal(1, Shots());
            g.Do("wait 0.1");
            Assert.Equal(2, Shots());
            g.Do("up button_fire", "wait 2");
            Assert.Equal(3, CageControls.bulletCount);
            Assert.Equal(0, Shots());
        }
        using (TestGame g = Play(2))
        {
            // Under scheme 2, a single pulse of the Fire1 axis fires one shot and leaves 2.
            g.Do("hold Fire1 1", "hold Fire1 0");
            Assert.Equal(2, CageControls.bulletCount);
            Assert.Equal(1, Shots());
        }
    }

    [Fact]
    public void EnemiesParachuteDownRunToTheBarnStealAndShotOnesScoreLootAndCountInTheSummary()
    {
        using (TestGame g = Play(2))
        {
            Assert.True(GlobalData.Gnomepedia.IsLocked((int)GlobalData.Gnomepedia.EnemyType.GREEN) == false);
            // After 2 s at least one enemy is in an animator state tagged PARACHUTE, and 12 s
            // later stock is below 30. The cart is then held down for 9 s with Fire1 held; over
            // the next 20 s the score reaches at least 10, the log shows a death and gold reaches
            // at least 5.
            g.Do("wait 2");
            Assert.Contains(Enemies(), e => e.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsTag("PARACHUTE"));
            g.Do("wait 12");
            Assert.True(GlobalData.PlayerStats.stock < 30);
            g.Do("hold Vertical -1", "wait 9", "hold Fire1 1");
            string log = g.Do("wait 20");
            Assert.True(GlobalData.PlayerStats.score >= 10);
            Assert.Contains("has died", log);
            Assert.True(C.GetCurrency(C.Type.GOLD) >= 5);
            // Single throws unless the summary, counting inactive children, holds exactly one
            // enemy cell; that cell's count lies between 1 and its total.
            UISummaryEnemyCell greens = Grid.levelSummary.summaryWindow.GetComponentsInChildren<UISummaryEnemyCell>(true).Single();
            Assert.InRange(greens.count, 1, greens.total);
        }
    }

    [Fact]
    public void AClearedWaveStartsTheNextAndACheckpointGoesThroughTheSummaryToTheIntermission()
    {
        using (TestGame g = Play())
        {
            // Clearing wave 1 sets currentWave to 2 at once. After a further 5.1 s the HUD reads 2
            // and the next wave waits for its intro.
            Fell(g, 20);
            Assert.Equal(2, GlobalData.PlayerStats.currentWave);
            g.Do("wait 5.1");
            Assert.Equal("2", GameHost.Find("wave_text").GetComponent<Text>().text);
            Assert.Equal(LevelManager.Phase.WAIT, Level.CurrentPhase);
        }
        using (TestGame g = Play(1, () => GlobalData.PlayerStats.currentWave = 5))
        {
            // Starting at wave 5, clearing it shows Victory. Once SummaryNext is clicked, the game
            // lands in the war room's intermission, and Play from there resumes at wave 6.
            Fell(g, 30);
            Assert.Contains("Victory!", g.Do("wait 5.2", "screen"));
            g.Do("wait 8", "click SummaryNext", "wait 4");
            Assert.Equal("war_room", Engine.activeScene);
            Assert.Equal(WarRoom.MODE.INTERMISSION, WarRoom.mode);
            Assert.Contains("Ready", g.Screen());
            g.Do("click Play", "wait 6");
            Assert.Equal("6", GameHost.Find("wave_counter_text").GetComponent<Text>().text);
        }
    }

    [Fact]
    public void PastTheMapsLastWaveTheDifficultyRisesAndTheBadgeIsGiven()
    {
        using (TestGame g = Play(1, () => GlobalData.PlayerStats.currentWave = 10))
        {
            // Starting at wave 10, clearing it shows Congratulations, raises difficultyModifier to
            // 1 and sets currentWave back to 1. After RewardClose one map badge has been credited
            // and Victory is on screen.
            Fell(g, 40);
            Assert.Contains("Congratulations", g.Do("wait 2.2", "screen"));
            Assert.Equal(1, GlobalData.PlayerStats.difficultyModifier);
            Assert.Equal(1, GlobalData.PlayerStats.currentWave);
            g.Do("click RewardClose", "wait 3");
            Assert.Equal(1, C.GetCurrency(C.Type.MAP_BADGE));
            Assert.Contains("Victory!", g.Screen());
        }
    }

    [Fact]
    public void AtNoLifeTheContinueWindowSellsARefillForTwoThenFourGemsAndRefusesWhenTooFew()
    {
        using (TestGame g = Play(1, () => C.AddCurrency(C.Type.GEM, 7)))
        {
            // With 7 gems, life 0 freezes time and offers a refill for 2. No ad has been made
            // ready, so WatchAd is disabled. Two clicks spend only 2 gems (7 to 5) and restore
            // life to 30. Stock 0 reopens the window at 4 gems (5 to 1). At the next life 0 the
            // price is 6, so the click is refused and 1 gem remains; closing the window ends in
            // GAME OVER.
            GlobalData.PlayerStats.life = 0;
            g.Do("wait 1");
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("Continue?\n2\n", g.Screen());
            Assert.False(GameHost.Find("WatchAd").GetComponent<Button>().interactable);
            g.Do("click UseGems", "click UseGems", "wait 4");
            Assert.Equal(5, C.GetCurrency(C.Type.GEM));
            Assert.Equal(30f, GlobalData.PlayerStats.life);
            Assert.Equal(LevelManager.Phase.PLAY, Level.CurrentPhase);
            GlobalData.PlayerStats.stock = 0;
            g.Do("wait 1");
            Assert.Contains("Continue?\n4\n", g.Screen());
            g.Do("click UseGems", "wait 4");
            Assert.Equal(1, C.GetCurrency(C.Type.GEM));
            GlobalData.PlayerStats.life = 0;
            g.Do("wait 1", "click UseGems", "wait 1");
            Assert.Equal(1, C.GetCurrency(C.Type.GEM));
            Assert.Contains("Continue?\n6\n", g.Screen());
            g.Do("click ContinueClose", "wait 1");
            Assert.Contains("GAME OVER", g.Screen());
        }
    }

    [Fact]
    public void AReadyAdThatIsWatchedToTheEndGrantsTheContinueAndASkippedOneDoesNot()
    {
        using (TestGame g = Play(1))
        {
            GlobalData.PlayerStats.life = 0;
            // A Skipped result grants nothing: time stays frozen and WatchAd is disabled
            // afterwards. Once the placement is ready as Finished, a click 0.1 s later refills
            // life to 30 and play resumes.
            Monetization.SetReady(GameConstants.AD_PLACEMENT_CONTINUE, ShowResult.Skipped);
            g.Do("wait 1", "click WatchAd", "wait 1");
            Assert.Equal(0f, Time.timeScale);
            Assert.False(GameHost.Find("WatchAd").GetComponent<Button>().interactable);
            Monetization.SetReady(GameConstants.AD_PLACEMENT_CONTINUE, ShowResult.Finished);
            g.Do("wait 0.1", "click WatchAd", "wait 4");
            Assert.Equal(30f, GlobalData.PlayerStats.life);
            Assert.Equal(LevelManager.Phase.PLAY, Level.CurrentPhase);
        }
    }

    [Fact]
    public void GameOverShowsTheSummaryCreditsRewardsKeepsTheBestAndResetsTheRun()
    {
        using (TestGame g = Play(1, () => GlobalData.PlayerStats.currentWave = 3))
        {
            // Score 120 and stock 0 at wave 3 open the continue window, and closing it gives GAME
            // OVER. Eight seconds later the summary reads Defeat with score 120 and 3 waves, shows
            // a 130 line, and gold is at least 130. Back in the war room, map 0 keeps best score
            // 120 and best wave 3, while currentWave returns to 1 and score to 0.
            GlobalData.PlayerStats.score = 120;
            GlobalData.PlayerStats.stock = 0;
            g.Do("wait 1", "click ContinueClose", "wait 1");
            Assert.Contains("GAME OVER", g.Screen());
            g.Do("wait 8");
            string s = g.Screen();
            Assert.Contains("Defeat\nScore\n120\nWaves\n3\n", s);
            Assert.Contains("130\n", s);
            Assert.True(C.GetCurrency(C.Type.GOLD) >= 130);
            g.Do("click SummaryNext", "wait 4");
            Assert.Equal("war_room", Engine.activeScene);
            Assert.Equal(120, GlobalData.MapInfo.GetBestScore(0));
            Assert.Equal(3, GlobalData.MapInfo.GetBestWave(0));
            Assert.Equal(1, GlobalData.PlayerStats.currentWave);
            Assert.Equal(0, GlobalData.PlayerStats.score);
        }
    }

    [Fact]
    public void TheSummaryRatesStarsByTheShareOfEnemiesShot()
    {
        // Each pass plays a fresh game with run 12. When shooting, Fell runs for up to 3 s and the
        // remaining enemies are then zeroed, which rates 3 filled stars. Without shooting, the
        // loop below changes nothing and the rating is 1 star. Life 0 and ContinueClose end the
        // run, so the summary is up after 12 s.
        foreach (bool shoot in new[] { true, false })
            using (TestGame g = Play(1, null, 12))
            {
                if (shoot) Fell(g, 3);
                foreach (Enemy e in Enemies()) if (shoot) e.collideablePart.life = 0;
                GlobalData.PlayerStats.life = 0;
                g.Do("wait 1", "click ContinueClose", "wait 12");
                Assert.Equal(shoot ? 3 : 1, Grid.levelSummary.summaryWindow.stars.Count(a => a.GetBool("FILL")));
            }
    }

    [Fact]
    public void PauseFreezesThePlayClosingResumesAndQuitConfirmedGoesToTheTitle()
    {
        using (TestGame g = Play())
        {
            g.Do("press Pause", "wait 1");
            Assert.True(LevelManager.IsPaused);
            // Tick is read while paused: it is unchanged after 2 s with the Pause screen up, and
            // it has grown once Pause is pressed again. button_pause pauses too, and a confirmed
            // quit lands on the title with timeScale back at 1.
            float tick = LevelManager.Tick;
            Assert.Contains("Pause\n", g.Do("wait 2", "screen"));
            Assert.Equal(tick, LevelManager.Tick);
            g.Do("press Pause", "wait 1");
            Assert.False(LevelManager.IsPaused);
            Assert.True(LevelManager.Tick > tick);
            g.Do("click button_pause", "wait 1");
            Assert.True(LevelManager.IsPaused);
            g.Do("click PauseQuit", "wait 0.5", "click DialogYes", "wait 2");
            Assert.Equal("title", Engine.activeScene);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
