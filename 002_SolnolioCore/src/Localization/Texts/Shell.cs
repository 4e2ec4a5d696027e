/*
 * Supplies the English texts of the main window: the window bar and its menus, the status bar with
 * undo and redo, the crash dialog and the list of families. Properties read the shared TextArea
 * _area by index, using Text for fixed texts and Format where the entry has named placeholders, so
 * each index must equal the key's position in both arrays passed to the constructor. Many menu
 * items are a group of entries: the visible label, a Name entry read by screen readers, and
 * sometimes a Tip entry.
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

public static class Shell
{
	/// <summary>
	/// Per its note, MainMenu is a screen reader name for the sections in the window bar, not a
	/// visible label. SwitchDatabase at 3 is likewise the name of the database button.
	/// </summary>
	public static string MainMenu => _area.Text(0);
	/// <summary>
	/// Tools is the button beside the main menu. ToolsHeading at 2 is the heading inside the menu
	/// it opens, stored in capitals.
	/// </summary>
	public static string Tools => _area.Text(1);
	public static string ToolsHeading => _area.Text(2);
	public static string SwitchDatabase => _area.Text(3);
	public static string RecentDatabasesHeading => _area.Text(4);
	public static string NoRecentDatabases => _area.Text(5);
	/// <summary>
	/// The visible label at 6 ends in an ellipsis, and the Name entry at 7 is the same words
	/// without it. The Name entries at 7, 9, 11, 17, 20, 23, 26 and 29 all follow this pattern for
	/// their menu items.
	/// </summary>
	public static string NewDatabase => _area.Text(6);
	public static string NewDatabaseName => _area.Text(7);
	public static string OpenDatabase => _area.Text(8);
	public static string OpenDatabaseName => _area.Text(9);
	public static string ImportGedcom => _area.Text(10);
	public static string ImportGedcomName => _area.Text(11);
	/// <summary>
	/// The Tip entries at 13, 15, 18, 21 and 24 are one-line descriptions under a menu item, and
	/// each is written without a closing full stop.
	/// </summary>
	public static string OpenSample => _area.Text(12);
	public static string OpenSampleTip => _area.Text(13);
	public static string OpenLargeSample => _area.Text(14);
	public static string OpenLargeSampleTip => _area.Text(15);
	public static string ExportGedcom => _area.Text(16);
	public static string ExportGedcomName => _area.Text(17);
	public static string ExportGedcomTip => _area.Text(18);
	public static string ExportTreePackage => _area.Text(19);
	public static string ExportTreePackageName => _area.Text(20);
	public static string ExportTreePackageTip => _area.Text(21);
	public static string ExportWebsite => _area.Text(22);
	public static string ExportWebsiteName => _area.Text(23);
	public static string ExportWebsiteTip => _area.Text(24);
	public static string RenameDatabase => _area.Text(25);
	public static string RenameDatabaseName => _area.Text(26);
	/// <summary>
	/// CloseDatabase has no ellipsis and no Name entry, unlike the menu items around it, so its
	/// label serves alone.
	/// </summary>
	public static string CloseDatabase => _area.Text(27);
	public static string ManageDatabases => _area.Text(28);
	public static string ManageDatabasesName => _area.Text(29);
	public static string Settings => _area.Text(30);
	public static string LegendButton => _area.Text(31);
	/// <summary>
	/// Per its note, Working is shown in the status bar while the database is busy.
	/// </summary>
	public static string Working => _area.Text(32);
	/// <summary>
	/// The template is "Sync and sharing: {status}", the screen reader name of the sync button. Its
	/// note describes status as a sync status sentence, of the kind SettingsSync's SyncedAt text
	/// produces.
	/// </summary>
	public static string SyncButtonName(object status) => _area.Format(33, status);
	public static string Undo => _area.Text(34);
	public static string Redo => _area.Text(35);
	/// <summary>
	/// UndoTip and RedoTip wrap a change description as "Undo: {description}" and "Redo:
	/// {description}". That description is the same kind of text that SettingsSync.ConflictChange
	/// takes as its change.
	/// </summary>
	public static string UndoTip(object description) => _area.Format(36, description);
	public static string RedoTip(object description) => _area.Format(37, description);
	public static string UndoAnywayTitle => _area.Text(38);
	public static string RedoAnywayTitle => _area.Text(39);
	/// <summary>
	/// The template wraps description in double quotes, escaped as \" in the source, then warns
	/// that undoing replaces later changes. RedoConflict at 41 is the same with redo. With the
	/// titles at 38 and 39 and the buttons at 42 and 43, these form the undo-anyway and redo-anyway
	/// confirmations.
	/// </summary>
	public static string UndoConflict(object description) => _area.Format(40, description);
	public static string RedoConflict(object description) => _area.Format(41, description);
	public static string UndoAnyway => _area.Text(42);
	public static string RedoAnyway => _area.Text(43);
	public static string CouldNotUndo => _area.Text(44);
	public static string CouldNotRedo => _area.Text(45);
	/// <summary>
	/// UndoNoteWithKey names the user's undo key, such as Ctrl+Z. UndoNoteStatusBar at 47 has no
	/// placeholder and points to the Undo button in the status bar instead.
	/// </summary>
	public static string UndoNoteWithKey(object key) => _area.Format(46, key);
	public static string UndoNoteStatusBar => _area.Text(47);
	/// <summary>
	/// Per the notes, PictureDoneWithKey is the tooltip of Done in the media viewer, and
	/// PictureDoneStatusBar at 49 is its form for a user with no undo key.
	/// </summary>
	public static string PictureDoneWithKey(object key) => _area.Format(48, key);
	public static string PictureDoneStatusBar => _area.Text(49);
	public static string CrashTitle => _area.Text(50);
	/// <summary>
	/// The template holds report, the crash report file's path, after a blank line written as \n\n.
	/// CrashWithoutReport at 52 repeats the same first paragraph word for word, so an edit to that
	/// paragraph belongs in both entries.
	/// </summary>
	public static string CrashWithReport(object report) => _area.Format(51, report);
	public static string CrashWithoutReport => _area.Text(52);
	public static string CrashClose => _area.Text(53);
	/// <summary>
	/// Joins the two partners' names as "{first} &amp; {second}", in the order the arguments are
	/// given.
	/// </summary>
	public static string FamilyPartners(object first, object second) => _area.Format(54, first, second);
	/// <summary>
	/// Built with TextEntry.Plural from "{count} child" and "{count} children". The count is a long
	/// and is passed to Format unchanged.
	/// </summary>
	public static string FamilyChildren(long count) => _area.Format(55, count);

	/// <summary>
	/// Built from the area name "Shell", with 56 keys and 56 entries at indices 0 to 55. Unlike
	/// SettingsSync, every key here has a property of its own.
	/// </summary>
	internal static readonly TextArea _area = new TextArea("Shell",
		new string[]
		{
			"MainMenu", "Tools", "ToolsHeading", "SwitchDatabase", "RecentDatabasesHeading", "NoRecentDatabases",
			"NewDatabase", "NewDatabaseName", "OpenDatabase", "OpenDatabaseName", "ImportGedcom", "ImportGedcomName",
			"OpenSample", "OpenSampleTip", "OpenLargeSample", "OpenLargeSampleTip", "ExportGedcom", "ExportGedcomName",
			"ExportGedcomTip", "ExportTreePackage", "ExportTreePackageName", "ExportTreePackageTip", "ExportWebsite",
			"ExportWebsiteName", "ExportWebsiteTip", "RenameDatabase", "RenameDatabaseName", "CloseDatabase",
			"ManageDatabases", "ManageDatabasesName", "Settings", "LegendButton", "Working", "SyncButtonName", "Undo",
			"Redo", "UndoTip", "RedoTip", "UndoAnywayTitle", "RedoAnywayTitle", "UndoConflict", "RedoConflict",
			"UndoAnyway", "RedoAnyway", "CouldNotUndo", "CouldNotRedo", "UndoNoteWithKey", "UndoNoteStatusBar",
			"PictureDoneWithKey", "PictureDoneStatusBar", "CrashTitle", "CrashWithReport", "CrashWithoutReport",
			"CrashClose", "FamilyPartners", "FamilyChildren"
		},
		new TextEntry[]
		{
			new TextEntry("Main menu") { Note = "Screen reader name of the sections in the window bar (Person, Family, ...)." },
			new TextEntry("Tools") { Note = "The button beside the main menu that opens the tools." },
			new TextEntry("TOOLS") { Note = "Heading of the Tools menu, written in capitals." },
			new TextEntry("Switch database") { Note = "Screen reader name of the database button in the window bar." },
			new TextEntry("RECENT DATABASES") { Note = "Heading in the database menu, written in capitals." },
			new TextEntry("No recent databases yet."),
			new TextEntry("New database…"),
			new TextEntry("New database") { Note = "Screen reader name of the menu item New database…." },
			new TextEntry("Open database…"),
			new TextEntry("Open database") { Note = "Screen reader name of the menu item Open database…." },
			new TextEntry("Import GEDCOM…"),
			new TextEntry("Import GEDCOM") { Note = "Screen reader name of the menu item Import GEDCOM…." },
			new TextEntry("Open sample family"),
			new TextEntry("A made-up family for trying things out, without using real data"),
			new TextEntry("Open large sample family"),
			new TextEntry("100,000 made-up persons, for trying Ættir at full size. Made the first time, which takes a minute or so"),
			new TextEntry("Export GEDCOM…"),
			new TextEntry("Export GEDCOM") { Note = "Screen reader name of the menu item Export GEDCOM…." },
			new TextEntry("Write this tree as a GEDCOM file, for another genealogy program or website"),
			new TextEntry("Export tree package…"),
			new TextEntry("Export tree package") { Note = "Screen reader name of the menu item Export tree package…." },
			new TextEntry("Save the whole tree in one file, with its history and every media file, to move it to another computer or keep it safe. Open it again with Open database"),
			new TextEntry("Export website…"),
			new TextEntry("Export website") { Note = "Screen reader name of the menu item Export website…." },
			new TextEntry("Make a read-only website of the tree, with its pictures, to send to family, copy to a USB stick or put online. It opens in any web browser"),
			new TextEntry("Rename database…"),
			new TextEntry("Rename database") { Note = "Screen reader name of the menu item Rename database…." },
			new TextEntry("Close database"),
			new TextEntry("Manage databases…"),
			new TextEntry("Manage databases") { Note = "Screen reader name of the menu item Manage databases…." },
			new TextEntry("Settings") { Note = "The gear button in the window bar that opens the settings page." },
			new TextEntry("Legend of the family lines") { Note = "The status bar button that shows what the line and blood markers mean." },
			new TextEntry("Working…") { Note = "In the status bar while the database is busy." },
			new TextEntry("Sync and sharing: {status}", new string[] { "status" }) { Note = "Screen reader name of the sync button in the window bar, which opens Settings > Sync and sharing; status is a sentence such as Synced 22 Nov 2026 14:05." },
			new TextEntry("Undo") { Note = "Screen reader name of the undo button in the status bar." },
			new TextEntry("Redo") { Note = "Screen reader name of the redo button in the status bar." },
			new TextEntry("Undo: {description}", new string[] { "description" }) { Note = "Tooltip of the undo button; description is the change, such as Changed birth date of Nils Berg." },
			new TextEntry("Redo: {description}", new string[] { "description" }) { Note = "Tooltip of the redo button; description is the change, such as Changed birth date of Nils Berg." },
			new TextEntry("Undo anyway?"),
			new TextEntry("Redo anyway?"),
			new TextEntry("\"{description}\" touched data that has been changed again since. Undoing it now replaces those later changes.", new string[] { "description" }) { Note = "description is the change being undone." },
			new TextEntry("\"{description}\" touched data that has been changed again since. Redoing it now replaces those later changes.", new string[] { "description" }) { Note = "description is the change being redone." },
			new TextEntry("Undo anyway"),
			new TextEntry("Redo anyway"),
			new TextEntry("Could not undo"),
			new TextEntry("Could not redo"),
			new TextEntry("You can undo this with {key}.", new string[] { "key" }) { Note = "key is the user's undo key, such as Ctrl+Z." },
			new TextEntry("You can undo this with Undo in the status bar."),
			new TextEntry("Save how the picture is shown ({key} undoes it)", new string[] { "key" }) { Note = "Tooltip of Done in the media viewer; key is the user's undo key, such as Ctrl+Z." },
			new TextEntry("Save how the picture is shown (Undo in the status bar undoes it)") { Note = "Tooltip of Done in the media viewer when the user has no undo key." },
			new TextEntry("Ættir has to close"),
			new TextEntry("Something went wrong that Ættir cannot recover from. Everything saved before this is kept in the database; anything not yet saved in an open dialog is lost.\n\nThe details are written down in {report}, should you want to report the problem.", new string[] { "report" }) { Note = "report is the path of the crash report file." },
			new TextEntry("Something went wrong that Ættir cannot recover from. Everything saved before this is kept in the database; anything not yet saved in an open dialog is lost.\n\nThe details could not be written down."),
			new TextEntry("Close Ættir"),
			new TextEntry("{first} & {second}", new string[] { "first", "second" }) { Note = "A family in the list of families: the two partners' names, such as Sigrid Lund & Ingrid Dahl." },
			TextEntry.Plural("{count} child", "{count} children", new string[] { "count" }, "Under a family in the list of families.")
		});
}
