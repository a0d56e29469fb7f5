/*
 * Paints one whole frame onto a SkiaSharp canvas from the state held by a GameEngine. It works
 * back to front: sky, parallax mountains, ground and cliff, blood, mines, penguin, yeti and flying
 * head, then the HUD, the mute button and any menu or result overlay. Draw is the entry point. It
 * derives a pixels-per-world-unit scale from the canvas size and writes the visible world width
 * back into the engine. It then passes that scale and the engine's Camera to static helpers, which
 * turn world positions into pixels. Each helper creates and disposes its own paints and paths, so
 * the renderer carries nothing between frames except the static star table.
 */
using SkiaSharp;
using PenguinBat.Game.Entities;

namespace PenguinBat.Game.Rendering;

/// <summary>
/// The class has no instance fields. Draw is an instance method only so callers can hold a
/// renderer, and every helper it calls is static and works solely from its arguments.
/// </summary>
public sealed class GameRenderer
{
    /// <summary>
    /// Star positions are fractions of the canvas, multiplied by width and height in DrawSky. The
    /// pattern stretches with the view instead of scrolling with the camera. Every y value is at
    /// most 0.24, so the stars stay in the top quarter of the sky.
    /// </summary>
    private static readonly SKPoint[] Stars = new[]
    {
        new SKPoint(0.06f, 0.08f), new SKPoint(0.11f, 0.15f), new SKPoint(0.18f, 0.05f), new SKPoint(0.24f, 0.18f), new SKPoint(0.31f, 0.09f),
        new SKPoint(0.39f, 0.14f), new SKPoint(0.44f, 0.06f), new SKPoint(0.52f, 0.12f), new SKPoint(0.58f, 0.04f), new SKPoint(0.63f, 0.17f),
        new SKPoint(0.69f, 0.08f), new SKPoint(0.74f, 0.15f), new SKPoint(0.79f, 0.05f), new SKPoint(0.84f, 0.13f), new SKPoint(0.91f, 0.07f),
        new SKPoint(0.95f, 0.16f), new SKPoint(0.15f, 0.22f), new SKPoint(0.35f, 0.24f), new SKPoint(0.57f, 0.22f), new SKPoint(0.87f, 0.23f)
    };

    /// <summary>
    /// The button rectangle is fixed in pixels (10,10 to 58,58) and does not follow the world
    /// scale. It is public and static so it can be read without a renderer instance. DrawMuteButton
    /// draws from this same method, so the drawn button and any caller's copy of the rectangle
    /// always agree.
    /// </summary>
    public static SKRect GetMuteButtonRect() => SKRect.Create(10, 10, 48, 48);

    /// <summary>
    /// The order of the calls below is the z-order, because each later shape is painted over the
    /// earlier ones. Besides drawing, the method updates engine.ScreenWidthMeters on every frame it
    /// does not skip.
    /// </summary>
    public void Draw(SKCanvas canvas, float width, float height, GameEngine engine, bool isMuted = false)
    {
        // Skips the whole frame when either side is zero or negative, including the
        // ScreenWidthMeters update. If both sides were zero, the scale below would be zero and
        // width / scale would not be a number.
        if (width <= 0 || height <= 0) return;

        canvas.Clear(SKColors.Black);

        // The longer canvas side always spans 14 world units. A 1920x1080 canvas gives scale 1920
        // / 14 ≈ 137.1 px per unit in landscape. A 1080x1920 portrait canvas gets the same scale
        // from its height.
        var scale = Math.Max(width, height) / 14f;
        // This feeds the visible world width back to the engine. It is 14 units in landscape, and
        // 1080 / 137.1 ≈ 7.9 units for the portrait example above.
        engine.ScreenWidthMeters = width / scale;

        // The sky, mountains and ground ignore the camera's vertical position. Only the mountains
        // read Camera.X, and the cliff and all entities go through the camera's conversion
        // helpers.
        DrawSky(canvas, width, height);
        DrawMountains(canvas, width, height, engine.Camera.X, scale);
        DrawGround(canvas, width, height, scale);
        DrawCliff(canvas, engine.Camera, height, scale);

        // Particles stuck to the ground are drawn before the puddle and the mines, so those cover
        // them. Airborne particles are drawn later, over the mines.
        foreach (var particle in engine.BloodParticles.Where(p => p.IsStuck))
            DrawBloodParticle(canvas, particle, engine.Camera, height, scale);

        // A negative PuddleX means no puddle, so the check is against zero, not against a separate
        // flag.
        if (engine.PuddleX >= 0)
            DrawBloodPuddle(canvas, engine.PuddleX, engine.Camera, height, scale);

        foreach (var mine in engine.Landmines)
            DrawLandmine(canvas, mine, engine.Camera, height, scale);

        // This is the second pass over the same list, taking only particles that are not stuck.
        // Together the two passes draw each particle exactly once.
        foreach (var particle in engine.BloodParticles.Where(p => !p.IsStuck))
            DrawBloodParticle(canvas, particle, engine.Camera, height, scale);

        // IsDecapitated is checked first, so a decapitated penguin draws its headless body
        // whatever IsActive holds.
        if (engine.Penguin.IsDecapitated)
            DrawPenguinBody(canvas, engine.Penguin, engine.Camera, height, scale);
        else if (engine.Penguin.IsActive)
            DrawPenguin(canvas, engine.Penguin, engine.Camera, height, scale);

        DrawYeti(canvas, engine.Yeti, engine.Camera, height, scale);

        // The head is drawn after the yeti, so a flying head passes in front of the yeti and its
        // club.
        if (engine.Head.IsActive)
            DrawPenguinHead(canvas, engine.Head, engine.Camera, height, scale);

        // The HUD and mute button come after the world, so they are never hidden by scenery or
        // entities.
        DrawHUD(canvas, width, height, engine.Data);
        DrawMuteButton(canvas, isMuted);

        // The menu and result overlays come last. Their translucent shade dims everything beneath
        // them, the HUD and mute button included.
        if (engine.Data.Phase == GamePhase.MainMenu)
            DrawMainMenu(canvas, width, height, engine.Data.HighScore, engine.Data.PhaseTimer);
        else if (engine.Data.Phase == GamePhase.HeadLanded)
            DrawResultScreen(canvas, width, height, engine.Data);
    }

    /// <summary>
    /// Fills the whole canvas with a vertical gradient, blue at the top and white at the bottom.
    /// The stars are drawn on top of it.
    /// </summary>
    private static void DrawSky(SKCanvas canvas, float width, float height)
    {
        using var gradient = new SKPaint
        {
            Shader = SKShader.CreateLinearGradient(
                new SKPoint(0, 0),
                new SKPoint(0, height),
                new[] { new SKColor(90, 160, 255), SKColors.White },
                new[] { 0f, 1f },
                SKShaderTileMode.Clamp),
            IsAntialias = true
        };

        canvas.DrawRect(SKRect.Create(width, height), gradient);

        using var starPaint = new SKPaint
        {
            Color = new SKColor(255, 255, 255, 210),
            IsAntialias = true
        };

        // Star radius is a fixed 1.8 px, so stars keep the same size at any resolution.
        foreach (var star in Stars)
            canvas.DrawCircle(star.X * width, star.Y * height, 1.8f, starPaint);
    }

    /// <summary>
    /// Draws three layers from farthest to nearest, so nearer layers overlap farther ones. Parallax
    /// rises from 0.05 to 0.27, so nearer layers scroll faster with the camera. Peak spacing and
    /// peak height fraction shrink in the same order. Each layer passes its own seed, so the layers
    /// never share peak shapes.
    /// </summary>
    private static void DrawMountains(SKCanvas canvas, float width, float height, float cameraX, float scale)
    {
        DrawMountainLayer(canvas, width, height, cameraX, scale,
            0.05f, 1,
            new SKColor(88, 110, 145), new SKColor(62, 82, 115), new SKColor(200, 215, 235),
            500f, 0.4f);

        DrawMountainLayer(canvas, width, height, cameraX, scale,
            0.14f, 2,
            new SKColor(128, 154, 188), new SKColor(100, 124, 158), new SKColor(225, 236, 248),
            330f, 0.3f);

        DrawMountainLayer(canvas, width, height, cameraX, scale,
            0.27f, 3,
            new SKColor(170, 195, 220), new SKColor(142, 165, 192), new SKColor(242, 248, 255),
            210f, 0.21f);
    }

    /// <summary>
    /// Draws a repeating row of peaks for one layer. Each peak's index seeds its own random
    /// generator, so a peak keeps its shape and place every frame and scrolls only by the parallax
    /// offset. Only the indices that can reach the visible width are generated.
    /// </summary>
    private static void DrawMountainLayer(SKCanvas canvas, float width, float height, float cameraX, float scale,
        float parallax, int seed,
        SKColor bodyColor, SKColor shadowColor, SKColor snowColor,
        float avgWidth, float heightFraction)
    {
        // Peaks stand on the same line as DrawGround's groundY, half a world unit above the canvas
        // bottom.
        float baseY = height - 0.5f * scale;
        // The scroll offset in pixels for this layer. With Camera.X = 10, scale 137.1 and parallax
        // 0.05, the offset is about 68.6 px.
        float offset = cameraX * scale * parallax;
        // Starts two indices before the first peak slot under the offset. Jitter of up to ±0.225 ×
        // avgWidth and half widths of up to 0.82 × avgWidth let peaks from earlier slots reach the
        // left edge. With an offset of 68.6 and avgWidth 500 this gives (int)0.137 − 2 = −2.
        int firstIndex = (int)(offset / avgWidth) - 2;
        // Covers the visible width plus margin on the right. A width of 1920 with avgWidth 500
        // adds (int)3.84 = 3 plus 5, so indices −2 to 6 are drawn.
        int lastIndex = firstIndex + (int)(width / avgWidth) + 5;

        using var bodyPaint = new SKPaint { Color = bodyColor, IsAntialias = true };
        using var shadowPaint = new SKPaint { Color = shadowColor, IsAntialias = true };
        using var snowPaint = new SKPaint { Color = snowColor, IsAntialias = true };

        for (int index = firstIndex; index <= lastIndex; index++)
        {
            // Combines the peak index and the layer seed into one generator seed. Each NextDouble
            // call below takes the next value from that sequence, so adding, removing or
            // reordering a call reshapes every peak.
            var rand = new Random(index * 73856 + seed * 19349);
            float offsetJitter = ((float)rand.NextDouble() - 0.5f) * avgWidth * 0.45f;
            // The peak centre sits on a regular grid with jitter, shifted left by the scroll
            // offset. For index 2, no jitter and an offset of 68.6, it lands at 1000 − 68.6 =
            // 931.4 px.
            float cx = index * avgWidth + offsetJitter - offset;
            float peakHalfWidth = avgWidth * (0.44f + (float)rand.NextDouble() * 0.38f);
            // Peak height scales with canvas height, not with scale, and lies between 0.68 and 1.3
            // of heightFraction × height.
            float peakPixelHeight = height * heightFraction * (0.68f + (float)rand.NextDouble() * 0.62f);
            float peakY = baseY - peakPixelHeight;

            float shoulderLeftX = cx - peakHalfWidth * (0.14f + (float)rand.NextDouble() * 0.08f);
            float shoulderLeftY = baseY - peakPixelHeight * (0.78f + (float)rand.NextDouble() * 0.13f);
            float shoulderRightX = cx + peakHalfWidth * (0.1f + (float)rand.NextDouble() * 0.09f);
            float shoulderRightY = baseY - peakPixelHeight * (0.8f + (float)rand.NextDouble() * 0.1f);
            float sideBias = 0.28f + (float)rand.NextDouble() * 0.22f;

            // The outline runs from the left foot up through a lower knee and a shoulder to the
            // peak, then down the right side through matching points to the right foot.
            using var path = new SKPath();
            path.MoveTo(cx - peakHalfWidth, baseY);
            path.LineTo(cx - peakHalfWidth * sideBias * 1.35f, baseY - peakPixelHeight * 0.55f);
            path.LineTo(shoulderLeftX, shoulderLeftY);
            path.LineTo(cx, peakY);
            path.LineTo(shoulderRightX, shoulderRightY);
            path.LineTo(cx + peakHalfWidth * (1f - sideBias) * 1.25f, baseY - peakPixelHeight * 0.5f);
            path.LineTo(cx + peakHalfWidth, baseY);
            path.Close();

            // The full silhouette is painted first. The shadow face and the snow cap are then laid
            // over it, so this order must be kept.
            canvas.DrawPath(path, bodyPaint);

            // Shadow side (right): peak down to two right waypoints down to base
            using var rightFace = new SKPath();
            // The shadow polygon follows the right edge of the outline and closes along the centre
            // line at cx, shading exactly the right half.
            rightFace.MoveTo(cx, peakY);
            rightFace.LineTo(shoulderRightX, shoulderRightY);
            rightFace.LineTo(cx + peakHalfWidth * (1f - sideBias) * 1.25f, baseY - peakPixelHeight * 0.5f);
            rightFace.LineTo(cx + peakHalfWidth, baseY);
            rightFace.LineTo(cx, baseY);
            rightFace.Close();
            canvas.DrawPath(rightFace, shadowPaint);

            // Snow cap extending 34% down the mountain
            float snowCutoffY = baseY - peakPixelHeight * 0.66f;
            using var snow = new SKPath();
            snow.MoveTo(cx, peakY);
            snow.LineTo(shoulderRightX, shoulderRightY);
            // The lower edge of the cap zigzags around snowCutoffY, dipping up to 6% of the peak
            // height below it and rising 2% above at the centre.
            snow.LineTo(cx + peakHalfWidth * 0.3f, snowCutoffY + peakPixelHeight * 0.06f);
            snow.LineTo(cx + peakHalfWidth * 0.06f, snowCutoffY);
            snow.LineTo(cx, snowCutoffY - peakPixelHeight * 0.02f);
            snow.LineTo(cx - peakHalfWidth * 0.08f, snowCutoffY);
            snow.LineTo(cx - peakHalfWidth * 0.26f, snowCutoffY + peakPixelHeight * 0.05f);
            snow.LineTo(shoulderLeftX, shoulderLeftY);
            snow.Close();
            canvas.DrawPath(snow, snowPaint);
        }
    }

    /// <summary>
    /// Draws a white ground band from groundY to the canvas bottom and a blue rim line along its
    /// top. The 4 px stroke is centred on groundY, so half of it overlaps the mountain bases.
    /// </summary>
    private static void DrawGround(SKCanvas canvas, float width, float height, float scale)
    {
        float groundY = height - 0.5f * scale;

        using var groundPaint = new SKPaint { Color = SKColors.White, IsAntialias = true };
        using var rimPaint = new SKPaint
        {
            Color = new SKColor(166, 208, 255),
            StrokeWidth = 4,
            IsAntialias = true,
            Style = SKPaintStyle.Stroke
        };

        canvas.DrawRect(0, groundY, width, height - groundY, groundPaint);
        canvas.DrawLine(0, groundY, width, groundY, rimPaint);
    }

    /// <summary>
    /// Draws a rock block spanning world x 2.9 to 4.7 and world y 7.1 to 8.6, converted through the
    /// camera so it scrolls with the world.
    /// </summary>
    private static void DrawCliff(SKCanvas canvas, Camera camera, float height, float scale)
    {
        float left = camera.WorldToScreenX(2.9f, scale);
        float topY = camera.WorldToScreenY(8.6f, height, scale);
        float edgeY = camera.WorldToScreenY(7.1f, height, scale);

        var rect = new SKRect(left, topY, left + 1.8f * scale, edgeY);

        using var rockPaint = new SKPaint { Color = new SKColor(132, 138, 146), IsAntialias = true };
        using var shadowPaint = new SKPaint { Color = new SKColor(101, 107, 116), IsAntialias = true };
        using var snowPaint = new SKPaint { Color = SKColors.White, IsAntialias = true };

        // Layers are painted in order: rounded rock, a darker body that leaves the top 0.18 units
        // light, then a snow band from 0.08 units above the top to 0.18 units below. The snow
        // covers the light strip and the rounded top corners.
        canvas.DrawRoundRect(rect, 12, 12, rockPaint);
        canvas.DrawRect(rect.Left, rect.Top + 0.18f * scale, rect.Width, rect.Height - 0.18f * scale, shadowPaint);
        canvas.DrawRoundRect(new SKRect(rect.Left, rect.Top - 0.08f * scale, rect.Right, rect.Top + 0.18f * scale), 10, 10, snowPaint);
    }

    /// <summary>
    /// penguin.X and penguin.Y are the feet: the body oval runs from y up 0.8 units and spans 0.6
    /// units wide around x.
    /// </summary>
    private static void DrawPenguin(SKCanvas canvas, Penguin penguin, Camera camera, float height, float scale)
    {
        float x = camera.WorldToScreenX(penguin.X, scale);
        float y = camera.WorldToScreenY(penguin.Y, height, scale);

        var body = new SKRect(x - 0.3f * scale, y - 0.8f * scale, x + 0.3f * scale, y);
        var belly = new SKRect(x - 0.17f * scale, y - 0.62f * scale, x + 0.17f * scale, y - 0.08f * scale);
        // The head centre is 1.0 unit above the feet with radius 0.22, so it overlaps the top 0.02
        // units of the body oval.
        var head = new SKPoint(x, y - 1.0f * scale);

        using var bodyPaint = new SKPaint { Color = new SKColor(28, 28, 33), IsAntialias = true };
        using var bellyPaint = new SKPaint { Color = SKColors.White, IsAntialias = true };
        using var beakPaint = new SKPaint { Color = SKColors.Orange, IsAntialias = true };
        using var eyePaint = new SKPaint { Color = SKColors.Black, IsAntialias = true };

        canvas.DrawOval(body, bodyPaint);
        canvas.DrawOval(belly, bellyPaint);
        canvas.DrawCircle(head, 0.22f * scale, bodyPaint);

        using var beakPath = new SKPath();
        // The beak is a downward triangle whose tip starts just below the head centre and widens
        // to 0.14 units at its base.
        beakPath.MoveTo(x, head.Y + 0.02f * scale);
        beakPath.LineTo(x - 0.07f * scale, head.Y + 0.11f * scale);
        beakPath.LineTo(x + 0.07f * scale, head.Y + 0.11f * scale);
        beakPath.Close();
        canvas.DrawPath(beakPath, beakPaint);

        canvas.DrawCircle(x - 0.07f * scale, head.Y - 0.04f * scale, 0.024f * scale, eyePaint);
        canvas.DrawCircle(x + 0.07f * scale, head.Y - 0.04f * scale, 0.024f * scale, eyePaint);
    }

    /// <summary>
    /// Uses BodyX and BodyY instead of X and Y, so the headless body can be placed apart from the
    /// penguin's own position.
    /// </summary>
    private static void DrawPenguinBody(SKCanvas canvas, Penguin penguin, Camera camera, float height, float scale)
    {
        float x = camera.WorldToScreenX(penguin.BodyX, scale);
        float y = camera.WorldToScreenY(penguin.BodyY, height, scale);

        var body = new SKRect(x - 0.3f * scale, y - 0.8f * scale, x + 0.3f * scale, y);
        var belly = new SKRect(x - 0.17f * scale, y - 0.62f * scale, x + 0.17f * scale, y - 0.08f * scale);

        using var bodyPaint = new SKPaint { Color = new SKColor(28, 28, 33), IsAntialias = true };
        using var bellyPaint = new SKPaint { Color = SKColors.White, IsAntialias = true };
        using var stumpPaint = new SKPaint { Color = new SKColor(180, 10, 10), IsAntialias = true };

        canvas.DrawOval(body, bodyPaint);
        canvas.DrawOval(belly, bellyPaint);
        // A red disc 0.86 units above the feet marks the neck stump, and the red line across the
        // top of the body extends it.
        canvas.DrawCircle(x, y - 0.86f * scale, 0.1f * scale, stumpPaint);
        canvas.DrawLine(x - 0.08f * scale, y - 0.78f * scale, x + 0.08f * scale, y - 0.78f * scale, stumpPaint);
    }

    /// <summary>
    /// Draws the yeti standing with its bottom edge on its converted ground point. Sprite frames
    /// are used when YetiSpriteAssets.IsReady, and the procedural drawing otherwise.
    /// </summary>
    private static void DrawYeti(SKCanvas canvas, Yeti yeti, Camera camera, float height, float scale)
    {
        float x = camera.WorldToScreenX(yeti.X, scale);
        float gnd = camera.WorldToScreenY(yeti.Y, height, scale);

        if (YetiSpriteAssets.IsReady)
        {
            float drawH = 2.1f * scale;
            // Width follows the frame's aspect ratio at a fixed 2.1 unit height. The Max(1, …)
            // keeps a zero frame height from causing a division by zero.
            float ar = (float)YetiSpriteAssets.FrameWidth / System.Math.Max(1, YetiSpriteAssets.FrameHeight);
            float drawW = drawH * ar;
            // Maps SwingProgress to a frame index by truncation. A progress of 0.5 gives (int)3.5
            // = frame 3, and 1.0 gives frame 7.
            int frame = (int)(yeti.SwingProgress * 7f);
            // The frame rectangle is centred horizontally on x, with its bottom edge on the ground
            // point.
            var r = new SKRect(x - drawW * 0.5f, gnd - drawH, x + drawW * 0.5f, gnd);
            YetiSpriteAssets.DrawFrame(canvas, frame, r);
            return;
        }

        // Reached only when the sprites are not ready, which keeps the yeti visible.
        DrawYetiProcedural(canvas, yeti, x, gnd, scale);
    }

    /// <summary>
    /// Builds the yeti from shapes around x and gnd, all 2.1 units tall like the sprite. The body,
    /// arm, head and face are drawn in fixed order, then the club arm is drawn in a rotated frame
    /// that follows SwingProgress.
    /// </summary>
    private static void DrawYetiProcedural(SKCanvas canvas, Yeti yeti, float x, float gnd, float scale)
    {
        float totalH = 2.1f * scale;
        float yetiTop = gnd - totalH;
        float shoulderR = 0.66f * scale;
        float headR = 0.42f * scale;
        // Places the head centre 10.5% of the height below the top. With radius 0.42 units, its
        // crown rises 0.2 units above yetiTop.
        float headCY = yetiTop + totalH * 0.105f;

        using var yetiFur = new SKPaint { Color = new SKColor(228, 242, 255), IsAntialias = true };
        using var yetiBack = new SKPaint { Color = new SKColor(172, 205, 232), IsAntialias = true };
        using var yetiSide = new SKPaint { Color = new SKColor(126, 162, 198), IsAntialias = true };
        using var yetiInk = new SKPaint { Color = new SKColor(46, 70, 98), IsAntialias = true };
        using var yetiMouth = new SKPaint { Color = new SKColor(8, 6, 12), IsAntialias = true };
        using var yetiTooth = new SKPaint { Color = new SKColor(236, 230, 208), IsAntialias = true };
        using var armFur = new SKPaint { Color = new SKColor(208, 232, 252), IsAntialias = true };
        using var clubTape = new SKPaint { Color = new SKColor(188, 188, 188), IsAntialias = true };
        using var furOutline = new SKPaint { Color = new SKColor(78, 88, 100), IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = 2f };
        using var furHighlight = new SKPaint { Color = new SKColor(188, 216, 242), IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = 2.5f, StrokeCap = SKStrokeCap.Round };

        // Body (trapezoid widening towards the ground)
        using var bodyPath = new SKPath();
        // The shoulders sit 7.5% of the height below the top, and the base widens to 1.2 ×
        // shoulderR at the ground.
        bodyPath.MoveTo(x - shoulderR, yetiTop + totalH * 0.075f);
        bodyPath.LineTo(x + shoulderR, yetiTop + totalH * 0.075f);
        bodyPath.LineTo(x + shoulderR * 1.2f, gnd);
        bodyPath.LineTo(x - shoulderR * 1.2f, gnd);
        bodyPath.Close();
        canvas.DrawPath(bodyPath, yetiFur);

        // Front panel of the torso
        using var frontPath = new SKPath();
        frontPath.MoveTo(x - shoulderR * 0.4f, yetiTop + totalH * 0.075f);
        frontPath.LineTo(x + shoulderR * 0.4f, yetiTop + totalH * 0.075f);
        frontPath.LineTo(x + shoulderR * 0.38f, gnd);
        frontPath.LineTo(x - shoulderR * 0.38f, gnd);
        frontPath.Close();
        canvas.DrawPath(frontPath, yetiBack);

        // Fur ridges (segmented strokes along both long sides for a shaggy silhouette)
        for (int i = 0; i <= 4; i++)
        {
            // t steps 0, 0.25, 0.5, 0.75, 1 down the body, giving five ridge rows from shoulders
            // to ground.
            float t = i / 4f;
            float yy = yetiTop + totalH * 0.075f + totalH * 0.925f * t;
            // Interpolates the half width along the trapezoid edge, from shoulderR at the top to
            // 1.2 × shoulderR at the ground, so each tuft starts on the silhouette.
            float half = shoulderR + (shoulderR * 1.2f - shoulderR) * t;
            // Tuft offsets are fixed pixel lengths, not scaled, so tufts look relatively larger on
            // small canvases.
            canvas.DrawLine(x - half, yy, x - half - 8, yy - 13, furHighlight);
            canvas.DrawLine(x - half, yy, x - half - 11, yy - 5, furHighlight);
            canvas.DrawLine(x + half, yy, x + half + 8, yy - 13, furHighlight);
            canvas.DrawLine(x + half, yy, x + half + 11, yy - 5, furHighlight);
        }

        // Left arm with claws
        float armRightX = x - shoulderR + 0.12f * scale;
        // The left arm hangs from 88% of the height above the ground and is 60% of the height
        // long.
        float armTopY = gnd - totalH * 0.88f;
        var arm = new SKRect(armRightX - totalH * 0.14f, armTopY, armRightX, armTopY + totalH * 0.6f);
        canvas.DrawRoundRect(arm, 12, 12, armFur);
        float armBottomY = armTopY + totalH * 0.6f;
        // i = −1, 0, 1 gives three claws, spaced 0.045 × totalH apart and fanning outward by i × 4
        // px at their tips.
        for (int i = -1; i <= 1; i++)
        {
            float clawX = armRightX - totalH * 0.07f + i * totalH * 0.045f;
            canvas.DrawLine(clawX, armBottomY, clawX + i * 4 - 2, armBottomY + 12, furOutline);
        }

        // Chest
        canvas.DrawOval(new SKRect(x - 0.22f * scale, headCY + headR * 0.75f,
                                     x + 0.22f * scale, gnd + 0.1f * scale), yetiBack);

        // Head with ears
        canvas.DrawOval(new SKRect(x - headR, headCY - headR,
                                    x + headR, headCY + headR), yetiInk);
        // Two ear ovals overlap the top corners of the head, mirrored around x.
        canvas.DrawOval(new SKRect(x - headR - 0.13f * scale, headCY - headR + 0.02f * scale,
                                     x - headR + 0.11f * scale, headCY - headR + 0.2f * scale), yetiInk);
        canvas.DrawOval(new SKRect(x + headR - 0.11f * scale, headCY - headR + 0.02f * scale,
                                     x + headR + 0.13f * scale, headCY - headR + 0.2f * scale), yetiInk);

        // Fur tufts on top of the head
        for (int i = -3; i <= 3; i++)
        {
            // Seven tufts, at i from −3 to 3, spread across the crown at 0.28 × headR intervals.
            float cx = x + i * headR * 0.28f;
            canvas.DrawLine(cx, headCY - headR, cx - 2, headCY - headR - 11, furHighlight);
            canvas.DrawLine(cx, headCY - headR, cx + 4, headCY - headR - 8, furHighlight);
        }

        // Brow
        float browY = headCY - headR * 0.18f;
        using var brow = new SKPath();
        brow.MoveTo(x - headR * 0.88f, browY + headR * 0.2f);
        // The brow is a crescent: an upper cubic arching above browY and a lower cubic returning,
        // with the ends joined by short lines.
        brow.CubicTo(x - headR * 0.28f, browY - headR * 0.24f, x + headR * 0.28f, browY - headR * 0.24f, x + headR * 0.88f, browY + headR * 0.2f);
        brow.LineTo(x + headR * 0.8f, browY + headR * 0.4f);
        brow.CubicTo(x + headR * 0.24f, browY + headR * 0.04f, x - headR * 0.24f, browY + headR * 0.04f, x - headR * 0.8f, browY + headR * 0.4f);
        brow.Close();
        canvas.DrawPath(brow, yetiMouth);

        // The eyes use the head's ink colour, so they show only where the black brow does not
        // cover them.
        float eyeY = headCY + headR * 0.14f;
        canvas.DrawCircle(x - headR * 0.38f, eyeY, headR * 0.115f, yetiInk);
        canvas.DrawCircle(x + headR * 0.38f, eyeY, headR * 0.115f, yetiInk);

        // Muzzle
        canvas.DrawOval(new SKRect(x - headR * 0.26f, headCY + headR * 0.3f,
                                     x + headR * 0.26f, headCY + headR * 0.54f), yetiMouth);

        // Nostrils
        canvas.DrawCircle(x - headR * 0.12f, headCY + headR * 0.42f, headR * 0.07f, yetiInk);
        canvas.DrawCircle(x + headR * 0.12f, headCY + headR * 0.42f, headR * 0.07f, yetiInk);

        // Open jaw with fangs
        float jawY = headCY + headR * 0.7f;
        // The jaw oval is 1.4 × headR wide and 0.44 × headR tall, centred 0.7 × headR below the
        // head centre.
        float jawW = headR * 0.7f;
        float jawH = headR * 0.22f;
        canvas.DrawOval(new SKRect(x - jawW, jawY - jawH, x + jawW, jawY + jawH), yetiMouth);
        // side takes only −1 and 1, so each loop draws exactly two mirrored fangs: the outer long
        // pair here and the inner short pair next.
        for (int side = -1; side <= 1; side += 2)
        {
            float tx = x + side * jawW * 0.48f;
            using var fang = new SKPath();
            fang.MoveTo(tx - headR * 0.12f, jawY - jawH + 2);
            fang.LineTo(tx, jawY + jawH * 0.55f);
            fang.LineTo(tx + headR * 0.12f, jawY - jawH + 2);
            fang.Close();
            canvas.DrawPath(fang, yetiTooth);
        }
        // The inner fangs sit at 0.22 × jawW from centre and reach 0.3 × jawH below the jaw
        // centre, shorter than the outer pair.
        for (int side = -1; side <= 1; side += 2)
        {
            float tx = x + side * jawW * 0.22f;
            using var fang = new SKPath();
            fang.MoveTo(tx - headR * 0.07f, jawY - jawH + 2);
            fang.LineTo(tx, jawY + jawH * 0.3f);
            fang.LineTo(tx + headR * 0.07f, jawY - jawH + 2);
            fang.Close();
            canvas.DrawPath(fang, yetiTooth);
        }

        // Arm and club on the right flank, rotating together with the swing
        var grip = new SKPoint(x + shoulderR - 0.06f * scale, gnd - totalH * 0.52f);

        // The canvas state is saved so the translate and rotate apply only to the arm and club.
        // The Restore further down undoes them before anything else is drawn.
        canvas.Save();
        canvas.Translate(grip.X, grip.Y);
        // The club sweeps 100 degrees: −45° at SwingProgress 0, 5° at 0.5 and 55° at 1. Positive
        // angles turn clockwise on screen.
        float rotation = -45f + yeti.SwingProgress * 100f;
        canvas.RotateDegrees(rotation);

        // Arm and club
        canvas.DrawRoundRect(new SKRect(-0.22f * scale, -0.1f * scale,
                                         0.02f * scale, 0.1f * scale), 8, 8, armFur);
        // In the rotated frame the club runs along positive x from just behind the grip to 1.28
        // units out, so the rotation swings it around the grip.
        canvas.DrawRoundRect(new SKRect(-0.08f * scale, -0.12f * scale,
                                         1.28f * scale, 0.12f * scale), 8, 8, clubTape);

        // Spikes along the club
        for (int ti = 0; ti < 5; ti++)
        {
            // Five spikes start at 0.2, 0.4, 0.6, 0.8 and 1.0 units along the club. furHighlight
            // is a stroke paint, so they appear as outlined triangles.
            float bx = 0.2f * scale + ti * 0.2f * scale;
            using var spike = new SKPath();
            spike.MoveTo(bx, -0.12f * scale);
            spike.LineTo(bx + 0.05f * scale, -0.26f * scale);
            spike.LineTo(bx + 0.1f * scale, -0.12f * scale);
            spike.Close();
            canvas.DrawPath(spike, furHighlight);
        }

        // Pairs with the Save above. Without it, the HUD and everything drawn later would inherit
        // the club's rotation.
        canvas.Restore();
    }

    /// <summary>
    /// Draws the severed head around (head.X, head.Y). An optional blood trail is drawn first in
    /// screen space. Everything else is drawn in a frame rotated by RotationAngle, with the beak
    /// along local +x and the cut neck along local +y.
    /// </summary>
    private static void DrawPenguinHead(SKCanvas canvas, PenguinHead head, Camera camera, float height, float scale)
    {
        float x = camera.WorldToScreenX(head.X, scale);
        float y = camera.WorldToScreenY(head.Y, height, scale);

        float halfW = 0.1652f * scale;
        float halfH = 0.364f * scale;
        float beakLength = halfW * 1.85f;

        // Blood trail from collision/launch behind the head
        float speed = MathF.Sqrt(head.VX * head.VX + head.VY * head.VY);
        // A head moving at 1 unit per second or less gets no trail. Checking the speed first also
        // keeps the normalisation below from dividing by zero.
        if (speed > 1f)
        {
            float dx = head.VX / speed;
            float dy = head.VY / speed;
            for (int i = 1; i <= 3; i++)
            {
                // Alpha falls 58, 36, 14 and size 0.53, 0.41, 0.29 of the head for i = 1, 2, 3, so
                // each step back is fainter and smaller.
                using var trailPaint = new SKPaint
                {
                    Color = new SKColor(170, 0, 0, (byte)(80 - i * 22)),
                    IsAntialias = true
                };
                // Each trail oval is stepped further along the normalised direction with i: x
                // subtracts dx while y adds dy.
                canvas.DrawOval(x - dx * i * 0.04f * scale, y + dy * i * 0.03f * scale,
                    halfW * (0.65f - i * 0.12f), halfH * (0.65f - i * 0.12f), trailPaint);
            }
        }

        // Rotating about the head centre lets all the shapes below use fixed local offsets that
        // turn with the head.
        canvas.Save();
        canvas.Translate(x, y);
        canvas.RotateDegrees(head.RotationAngle);

        // The entrails are drawn first, from the bottom of the plumage oval at halfH × 0.5, so the
        // neck flesh and head cover their top ends.
        DrawEntrails(canvas, 0f, halfH * 0.5f, halfW, halfH);

        using var blood = new SKPaint { Color = new SKColor(100, 4, 4, 250), IsAntialias = true };
        using var flesh = new SKPaint { Color = new SKColor(205, 18, 18, 240), IsAntialias = true };
        using var fleshCut = new SKPaint { Color = new SKColor(235, 222, 190), IsAntialias = true };
        using var plumage = new SKPaint { Color = new SKColor(20, 18, 24), IsAntialias = true };
        using var face = new SKPaint { Color = new SKColor(244, 244, 240), IsAntialias = true };
        using var beak = new SKPaint { Color = new SKColor(255, 152, 12), IsAntialias = true };
        using var beakShadow = new SKPaint { Color = new SKColor(172, 78, 0), IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = 2f };
        using var eye = new SKPaint { Color = SKColors.White, IsAntialias = true };
        using var pupil = new SKPaint { Color = new SKColor(10, 8, 14), IsAntialias = true };
        using var sparkle = new SKPaint { Color = SKColors.White, IsAntialias = true };

        // Torn neck section
        using var fleshPath = new SKPath();
        // The jagged outline alternates between depths of 0.52 and 0.78 × halfH below the centre,
        // giving a torn edge under the head.
        fleshPath.MoveTo(-halfW * 0.85f, halfH * 0.44f);
        fleshPath.LineTo(-halfW * 0.62f, halfH * 0.64f);
        fleshPath.LineTo(-halfW * 0.36f, halfH * 0.52f);
        fleshPath.LineTo(-halfW * 0.1f, halfH * 0.76f);
        fleshPath.LineTo(halfW * 0.1f, halfH * 0.62f);
        fleshPath.LineTo(halfW * 0.34f, halfH * 0.78f);
        fleshPath.LineTo(halfW * 0.6f, halfH * 0.58f);
        fleshPath.LineTo(halfW * 0.8f, halfH * 0.72f);
        fleshPath.LineTo(halfW * 0.85f, halfH * 0.44f);
        fleshPath.Close();
        canvas.DrawPath(fleshPath, blood);

        // Brighter jagged edge along the cut
        using var cutPath = new SKPath();
        cutPath.MoveTo(-halfW * 0.52f, halfH * 0.5f);
        cutPath.LineTo(-halfW * 0.3f, halfH * 0.66f);
        cutPath.LineTo(-halfW * 0.08f, halfH * 0.56f);
        cutPath.LineTo(halfW * 0.08f, halfH * 0.7f);
        cutPath.LineTo(halfW * 0.28f, halfH * 0.6f);
        cutPath.LineTo(halfW * 0.5f, halfH * 0.66f);
        cutPath.LineTo(halfW * 0.54f, halfH * 0.5f);
        cutPath.Close();
        canvas.DrawPath(cutPath, flesh);
        canvas.DrawOval(new SKRect(-halfW * 0.15f, halfH * 0.57f, halfW * 0.15f, halfH * 0.7f), fleshCut);
        canvas.DrawOval(new SKRect(-halfW * 0.52f, halfH * 0.62f, -halfW * 0.24f, halfH * 0.7f), blood);
        canvas.DrawOval(new SKRect(halfW * 0.24f, halfH * 0.64f, halfW * 0.52f, halfH * 0.7f), blood);

        // Dark head
        canvas.DrawOval(new SKRect(-halfW, -halfH, halfW, halfH * 0.5f), plumage);

        // White face
        canvas.DrawOval(new SKRect(-halfW * 0.05f, -halfH * 0.74f, halfW * 0.9f, halfH * 0.42f), face);

        // Beak
        using var beakPath = new SKPath();
        // The beak triangle begins inside the face at 0.78 × halfW and extends beakLength past the
        // head's edge.
        beakPath.MoveTo(halfW * 0.78f, -halfH * 0.26f);
        beakPath.LineTo(halfW + beakLength, -halfH * 0.06f);
        beakPath.LineTo(halfW * 0.78f, halfH * 0.14f);
        beakPath.Close();
        canvas.DrawPath(beakPath, beak);
        // The dark stroke along the beak's middle separates its upper and lower halves.
        canvas.DrawLine(halfW * 0.8f, -halfH * 0.06f, halfW + beakLength * 0.9f, -halfH * 0.06f, beakShadow);

        // The eye is layered white, then pupil, then a small highlight, each offset slightly so
        // the pupil sits forward and the highlight up-left.
        canvas.DrawCircle(halfW * 0.36f, -halfH * 0.42f, halfW * 0.26f, eye);
        canvas.DrawCircle(halfW * 0.4f, -halfH * 0.4f, halfW * 0.16f, pupil);
        canvas.DrawCircle(halfW * 0.3f, -halfH * 0.46f, halfW * 0.06f, sparkle);

        canvas.Restore();
    }

    /// <summary>
    /// Draws three curved tubes hanging down from (cx, topY), sized from the head's half extents.
    /// Each curve is stroked wide and dark first, then narrower and brighter, giving a rounded,
    /// shaded look.
    /// </summary>
    private static void DrawEntrails(SKCanvas canvas, float cx, float topY, float rx, float ry)
    {
        float tubeLen = ry * 0.3f;
        float tubeW = rx * 0.32f;
        using var tubeDark = new SKPaint
        {
            Color = new SKColor(86, 8, 8), IsAntialias = true,
            Style = SKPaintStyle.Stroke, StrokeWidth = tubeW, StrokeCap = SKStrokeCap.Round
        };
        using var tubeMid = new SKPaint
        {
            Color = new SKColor(158, 20, 20), IsAntialias = true,
            Style = SKPaintStyle.Stroke, StrokeWidth = tubeW * 0.6f, StrokeCap = SKStrokeCap.Round
        };
        using var tubeLight = new SKPaint
        {
            Color = new SKColor(208, 78, 68), IsAntialias = true,
            Style = SKPaintStyle.Stroke, StrokeWidth = tubeW * 0.22f, StrokeCap = SKStrokeCap.Round
        };
        using var path = new SKPath();
        path.MoveTo(cx - rx * 0.24f, topY);
        path.CubicTo(cx - rx * 0.58f, topY + tubeLen * 0.45f, cx + rx * 0.38f, topY + tubeLen * 0.72f, cx - rx * 0.08f, topY + tubeLen);
        // The order matters: each narrower stroke must land on top of the wider one, or the
        // highlight would be hidden.
        canvas.DrawPath(path, tubeDark);
        canvas.DrawPath(path, tubeMid);
        canvas.DrawPath(path, tubeLight);

        using var path2 = new SKPath();
        path2.MoveTo(cx + rx * 0.2f, topY);
        path2.CubicTo(cx + rx * 0.55f, topY + tubeLen * 0.38f, cx + rx * 0.62f, topY + tubeLen * 0.7f, cx + rx * 0.44f, topY + tubeLen * 0.9f);
        canvas.DrawPath(path2, tubeDark);
        canvas.DrawPath(path2, tubeMid);
        canvas.DrawPath(path2, tubeLight);

        using var path3 = new SKPath();
        path3.MoveTo(cx - rx * 0.16f, topY + tubeLen * 0.22f);
        path3.CubicTo(cx - rx * 0.68f, topY + tubeLen * 0.55f, cx + rx * 0.68f, topY + tubeLen * 0.55f, cx + rx * 0.16f, topY + tubeLen * 0.22f);
        // The third loop gets only the dark and mid strokes, so it reads as sitting behind the two
        // highlighted tubes.
        canvas.DrawPath(path3, tubeDark);
        canvas.DrawPath(path3, tubeMid);
    }

    /// <summary>
    /// Draws a puddle of stacked ovals on world ground level at puddleX. The layers shrink and
    /// brighten from dark outer rim to sheen, and sit slightly left of cx, since each oval reaches
    /// further left than right.
    /// </summary>
    private static void DrawBloodPuddle(SKCanvas canvas, float puddleX, Camera camera, float height, float scale)
    {
        float cx = camera.WorldToScreenX(puddleX, scale);
        // World y 0 is treated as ground level for the puddle.
        float groundY = camera.WorldToScreenY(0, height, scale);

        using var dark = new SKPaint { Color = new SKColor(90, 2, 2, 240), IsAntialias = true };
        using var mid = new SKPaint { Color = new SKColor(155, 8, 8, 215), IsAntialias = true };
        using var hot = new SKPaint { Color = new SKColor(210, 18, 18, 185), IsAntialias = true };
        using var sheen = new SKPaint { Color = new SKColor(240, 60, 60, 80), IsAntialias = true };

        // The puddle straddles the ground line, extending 0.2 units above it and 0.14 below, so it
        // reads as lying on the surface.
        canvas.DrawOval(new SKRect(cx - 1.1f * scale, groundY - 0.2f * scale,
                                    cx + 0.95f * scale, groundY + 0.14f * scale), dark);
        canvas.DrawOval(new SKRect(cx - 0.8f * scale, groundY - 0.14f * scale,
                                    cx + 0.7f * scale, groundY + 0.09f * scale), mid);
        canvas.DrawOval(new SKRect(cx - 0.5f * scale, groundY - 0.08f * scale,
                                    cx + 0.44f * scale, groundY + 0.04f * scale), hot);
        canvas.DrawOval(new SKRect(cx - 0.36f * scale, groundY - 0.07f * scale,
                                    cx - 0.08f * scale, groundY - 0.02f * scale), sheen);
    }

    /// <summary>
    /// Draws one particle as a circle whose opacity follows particle.Alpha.
    /// </summary>
    private static void DrawBloodParticle(SKCanvas canvas, BloodParticle particle, Camera camera, float height, float scale)
    {
        float x = camera.WorldToScreenX(particle.X, scale);
        float y = camera.WorldToScreenY(particle.Y, height, scale);

        // Clamping to [0, 1] before scaling keeps the byte cast within 0 to 255. An Alpha of 1.4
        // draws fully opaque instead of wrapping.
        var color = new SKColor(204, 0, 0, (byte)(Math.Clamp(particle.Alpha, 0f, 1f) * 255));
        using var paint = new SKPaint { Color = color, IsAntialias = true };
        // A 1.2 px minimum radius keeps tiny particles visible after scaling.
        canvas.DrawCircle(x, y, Math.Max(1.2f, particle.Radius * scale), paint);
    }

    /// <summary>
    /// Draws a mine body while IsActive and an expanding ring while IsExploding. The two checks are
    /// independent, so both can appear in one frame.
    /// </summary>
    private static void DrawLandmine(SKCanvas canvas, Landmine mine, Camera camera, float height, float scale)
    {
        float x = camera.WorldToScreenX(mine.X, scale);
        // The mine centre is raised 0.1 world units above mine.Y.
        float y = camera.WorldToScreenY(mine.Y + 0.1f, height, scale);
        float r = 0.22f * scale;

        if (mine.IsActive)
        {
            // Double-power mines are drawn red, and all other mines dark grey.
            var bodyColor = mine.IsDoublePower ? new SKColor(160, 30, 30) : new SKColor(62, 62, 66);
            using var body = new SKPaint { Color = bodyColor, IsAntialias = true };
            using var ring = new SKPaint { Color = SKColors.Black, IsAntialias = true };

            canvas.DrawCircle(x, y, r, body);
            // Eight spike bumps at 45° steps, each centred just outside the body at 1.12 × r.
            for (int spike = 0; spike < 8; spike++)
            {
                float angle = spike * MathF.PI / 4f;
                float sx = x + MathF.Cos(angle) * r * 1.12f;
                float sy = y + MathF.Sin(angle) * r * 1.12f;
                canvas.DrawCircle(sx, sy, r * 0.14f, body);
            }
            canvas.DrawCircle(x, y, r * 0.25f, ring);
        }

        if (mine.IsExploding)
        {
            // Progress is elapsed time over duration. At progress 0.5 the outer ring is r + 0.55
            // units wide and at alpha 90, fading to 0 as progress reaches 1.
            float progress = mine.ExplosionTimer / mine.ExplosionDuration;
            float rr = r + progress * 1.1f * scale;
            using var flare = new SKPaint { Color = new SKColor(255, 92, 0, (byte)(180 * (1 - progress))), IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = 6 };
            using var core = new SKPaint { Color = new SKColor(255, 220, 70, (byte)(220 * (1 - progress))), IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = 3 };
            canvas.DrawCircle(x, y, rr, flare);
            canvas.DrawCircle(x, y, rr * 0.62f, core);
        }
    }

    /// <summary>
    /// Shows the distance in the top-right corner and, during the pre-swing phases, a centred TAP!
    /// prompt.
    /// </summary>
    private static void DrawHUD(SKCanvas canvas, float width, float height, GameData data)
    {
        using var textShadow = CreateTextPaint(28, SKColors.Black, SKTextAlign.Right);
        using var textFill = CreateTextPaint(28, SKColors.White, SKTextAlign.Right);
        string distanceText = $"DISTANCE {data.Distance:F1} m";
        // The black copy is drawn 2 px right and down before the white fill, giving a drop shadow.
        canvas.DrawText(distanceText, width - 22 + 2, 44, textShadow);
        canvas.DrawText(distanceText, width - 22, 42, textFill);

        // The tap prompt appears only before the swing, in the WaitingFirstTap and PenguinFalling
        // phases.
        if (data.Phase is GamePhase.WaitingFirstTap or GamePhase.PenguinFalling)
        {
            using var promptFill = CreateTextPaint(34, new SKColor(247, 211, 84), SKTextAlign.Center, true);
            using var promptShadow = CreateTextPaint(34, SKColors.Black, SKTextAlign.Center, true);
            canvas.DrawText("TAP!", width / 2f + 2, 80, promptShadow);
            canvas.DrawText("TAP!", width / 2f, 78, promptFill);
        }
    }

    /// <summary>
    /// Dims the scene and draws the title with a blinking start prompt. The highScore argument is
    /// not drawn here.
    /// </summary>
    private static void DrawMainMenu(SKCanvas canvas, float width, float height, float highScore, float phaseTimer)
    {
        using var shade = new SKPaint { Color = new SKColor(0, 0, 0, 124) };
        canvas.DrawRect(SKRect.Create(width, height), shade);

        using var titleFill = CreateTextPaint(58, new SKColor(247, 211, 84), SKTextAlign.Center, true);
        using var titleShadow = CreateTextPaint(58, SKColors.Black, SKTextAlign.Center, true);
        using var bodyPaint = CreateTextPaint(30, SKColors.White, SKTextAlign.Center, true);

        canvas.DrawText("YETTI-BASEBALL", width / 2 + 3, height * 0.28f + 3, titleShadow);
        canvas.DrawText("YETTI-BASEBALL", width / 2, height * 0.28f, titleFill);

        // Truncating phaseTimer × 2 toggles every half second. Timers of 0.3 and 1.2 give even
        // values and show the prompt, while 0.7 gives 1 and hides it.
        if ((int)(phaseTimer * 2) % 2 == 0)
            canvas.DrawText("[ TAP TO START ]", width / 2, height * 0.62f, bodyPaint);
    }

    /// <summary>
    /// Dims the scene and lists the result word, the distance, the best score when there is one, a
    /// new-best flag, and the same half-second blinking prompt as the main menu.
    /// </summary>
    private static void DrawResultScreen(SKCanvas canvas, float width, float height, GameData data)
    {
        using var shade = new SKPaint { Color = new SKColor(0, 0, 0, 112) };
        canvas.DrawRect(SKRect.Create(width, height), shade);

        // Distances of 0.05 or less count as a miss, the same threshold that hides the Best line
        // below.
        string resultText = data.Distance <= 0.05f ? "MISS!" : "SPLAT!";

        using var resultPaint = CreateTextPaint(54, SKColors.White, SKTextAlign.Center, true);
        using var titlePaint = CreateTextPaint(40, new SKColor(247, 211, 84), SKTextAlign.Center, true);
        using var subPaint = CreateTextPaint(26, new SKColor(200, 220, 255), SKTextAlign.Center);
        using var bestPaint = CreateTextPaint(28, new SKColor(255, 224, 102), SKTextAlign.Center, true);
        using var bodyPaint = CreateTextPaint(28, SKColors.White, SKTextAlign.Center, true);

        canvas.DrawText(resultText, width / 2, height * 0.28f, resultPaint);
        canvas.DrawText($"{data.Distance:F1} METERS", width / 2, height * 0.41f, titlePaint);
        // The best line appears only once a high score above the miss threshold exists.
        if (data.HighScore > 0.05f)
            canvas.DrawText($"Best: {data.HighScore:F1} m", width / 2, height * 0.52f, subPaint);
        if (data.IsNewHighScore)
            canvas.DrawText("NEW BEST!", width / 2, height * 0.59f, bestPaint);
        if ((int)(data.PhaseTimer * 2) % 2 == 0)
            canvas.DrawText("[ TAP TO PLAY AGAIN ]", width / 2, height * 0.7f, bodyPaint);
    }

    /// <summary>
    /// Draws a dark rounded square with a speaker glyph, followed by sound arcs when unmuted or a
    /// red X when muted.
    /// </summary>
    private static void DrawMuteButton(SKCanvas canvas, bool isMuted)
    {
        var rect = GetMuteButtonRect();
        float cx = rect.MidX, cy = rect.MidY;

        using var bg = new SKPaint { Color = new SKColor(0, 0, 0, 150), IsAntialias = true };
        using var icon = new SKPaint { Color = SKColors.White, IsAntialias = true, Style = SKPaintStyle.Fill };
        using var wave = new SKPaint { Color = SKColors.White, IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = 2.5f, StrokeCap = SKStrokeCap.Round };

        canvas.DrawRoundRect(new SKRoundRect(rect, 10), bg);

        float r = 4;
        // With the button centre at (34, 34), cx2 is 30. The speaker body spans x 18 to 30, and
        // the arcs are centred on its right edge.
        float cx2 = cx - r;

        // Speaker body
        using var body = new SKPath();
        body.MoveTo(cx - 16, cy - 5);
        body.LineTo(cx - 16, cy + 5);
        body.LineTo(cx2, cy + 10);
        body.LineTo(cx2, cy - 10);
        body.Close();
        canvas.DrawPath(body, icon);

        // The two arcs sweep from −50° to 50°, so only their right-hand portions appear, at radii
        // 11 and 17 px.
        if (!isMuted)
        {
            // Sound waves
            float arcR1 = 11;
            canvas.DrawArc(SKRect.Create(cx2 - arcR1, cy - arcR1, arcR1 * 2, arcR1 * 2), -50, 100, false, wave);
            float arcR2 = 17;
            canvas.DrawArc(SKRect.Create(cx2 - arcR2, cy - arcR2, arcR2 * 2, arcR2 * 2), -50, 100, false, wave);
        }
        else
        {
            // Red X
            wave.Color = new SKColor(255, 80, 80);
            // The wave paint is recoloured red and reused for the X. This is safe because the
            // paint is local to this call.
            canvas.DrawLine(cx + 1, cy - 10, cx + 13, cy + 10, wave);
            canvas.DrawLine(cx + 13, cy - 10, cx + 1, cy + 10, wave);
        }
    }

    /// <summary>
    /// Returns a new text paint that the caller owns and must dispose, as each caller here does
    /// with using. The regular typeface falls back to SKTypeface.Default when the Arial lookup
    /// returns null, while the bold lookup has no fallback.
    /// </summary>
    private static SKPaint CreateTextPaint(float size, SKColor color, SKTextAlign align, bool bold = false)
    {
        return new SKPaint
        {
            Color = color,
            TextSize = size,
            Typeface = bold ? SKTypeface.FromFamilyName("Arial", SKFontStyle.Bold) : (SKTypeface.FromFamilyName("Arial") ?? SKTypeface.Default),
            IsAntialias = true,
            TextAlign = align
        };
    }
}
