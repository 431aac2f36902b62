/*
 * Checks GameData's level and world records and that they persist. Records are written through the
 * loaded level's GameData. Host.Reset and a restored persistentDataPath then let a reload read the
 * same folder from disk.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
    [Fact]
    public void Job02_LevelRecords_PlayedClearedFailedLeft()
    {
        LoadLevel();
        GameData d = GameData.instance;
        Assert.Equal("1-1", d.getCurrentLevelId());
        Assert.Equal("level1", d.getCurrentLevelName());
        // Expected tallies: "1-1" has 2 plays (the load plus played) and 2 deaths, and "1-2" has
        // one death. "1-3" has one play from leave and is not cleared. Total deaths are 3, and the
        // two cleared calls make levelsCleared 2.
        d.played("1-1");
        d.failed("1-1");
        d.failed("1-1");
        d.failed("1-2");
        d.leave("1-3");
        d.cleared("1-1", 12.5f, 5, true, 2);
        d.cleared("1-4", 3f, 2, false, 1);
        Assert.Equal(2, d.levelCount("1-1"));
        Assert.Equal(2, d.levelDeaths("1-1"));
        Assert.Equal(1, d.levelDeaths("1-2"));
        Assert.Equal(1, d.levelCount("1-3"));
        Assert.False(d.isLevelCleared("1-3"));
        Assert.Equal(3, d.totalDeaths());
        Assert.True(d.isLevelCleared("1-1"));
        Assert.Equal(12.5f, d.levelTime("1-1"));
        Assert.Equal(5, d.levelMoves("1-1"));
        Assert.True(d.levelPerfect("1-1"));
        Assert.Equal(1, d.levelCount("1-4"));
        Assert.Equal(1, d.levelRank("1-4"));
        Assert.Equal("1-4", d.lastClearedId());
        Assert.Equal(2, d.save.slot.levelsCleared);

        Host.Reset();
        // persistentDataPath is pointed back at Data after Host.Reset, as in GameTest's
        // constructor, so the reload reads the saved file. Loading the level again adds a third
        // play of "1-1".
        Application.persistentDataPath = Data;
        LoadLevel();
        Assert.Equal(3, GameData.instance.levelCount("1-1"));
        Assert.Equal(2, GameData.instance.levelRank("1-1"));
        Assert.Equal(3, GameData.instance.totalDeaths());
    }

    [Fact]
    public void Job02_BestRankKept_LowerRankAfterHigher()
    {
        LoadLevel();
        GameData d = GameData.instance;
        // Rank keeps the best value, so 3 wins over a later 1. Moves take the value from the
        // latest clear, which is 6.
        d.cleared("1-1", 20f, 4, true, 3);
        d.cleared("1-1", 30f, 6, false, 1);
        Assert.Equal(3, d.levelRank("1-1"));
        Assert.Equal(6, d.levelMoves("1-1"));
        d.cleared("1-2", 30f, 6, false, 1);
        d.cleared("1-2", 20f, 4, true, 2);
        Assert.Equal(2, d.levelRank("1-2"));
    }

    [Fact]
    public void Job03_WorldRecords()
    {
        LoadLevel();
        GameData d = GameData.instance;
        Assert.Equal(0, d.currentWorld().id);
        Assert.False(d.currentWorld().isLocked);
        Assert.True(d.getWorldById(1).isLocked);
        d.unlockWorld(1);
        d.unlockWorld(2);
        Assert.True(d.getWorldById(1).justUnlocked);
        Assert.Equal(2, d.latestWorld());
        d.displayedUnlock(1);
        Assert.False(d.getWorldById(1).justUnlocked);
        d.setCurrentWorld(2);
        Assert.Equal(2, d.currentWorld().id);
        Assert.True(d.currentWorld().hasPlayed);
        d.finishWorld(2);
        d.setPerfectWorld(2);
        Assert.True(d.worldIsCleared(2));
        Assert.True(d.worldIsPerfect(2));
        Assert.False(d.worldIsCleared(1));
        // Once world 2 is finished, the latest world is expected to fall back to 1.
        Assert.Equal(1, d.latestWorld());
        d.activateSlot();
        Assert.True(d.save.slot.isActive);

        Host.Reset();
        Application.persistentDataPath = Data;
        LoadLevel();
        d = GameData.instance;
        Assert.Equal(2, d.currentWorldId());
        Assert.True(d.worldIsPerfect(2));
        // resetSlot(0) wipes the reloaded slot's clears and its active flag.
        d.resetSlot(0);
        Assert.False(d.worldIsCleared(2));
        Assert.False(d.save.slot.isActive);
    }

    [Fact]
    public void Job04_Milestones_ReportedToGameCenter()
    {
        Social.ReportProgress("seed", 100, _ => { });
        LoadLevel();
        Func<string[]> ids = () =>
        {
            string[] found = null;
            Social.LoadAchievements(a => found = a.Select(x => x.id).ToArray());
            return found;
        };
        // The counters start just short of milestones. The A click takes buttons pressed to 9, and
        // C takes them to 10, which reports function_10. Clears go from 98 to 99, reporting
        // warden_10, 20 and 50 together, then to 100 for warden_100.
        GameData.instance.save.slot.buttonsPressed = 8;
        GameData.instance.save.slot.levelsCleared = 98;
        Host.Click(Find("A"));
        Assert.DoesNotContain("function_10", ids());
        Host.Click(Find("C"));
        Assert.Contains("function_10", ids());
        Assert.DoesNotContain("function_25", ids());
        GameData.instance.AddLevelCleared();
        Assert.Equal(new[] { "warden_10", "warden_20", "warden_50" }, ids().Where(i => i.StartsWith("warden")));
        GameData.instance.AddLevelCleared();
        Assert.Contains("warden_100", ids());
    }

    [Fact]
    public void Job09_GameOver_RecordsFailure_ShowsPanel()
    {
        LoadLevel();
        GameObject panel = GameOver.instance.panel;
        // The level has 6 moves. Five C clicks leave one, and the sixth ends the game and records
        // one death on "1-1", which survives the reload.
        for (int i = 0; i < 5; i++)
        {
            Host.Click(Find("C"));
        }
        Assert.False(panel.activeSelf);
        Host.Click(Find("C"));
        Assert.True(panel.activeSelf);
        Assert.Equal(1, GameData.instance.levelDeaths("1-1"));

        Host.Reset();
        Application.persistentDataPath = Data;
        LoadLevel();
        Assert.Equal(1, GameData.instance.totalDeaths());
    }
}
