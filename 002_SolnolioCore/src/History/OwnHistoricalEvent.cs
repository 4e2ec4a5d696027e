namespace Solnolio.Core.History;

/// <summary>One of an own project's historical events, kept in the project file: a title, a
/// description, and the date as the form wrote it. The place, when it has one, is the place record
/// itself, identified by id, so it survives being renamed.</summary>
public sealed record OwnHistoricalEvent(
    Guid Id,
    string Title,
    string? Description,
    string? DateValue,
    string DatePhrase,
    /// Chosen on a place's page, so the event is known with that place rather than on its own.
    Guid? PlaceId,
    /// The project's text for the place.
    string? PlaceRecorded,
    /// The place's own name, for showing in the list.
    string? PlaceName,
    /// A world-data region, when the event follows a continent or an area rather than a place.
    string? Region)
{
    /// This event as the history machinery reads it: worldwide when its region is "world", else
    /// national, with the place's name or the region's name as the "Where". Null when the date is
    /// missing or cannot be read.
    public HistoricalEvent? AsEvent()
    {
        // Rejected when the whole value gives no sort date, before any part is split out.
        if (string.IsNullOrWhiteSpace(DateValue) ||
            Dates.DateColumns.FromGedcom(DateValue).Sort is null) return null;

        var (from, to) = Split(DateValue.Trim());
        var scope = Region == "world" ? HistoricalScope.Global : HistoricalScope.National;
        // The "own:" prefix and the N format keep these ids apart from built-in ones and free of
        // hyphens.
        var ev = new HistoricalEvent("own:" + Id.ToString("N"), scope, [],
            () => Title, () => Description ?? "", from, to) { OwnId = Id, PlaceId = PlaceId };

        // On a place record: no region, and the place's own name as the "Where".
        if (PlaceId is not null)
        {
            // A place overrides any region, so filtering goes by PlaceId rather than by a country.
            ev.Region = null;
            ev.Where = PlaceName ?? PlaceRecorded;
            return ev;
        }

        // Else a named region, the world when none is recorded.
        var r = Region;
        // Without a region the event counts as worldwide in filtering, yet its scope stays Region,
        // so it still needs the national flag.
        ev.Region = r ?? "world";
        ev.Where = r is not null && r != "world" ? HistoricalRegions.Name(r) : null;
        return ev;
    }

    private static (string? From, string? To) Split(string value)
    {
        if (value.StartsWith("FROM ", StringComparison.OrdinalIgnoreCase))
        {
            // Index 5 skips "FROM " and the +4 skips " TO "; "FROM 1850 TO 1860" splits into 1850
            // and 1860.
            var rest = value[5..];
            var to = rest.IndexOf(" TO ", StringComparison.OrdinalIgnoreCase);
            return to < 0
                ? (rest.Trim(), null)
                : (rest[..to].Trim(), rest[(to + 4)..].Trim());
        }

        var e = value.IndexOf(" AND ", StringComparison.OrdinalIgnoreCase);
        // A "BET" without " AND " is returned whole as a single date.
        return value.StartsWith("BET ", StringComparison.OrdinalIgnoreCase) && e > 0
            ? (value[4..e].Trim(), value[(e + 5)..].Trim())
            : (value, null);
    }
}
