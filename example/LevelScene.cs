// The level scene "level1" as a Unity scene file would hold it: every object, component and persistent call of
// one level, built from the game's own classes and loaded by the stand-in's Host.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class LevelScene
{
    /// <summary>
    /// Scene name used both to register the builder and, in Program, to load the scene.
    /// </summary>
    public const string Name = "level1";

    // Registers the scene; Cloud posts its play records to backendUrl.
    public static void Register(string backendUrl)
    {
        // The builder is kept as a closure, so no object exists until the Host loads the scene,
        // and each load builds a fresh set of objects with the same backendUrl.
        Host.AddScene(Name, () => Build(backendUrl));
    }

    static void Build(string backendUrl)
    {
        // Obj adds the listed components when it creates the object; Blur is added but switched
        // off just below, and cameraController.setBlur turns it back on.
        GameObject cam = Obj("Main Camera", null, typeof(Camera), typeof(cameraController), typeof(SunShafts), typeof(Blur));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        // An orthographic size of 540 is half the view height in world units, so the view is 1080
        // units tall and the puzzle buttons at x -200, 0 and 200 fit inside it.
        cam.GetComponent<Camera>().orthographicSize = 540;
        cam.GetComponent<Blur>().enabled = false;
        Obj("EventSystem", null, typeof(EventSystem));

        // The fields set here are read by other components through LevelSettings.instance, which
        // its Awake assigns; id "1-1" is the key Program uses for rank and cleared status.
        LevelSettings level = Obj("LevelSettings", null, typeof(LevelSettings)).GetComponent<LevelSettings>();
        level.id = "1-1";
        level.functions = 6;
        level.perfect = 2;
        level.medium = 3;
        level.low = 4;
        level.nextLevel = "level2";
        level.doorColor = Color.red;

        Obj("EventTracker", null, typeof(EventTracker));
        Obj("GameData", null, typeof(GameData));
        // This is the only point where backendUrl reaches the scene: Cloud gets it as its url.
        Obj("Cloud", null, typeof(Cloud)).GetComponent<Cloud>().url = backendUrl;
        Obj("Achievements", null, typeof(Achievements));
        Obj("GameCenter", null, typeof(GameCenter));

        // The object carries two AudioSource components; the first one found becomes the one-shot
        // source and the second becomes the looping hum.
        SFXManager sfx = Obj("SFXManager", null, typeof(AudioSource), typeof(AudioSource), typeof(SFXManager)).GetComponent<SFXManager>();
        AudioSource[] sources = sfx.GetComponentsInChildren<AudioSource>();
        sfx.source = sources[0];
        sfx.hum = sources[1];
        sfx.hum.loop = true;
        // SFXManager.Play finds clips by clip.name, so every name here must match a string passed
        // to Play, as "button" does for Button(); "hum" must stay last because of the hum clip
        // line below.
        string[] names = { "button", "click", "swap", "success", "fail", "light", "warnings", "vibrato", "tick", "victory",
            "gate", "perfect", "star", "hearth", "powerprogress", "gainPower", "skill1", "skill2", "skill3", "skill1end", "good", "hum" };
        // Each clip has 22050 mono samples at 44100 Hz, so each lasts half a second of silence.
        sfx.clips = Array.ConvertAll(names, n => AudioClip.Create(n, 22050, 1, 44100, false));
        // Takes the last clip, "hum", as the clip of the looping source.
        sfx.hum.clip = sfx.clips[sfx.clips.Length - 1];

        Music music = Obj("Music", null, typeof(Music)).GetComponent<Music>();
        // Theme is a child of Music, so it follows Music's DontDestroyOnLoad and is destroyed with
        // a duplicate Music.
        GameObject theme = Obj("Theme", music.transform, typeof(AudioSource), typeof(AudioSource), typeof(musicState));
        musicState state = theme.GetComponent<musicState>();
        state.mname = "theme";
        // Length in samples divided by the rate gives the duration: 44100 * 120 samples at 44100
        // Hz is 120 seconds, and track2 is 90 seconds.
        state.tracks = new[] { AudioClip.Create("track1", 44100 * 120, 2, 44100, false), AudioClip.Create("track2", 44100 * 90, 2, 44100, false) };
        state.source1 = theme.GetComponentsInChildren<AudioSource>()[0];
        state.source2 = theme.GetComponentsInChildren<AudioSource>()[1];
        // Music.setState looks states up by mname, so this one answers to "theme".
        music.states = new[] { state };
        music.master = Snapshot("master");
        music.snapshots = new[] { Snapshot("pause"), Snapshot("slowdown") };
        GameObject starter = Obj("MusicStarter", null, typeof(MusicUI), typeof(onStartTrigger));
        // When the starter raises onStart it asks for the "theme" state, the mname given above.
        starter.GetComponent<onStartTrigger>().onStart.AddListener(() => starter.GetComponent<MusicUI>().setState("theme"));

        Hero hero = Obj("Hero", null, typeof(Animator), typeof(SpriteRenderer), typeof(Hero)).GetComponent<Hero>();
        // Hero does not look up its own components, so both fields are assigned here; Hero.Start
        // then hides the object if the saved hero option is false.
        hero.animator = hero.GetComponent<Animator>();
        hero.sprite = hero.GetComponent<SpriteRenderer>();
        hero.sprite.sprite = MakeSprite("hero");

        Pause pause = Obj("Pause", null, typeof(Pause)).GetComponent<Pause>();
        pause.pauseCanvas = Obj("PauseCanvas", null);
        pause.ingameCanvas = Obj("IngameCanvas", null);
        // Resume swaps the canvases back before unpause runs, so the in-game canvas is visible
        // when play continues.
        Button resume = UIButton("resume", pause.pauseCanvas.transform, () =>
        {
            pause.pauseCanvas.SetActive(false);
            pause.ingameCanvas.SetActive(true);
            pause.unpause();
        });
        UIButton("restart", pause.pauseCanvas.transform, pause.reset);
        UIButton("exit", pause.pauseCanvas.transform, pause.exit);
        // The resume button is the one Pause will treat as its first button.
        pause.firstBtn = resume.gameObject;
        // The pause canvas starts hidden; only the in-game canvas shows at load.
        pause.pauseCanvas.SetActive(false);

        functions moves = Obj("Functions", null, typeof(functions)).GetComponent<functions>();
        // The moves display hangs under the in-game canvas, so it is hidden along with it.
        moves.displayObject = Obj("MovesDisplay", pause.ingameCanvas.transform);
        moves.bar = (RectTransform)Obj("Bar", moves.displayObject.transform, typeof(RectTransform)).transform;
        moves.bar.sizeDelta = new Vector2(40, 300);
        moves.text = UIText("MovesText", moves.displayObject.transform);
        moves.countT = moves.text.transform;
        moves.timerText = UIText("Timer", moves.displayObject.transform);
        // Alpha 0 makes the warning image start fully transparent.
        moves.warningImg = UIImage("Warning", moves.displayObject.transform, new Color(1, 0, 0, 0));
        moves.skullImg = UIImage("Skull", moves.displayObject.transform, Color.white);

        // All star images start as Color.clear; Program.Status counts a star as shown only once
        // its alpha exceeds 0.5.
        BuildVictory(pause.ingameCanvas);
        GameOver gameOver = Obj("GameOver", null, typeof(GameOver)).GetComponent<GameOver>();
        gameOver.panel = Obj("GameOverPanel", null);
        // Retry and quit reuse the Pause handlers, so a game over restarts or leaves the same way
        // as the pause menu.
        UIButton("retry", gameOver.panel.transform, pause.reset);
        UIButton("quit", gameOver.panel.transform, pause.exit);
        gameOver.panel.SetActive(false);

        FloatingText floating = Obj("FloatingText", null, typeof(FloatingText)).GetComponent<FloatingText>();
        // Three reusable floating texts, named Float0 to Float2 below.
        floating.texts = new FloatingText.fText[3];
        for (int i = 0; i < floating.texts.Length; i++)
        {
            Text t = UIText("Float" + i, floating.transform);
            floating.texts[i] = new FloatingText.fText { trans = t.transform, text = t };
        }

        // Program.Settle waits on goToScene.instance.isAnimating, so scene fades are driven
        // through this object.
        Obj("SceneFader", null, typeof(CanvasGroup), typeof(goToScene));
        // Powers are built under the in-game canvas; the puzzle comes last, once LevelSettings and
        // Victory exist for its listener.
        BuildPowers(pause.ingameCanvas.transform);
        BuildPuzzle();
    }

    static void BuildVictory(GameObject ingameCanvas)
    {
        GameObject door1 = Obj("Door1", null, typeof(SpriteRenderer), typeof(animatePart));
        GameObject door2 = Obj("Door2", null, typeof(SpriteRenderer), typeof(animatePart));
        // LevelSettings.SetDoorColor finds the doors by these tags and tints all their sprites
        // with doorColor, red for this level.
        door1.tag = "door1";
        door2.tag = "door2";
        // The open offsets mirror each other, 300 units left and right.
        door1.GetComponent<animatePart>().open = new Vector3(-300, 0, 0);
        door2.GetComponent<animatePart>().open = new Vector3(300, 0, 0);
        GameObject light = Obj("VictoryLight", null, typeof(Light));
        light.tag = "victoryLight";

        Victory victory = Obj("Victory", null, typeof(Victory)).GetComponent<Victory>();
        // The victory panel's elements are all children of the Victory object itself.
        Transform panel = victory.transform;
        victory.UICanvas = ingameCanvas;
        victory.BG = UIImage("BG", panel, Color.clear);
        victory.star1 = UIImage("Star1", panel, Color.clear);
        victory.star2 = UIImage("Star2", panel, Color.clear);
        victory.star3 = UIImage("Star3", panel, Color.clear);
        victory.hearth = UIImage("Heart", panel, Color.clear);
        victory.timeText = UIText("Time", panel);
        victory.countText = UIText("Count", panel);
        victory.movesText = UIText("Moves", panel);
        victory.powerupText = UIText("PowerPoints", panel);
        victory.powerupTextCounter = UIText("PowerUps", panel);
        victory.powerBar1 = (RectTransform)Obj("PowerBar1", panel, typeof(RectTransform)).transform;
        victory.powerBar2 = (RectTransform)Obj("PowerBar2", panel, typeof(RectTransform)).transform;
        // The button order is next, replay, world; playButton takes the first, next.
        victory.btns = new[]
        {
            UIButton("next", panel, victory.gotoNext),
            UIButton("replay", panel, victory.restart),
            UIButton("world", panel, victory.goToWorld)
        };
        victory.playButton = victory.btns[0].gameObject;
    }

    static void BuildPowers(Transform canvas)
    {
        Powers powers = Obj("Powers", canvas, typeof(Powers)).GetComponent<Powers>();
        GameObject[] buttons = new GameObject[3];
        Text[] counts = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            // Each lambda needs its own copy of the index: capturing the loop variable i would
            // give every button the value 3 after the loop ends.
            int id = i;
            Button b = UIButton("power" + i, powers.transform, () => powers.activatePower(id));
            b.gameObject.AddComponent<Image>();
            buttons[i] = b.gameObject;
            counts[i] = UIText("Cost" + i, b.transform);
        }
        powers.btn1 = buttons[0];
        powers.btn2 = buttons[1];
        powers.btn3 = buttons[2];
        powers.count1 = counts[0];
        powers.count2 = counts[1];
        powers.count3 = counts[2];
        powers.counter = Obj("PowerCounter", powers.transform);
        powers.powerCounter = UIText("PowerCounterText", powers.counter.transform);
        powers.powerTimer = UIText("PowerTimer", powers.transform);
        powers.redColor = Color.red;
        powers.greenColor = Color.green;
        powers.powerup = Host.Asset("PowerUp");
        powers.powerup.AddComponent<SpriteRenderer>();
    }

    // Toggle buttons A, B and C; the level is won when A and B are down.
    static void BuildPuzzle()
    {
        // One Feedback asset is shared as the prefab of all three puzzle buttons.
        GameObject feedback = Host.Asset("Feedback");
        feedback.AddComponent<SpriteRenderer>();
        buttonCombinator combo = Obj("Combinator", null, typeof(buttonCombinator)).GetComponent<buttonCombinator>();
        // A completed combination ends the level through LevelSettings.triggerVictory, which calls
        // Victory.trigger.
        combo.onComboTrigger.AddListener(() => LevelSettings.instance.triggerVictory());
        string[] ids = { "A", "B", "C" };
        for (int i = 0; i < ids.Length; i++)
        {
            GameObject go = Obj(ids[i], null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(btn));
            // x = -200 + 200 * i places A at -200, B at 0 and C at 200.
            go.transform.position = new Vector3(-200 + 200 * i, 0, 0);
            go.GetComponent<BoxCollider2D>().size = new Vector2(80, 80);
            btn b = go.GetComponent<btn>();
            b.id = ids[i];
            b.spriteUp = MakeSprite("btns_0");
            b.spriteDown = MakeSprite("btns_1");
            b.spriteUpMid = MakeSprite("btns_3");
            b.spriteDownMid = MakeSprite("btns_4");
            b.prefab = feedback;
            // Both pressing and releasing call checkState, so the combination is checked again
            // after every toggle.
            b.onDown.AddListener(combo.checkState);
            b.onUp.AddListener(combo.checkState);
            // C is left out of combo.btns, so its state never enters checkState.
            if (i < 2)
            {
                combo.btns.Add(b);
            }
        }
    }

    static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        // With worldPositionStays false the child keeps its local values; a null parent leaves the
        // object at the scene root.
        go.transform.SetParent(parent, false);
        return go;
    }

    static Text UIText(string name, Transform parent)
    {
        // RectTransform is listed first, so the Text gets a UI transform from the start.
        return Obj(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
    }

    static Image UIImage(string name, Transform parent, Color color)
    {
        Image img = Obj(name, parent, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        img.color = color;
        return img;
    }

    static Button UIButton(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        Button b = Obj(name, parent, typeof(RectTransform), typeof(Button)).GetComponent<Button>();
        // Program's "press" command calls this onClick directly and skips any pointer handling.
        b.onClick.AddListener(onClick);
        return b;
    }

    static AudioMixerSnapshot Snapshot(string name)
    {
        // Music.setSnapshot matches snapshots by this name.
        return new AudioMixerSnapshot { name = name };
    }

    public static Sprite MakeSprite(string name)
    {
        // A 64 by 64 texture with the pivot at its centre (0.5, 0.5).
        Sprite s = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }
}
