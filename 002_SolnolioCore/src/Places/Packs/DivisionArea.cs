using Solnolio.Core.Maps;

namespace Solnolio.Core.Places.Packs;

/// <summary>
/// A division's footprint: the point to place its label at and its polygons, each a list
/// of closed rings of vertices. Membership is the bounding box first and the ring test on
/// what the box lets through.
/// </summary>
public sealed class DivisionArea
{
    private readonly // the bounding box: south, west, north, east
        (double South, double West, double North, double East) _bounds;

    public DivisionArea(
        Maps.GeoPoint label,
        IReadOnlyList<IReadOnlyList<IReadOnlyList<Maps.GeoPoint>>> polygons)
    {
        Label = label;
        Polygons = polygons;
        var points = polygons.SelectMany(p => p).SelectMany(r => r).ToList();
        // With no vertices the box shrinks to one point at zero latitude and longitude.
        _bounds = points.Count == 0
            ? (0, 0, 0, 0)
            : (points.Min(p => p.Latitude), points.Min(p => p.Longitude),
                points.Max(p => p.Latitude), points.Max(p => p.Longitude));
    }

    /// <summary>Where to place the division's name on a map.</summary>
    public Maps.GeoPoint Label { get; }

    public IReadOnlyList<IReadOnlyList<IReadOnlyList<Maps.GeoPoint>>> Polygons { get; }

    public bool Contains(Maps.GeoPoint point)
    {
        if (point.Latitude < _bounds.South || point.Latitude > _bounds.North
            || point.Longitude < _bounds.West || point.Longitude > _bounds.East)
            return false;
        var inside = false;
        // Every ring of every polygon flips the same flag, so a hole inside an outline turns a
        // point back to outside.
        foreach (var ring in Polygons.SelectMany(p => p))
        {
            // Rings are taken as closed, with the last vertex repeating the first, so only
            // ring.Count - 1 edges are walked; a ring left open loses its closing edge.
            for (var i = 0; i < ring.Count - 1; i++)
            {
                var a = ring[i];
                var b = ring[i + 1];
                // The strict comparison on both ends keeps a horizontal edge from entering the
                // division, so its zero latitude difference never reaches the divisor.
                if ((a.Latitude > point.Latitude) != (b.Latitude > point.Latitude)
                    && point.Longitude < (b.Longitude - a.Longitude)
                    * (point.Latitude - a.Latitude) / (b.Latitude - a.Latitude) + a.Longitude)
                    inside = !inside;
            }
        }
        return inside;
    }
}
