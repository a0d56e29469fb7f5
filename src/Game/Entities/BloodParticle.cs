/*
 * Moves a particle under the physics engine's gravity until it reaches Y zero, where it is pinned
 * and stops updating.
 */
using PenguinBat.Game.Physics;

namespace PenguinBat.Game.Entities;

public sealed class BloodParticle
{
    public float X { get; set; }
    public float Y { get; set; }
    public float VX { get; set; }
    public float VY { get; set; }
    public float Radius { get; set; }
    public float Alpha { get; set; } = 1f;
    public bool IsStuck { get; set; }

    public void Update(float dt)
    {
        if (IsStuck) return;

        VY -= PhysicsEngine.Gravity * dt;
        X += VX * dt;
        Y += VY * dt;

        // Zeroing both velocities keeps a stuck particle at rest.
        if (Y <= 0f)
        {
            Y = 0f;
            IsStuck = true;
            VX = 0f;
            VY = 0f;
        }
    }
}
