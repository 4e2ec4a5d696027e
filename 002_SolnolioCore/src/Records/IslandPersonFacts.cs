using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

/// <summary>
/// Everything the search-and-tree feature knows about one person: the identity joined
/// with its facts (named Places, years, sort bounds).
/// </summary>
public sealed record IslandPersonFacts(
    Guid Id,
    NameParts Name,
    int? BirthYear,
    int? DeathYear,
    int? FirstSort,
    int? LastSort,
    IReadOnlyList<(string Pool, string Display)> Places,
    long AddedAt);
