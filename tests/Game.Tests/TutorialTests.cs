/*
 * Drives a first run into the tutorial and checks the assistant's windows. The level is paused
 * with timeScale 0 while a window shows, and a tap moves on only after the window's first second.
 * Skip ends the group and resumes play. A finished group is written as its bit in the TUTORIAL
 * value in PlayerPrefs, so the next run does not show it. FirstLevel gives the common start: a
 * fresh run 16 seconds into the first map, with the intro message up.
 */
using UnityEngine;
using Xunit;

/// <summary>The guided tutorial of a first run: the assistant's windows, the groups saved as done, and the pause menu's tutorial pages.</summary>
public class TutorialTests
{
    /// <summary>
    /// Taps the assistant's message box; each use is followed by a wait, so the next window is past
    /// its first second.
    /// </summary>
    const string TAP = "click AssistantMessage";

    static string Text(string id) { return StringTable.StringById(id); }

    /// <summary>A first run, up to the level's first tutorial window.</summary>
    static TestGame FirstLevel()
    {
        TestGame g = new TestGame();
        g.Do("wait 4", "press Fire1", "wait 16");
        return g;
    }

    [Fact]
    public void TheFirstLevelShowsTheMessagesInOrderWhilePausedTapsMoveOnAndSkipEnds()
    {
        using (TestGame g = FirstLevel())
        {
            Assert.Contains(Text("ID_TUTORIAL_INTRO"), g.Screen());
            Assert.True(LevelManager.IsPaused);
            Assert.Equal(0f, Time.timeScale);

            // A tap plus 1.5 seconds moves from the intro to the touch move message, which comes
            // with the swipe area.
            g.Do(TAP, "wait 1.5");
            Assert.Contains(Text("ID_TUTORIAL_CONTROLS_MOVE_TOUCH"), g.Screen());
            Assert.DoesNotContain(Text("ID_TUTORIAL_INTRO"), g.Screen());
            Assert.NotNull(GameHost.Find("swipe_area"));

            // A tap in the first second of a window is ignored.
            g.Do(TAP, "wait 0.5", TAP, "wait 1");
            Assert.Contains(Text("ID_TUTORIAL_CONTROLS_BOOST_TOUCH"), g.Screen());
            Assert.Null(GameHost.Find("swipe_area"));

            g.Do("click AssistantSkip", "wait 0.5");
            Assert.DoesNotContain(Text("ID_TUTORIAL_CONTROLS_BOOST_TOUCH"), g.Screen());
            Assert.False(LevelManager.IsPaused);
            Assert.Equal(1f, Time.timeScale);
        }
    }

    [Fact]
    public void APauseRightAfterGoThatTheFirstMessageOpensOverResumesOnceClosedAndSkipped()
    {
        using (TestGame g = new TestGame())
        {
            // Pause is pressed 9 seconds in, before the first message. Four seconds later the
            // message opens over the pause menu. Closing the menu and skipping must leave the
            // level running, with Tick advancing and no GO! banner.
            g.Do("wait 4", "press Fire1", "wait 9", "press Pause", "wait 4");
            Assert.Contains(Text("ID_TUTORIAL_INTRO"), g.Screen());
            g.Do("click PauseClose", "wait 1", "click AssistantSkip", "wait 1");
            float tick = LevelManager.Tick;
            g.Do("wait 2");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(LevelManager.Tick > tick);
            Assert.DoesNotContain("GO!", g.Screen());
        }
    }

    [Fact]
    public void AFinishedGroupIsSavedIsNotShownAgainAndTheTitleThenGoesToTheWarRoom()
    {
        string path;
        using (TestGame g = FirstLevel())
        {
            path = g.DataPath;
            // Four taps step through the controls group to its end; the saved value then holds
            // that group's bit alone.
            g.Do(TAP, "wait 1.5", TAP, "wait 1.5", TAP, "wait 1.5", TAP, "wait 0.5");
            Assert.DoesNotContain(Text("ID_TUTORIAL_CONTROLS_FIRE_TOUCH"), g.Screen());
            Assert.Equal(1 << (int)Tutorial.TutorialGroup.GROUP_CONTROLS, PlayerPrefs.GetInt("TUTORIAL"));
            Assert.False(LevelManager.IsPaused);
        }
        using (TestGame g = new TestGame(path))
        {
            g.Do("wait 4", "press Fire1", "wait 3");
            Assert.Equal("war_room", Engine.activeScene);
            // The second run's war room shows its own message, skipped here. The log line shows
            // the controls group was disabled when the level loaded.
            g.Do("click AssistantSkip", "click Play", "wait 16");
            Assert.Equal("map1", Engine.activeScene);
            Assert.Contains("Tutorial Group GROUP_CONTROLS enabled: False", g.Log);
            Assert.DoesNotContain(Text("ID_TUTORIAL_INTRO"), g.Screen());
        }
    }

    [Fact]
    public void ANotifyEntryIgnoresTapsAndEndsWhenItsNotifierFires()
    {
        using (TestGame g = new TestGame())
        {
            PlayerPrefs.SetInt("TUTORIAL", 1);
            Tutorial.LoadTutorialSaveState();
            // With TUTORIAL 1 the title leads to the war room, and opening the power-up menu
            // starts its group at message 1.
            g.Do("wait 4", "press Fire1", "wait 3", "click AssistantSkip", "wait 1", "click Customization", "wait 1", "click PowerUp", "wait 1.5");
            Assert.Contains(Text("ID_POWERUP_MENU_1"), g.Screen());
            // Ten taps reach message 10, which then stays up; only closing the power-up menu ends
            // it and sets the group's bit.
            for (int i = 0; i < 10; i++) g.Do(TAP, "wait 1.5");
            Assert.Contains(Text("ID_POWERUP_MENU_10"), g.Screen());
            g.Do("click ClosePowerUps", "wait 0.5");
            Assert.DoesNotContain(Text("ID_POWERUP_MENU_10"), g.Screen());
            Assert.NotEqual(0, PlayerPrefs.GetInt("TUTORIAL") & 1 << (int)Tutorial.TutorialGroup.GROUP_POWERUP_MENU);

            // Closing the menu again, while the upgrades' message shows, leaves that message.
            g.Do("click Upgrades", "wait 1.5", "click CloseUpgrades", "wait 0.5", "click PowerUp", "wait 1", "click ClosePowerUps", "wait 0.5");
            Assert.Contains(Text("ID_UPGRADES_MENU_1"), g.Screen());
        }
    }

    [Fact]
    public void AQuitToTheTitleBeforeTheFirstMessageLeavesTheWarRoomsMessageToShow()
    {
        using (TestGame g = new TestGame())
        {
            // Quitting at 9 seconds, before the intro would appear, and confirming returns to the
            // title. The next Fire1 goes to the war room and shows its intermission message.
            g.Do("wait 4", "press Fire1", "wait 9", "press Pause", "wait 0.5", "click PauseQuit", "wait 0.5", "click DialogYes", "wait 4");
            Assert.Equal("title", Engine.activeScene);
            g.Do("press Fire1", "wait 3");
            Assert.Contains(Text("ID_WARROOM_INTERMISSION_1"), g.Screen());
        }
    }

    [Fact]
    public void ThePauseMenusTutorialPagesGoNextAndPreviousAndClose()
    {
        using (TestGame g = FirstLevel())
        {
            // After the skip, the pause menu's Tutorial button opens three pages. The current page
            // has scale one and the others scale zero.
            g.Do("click AssistantSkip", "wait 0.5", "press Pause", "wait 0.2", "click Tutorial");
            Assert.Contains("1/3", g.Screen());
            g.Do("click PageNext");
            Assert.Contains("2/3", g.Screen());
            Assert.Equal(Vector3.one, Grid.tutorialControl.pageList[1].transform.localScale);
            Assert.Equal(Vector3.zero, Grid.tutorialControl.pageList[0].transform.localScale);
            g.Do("click PagePrevious");
            Assert.Contains("1/3", g.Screen());
            // PageSkip closes the pages but leaves the pause window open.
            g.Do("click PageSkip", "wait 0.1");
            Assert.Null(GameHost.Find("ControlsTutorial"));
            Assert.NotNull(GameHost.Find("PauseWindow"));

            // Next on the last page closes too.
            g.Do("click Tutorial", "click PageNext", "click PageNext", "click PageNext", "wait 0.1");
            Assert.Null(GameHost.Find("ControlsTutorial"));
        }
    }
}
