/*
 * Builds the MAUI app with App as its root and registers SkiaSharp so the game canvas can draw.
 */
using Microsoft.Extensions.Logging;
using SkiaSharp.Views.Maui.Controls.Hosting;

namespace PenguinBat;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseSkiaSharp();
        return builder.Build();
    }
}
