/*
 * Holds the English texts of the Settings page's database cards, each under a key, in one
 * TextArea. The area covers the main database buttons, the open tree's details, the recent list,
 * backups, the second backup place and deleted databases. Each public member reads one entry by
 * its position. Plain labels come back as strings through Text. Texts with a placeholder are
 * filled by Format with the value the caller passes.
 */
using System.Runtime.CompilerServices;

namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// The database cards of the Settings page: the main columns, the backups card and the deleted databases card.
/// </summary>
public static class SettingsDatabases
{
    /// <summary>
    /// The area name, the key array and the entry array line up by position: key n, entry n and the
    /// property that passes n belong together. The properties here use positions 0 through 67. When
    /// adding a text, append its key and entry at the same place in both arrays and give its
    /// property the matching number. Inserting one in the middle would shift every later position.
    /// </summary>
    internal static readonly TextArea _area = new TextArea("SettingsDatabases", new[]
    {
        "NewDatabase", "NewDatabaseName", "OpenDatabase", "OpenDatabaseName", "ImportGedcom", "ExportGedcom",
        "ExportGedcomTip", "ExportTreePackage", "ExportTreePackageTip", "ExportWebsite", "ExportWebsiteTip",
        "ReopenLast", "ReopenLastHelp", "ThisTree", "ThisTreeHelp", "Submitter", "SubmitterHelp", "Email",
        "EmailHelp", "EmailName", "AddressHelp", "AddressName", "Phone", "PhoneName", "DataLanguage",
        "DataLanguageHelp", "Copyright", "CopyrightHelp", "Discard", "Recent", "RecentEmpty", "Open", "OpenNamed",
        "RemoveFromList", "FileKept", "MoveToDeleted", "DeleteNamed", "Backups", "BackUpAutomatically",
        "BackUpAutomaticallyHelp", "BackupsToKeep", "BackupsToKeepHelp", "BackupsOf", "MakingBackup",
        "BackUpNow", "OpenBackupsFolder", "OpenBackupsFolderName", "NoBackups", "BeforeRestore",
        "BeforeRestoreTip", "RestoreBackupFrom", "Restore", "Deleted", "DeletedEmpty", "DeletedAt",
        "RestoreNamed", "DeleteForGood", "DeleteAllHelp", "DeleteAllForGood", "SecondPlace", "SecondPlaceHelp",
        "NoSecondPlace", "ChooseSecondPlace", "ChooseSecondPlaceName", "ClearSecondPlace", "ClearSecondPlaceTip",
        "InSecondPlace", "InSecondPlaceTip"
    }, new TextEntry[]
    {
        new("New…") { Note = "Button that makes a new database. Kept short so the row of buttons fits." },
        new("New database") { Note = "Read by screen readers and shown as the tooltip of the button New…." },
        new("Open…") { Note = "Button that opens a database or a tree package. Kept short so the row of buttons fits." },
        new("Open database") { Note = "Read by screen readers and shown as the tooltip of the button Open…." },
        new("Import GEDCOM…"),
        new("Export GEDCOM…"),
        new("Write this tree as a GEDCOM file, for another genealogy program or website"),
        new("Export tree package…"),
        new("Save the whole tree in one file, with its history and every media file, to move it to another computer or keep it safe. Open it again with Open database"),
        new("Export website…"),
        new("Make a read-only website of the tree, with its pictures, to send to family, copy to a USB stick or put online. It opens in any web browser"),
        new("Reopen the last database"),
        new("Open the database you used last when Ættir starts."),
        new("THIS TREE") { Note = "Group heading, in capitals like the other group headings here: the open family tree's own details." },
        new("Written in every GEDCOM file made from this tree."),
        new("Submitter") { Note = "Who compiled the family tree, as written in GEDCOM files." },
        new("Your name, or the name the tree is shared under."),
        new("Email"),
        new("Optional."),
        new("Submitter's email") { Note = "Read by screen readers." },
        new("Optional."),
        new("Submitter's address") { Note = "Read by screen readers." },
        new("Phone"),
        new("Submitter's phone") { Note = "Read by screen readers." },
        new("Language of the data"),
        new("The language most notes are written in."),
        new("Copyright"),
        new("A line about who holds the rights to the tree, written in the files made from it."),
        new("Discard") { Note = "Throws away the changes not saved." },
        new("RECENT DATABASES") { Note = "Group heading, in capitals like the other group headings here." },
        new("Databases you create or open appear here."),
        new("Open") { Note = "A button opening a database." },
        new("Open {name}", "name") { Note = "Read by screen readers; name is a database's name." },
        new("Remove from list"),
        new("The database file is kept"),
        new("Move to Deleted databases"),
        new("Delete {name}", "name") { Note = "Read by screen readers; name is a database's name." },
        new("BACKUPS") { Note = "Group heading, in capitals like the other group headings here." },
        new("Back up automatically"),
        new("Saved when a database opens and its last backup is a day old. Keep copies elsewhere too."),
        new("Backups to keep"),
        new("For each database. The oldest are removed first."),
        new("Backups of {name}", "name") { Note = "name is the open database's name." },
        new("Making a backup…"),
        new("Back up now"),
        new("Open folder") { Note = "Button that opens the folder this database's backups are kept in, in the system's file manager." },
        new("Open the folder the backups are kept in") { Note = "Read by screen readers and shown as the tooltip of the button Open folder." },
        new("No backups of this database yet."),
        new("Before restore") { Note = "A label on a backup made just before another backup was restored." },
        new("The database as it was just before a backup was restored"),
        new("Restore the backup from {when}", "when") { Note = "Read by screen readers; when is the date and time the backup was made." },
        new("Restore") { Note = "A button restoring a backup or a deleted database." },
        new("DELETED DATABASES") { Note = "Group heading, in capitals like the other group headings here." },
        new("Deleted databases are kept here, with their media, until you delete them for good."),
        new("Deleted {when:g}", "when") { Note = "when is the date and time the database was deleted." },
        new("Restore {name}", "name") { Note = "Read by screen readers; name is a deleted database's name." },
        new("Delete for good"),
        new("Removes every database above, with its media, from this device."),
        new("Delete all for good"),
        new("Second backup place"),
        new("Every backup, with media, is also copied here: another disk or a cloud folder."),
        new("None") { Note = "No second backup place is chosen." },
        new("Choose…") { Note = "A button: choose the second backup place." },
        new("Choose the second backup place"),
        new("Stop") { Note = "A button: stop copying backups to the second place; what is there stays." },
        new("Stop copying backups there. What is there already stays."),
        new("Second place") { Note = "A tag on a backup kept only in the second backup place." },
        new("Kept only in the second backup place"),
    });

    /// <summary>
    /// Pairs such as NewDatabase (0) and NewDatabaseName (1) split one button into two texts. The
    /// first is the short visible label "New…". The second, per its Note, is read by screen readers
    /// and shown as the tooltip.
    /// </summary>
    public static string NewDatabase => _area.Text(0);
    public static string NewDatabaseName => _area.Text(1);
    public static string OpenDatabase => _area.Text(2);
    public static string OpenDatabaseName => _area.Text(3);
    /// <summary>
    /// ImportGedcom has no tip entry. Each export button is followed by its tip, so ExportGedcom is
    /// 5 and ExportGedcomTip is 6.
    /// </summary>
    public static string ImportGedcom => _area.Text(4);
    public static string ExportGedcom => _area.Text(5);
    public static string ExportGedcomTip => _area.Text(6);
    public static string ExportTreePackage => _area.Text(7);
    public static string ExportTreePackageTip => _area.Text(8);
    public static string ExportWebsite => _area.Text(9);
    public static string ExportWebsiteTip => _area.Text(10);
    public static string ReopenLast => _area.Text(11);
    public static string ReopenLastHelp => _area.Text(12);
    /// <summary>
    /// The capitals of headings like THIS TREE are part of the entry text itself. A translation
    /// therefore sets its own case rather than relying on the caller to upper-case it.
    /// </summary>
    public static string ThisTree => _area.Text(13);
    public static string ThisTreeHelp => _area.Text(14);
    public static string Submitter => _area.Text(15);
    public static string SubmitterHelp => _area.Text(16);
    public static string Email => _area.Text(17);
    public static string EmailHelp => _area.Text(18);
    public static string EmailName => _area.Text(19);
    /// <summary>
    /// AddressHelp (20) has the same English, "Optional.", as EmailHelp (18). They are separate
    /// entries, so a language can word them differently.
    /// </summary>
    public static string AddressHelp => _area.Text(20);
    public static string AddressName => _area.Text(21);
    public static string Phone => _area.Text(22);
    public static string PhoneName => _area.Text(23);
    public static string DataLanguage => _area.Text(24);
    public static string DataLanguageHelp => _area.Text(25);
    public static string Copyright => _area.Text(26);
    public static string CopyrightHelp => _area.Text(27);
    public static string Discard => _area.Text(28);
    /// <summary>
    /// Recent (29) is the group heading, and RecentEmpty (30) is the text that stands in for an
    /// empty list.
    /// </summary>
    public static string Recent => _area.Text(29);
    public static string RecentEmpty => _area.Text(30);
    public static string Open => _area.Text(31);
    /// <summary>
    /// Format fills the {name} placeholder of entry 32, which is declared by the entry's second
    /// argument "name". The parameter is typed object, so the caller passes the database's name as
    /// any value.
    /// </summary>
    public static string OpenNamed(object name) => _area.Format(32, name);
    public static string RemoveFromList => _area.Text(33);
    public static string FileKept => _area.Text(34);
    public static string MoveToDeleted => _area.Text(35);
    /// <summary>
    /// DeleteNamed (36) uses the same {name} placeholder as OpenNamed. By its Note, both texts are
    /// read by screen readers for a row's buttons.
    /// </summary>
    public static string DeleteNamed(object name) => _area.Format(36, name);
    public static string Backups => _area.Text(37);
    public static string BackUpAutomatically => _area.Text(38);
    public static string BackUpAutomaticallyHelp => _area.Text(39);
    public static string BackupsToKeep => _area.Text(40);
    public static string BackupsToKeepHelp => _area.Text(41);
    /// <summary>
    /// Entry 42 fills {name} with the open database's name, according to its Note.
    /// </summary>
    public static string BackupsOf(object name) => _area.Format(42, name);
    public static string MakingBackup => _area.Text(43);
    public static string BackUpNow => _area.Text(44);
    /// <summary>
    /// OpenBackupsFolder (45) is the short "Open folder" label. OpenBackupsFolderName (46) is its
    /// screen-reader and tooltip text.
    /// </summary>
    public static string OpenBackupsFolder => _area.Text(45);
    public static string OpenBackupsFolderName => _area.Text(46);
    public static string NoBackups => _area.Text(47);
    /// <summary>
    /// BeforeRestore (48) labels a backup that was made just before another one was restored.
    /// BeforeRestoreTip (49) explains that label.
    /// </summary>
    public static string BeforeRestore => _area.Text(48);
    public static string BeforeRestoreTip => _area.Text(49);
    /// <summary>
    /// The {when} placeholder here has no format part. DeletedAt's {when:g} does, so the two may
    /// write the same date differently.
    /// </summary>
    public static string RestoreBackupFrom(object when) => _area.Format(50, when);
    /// <summary>
    /// Restore (51) is shared by the backups card and the deleted databases card, as its Note says.
    /// </summary>
    public static string Restore => _area.Text(51);
    public static string Deleted => _area.Text(52);
    public static string DeletedEmpty => _area.Text(53);
    /// <summary>
    /// Entry 54 is "Deleted {when:g}". The ":g" after the placeholder name is kept as part of the
    /// text, so a translation should keep it with {when}.
    /// </summary>
    public static string DeletedAt(object when) => _area.Format(54, when);
    /// <summary>
    /// Entry 55 fills {name} with a deleted database's name for screen readers.
    /// </summary>
    public static string RestoreNamed(object name) => _area.Format(55, name);
    /// <summary>
    /// DeleteForGood (56) acts on one deleted database. DeleteAllHelp (57) and DeleteAllForGood
    /// (58) cover every database in the list.
    /// </summary>
    public static string DeleteForGood => _area.Text(56);
    public static string DeleteAllHelp => _area.Text(57);
    public static string DeleteAllForGood => _area.Text(58);
    /// <summary>
    /// SecondPlace through InSecondPlaceTip (59–67) form the second backup place group. The Clear
    /// keys hold the "Stop" texts, and the InSecondPlace keys tag backups kept only in that place.
    /// </summary>
    public static string SecondPlace => _area.Text(59);
    public static string SecondPlaceHelp => _area.Text(60);
    public static string NoSecondPlace => _area.Text(61);
    public static string ChooseSecondPlace => _area.Text(62);
    public static string ChooseSecondPlaceName => _area.Text(63);
    public static string ClearSecondPlace => _area.Text(64);
    public static string ClearSecondPlaceTip => _area.Text(65);
    public static string InSecondPlace => _area.Text(66);
    /// <summary>
    /// Entry 67 is the last. The next text added to this area takes position 68.
    /// </summary>
    public static string InSecondPlaceTip => _area.Text(67);
}
