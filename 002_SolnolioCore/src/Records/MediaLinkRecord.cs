/*
 * Immutable record linking a media item to one entity, identified by its type string and id, with
 * optional extra details.
 */
using Solnolio.Core.Media;

namespace Solnolio.Core.Records;

/// <summary>
/// Only the first five values are required; every later detail, including the crop region, defaults
/// to null when omitted.
/// </summary>
public sealed record MediaLinkRecord(
    Guid Id,
    string EntityType,
    Guid EntityId,
    string Caption,
    bool IsPrimary,
    string? EventType = null,
    IReadOnlyList<Guid>? Persons = null,
    string? DateValue = null,
    string? DatePhrase = null,
    string? Title = null,
    string? Detail = null,
    Guid? SourceId = null,
    MediaCrop? Region = null);
