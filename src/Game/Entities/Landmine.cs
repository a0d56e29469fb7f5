/*
 * Holds a mine's placement and power values plus a short explosion state: Trigger deactivates the
 * mine and starts the timer, and UpdateExplosion advances it each frame until the duration
 * elapses.
 */
namespace PenguinBat.Game.Entities;

public sealed class Landmine
{
    public float X { get; set; }
    public float Y { get; set; }
    public float Strength { get; set; } = 1f;
    public float PowerMultiplier { get; set; } = 1f;
    public bool IsActive { get; set; } = true;
    public bool IsDoublePower { get; set; }
    public bool IsExploding { get; set; }
    public float ExplosionTimer { get; set; }
    public float ExplosionDuration { get; set; } = 0.4f;

    public void Trigger()
    {
        IsActive = false;
        IsExploding = true;
        ExplosionTimer = 0f;
    }

    public void UpdateExplosion(float dt)
    {
        if (!IsExploding) return;
        ExplosionTimer += dt;
        // With the defaults, the explosion ends after 0.4 seconds of accumulated dt.
        if (ExplosionTimer >= ExplosionDuration)
            IsExploding = false;
    }
}
