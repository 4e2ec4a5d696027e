/*
 * Supplies the four English texts of the workspace settings, a label and a help line each for
 * showing the workspace bar and for reopening tabs, read from _area by index 0 to 3.
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

public static class SettingsWorkspaces
{
	public static string ShowBar => _area.Text(0);
	public static string ShowBarHelp => _area.Text(1);
	public static string ReopenTabs => _area.Text(2);
	public static string ReopenTabsHelp => _area.Text(3);

	internal static readonly TextArea _area = new TextArea("SettingsWorkspaces",
		new string[] { "ShowBar", "ShowBarHelp", "ReopenTabs", "ReopenTabsHelp" },
		new TextEntry[]
		{
			new TextEntry("Show the workspace bar"),
			new TextEntry("Tabs and split view. While hidden, the tab shortcuts are off."),
			new TextEntry("Reopen tabs"),
			new TextEntry("Each database keeps its own tabs.")
		});
}
