using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One person in an island table's group column: name and
/// life-years, not a count — how one person holds together all by
/// themselves is what decides whether the group stands.
/// </summary>
public sealed record IslandPersonChip(Guid Id, NameParts Name, string? Life)
{
    /// <summary>
    /// Life is null when there are no years to show, and the view uses this flag to hide the years.
    /// </summary>
    public bool HasLife => Life is not null;
}
