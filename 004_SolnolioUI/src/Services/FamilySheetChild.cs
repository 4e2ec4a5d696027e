using Solnolio.Graph;

namespace Solnolio.UI.Services;

/// <summary>
/// A child of a sheet's family, with the kin phrase and the families the child
/// heads.
/// </summary>
public sealed record FamilySheetChild
{
    /// <summary>
    /// Families holds the families this child heads, and may be empty.
    /// </summary>
    public FamilySheetChild(FamilyUnitChild Child, string Kin, IReadOnlyList<FamilyUnit> Families)
    {
        this.Child = Child;
        this.Kin = Kin;
        this.Families = Families;
    }

    public FamilyUnitChild Child { get; }
    public string Kin { get; }
    public IReadOnlyList<FamilyUnit> Families { get; }
}
