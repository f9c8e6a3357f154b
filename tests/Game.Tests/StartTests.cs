/*
 * Checks a cold start. The splash logs the save file's path and hands over to the title at three
 * seconds, and Cancel ends the program only once the title is up. Fire1 at the title goes to the
 * tutorial map on a first run, or to the war room in planning mode when PlayerPrefs marks the
 * tutorial as done.
 */
using UnityEngine;
using Xunit;

/// <summary>The start of the game: splash, title, and on to the tutorial or the war room.</summary>
public class StartTests
{
    [Fact]
    public void SplashLogsTheSavePathAndShowsTheTitleAfterThreeSeconds()
    {
        using (TestGame g = new TestGame())
        {
            // At 2.9 seconds the splash still shows; 0.2 more, at 3.1, shows the title.
            g.Do("wait 2.9");
            Assert.Contains(g.DataPath + "/gamesavedata.gmw", g.Log);
            Assert.Equal("splash", Engine.activeScene);
            g.Do("wait 0.2");
            Assert.Equal("[title]\nPress any button to start\n", g.Screen());
        }
    }

    [Fact]
    public void FireOnAFirstRunShowsTheLoadingScreenAndLoadsTheTutorialMap()
    {
        using (TestGame g = new TestGame())
        {
            g.Do("wait 4", "press Fire1");
            Assert.Equal("map1", Engine.activeScene);
            Assert.True(Grid.loadingScreen.screen.activeSelf);
        }
    }

    [Fact]
    public void FireOnceTheTutorialIsSavedAsDoneLoadsTheWarRoomInPlanning()
    {
        string path;
        using (TestGame first = new TestGame())
        {
            path = first.DataPath;
            PlayerPrefs.SetInt("TUTORIAL", 1);
        }
        using (TestGame g = new TestGame(path))
        {
            // Set after the constructor's static reset, so the test can see the title's hand-over
            // change the mode to PLANNING.
            WarRoom.mode = WarRoom.MODE.INTERMISSION;
            g.Do("wait 4", "press Fire1", "wait 0.01");
            Assert.Equal("war_room", Engine.activeScene);
            Assert.Equal(WarRoom.MODE.PLANNING, WarRoom.mode);
        }
    }

    [Fact]
    public void CancelAtTheTitleEndsTheProgramButNotDuringTheSplash()
    {
        using (TestGame g = new TestGame())
        {
            g.Do("wait 1", "press Cancel");
            Assert.False(g.Host.Finished);
            g.Do("wait 3", "press Cancel");
            Assert.True(g.Host.Finished);
        }
    }
}
