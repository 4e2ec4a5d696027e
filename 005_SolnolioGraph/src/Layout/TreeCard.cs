/*
 * Describes one positioned card of a laid-out tree: the person it shows, its row and X/Y position,
 * its role, and toggle states for the ancestor, descendant, sibling and partner branches. Each
 * HasMore property is true only when its toggle equals TreeToggle.Expand. ToggleFor maps a branch
 * to its toggle and sends any value other than Ancestors, Descendants or Siblings to the partner
 * toggle. Init-only members such as X, Y and Placeholder can be set at creation or in a copy made
 * with a with expression.
 */
namespace Solnolio.Graph.Layout;
public sealed record TreeCard
{
    public TreeCard(
        int Id,
        Guid PersonId,
        int Row,
        double X,
        double Y,
        TreeCardRole Role,
        bool IsDuplicate,
        TreeToggle AncestorToggle,
        TreeToggle DescendantToggle,
        IReadOnlyList<Pedigree> ParentLines,
        Pedigree? ShownParentLine)
    {
        this.Id = Id;
        this.PersonId = PersonId;
        this.Row = Row;
        this.X = X;
        this.Y = Y;
        this.Role = Role;
        this.IsDuplicate = IsDuplicate;
        this.AncestorToggle = AncestorToggle;
        this.DescendantToggle = DescendantToggle;
        this.ParentLines = ParentLines;
        this.ShownParentLine = ShownParentLine;
    }

    /// <summary>
    /// Id is an int kept apart from the Guid PersonId, so two cards can share a PersonId and still
    /// differ by Id.
    /// </summary>
    public int Id { get; }
    public Guid PersonId { get; }
    public int Row { get; }
    public double X { get; init; }
    public double Y { get; init; }
    public TreeCardRole Role { get; }
    public bool IsDuplicate { get; }
    public TreeToggle AncestorToggle { get; }
    public TreeToggle DescendantToggle { get; }
    public IReadOnlyList<Pedigree> ParentLines { get; }
    public Pedigree? ShownParentLine { get; }

    /// <summary>Whether the ancestor toggle offers to expand.</summary>
    public bool HasMoreAncestors => AncestorToggle == TreeToggle.Expand;
    /// <summary>Whether the descendant toggle offers to expand.</summary>
    public bool HasMoreDescendants => DescendantToggle == TreeToggle.Expand;

    public TreePartnerChoice? Partners { get; init; }
    public TreeToggle SiblingToggle { get; init; }
    /// <summary>
    /// Defaults to true, so a card that never sets it reports its siblings on the left.
    /// </summary>
    public bool SiblingsLeft { get; init; } = true;
    /// <summary>Whether the sibling toggle offers to expand; the side is <see cref="SiblingsLeft"/>.</summary>
    public bool HasMoreSiblings => SiblingToggle == TreeToggle.Expand;
    public TreeToggle PartnerToggle { get; init; }
    public bool HasMorePartners => PartnerToggle == TreeToggle.Expand;
    public TreeHiddenRelatives HiddenRelatives { get; init; }
    public bool IsDirectLine { get; init; }

    /// <summary>Non-<see langword="null"/> for a placeholder card.</summary>
    public TreePlaceholder? Placeholder { get; init; }
    public bool IsPlaceholder => Placeholder is not null;

    /// <summary>The toggle of the given <see cref="TreeBranch"/>.</summary>
    public TreeToggle ToggleFor(TreeBranch branch) => branch switch
    {
        TreeBranch.Ancestors => AncestorToggle,
        TreeBranch.Descendants => DescendantToggle,
        TreeBranch.Siblings => SiblingToggle,
        _ => PartnerToggle
    };
}
