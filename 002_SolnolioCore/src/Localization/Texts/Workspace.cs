/*
 * Provides the texts of the working area: the bar of open tabs, the split view with its left and
 * right panes and the link between them, and split view templates that can be applied, saved,
 * replaced and deleted. Each member passes a fixed index into _area, and that index is the text's
 * position in both lists below. The three members that take arguments fill named placeholders
 * through Format.
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

// Texts of the working area: its tabs and split view.
public static class Workspace
{
    /// <summary>
    /// The note asks for capitals. PaneLeft, PaneRight and TemplatesHeading carry the same note.
    /// </summary>
    public static string Heading => _area.Text(0);

    public static string OpenTabs => _area.Text(1);

    public static string NewTab => _area.Text(2);

    public static string CloseTab => _area.Text(3);

    /// <summary>
    /// The note says this menu item closes every tab except the one that was right-clicked.
    /// </summary>
    public static string CloseOtherTabs => _area.Text(4);

    /// <summary>
    /// The note says this button appears only when some tabs are out of view, and it opens a list
    /// of all tabs.
    /// </summary>
    public static string AllTabs => _area.Text(5);

    /// <summary>
    /// Index 6 labels the option that makes the right pane follow the record shown in the left
    /// pane. Index 7 is its tooltip, and FollowsLeftPane at 14 is the text shown while that link is
    /// on.
    /// </summary>
    public static string LinkPanes => _area.Text(6);

    public static string LinkPanesTip => _area.Text(7);

    /// <summary>
    /// Closing the split keeps only the left pane, as the tooltip at index 9 says.
    /// </summary>
    public static string CloseSplit => _area.Text(8);

    public static string CloseSplitTip => _area.Text(9);

    public static string SplitView => _area.Text(10);

    public static string SplitViewTip => _area.Text(11);

    public static string PaneLeft => _area.Text(12);

    public static string PaneRight => _area.Text(13);

    public static string FollowsLeftPane => _area.Text(14);

    /// <summary>
    /// Index 15 is shown for a section that has no content yet.
    /// </summary>
    public static string NotBuilt => _area.Text(15);

    public static string Templates => _area.Text(16);

    public static string TemplatesTip => _area.Text(17);

    public static string TemplatesHeading => _area.Text(18);

    /// <summary>
    /// Indexes 19 and 20 name the two shipped templates. The notes describe the pages each one
    /// places side by side.
    /// </summary>
    public static string TemplateResearchFocus => _area.Text(19);

    public static string TemplatePersonAndTree => _area.Text(20);

    /// <summary>
    /// Fills {left} and then {right} with the names of a template's two pages, for example "Sources
    /// beside Research".
    /// </summary>
    public static string TemplateSections(object left, object right) => _area.Format(21, left, right);

    /// <summary>
    /// The note says this item is turned off while the tab has only one pane, because there is no
    /// split to save.
    /// </summary>
    public static string SaveTemplate => _area.Text(22);

    public static string SaveTemplateTitle => _area.Text(23);

    public static string SaveTemplateHelp => _area.Text(24);

    /// <summary>
    /// Indexes 25 to 27 form the dialog shown when a new template has the same name as an existing
    /// one. The {name} placeholder takes the name as the user wrote it.
    /// </summary>
    public static string ReplaceTemplateTitle => _area.Text(25);

    public static string ReplaceTemplateMessage(object name) => _area.Format(26, name);

    public static string Replace => _area.Text(27);

    /// <summary>
    /// Indexes 28 to 30 label the delete action and its confirmation. The message tells the user
    /// that tabs already laid out with the template stay as they are.
    /// </summary>
    public static string DeleteTemplate => _area.Text(28);

    public static string DeleteTemplateTitle => _area.Text(29);

    public static string DeleteTemplateMessage(object name) => _area.Format(30, name);

    /// <summary>
    /// The 31 keys and 31 entries must stay in the same order as indexes 0 to 30 above. Inserting
    /// an entry in the middle would shift every later index and give the wrong text to each member
    /// after it.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "Workspace",
        [
            "Heading", "OpenTabs", "NewTab", "CloseTab", "CloseOtherTabs", "AllTabs",
            "LinkPanes", "LinkPanesTip", "CloseSplit", "CloseSplitTip", "SplitView",
            "SplitViewTip", "PaneLeft", "PaneRight", "FollowsLeftPane", "NotBuilt",
            "Templates", "TemplatesTip", "TemplatesHeading", "TemplateResearchFocus",
            "TemplatePersonAndTree", "TemplateSections", "SaveTemplate", "SaveTemplateTitle",
            "SaveTemplateHelp", "ReplaceTemplateTitle", "ReplaceTemplateMessage", "Replace",
            "DeleteTemplate", "DeleteTemplateTitle", "DeleteTemplateMessage",
        ],
        [
            new TextEntry("WORKSPACES") { Note = "Label at the start of the bar of open tabs, written in capitals." },
            new TextEntry("Open tabs") { Note = "Screen reader name of the list of tabs." },
            new TextEntry("New tab"),
            new TextEntry("Close tab"),
            new TextEntry("Close other tabs") { Note = "In a tab's right-click menu: closes every tab but this one." },
            new TextEntry("All open tabs") { Note = "Button at the end of the tabs, shown when some are out of view: opens a list of every tab." },
            new TextEntry("Link panes") { Note = "In split view: the right pane follows the left pane's record." },
            new TextEntry("The right pane follows the record in the left pane"),
            new TextEntry("Close split"),
            new TextEntry("Keep only the left pane"),
            new TextEntry("Split view"),
            new TextEntry("Show a second page beside this one"),
            new TextEntry("LEFT") { Note = "Small label over the left pane in split view, written in capitals." },
            new TextEntry("RIGHT") { Note = "Small label over the right pane in split view, written in capitals." },
            new TextEntry("Follows the left pane"),
            new TextEntry("This section is not built yet."),
            new TextEntry("Templates") { Note = "Button on the workspace bar: opens the list of split view templates." },
            new TextEntry("Lay this tab out as a split view"),
            new TextEntry("SPLIT VIEW TEMPLATES") { Note = "Heading of the list of templates, written in capitals." },
            new TextEntry("Research focus") { Note = "A shipped template: the person's citations beside their research tasks." },
            new TextEntry("Person and tree") { Note = "A shipped template: the person page beside the family tree." },
            new TextEntry("{left} beside {right}", ["left", "right"]) { Note = "Under a template's name: the pages of its left and right pane (Sources beside Research)." },
            new TextEntry("Save this split as a template…") { Note = "In the list of templates; off while the tab has one pane." },
            new TextEntry("Save as template"),
            new TextEntry("Saves the pages, the link and their panels, to use with any person."),
            new TextEntry("Replace template?"),
            new TextEntry("You already have a template named {name}. Replace it with this split?", ["name"]) { Note = "name is the template's name as the user wrote it." },
            new TextEntry("Replace"),
            new TextEntry("Delete template"),
            new TextEntry("Delete template?"),
            new TextEntry("Delete the template {name}? Tabs laid out with it stay as they are.", ["name"]) { Note = "name is the template's name as the user wrote it." },
        ]);
}
