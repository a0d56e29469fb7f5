/*
 * Runs a one-tap game as a phase state machine: OnTap moves MainMenu to WaitingFirstTap, then
 * PenguinFalling, then YetiSwing, while Update steps physics for the current phase each frame.
 * During the swing, the penguin's height is checked once when swing progress reaches 0.45; a
 * height from 0.5 to 4 launches the head, otherwise the swing ends in HeadLanded with zero
 * distance. While the head flies, Update sprays blood, applies landmine kicks, moves the camera
 * and tracks distance from the launch point until the head rests. Blood particles and mine
 * explosions update in every phase, and ResetSimulation clears all run state except the high score
 * before each game.
 */
using System;
using System.Collections.Generic;
using PenguinBat.Game.Entities;
using PenguinBat.Game.Physics;

namespace PenguinBat.Game;

public sealed class GameEngine
{
    public GameData Data { get; } = new();
    public Camera Camera { get; } = new();

    public Yeti Yeti { get; } = new();
    public Penguin Penguin { get; } = new();
    public PenguinHead Head { get; } = new();
    public List<BloodParticle> BloodParticles { get; } = new();
    public List<Landmine> Landmines { get; } = new();

    private readonly PhysicsEngine _physics = new();
    private readonly Random _rng = new();

    /// <summary>
    /// Particles per second from the head while it flies; fractional amounts carry over between
    /// frames in _bloodAccum.
    /// </summary>
    private const float BloodParticleRate = 40f;
    /// <summary>
    /// Cap on stored particles; AddBloodParticle drops the oldest once this is reached.
    /// </summary>
    private const int MaxBloodParticles = 3500;
    private float _bloodAccum;
    /// <summary>
    /// Head X at launch; Distance is measured from here and mines are placed relative to it.
    /// </summary>
    private float _startX;
    /// <summary>
    /// Makes the launch check run once per swing; cleared whenever a swing starts.
    /// </summary>
    private bool _swingEvaluated;

    public float ScreenWidthMeters { get; set; } = 16f;

    public GameEngine()
    {
        // Both steps are needed so the engine starts with cleared entities in the menu phase.
        ResetSimulation();
        TransitionTo(GamePhase.MainMenu);
    }

    public void Update(float dt)
    {
        // TransitionTo zeroes this, so it measures time spent in the current phase.
        Data.PhaseTimer += dt;
        // Particles and explosions keep animating in every phase, including after landing.
        UpdateBloodParticles(dt);
        UpdateMineExplosions(dt);

        switch (Data.Phase)
        {
            case GamePhase.YetiSwing:
                _physics.UpdatePenguin(Penguin, dt);
                // The drawn body follows the penguin until LaunchHead pins it where the split
                // happened.
                Penguin.BodyX = Penguin.X;
                Penguin.BodyY = Penguin.Y;
                Yeti.Update(dt);
                // Evaluated once per swing at 45% progress: penguin Y 2.0 lies inside 0.5..4 and
                // launches, while Y 0.3 misses and the swing plays out.
                if (!_swingEvaluated && Yeti.SwingProgress >= 0.45f)
                {
                    _swingEvaluated = true;
                    if (Penguin.Y >= 0.5f && Penguin.Y <= 4f)
                    {
                        LaunchHead(Penguin.Y);
                        TransitionTo(GamePhase.HeadLaunched);
                    }
                }

                // Swing finished without a valid launch
                if (Data.Phase == GamePhase.YetiSwing && !Yeti.IsSwinging)
                {
                    // Reached only when no launch happened, since a launch has already moved the
                    // phase to HeadLaunched; HeadLanded then waits for a tap to call StartGame.
                    Head.Reset();
                    Penguin.Reset();
                    Data.Distance = 0f;
                    TransitionTo(GamePhase.HeadLanded);
                }
                break;

            case GamePhase.PenguinFalling:
                _physics.UpdatePenguin(Penguin, dt);
                Penguin.BodyX = Penguin.X;
                Penguin.BodyY = Penguin.Y;
                break;

            case GamePhase.HeadLaunched:
                _physics.UpdateHead(Head, dt);
                Head.UpdateRotation(dt);

                SpawnBloodParticles(dt);

                // Splatter size depends on the head's VY at the moment of the call.
                if (Head.JustBounced)
                {
                    SpawnBounceSplatter(Head.X, Head.Y);
                }

                // Mine hits overwrite the head velocity before the distance and rest checks below.
                CheckLandmines();

                Camera.Follow(Head.X, ScreenWidthMeters);
                // Clamped at zero so a head behind the launch point never shows a negative
                // distance.
                Data.Distance = Math.Max(0f, Head.X - _startX);

                // The phase switch at the end makes this landing block run only once per flight.
                if (Head.IsResting)
                {
                    PuddleX = Head.X;
                    SaveHighScore();
                    AudioManager.Play(SoundType.LandingFinal);
                    TransitionTo(GamePhase.HeadLanded);
                }
                break;
        }
    }

    public void OnTap()
    {
        switch (Data.Phase)
        {
            case GamePhase.MainMenu:
                StartGame();
                break;

            case GamePhase.WaitingFirstTap:
                Penguin.VY = -1f;
                TransitionTo(GamePhase.PenguinFalling);
                break;

            case GamePhase.PenguinFalling:
                Yeti.StartSwing();
                // Re-arms the one-time launch check for the new swing.
                _swingEvaluated = false;
                TransitionTo(GamePhase.YetiSwing);
                break;

            // Taps are ignored while the swing or flight is in progress.
            case GamePhase.YetiSwing:
                break;

            case GamePhase.HeadLaunched:
                break;

            case GamePhase.HeadLanded:
                StartGame();
                break;
        }
    }

    /// <summary>
    /// Unlike ResetGame, skips the menu and waits for the first tap.
    /// </summary>
    public void StartGame()
    {
        ResetSimulation();
        TransitionTo(GamePhase.WaitingFirstTap);
    }

    public void ResetGame()
    {
        ResetSimulation();
        TransitionTo(GamePhase.MainMenu);
    }

    /// <summary>
    /// Clears everything a run creates; HighScore survives across runs.
    /// </summary>
    private void ResetSimulation()
    {
        Camera.Reset();
        Yeti.Reset();
        Penguin.Reset();
        Head.Reset();
        BloodParticles.Clear();
        Landmines.Clear();
        Data.Distance = 0f;
        Data.IsNewHighScore = false;
        _bloodAccum = 0f;
        _startX = 0f;
        _swingEvaluated = false;
        // -1 means no landing spot yet.
        PuddleX = -1f;
    }

    private void LaunchHead(float penguinY)
    {
        // Speed shrinks with distance from OptimalHitY: factor = clamp(1 - 0.15*|error|, 0.4, 1),
        // so an error of 2 gives 0.7 and any error of 4 or more bottoms out at 0.4.
        float error = penguinY - PhysicsEngine.OptimalHitY;
        // Random launch angle from 25 to 55 degrees.
        float angleDeg = 25f + (float)_rng.NextDouble() * 30f;
        float factor = Math.Clamp(1f - Math.Abs(error) * 0.15f, 0.4f, 1f);

        const float baseSpeed = 5f * 8.32f;
        float speed = baseSpeed * factor;
        float rad = angleDeg * MathF.PI / 180f;
        // Rises linearly from 1 at factor 0.4 to 1 + VxPerfectBonus at factor 1; factor 0.7 gives
        // 1 plus half the bonus.
        float power = 1f + (PhysicsEngine.VxPerfectBonus * (factor - 0.4f) / 0.6f);

        Head.VX = speed * MathF.Cos(rad) * PhysicsEngine.VxBoost * power;
        // Vertical speed is capped by MaxLaunchVY; horizontal speed is not.
        Head.VY = MathF.Min(speed * MathF.Sin(rad), PhysicsEngine.MaxLaunchVY);

        Head.X = Penguin.X + 0.3f;
        Head.Y = penguinY;
        Head.IsActive = true;
        Head.IsResting = false;
        Head.IsOnGround = false;
        // Spin rate grows with horizontal speed.
        Head.RotationSpeed = Head.VX * 60f;

        // Must be set before SpawnLandmines, which places mines relative to it.
        _startX = Head.X;
        SpawnLandmines();

        // Body stays on screen where it was split.
        Penguin.BodyX = Penguin.X;
        Penguin.BodyY = Penguin.Y;
        Penguin.IsDecapitated = true;
        Penguin.IsActive = false;

        SpawnHitBurst(Penguin.BodyX, Penguin.BodyY + 0.8f);
        AudioManager.Play(SoundType.Hit);
    }

    private void SpawnHitBurst(float x, float y)
    {
        // Fixed burst of 30 particles biased forward: X offset spans -0.16..0.24 and VX spans
        // 2.5..7.5.
        for (int i = 0; i < 30; i++)
        {
            AddBloodParticle(new BloodParticle
            {
                X = x + ((float)_rng.NextDouble() - 0.4f) * 0.4f,
                Y = y + ((float)_rng.NextDouble() - 0.5f) * 0.3f,
                VX = 2.5f + (float)_rng.NextDouble() * 5f,
                VY = -1f + (float)_rng.NextDouble() * 6f,
                Radius = 0.06f + (float)_rng.NextDouble() * 0.09f
            });
        }
    }

    private void SpawnBounceSplatter(float x, float groundY)
    {
        // Count scales with vertical speed: |VY| of 8 or more gives 14, 4 gives 7, and anything
        // under 2.4 floors at 4.
        float intensity = Math.Clamp(MathF.Abs(Head.VY) / 8f, 0.3f, 1f);
        int count = (int)(14f * intensity);
        for (int i = 0; i < count; i++)
        {
            AddBloodParticle(new BloodParticle
            {
                X = x + ((float)_rng.NextDouble() - 0.5f) * 0.4f,
                Y = groundY + 0.05f,
                VX = ((float)_rng.NextDouble() - 0.35f) * 4f,
                VY = 0.4f + (float)_rng.NextDouble() * 3f,
                Radius = 0.05f + (float)_rng.NextDouble() * 0.1f
            });
        }
    }

    private void UpdateBloodParticles(float dt)
    {
        for (int i = BloodParticles.Count - 1; i >= 0; i--)
            BloodParticles[i].Update(dt);
    }

    private void SpawnBloodParticles(float dt)
    {
        // No spray from an inactive head.
        if (!Head.IsActive) return;

        // Keeps the spawn rate independent of frame rate: at 40 per second and dt 0.016, 0.64 is
        // added, so a particle appears about every other frame.
        _bloodAccum += BloodParticleRate * dt;
        while (_bloodAccum >= 1f)
        {
            _bloodAccum -= 1f;
            // The spray direction is the head rotation plus 90 degrees with Y negated; particles
            // start at 65% of neckRadius along it.
            float renderAngle = (Head.RotationAngle + 90f) * MathF.PI / 180f;
            float nx = MathF.Cos(renderAngle);
            float ny = -MathF.Sin(renderAngle);
            float neckRadius = 0.364f;
            float speed = 2f + (float)_rng.NextDouble() * 3f;
            AddBloodParticle(new BloodParticle
            {
                X = Head.X + nx * neckRadius * 0.65f + ((float)_rng.NextDouble() - 0.5f) * 0.12f,
                Y = Head.Y + ny * neckRadius * 0.65f + ((float)_rng.NextDouble() - 0.5f) * 0.12f,
                VX = nx * speed + ((float)_rng.NextDouble() - 0.5f) * 1.5f,
                VY = ny * speed + ((float)_rng.NextDouble() - 0.5f) * 1.5f,
                Radius = 0.05f + (float)_rng.NextDouble() * 0.08f
            });
        }
    }

    private void AddBloodParticle(BloodParticle particle)
    {
        // Removing the oldest first keeps the list at most MaxBloodParticles long.
        if (BloodParticles.Count >= MaxBloodParticles)
            BloodParticles.RemoveAt(0);
        BloodParticles.Add(particle);
    }

    private void SpawnLandmines()
    {
        Landmines.Clear();
        // The first mine sits 18.3 units past the launch (60 * 0.305), then gaps of 4 to 30 follow
        // until 1500 past the start.
        const float firstMineDistance = 60f * 0.305f;
        const float minSpacing = 4.0f;
        const float maxSpacing = 30.0f;
        const float maxSearchDistance = 1500f;
        float x = _startX + firstMineDistance;
        float maxX = _startX + maxSearchDistance;

        while (x < maxX)
        {
            // About 60% of mines double the kick; Strength ranges from 0.6 to 1.4.
            bool doublePower = _rng.NextDouble() < 0.6;
            Landmines.Add(new Landmine
            {
                X = x,
                Strength = 0.6f + (float)_rng.NextDouble() * 0.8f,
                IsDoublePower = doublePower,
                PowerMultiplier = doublePower ? 2f : 1f
            });
            x += minSpacing + (float)_rng.NextDouble() * (maxSpacing - minSpacing);
        }
    }

    private void UpdateMineExplosions(float dt)
    {
        foreach (var mine in Landmines)
            mine.UpdateExplosion(dt);
    }

    private void CheckLandmines()
    {
        foreach (var mine in Landmines)
        {
            if (!mine.IsActive) continue;
            float dx = Head.X - mine.X;
            float dy = Head.Y - mine.Y;
            // A hit needs the head within 0.7 of the mine's position.
            if (MathF.Sqrt(dx * dx + dy * dy) >= 0.7f) continue;

            mine.Trigger();

            float cap = PhysicsEngine.MaxLaunchVY * mine.PowerMultiplier;
            // Kick speed is current speed * 1.2 * Strength, clamped to 10..MaxMineSpeed; speed 10
            // with Strength 1 gives 12.
            float totalVel = MathF.Sqrt(Head.VX * Head.VX + Head.VY * Head.VY) * 1.2f;
            float launchVel = Math.Clamp(totalVel * mine.Strength, 10f, PhysicsEngine.MaxMineSpeed);
            float angle = (25f + (float)_rng.NextDouble() * 30f) * MathF.PI / 180f;
            // PowerMultiplier scales both components; only VX also gets VxBoost.
            float newVX = launchVel * MathF.Cos(angle) * mine.PowerMultiplier * PhysicsEngine.VxBoost;
            float newVY = launchVel * MathF.Sin(angle) * mine.PowerMultiplier;

            // Both components are scaled by the same ratio, so the direction is kept while VY is
            // held to the cap.
            if (newVY > cap)
            {
                float scale = cap / newVY;
                newVX *= scale;
                newVY = cap;
            }

            Head.VX = newVX;
            Head.VY = newVY;
            // Wakes a resting head so the flight continues.
            Head.IsResting = false;
            AudioManager.Play(SoundType.Explosion);
            SpawnHitBurst(mine.X, mine.Y + 0.3f);
        }
    }

    private void SaveHighScore()
    {
        // Strictly greater, so tying the best score does not count as new.
        if (Data.Distance > Data.HighScore)
        {
            Data.HighScore = Data.Distance;
            Data.IsNewHighScore = true;
        }
    }

    /// <summary>X-position of the blood puddle (last landing spot).</summary>
    public float PuddleX { get; private set; } = -1f;

    /// <summary>
    /// Every phase change goes through here so PhaseTimer restarts at zero.
    /// </summary>
    private void TransitionTo(GamePhase phase)
    {
        Data.Phase = phase;
        Data.PhaseTimer = 0f;
    }
}
