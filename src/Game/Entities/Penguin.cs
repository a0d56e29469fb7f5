/*
 * Stores the penguin's position, vertical speed, flags and a separate body position; Reset
 * restores the starting values, copying X and Y into the body fields.
 */
namespace PenguinBat.Game.Entities;

public sealed class Penguin
{
    public float X { get; set; } = 3.8f;
    public float Y { get; set; } = 8.2f;
    public float VY { get; set; }
    public bool IsActive { get; set; } = true;
    public bool IsDecapitated { get; set; }
    public float BodyX { get; set; } = 3.8f;
    public float BodyY { get; set; } = 8.2f;

    public void Reset()
    {
        X = 3.8f;
        Y = 8.2f;
        VY = 0;
        IsActive = true;
        IsDecapitated = false;
        BodyX = X;
        BodyY = Y;
    }
}
