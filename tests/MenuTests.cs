/*
 * Builds menu and audio components by hand and wires their fields, either on top of the loaded
 * level or in a bare scene. The loaded level supplies GameData, SFXManager, Music, Pause and Hero.
 * Each test then checks what the components display and where they navigate. They read saved state
 * when they start, so the tests change GameData first and let a Host.Frame pass before asserting.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Each Image and the Button sit on objects of their own. PerfectImg starts disabled, so only
    /// the component can turn it on. portraitUnlocked is a fresh sprite, so the test can compare it
    /// by reference.
    /// </summary>
    static WorldSelect World(int id)
    {
        WorldSelect w = Add<WorldSelect>();
        w.worldId = id;
        w.portrait = Add<Image>();
        w.locker = Add<Image>();
        w.PerfectImg = Add<Image>();
        w.PerfectImg.enabled = false;
        w.Frame = Add<Image>();
        w.btn = Add<Button>();
        w.portraitUnlocked = LevelScene.MakeSprite("open");
        return w;
    }

    [Fact]
    public void Job30_WorldSelect_Looks_UnlockShow_Click()
    {
        LoadLevel();
        GameData g = GameData.instance;
        // World 2 is just unlocked, world 3 is finished and perfect, and world 1 stays locked,
        // giving one of each look.
        g.unlockWorld(2);
        g.finishWorld(3);
        g.setPerfectWorld(3);
        WorldSelect locked = World(1), open = World(2), done = World(3);
        Host.Frame();
        Assert.True(locked.portrait.color == new Color32(68, 68, 68, 255));
        Assert.True(open.portrait.color == Color.white && !open.locker.enabled && !open.PerfectImg.enabled);
        // Showing a just-unlocked world plays "good" and clears justUnlocked, so the sound plays
        // only once.
        Assert.True(Played(SFXManager.instance.source, "good") && !g.getWorldById(2).justUnlocked);
        Assert.Equal(done.portraitUnlocked, done.portrait.sprite);
        Assert.True(done.PerfectImg.enabled && done.Frame.color == new Color32(255, 4, 175, 255));
        locked.onClick();
        Assert.True(Played(SFXManager.instance.source, "fail"));
        // World 2's button is expected to load "world2", which is registered just before the
        // click. The 1.2 s cover the fade.
        Host.AddScene("world2", () => { });
        open.onClick();
        Host.Run(1.2f);
        Assert.Equal("world2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Job31_ContinueUI_CurrentBed()
    {
        LoadLevel();
        // Writes a 32 by 16 PNG named save0.png into the data folder. A loaded sprite width of 32
        // shows that ContinueUI read this file.
        File.WriteAllBytes(Path.Combine(Data, "save0.png"), new Texture2D(32, 16).EncodeToPNG());
        // Unlocking world 1 makes CurrentBed show portraits[1].
        GameData.instance.unlockWorld(1);
        ContinueUI c = Add<ContinueUI>();
        c.img = Add<Image>();
        CurrentBed b = Add<CurrentBed>();
        b.bed = Add<SpriteRenderer>();
        b.portraits = new[] { LevelScene.MakeSprite("w0"), LevelScene.MakeSprite("w1") };
        Host.Frame();
        Assert.Equal(32, c.img.sprite.texture.width);
        Assert.Equal(b.portraits[1], b.bed.sprite);
        // With currentLvl set to "0", a ContinueUI created afterwards hides itself.
        GameData.instance.save.slot.currentLvl = "0";
        ContinueUI none = Add<ContinueUI>();
        Host.Frame();
        Assert.False(none.gameObject.activeSelf);
        c.openLevel();
        Host.Run(1.2f);
        // Unity's bool conversion is false for a destroyed object, so this checks that c was
        // destroyed by the scene change.
        Assert.False(c);
    }

    [Fact]
    public void Job32_Options_SettingsVolumesHero_Panels_Save()
    {
        LoadLevel();
        GameObject go = new GameObject("Options");
        // The object stays inactive while its fields are wired. The component's enable-time code
        // therefore first runs on SetActive(true), with every field already set.
        go.SetActive(false);
        options o = go.AddComponent<options>();
        o.sfxSlider = go.AddComponent<Slider>();
        o.musicSlider = go.AddComponent<Slider>();
        o.moveCameraToggler = go.AddComponent<Toggle>();
        o.speedToggler = go.AddComponent<Toggle>();
        o.heroToggler = go.AddComponent<Toggle>();
        go.SetActive(true);
        Assert.True(o.heroToggler.isOn);
        o.sfxSlider.value = 0.2f;
        o.setSFXVolume();
        o.musicSlider.value = 0.3f;
        o.setMusicVolume();
        o.speedToggler.isOn = true;
        o.setSpeed();
        o.heroToggler.isOn = false;
        o.setHero();
        o.save();
        // loadAll reads the saved file back, so the asserts show that the values survived save and
        // that setHero hid the hero.
        GameData.instance.loadAll();
        Assert.True(GameData.instance.save.options.speedMode && !Hero.instance.gameObject.activeSelf);
        Assert.Equal(0.2f, SFXManager.instance.source.volume);
        Assert.Equal(0.3f, Music.instance.currentSource.volume);

        GameOptions g = Add<GameOptions>();
        GameObject Panel() { GameObject p = new GameObject(); p.SetActive(false); return p; }
        // The panels start inactive. open shows the main panel and background and marks Pause's
        // child page open; close hides the panel and clears the flag.
        g.background = Panel(); g.mainPanel = Panel(); g.gameplayPanel = Panel(); g.videoPanel = Panel(); g.musicPanel = Panel();
        OptionsCaller caller = Add<OptionsCaller>();
        caller.open();
        Assert.True(g.mainPanel.activeSelf && g.background.activeSelf && Pause.instance.childPageOpen);
        caller.close();
        Assert.False(g.mainPanel.activeSelf || Pause.instance.childPageOpen);
    }

    [Fact]
    public void Job33_Music_States_Tracks_Volume_Snapshots()
    {
        LoadLevel();
        MusicUI ui = Find("MusicStarter").GetComponent<MusicUI>();
        string Track() => Music.instance.currentSource.clip.name;
        Assert.Equal("track1", Track());
        ui.next();
        Assert.Equal("track2", Track());
        ui.prev();
        Assert.Equal("track1", Track());
        ui.shuffle();
        Assert.Equal("track2", Track());
        ui.pause();
        Assert.False(Music.instance.currentSource.isPlaying);
        ui.unpause();
        // After 91 s of play, the test expects the track to have ended and playback to have moved
        // on to track1.
        Host.Run(91f, 1f);
        Assert.Equal("track1", Track());
        Music.instance.setVolume(0.2f);
        Assert.Equal(0.2f, Music.instance.currentSource.volume);
        ui.setSnapshot("slowdown");
        Assert.Equal("slowdown", AudioMixerSnapshot.active.name);
        ui.resetSnapshot();
        Assert.Equal("master", AudioMixerSnapshot.active.name);
        ui.stop();
        Host.Run(1.1f);
        Assert.Equal(0f, Music.instance.currentSource.volume);
    }

    [Fact]
    public void Job34_MusicManager_Playlist_CrossFade_Toggle_Snapshots()
    {
        MusicManager m = null;
        LoadScene(() =>
        {
            // Two AudioSources on one object give source1 and source2 for the crossfade. Each clip
            // holds 441000 samples at 44100 Hz, so it lasts 10 s.
            GameObject go = new GameObject("MM", typeof(AudioSource), typeof(AudioSource), typeof(BeatDetection));
            go.tag = "MusicManager";
            m = go.AddComponent<MusicManager>();
            m.source1 = go.GetComponentsInChildren<AudioSource>()[0];
            m.source2 = go.GetComponentsInChildren<AudioSource>()[1];
            m.tracks = new[] { AudioClip.Create("a", 441000, 2, 44100, false), AudioClip.Create("b", 441000, 2, 44100, false) };
            m.snapshot_master = new AudioMixerSnapshot { name = "master" };
            m.snapshot_pause = new AudioMixerSnapshot { name = "pause" };
            Add<beatCallback>();
        });
        Assert.True(m.source1.isPlaying && m.source1.clip.name == "a");
        m.next();
        Host.Run(1.3f);
        Assert.True(m.source2.isPlaying && m.source2.clip.name == "b" && m.source2.volume == 1f && !m.source1.isPlaying);
        m.pause();
        Assert.Equal("pause", AudioMixerSnapshot.active.name);
        m.unpause();
        Assert.Equal("master", AudioMixerSnapshot.active.name);
        // The first toggle stops both sources within 0.2 s, and the second toggle starts playback
        // again on source1.
        m.toggle();
        Host.Run(0.2f);
        Assert.False(m.isPlaying || m.source2.isPlaying);
        m.toggle();
        Assert.True(m.isPlaying && m.source1.isPlaying);
    }

    [Fact]
    public void Job35_GoToScene_FadesIn_Loads_FadesOut()
    {
        // Both scenes get a Fader, so the next scene has its own goToScene to fade out with.
        GameObject Fader() => new GameObject("Fader", typeof(CanvasGroup), typeof(goToScene));
        Host.AddScene("next", () => Fader());
        LoadScene(() => Fader());
        Host.Run(2f);
        Assert.True(goToScene.instance.canvasGroup.alpha <= 0f && !goToScene.instance.isAnimating);
        // Alpha is expected near one half at 0.5 s. The scene is expected to switch by 1.1 s, and
        // the new Fader to clear within 2 more seconds.
        goToScene.instance.OpenPanel("next");
        Host.Run(0.5f);
        Assert.InRange(goToScene.instance.canvasGroup.alpha, 0.4f, 0.6f);
        Host.Run(0.6f);
        Assert.Equal("next", SceneManager.GetActiveScene().name);
        Host.Run(2f);
        Assert.True(goToScene.instance.canvasGroup.alpha <= 0f);
    }

    [Fact]
    public void Job36_GameCenter_SignIn_Load_Report_Reset()
    {
        // Count reads n right after LoadAchievements returns, so it only works when the callback
        // runs during the call.
        int Count() { int n = 0; Social.LoadAchievements(a => n = a.Length); return n; }
        // One achievement is reported before GameCenter starts. The win trigger then makes 2, and
        // Reset brings the count to 0.
        Social.ReportProgress("seed", 100, _ => { });
        LoadScene(() => Add<GameCenter>());
        Assert.True(GameCenter.instance.isActive && Social.localUser.authenticated);
        GameCenter.instance.trigger("win");
        Assert.Equal(2, Count());
        GameCenter.instance.Reset();
        Assert.Equal(0, Count());
        // After Host.Reset, a new GameCenter signs in again, and win leaves exactly one
        // achievement.
        Host.Reset();
        LoadScene(() => Add<GameCenter>());
        GameCenter.instance.trigger("win");
        Assert.True(GameCenter.instance.isActive);
        Assert.Equal(1, Count());
    }
}
