using Solnolio.Core.Dates;
using Solnolio.Core.Media;
using Solnolio.Core.Names;
using Solnolio.Core.Places;

namespace Solnolio.Core.Records;

/// <summary>
/// One row of Records output for the right branch panel: the metadata for the
/// media item at the cursor. <paramref name="PlaceRecorded"/> is the
/// verbatim place reading that produced the exact <paramref name="Place"/>
/// coordinates.
/// </summary>
public sealed record MediaRecord(
    Guid Id,
    string Type,
    string Title,
    string Description,
    string? DateValue,
    string? DatePhrase,
    string? Place,
    IReadOnlyList<MediaFileRecord> Files,
    IReadOnlyList<MediaLinkRecord> Links,
    long CreatedAt,
    bool Locked,
    IReadOnlyList<MediaCollectionRecord>? Collections = null,
    IReadOnlyDictionary<Guid, NameParts>? Names = null,
    // Verbatim place reading (cached `media.place_recorded`); absent until recorded.
    string? PlaceRecorded = null);

/// <summary>Display settings to persist for one derivative file.</summary>
public sealed record MediaDisplayInput(Guid FileId, MediaDisplay Display);

/// <summary>Brightness/contrast levels to persist for one derivative file.</summary>
public sealed record MediaLevelsInput(Guid FileId, double Brightness, double Contrast);

/// <summary>Input for recording a new media item.</summary>
public sealed record MediaInput(
    string Title,
    string? Description,
    DateColumns? Date = null,
    string? Place = null,
    PlaceReading? PlaceReading = null);

/// <summary>
/// The batch write-surface from the Records right panel: date, place and
/// description that populate a batch.
/// </summary>
public sealed record MediaBatchInput(
    DateColumns? Date = null,
    string? Place = null,
    string? Description = null)
{
    /// <summary>True when no field is set — there is nothing to capture yet.</summary>
    public bool IsEmpty =>
        (Date is null || Date.IsEmpty) &&
        string.IsNullOrWhiteSpace(Place) &&
        string.IsNullOrWhiteSpace(Description);
}
