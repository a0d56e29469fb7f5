/*
 * Mutable run state shared with the engine: phase, distance, best score, phase timer.
 */
namespace PenguinBat.Game;

public sealed class GameData
{
    public GamePhase Phase { get; set; }
    public float Distance { get; set; }
    public float HighScore { get; set; }
    public bool IsNewHighScore { get; set; }
    public float PhaseTimer { get; set; }
}
