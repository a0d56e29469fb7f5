/*
 * Plays the game's sound effects and looping background music through Plugin.Maui.Audio.
 * InitializeAsync loads three packaged audio files once, each in its own try block, so a file that
 * fails to load leaves only its own player null. Later calls check for null players and swallow
 * playback errors. Play maps game sound types onto the two effect players, and the static mute
 * flag is checked by ToggleMute, StartMusic and Play. StartMusic does nothing until the music
 * player has loaded.
 */
using Plugin.Maui.Audio;
using Microsoft.Maui.Storage;

namespace PenguinBat.Game;

public static class AudioManager
{
    /// <summary>
    /// A reference to each opened stream is kept next to the player created from it.
    /// </summary>
    private static Stream? _wilhelmStream;
    private static IAudioPlayer? _wilhelmPlayer;
    private static Stream? _thumpStream;
    private static IAudioPlayer? _thumpPlayer;
    private static Stream? _musicStream;
    private static IAudioPlayer? _musicPlayer;
    /// <summary>
    /// Set only when the wilhelm player was created, and read only by PlayWilhelm.
    /// </summary>
    private static bool _initialized;
    private static bool _initStarted;
    /// <summary>
    /// Starts as a completed task so it is never null, and the first InitializeAsync call replaces
    /// it with the loading task.
    /// </summary>
    private static Task _initTask = Task.CompletedTask;
    /// <summary>
    /// Environment.TickCount64 reading, in milliseconds, of the last bounce that passed the
    /// throttle.
    /// </summary>
    private static long _lastBounceMs;

    public static bool IsMuted { get; private set; }

    public static void ToggleMute()
    {
        IsMuted = !IsMuted;

        // Muting stops the effects outright but only pauses the music, so unmuting resumes the
        // music rather than restarting it.
        if (IsMuted)
        {
            try { _wilhelmPlayer?.Stop(); } catch { }
            try { _thumpPlayer?.Stop(); } catch { }
            try { _musicPlayer?.Pause(); } catch { }
        }
        else
        {
            try { _musicPlayer?.Play(); } catch { }
        }
    }

    /// <summary>
    /// Loading runs once. Later calls, even while loading is still running, get back the same task,
    /// so every caller can await it or continue from it.
    /// </summary>
    public static Task InitializeAsync()
    {
        if (_initStarted)
            return _initTask;
        _initStarted = true;
        _initTask = DoInitAsync();
        return _initTask;
    }

    public static void StartMusic()
    {
        if (_musicPlayer is null || IsMuted) return;
        try
        {
            if (!_musicPlayer.IsPlaying)
                _musicPlayer.Play();
        }
        catch { }
    }

    public static void PauseMusic()
    {
        try { _musicPlayer?.Pause(); } catch { }
    }

    private static async Task DoInitAsync()
    {
        // Load each sound independently so one failure doesn't block others.
        try
        {
            // ConfigureAwait(false) lets the rest of loading continue on a thread-pool thread
            // instead of the caller's thread.
            _wilhelmStream = await OpenPackageFileAsync("wilhelm.ogg").ConfigureAwait(false);
            _wilhelmPlayer = Plugin.Maui.Audio.AudioManager.Current.CreatePlayer(_wilhelmStream);
            _initialized = true;
        }
        catch { }

        try
        {
            _thumpStream = await OpenPackageFileAsync("thump.wav").ConfigureAwait(false);
            _thumpPlayer = Plugin.Maui.Audio.AudioManager.Current.CreatePlayer(_thumpStream);
        }
        catch { }

        try
        {
            _musicStream = await OpenPackageFileAsync("paris.mp3").ConfigureAwait(false);
            _musicPlayer = Plugin.Maui.Audio.AudioManager.Current.CreatePlayer(_musicStream);
            // The music player loops and plays at 0.45 volume.
            _musicPlayer.Loop = true;
            _musicPlayer.Volume = 0.45;
        }
        catch { }
    }

    private static async Task<Stream> OpenPackageFileAsync(string fileName)
    {
        return await FileSystem.OpenAppPackageFileAsync(fileName).ConfigureAwait(false);
    }

    public static void Play(SoundType sound)
    {
        if (IsMuted) return;

        // Hit and Explosion share the wilhelm sample, and Bounce and LandingFinal both use thump,
        // with only Bounce throttled. Any other value plays nothing.
        switch (sound)
        {
            case SoundType.Hit:
            case SoundType.Explosion:
                PlayWilhelm();
                break;
            case SoundType.Bounce:
            {
                // Cap at 10/s to prevent rapid-fire overlapping plays.
                var now = Environment.TickCount64;
                // Bounces at 1000, 1050 and 1120 ms: the first plays, the second is dropped
                // because 50 < 100, and the third plays because 120 >= 100. The timestamp updates
                // even when the thump fails to play.
                if (now - _lastBounceMs >= 100)
                {
                    _lastBounceMs = now;
                    if (!PlayThump())
                        PlayFallbackBeep(sound);
                }
                break;
            }
            case SoundType.LandingFinal:
                if (!PlayThump())
                    PlayFallbackBeep(sound);
                break;
        }
    }

    private static void PlayWilhelm()
    {
        if (!_initialized || _wilhelmPlayer is null)
            return;
        try
        {
            // Stop any current playback so a rapid second event
            // doesn't get silently dropped by the platform.
            _wilhelmPlayer.Stop();
            // Rewinding after the stop makes each play start from the beginning of the sample.
            _wilhelmPlayer.Seek(0);
            _wilhelmPlayer.Play();
        }
        catch { }
    }

    // Returns true if the sample was successfully played.
    private static bool PlayThump()
    {
        if (_thumpPlayer is null) return false;
        try
        {
            // Seeks to the start before playing so each call begins at the first frame, without
            // the Stop used for the wilhelm sample.
            _thumpPlayer.Seek(0);
            _thumpPlayer.Play();
            return true;
        }
        catch { return false; }
    }

    private static void PlayFallbackBeep(SoundType sound)
    {
        // Sample failed to load — intentional no-op.
    }
}
