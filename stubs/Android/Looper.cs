// Stand-in for Android's main looper, handed to MAUI as its dispatcher: actions dispatched from
// any thread and the running timers are served, in real time, on the thread that runs the loop.
using System.Diagnostics;
using Microsoft.Maui.Dispatching;

namespace Android.OS;

public sealed class Looper : IDispatcherProvider, IDispatcher
{
    public static Looper MainLooper { get; } = new();

    private readonly Stopwatch _clock = Stopwatch.StartNew();
    private readonly Queue<Action> _actions = new();
    private readonly List<Timer> _timers = new();
    private readonly AutoResetEvent _wake = new(false);
    private Thread _thread = Thread.CurrentThread;

    IDispatcher? IDispatcherProvider.GetForCurrentThread() => this;

    public bool IsDispatchRequired => Thread.CurrentThread != _thread;

    public bool Dispatch(Action action)
    {
        lock (_actions)
            _actions.Enqueue(action);
        _wake.Set();
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        var timer = new Timer(this) { Interval = delay, IsRepeating = false };
        timer.Tick += (_, _) => action();
        timer.Start();
        return true;
    }

    public IDispatcherTimer CreateTimer() => new Timer(this);

    /// <summary>Runs the loop on the calling thread for the given span of real time.</summary>
    public void Run(TimeSpan duration)
    {
        _thread = Thread.CurrentThread;
        // Android's main looper runs for the app's whole life; this one serves work only for the
        // span given, and dispatched actions wait between runs.
        var end = _clock.Elapsed + duration;
        while (true)
        {
            while (TryTake(out var action))
                action();

            var now = _clock.Elapsed;
            Timer[] due;
            lock (_timers)
                due = _timers.Where(t => t.Due <= now).ToArray();
            foreach (var timer in due)
                timer.Fire(now);

            now = _clock.Elapsed;
            if (now >= end)
                return;
            var next = end;
            lock (_timers)
                foreach (var timer in _timers)
                    next = timer.Due < next ? timer.Due : next;
            if (next > now)
                _wake.WaitOne(next - now);
        }
    }

    private bool TryTake(out Action action)
    {
        lock (_actions)
            return _actions.TryDequeue(out action!);
    }

    private sealed class Timer : IDispatcherTimer
    {
        private readonly Looper _looper;

        public Timer(Looper looper) => _looper = looper;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning { get; private set; }
        public TimeSpan Due { get; private set; }

        public event EventHandler? Tick;

        public void Start()
        {
            if (IsRunning)
                return;
            IsRunning = true;
            Due = _looper._clock.Elapsed + Interval;
            lock (_looper._timers)
                _looper._timers.Add(this);
            _looper._wake.Set();
        }

        public void Stop()
        {
            if (!IsRunning)
                return;
            IsRunning = false;
            lock (_looper._timers)
                _looper._timers.Remove(this);
        }

        public void Fire(TimeSpan now)
        {
            // A timer stopped by an earlier tick in the same pass stays silent.
            if (!IsRunning)
                return;
            Due = now + Interval;
            if (!IsRepeating)
                Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
