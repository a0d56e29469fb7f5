// Stand-in for the Plugin.Maui.Audio package, which NuGet does not serve here. There is no sound
// device either, so each player stands in for the speaker: it prints one line on standard output
// for every Play, Pause and Stop, naming the package file its stream came from.
namespace Plugin.Maui.Audio;

public interface IAudioPlayer
{
    bool IsPlaying { get; }
    bool Loop { get; set; }
    double Volume { get; set; }
    void Play();
    void Pause();
    void Stop();
    void Seek(double position);
}

public sealed class AudioManager
{
    public static AudioManager Current { get; } = new();

    public IAudioPlayer CreatePlayer(Stream audioStream) => new AudioPlayer(audioStream);

    private sealed class AudioPlayer : IAudioPlayer
    {
        private readonly string _source;

        public AudioPlayer(Stream audioStream)
        {
            // A package file opens as a file stream; its name is kept relative to the app's folder.
            _source = audioStream is FileStream file
                ? Path.GetRelativePath(AppContext.BaseDirectory, file.Name)
                : audioStream.GetType().Name;
        }

        public bool IsPlaying { get; private set; }
        public bool Loop { get; set; }
        public double Volume { get; set; } = 1.0;

        public void Play()
        {
            IsPlaying = true;
            Console.WriteLine($"audio: play {_source} (loop {Loop}, volume {Volume})");
        }

        public void Pause()
        {
            IsPlaying = false;
            Console.WriteLine($"audio: pause {_source}");
        }

        public void Stop()
        {
            IsPlaying = false;
            Console.WriteLine($"audio: stop {_source}");
        }

        // Nothing is decoded, so there is no playback position to move.
        public void Seek(double position) { }
    }
}
