/*
 * Paints a horizontal bar whose fill is proportional to a 0-1 value. It draws a rounded track
 * first when a track brush is set, then the fill over it. The fill is a figure whose left end is
 * square and whose right corners are arcs.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using System;

namespace Solnolio.UI.Controls;

/// <summary>
/// A strip filled to a 0-1 share.
/// </summary>
/// <remarks>
/// Drawn in <see cref="Render"/>: a rounded track, and over it a fill whose right end is
/// rounded.
/// </remarks>
public sealed class ShareBar : Control
{
    public static readonly StyledProperty<double> ValueProperty =
        AvaloniaProperty.Register<ShareBar, double>(nameof(Value));

    public static readonly StyledProperty<IBrush?> FillProperty =
        AvaloniaProperty.Register<ShareBar, IBrush?>(nameof(Fill));

    public static readonly StyledProperty<IBrush?> TrackProperty =
        AvaloniaProperty.Register<ShareBar, IBrush?>(nameof(Track));

    static ShareBar()
    {
        AffectsRender<ShareBar>(ValueProperty, FillProperty, TrackProperty);
    }

    public double Value => GetValue(ValueProperty);

    public IBrush? Fill => GetValue(FillProperty);

    public IBrush? Track => GetValue(TrackProperty);

    public override void Render(DrawingContext context)
    {
        var bounds = new Rect(Bounds.Size);
        // A radius of 4 at most, or half the height for thinner bars.
        double radius = Math.Min(4, bounds.Height / 2);

        if (Track is { } track)
        {
            context.DrawRectangle(track, null, bounds, radius, radius);
        }

        double value = Math.Clamp(Value, 0, 1);
        // With a zero value, no fill brush or no width, only the track is drawn.
        if (value <= 0 || Fill is not { } fill || bounds.Width <= 0)
        {
            return;
        }

        // At least as wide as the bar is high, so the rounded end fits.
        double width = Math.Min(bounds.Width, Math.Max(bounds.Height, bounds.Width * value));
        // For a bar 200 wide and 8 high at 0.02, the share is 4 wide, so the fill grows to 8 and
        // stays no wider than 200.
        context.DrawGeometry(fill, null, RoundedEnd(new Rect(0, 0, width, bounds.Height), radius));
    }

    private static StreamGeometry RoundedEnd(Rect bar, double radius)
    {
        var geometry = new StreamGeometry();
        using var c = geometry.Open();
        // Shrinks again so the arcs fit inside a fill narrower than the radius.
        double r = Math.Min(radius, Math.Min(bar.Width, bar.Height / 2));
        // Starting at the top-left corner and closing back to it keeps the left end square.
        c.BeginFigure(bar.TopLeft, true);
        c.LineTo(new Point(bar.Right - r, bar.Top));
        c.ArcTo(new Point(bar.Right, bar.Top + r), new Size(r, r), 0, false, SweepDirection.Clockwise);
        c.LineTo(new Point(bar.Right, bar.Bottom - r));
        c.ArcTo(new Point(bar.Right - r, bar.Bottom), new Size(r, r), 0, false, SweepDirection.Clockwise);
        c.LineTo(bar.BottomLeft);
        c.EndFigure(true);
        return geometry;
    }
}
