namespace Solnolio.Graph;

/// <summary>
/// One parent, with the Pedigree and status of the link to them.
/// </summary>
public readonly record struct FamilyParent(Guid PersonId, Pedigree Pedigree, LinkStatus Status);
