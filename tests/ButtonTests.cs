/*
 * Exercises the toggle, tick and hold buttons, the moves counter and pausing by driving the scene
 * through Host with clicks, presses, holds and timed runs, then reading sprites, move text,
 * floating texts, event tallies and the clips an AudioSource has played. Part builds a button at a
 * fixed spot and runs one frame; Count tallies plays of one clip so a test can compare before and
 * after. Moves start at 6 in the level scene, and the expected strings are worked from there.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ButtonTests : GameTest
{
    // A tick or hold button added to the level scene, started.
    static T Part<T>() where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(T));
        go.transform.position = new Vector3(0, 300, 0);
        // dynamic lets one helper set the same three sprite fields on btn, btn_tick and btn_hold;
        // a type lacking them would fail only at run time, with a binder exception.
        dynamic b = go.GetComponent<T>();
        b.spriteUp = LevelScene.MakeSprite("btns_0");
        b.spriteDown = LevelScene.MakeSprite("btns_1");
        b.spriteUpMid = LevelScene.MakeSprite("btns_3");
        Host.Frame();
        return go.GetComponent<T>();
    }

    /// <summary>
    /// Unlike Played, a count lets a test prove that no further plays happened between two points.
    /// </summary>
    static int Count(AudioSource source, string clip)
    {
        return source.played.Count(c => c.name == clip);
    }

    [Fact]
    public void Job05_ToggleButton()
    {
        LoadLevel();
        btn c = Find("C").GetComponent<btn>();
        SpriteRenderer sprite = c.GetComponent<SpriteRenderer>();
        FloatingText.fText[] floats = FloatingText.instance.texts;
        int downs = 0, ups = 0;
        c.onDown.AddListener(() => downs++);
        c.onUp.AddListener(() => ups++);
        // The first press takes the moves from 6 to 5.
        Host.Click(c.gameObject);
        Assert.True(c.isDown);
        Assert.Equal("btns_1", sprite.sprite.name);
        Assert.Equal("5", functions.instance.text.text);
        Assert.True(Played(SFXManager.instance.source, "button"));

        c.bonusFunctions = 2;
        // The release spends one and gives back two: 5 − 1 + 2 = 6, shown as +2.
        Host.Click(c.gameObject);
        Assert.False(c.isDown);
        Assert.Equal("6", functions.instance.text.text);
        Assert.Contains(floats, f => f.text.text == "+2");

        c.bonusFunctions = 0;
        c.minusFunctions = 1;
        c.willReset = true;
        // 6 − 1 − 1 = 4; willReset lifts the button 0.3 s later without raising onUp, which is why
        // the tally stays at 2 downs and 1 up.
        Host.Click(c.gameObject);
        Assert.Equal("4", functions.instance.text.text);
        Assert.Contains(floats, f => f.text.text == "-1");
        Assert.True(c.isDown);
        Host.Run(0.3f);
        Assert.False(c.isDown);
        Assert.Equal("btns_0", sprite.sprite.name);
        Assert.Equal((2, 1), (downs, ups));

        c.minusFunctions = 0;
        // A locked click only shows Feedback, which is gone within 0.6 s; after unlock, the next
        // click costs a move, 4 to 3.
        c.setLock();
        Host.Click(c.gameObject);
        Assert.NotNull(Find("Feedback(Clone)"));
        Host.Run(0.6f);
        Assert.DoesNotContain(Object.FindObjectsOfType(typeof(Transform)), t => t.name == "Feedback(Clone)");
        c.setUnlock();
        Host.Click(c.gameObject);
        Assert.Equal("3", functions.instance.text.text);

        // Freezing holds the down sprite and outlasts both setUnlock and reset; triggerOnDown and
        // triggerOnUp still raise the events, taking the tally from 3 downs and 1 up to 4 and 2.
        c.freeze();
        Assert.Equal("btns_1", sprite.sprite.name);
        c.setUnlock();
        Assert.True(c.isLocked);
        c.reset();
        Assert.True(c.isDown);
        c.triggerOnDown();
        c.triggerOnUp();
        Assert.Equal((4, 2), (downs, ups));
    }

    /// <summary>
    /// A frozen or a locked C does not change state, spend a move or play button; click plays
    /// instead, and the moves stay at 6.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Job05_LockedOrFrozen_NoMoveSpent_ClickSound(bool frozen)
    {
        LoadLevel();
        btn c = Find("C").GetComponent<btn>();
        if (frozen) c.freeze(); else c.setLock();
        bool down = c.isDown;
        int buttonSounds = Count(SFXManager.instance.source, "button");
        Host.Click(c.gameObject);
        Assert.Equal(down, c.isDown);
        Assert.Equal(buttonSounds, Count(SFXManager.instance.source, "button"));
        Assert.Equal("6", functions.instance.text.text);
        Assert.Equal(0, LevelSettings.instance.getMoves());
        Assert.True(Played(SFXManager.instance.source, "click"));
    }

    /// <summary>
    /// With two events, drain 1 and a 3.5 s hold, loop runs events 0, 1, 0 (three ticks, 6 − 1 − 3
    /// = 2 left), while no loop stops after 0 and 1 (two ticks, 6 − 1 − 2 = 3); both fit one move
    /// for the press plus the drain for each tick.
    /// </summary>
    [Theory]
    [InlineData(true, 2, "2")]
    [InlineData(false, 1, "3")]
    public void Job06_TickButton_TicksWhileHeld(bool loop, int firstEvents, string movesLeft)
    {
        LoadLevel();
        btn_tick t = Part<btn_tick>();
        int[] hits = new int[2];
        for (int i = 0; i < 2; i++)
        {
            // n copies i so each listener keeps its own index; capturing i itself would leave
            // every listener reading 2 after the loop, outside the array.
            int n = i;
            t.serialEvents.Add(new btn_tick.btn_tickEvent());
            t.serialEvents[i].AddListener(() => hits[n]++);
        }
        t.loop = loop;
        t.drain = 1;
        AudioSource sfx = SFXManager.instance.source;
        Host.MouseDown(t.gameObject);
        Host.Run(3.5f);
        Assert.Equal(new[] { firstEvents, 1 }, hits);
        Assert.Equal(movesLeft, functions.instance.text.text);
        int ticks = Count(sfx, "tick");
        Assert.Equal(firstEvents + 1, ticks);
        // After the release, no further tick or event comes, even over 2 s.
        Host.MouseUp(t.gameObject);
        Host.Run(2f);
        Assert.Equal(ticks, Count(sfx, "tick"));
        Assert.Equal(new[] { firstEvents, 1 }, hits);
    }

    /// <summary>
    /// Y is 100, yet the asserts expect y to end at 50, the MaxPosition, with z at 90 after 1 s
    /// held; the release stops both the hum and the mover.
    /// </summary>
    [Fact]
    public void Job07_HoldButton_MoversWhileHeld()
    {
        LoadLevel();
        btn_hold h = Part<btn_hold>();
        Transform mover = new GameObject("Mover").transform;
        h.MoveObjects.Add(new btn_hold.Mover { transform = mover, rotation = 90, Y = 100, MaxPosition = new Vector2(0, 50) });
        AudioSource hum = SFXManager.instance.hum;
        Host.MouseDown(h.gameObject);
        Host.Run(1f);
        Assert.True(hum.isPlaying);
        Assert.Equal(90f, mover.eulerAngles.z, 0);
        Assert.Equal(0f, mover.position.x, 3);
        Assert.Equal(50f, mover.position.y, 3);
        Host.MouseUp(h.gameObject);
        Assert.False(hum.isPlaying);
        Quaternion rotation = mover.rotation;
        Host.Run(1f);
        Assert.Equal(rotation, mover.rotation);

        Host.MouseDown(h.gameObject);
        Host.Run(0.5f);
        h.setLock(); // locked while held: the release still lets go
        Host.MouseUp(h.gameObject);
        Assert.False(hum.isPlaying);
        rotation = mover.rotation;
        Host.Run(1f);
        Assert.Equal(rotation, mover.rotation);
    }

    /// <summary>
    /// Freezing must survive reset: a 1.5 s hold gives no tick and spends no move.
    /// </summary>
    [Fact]
    public void Job06_TickButton_FrozenStaysLockedAfterReset()
    {
        LoadLevel();
        btn_tick t = Part<btn_tick>();
        t.serialEvents.Add(new btn_tick.btn_tickEvent());
        t.freeze();
        t.reset();
        Host.Hold(t.gameObject, 1.5f);
        Assert.False(Played(SFXManager.instance.source, "tick"));
        Assert.Equal("6", functions.instance.text.text);
    }

    /// <summary>
    /// Built from an empty scene builder, the buttons are still expected to work without raising
    /// errors: one tick in a 1.5 s hold, and X = 10 moving the mover 10 in a 1 s hold.
    /// </summary>
    [Fact]
    public void Job05to07_Buttons_PlayWithoutLevelSettingsSoundOrEventSystem()
    {
        LoadScene(() => { });
        btn b = Part<btn>();
        btn_tick t = Part<btn_tick>();
        btn_hold h = Part<btn_hold>();
        int ticks = 0;
        t.serialEvents.Add(new btn_tick.btn_tickEvent());
        t.serialEvents[0].AddListener(() => ticks++);
        Transform mover = new GameObject("Mover").transform;
        h.MoveObjects.Add(new btn_hold.Mover { transform = mover, X = 10 });
        Host.Click(b.gameObject);
        Host.Hold(t.gameObject, 1.5f);
        Host.Hold(h.gameObject, 1f);
        Assert.Empty(Host.Errors);
        Assert.True(b.isDown);
        Assert.Equal(1, ticks);
        Assert.Equal(10f, mover.position.x, 0);
    }

    [Fact]
    public void Job08_MovesCounter()
    {
        LoadLevel();
        functions f = functions.instance;
        f.use();
        f.use();
        Assert.Equal("4", f.text.text);
        // The bar is 300 at 6 moves, 50 per move, so 4 moves give 200 and 3 give 150.
        Assert.Equal(200f, f.bar.sizeDelta.y, 3);
        f.add();
        Assert.Equal("5", f.text.text);
        f.remove(2);
        Assert.Equal("3", f.text.text);
        Assert.Equal(150f, f.bar.sizeDelta.y, 3);
        f.reset();
        Assert.Equal("6", f.text.text);
        Assert.Equal(300f, f.bar.sizeDelta.y, 3);
        // Removing 9 from 6 stops at 0, not −3, and the hero's fail flag and the game-over panel
        // follow.
        f.remove(9);
        Assert.Equal("0", f.text.text);
        Assert.True(Hero.instance.animator.GetBool("fail"));
        Assert.True(GameOver.instance.panel.activeSelf);
    }

    /// <summary>
    /// vibrato plays on each use that leaves 4, 3, 2 or 1 moves, so the running count after five
    /// uses goes 0 to 4; after Warning, the uses that leave 4 and 3 stay silent and only 2 and 1
    /// add one each, taking it from 4 to 6.
    /// </summary>
    [Fact]
    public void Job08_Warnings_At4321_TriggerCheckRule()
    {
        LoadLevel();
        functions f = functions.instance;
        AudioSource sfx = SFXManager.instance.source;
        int[] heard = new int[5];
        for (int i = 0; i < 5; i++)
        {
            f.use();
            heard[i] = Count(sfx, "vibrato");
        }
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, heard);

        f.reset();
        f.Warning();
        Assert.True(Played(sfx, "warnings"));
        for (int i = 0; i < 5; i++)
        {
            f.use();
            heard[i] = Count(sfx, "vibrato");
        }
        Assert.Equal(new[] { 4, 4, 4, 5, 6 }, heard);
    }

    /// <summary>
    /// Cancel while both are held must release them: both onUp listeners fire, neither stays active
    /// and the hum stops; after a second Cancel unpauses, 2 s pass with no new tick and no turn,
    /// since nothing is held any more.
    /// </summary>
    [Fact]
    public void Job11_PauseWhileTickOrHoldHeld_LetsGo()
    {
        LoadLevel();
        btn_tick t = Part<btn_tick>();
        btn_hold h = Part<btn_hold>();
        Transform mover = new GameObject("Mover").transform;
        h.MoveObjects.Add(new btn_hold.Mover { transform = mover, rotation = 90 });
        t.serialEvents.Add(new btn_tick.btn_tickEvent());
        t.loop = true;
        int ups = 0;
        t.onUp.AddListener(() => ups++);
        h.onUp.AddListener(() => ups++);
        AudioSource sfx = SFXManager.instance.source;
        Host.MouseDown(t.gameObject);
        Host.MouseDown(h.gameObject);
        Host.Run(1.5f);
        // 1.5 s of holding gives exactly one tick.
        Assert.Equal(1, Count(sfx, "tick"));
        Host.Press("Cancel");
        Assert.Equal(2, ups);
        Assert.False(t.isActive || h.isActive);
        Assert.False(SFXManager.instance.hum.isPlaying);
        Quaternion rotation = mover.rotation;
        Host.Press("Cancel");
        Host.Run(2f);
        Assert.False(Pause.instance.isPaused);
        Assert.Equal(1, Count(sfx, "tick"));
        Assert.Equal(rotation, mover.rotation);
    }
}
