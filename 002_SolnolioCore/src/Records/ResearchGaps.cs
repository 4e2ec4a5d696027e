/*
 * Lists what is still to be found out about one person from a ResearchFacts snapshot, as
 * ResearchGap records keyed by plain names or by ResearchGapKinds keys. Find and Census both start
 * from Assess, which keeps the person's own occurred events and picks birth, death and living
 * status. Find then adds vital gaps, census sources to search and uncited events, in that order.
 * CensusOf builds one cell per census column, first by matching recorded events and otherwise by
 * deciding whether the person was surely alive and in the column's country then. Fields separately
 * reports incomplete dates, places, values and name parts.
 */
using Solnolio.Core.Dates;

namespace Solnolio.Core.Records;

/// The research checklist: what could still be found out about a person.
///
/// Pure function over one person's facts, so every caller gets the same
/// answer.
public static partial class ResearchGaps
{
    /// The vital facts: birth date and place, parents, death date and place
    /// unless the person is known to be living, and a partner. Then the
    /// sources still to search and every event without a citation.
    public static IReadOnlyList<ResearchGap> Find(
        ResearchFacts facts,
        DateColumns today,
        IReadOnlyList<SourceCoverageEntry>? coverage = null)
    {
        var gaps = new List<ResearchGap>();
        // Birth, death and living rest on the person's own occurred events, but the citation and
        // census checks below read facts.Events, which also holds couple events and events marked
        // as not having happened.
        var (own, birth, death, living) = Assess(facts, today);

        if (birth is null)
        {
            Lack("birth_date");
        }

        // Any birth or birth-substitute event with a place fills this gap, not only the event
        // picked as the birth.
        if (!own.Any(e => e.HasPlace && (VitalEvents.Birth.Contains(e.Type) || VitalEvents.BirthSubstitutes.Contains(e.Type))))
        {
            Lack("birth_place");
        }

        if (!facts.HasFather)
        {
            Lack("father");
        }

        if (!facts.HasMother)
        {
            Lack("mother");
        }

        // Death gaps are asked for when the person is known dead or when living is unknown (null);
        // only a definite true skips them.
        if (living != true)
        {
            if (death is null)
            {
                Lack("death_date");
            }

            if (!own.Any(e => e.HasPlace && (VitalEvents.Death.Contains(e.Type) || VitalEvents.DeathSubstitutes.Contains(e.Type))))
            {
                Lack("death_place");
            }
        }

        // No partner is expected of someone with a non-occurring marriage, or who was under 18 at
        // death or is now; without a birth event KnownChild is false and the gap stays.
        if (!facts.HasPartner && !NeverMarried(facts) && !KnownChild(birth, death, living, today))
        {
            Lack("partner");
        }

        // AddRange runs the lazy census sequence here, so source gaps come after the vital gaps
        // and before the citation gaps.
        gaps.AddRange(SourcesToSearch(facts, own, birth, death, living, today, coverage));

        // Every event without a citation.
        foreach (var e in facts.Events.Where(e => e.Citations == 0))
        {
            // The year is DateSort divided by 10000, so 18500312 gives 1850; a null or zero sort
            // value leaves the year null.
            gaps.Add(new(
                facts.PersonId,
                ResearchGapKinds.Cite(e.EventId),
                e.EventId,
                e.Type,
                e.DateSort is > 0 ? e.DateSort / 10000 : null));
        }

        return gaps;

        void Lack(string key)
        {
            gaps.Add(new ResearchGap(facts.PersonId, key));
        }
    }

    public static bool IsFullDate(DateColumns date)
    {
        return date.Kind == "exact" && date.Precision == "day";
    }

    public static bool PlaceIsIncomplete(string? text, bool known)
    {
        return string.IsNullOrWhiteSpace(text) || !known;
    }

    public static bool NamePartIsMissing(string? part)
    {
        return string.IsNullOrWhiteSpace(part) || ProblemFinder.IsPlaceholder(part);
    }

    /// Dates, places, values and name parts that are not yet complete.
    public static IReadOnlyList<ResearchGap> Fields(ResearchFacts facts)
    {
        var gaps = new List<ResearchGap>();

        // Only events that happened are checked, and each event id once even if it is listed more
        // than once.
        foreach (var e in facts.Events.Where(e => e.Occurred).DistinctBy(e => e.EventId))
        {
            int? year = e.DateSort is > 0 ? e.DateSort / 10000 : null;

            if (!IsFullDate(e.Date))
            {
                gaps.Add(new ResearchGap(facts.PersonId, ResearchGapKinds.Field(ResearchField.Date, e.EventId), e.EventId, e.Type, year));
            }

            // The string only stands for whether a place is present; a place that is given but not
            // linked still counts as incomplete.
            if (PlaceIsIncomplete(e.HasPlace ? "place" : null, e.PlaceLinked))
            {
                gaps.Add(new ResearchGap(facts.PersonId, ResearchGapKinds.Field(ResearchField.Place, e.EventId), e.EventId, e.Type, year));
            }

            if (e.IsAttribute && string.IsNullOrWhiteSpace(e.Value))
            {
                gaps.Add(new ResearchGap(facts.PersonId, ResearchGapKinds.Field(ResearchField.Value, e.EventId), e.EventId, e.Type, year));
            }
        }

        // A null name list is treated as having no names, so it gives no name gaps.
        foreach (var name in facts.Names ?? Array.Empty<ResearchFactName>())
        {
            if (NamePartIsMissing(name.Given))
            {
                gaps.Add(new ResearchGap(facts.PersonId, ResearchGapKinds.Field(ResearchField.GivenName, name.NameId)));
            }

            if (NamePartIsMissing(name.Surname))
            {
                gaps.Add(new ResearchGap(facts.PersonId, ResearchGapKinds.Field(ResearchField.Surname, name.NameId)));
            }
        }

        return gaps;
    }

    internal static (List<ResearchFactEvent> Own, (ResearchFactEvent Event, bool Split)? Birth, (ResearchFactEvent Event, bool Split)? Death, bool? Living) Assess(
        ResearchFacts facts,
        DateColumns today)
    {
        // Couple events are left out so the vital facts and living status rest on the person's own
        // events.
        var own = facts.Events.Where(e => e.Occurred && !e.IsCouple).ToList();
        var birth = VitalEvents.PickBirth(own, Candidate);
        var death = VitalEvents.PickDeath(own, Candidate);
        var deceased = VitalEvents.IsDeceased(own, Candidate);
        // An explicit Living value wins; otherwise LivingRule decides from the deceased flag, the
        // birth sort date and today, using 0 when today has no sort value.
        var living = facts.Living ?? facts.LivingRule.Derive(deceased, birth?.Item1.DateSort, today.Sort ?? 0);
        return (own, birth, death, living);
    }

    private static IEnumerable<ResearchGap> SourcesToSearch(
        ResearchFacts facts,
        List<ResearchFactEvent> own,
        (ResearchFactEvent, bool)? birth,
        (ResearchFactEvent, bool)? death,
        bool? living,
        DateColumns today,
        IReadOnlyList<SourceCoverageEntry>? coverage)
    {
        // The Where runs before the Select, so each cell reaching it has passed ShouldSearch and
        // has a SourceId for the ! dereference.
        return CensusOf(facts, own, birth, death, living, today, CensusColumns.Of(coverage))
            .Where(ShouldSearch)
            .Select(c => new ResearchGap(
                facts.PersonId,
                ResearchGapKinds.FindIn(c.Column.SourceId!.Value),
                null,
                c.Column.EventType,
                c.Column.Year,
                c.Column.SourceId,
                c.Column.Title));
    }

    /// <summary>A census the person should be in but is not found in, from a source one can look in.</summary>
    private static bool ShouldSearch(CensusCell cell) =>
        cell.Status == CensusStatus.Missing && cell.Column.SourceId is not null;

    public static IReadOnlyList<CensusCell> Census(ResearchFacts facts, DateColumns today, IReadOnlyList<CensusColumn> columns)
    {
        var (own, birth, death, living) = Assess(facts, today);
        return [.. CensusOf(facts, own, birth, death, living, today, columns)];
    }

    private static IEnumerable<CensusCell> CensusOf(
        ResearchFacts facts,
        List<ResearchFactEvent> own,
        (ResearchFactEvent, bool)? birth,
        (ResearchFactEvent, bool)? death,
        bool? living,
        DateColumns today,
        IReadOnlyList<CensusColumn> columns)
    {
        if (columns.Count == 0)
        {
            yield break;
        }

        // When CertainLife gives no window, no unmatched column is counted as expected, and each
        // one becomes NotExpected.
        var life = CommonSources.CertainLife(birth?.Item1.Date, death?.Item1.Date, living, today);
        // Sorting by date lets CountryAt take the latest placed event on or before a given date.
        var placed = own
            .Where(e => e.Country != null && e.DateSort is > 0)
            .OrderBy(e => e.DateSort)
            .ToList();
        var census = facts.Events.Where(e => CommonSources.IsCommon(e.Type)).ToList();

        foreach (var column in columns)
        {
            // An event without its own country borrows the person's country at its earliest date;
            // with no Min date it is passed null.
            var found = census
                .Where(e => CensusColumns.Records(
                    column,
                    e,
                    e.Country ?? (e.Date.Min is int min ? CountryAt(placed, min) : null)))
                .ToList();

            if (found.Count > 0)
            {
                yield return new CensusCell(column, CensusStatus.Found, found.Any(e => e.Citations > 0));
            }
            else
            {
                var expected = false;
                if (life is LifeWindow certain)
                {
                    // A column is expected if any of its covered dates falls in the certain life
                    // window and either names no country or matches where the person was at that
                    // date.
                    expected = column.Covers.Any(c =>
                        CommonSources.Within(c.Date, certain)
                        && (c.Country == null || CountryAt(placed, c.Date) == c.Country));
                }

                yield return new CensusCell(column, expected ? CensusStatus.Missing : CensusStatus.NotExpected, false);
            }
        }
    }

    private static string? CountryAt(List<ResearchFactEvent> placed, DateColumns date)
    {
        // Falls back from the sort date to the earliest date, then to 0, which comes before every
        // placed event and so yields the first known country.
        return CountryAt(placed, date.Sort ?? date.Min ?? 0);
    }

    public static string? CountryAt(IReadOnlyList<ResearchFactEvent> placed, int at)
    {
        // With events at 18500000 in country A and 18700000 in country B, 18600000 and 18400000
        // both give A and 18800000 gives B; an empty list gives null.
        return placed.LastOrDefault(e => e.DateSort <= at)?.Country
            ?? placed.FirstOrDefault()?.Country;
    }

    internal static bool NeverMarried(ResearchFacts facts)
    {
        // A MARR event marked as not having occurred records that the person never married.
        return facts.Events.Any(e => !e.Occurred && e.Type == "MARR");
    }

    internal static bool KnownChild(
        (ResearchFactEvent, bool)? birth,
        (ResearchFactEvent, bool)? death,
        bool? living,
        DateColumns today)
    {
        if (birth is not { } born)
        {
            return false;
        }

        var start = DateColumns.FromGedcom(born.Item1.DateValue, born.Item1.DatePhrase);
        var end = death is { } died
            ? DateColumns.FromGedcom(died.Item1.DateValue, died.Item1.DatePhrase)
            : living == true ? today : null;

        // With no death and living not true there is no end date, so the person is not counted as
        // a child.
        return end is not null
            && AgeCalculator.Between(start, end, born.Item2) is { } age
            && age.Years < 18;
    }

    internal static VitalCandidate Candidate(ResearchFactEvent e)
    {
        // An event counts as dated when it has either a GEDCOM date value or a date phrase, even
        // if DateSort is unset.
        return new VitalCandidate(e.Type, e.DateValue != null || e.DatePhrase != null, e.IsPreferred, e.DateSort);
    }
}
