namespace Solnolio.UI.ViewModels;

using Solnolio.Core.Localization;
using Solnolio.Core.Names;

// A row of family children within an expanded family.
public sealed record FamilyChildRow(
    Guid PersonId,
    string Name,
    string Initials,
    string? Life,
    string? Label,
    bool IsWarning,
    IReadOnlyList<FamilyLink> Families,
    NameParts? Parts = null,
    PersonAvatar? Avatar = null,
    ChildOrderList? Order = null) : IOrderedChildRow
{
    // Exposes the sibling-position reorder controls for this row.
    public bool CanReorder => Order?.CanReorder ?? false;

    // Announces whether this child has life dates.
    public bool HasLife => Life is not null;

    // Announces whether this child has a relationship label.
    public bool HasLabel => Label is not null;

    // Announces whether this child has other parental families.
    public bool HasFamilies => Families.Count > 0;

    // Names the open control for this child.
    public string OpenName => Texts.Family.OpenNamed(Name);

    // Names the relationship control for this child.
    public string FamiliesName => Texts.Family.FamiliesOfNamed(Name);

    // Names the move control for this child.
    public string MoveName => Texts.Family.MoveNamed(Name);
}
