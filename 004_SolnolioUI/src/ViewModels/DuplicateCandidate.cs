using Solnolio.Core.Names;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// A likely duplicate, as the add path tells it apart: a name and a life, and —
/// when the records have the parts — the parts, which let the search
/// rank by the parts rather than the words.
/// </summary>
public sealed record DuplicateCandidate(Guid Id, string Name, string Life, NameParts? Parts = null);
