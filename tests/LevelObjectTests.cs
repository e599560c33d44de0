/*
 * Xunit tests that play single levels through PlayTests.Play and check their moving parts: rope
 * and hook lines, a falling knife, a turning bar, a draggable gate, breaking glass, liquid, a face
 * glass and a crate. Input goes through Touch, MoveTo and Release in screen pixels, and time
 * through EngineHost. Results are read from positions, rotations, physics bodies, star state and
 * the level's star count.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestEngine;

public class LevelObjectTests
{
    static GameObject Find(string name) => GameObject.Find(name);
    static Transform At(string name) => GameObject.Find(name).transform;
    static GameObject[] Stars() => GameObject.FindGameObjectsWithTag("Star");

    [Fact]
    public void RopeHooksKnifeAndSpinner()
    {
        PlayTests.Play(2);
        var hook = Find("HookL").GetComponent<LineRenderer>();
        var rope = Find("Rope").GetComponent<LineRenderer>();
        var plate = At("RopePlate");
        // The hook line runs between the two hooks, so its second point equals HookR's position;
        // the rope has three points.
        Assert.Equal(2, hook.positionCount);
        Assert.Equal(At("HookR").position, hook.GetPosition(1));
        Assert.Equal(3, rope.positionCount);
        float spin = At("Spinner").eulerAngles.z;
        Touch(540, 960);
        Release();
        var knife = Find("Knife").GetComponent<Rigidbody2D>();
        int sounds = 0;
        // The first loop waits until the knife falls faster than 1 unit per second. The second
        // runs while it keeps falling and remembers the sound count from before each frame, so
        // exactly one platform sound must come in the landing frame.
        for (int i = 0; i < 200 && knife.velocity.y > -1; i++)
            EngineHost.Frame();
        for (int i = 0; i < 200 && knife.velocity.y < 0; i++)
        {
            sounds = Count("BallPlatfromSFX");
            EngineHost.Frame();
        }
        Assert.Equal(sounds + 1, Count("BallPlatfromSFX"));
        Assert.True(knife.transform.position.y < -2.5f);
        EngineHost.RunSeconds(1);
        Assert.True(plate.GetComponent<CollisionMoveObjectControl>().moveFinished);
        // The plate is expected to end near x 3.5, with the rope's second point following it.
        Assert.Equal(3.5, plate.position.x, 0.1);
        Assert.Equal(plate.position, rope.GetPosition(1));
        Assert.True(Stars().Single(s => s.transform.position.x < -0.5f).GetComponent<StarControl>().taken);
        Assert.NotEqual(spin, At("Spinner").eulerAngles.z);
        EngineHost.RunSeconds(0.6f);
        Assert.True(GameManager.Instance.LevelOver);
        Assert.Equal(3, GameCanvasControl.Instance.currentStarCount);
    }

    [Fact]
    public void GateTurnsAndMovesWithinLimitsBarTurnsEverySecondBallsAreHeavy()
    {
        PlayTests.Play(3);
        var bar = At("IntervalBar");
        // Waits up to 100 frames for the bar's first turn. The bar is expected to reach 90
        // degrees, still hold it 1.4 seconds in, and be at 180 by 2.1 seconds.
        for (int frame = 0; frame < 100 && bar.eulerAngles.z == 0; frame++)
            EngineHost.Frame();
        EngineHost.RunSeconds(0.6f);
        Assert.Equal(90, bar.eulerAngles.z, 0.01);
        EngineHost.RunSeconds(0.8f);
        Assert.Equal(90, bar.eulerAngles.z, 0.01);
        EngineHost.RunSeconds(0.7f);
        Assert.Equal(180, bar.eulerAngles.z, 0.01);

        var gate = At("Gate");
        // Dragging right to x 1000 stops the gate at its right limit of 1.5 and tilts it to 340
        // degrees, which is -20. Dragging left to x 100 stops it at 0 and tilts it to 20.
        Touch(540, 960);
        MoveTo(1000, 960);
        Assert.Equal(1.5, gate.position.x, 0.001);
        Assert.Equal(340, gate.eulerAngles.z, 0.01);
        MoveTo(100, 960);
        Assert.Equal(0, gate.position.x, 0.001);
        Assert.Equal(20, gate.eulerAngles.z, 0.01);
        // Every ball in this level is expected to have mass 5.
        Assert.All(GameObject.FindGameObjectsWithTag("Ball"), b => Assert.Equal(5, b.GetComponent<Rigidbody2D>().mass));
    }

    [Fact]
    public void LiftedGlassBreaksAndLiquidFollowsTheDevice()
    {
        PlayTests.Play(4);
        var liquid = Object.FindObjectOfType<GenerateLiquid>();
        Assert.Equal(25, liquid.transform.childCount);
        // On the default device the liquid has 25 drops and 3 blur iterations. After
        // SetDevice(2048, true) and a reload, it has 12 drops and 5 iterations.
        Assert.Equal(3, Find("LiquidCamera").GetComponent<BlurController>().iterations);
        Touch(540, 960);
        Release();
        EngineHost.RunSeconds(2);
        Assert.False(Find("BreakableGlass"));
        var shards = At("GlassShards(Clone)");
        Assert.True(shards.position.y > 0.5f && Find("GlassHalf(Clone)"));
        // The shards take the theme's first glass colour, and at least one of them is thrown
        // sideways.
        Assert.All(shards.Cast<Transform>(), s => Assert.Equal(ThemeManager.Instance.wineGlassColor[0], s.GetComponent<SpriteRenderer>().color));
        Assert.Contains(shards.Cast<Transform>(), s => s.GetComponent<Rigidbody2D>().velocity.x != 0);
        EngineHost.RunSeconds(2);
        Assert.Equal(2, GameCanvasControl.Instance.currentStarCount);
        Assert.All(liquid.transform.Cast<Transform>(), d => Assert.Equal(ThemeManager.Instance.wineColor[0], d.GetComponent<SpriteRenderer>().color));

        EngineHost.SetDevice(2048, true);
        GameCanvasControl.Instance.ReloadLevel(false);
        EngineHost.RunFrames(2);
        Assert.Equal(12, Object.FindObjectOfType<GenerateLiquid>().transform.childCount);
        Assert.Equal(5, Find("LiquidCamera").GetComponent<BlurController>().iterations);
    }

    [Fact]
    public void FaceGlassCyclesItsFaceLiquidTakesAStarCrateIsGrounded()
    {
        PlayTests.Play(5);
        // Four loads of the same level cycle the face through 0, 1, 2 and 0 again. Each load uses
        // a boss face glass in place of the plain wine glass.
        for (int i = 0; i < 4; i++)
        {
            if (i > 0)
            {
                GameCanvasControl.Instance.ReloadLevel(false);
                EngineHost.RunFrames(2);
            }
            Assert.Equal(i % 3, LevelControl.Instance.FaceType);
            Assert.Equal("Face" + i % 3, Object.FindObjectOfType<FaceControl>().GetComponent<Image>().sprite.name);
            Assert.Null(Find("WineGlass"));
            Assert.True(Find("FaceGlass(Clone)").GetComponent<WineGlassControl>().BossGlass);
        }
        EngineHost.RunSeconds(1);
        var poured = Stars().Single(s => s.transform.position.x < -1);
        Assert.True(poured.GetComponent<StarControl>().taken);
        // The star filled by the poured liquid is expected to be taken and to spin at 300.
        Assert.Equal(300, poured.GetComponent<MovingPlatform>().rotationSpeed);
        Assert.True(Find("Crate").GetComponent<MoveableObjectControl>().Grounded);
        // A tap, then a drag 192 pixels to the right, are expected to finish the level with three
        // stars.
        Touch(540, 960);
        Release();
        EngineHost.RunSeconds(1);
        Touch(540, 960);
        MoveTo(732, 960);
        Release();
        EngineHost.RunSeconds(3);
        Assert.Equal(3, GameCanvasControl.Instance.currentStarCount);
    }
}
