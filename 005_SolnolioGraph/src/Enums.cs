namespace Solnolio.Graph;

/// <summary>
/// The pedigree of a parent-child link: how a person came to be in that parent's care. Birth is the ordinary case.
/// </summary>
public enum Pedigree : byte
{
    Birth = 0,
    /// <summary>
    /// Under Blood traversal only Birth links are walked; BloodAndAdoption adds this one. Foster,
    /// Step and the rest are walked by neither.
    /// </summary>
    Adopted = 1,
    Foster = 2,
    Sealing = 3,
    Other = 4,
    /// <summary>
    /// Step was given the value after Other, so the numeric order is not a ranking of how close the
    /// link is.
    /// </summary>
    Step = 5,
    Guardian = 6,
}

/// <summary>
/// Whether a sibling pair shares both parents (Full) or one (Half). Mirrors Solnolio.LineageLink.LineageLinkKind's Siblings / HalfSiblings split.
/// </summary>
public enum SiblingKind : byte
{
    /// <summary>
    /// Zero, so an unset value means the sibling kind is not known, not that the pair is full
    /// siblings.
    /// </summary>
    Unknown = 0,
    Full = 1,
    Half = 2,
}

/// <summary>
/// Whether a link has been established, challenged, or disproved. Mirrors Solnolio.LineageLink.LinkState.
/// </summary>
public enum LinkStatus : byte
{
    /// <summary>
    /// Zero, so an unset status reads as not assessed rather than as proven.
    /// </summary>
    NotAssessed = 0,
    Proven = 1,
    Challenged = 2,
    Disproven = 3,
}

/// <summary>
/// Which links a traversal is willing to walk. <see cref="Blood"/> walks Birth links only (the Core's
/// BloodTraversal policy). <see cref="BloodAndAdoption"/> also walks Adopted links (BloodAndAdoption policy).
/// </summary>
public enum Traversal
{
    Blood,
    BloodAndAdoption,
}

/// <summary>Where a person who is not kin of ego's at all stands towards ego. It is the parent
/// (<see cref="ParentOfPartner"/>) or sibling (<see cref="SiblingOfPartner"/>) of ego's partner,
/// or the partner of ego's child (<see cref="PartnerOfChild"/>) or sibling
/// (<see cref="PartnerOfSibling"/>). Each is one marriage and one place away. The name is a single
/// word when the language has one, and honest built words when it does not. The sex of the
/// addressee rides on the call; the kind says from where.</summary>
public enum InLawKind
{
    ParentOfPartner,
    SiblingOfPartner,

    /// <summary>The spouse or partner of one's child ("Daughter-in-law", "Son-in-law").</summary>
    PartnerOfChild,

    /// <summary>The spouse or partner of one's sibling ("Brother-in-law", "Sister-in-law").</summary>
    PartnerOfSibling,
}

public enum Kinship : byte
{
    None = 0,
    Home = 1,
    Ancestor = 2,
    Descendant = 3,
    Blood = 4,
    Partner = 5,
}

public enum LineKind
{
    Direct = 0,
    Full = 1,
    Half = 2,
    Unknown = 3,
}

[Flags]
internal enum NodeFlags : byte
{
    None = 0,
    /// <summary>
    /// Flag values are powers of two and combine: Active | Virtual is 3.
    /// </summary>
    Active = 1,
    Virtual = 2,
}

public enum Sex : byte
{
    Unknown = 0,
    Male = 1,
    Female = 2,
    Other = 3,
}
