using PenguinBat.Game;
using PenguinBat.Game.Rendering;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using static PenguinBat.Tests.Helpers;

namespace PenguinBat.Tests;

public class JobTests
{
    [Fact]
    public void LaunchShowsTheMainMenuPaintedByTheTimer()
    {
        var activity = Launch();
        Assert.IsType<MainPage>(((Window)activity.Window!).Page);

        // Nothing paints until the looper runs; before the first paint the canvas has no surface,
        // and Snapshot would give null.
        RunLooper(0.1);

        using var image = activity.Canvas().Snapshot();
        Assert.NotNull(image);
        // The canvas fills the 360 by 640 layout from Helpers.Open, and the surface has one pixel
        // per unit, so the image is that size.
        Assert.Equal(new SKSizeI(360, 640), image!.Info.Size);
        using var bitmap = SKBitmap.FromImage(image);
        // The menu's shade dims the sky's blue top.
        var sky = bitmap.GetPixel(180, 5);
        Assert.InRange(sky.Blue, 100, 180);
        activity.OnDestroy();
    }

    [Fact]
    public void AHitLaunchesTheHeadToALandingThatSetsTheBest()
    {
        var engine = new GameEngine();
        Assert.Equal(GamePhase.MainMenu, engine.Data.Phase);
        engine.OnTap();
        Assert.Equal(GamePhase.WaitingFirstTap, engine.Data.Phase);
        engine.OnTap();
        Assert.Equal(GamePhase.PenguinFalling, engine.Data.Phase);
        // A fall to 3.5 m is the same swing height that PlayToLaunch uses by default.
        engine.StepUntil(() => engine.Penguin.Y <= 3.5f);
        engine.OnTap();
        Assert.Equal(GamePhase.YetiSwing, engine.Data.Phase);
        engine.StepUntil(() => engine.Data.Phase != GamePhase.YetiSwing);

        Assert.Equal(GamePhase.HeadLaunched, engine.Data.Phase);
        Assert.True(engine.Penguin.IsDecapitated);
        Assert.NotEmpty(engine.BloodParticles);
        Assert.NotEmpty(engine.Landmines);
        engine.Update(Step);
        // One frame after the launch, the camera has centred on the head: its X is the head's X
        // minus half the screen width, checked to 3 decimal places.
        Assert.Equal(engine.Head.X - engine.ScreenWidthMeters / 2, engine.Camera.X, 3);

        engine.StepUntil(() => engine.Data.Phase == GamePhase.HeadLanded);
        Assert.True(engine.Data.Distance > 0);
        // The first landing of a fresh engine beats its best, so the best takes the distance and
        // is flagged as new.
        Assert.Equal(engine.Data.Distance, engine.Data.HighScore);
        Assert.True(engine.Data.IsNewHighScore);
        Assert.Equal(engine.Head.X, engine.PuddleX);
    }

    [Fact]
    public void ASwingAtAPenguinOutOfReachIsAMiss()
    {
        var engine = new GameEngine();
        engine.Data.HighScore = 5f;

        // At 8 m the penguin is still too high for the swing to reach, so the round lands with no
        // distance and the preset best of 5 stays.
        engine.PlayToLaunch(swingAtY: 8f);

        Assert.Equal(GamePhase.HeadLanded, engine.Data.Phase);
        Assert.Equal(0f, engine.Data.Distance);
        Assert.Equal(5f, engine.Data.HighScore);
        Assert.False(engine.Data.IsNewHighScore);
        Assert.False(engine.Head.IsActive);
    }

    [Fact]
    public void PlayAgainKeepsTheBestAndAShorterRoundIsNoNewBest()
    {
        var engine = new GameEngine();
        engine.PlayToLaunch();
        engine.StepUntil(() => engine.Data.Phase == GamePhase.HeadLanded);
        var best = engine.Data.HighScore;

        // A tap after the landing starts the next round at once, not at the menu, and it clears
        // the distance, the head, the mines and the puddle (PuddleX -1).
        engine.OnTap();
        Assert.Equal(GamePhase.WaitingFirstTap, engine.Data.Phase);
        Assert.Equal(0f, engine.Data.Distance);
        Assert.Equal(best, engine.Data.HighScore);
        Assert.False(engine.Head.IsActive);
        Assert.Empty(engine.Landmines);
        Assert.Equal(-1f, engine.PuddleX);

        engine.PlayToLaunch();
        // A slow head with no mines ahead lands short of the first round.
        engine.Landmines.Clear();
        engine.Head.VX = 1f;
        engine.Head.VY = 0f;
        engine.StepUntil(() => engine.Data.Phase == GamePhase.HeadLanded);
        // The lower bound of 0.01 makes sure the head really travelled; the upper bound keeps it
        // within the first round's best.
        Assert.InRange(engine.Data.Distance, 0.01f, best);
        Assert.Equal(best, engine.Data.HighScore);
        Assert.False(engine.Data.IsNewHighScore);

        // ResetGame goes all the way back to the menu, unlike the tap after a landing.
        engine.ResetGame();
        Assert.Equal(GamePhase.MainMenu, engine.Data.Phase);
    }

    [Fact]
    public void TheMuteButtonTogglesSoundWithoutStartingTheGame()
    {
        var activity = Launch();
        var canvas = activity.Canvas();
        var muted = AudioManager.IsMuted;
        // A press at 30,30 is in the top-left corner, where the test expects the mute button;
        // marking it Handled is what keeps it from also counting as a tap on the game.
        var press = new SKTouchEventArgs(SKTouchAction.Pressed, new SKPoint(30, 30));

        var output = Audio(() => canvas.SendTouch(press));
        Assert.NotEqual(muted, AudioManager.IsMuted);
        Assert.Contains("pause paris.mp3", output);
        Assert.True(press.Handled);

        // A fresh press is needed here, because the first one is already marked Handled.
        output = Audio(() => canvas.SendTouch(new SKTouchEventArgs(SKTouchAction.Pressed, new SKPoint(30, 30))));
        Assert.Equal(muted, AudioManager.IsMuted);
        Assert.Contains("play paris.mp3", output);

        // Still on the menu: its shade dims the sky.
        RunLooper(0.05);
        using var bitmap = SKBitmap.FromImage(canvas.Snapshot()!);
        Assert.InRange(bitmap.GetPixel(180, 5).Blue, 100, 180);
        activity.OnDestroy();
    }

    [Fact]
    public async Task SoundsPlayFromThePackageFiles()
    {
        // Launching installs the package file system that InitializeAsync reads; the activity
        // itself is closed at once.
        Launch().OnDestroy();
        await AudioManager.InitializeAsync();
        Thread.Sleep(150);

        var hit = Audio(() => new GameEngine().PlayToLaunch());
        Assert.Contains("play wilhelm.ogg", hit);

        var bounces = Audio(() =>
        {
            AudioManager.Play(SoundType.Bounce);
            AudioManager.Play(SoundType.Bounce);
        });
        // Two bounces in a row give a single play line, so the second one is held back.
        Assert.Single(bounces.Split('\n'), l => l.Contains("play thump.wav"));
        Assert.Contains("play thump.wav", Audio(() => AudioManager.Play(SoundType.LandingFinal)));

        AudioManager.ToggleMute();
        Thread.Sleep(150);
        var muted = Audio(() =>
        {
            AudioManager.Play(SoundType.Hit);
            AudioManager.Play(SoundType.Bounce);
            AudioManager.Play(SoundType.LandingFinal);
        });
        // Sound is turned back on before the assertion, so that a failure still leaves later tests
        // unmuted.
        AudioManager.ToggleMute();
        Assert.DoesNotContain("play", muted);
    }

    [Fact]
    public async Task TheYetiSpriteSheetSplitsIntoClampedFrames()
    {
        Launch().OnDestroy();
        await YetiSpriteAssets.InitializeAsync();

        Assert.True(YetiSpriteAssets.IsReady);
        var width = YetiSpriteAssets.FrameWidth;
        Assert.True(width > 0);
        // Indexes are clamped: -3 gives frame 0 and 99 gives frame 7, the last one.
        Assert.Equal(new SKRect(0, 0, width, YetiSpriteAssets.FrameHeight), YetiSpriteAssets.GetFrameSourceRect(-3));
        Assert.Equal(new SKRect(7 * width, 0, 8 * width, YetiSpriteAssets.FrameHeight), YetiSpriteAssets.GetFrameSourceRect(99));
    }

    [Fact]
    public void ClosingStopsTheTimerAndMusicAndReopeningResumesThem()
    {
        var activity = Launch();
        var paints = 0;
        activity.Canvas().PaintSurface += (_, _) => paints++;
        RunLooper(0.05);
        Assert.True(paints > 0);

        // Closing pauses the music and stops the paints, so the next run of the looper paints
        // nothing.
        var closing = Audio(activity.OnDestroy);
        Assert.Contains("pause paris.mp3", closing);
        paints = 0;
        RunLooper(0.05);
        Assert.Equal(0, paints);

        MainActivity reopened = null!;
        var opening = Audio(() => reopened = Open());
        Assert.Contains("play paris.mp3", opening);
        // Reopening builds a new page, whose canvas needs its own handler.
        Assert.NotSame(activity.Page(), reopened.Page());
        reopened.Canvas().PaintSurface += (_, _) => paints++;
        RunLooper(0.05);
        Assert.True(paints > 0);
        reopened.OnDestroy();
    }
}
