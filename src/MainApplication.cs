/*
 * Android application entry that builds the MAUI app through MauiProgram, using the handle
 * constructor the runtime requires.
 */
using Android.App;
using Android.Runtime;

namespace PenguinBat;

[Application]
public class MainApplication : MauiApplication
{
    public MainApplication(IntPtr handle, JniHandleOwnership ownership)
        : base(handle, ownership)
    {
    }

    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
