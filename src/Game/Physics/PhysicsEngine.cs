/*
 * Steps the launched head and the falling penguin with fixed constants: the head gets air drag,
 * gravity, ground bounces with restitution, ground friction and a rest check, while the penguin
 * only falls and stops at zero. Both methods expect dt in seconds and change the entity passed in.
 */
using PenguinBat.Game;
using PenguinBat.Game.Entities;

namespace PenguinBat.Game.Physics;

public sealed class PhysicsEngine
{
    public const float Gravity = 9.8f;
    public const float BounceRestitution = 0.6f;
    public const float GroundFrictionX = 0.42f;
    public const float RollingFrictionX = 0.06f;
    public const float AirFrictionX = 0.998f;
    public const float HeadRadius = 0.28f;
    public const float RestThreshold = 0.5f;
    public const float LandmineTriggerRadius = 0.42f;
    public const float MaxLaunchVY = 35f;
    public const float VxBoost = 1.3f;
    public const float VxPerfectBonus = 0.2f;
    public const float MaxMineSpeed = 40f;
    public const float OptimalHitY = 1.8f;

    public void UpdateHead(PenguinHead head, float dt)
    {
        head.JustBounced = false;

        // Air resistance
        head.VX *= MathF.Pow(AirFrictionX, dt * 60f);

        // Gravity
        head.VY -= Gravity * dt;

        head.X += head.VX * dt;
        head.Y += head.VY * dt;

        // Ground collision
        if (head.Y <= HeadRadius)
        {
            head.Y = HeadRadius;
            float impact = MathF.Abs(head.VY);

            // Example: hitting the ground at VY -5 bounces up at 3; at 0.5 or less, vertical speed
            // is zeroed instead.
            if (impact > RestThreshold)
            {
                head.VY = -head.VY * BounceRestitution;
                head.JustBounced = true;
                AudioManager.Play(SoundType.Bounce);
            }
            else
            {
                head.VY = 0;
            }

            // Ground friction
            float friction = impact < 2f ? 1f - RollingFrictionX : GroundFrictionX;
            // Per-second factor: one second on the ground keeps 42% of VX after a hard landing, and
            // 94% while rolling.
            head.VX *= MathF.Pow(friction, dt);
            head.IsOnGround = true;
        }
        else
        {
            head.IsOnGround = false;
        }

        // Check rest
        head.IsResting = MathF.Abs(head.VX) < RestThreshold
                         && MathF.Abs(head.VY) < RestThreshold
                         && head.Y <= HeadRadius + 0.01f;
    }

    /// <summary>
    /// Unlike the head, the penguin has no bounce: dropping below zero pins it at zero with no
    /// speed.
    /// </summary>
    public void UpdatePenguin(Penguin penguin, float dt)
    {
        penguin.VY -= Gravity * dt;
        penguin.Y += penguin.VY * dt;
        if (penguin.Y < 0f)
        {
            penguin.Y = 0f;
            penguin.VY = 0f;
        }
    }
}
