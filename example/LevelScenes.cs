// The level scenes (five layouts that between them hold every level object) and the ball prefab.
using UnityEngine;
using UnityEngine.UI;

public static class LevelScenes
{
    const int Layouts = 5;
    static GameObject ball, wall, liquid, faceGlass, shards, half;
    static Canvas faceCanvas;
    static PhysicsMaterial2D ballMat, frictionMat;

    public static GameObject BallPrefab()
    {
        if (ball) return ball;
        Materials();
        ball = World.Sprite("Ball", null, 0, 0, 0, 0, "Ball");
        World.Body(ball, false).sharedMaterial = ballMat;
        ball.AddComponent<CircleCollider2D>();
        World.Sprite("DragMarker", ball.transform, 0, 0, 1.2f, 1.2f).SetActive(false);
        ball.AddComponent<BallControl>();
        ball.SetActive(false);
        return EngineHost.Asset(ball);
    }

    static void Materials()
    {
        if (!ballMat) ballMat = new PhysicsMaterial2D { name = "Ball", bounciness = 0.3f };
        if (!frictionMat) frictionMat = new PhysicsMaterial2D { name = "Friction", friction = 1f };
    }

    static void Prefabs()
    {
        Materials();
        if (wall) return;
        wall = EngineHost.Asset(World.Box("Wall", null, 0, 0, 1, 12, "Wall"));
        liquid = World.Sprite("Liquid", null, 0, 0, 1, 1);
        liquid.AddComponent<CircleCollider2D>();
        World.Body(liquid, true);
        liquid.AddComponent<StarObjectControl>();
        EngineHost.Asset(liquid);
        faceGlass = Glass(0, 0, "FaceGlass");
        faceGlass.SetActive(false);
        EngineHost.Asset(faceGlass);
        var canvas = new GameObject("FaceCanvas");
        faceCanvas = canvas.AddComponent<Canvas>();
        var face = World.Obj("Face", canvas.transform, 0, 0);
        face.AddComponent<RectTransform>();
        face.AddComponent<Image>();
        var fc = face.AddComponent<FaceControl>();
        for (int i = 0; i < 3; i++)
        {
            fc.faceVariation[i] = Sprite.Create(new Texture2D(80 + 20 * i, 80), new Rect(0, 0, 80 + 20 * i, 80), new Vector2(0.5f, 0.5f));
            fc.faceVariation[i].name = "Face" + i;
        }
        EngineHost.Asset(canvas);
        shards = World.Obj("GlassShards", null, 0, 0);
        World.Body(shards, false);
        shards.AddComponent<GlassBreakAnimationControl>().VIPGlassBreakColor = new Color(1f, 0.8f, 0.2f);
        for (int i = 0; i < 3; i++) World.Box("Shard" + i, shards.transform, 0.2f * (i - 1), 0, 0.15f, 0.15f, null, true);
        EngineHost.Asset(shards);
        half = EngineHost.Asset(World.Box("GlassHalf", null, 0, 0, 0.3f, 0.3f, null, true));
    }

    public static void Build(int level)
    {
        World.Cameras();
        Prefabs();
        int layout = (level - 1) % Layouts;
        var lc = Control(level, layout == 2 || layout == 4 ? 2 : 1, layout != 2);
        World.Box("Ground", null, 0, -4.7f, 8, 0.6f, "Ground");
        switch (layout)
        {
            case 0: Simple(); break;
            case 1: Rope(); break;
            case 2: Gate(); break;
            case 3: Breakable(); break;
            default: Faces(lc); break;
        }
    }

    static LevelControl Control(int level, int balls, bool settleCheck)
    {
        var go = World.Obj("LevelControl", null, 0, 3.5f);
        World.Sprite("LevelOverShade", go.transform, 0, -3.5f, 6, 10).SetActive(false);
        var lc = go.AddComponent<LevelControl>();
        lc.Wall = wall;
        lc.ballSize = 0.5f;
        lc.BallColor = Color.white;
        lc.numberOfBall = balls;
        lc.ballRequired = 1;
        lc.levelNumber = level;
        lc.checkForSpecialGameOver = settleCheck;
        return lc;
    }

    // A U-shaped glass (static colliders) with the liquid generator inside when liquid is true.
    static GameObject Glass(float x, float y, string name = "WineGlass", bool withLiquid = false)
    {
        var g = World.Sprite(name, null, x, y, 1, 1, "WineGlass");
        g.AddComponent<WineGlassControl>();
        World.Box("Bottom", g.transform, 0, -0.6f, 1.6f, 0.2f);
        World.Box("Left", g.transform, -0.7f, 0, 0.2f, 1.4f);
        World.Box("Right", g.transform, 0.7f, 0, 0.2f, 1.4f);
        if (withLiquid) Liquid(x, y - 0.3f);
        return g;
    }

    static void Liquid(float x, float y)
    {
        var gen = World.Obj("LiquidGenerator", null, x, y, "LiquidGenerator").AddComponent<GenerateLiquid>();
        gen.LiquidCircle = liquid;
        gen.LevelOverParticelSprite = gen.AndroidParticleSprite = World.Sprite();
    }

    static void Star(float x, float y)
    {
        var s = World.Box("Star", null, x, y, 0.5f, 0.5f, "Star", null, true);
        s.AddComponent<StarControl>();
        s.AddComponent<MovingPlatform>().rotationSpeed = 60;
    }

    static GameObject Kinematic(string name, float x, float y, float w, float h, Transform parent = null) => World.Box(name, parent, x, y, w, h, null, false);

    // Level 1: one glass under the spawn point, two stars on the way down, one aside.
    static void Simple()
    {
        Glass(0, -3.2f, withLiquid: true);
        Star(0, 1.2f);
        Star(0, -0.8f);
        Star(1.7f, -1.5f);
    }

    // Hooks hold a rope with a plate; a ball landing on it slides it away (CollisionMoveObjectControl),
    // releasing the ball and a knife that takes a star as it falls onto a spinning platform.
    static void Rope()
    {
        Glass(0, -3.2f, withLiquid: true);
        var hookL = World.Sprite("HookL", null, -2.2f, 1.8f, 0.3f, 0.3f);
        var hookR = World.Sprite("HookR", null, 2.2f, 1.8f, 0.3f, 0.3f);
        foreach (var (h, o) in new[] { (hookL, hookR), (hookR, hookL) })
        {
            h.AddComponent<LineRenderer>();
            h.AddComponent<staticHookControl>().otherHook = o;
        }
        var rope = World.Obj("Rope", null, 0, 0);
        rope.AddComponent<LineRenderer>();
        rope.AddComponent<GraphicalRope>();
        World.Obj("RopeL", rope.transform, -2.2f, 1.8f);
        var plate = Kinematic("RopePlate", 0, 0.8f, 2.4f, 0.2f, rope.transform);
        var mover = plate.AddComponent<CollisionMoveObjectControl>();
        mover.Horizontal = true;
        mover.destination = 3.5f;
        mover.speed = 2f;
        mover.frictionMaterial = frictionMat;
        mover.BallMaterial = ballMat;
        World.Obj("RopeR", rope.transform, 2.2f, 1.8f);
        var knife = World.Box("Knife", null, -0.95f, 1.202f, 0.15f, 0.6f, "Knife", true);
        knife.AddComponent<KnifeControl>();
        knife.AddComponent<StarObjectControl>();
        Kinematic("Spinner", -0.95f, -3.4f, 0.8f, 0.2f).AddComponent<MovingPlatform>().rotationSpeed = 45;
        Star(0, 2.2f);
        Star(0, -1.2f);
        Star(-0.95f, -2.2f);
    }

    // A gate that a drag moves (right only) and tilts; a drag to the left passes it and lands the
    // ball on a bar that turns every second (IntervalRotation); the balls are heavy.
    static void Gate()
    {
        Glass(-1.5f, -3.2f, withLiquid: true);
        var gate = Kinematic("Gate", 0, 1.5f, 1.2f, 0.25f).AddComponent<RotateAndMove>();
        gate.CanMove = gate.CanRotate = gate.BoundedMove = true;
        gate.MaxDistance = 1.5f;
        gate.MinAngle = -20;
        gate.MaxAngle = 20;
        var bar = Kinematic("IntervalBar", -1f, -0.5f, 1.4f, 0.2f).AddComponent<IntervalRotation>();
        bar.gap = 1f;
        bar.angleToAdd = 90;
        World.Obj("HeavyBalls", null, 0, 0).AddComponent<SpecialBallCondition>().mass = 5;
        Star(-1.5f, 0.6f);
        Star(-1.5f, -1.6f);
        Star(1.5f, -1.5f);
    }

    // A glass on a lift: the falling ball brushes its side, the lift rises, the glass hits a crate
    // on a shelf at speed and breaks into shards (WineGlassPartControl, GlassBreakAnimationControl).
    static void Breakable()
    {
        Glass(0, -3.2f, withLiquid: true);
        var lift = World.Box("BreakableGlass", null, -0.555f, -0.5f, 0.6f, 0.6f, null, false);
        var part = lift.AddComponent<WineGlassPartControl>();
        part.Part1 = shards;
        part.Part2 = half;
        var mover = lift.AddComponent<CollisionMoveObjectControl>();
        mover.Vertical = true;
        mover.destination = 4f;
        mover.speed = 2f;
        World.Box("Shelf", null, -1f, 1f, 0.6f, 0.2f);
        Crate(-1f, 1.303f);
        Star(0, 2.2f);
        Star(0, -1.5f);
        Star(-1.8f, 2.5f);
    }

    static void Crate(float x, float y)
    {
        World.Box("Crate", null, x, y, 0.4f, 0.4f, "MoveObject", true).AddComponent<MoveableObjectControl>();
    }

    // The face-glass level: the glasses become face glasses whose face cycles 0, 1, 2; liquid
    // poured at the left takes a star; a crate on the ground catches a ball dragged to the right.
    static void Faces(LevelControl lc)
    {
        lc.FaceGlassActivated = true;
        lc.FaceGlass = faceGlass;
        lc.FaceCanvas = faceCanvas;
        Glass(0, -3.2f, withLiquid: true);
        Liquid(-1.6f, 1.5f);
        Crate(1.5f, -4.197f);
        Star(0, 0);
        Star(-1.6f, -0.5f);
        Star(1.5f, -1f);
    }
}
