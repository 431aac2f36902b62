/*
 * Plays the test level to a win and follows what comes after: the saved clear and rank, the stars
 * and heart on the victory panel, power points turning into power-ups, boss unlocks and
 * achievements, speed mode and the scene loaded next. The last test runs a local record backend
 * and checks the JSON posted for a win and two exits.
 */
using System.Linq;
using System.Text.Json;
using System.Threading;
using Backend;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class VictoryTests : GameTest
{
    // Toggles C the given times, then A and B down: the win, with extra + 1 moves counted.
    static void Win(int extra = 0)
    {
        for (int i = 0; i < extra; i++)
        {
            Host.Click(Find("C"));
        }
        Host.Click(Find("A"));
        Host.Click(Find("B"));
    }

    [Fact]
    public void Job10_Victory_PerfectClearSaved_StarsAndHeartGivePowerUp_NextLevel()
    {
        Host.AddScene("level2", () => { });
        LoadLevel();
        // A win adds 25 points, as the speed-mode case shows, so 90 + 25 = 115 gives one power-up
        // and leaves 15.
        GameData.instance.save.slot.powerpoints = 90;
        Victory victory = Victory.instance;
        Win();
        Assert.True(GameData.instance.isLevelCleared("1-1"));
        Assert.Equal(3, GameData.instance.levelRank("1-1"));
        Assert.True(GameData.instance.levelPerfect("1-1"));
        // Six seconds lets the panel finish revealing the stars and heart before they are checked.
        Host.Run(6f);
        Assert.True(victory.gameObject.activeSelf);
        Assert.All(new[] { victory.star1, victory.star2, victory.star3, victory.hearth }, i => Assert.Equal(1f, i.color.a));
        Assert.True(Played(SFXManager.instance.source, "star") && Played(SFXManager.instance.source, "hearth"));
        Assert.Equal(1, GameData.instance.save.slot.powerups);
        Assert.Equal(15, GameData.instance.save.slot.powerpoints);
        Assert.True(victory.playButton.activeSelf);
        // The first panel button moves on to level2, which is registered above as an empty scene.
        victory.btns[0].onClick.Invoke();
        Host.Run(2f);
        Assert.Equal("level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Job10_Victory_WithoutHeroOrPowers_GainsPowerUp_ButtonsBack()
    {
        LoadLevel();
        Object.Destroy(Hero.instance.gameObject);
        Object.Destroy(Powers.instance.gameObject);
        Host.Frame();
        // Destroy takes effect at frame end, so the static references are cleared by hand
        // afterwards. The empty error list shows the victory copes without both.
        Hero.instance = null; // as in a scene that never had them
        Powers.instance = null;
        GameData.instance.save.slot.powerpoints = 90;
        Win();
        Host.Run(6f);
        Assert.Empty(Host.Errors);
        Assert.Equal(3, GameData.instance.levelRank("1-1"));
        Assert.Equal(1, GameData.instance.save.slot.powerups);
        Assert.True(Victory.instance.playButton.activeSelf);
    }

    /// <summary>
    /// Win(extra) spends extra + 1 moves. Two moves give rank 3, three moves or one error give rank
    /// 2, four moves give rank 1 and five give rank 0. Using an unlocked power instead of winning
    /// also gives 0.
    /// </summary>
    [Theory]
    [InlineData(1, 0, false, 3)]
    [InlineData(1, 1, false, 2)]
    [InlineData(2, 0, false, 2)]
    [InlineData(3, 0, false, 1)]
    [InlineData(4, 0, false, 0)]
    [InlineData(0, 0, true, 0)]
    public void Rank_PerfectMediumLowThresholds_UnlockPowerGivesZero(int extra, int errors, bool unlock, int rank)
    {
        LoadLevel();
        for (int i = 0; i < errors; i++)
        {
            LevelSettings.instance.addError();
        }
        if (unlock)
        {
            GameData.instance.save.slot.powerups = 6;
            Powers.instance.AddPower();
            Find("power2").GetComponent<Button>().onClick.Invoke();
        }
        else
        {
            Win(extra);
        }
        Host.Run(6f);
        Assert.Equal(rank, GameData.instance.levelRank("1-1"));
        Image[] stars = { Victory.instance.star1, Victory.instance.star2, Victory.instance.star3 };
        // Lit stars have full alpha, and their count must equal the saved rank.
        Assert.Equal(rank, stars.Count(s => s.color.a > 0.99f));
    }

    [Theory]
    [InlineData(false, false, "world0")]
    [InlineData(true, false, "worldSelect")]
    [InlineData(false, true, "credits")]
    public void Job10_Boss_UnlocksAndFinishesWorlds_Achievements_ThenGoesOn(bool toSelector, bool lastBoss, string scene)
    {
        Host.AddScene(scene, () => { });
        Social.ReportProgress("seed", 100, _ => { });
        LoadLevel();
        LevelSettings level = LevelSettings.instance;
        level.isBoss = true;
        level.returnToSelector = toSelector;
        level.lastBoss = lastBoss;
        level.unlockBossIds = new[] { 6 };
        level.unlockWorlds = new[] { 0, 1, 2, 3, 4, 5 };
        // Five moves would rank 0 in a normal level, yet the boss still sets the hero's perfect
        // flag.
        Win(4);
        Assert.True(Hero.instance.animator.GetBool("perfect"));
        Host.Run(3f);
        // With neither flag the game returns to world0; returnToSelector leads to worldSelect and
        // lastBoss to credits.
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.All(level.unlockWorlds, w => Assert.True(GameData.instance.worldIsCleared(w)));
        Assert.False(GameData.instance.getWorldById(6).isLocked);
        Assert.True(GameData.instance.getWorldById(6).justUnlocked);
        string[] got = null;
        Social.LoadAchievements(a => got = a.Select(x => x.id).ToArray());
        // Every listed achievement id must be among those reported.
        Assert.Subset(got.ToHashSet(), new[] { "world1", "world2", "world3", "world4", "world5", "world6", "wizard", "clone_hero" }.ToHashSet());
    }

    [Theory]
    [InlineData("level2", "level2")]
    [InlineData("", "world0")]
    public void Job10_SpeedMode_SkipsPanel_AddsPoints_GoesOn(string next, string scene)
    {
        Host.AddScene(scene, () => { });
        LoadLevel();
        GameData.instance.save.options.speedMode = true;
        LevelSettings.instance.nextLevel = next;
        Victory victory = Victory.instance;
        Win();
        // In speed mode the panel never opens. Points arrive within 1.5 s and the next scene 1.5 s
        // later, world0 when nextLevel is empty.
        Host.Run(1.5f);
        Assert.False(victory.gameObject.activeSelf);
        Assert.Equal(25, GameData.instance.save.slot.powerpoints);
        Host.Run(1.5f);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Job13_Cloud_PostsVictoryRestartAndExit_WithButtonLog()
    {
        using PlayRecordBackend backend = new PlayRecordBackend();
        backend.Start();
        Host.AddScene("world0", () => { });
        // Polls up to 250 × 20 ms, about 5 s, running a frame each time, until the backend holds n
        // records.
        void Await(int n)
        {
            for (int i = 0; i < 250 && backend.Records.Count < n; i++)
            {
                Thread.Sleep(20);
                Host.Frame();
            }
        }
        LoadLevel(backend.Url);
        Win();
        Await(1);
        Host.Run(6f);
        Victory.instance.btns[1].onClick.Invoke();
        Host.Run(2f);
        Host.Click(Find("C"));
        Host.Press(KeyCode.R);
        Await(2);
        Host.Run(2f);
        Host.Press("Cancel");
        Find("exit").GetComponent<Button>().onClick.Invoke();
        Await(3);
        // Three posts are expected: the win (cleared), then leaving after a C click and R, then
        // leaving through exit with no button log.
        JsonElement[] r = backend.Records.Select(b => JsonDocument.Parse(b).RootElement).ToArray();
        Assert.Equal(3, r.Length);
        Assert.All(r, e => Assert.Equal("1-1", e.GetProperty("lvlid").GetString()));
        Assert.Equal(new[] { true, false, false }, r.Select(e => e.GetProperty("cleared").GetBoolean()));
        Assert.Equal(new[] { false, true, true }, r.Select(e => e.GetProperty("left").GetBoolean()));
        Assert.All(r, e => Assert.False(e.GetProperty("restarted").GetBoolean()));
        Assert.Equal(new[] { 1, 1, 0 }, r.Select(e => e.GetProperty("moves").GetInt32()));
        Assert.Equal(new[] { "A", "B" }, r[0].GetProperty("buttons").EnumerateArray().Select(b => b.GetProperty("btn").GetString()));
        Assert.Equal("C", r[1].GetProperty("buttons")[0].GetProperty("btn").GetString());
        Assert.True(r[0].GetProperty("buttons")[1].GetProperty("time").GetSingle() > 2f);
        Assert.False(r[2].TryGetProperty("buttons", out _));
    }
}
