// Stand-in for the SkiaSharp.Views.Maui.Controls package, which NuGet does not serve here: a MAUI
// view that paints into an off-screen SkiaSharp surface the size of its laid-out bounds (one pixel
// per unit), and raises the touches that the platform hands to it.
using SkiaSharp.Views.Maui;

namespace SkiaSharp.Views.Maui
{
    public sealed class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    public enum SKTouchAction
    {
        Pressed
    }

    public sealed class SKTouchEventArgs : EventArgs
    {
        public SKTouchEventArgs(SKTouchAction actionType, SKPoint location)
        {
            ActionType = actionType;
            Location = location;
        }

        public SKTouchAction ActionType { get; }
        public SKPoint Location { get; }
        public bool Handled { get; set; }
    }
}

namespace SkiaSharp.Views.Maui.Controls
{
    public class SKCanvasView : View
    {
        private SKSurface? _surface;
        private SKImageInfo _surfaceInfo;

        public bool EnableTouchEvents { get; set; }

        public event EventHandler<SKPaintSurfaceEventArgs>? PaintSurface;
        public event EventHandler<SKTouchEventArgs>? Touch;

        /// <summary>Paints the view now; a view with no laid-out size has nothing to paint.</summary>
        public void InvalidateSurface()
        {
            var info = new SKImageInfo((int)Width, (int)Height);
            if (info.Width <= 0 || info.Height <= 0)
                return;
            if (_surface is null || _surfaceInfo != info)
            {
                _surface?.Dispose();
                _surface = SKSurface.Create(info);
                _surfaceInfo = info;
            }
            PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(_surface, info));
        }

        /// <summary>The last painted image, for the platform to show.</summary>
        public SKImage? Snapshot() => _surface?.Snapshot();

        /// <summary>A touch the platform hands to the view; raised only while touch events are on.</summary>
        public void SendTouch(SKTouchEventArgs e)
        {
            if (EnableTouchEvents)
                Touch?.Invoke(this, e);
        }
    }
}

namespace SkiaSharp.Views.Maui.Controls.Hosting
{
    public static class AppHostBuilderExtensions
    {
        // There is no platform view here for a handler to create: the view paints off-screen.
        public static MauiAppBuilder UseSkiaSharp(this MauiAppBuilder builder) => builder;
    }
}
