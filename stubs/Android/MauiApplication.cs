// Stand-in for MAUI's Android host classes, which only MAUI's Android build has. The phone stand-in
// calls OnCreate and OnDestroy where Android would.
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Dispatching;

namespace Microsoft.Maui;

public abstract class MauiApplication : IPlatformApplication
{
    protected MauiApplication(IntPtr handle, JniHandleOwnership ownership)
    {
    }

    protected abstract MauiApp CreateMauiApp();

    public IServiceProvider Services { get; private set; } = null!;

    public IApplication Application { get; private set; } = null!;

    public virtual void OnCreate()
    {
        DispatcherProvider.SetCurrent(Looper.MainLooper);
        AssetFileSystem.Install();
        Services = CreateMauiApp().Services;
        Application = Services.GetRequiredService<IApplication>();
        IPlatformApplication.Current = this;
    }
}

public class MauiAppCompatActivity
{
    /// <summary>The MAUI window this activity shows.</summary>
    public IWindow? Window { get; private set; }

    public virtual void OnCreate()
    {
        var application = IPlatformApplication.Current!;
        var context = new MauiContext(application.Services);
        Window = application.Application.CreateWindow(new ActivationState(context));
        Window.Created();
        Window.Activated();
    }

    public virtual void OnDestroy()
    {
        Window?.Destroying();
    }

    /// <summary>
    /// Lays the window's page out to the screen, in pixels; with no native views, each layout's
    /// children are laid out here, as Android's view system would.
    /// </summary>
    public void LayOut(double width, double height)
    {
        var page = (IView)((Window)Window!).Page!;
        page.Measure(width, height);
        page.Arrange(new Rect(0, 0, width, height));
        LayOutChildren(page);
    }

    private static void LayOutChildren(IView view)
    {
        if (view is not ICrossPlatformLayout layout)
            return;
        layout.CrossPlatformMeasure(view.Frame.Width, view.Frame.Height);
        layout.CrossPlatformArrange(new Rect(Point.Zero, view.Frame.Size));
        foreach (var child in ((IVisualTreeElement)view).GetVisualChildren().OfType<IView>())
            LayOutChildren(child);
    }
}
