/*
 * Models the yeti's bat swing as progress from zero to one over 0.35 seconds, and derives the bat
 * tip position from that progress along an elliptical arc around the yeti.
 */
using System.Numerics;

namespace PenguinBat.Game.Entities;

public sealed class Yeti
{
    public float X { get; set; } = 3.0f;
    public float Y { get; set; }
    public float SwingProgress { get; set; }
    public bool IsSwinging { get; set; }

    public void StartSwing()
    {
        IsSwinging = true;
        SwingProgress = 0f;
    }

    public void Update(float dt)
    {
        if (!IsSwinging) return;
        const float swingDuration = 0.35f;
        // Dividing by the duration turns dt into a fraction of the swing; progress is clamped at
        // one when the swing ends.
        SwingProgress += dt / swingDuration;
        if (SwingProgress >= 1f)
        {
            SwingProgress = 1f;
            IsSwinging = false;
        }
    }

    public void Reset()
    {
        SwingProgress = 0f;
        IsSwinging = false;
    }

    public float BatTipX => X + 1.2f * MathF.Sin(SwingProgress * MathF.PI);

    public float BatTipY
    {
        get
        {
            const float shoulderY = 2.0f;
            return Y + shoulderY - 1.0f * MathF.Cos(SwingProgress * MathF.PI);
        }
    }
}
