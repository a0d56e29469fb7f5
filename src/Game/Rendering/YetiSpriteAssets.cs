/*
 * Loads one sprite sheet of eight equal-width yeti frames from the app package in the background
 * and serves frame rectangles and draws from it. InitializeAsync starts the load once and hands
 * every later caller the same task. Until decoding succeeds, the size properties return zero and
 * drawing does nothing, and a failed load leaves the sheet null.
 */
using SkiaSharp;

namespace PenguinBat.Game.Rendering;

public static class YetiSpriteAssets
{
    public const int FrameCount = 8;

    private static SKBitmap? _sheet;
    private static bool _initStarted;
    private static Task _initTask = Task.CompletedTask;

    public static bool IsReady => _sheet is not null;

    /// <summary>
    /// Integer division, so a 1000-pixel-wide sheet gives 125 per frame.
    /// </summary>
    public static int FrameWidth => _sheet?.Width / FrameCount ?? 0;

    public static int FrameHeight => _sheet?.Height ?? 0;

    public static Task InitializeAsync()
    {
        if (_initStarted)
            return _initTask;
        _initStarted = true;
        _initTask = DoInitAsync();
        return _initTask;
    }

    public static SKRect GetFrameSourceRect(int frameIndex)
    {
        if (_sheet is null)
            return SKRect.Empty;
        // Out-of-range indices clamp, so -1 maps to frame zero and 9 to frame seven.
        int i = Math.Clamp(frameIndex, 0, FrameCount - 1);
        float w = _sheet.Width / (float)FrameCount;
        return new SKRect(i * w, 0, (i + 1) * w, _sheet.Height);
    }

    public static void DrawFrame(SKCanvas canvas, int frameIndex, SKRect dest)
    {
        if (_sheet is null)
            return;
        var src = GetFrameSourceRect(frameIndex);
        canvas.DrawBitmap(_sheet, src, dest);
    }

    private static async Task DoInitAsync()
    {
        try
        {
            await using var stream = await OpenPackageFileAsync("Yeti/yeti_swing_sheet.png")
                .ConfigureAwait(false);
            using var managed = new SKManagedStream(stream);
            _sheet = SKBitmap.Decode(managed);
        }
        catch
        {
            _sheet = null;
        }
    }

    private static async Task<Stream> OpenPackageFileAsync(string fileName)
    {
        return await Microsoft.Maui.Storage.FileSystem.OpenAppPackageFileAsync(fileName)
            .ConfigureAwait(false);
    }
}
