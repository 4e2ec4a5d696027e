using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Graph;

namespace Solnolio.UI.ViewModels;

/// <summary>How a person's age is worded, for display.</summary>
public static class PersonFacts
{
    /// <summary>A life's span — the age at death, or the age today for someone living.</summary>
    public static string? LifeAge(PersonRecord record, DateOnly today)
    {
        if (record.Birth is not { } b)
        {
            return null;
        }
        var birth = DateColumns.FromGedcom(b.Item1.DateValue, b.Item1.DatePhrase);
        if (record.Death is { } d)
        {
            var died = DateColumns.FromGedcom(d.Item1.DateValue, d.Item1.DatePhrase);
            // An age is approximate when either the birth or the death is marked, not only the
            // birth.
            var age = AgeCalculator.Between(birth, died, b.Item2 || d.Item2);
            // An age of zero whole years has its own wording for an infant rather than "0 years".
            return age is not { } a ? null
                : a.Years != 0 ? (a.IsApproximate ? Texts.Person.AgeAtDeathAbout(a.Years) : Texts.Person.AgeAtDeath(a.Years))
                : Texts.Person.AgeAtDeathInfant;
        }
        // The date is packed as yyyymmdd, e.g. 2024-03-07 becomes 20240307. Only a definite true
        // counts, so an unknown living status shows no age.
        if (record.IsLiving(today.Year * 10000 + today.Month * 100 + today.Day) != true)
        {
            return null;
        }
        var now = ResearchSuggestions.Today(today);
        // Only the birth's mark counts here, because today's date is exact.
        return AgeCalculator.Between(birth, now, b.Item2) is not { } age2 ? null
            : age2.Years != 0 ? (age2.IsApproximate ? Texts.Person.AgeTodayAbout(age2.Years) : Texts.Person.AgeToday(age2.Years))
            : Texts.Person.AgeTodayInfant;
    }

    /// <summary>The person's age at an event's date. Null without a birth or a computable age.</summary>
    public static string? AgeAt(PersonRecord record, string? dateValue, string? datePhrase)
        => record.Birth is not { } b ? null
            : AgeCalculator.Between(DateColumns.FromGedcom(b.Item1.DateValue, b.Item1.DatePhrase),
                DateColumns.FromGedcom(dateValue, datePhrase), b.Item2) is not { } a ? null
            : PersonText.AgeText(a);

    /// <summary>The person's age at an event, or null when the event is the birth itself.</summary>
    public static string? EventAge(PersonRecord record, PersonEventRecord e)
        => !VitalEvents.Birth.Contains(e.Type) && e.Id != record.Birth?.Item1.Id
            ? AgeAt(record, e.DateValue, e.DatePhrase) : null;

    /// <summary>An event's visible heading — the descriptor alone when the type is a catch-all,
    /// otherwise the type with its descriptor.</summary>
    public static string EventTitle(PersonEventRecord e)
        => e.Type is "EVEN" or "FACT" && e.Descriptor is { } d
            ? d
            : e.Descriptor is { } desc
                ? $"{e.TypeName} ({desc})"
                : e.TypeName;

    private enum PartnerLead { To, From, With }

    /// <summary>
    /// Divorce, DIVF and annulment read "from", weddings and engagements read "to", and every other
    /// couple event reads "with".
    /// </summary>
    private static PartnerLead Lead(string type) => type switch
    {
        "DIV" or "DIVF" or "ANUL" => PartnerLead.From,
        _ when CoupleRoles.IsWedding(type) || type == "ENGA" => PartnerLead.To,
        _ => PartnerLead.With,
    };

    /// <summary>"to", "from" or "with" for a partner line.</summary>
    public static string CoupleWord(string type) => Lead(type) switch
    {
        PartnerLead.To => Texts.Person.LeadTo,
        PartnerLead.From => Texts.Person.LeadFrom,
        _ => Texts.Person.LeadWith,
    };

    /// <summary>
    /// This is the printed counterpart of CoupleWord, and it must use the same lead choice so the
    /// screen and print agree.
    /// </summary>
    public static string WithPartner(string type, string name) => Lead(type) switch
    {
        PartnerLead.To => Texts.Printing.PartnerTo(name),
        PartnerLead.From => Texts.Printing.PartnerFrom(name),
        _ => Texts.Printing.PartnerWith(name),
    };

    /// <summary>The status badges a person shows, in a fixed order behind the name.</summary>
    public static IReadOnlyList<PersonBadge> Badges(PersonRecord record, DateOnly today)
    {
        var badges = new List<PersonBadge>();
        // The badges are added in the order living, private, locked, and that order is the display
        // order.
        if (record.IsLiving(today.Year * 10000 + today.Month * 100 + today.Day) == true)
        {
            badges.Add(new(Texts.Common.Living,
                record.Living == true ? Texts.Person.LivingMarkedTip : Texts.Person.LivingTreatedTip(record.LivingRule.Years), false));
        }
        if (record.Privacy == "private")
        {
            badges.Add(new(Texts.Person.PrivateBadge, Texts.Person.PrivateTip, false));
        }
        if (record.Locked)
        {
            badges.Add(new(Texts.Person.LockedBadge, Texts.Person.LockedTip, false));
        }
        return badges;
    }

    /// <summary>The distinct kinds of fact a person's citations support, comma-joined.</summary>
    public static string SupportsText(PersonRecord record, IReadOnlyList<CitedPersonFact> facts)
        => string.Join(", ", facts.Select(f => f.Kind switch
        {
            "person_name" => Texts.Common.Name,
            "event" => record.Events.FirstOrDefault(e => e.Id == f.Id)?.TypeName ?? Texts.Common.Event,
            "couple" => Texts.Person.Partnership,
            "parent_child" => Texts.Person.Parents,
            _ => Texts.Common.Person,
        }).Distinct());

    /// <summary>The two columns a stored date shows as — the readable date over the phrase,
    /// so numeric dates and words sort into their own columns.</summary>
    public static (string? Date, string? Words) DateParts(DateFormatter dates, string? value, string? phrase)
    {
        // When there are words, the date column shows only a readable value formatted without the
        // phrase, so the two columns never repeat each other.
        return DateWords.OfStored(value, phrase) is not { } words
            ? (dates.Format(value, phrase), null)
            : ((DateWords.IsReadable(value) ? dates.Format(value, null) : null), Texts.Person.Quoted(words));
    }

    public static string? DateOrWords(DateFormatter dates, string? value, string? phrase)
        => DateParts(dates, value, phrase) is var (d, w) ? d ?? w : null;

    /// <summary>A sibling's label — "Adoptive relationship" / "Half-sibling" / nothing, plus
    /// "challenged link" when the evidence says it.</summary>
    public static string? SiblingLabel(FamilySibling sibling)
    {
        // An adoptive sibling's label replaces any full or half kind. Full siblings get no kind
        // text.
        string? kind = sibling.IsAdoptive ? Texts.Person.AdoptiveSibling
            : sibling.Kind switch
            {
                SiblingKind.Unknown => Texts.Person.FullOrHalfUnknown,
                SiblingKind.Half => Texts.Person.HalfSibling,
                _ => null,
            };
        // The challenged note is still appended when the kind is empty, and Join then drops the
        // empty part.
        return Join(kind, sibling.IsUncertain ? Texts.Person.ChallengedLink : null);
    }

    /// <summary>The text behind a parent link's evidence mark (the `!` badge): the kind of
    /// link, its evidence status and how many sources cite it.</summary>
    public static string? LinkLabel(Pedigree pedigree, LinkStatus status, int cited, bool parent)
        => Join(LinkKind(pedigree, status, parent),
            Cited(cited, status == LinkStatus.Proven));

    /// <summary>Just the link's kind, capitalized, joined with its evidence status when it
    /// has one.</summary>
    public static string? LinkKind(Pedigree pedigree, LinkStatus status, bool parent)
    {
        // A birth link shows no kind, so only the evidence status remains.
        string? kind = pedigree == Pedigree.Birth ? null
            : Capitalize(PersonText.LinkLabel(pedigree, parent));
        string? evidence = status switch
        {
            LinkStatus.Proven => LinkStatuses.Name("PROVEN"),
            LinkStatus.Challenged => LinkStatuses.Name("CHALLENGED"),
            LinkStatus.Disproven => LinkStatuses.Name("DISPROVEN"),
            _ => null,
        };
        return Join(kind, evidence);
    }

    /// <summary>How many of a person's cited sources support the link to this parent.</summary>
    public static int ParentLinkCitations(PersonRecord record, Guid parentId)
        => record.Sources.Count(s => s.Supports.Any(f =>
            f.Kind == "parent_child" && f.Relative == parentId));

    public static string? Cited(int count, bool own)
        => count == 0 ? (own ? Texts.Person.NoSource : null) : Texts.Person.CitedCount(count);

    /// <summary>Non-empty parts joined with " · ", or null when there are none.</summary>
    public static string? Join(params string?[] parts)
    {
        // Whitespace-only parts are dropped like null, so separators never appear around blanks.
        var present = parts.Where(p => !string.IsNullOrWhiteSpace(p)).ToList();
        return present.Count == 0 ? null : string.Join(" · ", present);
    }

    private static string Capitalize(string text)
        => text.Length == 0 ? text : char.ToUpper(text[0], System.Globalization.CultureInfo.CurrentCulture) + text[1..];
}
