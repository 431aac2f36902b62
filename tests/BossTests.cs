/*
 * Drives the boss puzzle through whole frames. Boss loads the level and wires a boss1 with a
 * bossRandomizer, one autoSpin shared by every circle, marker and goal, and three circles each
 * with a bar; Step builds the steps it is given. The tests run time with Host.Run, call check by
 * hand and read the first circle's bar text, the moves counter, the error count and the played
 * clips. Two more check that bossRandomizer output depends only on its seed, and that bossCollider
 * fades its sprites and turns off its lights while another collider overlaps it.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BossTests : GameTest
{
    // The level scene with a boss of three circles; each marker and goal is a trigger box tagged per circle.
    static boss1 Boss(string seed, params boss1.boss_sequence[] steps)
    {
        LoadLevel();
        var boss = Add<boss1>();
        // The randomizer sits on the boss's own object; given a seed and no steps, Job28 expects
        // it to fill sequences.
        boss.gameObject.AddComponent<bossRandomizer>();
        boss.seed = seed;
        // The steps are copied into a new list, so the params array is not shared with the boss.
        boss.sequences = new List<boss1.boss_sequence>(steps);
        boss.spin = Add<autoSpin>();
        boss.circles = new boss_circle[3];
        for (int i = 0; i < 3; i++)
        {
            var c = boss.circles[i] = Add<boss_circle>();
            var parts = new GameObject[2];
            for (int k = 0; k < 2; k++)
            {
                // Part 0 carries boss_marker and part 1 boss_goal, each with its own trigger box.
                parts[k] = new GameObject("part", typeof(SpriteRenderer), typeof(BoxCollider2D), k == 0 ? typeof(boss_marker) : typeof(boss_goal));
                // With false the local position stays zero, so both 20 by 20 boxes start on the
                // circle's origin, on top of each other.
                parts[k].transform.SetParent(c.transform, false);
                // Marker and goal of circle i get the same tag, for example circle1 for the middle
                // one.
                parts[k].tag = "circle" + i;
                var box = parts[k].GetComponent<BoxCollider2D>();
                box.size = new Vector2(20, 20);
                box.isTrigger = true;
            }
            c.spin = boss.spin;
            c.marker = parts[0].GetComponent<boss_marker>();
            c.marker.spin = boss.spin;
            c.goal = parts[1].GetComponent<boss_goal>();
            c.goal.spin = boss.spin;
            c.goal.prefab = Host.Asset("hit");
            c.bar = Add<bossUIBar>("bar", c.transform);
            c.bar.text = Add<Text>("left", c.bar.transform);
            // Made with a RectTransform so that the cast of its transform holds.
            c.bar.bar = (RectTransform)new GameObject("fill", typeof(RectTransform)).transform;
            c.bar.background = new GameObject("bg");
        }
        return boss;
    }

    // One circle whose still marker stops on the goal's spot (straight up at the distance).
    static boss1.boss_sequence Step(float distance, int count, bool resetOnFail = false)
    {
        var circle = new boss1.boss_circle_settings { distance = distance, count = count, direction = 1.5708f, resetOnFail = resetOnFail };
        return new boss1.boss_sequence { circles = new List<boss1.boss_circle_settings> { circle } };
    }

    /// <summary>
    /// Step(100, 0) and Step(200, 1) show 1 and 2 on the bar, one more than their counts; each
    /// check takes one off, and the check that ends the last step wins with no error added.
    /// </summary>
    [Fact]
    public void Job27_Boss_HitsCompleteEachStep_LastStepWins()
    {
        boss1 boss = Boss(null, Step(100, 0), Step(200, 1));
        Text left = boss.circles[0].bar.text;
        Host.Run(3);
        Assert.Equal("1", left.text);
        boss.check();
        Host.Run(3);
        Assert.Equal("2", left.text);
        boss.check();
        Assert.Equal("1", left.text);
        Assert.False(Victory.instance.hasWon);
        boss.check();
        Assert.True(Victory.instance.hasWon);
        Assert.Equal(0, LevelSettings.instance.getError());
    }

    /// <summary>
    /// A miss costs one move (6 to 5) and one error and plays fail; with resetOnFail the bar goes
    /// back to the full 3 and warnings plays, without it the 2 left after the first hit stay.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Boss_Miss_CostsMoveAndError_ResetOnFailRestartsCountWithWarning(bool resetOnFail)
    {
        boss1 boss = Boss(null, Step(100, 2, resetOnFail));
        Host.Run(3);
        boss.check();
        Assert.Equal("2", boss.circles[0].bar.text.text);
        // The boxes are 20 units across, so 100 below leaves a wide gap between them.
        boss.circles[0].goal.transform.localPosition = new Vector3(0, -100, 0); // the marker is off the goal
        Host.Run(0.2f);
        boss.check();
        Assert.Equal("5", functions.instance.text.text);
        Assert.Equal(1, LevelSettings.instance.getError());
        Assert.True(Played(SFXManager.instance.source, "fail"));
        Assert.Equal(resetOnFail ? "3" : "2", boss.circles[0].bar.text.text);
        Assert.Equal(resetOnFail, Played(SFXManager.instance.source, "warnings"));
    }

    /// <summary>
    /// No steps are passed, so the boss ends up running what the randomizer generates from tC;
    /// serializing both sides compares the lists by content, not by reference.
    /// </summary>
    [Fact]
    public void Job28_Randomizer_SameSeedSameFiveToTwelveSteps_BossRunsThem()
    {
        boss1 boss = Boss("tC");
        Host.Run(5);
        Assert.Empty(Host.Errors);
        // IncludeFields makes the serializer write public fields, which it skips by default;
        // without it, step types made only of fields would serialize as empty objects and every
        // comparison would match.
        var json = new JsonSerializerOptions { IncludeFields = true };
        var randomizer = boss.GetComponent<bossRandomizer>();
        Assert.Equal(JsonSerializer.Serialize(boss.sequences, json), JsonSerializer.Serialize(randomizer.generate("tC"), json));
        foreach (string seed in new[] { "o", "m" })
        {
            var steps = randomizer.generate(seed);
            // Seeds o and m must each give 5 to 12 steps, and the same list again on a second
            // call.
            Assert.InRange(steps.Count, 5, 12);
            Assert.Equal(JsonSerializer.Serialize(steps, json), JsonSerializer.Serialize(randomizer.generate(seed), json));
        }
    }

    /// <summary>
    /// While the other box overlaps, 0.5 s brings the sprite alpha to 0.4 and the light off; once
    /// it is moved 100 away the light is still off at 0.3 s, and 1 s after leaving, the alpha is
    /// back to 1 and the light on.
    /// </summary>
    [Fact]
    public void Job29_BossCollider_FadesAndDarkensWhileTouched()
    {
        var b = Add<bossCollider>();
        b.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        var sprite = Add<SpriteRenderer>();
        var light = Add<Light>();
        b.sprites = new[] { sprite };
        b.lights = new[] { light };
        b.activate();
        var other = Add<BoxCollider2D>();
        Host.Run(0.5f);
        Assert.Equal(0.4f, sprite.color.a, 2);
        Assert.False(light.enabled);
        other.transform.position = new Vector3(100, 0, 0);
        Host.Run(0.3f);
        Assert.False(light.enabled);
        Host.Run(0.7f);
        Assert.Equal(1f, sprite.color.a, 2);
        Assert.True(light.enabled);
    }
}
