using System.Globalization;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The words a task row answers with, apart from the view holding them.
/// </summary>
public static class ResearchTaskText
{
    /// <summary>What kind of thing a task row is a link to.</summary>
    public static string Kind(string entityType) => entityType switch
    {
        "person" => Texts.Common.Person,
        "couple" => Texts.Common.Family,
        "parent_child" => Texts.Research.KindParents,
        "event" => Texts.Common.Event,
        "place" => Texts.Common.Place,
        "repository" => Texts.Common.Repository,
        "source" => Texts.Common.Source,
        "citation" => Texts.Common.Citation,
        "media" => Texts.Common.Media,
        _ => entityType
    };

    /// <summary>The names of the people joined with "and".</summary>
    public static string And(IEnumerable<string> names)
    {
        // Names are joined left to right, so three names nest as AndJoin(AndJoin(a, b), c); one
        // name comes back as it is.
        string? result = null;
        foreach (string name in names)
            result = result is null ? name : Texts.Research.AndJoin(result, name);
        // No names gives an empty string, never null.
        return result ?? "";
    }

    /// <summary>What a record is, said where the record could not be - by who it is about.</summary>
    public static string Link(ResearchTaskLink link, IReadOnlyDictionary<Guid, NameParts> names,
        Func<string, string?>? eventType = null)
    {
        // A person with no known name is still counted, as the unknown-person text, so the number
        // of people stays right.
        string about = And(link.Persons.Select(
            id => names.TryGetValue(id, out var parts) ? PersonText.Name(parts) : Texts.Research.UnknownPerson)),
            eventName = link.EventType is null ? null : eventType?.Invoke(link.EventType) ?? link.EventType;

        // A person or couple link is named only by its people; an event falls back to its type,
        // then to the plain word for an event, when no people are linked.
        return link.EntityType switch
        {
            "person" or "couple" => about,
            "event" => about.Length > 0 ? Texts.Research.EventOf(eventName, about) : eventName ?? Texts.Common.Event,
            "parent_child" => link.Persons.Count > 0 && names.TryGetValue(link.Persons[0], out var child)
                ? Texts.Research.ParentsOf(PersonText.Name(child))
                : Texts.Research.KindParents,
            _ => string.IsNullOrWhiteSpace(link.Title) ? Kind(link.EntityType) : link.Title!,
        };
    }

    /// <summary>The name of the person a link is about, for opening the person and nothing else.</summary>
    public static NameParts? PersonName(ResearchTaskLink link, IReadOnlyDictionary<Guid, NameParts> names)
        => link.EntityType == "person" && names.TryGetValue(link.EntityId, out var parts) ? parts : null;

    /// <summary>
    /// The fixed keys come first; a gap tied to a source is worded by that source before its key is
    /// looked up as a field; anything else is a missing source for its event.
    /// </summary>
    public static string GapLabel(ResearchGap gap, Func<string, string?>? eventType = null) => gap.Key switch
    {
        "birth_date" => Texts.Research.GapBirthDate,
        "birth_place" => Texts.Research.GapBirthPlace,
        "father" => Texts.Research.GapFather,
        "mother" => Texts.Research.GapMother,
        "death_date" => Texts.Research.GapDeathDate,
        "death_place" => Texts.Research.GapDeathPlace,
        "partner" => Texts.Research.GapPartner,
        _ when gap.SourceId is not null => Texts.Research.GapLookIn(SourceName(gap)),
        _ when ResearchGapKinds.FieldOf(gap.Key) is (var field, _) => field switch
        {
            ResearchField.Date => Texts.Research.GapDateOf(EventWords(gap, eventType)),
            ResearchField.Place => Texts.Research.GapPlaceOf(EventWords(gap, eventType)),
            ResearchField.Value => Capitalize(EventWords(gap, eventType)),
            ResearchField.GivenName => Texts.Common.GivenNames,
            _ => Texts.Common.Surname,
        },
        _ => Texts.Research.GapSourceFor(EventWords(gap, eventType)),
    };

    /// <summary>
    /// What a field is, said about one person. <paramref name="subject"/> names the event and
    /// the person when the address is a fact - <c>the birth date of Carl</c>, not the bare
    /// "Date of birth". <paramref name="hasValue"/> says the tree records something already,
    /// so that it is being checked and not filled.
    /// </summary>
    public static string FieldTitle(ResearchField field, string name, string? subject, bool hasValue)
    {
        // The subject is trimmed and lower-cased to sit inside a sentence, and blank counts as
        // none.
        string? about = string.IsNullOrWhiteSpace(subject) ? null : subject.Trim().ToLower(CultureInfo.CurrentCulture);
        return field switch
        {
            ResearchField.Date => about is null
                ? hasValue ? Texts.Research.FieldExactDate(name) : Texts.Research.FieldDate(name)
                : hasValue ? Texts.Research.FieldExactDateOf(about, name) : Texts.Research.FieldDateOf(about, name),
            ResearchField.Place => about is null
                ? hasValue ? Texts.Research.FieldIdentifyPlace(name) : Texts.Research.FieldPlace(name)
                : hasValue ? Texts.Research.FieldIdentifyPlaceOf(about, name) : Texts.Research.FieldPlaceOf(about, name),
            ResearchField.Value => about is null ? Texts.Research.FieldValue(name) : Texts.Research.FieldValueOf(about, name),
            ResearchField.GivenName => Texts.Research.FieldGivenNames(name),
            _ => Texts.Research.FieldSurname(name),
        };
    }

    /// <summary>
    /// What a recorded value is, when that is what is being checked.
    /// </summary>
    public static string FieldDescription(string recorded) => Texts.Research.FieldDescription(recorded.Trim());

    /// <summary>
    /// Only the first character is raised; an empty text comes back unchanged.
    /// </summary>
    private static string Capitalize(string text)
        => text.Length == 0 ? text : char.ToUpper(text[0], CultureInfo.CurrentCulture) + text[1..];

    /// <summary>
    /// Cases are in the same order as GapLabel, so a gap's label and title always speak of the same
    /// thing.
    /// </summary>
    public static string GapTitle(ResearchGap gap, string name, Func<string, string?>? eventType = null) => gap.Key switch
    {
        "birth_date" => Texts.Research.TitleBirthDate(name),
        "birth_place" => Texts.Research.TitleBirthPlace(name),
        "father" => Texts.Research.TitleFather(name),
        "mother" => Texts.Research.TitleMother(name),
        "death_date" => Texts.Research.TitleDeathDate(name),
        "death_place" => Texts.Research.TitleDeathPlace(name),
        "partner" => Texts.Research.TitlePartner(name),
        _ when gap.SourceId is not null => Texts.Research.TitleFindIn(name, SourceName(gap)),
        _ when ResearchGapKinds.FieldOf(gap.Key) is (var field, _) =>
            FieldTitle(field, name, gap.EventType is null ? null : EventName(gap, eventType), hasValue: false),
        _ => gap.EventYear is { } year
            ? Texts.Research.TitleSourceYear(EventName(gap, eventType), name, year)
            : Texts.Research.TitleSource(EventName(gap, eventType), name),
    };

    /// <summary>
    /// A blank source title gives way to the event year, then to a plain "the source".
    /// </summary>
    private static string SourceName(ResearchGap gap) => !string.IsNullOrWhiteSpace(gap.SourceTitle)
        ? gap.SourceTitle!.Trim() : gap.EventYear is { } year ? Texts.Research.SourceOfYear(year) : Texts.Research.TheSource;

    /// <summary>
    /// The event, named plainly and with its year when there is one - <c>birth 1732</c>. It is
    /// lower-cased because every form leads with it: "date of birth", "birth certificate".
    /// </summary>
    private static string EventWords(ResearchGap gap, Func<string, string?>? eventType)
        => gap.EventYear is { } year ? Texts.Research.EventYear(EventName(gap, eventType), year)
            : EventName(gap, eventType);

    /// <summary>
    /// A missing event type becomes empty and is still passed to the lookup; its result, or the raw
    /// type, is lower-cased.
    /// </summary>
    private static string EventName(ResearchGap gap, Func<string, string?>? eventType)
    {
        string type = gap.EventType ?? "";
        return (eventType?.Invoke(type) ?? type).ToLower(CultureInfo.CurrentCulture);
    }

    /// <summary>Where a citation says it is from - the source, and the page if there is one.</summary>
    public static string Citation(ResearchTaskCitation citation)
        => string.IsNullOrWhiteSpace(citation.Page)
            ? citation.SourceTitle
            : citation.SourceTitle + ", " + citation.Page;

    /// <summary>
    /// The time is shown in the local zone, so a moment near midnight may show a different day than
    /// in UTC.
    /// </summary>
    public static string Day(DateTimeOffset time) => time.ToLocalTime().ToString("d MMM yyyy", CultureInfo.CurrentCulture);
}
