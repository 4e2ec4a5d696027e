namespace Solnolio.Core.Maps;

/// <summary>The paint jobs the vector tiles in view reduce to: one list of parts per paint.</summary>
public sealed class VectorTilePaints
{
    private readonly Dictionary<MapPaint, List<int[]>> _parts = [];

    internal VectorTilePaints(int extent) => Extent = extent;

    /// <summary>The side of a tile's tile-local coordinates.</summary>
    public int Extent { get; }

    /// <summary>
    /// Returned in sorted paint order so drawing order is the same from frame to frame.
    /// </summary>
    public IEnumerable<MapPaint> Paints => _parts.Keys.Order();

    public IReadOnlyList<int[]> Parts(MapPaint paint) => _parts.TryGetValue(paint, out var parts) ? parts : [];

    /// <summary>Place names, in any order; they arrive as geometry and have to be drawn as text.</summary>
    public List<MapLabel> Labels { get; } = [];

    public int PointCount { get; private set; }

    internal void Add(MapPaint paint, IReadOnlyList<int[]> parts, int tolerance)
    {
        if (!_parts.TryGetValue(paint, out var target)) _parts[paint] = target = [];
        var ring = !VectorMapStyle.IsLine(paint);
        foreach (var part in parts)
        {
            var simplified = tolerance > 0 ? Simplified(part, tolerance, ring) : part;
            // A ring with fewer than three points has no area, a line with fewer than two no length.
            if (simplified.Length < (ring ? 6 : 4))
                continue;
            target.Add(simplified);
            PointCount += simplified.Length / 2;
        }
    }

    /// <summary>
    /// Drops points closer than <paramref name="tolerance"/> (tile units) to the last point kept. A ring smaller
    /// than the tolerance in both directions goes altogether.
    /// </summary>
    internal static int[] Simplified(int[] part, int tolerance, bool ring)
    {
        // Two points or fewer are returned unchanged, and a ring is never removed for size here.
        if (part.Length <= 4)
            return part;

        // Distances are compared squared in long to avoid a square root and overflow of int.
        var squared = (long)tolerance * tolerance;
        var kept = new List<int>(part.Length) { part[0], part[1] };
        var minX = part[0];
        var maxX = part[0];
        var minY = part[1];
        var maxY = part[1];
        for (var i = 2; i < part.Length; i += 2)
        {
            var x = part[i];
            var y = part[i + 1];
            minX = Math.Min(minX, x);
            maxX = Math.Max(maxX, x);
            minY = Math.Min(minY, y);
            maxY = Math.Max(maxY, y);
            long dx = x - kept[^2], dy = y - kept[^1];
            // The last point is always kept so a line keeps its end and a ring stays closed.
            if (dx * dx + dy * dy < squared && i != part.Length - 2)
                continue;
            kept.Add(x);
            kept.Add(y);
        }
        if (ring && maxX - minX < tolerance && maxY - minY < tolerance)
            return [];
        // The input array itself is returned when nothing was dropped, which saves a copy.
        return kept.Count == part.Length ? part : kept.ToArray();
    }
}
