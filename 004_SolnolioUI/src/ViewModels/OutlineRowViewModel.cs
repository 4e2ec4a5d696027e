using Avalonia;
using Solnolio.Core.Localization;
using Solnolio.Graph.Layout;
using Solnolio.UI.Controls;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One row of the outline tree: a person heading or an indented bullet.
/// </summary>
public sealed class OutlineRowViewModel
{
    public OutlineRowViewModel(OutlineRow row, string name, string? life, string? note, string heading = "")
    {
        Row = row;
        // A null name becomes an empty string, so bindings never see null here.
        Name = name ?? "";
        Life = life;
        Note = note;
        Heading = heading;
        // Each depth level adds 22 to the left margin only, so depth 2 gives a 44 left inset and
        // depth 0 gives none.
        Indent = new Thickness(row.Depth * 22.0, 0, 0, 0);
    }

    public OutlineRow Row { get; }
    public Guid PersonId => Row.PersonId;
    /// <summary>
    /// This is true only for rows of kind Header; every other kind, including Focus, counts as
    /// IsPerson.
    /// </summary>
    public bool IsHeader => Row.Kind == OutlineRowKind.Header;
    public bool IsPerson => !IsHeader;
    public bool IsFocus => Row.Kind == OutlineRowKind.Focus;
    public bool IsDuplicate => Row.IsDuplicate;
    public string Heading { get; }

    /// <summary>
    /// Tree-style number: the fold-out "+" on header rows, otherwise the row's
    /// number (blank when it has none).
    /// </summary>
    public string Number => Row.Kind == OutlineRowKind.Header
        ? "+"
        : Row.Number ?? "";

    public string Name { get; }
    public string? Life { get; }
    /// <summary>
    /// Only null hides the life dates; an empty string still counts as present.
    /// </summary>
    public bool HasLife => Life != null;
    public string? Note { get; }
    /// <summary>
    /// As with Life, an empty note still counts as present.
    /// </summary>
    public bool HasNote => Note != null;
    public Thickness Indent { get; }

    // ---- branch control (fold/extend) ----

    /// <summary>True when there is a branch toward this side to fold or extend.</summary>
    public bool HasToggle => Row.Toggle != TreeToggle.None;

    /// <summary>True on the side with hidden branch people: clicking extends them.</summary>
    public bool IsExpandToggle => Row.Toggle == TreeToggle.Expand;

    /// <summary>Hover text for the branch toggle: what a click does on this side.</summary>
    public string ToggleLabel => (Row.Toggle, Row.Branch) switch
    {
        (TreeToggle.Expand, TreeBranch.Ancestors) => Texts.Tree.ShowAncestors,
        (TreeToggle.Expand, _) => Texts.Tree.ShowDescendants,
        (_, TreeBranch.Ancestors) => Texts.Tree.HideAncestors,
        _ => Texts.Tree.HideDescendants,
    };

    /// <summary>Fold: hide this person's branch toward the toggled side. Expand: reveal branch people there.</summary>
    public TreeBranchRequest ToggleRequest
        => new(new TreeBranchKey(Row.PersonId, Row.Branch), Row.Toggle);
}
