/*
 * Hosts the game canvas and drives the game loop. A 16 ms dispatcher timer requests a repaint, and
 * each paint advances the engine by the measured elapsed time before drawing it. A touch goes to
 * the mute button first and otherwise to the engine. Appearing starts audio and sprite loading,
 * music and the timer, while disappearing pauses music and stops the timer.
 */
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using PenguinBat.Game;
using PenguinBat.Game.Rendering;
using System.Diagnostics;
using Microsoft.Maui.Dispatching;

namespace PenguinBat;

public partial class MainPage : ContentPage
{
    private readonly GameEngine _engine = new();
    private readonly GameRenderer _renderer = new();
    private readonly Stopwatch _stopwatch = Stopwatch.StartNew();
    /// <summary>
    /// Stopwatch reading at the previous paint, used to measure each frame's dt.
    /// </summary>
    private long _lastTicks;

    private bool _pageActive;
    private IDispatcherTimer? _gameTimer;
    /// <summary>
    /// True from the timer's invalidate until the next paint, so ticks that arrive before the paint
    /// don't stack extra invalidations.
    /// </summary>
    private bool _renderPending;

    public MainPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _pageActive = true;
        // Music may not be loaded yet on first appearance; this continuation starts it once
        // loading ends, on the UI thread and only if the page is still shown, and the direct call
        // below covers later appearances.
        AudioManager.InitializeAsync().ContinueWith(_ => Dispatcher.Dispatch(() =>
        {
            if (_pageActive)
                AudioManager.StartMusic();
        }));
        // Not awaited, so sprite loading runs in the background while the loop starts.
        YetiSpriteAssets.InitializeAsync();
        AudioManager.StartMusic();

        // Resetting the frame clock keeps the time the page was hidden from counting as one frame.
        _lastTicks = _stopwatch.ElapsedTicks;

        // The timer is created and subscribed only once and is reused on later appearances, so
        // Tick never gets a second handler.
        if (_gameTimer is null)
        {
            _gameTimer = Application.Current!.Dispatcher.CreateTimer();
            // 16 ms gives roughly 60 ticks per second.
            _gameTimer.Interval = TimeSpan.FromMilliseconds(16);
            _gameTimer.Tick += OnGameTick;
        }
        if (!_gameTimer.IsRunning)
            _gameTimer.Start();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        _pageActive = false;
        AudioManager.PauseMusic();
        _gameTimer?.Stop();
    }

    private void OnGameTick(object? sender, System.EventArgs e)
    {
        if (!_renderPending)
        {
            _renderPending = true;
            GameCanvas.InvalidateSurface();
        }
    }

    private void OnPaintSurface(object? sender, SKPaintSurfaceEventArgs e)
    {
        var now = _stopwatch.ElapsedTicks;
        // Ticks divided by Stopwatch.Frequency give seconds. A 0.2 s stall is then clamped below
        // to 0.05, so the engine advances 0.05 s.
        var dt = (float)(now - _lastTicks) / Stopwatch.Frequency;
        _lastTicks = now;
        // Clamp so a long stall (breakpoint, GC, frame drop) doesn't produce a
        // huge dt.
        dt = Math.Clamp(dt, 0f, 0.05f);
        // Cleared before update and draw so the next timer tick can request another frame.
        _renderPending = false;

        // The engine advances before drawing, so each frame shows the state after the update.
        _engine.Update(dt);
        _renderer.Draw(e.Surface.Canvas, e.Info.Width, e.Info.Height, _engine, AudioManager.IsMuted);
    }

    private void OnTouch(object? sender, SKTouchEventArgs e)
    {
        if (e.ActionType == SKTouchAction.Pressed)
        {
            // The mute button is hit-tested first, and the press it takes never reaches the
            // engine.
            if (GameRenderer.GetMuteButtonRect().Contains(e.Location))
            {
                AudioManager.ToggleMute();
                GameCanvas.InvalidateSurface();
                e.Handled = true;
                return;
            }
            _engine.OnTap();
        }
        // Every touch event is marked handled, not only presses, so SkiaSharp keeps delivering the
        // rest of each touch.
        e.Handled = true;
    }
}
