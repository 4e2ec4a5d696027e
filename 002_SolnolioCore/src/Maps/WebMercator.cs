/*
 * Points and rectangles in a unit square of world space, plus a web-Mercator projection from
 * latitude and longitude onto that square. X runs from 0 at the west edge to 1 at the east, and Y
 * from 0 at the top to 1 at the bottom.
 */
namespace Solnolio.Core.Maps;

/// <summary>A latitude/longitude in degrees.</summary>
public readonly record struct GeoPoint(double Latitude, double Longitude);

/// <summary>
/// The map's own coordinates: the unit square of web-Mercator world space.
/// X increases east, Y increases south.
/// </summary>
public readonly record struct WorldPoint(double X, double Y)
{
    public static WorldPoint operator +(WorldPoint a, WorldPoint b) => new(a.X + b.X, a.Y + b.Y);
    public static WorldPoint operator -(WorldPoint a, WorldPoint b) => new(a.X - b.X, a.Y - b.Y);
}

public readonly record struct WorldRect(double Left, double Top, double Right, double Bottom)
{
    public double Width => Right - Left;
    public double Height => Bottom - Top;

    /// <summary>
    /// The comparisons are inclusive, so rectangles that only share an edge or corner count as
    /// intersecting.
    /// </summary>
    public bool Intersects(WorldRect other) =>
        Left <= other.Right && other.Left <= Right && Top <= other.Bottom && other.Top <= Bottom;

    /// <summary>The bounds of a set of world points.</summary>
    public static WorldRect? Around(IEnumerable<WorldPoint> points)
    {
        // The sentinels start at the opposite extremes, so the first point sets all four edges.
        var left = double.MaxValue; var top = double.MaxValue;
        var right = double.MinValue; var bottom = double.MinValue;
        var any = false;
        foreach (var p in points)
        {
            any = true;
            left = Math.Min(left, p.X); top = Math.Min(top, p.Y);
            right = Math.Max(right, p.X); bottom = Math.Max(bottom, p.Y);
        }
        // The flag, not the sentinels, is what marks empty input, which yields null.
        return any ? new WorldRect(left, top, right, bottom) : null;
    }
}

public static class WebMercator
{
    public static WorldPoint ToWorld(GeoPoint point)
    {
        // Clamping keeps Tan and Cos finite near the poles and keeps y within 0 to 1.
        var lat = Math.Clamp(point.Latitude, -85.05112877980659, 85.05112877980659) * Math.PI / 180.0;
        // Longitude -180 maps to 0, 0 maps to 0.5, and 180 maps to 1.
        var x = (point.Longitude + 180.0) / 360.0;
        // At latitude 0, Tan is 0 and 1/Cos is 1, so the log is 0 and y comes out as 0.5.
        var y = (1.0 - Math.Log(Math.Tan(lat) + 1.0 / Math.Cos(lat)) / Math.PI) / 2.0;
        return new WorldPoint(x, y);
    }
}
