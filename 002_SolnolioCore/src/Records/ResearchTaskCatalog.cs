using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

/// <summary>Research tasks and the people attached to them, read together.</summary>
public sealed record ResearchTaskCatalog(
    IReadOnlyList<ResearchTaskEntry> Tasks,
    IReadOnlyDictionary<Guid, NameParts> Names)
{
    /// <summary>No tasks and no people.</summary>
    public static readonly ResearchTaskCatalog Empty = new(
        [], new Dictionary<Guid, NameParts>());
}
