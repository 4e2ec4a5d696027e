namespace Solnolio.Graph.Layout;

/// <summary>A pedigree fan (fan chart): the focused card at the centre, ancestors radiating
/// upward in rings. Angles run over <see cref="Span"/> degrees centred on straight up;
/// radii are abstract units the renderer scales by the cell pitch.</summary>
public sealed record FanLayout(Guid FocusId, double Span, IReadOnlyList<FanSegment> Segments, bool Truncated)
{
    /// <summary>
    /// An empty layout has no cells, so SegmentAt always returns null and Bounds returns all zeros.
    /// The default span is 240 degrees.
    /// </summary>
    public static FanLayout Empty(Guid focusId, double span = 240.0)
        => new(focusId, span, Array.Empty<FanSegment>(), false);

    /// <summary>Cartesian point for a fan angle/radius (x right, y down, 0° = straight up).</summary>
    public static (double X, double Y) Point(double angle, double radius)
    {
        // Sine goes to x and negative cosine to y, so 0° points up and 90° points right. For
        // example, Point(90, 2) gives (2, 0).
        var a = angle * Math.PI / 180.0;
        return (radius * Math.Sin(a), -radius * Math.Cos(a));
    }

    public static double Normalize(double angle)
    {
        // The C# % operator keeps the sign of the dividend, so -540 % 360 is -180, which the next
        // lines move to 180. The result always lies in (-180, 180].
        var a = angle % 360.0;
        if (a > 180.0) a -= 360.0;
        if (a <= -180.0) a += 360.0;
        return a;
    }

    /// <summary>The cell containing the given fan-local point (renderer coordinates, x right,
    /// y down), or null outside the fan.</summary>
    public FanSegment? SegmentAt(double x, double y)
    {
        var radius = Math.Sqrt((x * x) + (y * y));
        // Atan2(x, -y) is the inverse of Point: it measures clockwise from straight up in the
        // range (-180, 180]. The point (1, -1) gives 45°.
        var angle = Math.Atan2(x, -y) * 180.0 / Math.PI;
        // Cells are tested in list order, so if cells overlap, the first one wins.
        foreach (var s in Segments)
        {
            if (s.Contains(angle, radius)) return s;
        }
        return null;
    }

    /// <summary>Angle at which quarter <paramref name="quarter"/> of the span starts, counted
    /// clockwise from the span's left edge.</summary>
    public double QuarterStart(int quarter) => -Span / 2.0 + (quarter * (Span / 4.0));

    /// <summary>The axis-aligned bounds of the rendered fan in fan-local coordinates (x right,
    /// y down): min-x, min-y, max-x, max-y.</summary>
    public (double MinX, double MinY, double MaxX, double MaxY) Bounds()
    {
        if (Segments.Count == 0) return (0.0, 0.0, 0.0, 0.0);
        // The extremes start at zero, so the fan's centre is always inside the bounds, even when
        // every cell lies to one side.
        var minx = 0.0;
        var miny = 0.0;
        var maxx = 0.0;
        var maxy = 0.0;
        foreach (var s in Segments)
        {
            var b = BoundsOf(s);
            minx = Math.Min(minx, b.MinX);
            miny = Math.Min(miny, b.MinY);
            maxx = Math.Max(maxx, b.MaxX);
            maxy = Math.Max(maxy, b.MaxY);
        }
        return (minx, miny, maxx, maxy);
    }

    /// <summary>The exact cell outline's bounds, so the layout can centre the fan on the visible
    /// panel area.</summary>
    public static (double MinX, double MinY, double MaxX, double MaxY) BoundsOf(FanSegment segment)
    {
        // The focus cell is treated as a full disc of its outer radius.
        if (segment.IsFocus)
        {
            var r = segment.OuterRadius;
            return (-r, -r, r, r);
        }
        // A cell is bounded by two radial edges and two arcs (inner/outer); an arc's extremes are
        // its endpoints or where it crosses a compass direction.
        var points = new List<(double X, double Y)>
        {
            Point(segment.StartAngle, segment.InnerRadius),
            Point(segment.StartAngle, segment.OuterRadius),
            Point(segment.EndAngle, segment.InnerRadius),
            Point(segment.EndAngle, segment.OuterRadius),
        };
        // This walks every multiple of 90° from StartAngle to EndAngle. Only the outer arc is
        // sampled because, on the same angle, it lies farther out than the inner arc.
        for (double a = Math.Ceiling(segment.StartAngle / 90.0) * 90.0; a <= segment.EndAngle; a += 90.0)
        {
            points.Add(Point(a, segment.OuterRadius));
        }
        return (points.Min(p => p.X), points.Min(p => p.Y), points.Max(p => p.X), points.Max(p => p.Y));
    }
}
