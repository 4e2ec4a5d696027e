namespace Solnolio.UI.ViewModels;

/// <summary>
/// What a page can do about the panels around it. A page surface owns
/// the panels — the rail on its left, the
/// outline and search on its right; a page VIEW keeps this interface with
/// the page CONTENT, because what a page can reveal belongs beside what
/// the page is made of, not in the surface that hosts it (the content
/// moved into a view, so the panel state did too). One
/// interface because they are one behaviour, and a command that launches a
/// tool has to find the open page's panels through it: the search button
/// switches from the welcome page to a person record, and the search box
/// must really be on screen when the user starts typing.
/// </summary>
public interface IPagePanels
{
    /// <summary>Collapses or expands the panel on the page's left (+/-, Ctrl+Left).</summary>
    bool ToggleLeftPanel() => false;

    /// <summary>Collapses or expands the panel on the page's right (+/-, Ctrl+Right).</summary>
    bool ToggleRightPanel() => false;

    /// <summary>
    /// Whether the left panel is open (the rail), or <c>null</c> when
    /// the page has no such panel. A command that lands the user on the
    /// page — a search result opening its record — restores a panel someone
    /// hid earlier first, or the result would be opened but not visible.
    /// </summary>
    bool? LeftPanelOpen => null;

    /// <summary>Whether the right panel is open (the outline); null when there is none.</summary>
    bool? RightPanelOpen => null;

    /// <summary>
    /// Opens the search panel and focuses its box (Ctrl+F's changed
    /// meaning). False when the page has no search panel.
    /// </summary>
    bool RevealSearch() => false;
}
