namespace Solnolio.Graph;

/// <summary>
/// The in-law relationships read from how many generations a relative is from
/// each side of a relationship.
/// </summary>
public static class InLaws
{
    /// <summary>Null when <paramref name="relative"/> isn't an in-law of b's</summary>
    public static InLawKind? PartnerOfRelative(Relationship relative) =>
        relative.GenerationsFromA == 0 && relative.GenerationsFromB == 1 ? InLawKind.PartnerOfChild
        : relative.GenerationsFromA == 1 && relative.GenerationsFromB == 1 ? InLawKind.PartnerOfSibling
        : null;

    /// <summary>Null when <paramref name="relative"/> isn't an in-law of a's</summary>
    public static InLawKind? RelativeOfPartner(Relationship relative) =>
        relative.GenerationsFromA != 1 ? null
        : relative.GenerationsFromB == 0 ? InLawKind.ParentOfPartner
        : relative.GenerationsFromB == 1 ? InLawKind.SiblingOfPartner
        : null;
}
