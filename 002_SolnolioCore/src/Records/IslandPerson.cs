using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

/// <summary>One person in the search-and-tree feature's client cache: identity and year range only.</summary>
public sealed record IslandPerson(Guid Id, NameParts Name, int? BirthYear, int? DeathYear);
