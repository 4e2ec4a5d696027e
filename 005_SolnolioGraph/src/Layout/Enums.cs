/*
 * Declares the fixed value sets that layout choices are made from. Most are stored as a byte, and
 * TreeHiddenRelatives alone is a bit set whose members combine.
 */
namespace Solnolio.Graph.Layout;

public enum CoupleKind : byte
{
    Unknown = 0,
    Married = 1,
    Partners = 2,
    Unmarried = 3,
}

public enum FanTextDirection : byte
{
    Along = 0,
    Across = 1,
}

public enum OutlineRowKind : byte
{
    Header = 0,
    Ancestor = 1,
    Sibling = 2,
    Focus = 3,
    Descendant = 4,
    Partner = 5,
    /// <summary>
    /// The values are explicit, so each member keeps its stored number whatever its place in the
    /// list.
    /// </summary>
    AncestorSibling = 6,
    OtherPartner = 7,
}

public enum OutlineSection : byte
{
    None = 0,
    Ancestors = 1,
    Siblings = 2,
}

public enum TreeBranch : byte
{
    Ancestors = 0,
    Descendants = 1,
    Siblings = 2,
    Partners = 3,
}

public enum TreeCardRole : byte
{
    Focus = 0,
    Ancestor = 1,
    Descendant = 2,
    Partner = 3,
    Sibling = 4,
    Relative = 5,
}

public enum TreeConnectorKind : byte
{
    Partner = 0,
    Family = 1,
    SiblingGroup = 2,
}

public enum TreeCoupleMark : byte
{
    None = 0,
    Separated = 1,
    Divorced = 2,
}

/// <summary>
/// Each member is its own bit, so values combine: Parents | Children is 5, and None (zero) means no
/// bit is set.
/// </summary>
[Flags]
public enum TreeHiddenRelatives : byte
{
    None = 0,
    Parents = 1,
    Partners = 2,
    Children = 4,
}

public enum TreeLineStyle : byte
{
    Solid = 0,
    Dashed = 1,
    Dotted = 2,
}

/// <summary>
/// This enum and the three that follow are int-backed, unlike the byte-backed ones around them.
/// </summary>
public enum TreeMove
{
    Left = 0,
    Right = 1,
    Up = 2,
    Down = 3,
}

public enum TreeOrientation
{
    Vertical = 0,
    Horizontal = 1,
}

public enum TreeParentRole : byte
{
    Parent = 0,
    Father = 1,
    Mother = 2,
}

public enum TreePictureSize
{
    None = 0,
    Small = 1,
    Large = 2,
}

public enum TreeSpacing
{
    Compact = 0,
    Symmetrical = 1,
}

public enum TreeToggle : byte
{
    None = 0,
    Collapse = 1,
    Expand = 2,
}
