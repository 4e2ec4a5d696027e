namespace Solnolio.Graph;

/// <summary>
/// One sibling, with the <see cref="Kind"/> of sibling they are.
/// <see cref="IsAdoptive"/> is true when the link between them is adoption.
/// </summary>
public readonly record struct FamilySibling(
    Guid PersonId, SiblingKind Kind, bool IsAdoptive, bool IsUncertain);
