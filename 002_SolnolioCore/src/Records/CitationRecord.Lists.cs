using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization.Texts;

namespace Solnolio.Core.Records;

/// <summary>
/// One source listed on a citations page: the quick at-a-glance row, with the
/// citation's own columns and the facts it backs.
/// </summary>
public sealed record CitationListEntry(
    Guid Id, Guid SourceId, string SourceTitle, string? Page,
    string? DateValue, string? DatePhrase, int? DateSort,
    string? InformantName, Guid? InformantPersonId,
    IReadOnlyList<CitedFact> Facts);

/// <summary>
/// One fact a citation backs. <paramref name="Principals"/> are the persons the
/// event is about; the other persons taking part in it are the
/// <paramref name="Others"/>.
/// </summary>
public sealed record CitedFact(
    string Kind, string EventType,
    IReadOnlyList<Guid> Principals, IReadOnlyList<Guid> Others)
{
    /// <summary>Whether one of this fact's persons is among <paramref name="persons"/>.</summary>
    public bool Concerns(IReadOnlySet<Guid> persons) =>
        Principals.Any(persons.Contains) || Others.Any(persons.Contains);
}

/// <summary>One citation with everything printed about it, for its own page.</summary>
public sealed record FactCitationRecord(Guid LinkId, CitationRecord Citation, CitationAnalysis Analysis);

/// <summary>
/// The names of a source's qualities -- the 0-3 values it is drawn on -- as the
/// localization keeps them.
/// </summary>
public static class CitationQualities
{
    /// <summary>The qualities from best to worst.</summary>
    public static IReadOnlyList<int> All { get; } = [3, 2, 1, 0];

    /// <summary>The name the source pages show for a quality.</summary>
    public static string Name(int quality) => quality switch
    {
        3 => SourceNames.QualityDirect,
        2 => SourceNames.QualitySecondary,
        1 => SourceNames.QualityQuestionable,
        0 => SourceNames.QualityUnreliable,
        _ => quality.ToString(CultureInfo.InvariantCulture),
    };

    /// <summary>The tooltip that explains a quality.</summary>
    public static string Help(int quality) => quality switch
    {
        3 => SourceNames.QualityDirectHelp,
        2 => SourceNames.QualitySecondaryHelp,
        1 => SourceNames.QualityQuestionableHelp,
        0 => SourceNames.QualityUnreliableHelp,
        _ => "",
    };
}

/// <summary>What kind of information a source holds: the type codes, translated.</summary>
public static class InformationTypes
{
    /// <summary>
    /// The order here is the order lists and pickers show, with primary information first; the same
    /// codes are what Name translates.
    /// </summary>
    public static IReadOnlyList<string> All { get; } = ["primary", "secondary", "indeterminate"];

    /// <summary>
    /// An unknown code is shown as it stands rather than failing, so a code stored by the data but
    /// missing here still shows up on a page.
    /// </summary>
    public static string Name(string type) => type switch
    {
        "primary" => SourceNames.InformationPrimary,
        "secondary" => SourceNames.InformationSecondary,
        "indeterminate" => SourceNames.InformationIndeterminate,
        _ => type,
    };
}

/// <summary>What kind of evidence a citation is: the type codes, translated.</summary>
public static class EvidenceTypes
{
    /// <summary>
    /// Listed in this order for display; each entry must have a matching case in Name or it shows
    /// untranslated.
    /// </summary>
    public static IReadOnlyList<string> All { get; } = ["direct", "indirect", "negative"];

    /// <summary>
    /// Codes outside the three known ones fall through and show raw, the same as the information
    /// types.
    /// </summary>
    public static string Name(string type) => type switch
    {
        "direct" => SourceNames.EvidenceDirect,
        "indirect" => SourceNames.EvidenceIndirect,
        "negative" => SourceNames.EvidenceNegative,
        _ => type,
    };
}

/// <summary>
/// One source's own coverage: the event types its citations drew on, with the
/// source's date, place and country side by side so a list can sort by them.
/// </summary>
public sealed record SourceCoverageEntry(
    Guid SourceId, string Title, IReadOnlyList<string> EventTypes,
    string? DateValue, string? DatePhrase, string? Place, string? Country)
{
    /// <summary>
    /// Computed on every read from the two stored strings, so the parsed columns always match the
    /// raw date; sorting a long list parses each entry again.
    /// </summary>
    public DateColumns Date => DateColumns.FromGedcom(DateValue, DatePhrase);
}
