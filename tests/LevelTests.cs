/*
 * Drives the example level through the shared host and reads back the singletons it exposes. Pause
 * toggles and button taps are checked straight after the input. Fades, slow-down, victory and
 * scene changes are checked only after Host.Run has passed enough time. GameTest gives each test a
 * fresh host and an empty data folder, so the counts read here come only from the test itself.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Calls the button's onClick listeners directly instead of clicking through the host. Find
    /// uses First, so a name that matches no object throws.
    /// </summary>
    static void Tap(string button) => Find(button).GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void Job11_Pause_CancelPausesAndResumes_RRestarts_ExitGoesToWorld()
    {
        Host.AddScene("world0", () => { });
        LoadLevel();
        Pause pause = Pause.instance;
        Host.Press("Cancel");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(pause.pauseCanvas.activeSelf);
        Assert.False(pause.ingameCanvas.activeSelf);
        Assert.False(functions.instance.gameObject.activeSelf);
        Assert.Equal("pause", AudioMixerSnapshot.active.name);
        Host.Press("Cancel");
        Host.Run(0.2f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(pause.pauseCanvas.activeSelf);
        Assert.True(pause.ingameCanvas.activeSelf);
        Assert.True(functions.instance.gameObject.activeSelf);

        // C makes one move, then R rebuilds the scene. That gives a new Pause and moves back at 0.
        // It also gives two plays of "1-1": the first load plus the restart.
        Host.Click(Find("C"));
        Host.Press(KeyCode.R);
        Assert.NotSame(pause, Pause.instance);
        Assert.Equal(0, LevelSettings.instance.getMoves());
        Assert.Equal(2, GameData.instance.levelCount("1-1"));

        // The 2 s skip the restarted level's opening fade, as LoadLevel does, before the game is
        // paused to reach the exit button.
        Host.Run(2f);
        Host.Press("Cancel");
        Tap("exit");
        Host.Run(2f);
        Assert.Equal("world0", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Job11_Pause_OnWorldSelect_CancelClosesOptionsPage_ThenGoesToStart()
    {
        // The hand-built scene is named worldSelect, and from there the test expects Cancel to
        // lead to this empty start scene.
        Host.AddScene("start", () => { });
        OptionsCaller caller = null;
        LoadScene(() =>
        {
            Add<GameData>();
            Add<CanvasGroup>("Fader").gameObject.AddComponent<goToScene>();
            GameOptions options = Add<GameOptions>();
            options.background = new GameObject("bg");
            options.mainPanel = new GameObject("main");
            options.gameplayPanel = options.videoPanel = options.musicPanel = new GameObject("page");
            Add<Pause>();
            caller = Add<OptionsCaller>();
        }, "worldSelect");
        Host.Run(2f);
        caller.open();
        // With options open, the first Cancel only closes the page and clears childPageOpen, and
        // the scene stays. The second Cancel leaves it.
        Host.Press("Cancel");
        Assert.False(GameOptions.instance.mainPanel.activeSelf);
        Assert.False(Pause.instance.childPageOpen);
        Host.Run(2f);
        Assert.Equal("worldSelect", SceneManager.GetActiveScene().name);
        Host.Press("Cancel");
        Host.Run(2f);
        Assert.Equal("start", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Job12_Powers_SlowTime_RefillMoves_SpawnBonus_ShownOnlyWithPowerUpsAndUI()
    {
        LoadLevel();
        Powers powers = Powers.instance;
        Assert.False(powers.btn1.activeSelf);
        // Powerups go from 5 to 6 after AddPower. power0 takes them to 4 and power1 takes them to
        // 0, so those powers cost 2 and 4.
        GameData.instance.save.slot.powerups = 5;
        powers.AddPower();
        Assert.True(powers.btn1.activeSelf);

        Tap("power0");
        Assert.Equal(0.25f, Time.timeScale);
        Assert.Equal("slowdown", AudioMixerSnapshot.active.name);
        Assert.Equal(4, GameData.instance.save.slot.powerups);
        Host.Run(30.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Played(SFXManager.instance.source, "skill1end"));

        // The level starts with 6 moves. Two clicks on C leave 4, and the refill brings the
        // counter back to 6.
        Host.Click(Find("C"));
        Host.Click(Find("C"));
        Assert.Equal("4", functions.instance.text.text);
        Tap("power1");
        Assert.Equal("6", functions.instance.text.text);
        Assert.Equal(0, GameData.instance.save.slot.powerups);
        Assert.False(powers.btn1.activeSelf);

        powers.SpawnBonus();
        Host.Frame();
        Assert.True(Find("PowerUp(Clone)").activeInHierarchy);
        Assert.True(Played(SFXManager.instance.source, "success"));

        // With showUI off, the button stays hidden after a reload even with 6 powerups.
        GameData.instance.save.options.showUI = false;
        GameData.instance.save.slot.powerups = 6;
        Host.LoadScene(LevelScene.Name);
        Host.Frame();
        Assert.False(Powers.instance.btn1.activeSelf);
    }

    /// <summary>
    /// Each row leaves a power one short of its cost after AddPower. power0 costs 2 and power1
    /// costs 4, and 5 is expected to be too few for power2.
    /// </summary>
    [Theory]
    [InlineData(0, 1)]
    [InlineData(1, 3)]
    [InlineData(2, 5)]
    public void Job12_Power_RefusedWhenShort_FailSound_NothingSpent(int power, int have)
    {
        LoadLevel();
        GameData.instance.save.slot.powerups = have - 1;
        Powers.instance.AddPower();
        Tap("power" + power);
        Assert.True(Played(SFXManager.instance.source, "fail"));
        Assert.Equal(have, GameData.instance.save.slot.powerups);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("6", functions.instance.text.text);
        Assert.False(Victory.instance.hasWon);
    }

    [Fact]
    public void Job14_Camera_FollowsMouseWhenOn_ShakesWhenOn_Stops_BlursWhilePaused()
    {
        LoadLevel();
        Transform cam = Camera.main.transform;
        GameObject spot = new GameObject("spot");
        spot.transform.position = new Vector3(300, 100, 0);
        // With moveCamera off, the camera ignores the mouse held at (300, 100). Once the option is
        // on, a single frame moves the camera toward the spot, checked only by minimum offsets of
        // 10 in x and 3 in y.
        GameData.instance.save.options.moveCamera = false;
        Vector3 still = cam.position;
        Host.MouseDown(spot);
        Host.Frame();
        Assert.Equal(still, cam.position);
        GameData.instance.save.options.moveCamera = true;
        Host.Frame();
        Assert.True(cam.position.x > still.x + 10 && cam.position.y > still.y + 3);

        // After stopCamera the camera ignores the mouse, now on the opposite side, so only a shake
        // can move it. No shake happens while screenshake is off.
        cameraController.instance.stopCamera();
        Vector3 stopped = cam.position;
        spot.transform.position = new Vector3(-300, -100, 0);
        Host.MouseDown(spot);
        GameData.instance.save.options.screenshake = false;
        cameraController.instance.ScreenShake(0.5f);
        Host.Run(0.2f);
        Assert.Equal(stopped, cam.position);
        GameData.instance.save.options.screenshake = true;
        cameraController.instance.ScreenShake(0.5f);
        Host.Run(0.2f);
        Assert.NotEqual(stopped, cam.position);

        Blur blur = Camera.main.GetComponent<Blur>();
        Host.Press("Cancel");
        Assert.True(blur.enabled);
        Host.Press("Cancel");
        Assert.False(blur.enabled);
    }

    [Fact]
    public void Job15_SFX_NamedEffects_ButtonAndClick_Hum_Volume()
    {
        LoadLevel();
        SFXManager sfx = SFXManager.instance;
        Assert.Equal(0.5f, sfx.source.volume);
        Host.Click(Find("A"));
        Assert.True(Played(sfx.source, "button"));
        sfx.Play("gate");
        // The unknown name plays nothing: the last two clips played are gate and click.
        sfx.Play("no such clip");
        sfx.clickSound();
        Assert.Equal(new[] { "gate", "click" }, sfx.source.played.GetRange(sfx.source.played.Count - 2, 2).ConvertAll(c => c.name));
        sfx.startHum();
        Host.Run(1f);
        Assert.True(sfx.hum.isPlaying);
        sfx.stopHum();
        Assert.False(sfx.hum.isPlaying);
        sfx.updateVolume(0.2f);
        Assert.Equal(0.2f, sfx.source.volume);
        Assert.Equal(0.2f, sfx.hum.volume);
    }

    [Fact]
    public void Job16_Hero_ReactsToVictory_Perfect_FadesOut_HiddenByOption()
    {
        LoadLevel();
        Hero hero = Hero.instance;
        // Pressing A and B wins in two clicks, and the test expects that to count as perfect. The
        // 6 s cover the victory animation and the hero's fade to alpha 0.
        Host.Click(Find("A"));
        Host.Click(Find("B"));
        Host.Run(6f);
        Assert.True(hero.animator.GetBool("victory"));
        Assert.True(hero.animator.GetBool("perfect"));
        Assert.Equal(0f, hero.sprite.color.a);

        // The option takes effect on the replayed level. Hero.instance is read again because
        // replay builds a new scene.
        GameData.instance.save.options.hero = false;
        Tap("replay");
        Host.Run(0.1f);
        Assert.False(Hero.instance.gameObject.activeSelf);
    }
}
