namespace Solnolio.Core.Records;

/// <summary>The entity a picture is being shown or tagged for.</summary>
public sealed record MediaLinkTarget(string EntityType, Guid EntityId);

/// <summary>
/// A picture together with the link that ties it to an entity.
/// </summary>
public sealed record LinkedMedia(MediaListEntry Item, MediaLinkRecord Link);

/// <summary>
/// A picture of an event: one linked straight to it, or supporting it
/// through a citation - in which case the citation's source title and
/// page come along.
/// </summary>
public sealed record EventImage(
    Guid EventId,
    MediaListEntry Item,
    Guid? CitationId = null,
    string? SourceTitle = null,
    string? CitationPage = null)
{
    /// <summary>
    /// A direct link leaves CitationId null, so this is the only marker. SourceTitle and
    /// CitationPage may still be null either way.
    /// </summary>
    public bool IsFromCitation => CitationId != null;
}
