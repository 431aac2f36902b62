/*
 * Each test builds a single prop component, usually in a bare scene. It uses the loaded level
 * instead when the prop needs GameData, sounds, pause or the camera. The test then advances host
 * time and checks transform, colour, activity, text or event counts. Waits sit just past the
 * expected durations, so most asserts look for a finished state rather than one mid-way.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PropTests : GameTest
{
    [Fact]
    public void Job37_AnimatePart_OpensAndCloses()
    {
        animatePart a = null;
        int opened = 0;
        // Closed is localPosition zero and open is (100, 0, 0), and onAnimOpen fires once per
        // opening.
        LoadScene(() => { a = Add<animatePart>(); a.open = new Vector3(100, 0, 0); a.onAnimOpen.AddListener(() => opened++); });
        a.toggleAnim();
        Host.Run(0.3f);
        Assert.True(a.transform.localPosition == a.open && opened == 1);
        a.toggleAnim();
        Host.Run(0.3f);
        Assert.True(a.transform.localPosition == Vector3.zero && a.isClosed);
    }

    [Fact]
    public void Job38_FadePart_FadesInAndOut()
    {
        fadePart f = null;
        SpriteRenderer child = null;
        // fadePart hides its own object on start. The first toggle shows it and fades its child to
        // alpha 1, and the second toggle deactivates both.
        LoadScene(() => { f = Add<fadePart>(); f.gameObject.AddComponent<SpriteRenderer>(); child = Add<SpriteRenderer>("c", f.transform); });
        Assert.False(f.gameObject.activeSelf);
        f.toggle();
        Host.Run(0.3f);
        Assert.True(f.gameObject.activeSelf && child.color.a == 1f && !f.isClosed);
        f.toggle();
        Host.Run(0.3f);
        Assert.False(f.gameObject.activeSelf || child.gameObject.activeSelf);
    }

    [Fact]
    public void Job39_RotatePart_RotatesOpenAndClosed()
    {
        rotatePart r = null;
        LoadScene(() => { r = Add<rotatePart>(); r.open = new Vector3(0, 0, 90); });
        r.AnimOpen();
        // Opening is given 0.6 s and closing 1.1 s, and the Euler z angle is compared to two
        // decimals.
        Host.Run(0.6f);
        Assert.Equal(90f, r.transform.localEulerAngles.z, 2);
        r.AnimClose();
        Host.Run(1.1f);
        Assert.Equal(0f, r.transform.localEulerAngles.z, 2);
    }

    [Fact]
    public void Job40_AutoSpin_TimerSpinsThenStops()
    {
        autoSpin s = null;
        int ends = 0;
        // isActive is off, so only the timer spins the object. The 49 to 52 degree range after 2 s
        // is what the test expects once the 1 s timer has run out, with onTimerEnd fired once.
        LoadScene(() => { s = Add<autoSpin>(); s.isActive = false; s.onTimerEnd.AddListener(() => ends++); });
        s.activateTimer(1f);
        Host.Run(2f);
        Assert.InRange(s.transform.eulerAngles.z, 49f, 52f);
        Assert.Equal(1, ends);
    }

    [Fact]
    public void Job41_AutoTween_MovesBetweenBounds()
    {
        autoTween t = null;
        LoadScene(() =>
        {
            t = Add<autoTween>();
            // autoSpin is attached but inactive, so only the tween moves the object. At speed 100,
            // going from 0 to xPos2 at -100 takes 1 s and the return to 100 takes 2 s, hence the
            // waits of 1 s and 2.1 s. After turning back, the spin is expected to be
            // counter-clockwise.
            t.gameObject.AddComponent<autoSpin>().isActive = false;
            t.xPos1 = 100;
            t.xPos2 = -100;
            t.speed = 100;
        });
        Host.Run(1f);
        Assert.InRange(t.transform.localPosition.x, -102f, -98f);
        Host.Run(2.1f);
        Assert.InRange(t.transform.localPosition.x, 98f, 102f);
        Assert.False(t.GetComponent<autoSpin>().clockwise);
    }

    [Fact]
    public void Job42_Orbit_PlacedOnItsCircle()
    {
        orbit o = null;
        // The orbit puts the object on a circle of radius 20 around its start point on the first
        // frame and keeps that distance while it moves.
        LoadScene(() => { o = Add<orbit>(); o.transform.localPosition = new Vector3(50, 0, 0); });
        Assert.Equal(20f, (o.transform.localPosition - new Vector3(50, 0, 0)).magnitude, 3);
        Vector3 placed = o.transform.localPosition;
        Host.Run(0.1f);
        Assert.NotEqual(placed, o.transform.localPosition);
        Assert.Equal(20f, (o.transform.localPosition - new Vector3(50, 0, 0)).magnitude, 3);
    }

    [Fact]
    public void Job43_TweenColors_CyclesColors()
    {
        Image img = null;
        LoadScene(() => { img = Add<Image>(); img.gameObject.AddComponent<TweenColors>().colors.AddRange(new Color32[] { Color.red, Color.green }); });
        // Colours change once a second: red until 0.99 s, green by about 2 s and red again by
        // about 3 s.
        Host.Run(0.99f);
        Assert.True(img.color == Color.red);
        Host.Run(1f);
        Assert.True(img.color == Color.green);
        Host.Run(1f);
        Assert.True(img.color == Color.red);
    }

    [Fact]
    public void Job44_CustomAnim1_FlipsBackAndForth()
    {
        CustomAnim1 c = null;
        LoadScene(() => c = Add<CustomAnim1>());
        // The flip reaches x -180 within the first second and is back at identity a second later.
        Host.Run(0.99f);
        Assert.True(c.transform.rotation == Quaternion.Euler(-180, 0, 0));
        Host.Run(1f);
        Assert.True(c.transform.rotation == Quaternion.identity);
    }

    [Fact]
    public void Job45_FloatingText_ShowsThenHides()
    {
        LoadLevel();
        Text t = FloatingText.instance.texts[0].text;
        // The test expects the first trigger to use texts[0], shown at full alpha at 0.5 s and
        // disabled by 2.5 s. With bonusMoves off, triggerN is expected to leave the text empty.
        FloatingText.instance.triggerP("+1", Vector3.zero);
        Host.Run(0.5f);
        Assert.True(t.enabled && t.text == "+1" && t.color.a == 1f);
        Host.Run(2f);
        Assert.False(t.enabled);
        GameData.instance.save.options.bonusMoves = false;
        FloatingText.instance.triggerN("-1", Vector3.zero);
        Assert.Equal("", t.text);
    }

    [Fact]
    public void Job46_LegController_WalkAndIdle()
    {
        legController l = null;
        LoadScene(() => { l = Add<legController>(); l.animations.Add(Add<Animator>()); });
        // setWalk sets isMoving and plays the fetchrobot_leg state on the listed animator, and
        // setIdle clears the flag.
        l.setWalk();
        Assert.True(l.animations[0].GetBool("isMoving") && l.animations[0].currentStateName == "fetchrobot_leg");
        l.setIdle();
        Assert.False(l.animations[0].GetBool("isMoving"));
    }

    [Fact]
    public void Job47_RandomAnimationFrame_RandomSpeedThenNormal()
    {
        Animator a = null;
        LoadScene(() => { a = Add<Animator>(); a.gameObject.AddComponent<randomAnimationFrame>(); });
        // The animator speed is randomised at start and reset to 1 within 0.8 s.
        Assert.NotEqual(1f, a.speed);
        Host.Run(0.8f);
        Assert.Equal(1f, a.speed);
    }

    [Fact]
    public void Job48_RandomTexture_PicksOne()
    {
        randomTexture r = null;
        LoadScene(() =>
        {
            r = Add<randomTexture>();
            r.gameObject.AddComponent<SpriteRenderer>();
            r.textures = new[] { LevelScene.MakeSprite("a"), LevelScene.MakeSprite("b") };
        });
        Assert.Contains(r.GetComponent<SpriteRenderer>().sprite, r.textures);
    }

    [Fact]
    public void Job49_ScaleBG_FillsScreenWidth()
    {
        scaleBG s = null;
        LoadScene(() =>
        {
            Add<Camera>().gameObject.tag = "MainCamera";
            s = Add<scaleBG>();
            s.gameObject.AddComponent<SpriteRenderer>().sprite = LevelScene.MakeSprite("bg");
        });
        // The expected x scale is 10 × 1920 / 1080 / 0.64, about 27.778, compared to three
        // decimals.
        Assert.Equal(10f * 1920 / 1080 / 0.64f, s.transform.localScale.x, 3);
    }

    [Fact]
    public void Job50_RepeatSpriteBoundary_TilesDown()
    {
        SpriteRenderer r = null;
        LoadScene(() =>
        {
            r = Add<SpriteRenderer>();
            r.sprite = LevelScene.MakeSprite("wall");
            // A y scale of 3 / 0.64 is expected to give 3 tiled children and hide the parent
            // renderer. The second child is expected at y -1.28.
            r.transform.localScale = new Vector3(1, 3 / 0.64f, 1);
            r.gameObject.AddComponent<RepeatSpriteBoundary>();
        });
        Assert.Equal(3, r.transform.childCount);
        Assert.False(r.enabled);
        Assert.Equal(-1.28f, r.transform.GetChild(1).position.y, 3);
    }

    [Fact]
    public void Job51_ScrollUV_ScrollsTexture()
    {
        MeshRenderer m = null;
        LoadScene(() => { m = Add<MeshRenderer>(); m.gameObject.AddComponent<ScrollUV>(); });
        Host.Run(1f);
        // After 1 s the texture offset is expected to be 61/600, about 0.1017, compared to four
        // decimals.
        Assert.Equal(61 / 600f, m.material.mainTextureOffset.x, 4);
    }

    [Fact]
    public void Job52_MouseFollow_FollowsUnlessPaused()
    {
        LoadLevel();
        // Camera movement is off, so the mouse only moves the follower. After pausing with Cancel,
        // the follower stays at x 480 when the mouse moves.
        GameData.instance.save.options.moveCamera = false;
        mouseFollow f = Add<mouseFollow>();
        GameObject spot = new GameObject("spot");
        spot.transform.position = new Vector3(480, 270, 0);
        Host.MouseUp(spot);
        Host.Frame();
        Assert.Equal(480f, f.transform.position.x, 2);
        Host.Press("Cancel");
        spot.transform.position = Vector3.zero;
        Host.MouseUp(spot);
        Host.Frame();
        Assert.Equal(480f, f.transform.position.x, 2);
    }

    [Fact]
    public void Job53_LoadingText_CountsDots()
    {
        Text t = null;
        LoadScene(() => { t = Add<Text>(); t.gameObject.AddComponent<loadingText>().txt = t; });
        // The dots step up to four by 0.45 s and wrap back to one by 0.55 s.
        Host.Run(0.45f);
        Assert.Equal("Loading....", t.text);
        Host.Run(0.1f);
        Assert.Equal("Loading.", t.text);
    }

    [Fact]
    public void Job54_Feedback_ClickSoundAndMark()
    {
        LoadLevel();
        Feedback f = Add<Feedback>();
        // Clicking spawns "fx(Clone)" and plays click. Unity's bool conversion is false for the
        // clone once it is destroyed after 0.6 s.
        f.prefab = Host.Asset("fx");
        Host.Click(f.gameObject);
        GameObject mark = Find("fx(Clone)");
        Assert.True(Played(SFXManager.instance.source, "click"));
        Host.Run(0.6f);
        Assert.False(mark);
    }

    [Fact]
    public void Job55_OnStartTrigger_AtStartOrAfterDelay()
    {
        int n = 0;
        LoadScene(() =>
        {
            // The undelayed trigger adds 1 at start and the delayed one adds 10 after 1 s, so the
            // units and tens digits show which of them fired.
            Add<onStartTrigger>().onStart.AddListener(() => n++);
            onStartTrigger d = Add<onStartTrigger>();
            d.delay = 1;
            d.onStart.AddListener(() => n += 10);
        });
        Assert.Equal(1, n);
        Host.Run(1.1f);
        Assert.Equal(11, n);
    }

    [Fact]
    public void Job56_TriggerPart_InvokesEvent()
    {
        int n = 0;
        TriggerPart t = null;
        LoadScene(() => { t = Add<TriggerPart>(); t.OnTrigger.AddListener(() => n++); });
        t.Trigger();
        Assert.Equal(1, n);
    }

    [Fact]
    public void Job57_ColliderPlate_PlateManager_FreePlate()
    {
        PlateManager m = null;
        LoadScene(() =>
        {
            m = Add<PlateManager>();
            m.plates = new[] { Add<ColliderPlate>(), Add<ColliderPlate>() };
            foreach (ColliderPlate p in m.plates)
            {
                p.gameObject.AddComponent<BoxCollider2D>();
            }
            // Plate 1 shares (5, 0) with the rock, so RandomPosition picks the free plate at the
            // origin. Once both plates are covered, it still returns a plate position.
            m.plates[1].transform.position = new Vector3(5, 0, 0);
            Add<BoxCollider2D>("rock").transform.position = new Vector3(5, 0, 0);
        });
        Assert.True(m.plates[1].isColliding);
        Assert.True(m.RandomPosition() == Vector2.zero);
        m.plates[0].transform.position = new Vector3(5, 0, 0); // both covered: any plate will do
        Host.Frame();
        Assert.True(m.RandomPosition() == new Vector2(5, 0));
        // Moving the rock away frees plate 1 after one frame.
        Find("rock").transform.position = new Vector3(9, 9, 0);
        Host.Frame();
        Assert.False(m.plates[1].isColliding);
    }

    [Theory, InlineData(0), InlineData(1)]
    public void Job58_PlatformQualityPower_ShowOrHide(int q)
    {
        // The host is expected to count as a mobile platform that is not Android: isDesktop hides,
        // while isMobile and DisableOnAndroid stay active. Quality 0 shows the low-quality object
        // and 1 the high one, and hasPower shows only when there is a powerup.
        LoadScene(() => Add<GameData>());
        GameData.instance.save.options.quality = q;
        GameData.instance.save.slot.powerups = q;
        Component[] c = { Add<isDesktop>(), Add<isMobile>(), Add<isLowQuality>(), Add<isHighQuality>(), Add<hasPower>(), Add<DisableOnAndroid>() };
        Host.Frame();
        Assert.Equal(new[] { false, true, q == 0, q == 1, q == 1, true }, c.Select(x => x.gameObject.activeSelf));
    }

    [Fact]
    public void Job59_BetaName_ShowsLevelId()
    {
        LoadLevel();
        Text t = Add<Text>();
        t.gameObject.AddComponent<betaName>();
        Host.Frame();
        Assert.Equal("1-1", t.text);
    }

    [Fact]
    public void Job60_OpenUrl_OpensAddress()
    {
        openUrl o = null;
        LoadScene(() => o = Add<openUrl>());
        // The opened address is read from console output, and Console.Out is restored before the
        // assert.
        TextWriter old = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        o.open("https://imprint.example/");
        Console.SetOut(old);
        Assert.Contains("https://imprint.example/", w.ToString());
    }

    [Fact]
    public void Job61_MobileScale_SetsReferenceResolution()
    {
        CanvasScaler s = null;
        // mobileScale is expected to copy the android resolution into the CanvasScaler on the host
        // platform.
        LoadScene(() => { mobileScale m = Add<mobileScale>(); s = m.gameObject.AddComponent<CanvasScaler>(); m.android = new Vector2(1280, 720); });
        Assert.True(s.referenceResolution == new Vector2(1280, 720));
    }

    [Fact]
    public void Job62_BeatCallback_SwitchesItselfOff()
    {
        beatCallback b = null;
        // beatCallback is expected to disable itself during the first frame.
        LoadScene(() => b = Add<beatCallback>());
        Assert.False(b.enabled);
    }
}
