/*
 * Tracks the horizontal scroll offset and converts world positions to screen pixels.
 */
namespace PenguinBat.Game;

public sealed class Camera
{
    public float X { get; private set; }

    public void Follow(float headX, float screenWidthMeters)
    {
        // Head at 30 with a screen 10 wide gives X = 25, so the head maps to the middle of the
        // screen.
        X = headX - screenWidthMeters * 0.5f;
    }

    public float WorldToScreenX(float worldX, float scale) => (worldX - X) * scale;

    /// <summary>
    /// Screen y grows downward, so world y is flipped and shifted half a unit. With height 1000 and
    /// scale 100, world y 0 maps to 950.
    /// </summary>
    public float WorldToScreenY(float worldY, float screenHeight, float scale)
        => screenHeight - (worldY + 0.5f) * scale;

    public void Reset() => X = 0f;
}
