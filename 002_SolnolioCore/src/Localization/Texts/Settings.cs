namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Entry texts for the settings: Title CategoryAppearance ... NothingYet
/// </summary>
public static class Settings
{

	/// <returns>"Settings" (Title)</returns>
	public static string Title => _area.Text(0);


	/// <returns>"Appearance" (CategoryAppearance)</returns>
	public static string CategoryAppearance => _area.Text(1);


	/// <returns>"Names" (CategoryNames)</returns>
	public static string CategoryNames => _area.Text(2);


	/// <returns>"Dates" (CategoryDates)</returns>
	public static string CategoryDates => _area.Text(3);


	/// <returns>"Places" (CategoryPlaces)</returns>
	public static string CategoryPlaces => _area.Text(4);


	/// <returns>"Media" (CategoryMedia)</returns>
	public static string CategoryMedia => _area.Text(5);


	/// <returns>"Family lines" (CategoryFamilyLines)</returns>
	public static string CategoryFamilyLines => _area.Text(6);


	/// <returns>"Research" (CategoryResearch)</returns>
	public static string CategoryResearch => _area.Text(7);


	/// <returns>"Privacy and living persons" (CategoryPrivacy)</returns>
	public static string CategoryPrivacy => _area.Text(8);


	/// <returns>"Workspaces" (CategoryWorkspaces)</returns>
	public static string CategoryWorkspaces => _area.Text(9);


	/// <returns>"Shortcuts" (CategoryShortcuts)</returns>
	public static string CategoryShortcuts => _area.Text(10);


	/// <returns>"Sync and sharing" (CategorySync)</returns>
	public static string CategorySync => _area.Text(11);


	/// <returns>"Databases" (CategoryDatabases)</returns>
	public static string CategoryDatabases => _area.Text(12);


	/// <returns>"About" (CategoryAbout)</returns>
	public static string CategoryAbout => _area.Text(13);


	/// <returns>"Settings categories": Name of the list of categories, read by screen readers. (Categories)</returns>
	public static string Categories => _area.Text(14);


	/// <returns>"Nothing to set here yet.": Shown in a settings category whose settings are not made yet. (NothingYet)</returns>
	public static string NothingYet => _area.Text(15);


	/// <summary>
	/// Keys and entries are parallel, indexes 0 to 15. "About" here is the category name, held
	/// under the key CategoryAbout; it is distinct from the About text in the research score area,
	/// which the class and key keep apart.
	/// </summary>
	internal static readonly TextArea _area = new TextArea(
		"Settings",
		new[]
		{
			"Title", "CategoryAppearance", "CategoryNames", "CategoryDates", "CategoryPlaces",
			"CategoryMedia", "CategoryFamilyLines", "CategoryResearch", "CategoryPrivacy",
			"CategoryWorkspaces", "CategoryShortcuts", "CategorySync", "CategoryDatabases",
			"CategoryAbout", "Categories", "NothingYet"
		},
		new[]
		{
			new TextEntry("Settings"),
			new TextEntry("Appearance"),
			new TextEntry("Names"),
			new TextEntry("Dates"),
			new TextEntry("Places"),
			new TextEntry("Media"),
			new TextEntry("Family lines"),
			new TextEntry("Research"),
			new TextEntry("Privacy and living persons"),
			new TextEntry("Workspaces"),
			new TextEntry("Shortcuts"),
			new TextEntry("Sync and sharing"),
			new TextEntry("Databases"),
			new TextEntry("About"),
			new TextEntry("Settings categories") { Note = "Name of the list of categories, read by screen readers." },
			new TextEntry("Nothing to set here yet.") { Note = "Shown in a settings category whose settings are not made yet." },
		});
}
