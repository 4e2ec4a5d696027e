namespace Solnolio.Graph.Layout;

public static partial class TreeLayoutBuilder
{
    private sealed record ChildLink(int Node, Pedigree Pedigree, bool Uncertain);

    /// <summary>
    /// A person's children by one other parent, or by none. Partner is -1 when no partner is in
    /// view.
    /// </summary>
    private sealed class FamilyUnit
    {
        public FamilyUnit(int partner, Guid? coupleId, CoupleKind kind)
        {
            Partner = partner;
            CoupleId = coupleId;
            Kind = kind;
            // Filled by Families, then sorted in place, and later trimmed by OtherFamilies.
            Children = new();
        }
        public int Partner { get; }
        public Guid? CoupleId { get; }
        public CoupleKind Kind { get; }
        /// <summary>A partner worked out from a shared child, with no couple recorded.</summary>
        public bool Inferred { get; init; }
        /// <summary>The partner's own children, tied to this person by some other line.</summary>
        public bool PartnerOnly { get; init; }
        public List<ChildLink> Children { get; }
        public UnionRec? Union { get; set; }
    }
}
