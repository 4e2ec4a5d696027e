using Solnolio.Core.Records;
using Solnolio.Core.Localization.Texts;
using Solnolio.Core.Dates;

namespace Solnolio.Core.History;

/// <summary>The historical tour: the events, built in or the project's own, that happened while a
/// person lived, in the world or in the country where the person was at the time.</summary>
public static class HistoricalEvents
{
    public static IReadOnlyList<HistoricalEvent> All => HistoricalEventList.Events;

    /// The lifetime the tour windows the life by: from the birth year to the death when it is
    /// recorded, the sitting's date when the person is living, the latest dated cue otherwise.
    /// Null while the birth carries no year at all, which leaves nothing to window by.
    public static LifeWindow? Life(ResearchFacts facts, DateColumns today)
    {
        var (cues, birth, death, living) = ResearchGaps.Assess(facts, today);

        int from;
        // The earliest reading of the birth year opens the window, so a birth between 1850 and
        // 1855 starts it at 1850.
        if (birth is { } b && (b.Event.Date.Min ?? b.Event.DateSort) is { } y) from = y;
        else return null;

        int? to;
        if (death is { } d) to = d.Event.Date.Max ?? d.Event.DateSort;
        else if (living == true) to = today.Sort;
        else to = cues.Where(e => e.Occurred)
            .Select(e => e.Date.Max ?? e.DateSort).Max();
        // Clamped so the window never ends before it starts: a death recorded at 1840 against a
        // birth of 1850 still gives the window 1850 to 1850.
        return new LifeWindow(from, Math.Max(to ?? from, from));
    }

    /// The historical events that held while the person lived, in date order: national events
    /// when national is set, worldwide ones when global is, each with the person's age at its
    /// start and, for a period, at its end. National and regional events are kept only while the
    /// person's country at the time is one they cover; an own event on a place record only while
    /// the person's place-tagged record at the time names that place. An own project's historical
    /// events join the built-in ones.
    public static IReadOnlyList<LivedHistoricalEvent> During(
        ResearchFacts facts, DateColumns today, bool national, bool global,
        IReadOnlyList<HistoricalEvent>? own = null)
    {
        int from, to;
        // Both flags off, or a window missing either end, yields an empty list rather than null.
        if (!(national || global) || Life(facts, today) is not { From: { } f, To: { } t })
            return Array.Empty<LivedHistoricalEvent>();
        from = f;
        to = t;

        // Assessed again for the birth, death and living state that Lived needs, since Life
        // returns only the two years.
        var (_, birth, death, living) = ResearchGaps.Assess(facts, today);
        var placeCues = facts.Events
            .Where(e => e.Occurred && e.Country is not null && e.DateSort is > 0)
            .OrderBy(e => e.DateSort).ToList();
        var tagged = facts.Events
            .Where(e => e.Occurred && e.Places is { Count: > 0 } && e.DateSort is > 0)
            .OrderBy(e => e.DateSort).ToList();
        var events = new List<LivedHistoricalEvent>();
        // Own events join the built-in ones in date order.
        IReadOnlyList<HistoricalEvent> pool = own is null
            ? All
            : [.. All.Concat(own).OrderBy(e => e.Sort)];
        foreach (var e in pool)
        {
            // A worldwide event needs global, and every other scope needs national; an event
            // overlapping the window at either end is kept.
            if ((e.Scope == HistoricalScope.Global ? !global : !national) ||
                e.Latest < from || e.Earliest > to) continue;

            string? place = null;
            if (e.PlaceId is { } placeId)
            {
                // An own event on a place record: kept while the person's latest place-tagged
                // record up to the event, or else the earliest one, names that place.
                var at = Math.Max(e.Sort, from);
                // Falls back to the earliest tagged record when none is dated before the event, so
                // a place known only later still counts.
                var cue = tagged.LastOrDefault(p => p.DateSort <= at) ?? tagged.FirstOrDefault();
                if (cue?.Places is not { } pp || !pp.Contains(placeId)) continue;
            }
            else if (e.Region is { } region)
            {
                // A continent or a named area: kept while the person's country at the time is
                // one it covers.
                place = ResearchGaps.CountryAt(placeCues, Math.Max(e.Sort, from));
                if (!HistoricalRegions.Contains(region, place)) continue;
            }
            else if (e.Scope != HistoricalScope.Global)
            {
                // A national event: kept while the person's country at the time is one of its
                // countries.
                place = ResearchGaps.CountryAt(placeCues, Math.Max(e.Sort, from));
                // An unknown country drops a national event, while a region event still passes for
                // "world" through HistoricalRegions.Contains.
                if (place is null || !e.Countries.Contains(place, StringComparer.Ordinal)) continue;
            }
            // Life returned a window, which it only does when the birth was found, so birth has a
            // value here.
            events.Add(Lived(e, place, birth!.Value, death, living));
        }
        return events;
    }

    private static LivedHistoricalEvent Lived(
        HistoricalEvent e, string? country, (ResearchFactEvent Event, bool Split) birth,
        (ResearchFactEvent Event, bool Split)? death, bool? living)
    {
        var birthDate = birth.Event.Date;
        // Born after the event's period began: the person was in it from birth, at age zero.
        var reached = e.IsPeriod &&
                      (birthDate.Min ?? birthDate.Sort) is { } bn && bn > e.Earliest;
        var start = reached
            ? new Age(0, true)
            : AgeCalculator.Between(birthDate, e.StartDate, birth.Split);
        if (!e.IsPeriod) return new LivedHistoricalEvent(e, country, start, null, false, false);

        // The death ends the period early when its latest reading falls before the period's latest
        // year.
        var endedFirst = e.IsPeriod && death is { } d &&
                         (d.Event.Date.Max ?? d.Event.DateSort) is { } dn && dn < e.Latest;
        // No death on record and not living: the age at the period's end is unknown.
        var end = !endedFirst && death is null && living != true ? null
            : AgeCalculator.Between(birthDate, endedFirst ? death!.Value.Event.Date : e.EndDate, birth.Split);
        return new LivedHistoricalEvent(e, country, start, end, reached, endedFirst);
    }
}
