/*
 * Holds the launched head's position, velocity and ground flags that the physics engine updates
 * each frame, plus a spin angle driven by its velocity.
 */
using PenguinBat.Game.Physics;

namespace PenguinBat.Game.Entities;

public sealed class PenguinHead
{
    public float X { get; set; }
    public float Y { get; set; }
    public float VX { get; set; }
    public float VY { get; set; }
    public bool IsActive { get; set; }
    public bool IsOnGround { get; set; }
    public bool IsResting { get; set; }
    public float RotationAngle { get; set; }
    public float RotationSpeed { get; set; }
    public bool JustBounced { get; set; }

    public void UpdateRotation(float dt)
    {
        // This uses the speed from the previous call, since it is recomputed afterwards; VX 2 and
        // VY 1 then give 270 per second.
        RotationAngle += RotationSpeed * dt;
        RotationSpeed = (VX + VY) * 90f;
    }

    public void Reset()
    {
        X = 0f;
        Y = 0f;
        VX = 0f;
        VY = 0f;
        IsActive = false;
        IsResting = false;
        IsOnGround = false;
        RotationAngle = 0f;
        RotationSpeed = 0f;
    }
}
