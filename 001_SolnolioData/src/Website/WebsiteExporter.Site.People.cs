using Solnolio.Core.Names;

namespace Solnolio.Data.Website;

public sealed partial class WebsiteExporter
{
    private bool IsFilled(Guid id) => !_protected.Contains(id);

    private bool ShouldKeep(Guid id) => !_protected.Contains(id);

    /// <summary>
    /// Ties on the shown name are broken by birth date key, with null when the person has no birth.
    /// </summary>
    private (Guid Id, (NameParts Name, int? BirthDateSort) Details) SortKey(Guid id) => (id,
        (ShownName(id), _records[id].Birth is { Item1.DateSort: var sort } ? sort : null));
}
