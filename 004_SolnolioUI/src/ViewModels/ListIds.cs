using Solnolio.Core.Settings;

namespace Solnolio.UI.ViewModels;

/// <summary>Where a screen keeps the row chosen in one of its lists.</summary>
/// <remarks>
/// The pane's selection record (<see cref="SavedListPlace"/>) holds <b>several</b> rows. A screen whose list
/// holds one row asks one question — "which row is chosen" — so it reads the first of the selection, and
/// stores one. These are the two questions, asked the same way every time.
/// </remarks>
public static class ListIds
{
    /// <summary>The row last chosen in <paramref name="list"/> — null for a fresh screen, or an empty list.</summary>
    public static Guid? SelectedIn(this PaneViewModel pane, string list) =>
        pane.ListPlace(list) is { Selected: [var id, ..] } ? id : null;

    /// <summary>Record <paramref name="id"/> as the chosen row in <paramref name="list"/> — none chosen when null.</summary>
    public static void RememberSelected(this PaneViewModel pane, string list, Guid? id) =>
        pane.RememberSelection(list, id is { } row ? [row] : []);
}
