namespace Solnolio.Core.Records;

/// <summary>
/// One event that belongs to a couple, in isolation: the type and structured Place (what
/// to show) with the recorded original alongside.
/// </summary>
public sealed record CoupleEventRecord(
    Guid CoupleId,
    Guid EventId,
    string Type,
    string TypeName,
    bool Occurred,
    string? DateValue,
    string? DatePhrase,
    int? DateSort,
    int? DateMin,
    int? DateMax,
    string? Place,
    string? PlaceRecorded,
    string? PlaceSecond = null,
    string? PlaceNote = null,
    string? PlaceUnion = null,
    string? Description = null);

/// <summary>
/// One couple's record in its own language: the type, every event that belongs to the
/// couple in isolation, the notes, and the recorded status.
/// </summary>
public sealed record FamilyRecord(
    Guid CoupleId,
    string CoupleType,
    bool Locked,
    IReadOnlyList<CoupleEventRecord> Events,
    IReadOnlyList<NoteRecord> Notes,
    string? Status = null)
{
    /// <summary>The couple's state, derived from the recorded status and the events that happened.</summary>
    public CoupleState State(IEnumerable<PartnerDeath> deaths) =>
        CoupleStatuses.Derive(
            CoupleType,
            Status,
            Events.Where(e => e.Occurred).Select(e => new CoupleStatusEvent(e.Type, e.DateValue, e.DatePhrase, e.DateSort)),
            deaths);

    /// <summary>Whether the couple is married — a true MARR, or a couple assumed married.</summary>
    public bool IsMarried => CoupleType == "married"
        || Events.Any(e => e.Type == "MARR" && e.Occurred);
}
