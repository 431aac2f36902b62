/*
 * Drives puzzle components, either inside the loaded test level or as bare added components, by
 * wiring their events by hand. The tests then click buttons, call trigger methods or advance time
 * with Host.Run. Results are read from a string of listener marks, the move counter text, the
 * level error count and the sound effects played. Where a test calls Host.Frame, it does so after
 * the wiring is done, so start-up code sees the finished setup.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PuzzleTests : GameTest
{
    /// <summary>
    /// The move counter as displayed, so assertions compare strings such as "6".
    /// </summary>
    static string Moves => functions.instance.text.text;

    /// <summary>
    /// True when the given clip has been played on the shared SFX source during the test.
    /// </summary>
    static bool Heard(string clip) => Played(SFXManager.instance.source, clip);

    static btn B(string id) => Find(id).GetComponent<btn>();

    [Fact]
    public void Job17_Combinator_ADownThenBDownWinsWithBonus()
    {
        LoadLevel();
        // The bonus is set before any click: pressing A alone must not succeed, only A followed by
        // B.
        Find("Combinator").GetComponent<buttonCombinator>().bonusFunctions = 2;
        Host.Click(Find("A"));
        Assert.False(Heard("success"));
        Host.Click(Find("B"));
        Assert.True(Heard("success"));
        Assert.True(Victory.instance.hasWon);
        Assert.Equal("6", Moves);
    }

    [Fact]
    public void Job18_SequenceCombinator_WrongOrderFailsAndResets_RightOrderWakesListener()
    {
        LoadLevel();
        var seq = Add<buttonSequenceCombinator>();
        var listener = Add<SequenceListener>();
        seq.btns = new List<btn> { B("C"), B("A") };
        seq.minusFunctions = 1;
        // The combinator only learns of button changes through these listeners, so both the down
        // and the up events must call checkState.
        foreach (btn b in seq.btns)
        {
            b.onDown.AddListener(seq.checkState);
            b.onUp.AddListener(seq.checkState);
        }
        seq.onComboSuccess.AddListener(listener.checkState);
        listener.sequences.Add(seq);
        listener.onComboTrigger.AddListener(LevelSettings.instance.triggerVictory);
        Host.Frame();
        Host.Click(Find("C"));
        Host.Click(Find("C")); // C back up before A: wrong order
        Assert.True(Heard("fail"));
        Assert.Equal("3", Moves);
        Assert.Equal(1, LevelSettings.instance.getError());
        // After the failure the sequence starts over, so C then A now wins, and the error count
        // stays at 1.
        Host.Click(Find("C"));
        Assert.False(Victory.instance.hasWon);
        Host.Click(Find("A"));
        Assert.True(Victory.instance.hasWon);
        Assert.Equal(1, LevelSettings.instance.getError());
    }

    [Fact]
    public void Job18_SequenceCombinator_FirstResetBeforeLast_StartsOver()
    {
        LoadLevel();
        var seq = Add<buttonSequenceCombinator>();
        seq.btns = new List<btn> { B("C"), B("A") };
        foreach (btn b in seq.btns)
        {
            b.onDown.AddListener(seq.checkState);
            b.onUp.AddListener(seq.checkState);
        }
        // willReset makes C pop back up by itself, which releases the first button before the last
        // one is reached.
        B("C").willReset = true;
        Host.Frame();
        Host.Click(Find("C"));
        Host.Run(0.5f); // C back up on its own
        Host.Click(Find("A"));
        // A alone does not satisfy the lock because the sequence restarted when C came up.
        // Pressing C again while A stays down completes it without throwing.
        Assert.False(seq.checkLock());
        Host.Click(Find("C"));
        Assert.Empty(Host.Errors);
        Assert.True(seq.checkLock());
    }

    [Fact]
    public void Job19_ComboToggler_TellsMixedAllDownAllUp()
    {
        LoadLevel();
        var t = Add<buttonComboToggler>();
        string s = "";
        t.OnDifferent.AddListener(() => s += "M");
        t.OnAllDown.AddListener(() => s += "D");
        t.OnAllUp.AddListener(() => s += "U");
        t.btns = new List<btn> { B("A"), B("C") };
        foreach (btn b in t.btns)
        {
            b.onDown.AddListener(t.checkState);
            b.onUp.AddListener(t.checkState);
        }
        // Each click toggles a button. A down is mixed (M), C down is all down (D), A up is mixed
        // (M) and C up is all up (U).
        foreach (string id in new[] { "A", "C", "A", "C" })
        {
            Host.Click(Find(id));
        }
        Assert.Equal("MDMU", s);
    }

    [Fact]
    public void Job20_CheckRotations_SucceedOnlyWhenAllAtTheirAngles()
    {
        var c = Add<checkRotations>();
        Transform a = new GameObject("a").transform, b = new GameObject("b").transform;
        c.rotations.Add(new checkRotations.RotatedObjects { transform = a, rotation = 90 });
        c.rotations.Add(new checkRotations.RotatedObjects { transform = b, rotation = 270 });
        string s = "";
        c.onSuccess.AddListener(() => s += "S");
        c.onFail.AddListener(() => s += "F");
        // a matches 90 at once, but b sits at 45 against 270, so the first check fails. Turning b
        // by -135 leaves it at -90, which Unity reports as 270, so the second check succeeds.
        a.Rotate(0, 0, 90);
        b.Rotate(0, 0, 45);
        c.checkState();
        b.Rotate(0, 0, -135);
        c.checkState();
        Assert.Equal("FS", s);
    }

    [Fact]
    public void Job21_Counter_TriggersOnceAtCountThenLocks()
    {
        var c = Add<counter>();
        int fired = 0;
        c.Trigger.AddListener(() => fired++);
        c.triggerCount = 3;
        // The count runs 1, 2, 1, 2, then reaches 3 on the next Add, which fires Trigger once and
        // locks. The extra Add and the Reset are then ignored, leaving 3 until UnLock lets Reset
        // zero it.
        c.Add();
        c.Add();
        c.Remove();
        c.Add();
        Assert.Equal(0, fired);
        c.Add();
        c.Add();
        c.Reset();
        Assert.Equal(1, fired);
        Assert.Equal(3, c.current);
        c.UnLock();
        c.Reset();
        Assert.Equal(0, c.current);
    }

    [Fact]
    public void Job22_SequenceEnabler_StepsInTurnThenOverchargeAndReset()
    {
        LoadLevel();
        var e = Add<SequenceEnabler>();
        string s = "";
        for (int i = 1; i <= 2; i++)
        {
            // Copies the loop variable so each listener appends its own step number, 1 or 2.
            int n = i;
            var ev = new SequenceEnabler.SequenceEnablerEvent();
            ev.AddListener(() => s += n);
            e.triggers.Add(new SequenceEnabler.Sequence { onTrigger = ev });
        }
        e.BeforeFirst.AddListener(() => s += "B");
        e.AfterLast.AddListener(() => s += "L");
        e.OverCharge.AddListener(() => s += "O");
        e.onReset.AddListener(() => s += "R");
        e.onAllMinus = 2;
        // The first trigger gives B1 and the second 2L. The third runs past the end and gives O,
        // reset gives R, and a new round starts with B1. The overcharge is what brings the error,
        // the fail sound and the move change.
        e.trigger();
        e.trigger();
        e.trigger();
        e.reset();
        e.trigger();
        Assert.Equal("B12LORB1", s);
        Assert.Equal("4", Moves);
        Assert.Equal(1, LevelSettings.instance.getError());
        Assert.True(Heard("fail"));
    }

    [Fact]
    public void Job23_Pump_FillsBarThenCompletesAndLocks()
    {
        LoadLevel();
        var p = Add<pump>();
        // The bar only needs a transform whose local y the pump moves.
        p.progressbar = new GameObject("bar");
        p.max = 3;
        p.minus = 2;
        string s = "";
        p.onTrigger.AddListener(() => s += "T");
        p.onComplete.AddListener(() => s += "C");
        var at2 = new pump.pumpEvent();
        at2.AddListener(() => s += "2");
        p.CountEvents.Add(new pump.CountEvent { triggerOnCount = 2, onTrigger = at2 });
        Host.Frame();
        // The count goes to 1 then 2 (T, T2), and the decrease drops it back to 1. That bar
        // position is -40 once the 0.2 s animation ends.
        p.trigger();
        p.trigger();
        p.decrease();
        Host.Run(0.2f);
        Assert.Equal(-40f, p.progressbar.transform.localPosition.y, 2);
        // From 1, the first trigger reaches 2 again (T2) and the second reaches max, firing C
        // instead of T. The third adds nothing because the pump is locked, and the full bar sits
        // at y 0.
        p.trigger();
        p.trigger();
        p.trigger();
        Host.Run(0.2f);
        Assert.Equal("TT2T2C", s);
        Assert.Equal(0f, p.progressbar.transform.localPosition.y, 2);
        Assert.Equal("4", Moves);
        Assert.True(Heard("fail"));
    }

    [Fact]
    public void Job24_CircleSlot_RotatesIntoMatch_CheckerComparesTopSlot()
    {
        LoadLevel();
        var slot = Add<CircleSlot>();
        // Every public GameObject field gets a fresh object with a SpriteRenderer, so start-up
        // code can tint the plates and set the symbol sprites.
        foreach (var f in typeof(CircleSlot).GetFields())
        {
            if (f.FieldType == typeof(GameObject)) f.SetValue(slot, new GameObject(f.Name, typeof(SpriteRenderer)));
        }
        // Gives each color a sprite named after its enum value, so the loop below can compare
        // sprites by reference.
        for (int i = 0; i < slot.EditableColors.Count; i++)
        {
            var c = slot.EditableColors[i];
            c.symbol = LevelScene.MakeSprite(c.colorEnum.ToString());
            slot.EditableColors[i] = c;
        }
        slot.LeftSlotColor = CircleSlot.Colors.Yellow;
        slot.TopSlotColor = CircleSlot.Colors.Red;
        slot.RightSlotColor = CircleSlot.Colors.Blue;
        slot.BottomSlotColor = CircleSlot.Colors.Green;
        slot.MatchWith = CircleSlot.Colors.Blue;
        var checker = Add<CircleChecker>();
        checker.circle = slot;
        string s = "";
        checker.onSuccess.AddListener(() => s += "S");
        checker.onError.AddListener(() => s += "E");
        Host.Frame();
        // After the first frame, each plate must carry its color's tint and each symbol its
        // color's sprite.
        foreach (var (plate, symbol, color) in new[] { (slot.leftPlate, slot.leftSymbol, "Yellow"), (slot.topPlate, slot.topSymbol, "Red"),
            (slot.rightPlate, slot.rightSymbol, "Blue"), (slot.bottomPlate, slot.bottomSymbol, "Green") })
        {
            var hex = slot.EditableColors.Find(h => h.colorEnum.ToString() == color);
            Assert.Equal((Color)hex.color, plate.GetComponent<SpriteRenderer>().color);
            Assert.Same(hex.symbol, symbol.GetComponent<SpriteRenderer>().sprite);
        }
        // Red is on top, so this call adds S. The same call also brings the fail sound, one error
        // and the move count 4.
        checker.check("Red");
        Assert.Equal("4", Moves);
        Assert.Equal(1, LevelSettings.instance.getError());
        Assert.True(Heard("fail"));
        // A 90° counter-clockwise turn carries the right slot, Blue, to the top, which matches
        // MatchWith, hence the good sound. The next check of Red then adds E.
        slot.RotateCCW();
        Host.Run(0.3f);
        Assert.Equal(90f, slot.baseNode.transform.localEulerAngles.z, 1);
        Assert.True(Heard("good"));
        Assert.Equal("6", Moves);
        checker.check("Red");
        Assert.Equal("SE", s);
    }

    [Fact]
    public void Job25_CustomCheck_GatesLetThePartStepOrFail()
    {
        LoadLevel();
        var part = Add<IncrementalAnimation>();
        // Eleven positions 10 units apart along x, starting at step 3 (x 30).
        part.positions = new Vector3[11];
        for (int i = 0; i < 11; i++)
        {
            part.positions[i] = new Vector3(10 * i, 0, 0);
        }
        part.current = 3;
        var c = Add<customcheck>();
        c.part = part;
        c.marker = new GameObject("marker").transform;
        c.gate1 = Add<animatePart>();
        c.gate2 = Add<animatePart>();
        c.gate3 = Add<animatePart>();
        c.gate4 = Add<animatePart>();
        c.onNext.AddListener(part.next);
        c.onPrev.AddListener(part.prev);
        Host.Frame();
        // Two steps forward reach step 5, x 50, once the 0.6 s move has played.
        c.checkNext();
        c.checkNext();
        Host.Run(0.6f);
        Assert.Equal(50f, part.transform.localPosition.x, 1);
        c.checkNext(); // gate1 still closed
        Host.Run(0.6f);
        Assert.Equal(50f, part.transform.localPosition.x, 1);
        Assert.Equal("4", Moves);
        Assert.Equal(1, LevelSettings.instance.getError());
        Assert.True(Heard("fail"));
        // With gate1 open, forward, forward, then back from 5 ends on step 6, x 60.
        c.gate1.AnimOpen();
        c.checkNext();
        c.checkNext();
        c.checkPrev();
        Host.Run(0.6f);
        Assert.Equal(60f, part.transform.localPosition.x, 1);
    }

    [Fact]
    public void Job26_Sequence_TimedEventsForwardLoopingThenBackwards()
    {
        var q = Add<Sequence>();
        string s = "";
        for (int i = 0; i < 3; i++)
        {
            int n = i;
            var ev = new Sequence.sequenceEvent();
            ev.AddListener(() => s += n);
            q.events.Add(ev);
        }
        q.onComplete.AddListener(() => s += "C");
        Host.Frame();
        // Within 2.7 s the three events fire in order, onComplete follows and the sequence loops
        // to 0. After setBackwards it runs 2, 1, 0 within 1.6 s.
        Host.Run(2.7f);
        Assert.Equal("012C0", s);
        q.setBackwards();
        Host.Run(1.6f);
        Assert.Equal("012C0210", s);
    }
}
