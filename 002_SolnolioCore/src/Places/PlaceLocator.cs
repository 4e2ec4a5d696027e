namespace Solnolio.Core.Places;

/// <summary>
/// Locates an event from its place and its recorded text.
///
/// <para>If the place identifier is known, the corresponding entry is used
/// directly. A place without coordinates is taken from the point of the first
/// ancestor with coordinates in the hierarchy, and is marked approximate. A place
/// with no coordinates anywhere in its ascent yields nothing, and the algorithm
/// falls through.</para>
///
/// <para>Otherwise the recorded text is considered in parts, separated by
/// commas, each folded. A part is used only if the candidates bearing that name
/// that agree best with the following parts resolve to exactly one point. The
/// result is approximate unless it came from the first part and from the
/// entries' own coordinates.</para>
/// </summary>
public sealed class PlaceLocator
{
    private readonly Dictionary<Guid, PlaceEntry> _places;
    private readonly Dictionary<string, List<PlaceEntry>> _byName = new(StringComparer.Ordinal);

    public PlaceLocator(IEnumerable<PlaceEntry> places)
    {
        // ToDictionary throws on a duplicate Id, so each place must appear once.
        _places = places.ToDictionary(p => p.Id);
        foreach (var place in _places.Values)
            foreach (var name in place.OtherNames.Prepend(place.Name).Select(Fold).Where(n => n.Length > 0).Distinct())
            {
                if (!_byName.TryGetValue(name, out var list)) _byName[name] = list = [];
                list.Add(place);
            }
    }

    public EventLocation? Locate(Guid? placeId, string? recorded)
    {
        // An unknown id, or a known place with no located ancestor, falls through to the recorded
        // text.
        if (placeId is { } id && _places.TryGetValue(id, out var place))
        {
            if (place.HasCoordinates)
                return new(PointOf(place), place.Name, LocationSource.Place, false);
            if (Nearest(place) is { } nearest)
                return new(PointOf(nearest), nearest.Name, LocationSource.Jurisdiction, true);
        }

        return recorded is null ? null : ByName(recorded);
    }

    private EventLocation? ByName(string text)
    {
        var parts = text.Split(',').Select(Fold).Where(p => p.Length > 0).ToList();
        for (var i = 0; i < parts.Count; i++)
        {
            if (!_byName.TryGetValue(parts[i], out var candidates)) continue;
            var remaining = parts.Count - i - 1;
            var located = new List<(PlaceEntry Place, int Agreement, PlaceEntry Point)>();
            
            foreach (var candidate in candidates)
            {
                // Agreement counts only ancestors whose names match the remaining parts in their
                // written order, skipping unmatched ancestors; for "combe martin, devon, england"
                // a candidate under Devon under England scores 2.
                var agreement = Agreement(candidate, parts, i + 1);
                var point = candidate.HasCoordinates ? candidate : Nearest(candidate);
                if (point is null)
                    continue;
                // A candidate with later parts but no matching ancestor is kept only when it has
                // no parent, so an unrelated namesake deep in another hierarchy cannot win on the
                // name alone.
                if (remaining == 0 || agreement > 0 || !candidate.ParentId.HasValue)
                    located.Add((candidate, agreement, point));
            }

            if (located.Count == 0) continue;
            
            var best = located.Max(c => c.Agreement);
            var chosen = located.Where(c => c.Agreement == best).ToList();
            var points = chosen.Select(c => PointOf(c.Point)).Distinct().ToList();
            
            // Several best candidates are accepted when they share one point; differing points
            // leave the part ambiguous and the next, broader part is tried.
            if (points.Count != 1) continue;

            var winner = chosen[0].Point;
            // The result is exact only from the first part, and only when every chosen candidate
            // supplied its own coordinates rather than an ancestor's.
            var exact = i == 0 && chosen.All(c => c.Point == c.Place);
            return new(points[0], winner.Name, LocationSource.Name, !exact);
        }
        return null;
    }

    private int Agreement(PlaceEntry place, List<string> parts, int from)
    {
        var agreement = 0;
        var part = from;
        var depth = 0;
        // ScanLimit bounds the ascent, so a ParentId cycle ends after 20 steps instead of looping.
        for (var superior = Parent(place); superior is not null && part < parts.Count && depth < ScanLimit; superior = Parent(superior), depth++)
            if (Names(superior).Contains(parts[part]))
            { 
                agreement++; 
                part++; 
            }
        return agreement;
    }
    private IEnumerable<string> Names(PlaceEntry place) => place.OtherNames.Prepend(place.Name).Select(Fold);

    private PlaceEntry? Parent(PlaceEntry place) => place.ParentId is { } id && _places.TryGetValue(id, out var p) ? p : null;

    private PlaceEntry? Nearest(PlaceEntry place)
    {
        var depth = 0;
        for (var superior = Parent(place); superior is not null && depth < ScanLimit; superior = Parent(superior), depth++)
            if (superior.HasCoordinates) return superior;
        return null;
    }

    private const int ScanLimit = 20;

    /// <summary>
    /// Callers only pass places with coordinates, so the zero default is never reached.
    /// </summary>
    private static Maps.GeoPoint PointOf(PlaceEntry place) =>
        new(place.Latitude.GetValueOrDefault(), place.Longitude.GetValueOrDefault());

    public static string Fold(string name) => PlaceNames.Fold(name);
}
