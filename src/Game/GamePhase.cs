/*
 * Declares the game's phase states and the sound effect kinds.
 */
namespace PenguinBat.Game;

public enum GamePhase
{
    MainMenu,
    WaitingFirstTap,
    PenguinFalling,
    YetiSwing,
    HeadLaunched,
    HeadLanded
}

public enum SoundType
{
    Hit,
    Bounce,
    Explosion,
    LandingFinal
}
