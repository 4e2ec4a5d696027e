using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

/// One vital event of a person, ready for comparison against that event of another
public sealed record DuplicateEvent(int? Min, int? Max, bool IsDay, bool IsSubstitute, Guid? PlaceId, string? PlaceText);

/// <summary>
/// Everything needed to compare one person against another, including the ids of parents and
/// partners.
/// </summary>
public sealed record DuplicatePersonFacts(
    Guid PersonId,
    IReadOnlyList<NameParts> Names,
    string? Sex,
    DuplicateEvent? Birth,
    DuplicateEvent? Death,
    IReadOnlyList<Guid> Parents,
    IReadOnlyList<Guid> Partners);
