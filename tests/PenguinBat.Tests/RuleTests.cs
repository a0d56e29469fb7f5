/*
 * These tests check single game rules with fixed numbers: the head and penguin steps of
 * PhysicsEngine, how landmines trigger and kick, the timing of the yeti's swing, launch power
 * against height, blood drops and their cap, and the renderer at zero size. Where a rule needs a
 * running game, the test taps a GameEngine into the phase it needs. It then overwrites entity
 * fields, so the result does not depend on the random layout or the exact timing.
 */
using PenguinBat.Game;
using PenguinBat.Game.Entities;
using PenguinBat.Game.Physics;
using PenguinBat.Game.Rendering;
using SkiaSharp;

namespace PenguinBat.Tests;

public class RuleTests
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets a fresh PhysicsEngine.
    /// </summary>
    private readonly PhysicsEngine _physics = new();

    [Fact]
    public void TheHeadBouncesStopsAndRestsOnTheGround()
    {
        var head = new PenguinHead { Y = 0.3f, VY = -5f };
        // The head falls 0.05 m, which is below the ground. It is clamped to HeadRadius and its
        // speed is reversed: the 5 m/s first grows by gravity over the step, then shrinks by the
        // restitution.
        _physics.UpdateHead(head, 0.01f);
        Assert.True(head.JustBounced);
        Assert.True(head.IsOnGround);
        Assert.Equal(PhysicsEngine.HeadRadius, head.Y);
        Assert.Equal((5f + PhysicsEngine.Gravity * 0.01f) * PhysicsEngine.BounceRestitution, head.VY, 4);

        // An impact at the threshold stops the fall without a bounce.
        head = new PenguinHead { Y = PhysicsEngine.HeadRadius, VY = -PhysicsEngine.RestThreshold + PhysicsEngine.Gravity * 0.01f, VX = 0.2f };
        // After gravity, this start speed meets the ground at exactly RestThreshold, and a small
        // sideways speed of 0.2 lets the head rest.
        _physics.UpdateHead(head, 0.01f);
        Assert.False(head.JustBounced);
        Assert.Equal(0f, head.VY);
        Assert.True(head.IsResting);

        // On the ground at 1 m/s sideways, the head is still rolling, so it does not rest.
        head = new PenguinHead { Y = PhysicsEngine.HeadRadius, VX = 1f };
        _physics.UpdateHead(head, 0.01f);
        Assert.False(head.IsResting);

        head = new PenguinHead { Y = 2f, VY = 1f };
        _physics.UpdateHead(head, 0.01f);
        Assert.False(head.IsOnGround);
        Assert.False(head.IsResting);
    }

    [Fact]
    public void GroundFrictionDependsOnTheImpact()
    {
        const float dt = 0.5f;
        // Air friction applies once per 60 Hz frame, here 30 times, while ground friction applies
        // per second, so it is raised to dt.
        float air = MathF.Pow(PhysicsEngine.AirFrictionX, dt * 60f);

        var hard = new PenguinHead { Y = PhysicsEngine.HeadRadius, VX = 10f, VY = -5f };
        _physics.UpdateHead(hard, dt);
        Assert.Equal(10f * air * MathF.Pow(PhysicsEngine.GroundFrictionX, dt), hard.VX, 3);

        // Gravity alone over the step gives an impact of 4.9, so the soft landing starts rising.
        var soft = new PenguinHead { Y = PhysicsEngine.HeadRadius, VX = 10f, VY = 3.8f };
        _physics.UpdateHead(soft, dt);
        // Rolling keeps 1 - RollingFrictionX per second.
        Assert.Equal(10f * air * MathF.Pow(1f - PhysicsEngine.RollingFrictionX, dt), soft.VX, 3);
        // Rolling brakes far less than a hard landing.
        Assert.True(soft.VX > hard.VX);
    }

    [Fact]
    public void ThePenguinStopsAtTheGround()
    {
        var penguin = new Penguin { Y = 0.1f, VY = -5f };
        _physics.UpdatePenguin(penguin, 0.1f);
        Assert.Equal(0f, penguin.Y);
        Assert.Equal(0f, penguin.VY);
    }

    [Fact]
    public void LandminesFireOnceWithinReachAndDoublePowerDoublesTheKick()
    {
        var engine = new GameEngine();
        engine.PlayToLaunch();
        var mine = engine.Landmines[0];
        var second = engine.Landmines[1];
        // The test forces the powers, so the first mine is single and the second is double,
        // whatever the layout rolled.
        mine.IsDoublePower = false;
        mine.PowerMultiplier = 1f;
        second.IsDoublePower = true;
        second.PowerMultiplier = 2f;

        // 0.8 m before the mine is out of its reach.
        PlaceHead(engine, mine.X - 0.8f);
        engine.Update(0.001f);
        Assert.True(mine.IsActive);

        // A still head gets the 10 m/s floor of the kick.
        PlaceHead(engine, mine.X);
        engine.Update(0.001f);
        Assert.False(mine.IsActive);
        Assert.True(mine.IsExploding);
        Assert.Equal(10f, Kick(engine, 1f), 1);

        // A mine fires only once, so a second pass over it gives no kick.
        PlaceHead(engine, mine.X);
        engine.Update(0.001f);
        Assert.Equal(0f, engine.Head.VX, 1);

        PlaceHead(engine, second.X);
        engine.Update(0.001f);
        // The double mine doubles the 10 m/s floor to 20.
        Assert.Equal(20f, Kick(engine, 2f), 1);

        // One full ExplosionDuration ends the explosion.
        engine.Update(mine.ExplosionDuration);
        Assert.False(mine.IsExploding);
    }

    private static void PlaceHead(GameEngine engine, float x)
    {
        engine.Head.X = x;
        engine.Head.Y = 0.3f;
        engine.Head.VX = 0f;
        engine.Head.VY = 0f;
    }

    /// <summary>The launch speed a mine gave the head, from its boosted components.</summary>
    private static float Kick(GameEngine engine, float power)
    {
        // VX carries the reach boost of 1.3 and the power, VY only the power. Dividing those out
        // and scaling back by the power gives the launch speed, e.g. VX 13, VY 0 and power 1 give
        // 10.
        float vx = engine.Head.VX / (1.3f * power), vy = engine.Head.VY / power;
        return MathF.Sqrt(vx * vx + vy * vy) * power;
    }

    [Fact]
    public void TheSwingEndsAtFullProgress()
    {
        var yeti = new Yeti();
        yeti.StartSwing();
        yeti.Update(0.2f);
        Assert.True(yeti.IsSwinging);
        // The swing ends between 0.2 and 1.2 s, and its progress is clamped at exactly 1.
        yeti.Update(1f);
        Assert.Equal(1f, yeti.SwingProgress);
        Assert.False(yeti.IsSwinging);
    }

    [Fact]
    public void TheLaunchWeakensAwayFromTheIdealHeight()
    {
        var engine = new GameEngine();
        // Three taps lead from the menu through the wait and the fall to the swing.
        engine.OnTap();
        engine.OnTap();
        engine.OnTap();
        engine.Update(0.15f);
        // 3.8 m is the ideal 1.8 m plus 2 m.
        engine.Penguin.Y = 3.8f + 0.001f;
        engine.Penguin.VY = 0f;
        engine.Update(0.01f);
        Assert.Equal(GamePhase.HeadLaunched, engine.Data.Phase);

        // 2 m from the ideal 1.8 m keeps 0.7 of the 41.6 m/s, and 1.1 of the reach boost.
        float vx = engine.Head.VX / (1.3f * 1.1f);
        // The target is 41.6 × 0.7 = 29.12 m/s, to 1 decimal place.
        Assert.Equal(41.6f * 0.7f, MathF.Sqrt(vx * vx + engine.Head.VY * engine.Head.VY), 1);
    }

    [Fact]
    public void BloodSticksAtTheGroundAndTheOldestDropsPastTheCap()
    {
        var drop = new BloodParticle { Y = 0.1f, VX = 2f, VY = -5f };
        // Over 0.1 s the drop would sink to -0.4 m, so it sticks at 0, and a stuck drop no longer
        // moves sideways.
        drop.Update(0.1f);
        Assert.True(drop.IsStuck);
        Assert.Equal(0f, drop.Y);
        var x = drop.X;
        drop.Update(0.1f);
        Assert.Equal(x, drop.X);

        var engine = new GameEngine();
        engine.OnTap();
        engine.OnTap();
        engine.StepUntil(() => engine.Penguin.Y <= 3.5f);
        engine.OnTap();
        // 3500 stuck drops at X 0 to 3499 are added before the hit.
        for (int i = 0; i < 3500; i++)
            engine.BloodParticles.Add(new BloodParticle { X = i, IsStuck = true });
        engine.StepUntil(() => engine.Data.Phase == GamePhase.HeadLaunched);
        Assert.Equal(3500, engine.BloodParticles.Count);
        // The count holds at 3500 and the oldest left is at X 30, so 30 of the oldest drops were
        // removed to make room for the new ones.
        Assert.Equal(30f, engine.BloodParticles[0].X);
    }

    [Fact]
    public void TheRendererDrawsNothingAtZeroSize()
    {
        var engine = new GameEngine();
        using var bitmap = new SKBitmap(10, 10);
        using var canvas = new SKCanvas(bitmap);
        canvas.Clear(SKColors.Red);

        // At width 0 nothing is drawn, so the red stays, and the engine's screen width is 16 m
        // afterwards.
        new GameRenderer().Draw(canvas, 0, 10, engine);

        Assert.Equal(SKColors.Red, bitmap.GetPixel(5, 5));
        Assert.Equal(16f, engine.ScreenWidthMeters);
    }
}
