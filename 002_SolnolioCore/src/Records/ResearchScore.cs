/*
 * Scores one person's record out of a hundred. Of builds one weighted item per scoring point and
 * wraps the list in a ResearchScoreReport. Item turns each item's credit, a fraction from zero to
 * one, into points. For birth and death, Main picks the event whose citations decide the source
 * item, and Vital then emits the date, place and source items in that order. DateCredit turns a
 * date's precision into credit. Events already used for birth, death or marriage are left out of
 * the other-sources ratio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Dates;
using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

/// <summary>
/// How much has been done on one person's record, out of a hundred.
/// </summary>
public static class ResearchScore
{
    /// <summary>
    /// The value of each item; they add to a hundred for a person with
    /// everything known and a source for every bit of it.
    /// </summary>
    public static IReadOnlyDictionary<ResearchScoreItemKind, int> Weights { get; } =
        new Dictionary<ResearchScoreItemKind, int>
        {
            [ResearchScoreItemKind.GivenName] = 5,
            [ResearchScoreItemKind.Surname] = 5,
            [ResearchScoreItemKind.BirthDate] = 10,
            [ResearchScoreItemKind.BirthPlace] = 7,
            [ResearchScoreItemKind.BirthSource] = 8,
            [ResearchScoreItemKind.Father] = 8,
            [ResearchScoreItemKind.Mother] = 8,
            [ResearchScoreItemKind.DeathDate] = 10,
            [ResearchScoreItemKind.DeathPlace] = 6,
            [ResearchScoreItemKind.DeathSource] = 8,
            [ResearchScoreItemKind.Partner] = 5,
            [ResearchScoreItemKind.Marriage] = 5,
            [ResearchScoreItemKind.MarriageSource] = 5,
            [ResearchScoreItemKind.OtherSources] = 10,
        };

    /// <summary>
    /// Any kind not listed, which here means OtherSources, falls to the Sources group.
    /// </summary>
    public static ResearchScoreGroup GroupOf(ResearchScoreItemKind kind) => kind switch
    {
        ResearchScoreItemKind.GivenName or ResearchScoreItemKind.Surname
            => ResearchScoreGroup.Name,
        ResearchScoreItemKind.BirthDate or ResearchScoreItemKind.BirthPlace
            or ResearchScoreItemKind.BirthSource => ResearchScoreGroup.Birth,
        ResearchScoreItemKind.Father or ResearchScoreItemKind.Mother
            => ResearchScoreGroup.Parents,
        ResearchScoreItemKind.DeathDate or ResearchScoreItemKind.DeathPlace
            or ResearchScoreItemKind.DeathSource => ResearchScoreGroup.Death,
        ResearchScoreItemKind.Partner or ResearchScoreItemKind.Marriage
            or ResearchScoreItemKind.MarriageSource => ResearchScoreGroup.Partner,
        _ => ResearchScoreGroup.Sources,
    };

    static ResearchScoreItem Item(ResearchScoreItemKind kind, double credit, ResearchScoreNotes notes = ResearchScoreNotes.None, ResearchScoreSkip skip = ResearchScoreSkip.None)
    {
        var weight = Weights[kind];
        // Credit is clamped to 0..1 and rounded half away from zero, so a weight of 10 at credit
        // 0.35 gives 3.5, which becomes 4; a credit of 1.2 gives 10.
        return new ResearchScoreItem(kind, (int)Math.Round(weight * Math.Clamp(credit, 0, 1), MidpointRounding.AwayFromZero), weight, notes, skip);
    }

    /// <summary>This person's score, from <see cref="ResearchFacts"/>.</summary>
    public static ResearchScoreReport Of(ResearchFacts facts, NameParts? name, DateColumns today)
    {
        // own, dated and main come from Assess. Birth later passes dated to Main, while death
        // passes main.
        var (own, dated, main, neverMarried) = ResearchGaps.Assess(facts, today);
        var items = new List<ResearchScoreItem>
        {
            Item(ResearchScoreItemKind.GivenName, ResearchGaps.NamePartIsMissing(name?.Given) ? 0 : 1),
            Item(ResearchScoreItemKind.Surname, ResearchGaps.NamePartIsMissing(name?.Surname) ? 0 : 1),
        };

        var birthMain = Main(own, dated, VitalEvents.Birth, VitalEvents.BirthSubstitutes);
        items.AddRange(Vital(ResearchScoreItemKind.BirthDate, ResearchScoreItemKind.BirthPlace,
            ResearchScoreItemKind.BirthSource, own, dated, birthMain,
            VitalEvents.Birth, VitalEvents.BirthSubstitutes, ResearchScoreSkip.None));

        // A parent flag that is null counts as missing, the same as false.
        items.Add(Item(ResearchScoreItemKind.Father, facts.HasFather == true ? 1 : 0));
        items.Add(Item(ResearchScoreItemKind.Mother, facts.HasMother == true ? 1 : 0));

        var deathMain = Main(own, main, VitalEvents.Death, VitalEvents.DeathSubstitutes);
        // When the fourth value from Assess is true, all three death items carry the Living skip.
        items.AddRange(Vital(ResearchScoreItemKind.DeathDate, ResearchScoreItemKind.DeathPlace,
            ResearchScoreItemKind.DeathSource, own, main, deathMain,
            VitalEvents.Death, VitalEvents.DeathSubstitutes,
            neverMarried == true ? ResearchScoreSkip.Living : ResearchScoreSkip.None));

        var neverMarriedFlag = ResearchGaps.NeverMarried(facts);
        // Preferred events come first, then MARR before other wedding types, then the earliest
        // DateSort. Undated events sort last through int.MaxValue.
        var preferredMarriage = facts.Events
            .Where(e => e.IsCouple && e.Occurred && CoupleRoles.IsWedding(e.Type))
            .OrderByDescending(e => e.IsPreferred)
            .ThenBy(e => e.Type == "MARR" ? 0 : 1)
            .ThenBy(e => e.DateSort ?? int.MaxValue)
            .FirstOrDefault();
        // Used only when the never-married flag is set and no marriage occurred. First needs a
        // non-occurred MARR event to exist and throws InvalidOperationException if there is none.
        var preferredDeclaration = neverMarriedFlag && preferredMarriage == null
            ? facts.Events.First(e => !e.Occurred && e.Type == "MARR")
            : null;
        // The Child skip needs HasPartner to be explicitly false, not null, with no never-married
        // flag, no marriage, and KnownChild returning true.
        var skipPartner = facts.HasPartner == false && neverMarriedFlag == false
            && preferredMarriage == null
            && ResearchGaps.KnownChild(dated, main, neverMarried, today) == true
            ? ResearchScoreSkip.Child
            : ResearchScoreSkip.None;

        // The NeverMarried note is added only when the flag, not a known partner, earns the
        // credit.
        items.Add(Item(ResearchScoreItemKind.Partner, facts.HasPartner == true || neverMarriedFlag ? 1 : 0,
            NeverMarriedNote(neverMarriedFlag && facts.HasPartner is not true), skipPartner));
        if (preferredMarriage != null)
        {
            // An undated marriage scores 0.5 of weight 5, which is 2.5 and rounds to 3. A
            // year-only date gives 0.5 + 0.25 = 0.75, which is 3.75 and rounds to 4.
            var (marriageCredit, marriageNotes) = preferredMarriage.DateValue == null && preferredMarriage.DatePhrase == null
                ? (0.0, ResearchScoreNotes.Undated)
                : DateCredit(preferredMarriage);
            items.Add(Item(ResearchScoreItemKind.Marriage, 0.5 + 0.5 * marriageCredit,
                marriageNotes, skipPartner));
            items.Add(Item(ResearchScoreItemKind.MarriageSource,
                preferredMarriage.Citations > 0 ? 1 : 0, skip: skipPartner));
        }
        else
        {
            // Without an occurred marriage, only a never-married declaration earns the marriage
            // item, and it earns it in full.
            items.Add(Item(ResearchScoreItemKind.Marriage, preferredDeclaration != null ? 1 : 0,
                NeverMarriedNote(preferredDeclaration != null), skipPartner));
            items.Add(Item(ResearchScoreItemKind.MarriageSource,
                (preferredDeclaration?.Citations > 0) ? 1 : 0,
                NeverMarriedNote(preferredDeclaration != null), skipPartner));
        }

        // OfType drops the null entries for a missing birth, death or marriage event before the
        // IDs are collected.
        var counted = new[] { birthMain?.e, deathMain?.e, preferredMarriage ?? preferredDeclaration }
            .OfType<ResearchFactEvent>().Select(e => e.EventId).ToHashSet();
        // DistinctBy makes repeated rows for one EventId count once.
        var other = facts.Events
            .Where(e => !counted.Contains(e.EventId))
            .DistinctBy(e => e.EventId).ToList();
        var otherSourced = other.Count(e => e.Citations > 0);
        // With no other events, the item scores zero and carries NoOtherEvents. Otherwise, 3
        // sourced events out of 4 give 0.75 × 10 = 7.5, which rounds to 8.
        items.Add(other.Count == 0
            ? new ResearchScoreItem(ResearchScoreItemKind.OtherSources, 0,
                Weights[ResearchScoreItemKind.OtherSources], ResearchScoreNotes.None,
                ResearchScoreSkip.NoOtherEvents)
            : Item(ResearchScoreItemKind.OtherSources, (double)otherSourced / other.Count)
                with { Sourced = otherSourced, Of = other.Count });

        return new ResearchScoreReport(items);
    }

    static IEnumerable<ResearchScoreItem> Vital(
        ResearchScoreItemKind dateKind, ResearchScoreItemKind placeKind, ResearchScoreItemKind sourceKind,
        List<ResearchFactEvent> own, (ResearchFactEvent e, bool substitute)? dated,
        (ResearchFactEvent e, bool substitute)? main, IReadOnlySet<string> types,
        IReadOnlySet<string> substitutes, ResearchScoreSkip skip)
    {
        if (dated == null)
        {
            yield return Item(dateKind, 0, skip: skip);
        }
        else
        {
            var (credit, dateNotes) = DateCredit(dated.Value.e);
            yield return dated.Value.substitute
                ? Item(dateKind, credit * 0.7, dateNotes | ResearchScoreNotes.StandIn, skip) with
                {
                    StandIn = dated.Value.e.Type,
                }
                : Item(dateKind, credit, dateNotes, skip);
        }

        // Place is judged on all of the person's own events with a place, regardless of which
        // event Main chose. A located event of the proper type earns full credit. Otherwise, the
        // first located substitute earns 0.7, which is 4.9 of weight 7 and rounds to 5.
        var located = own.Where(e => e.HasPlace).ToList();
        yield return located.Any(e => types.Contains(e.Type))
            ? Item(placeKind, 1, skip: skip)
            : located.FirstOrDefault(e => substitutes.Contains(e.Type)) is { } elsewhere
                ? Item(placeKind, 0.7, ResearchScoreNotes.StandIn, skip) with { StandIn = elsewhere.Type }
                : Item(placeKind, 0, skip: skip);

        if (main == null)
        {
            yield return Item(sourceKind, 0, skip: skip);
        }
        else if (main.Value.e.Citations > 0)
        {
            yield return main.Value.substitute
                ? Item(sourceKind, 0.7, ResearchScoreNotes.StandIn, skip) with { StandIn = main.Value.e.Type }
                : Item(sourceKind, 1, skip: skip);
        }
        else
        {
            yield return Item(sourceKind, 0, skip: skip);
        }
    }

    /// <summary>
    /// Selection order: the dated pick if present, then an own event of a proper type with
    /// preferred events first, then a substitute marked true, else null.
    /// </summary>
    static (ResearchFactEvent e, bool substitute)? Main(
        List<ResearchFactEvent> own, (ResearchFactEvent e, bool substitute)? dated,
        IReadOnlySet<string> types, IReadOnlySet<string> substitutes)
    {
        if (dated != null)
        {
            return dated;
        }
        // OrderByDescending is stable, so events that tie keep their order in own.
        var preferred = own.Where(e => types.Contains(e.Type)).OrderByDescending(e => e.IsPreferred).FirstOrDefault();
        if (preferred != null)
        {
            return (preferred, false);
        }
        var stands = own.Where(e => substitutes.Contains(e.Type)).OrderByDescending(e => e.IsPreferred).FirstOrDefault();
        return stands == null ? null : (stands, true);
    }

    /// <summary>
    /// How precise one's own date is, as a weight out of one — a full date
    /// alone is a hundred percent; a year only is half.
    /// </summary>
    static (double Credit, ResearchScoreNotes Notes) DateCredit(ResearchFactEvent e)
    {
        // Without a parsed value, a phrase alone earns 0.25 and an empty date earns 0. Both are
        // marked WordsOnly.
        if (e.DateValue == null)
        {
            return (e.DatePhrase == null ? 0 : 0.25, ResearchScoreNotes.WordsOnly);
        }
        var date = DateColumns.FromGedcom(e.DateValue, e.DatePhrase);
        switch (date.Kind)
        {
            // An unparseable value still counts as words and earns 0.25.
            case "invalid":
                return (0.25, ResearchScoreNotes.WordsOnly);
            // The full-date check comes before the month case, so a full date scores 1 whatever
            // its kind.
            case var _ when ResearchGaps.IsFullDate(date):
                return (1, ResearchScoreNotes.None);
            case "exact" when date.Precision == "month":
                return (0.8, ResearchScoreNotes.MonthOnly);
            // Every other kind or precision, such as a year only, scores half.
            default:
                return (0.5, ResearchScoreNotes.Imprecise);
        }
    }

    /// <summary>
    /// The note for an item that counts only because the person never married.
    /// </summary>
    static ResearchScoreNotes NeverMarriedNote(bool neverMarried)
        => neverMarried ? ResearchScoreNotes.NeverMarried : ResearchScoreNotes.None;
}
