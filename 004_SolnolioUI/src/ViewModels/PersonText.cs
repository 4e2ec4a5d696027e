using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Dates;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.Core.Localization;
using Solnolio.Core.Localization.Texts;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Formatting for one person's page: names, lives, spouses and the couple
/// facts.
/// </summary>
public sealed partial class PersonText
{
    readonly DateFormatter _years = new();

    public static string Name(NameParts name)
    {
        var text = NameTruncator.Render(name, NameTruncationLevel.Full, NameOrder.GivenFirst);
        // A name that renders to nothing shows the no-name word instead of an empty string.
        return text.Length > 0 ? text : Texts.Common.NoName;
    }

    /// <summary>
    /// What a name is, as one word where one covers it. GEDCOM's TYPE vocabulary
    /// is open, so the types spelled out are translated, an "other" with a
    /// phrase reads as that phrase, and anything else keeps the name it came with.
    /// </summary>
    public static string NameKind(string? type, string? phrase)
    {
        var known = Solnolio.Core.Names.NameTypes.Of(type, phrase);
        return known.Key switch
        {
            "birth" => PersonWords.BirthName,
            "married" => PersonWords.MarriedName,
            "maiden" => PersonWords.MaidenName,
            "alias" => PersonWords.Alias,
            "immigrant" => PersonWords.ImmigrantName,
            "religious" => PersonWords.ReligiousName,
            "nickname" => PersonWords.Nickname,
            "professional" => PersonWords.ProfessionalName,
            "other" => string.IsNullOrWhiteSpace(phrase) ? PersonWords.OtherName : phrase.Trim(),
            _ => known.Name,
        };
    }

    /// <summary>
    /// The same word for a fact list, where it reads as a sentence: lower-case,
    /// because a sentence is not a column's uppercase word.
    /// </summary>
    public static Phrase NameKindPhrase(string? type, string? phrase) => Solnolio.Core.Names.NameTypes.Of(type, phrase).Key switch
    {
        "birth" => KindsHistory.NameBirth,
        "married" => KindsHistory.NameMarried,
        "maiden" => KindsHistory.NameMaiden,
        "alias" => KindsHistory.NameAlias,
        "immigrant" => KindsHistory.NameImmigrant,
        "religious" => KindsHistory.NameReligious,
        "nickname" => KindsHistory.NameNickname,
        "professional" => KindsHistory.NameProfessional,
        "other" when string.IsNullOrWhiteSpace(phrase) => KindsHistory.NameOther,
        _ => (Phrase)NameKind(type, phrase).ToLowerInvariant(),
    };

    /// <summary>
    /// The age on its own, from the years between two dates, with its own
    /// wording for an estimate.
    /// </summary>
    public static string AgeText(Age age) => age.IsApproximate
        ? PersonWords.AgeAbout(age.Years)
        : PersonWords.Age(age.Years);

    /// <summary>
    /// The word for a partner: husband or wife where both sexes are known and
    /// differ, spouse for any other married pair, partner where unmarried.
    /// </summary>
    public static string PartnerLabel(Sex sex, Sex partnerSex, bool married, bool former = false)
    {
        // Unmarried partners never get a gendered word.
        if (!married)
            return former ? PersonWords.FormerPartner : PersonWords.Partner;

        bool gendered = sex is Sex.Male or Sex.Female;
        // Same-sex pairs and any pair with a sex other than male or female get "spouse"; husband
        // or wife follows from the subject's own sex.
        return !gendered || partnerSex is not (Sex.Male or Sex.Female) || sex == partnerSex
            ? former ? PersonWords.FormerSpouse : PersonWords.Spouse
            : (sex == Sex.Male ? former ? PersonWords.FormerHusband : PersonWords.Husband
                               : former ? PersonWords.FormerWife : PersonWords.Wife);
    }

    /// <summary>
    /// The sex as GEDCOM writes it — "M", "F", "X".
    /// </summary>
    public static string? SexCode(Sex? sex) => sex switch
    {
        Sex.Male => "M",
        Sex.Female => "F",
        Sex.Other => "X",
        _ => null,
    };

    public string? Life(TreePersonInfo person)
    {
        // A year the formatter cannot give counts as absent, the same as a missing event.
        var birth = person.Birth is { } b ? _years.FormatYear(b.Value, b.Phrase) : null;
        var death = person.Death is { } d ? _years.FormatYear(d.Value, d.Phrase) : null;
        var baptised = person.Birth?.IsSubstitute == true;
        var buried = person.Death?.IsSubstitute == true;

        // A christening or a burial standing in for a birth or a death is
        // labelled as such.
        var born = birth is null ? null
            : baptised ? PersonWords.BaptizedYear(birth) : birth;
        var dead = death is null ? null
            : buried ? PersonWords.BuriedYear(death) : death;

        // The substitute labels sit on born and dead, but the lone "born" and "died" wordings take
        // the bare year. A substitute on its own is already worded and is returned as it stands. A
        // birth alone for someone known to be dead reads as a span with the death unknown.
        return (born, dead) switch
        {
            (not null, not null) => PersonWords.LifeSpan(born, dead),
            (not null, null) when person.IsDeceased => PersonWords.LifeSpanDeathUnknown(born),
            (not null, null) => baptised ? born : PersonWords.BornYear(birth!),
            (null, not null) => buried ? dead : PersonWords.DiedYear(death!),
            _ => person.IsDeceased ? PersonWords.Deceased : null,
        };
    }

    /// <summary>
    /// The card's two lines, birth and death on separate lines so they line up
    /// under the name across branches.
    /// </summary>
    public IReadOnlyList<string> LifeLines(TreePersonInfo person)
    {
        // At most two lines, birth then death. A list with no lines means nothing is known.
        var lines = new List<string>(2);
        if (person.Birth is { } birth
            && _years.FormatYear(birth.Value, birth.Phrase) is { } born)
        {
            lines.Add(birth.IsSubstitute ? PersonWords.BaptizedYear(born) : PersonWords.BornYear(born));
        }

        if (person.Death is { } death
            && _years.FormatYear(death.Value, death.Phrase) is { } died)
        {
            lines.Add(death.IsSubstitute ? PersonWords.BuriedYear(died) : PersonWords.DiedYear(died));
        }
        else if (person.IsDeceased)
        {
            lines.Add(PersonWords.Deceased);
        }

        return lines;
    }

    /// <summary>
    /// The date a couple's union began, where one is known, worded by the kind
    /// of event: banns, contract, licence, engagement or marriage.
    /// Null where the family record names no date.
    /// </summary>
    public string? CoupleDate(TreeCoupleInfo? couple)
    {
        if (couple?.Date is not { } date
            || _years.FormatYear(date.Value, date.Phrase) is not { } year)
        {
            return null;
        }

        // Any other event type, including none, reads as a marriage.
        return couple.EventType switch
        {
            "MARB" => PersonWords.BannsYear(year),
            "MARC" => PersonWords.ContractYear(year),
            "MARL" => PersonWords.LicenceYear(year),
            "ENGA" => PersonWords.EngagedYear(year),
            _ => PersonWords.MarriedYear(year),
        };
    }

    /// <summary>
    /// Where a couple stands now, as one phrase: date included where the record
    /// names one, so a divorce reads "divorced 1990" rather than a bare
    /// "divorced". An engagement already given as the couple's date gets no
    /// second word, and the survivor of a union ended by death reads it as
    /// widowhood.
    /// </summary>
    /// <remarks>Null where the union needs no word of its own.</remarks>
    public string? CoupleStatus(CoupleState state, TreeCoupleInfo? couple = null,
        Guid? viewer = null, Sex viewerSex = Sex.Unknown)
    {
        // Formatted once, even for statuses that never show a date.
        var date = _years.FormatYear(state.DateValue, state.DatePhrase);
        return state.Status switch
        {
            Solnolio.Core.Records.CoupleStatus.Engaged when couple?.EventType == "ENGA" && CoupleDate(couple) is not null => null,
            Solnolio.Core.Records.CoupleStatus.Engaged => date is null ? PersonWords.Engaged : PersonWords.EngagedYear(date),
            Solnolio.Core.Records.CoupleStatus.DivorceFiled => date is null ? PersonWords.DivorceFiled : PersonWords.DivorceFiledYear(date),
            Solnolio.Core.Records.CoupleStatus.Divorced => date is null ? PersonWords.Divorced : PersonWords.DivorcedYear(date),
            Solnolio.Core.Records.CoupleStatus.Annulled => date is null ? PersonWords.Annulled : PersonWords.AnnulledYear(date),
            Solnolio.Core.Records.CoupleStatus.Separated => PersonWords.Separated,
            Solnolio.Core.Records.CoupleStatus.Ended => PersonWords.Ended,
            Solnolio.Core.Records.CoupleStatus.EndedByDeath when viewer is { } you && state.DiedFirst is { } gone && gone != you
                // The one left behind reads widow or widower, not "ended by death".
                => viewerSex switch
                {
                    Sex.Male => date is null ? PersonWords.Widower : PersonWords.WidowerYear(date),
                    Sex.Female => date is null ? PersonWords.Widow : PersonWords.WidowYear(date),
                    _ => date is null ? PersonWords.Widowed : PersonWords.WidowedYear(date),
                },
            Solnolio.Core.Records.CoupleStatus.EndedByDeath => date is null ? PersonWords.EndedByDeath : PersonWords.EndedByDeathYear(date),
            _ => null,
        };
    }

    /// <summary>The couple's date and status joined by a middle dot, or whichever of the two there is; null when there is neither.</summary>
    public string? CoupleNote(TreeCoupleInfo? couple, CoupleState state, Guid? viewer = null, Sex viewerSex = Sex.Unknown)
    {
        // Dropping nulls keeps the separator from being written for a missing half, for example
        // "married 1900 · divorced 1910" or just "divorced 1910".
        var parts = new[] { CoupleDate(couple), CoupleStatus(state, couple, viewer, viewerSex) }.OfType<string>().ToList();
        return parts.Count > 0 ? string.Join(" · ", parts) : null;
    }

    /// <summary>
    /// Parent says whether the word is for the parent's side or the child's side of the link.
    /// Sealing has one word for both sides, and a birth or unknown pedigree reads as "other link".
    /// </summary>
    public static string LinkLabel(Pedigree pedigree, bool parent) => pedigree switch
    {
        Pedigree.Adopted when parent => PersonWords.AdoptiveParent,
        Pedigree.Adopted => PersonWords.Adopted,
        Pedigree.Foster when parent => PersonWords.FosterParent,
        Pedigree.Foster => PersonWords.FosterChild,
        Pedigree.Step when parent => PersonWords.StepParent,
        Pedigree.Step => PersonWords.Stepchild,
        Pedigree.Guardian when parent => PersonWords.Guardian,
        Pedigree.Guardian => PersonWords.Ward,
        Pedigree.Sealing => PersonWords.Sealing,
        _ => PersonWords.OtherLink,
    };
}
