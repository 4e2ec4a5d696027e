namespace Solnolio.Core.Records;

/// <summary>
/// A row of the event_types reference table. IsAttribute separates the attribute group from
/// conclusion events; Category is only meaningful for conclusion events.
/// </summary>
public sealed record EventTypeRecord(
    string Code,
    string Name,
    bool IsAttribute,
    string? Category,
    string ParticipationMode, // individual | couple | group
    bool IsBuiltin,
    int SortOrder)
{
    /// <summary>
    /// ParticipationMode is compared exactly, so a value in another case or with spaces matches
    /// none of IsCouple, IsIndividual or IsGroup.
    /// </summary>
    public bool IsCouple => ParticipationMode == "couple";
    public bool IsIndividual => ParticipationMode == "individual";

    /// <summary>Recorded like a group membership (a named place) rather than an event instance.</summary>
    public bool IsGroup => ParticipationMode == "group";

    /// <summary>
    /// Whether the event may be recorded as an assertion that it did not happen. Attributes
    /// (OCCU, RESI) and the vital events BIRT and DEAT never take the marker; every other
    /// event type does.
    /// </summary>
    public bool CanBeRecordedAsNotHappened => !IsAttribute && Code is not ("BIRT" or "DEAT");

    /// <summary>
    /// Unclassified free-form types that need a descriptor to be meaningful. GEDCOM's EVEN/FACT
    /// are nameless buckets, so when one is recorded the user is invited to say what it was.
    /// </summary>
    public bool NeedsDescriptor => Code is "EVEN" or "FACT";
}
