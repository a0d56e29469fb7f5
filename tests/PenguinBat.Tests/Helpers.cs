using Android.OS;
using Android.Runtime;
using PenguinBat.Game;
using SkiaSharp.Views.Maui.Controls;

// AudioManager and the MAUI application are process-wide, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PenguinBat.Tests;

internal static class Helpers
{
    public const float Step = 1f / 60f;

    /// <summary>Starts the app and its launcher activity as the Android stand-in does.</summary>
    public static MainActivity Launch()
    {
        new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer).OnCreate();
        return Open();
    }

    public static MainActivity Open()
    {
        var activity = new MainActivity();
        activity.OnCreate();
        activity.LayOut(360, 640);
        return activity;
    }

    public static MainPage Page(this MainActivity activity) => (MainPage)((Window)activity.Window!).Page!;

    public static SKCanvasView Canvas(this MainActivity activity)
        => activity.Page().FindByName<SKCanvasView>("GameCanvas");

    public static void RunLooper(double seconds) => Looper.MainLooper.Run(TimeSpan.FromSeconds(seconds));

    /// <summary>What the audio stand-in printed while the action ran.</summary>
    public static string Audio(Action action)
    {
        var original = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(original); }
        return output.ToString();
    }

    /// <summary>Runs fixed frames until the condition holds, for at most the given game time.</summary>
    public static void StepUntil(this GameEngine engine, Func<bool> done, float maxSeconds = 600f)
    {
        for (float t = 0; t < maxSeconds && !done(); t += Step)
            engine.Update(Step);
        Assert.True(done());
    }

    /// <summary>Plays from the menu to a launched head, swinging when the penguin has fallen to the given height.</summary>
    public static void PlayToLaunch(this GameEngine engine, float swingAtY = 3.5f)
    {
        if (engine.Data.Phase == GamePhase.MainMenu)
            engine.OnTap();
        engine.OnTap();
        engine.StepUntil(() => engine.Penguin.Y <= swingAtY);
        engine.OnTap();
        engine.StepUntil(() => engine.Data.Phase != GamePhase.YetiSwing);
    }
}
