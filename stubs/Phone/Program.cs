// Stand-in for the phone: it starts the app as Android would, shows its screen as PNG files and
// hands it taps, all from commands typed on standard input, one a line:
//   tap X Y     a press at pixel X,Y
//   wait S      runs the main looper for S seconds of real time
//   shot FILE   writes the last painted screen to FILE as PNG
//   back        closes the activity; launch opens a new one
//   quit        ends, as does the end of input
// The optional argument WxH gives the screen size in pixels (default 1080x1920).
using System.Globalization;
using Android.OS;
using Android.Runtime;
using Microsoft.Maui.Controls;
using PenguinBat;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;

var size = (args.Length > 0 ? args[0] : "1080x1920").Split('x');
var width = int.Parse(size[0], CultureInfo.InvariantCulture);
var height = int.Parse(size[1], CultureInfo.InvariantCulture);

var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
application.OnCreate();
var activity = Launch();

string? line;
while ((line = Console.ReadLine()) is not null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (words)
        {
            case []:
                break;
            case ["quit"]:
                return;
            case ["tap", var x, var y]:
                // The canvas fills the screen, so screen pixels are the view's own.
                Canvas(activity).SendTouch(new SKTouchEventArgs(SKTouchAction.Pressed,
                    new SKPoint(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture))));
                break;
            case ["wait", var seconds]:
                Looper.MainLooper.Run(TimeSpan.FromSeconds(double.Parse(seconds, CultureInfo.InvariantCulture)));
                break;
            case ["shot", var file]:
                using (var image = Canvas(activity).Snapshot() ?? throw new InvalidOperationException("nothing painted yet"))
                using (var png = image.Encode(SKEncodedImageFormat.Png, 100))
                using (var stream = File.Create(file))
                    png.SaveTo(stream);
                break;
            case ["back"]:
                activity.OnDestroy();
                break;
            case ["launch"]:
                activity = Launch();
                break;
            default:
                throw new FormatException($"unknown command: {line}");
        }
    }
    catch (Exception e)
    {
        Console.WriteLine($"error: {e.Message}");
    }
}

MainActivity Launch()
{
    var launched = new MainActivity();
    launched.OnCreate();
    launched.LayOut(width, height);
    return launched;
}

static SKCanvasView Canvas(MainActivity activity)
    => ((Window)activity.Window!).Page!.GetVisualTreeDescendants().OfType<SKCanvasView>().Single();
