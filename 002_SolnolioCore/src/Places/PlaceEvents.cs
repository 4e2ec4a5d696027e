namespace Solnolio.Core.Places;

/// <summary>
/// A person's life events at one place — the place's record of the visit. The disk shape:
/// when a pack's places were extracted from the people, the link is a denormalization of the
/// citation, not a separate fact, so no link id rides along — the parts are the parts.
/// </summary>
public sealed record PlaceEventRecord(
    Guid EventId,
    string Type,
    string TypeName,
    string? DateValue,
    string? DatePhrase,
    int? DateSort,
    Guid PlaceId,
    string? PlaceRecorded,
    IReadOnlyList<Guid> Persons);

/// <summary>The events of one place and the total matching the filter before the limit.</summary>
public sealed record PlaceEvents(
    IReadOnlyList<PlaceEventRecord> Events,
    int Total)
{
    /// <summary>No events and no count — the empty answer without a fresh listing to pass.</summary>
    public static PlaceEvents Empty { get; } = new([], 0);
}
