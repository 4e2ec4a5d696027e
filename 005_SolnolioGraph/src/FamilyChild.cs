namespace Solnolio.Graph;

/// <summary>
/// One child of a <see cref="FamilyUnion"/>, with the Pedigree and status
/// of the link to them.
/// </summary>
public readonly record struct FamilyChild(Guid PersonId, Pedigree Pedigree, LinkStatus Status);
