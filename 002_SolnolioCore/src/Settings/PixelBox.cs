using System;
using System.Collections.Generic;

namespace Solnolio.Core.Settings;

/// <summary>An axis-aligned box of whole device pixels.</summary>
public readonly record struct PixelBox(int X, int Y, int Width, int Height)
{
    public int Right => X + Width;
    public int Bottom => Y + Height;
    /// <summary>
    /// Negative sizes count as zero; long avoids overflow, eg 50000 by 50000 is 2.5e9.
    /// </summary>
    public long Area => (long)Math.Max(0, Width) * Math.Max(0, Height);

    /// <summary>The overlap with another box, empty when they only touch.</summary>
    public PixelBox Intersect(PixelBox other)
    {
        var x = Math.Max(X, other.X);
        var y = Math.Max(Y, other.Y);
        var right = Math.Min(Right, other.Right);
        var bottom = Math.Min(Bottom, other.Bottom);
        // Boxes meeting only at an edge, eg one ending at x=100 and one starting there, give
        // default, whose Area is 0.
        return right <= x || bottom <= y ? default : new PixelBox(x, y, right - x, bottom - y);
    }
}

/// <summary>One display: its working area, its scaling and whether it is the primary one.</summary>
public readonly record struct ScreenInfo(PixelBox WorkingArea, double Scaling, bool IsPrimary);

/// <summary>Where a window should go: a spot in device pixels and a size in
/// logical units. Positions are what the monitor APIs work in at any scale;
/// sizes are what the user's widgets were designed against.</summary>
public readonly record struct Placement(int? X, int? Y, double Width, double Height, bool Maximized);

/// <summary>
/// Chooses where a window opens, on a monitor that may since have been unplugged
/// or changed scale. The remembered spot is kept only while enough of its close
/// region is on a screen still connected — one that is mostly off-screen gets
/// centred on the primary screen, so the window can always be reached. Positions
/// are checked in device pixels because that is what the monitors are measured in;
/// the size is remembered and applied in logical units, where the widgets live.
/// </summary>
public static class WindowPlacement
{
    public static Placement Compute(WindowSettings? saved, IReadOnlyList<ScreenInfo> screens,
        double minWidth = 0, double minHeight = 0)
    {
        // With no screens known the position is left to the platform and only a 1440 by 900 size,
        // raised to the minimums, is given.
        if (screens.Count == 0)
            return new Placement(null, null, Math.Max(1440, minWidth), Math.Max(900, minHeight), saved?.Maximized == true);

        // A zero or negative saved size is treated as no saved window and falls through to
        // centring.
        if (saved is { Width: > 0, Height: > 0 } && FindScreen(saved, screens) is { } screen)
            return FitOnScreen(saved, screen, minWidth, minHeight);

        // Falls back to the first screen when none reports itself as primary.
        var primary = screens.FirstOrDefault(s => s.IsPrimary, screens[0]);
        return Centred(primary, saved?.Maximized == true, minWidth, minHeight);
    }

    /// <summary>Captures a window for <see cref="Compute"/>, in the form it
    /// compares against — physical pixels and logical units together.</summary>
    public static WindowSettings Capture(
        int x, int y, double width, double height, double scaling, bool maximized)
        => new()
        {
            X = x,
            Y = y,
            Width = width,
            Height = height,
            Scaling = scaling,
            Maximized = maximized,
        };

    /// <summary>The screen the window belongs on: the one its close region — the
    /// part in view at reopen — overlaps most.</summary>
    private static ScreenInfo? FindScreen(WindowSettings saved, IReadOnlyList<ScreenInfo> screens)
    {
        // A missing or non-positive saved scaling is taken as 1, so logical and pixel sizes match.
        var factor = saved.Scaling > 0 ? saved.Scaling : 1.0;
        var region = new PixelBox(saved.X, saved.Y,
            (int)Math.Round(saved.Width * factor),
            (int)Math.Round(saved.Height * factor));
        ScreenInfo? best = null;
        long bestOverlap = 0;
        foreach (var screen in screens)
        {
            var overlap = region.Intersect(screen.WorkingArea).Area;
            // Only a strictly larger overlap replaces the best, so on a tie the earlier screen
            // wins.
            if (overlap <= bestOverlap) continue;
            best = screen;
            bestOverlap = overlap;
        }
        // Require at least a fifth of the close region to be in view, not a sliver
        // at a corner — a window you could not get at is as good as lost.
        return bestOverlap >= region.Area * 0.2 ? best : null;
    }

    /// <summary>Keeps the remembered size and shrinks it to fit the screen's working
    /// area if it is larger now — notably after a scale change, when the same pixel
    /// area covers fewer logical units. The position is then clamped on.</summary>
    private static Placement FitOnScreen(WindowSettings saved, ScreenInfo screen, double minWidth, double minHeight)
    {
        var area = screen.WorkingArea;
        var currentScale = screen.Scaling;
        // Minimums win over the saved size, then the screen caps both; eg 1600 logical on a 2560
        // px area at 2.0 becomes 1280.
        var width = Math.Min(Math.Max(saved.Width, minWidth), area.Width / currentScale);
        var height = Math.Min(Math.Max(saved.Height, minHeight), area.Height / currentScale);
        var pixelWidth = (int)Math.Round(width * currentScale);
        var pixelHeight = (int)Math.Round(height * currentScale);
        // Clamping to the right edge minus the width keeps the whole window on the area; it fits,
        // as the width was capped above.
        var x = Math.Clamp(saved.X, area.X, area.Right - pixelWidth);
        var y = Math.Clamp(saved.Y, area.Y, area.Bottom - pixelHeight);
        return new Placement(x, y, width, height, saved.Maximized);
    }

    /// <summary>A comfortable fraction of the screen, at its centre.</summary>
    private static Placement Centred(ScreenInfo screen, bool maximized, double minWidth, double minHeight)
    {
        var area = screen.WorkingArea;
        var areaWidth = area.Width / screen.Scaling;
        var areaHeight = area.Height / screen.Scaling;
        // Aims for 90% of the area but no more than 1440, then lets the minimum raise it, never
        // past the area.
        var width = Math.Min(areaWidth, Math.Max(minWidth, Math.Min(1440, areaWidth * 0.9)));
        var height = Math.Min(areaHeight, Math.Max(minHeight, Math.Min(900, areaHeight * 0.9)));
        // Eg a 1920 px area at scale 1.0 with width 1440 gives x = area.X + 240.
        var x = area.X + (area.Width - (int)Math.Round(width * screen.Scaling)) / 2;
        var y = area.Y + (area.Height - (int)Math.Round(height * screen.Scaling)) / 2;
        return new Placement(x, y, width, height, maximized);
    }
}
