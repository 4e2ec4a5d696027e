using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.UI.Services;

/// <summary>
/// What the maiden-name presenter is handed instead of the data layer itself: one delegate that reads a woman's surname family and her
/// parents' place timelines for a set of relatives, and one that gives the patronymic spellings learned so far. Where the data comes from, and
/// which person is open, stays the data layer's own business.
/// </summary>
public sealed record SurnameLookup(
    Func<IReadOnlyList<(Guid PersonId, RelationKind Kind)>, CancellationToken, Task<SurnameFamilyFacts>> ReadFamily,
    Func<PatronymicSpellings> LearnSpellings);
