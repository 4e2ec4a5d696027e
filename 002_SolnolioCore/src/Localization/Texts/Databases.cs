/*
 * Holds the English texts for the database part of the program and gives each one a typed static
 * member. This covers the picker and status bar, record counts, file sizes, backup and restore,
 * create, sample families, rename, delete, removal from the sync server, and open errors. A single
 * text area is built from an area name, a list of keys and a parallel list of entries. Each member
 * below reads its text back by position: fixed strings through Text, and strings with named
 * placeholders through Format. Format gets its arguments in the order the entry lists its
 * placeholder names. The only state is that one static readonly field, set up before the class is
 * first used.
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Callers get database strings through these named members and never see the numeric positions,
/// which stay inside this class. Each member is expression-bodied, so every read calls into the
/// area again instead of keeping an earlier result.
/// </summary>
public static class Databases
{
    /// <summary>
    /// The three parts are parallel: the key at position i names the entry at position i, and the
    /// member below that uses i reads it. Both lists hold 67 items, positions 0 to 66. A new text
    /// belongs at the end of both lists, with a member using the next position, 67. Inserting one
    /// in the middle shifts every later position, and the members below would then return the wrong
    /// text. Note strings describe where a text appears or what a placeholder holds. Plural entries
    /// take their note as the fourth argument, or null.
    /// </summary>
    internal static readonly TextArea _area = new(
        "Databases",
        [
            "NoDatabaseOpen", "NotAvailable", "PersonCount", "FamilyCount", "EventCount", "SourceCount", "PlaceCount", "CitationCount", "NoteCount", "MediaCount",
            "SizeGigabytes", "SizeMegabytes", "SizeKilobytes", "RestoreBackupTitle", "RestoreBackupMessage", "RestoreBackup", "RestoreBackupFailed", "RestoredMediaMissingTitle", "RestoredMediaMissing", "BackupFailed",
            "WelcomeTitle", "CreateFailed", "NewTitle", "NewHelp", "Create", "SampleFailed", "LargeSampleFailed", "MakingLargeSample", "MakingLargeSampleHelp", "MakeLargeSampleFailed",
            "CloseFailed", "RenameTitle", "Rename", "RenameFailed", "DeleteTitle", "DeleteMessage", "DeleteFailed", "RemoveFromServerTitle", "RemoveFromServerMessage", "RemoveFromServer",
            "KeepOnServer", "RestoreDeletedFailed", "DeleteForeverTitle", "DeleteForeverMessage", "DeleteForever", "DeleteAllForeverTitle", "DeleteAllForeverMessage", "DeleteAllForever", "NotDeleted", "Failure",
            "NotFoundTitle", "NotFoundMessage", "OpenFailed", "NoneOpen", "FileExists", "NotAnSolnolioDatabase", "NewerSchema", "BackupGone", "BackupCheckFailed", "DefaultFileName",
            "InUse", "ReadOnly", "Damaged", "CannotOpen", "CannotRevertBaseline", "SecondPlaceMissing", "BackupNotCopied"
        ],
        [
            new TextEntry("No database open"){Note="In the database picker and the status bar."},
            new TextEntry("Databases not available"){Note="In the database picker when this version of Ættir cannot keep databases (the browser)."},
            TextEntry.Plural("{count:N0} person", "{count:N0} persons", ["count"], "Counts of the open database, joined with ·, and in import and export summaries."),
            TextEntry.Plural("{count:N0} family", "{count:N0} families", ["count"], null),
            TextEntry.Plural("{count:N0} event", "{count:N0} events", ["count"], null),
            TextEntry.Plural("{count:N0} source", "{count:N0} sources", ["count"], null),
            TextEntry.Plural("{count:N0} place", "{count:N0} places", ["count"], null),
            TextEntry.Plural("{count:N0} citation", "{count:N0} citations", ["count"], null),
            TextEntry.Plural("{count:N0} note", "{count:N0} notes", ["count"], null),
            TextEntry.Plural("{count:N0} media", "{count:N0} media", ["count"], "Media items (photos, documents)."),
            new TextEntry("{size:0.0} GB", ["size"]){Note="A file's size."},
            new TextEntry("{size:0.0} MB", ["size"]){Note="A file's size."},
            new TextEntry("{size} KB", ["size"]){Note="A file's size."},
            new TextEntry("Restore the backup from {when}?", ["when"]){Note="when is the date and time the backup was made."},
            new TextEntry("\"{name}\" goes back to how it was then, and changes made since are no longer in it (nor in its undo history). The database as it is now is saved as a backup first, marked \"before restore\", so you can go back to it.", ["name"]),
            new TextEntry("Restore"){Note="Button: puts a database back to how it was in a backup."},
            new TextEntry("Could not restore the backup"),
            new TextEntry("Media files are missing"),
            TextEntry.Plural("The backup was restored, but {count:N0} media file it uses is in neither the media folder nor the second backup place. The media items are there; Check database can look for the file in another folder.", "The backup was restored, but {count:N0} media files it uses are in neither the media folder nor the second backup place. The media items are there; Check database can look for the files in another folder.", ["count"], null),
            new TextEntry("The last backup could not be made: {reason}", ["reason"]){Note="reason is a message saying what went wrong."},
            new TextEntry("Welcome to Ættir"),
            new TextEntry("Could not create the database \"{name}\"", ["name"]),
            new TextEntry("New database"),
            new TextEntry("You can change it later."),
            new TextEntry("Create"){Note="Button: creates a new database."},
            new TextEntry("Could not open the sample family"),
            new TextEntry("Could not open the large sample family"),
            new TextEntry("Making the large sample family"),
            new TextEntry("100,000 made-up persons for trying Ættir at full size. This takes a minute or so, the first time only."),
            new TextEntry("Could not make the large sample family"),
            new TextEntry("Could not close the database"),
            new TextEntry("Rename database"),
            new TextEntry("Rename"){Note="Button: renames a database."},
            new TextEntry("Could not rename the database"),
            new TextEntry("Delete \"{name}\"?", ["name"]),
            new TextEntry("The database and its media folder move to Deleted databases. You can restore them from Settings > Databases until you delete them for good."),
            new TextEntry("Could not delete \"{name}\"", ["name"]),
            new TextEntry("Remove \"{name}\" from the sync server too?", ["name"]){Note="Asked after deleting a synced database that no other computer syncs. name is the database."},
            new TextEntry("No other computer sends changes to this tree, so its copy on the sync server would be left there with no one to keep it up to date. Removing it deletes the tree and its changes from the server; phones that follow it are told it is gone and keep their copy until it is removed there. The database moves to Deleted databases either way."){Note="The question after deleting a synced database that no other computer syncs."},
            new TextEntry("Remove from the server"){Note="Button: the deleted database's tree is removed from the sync server too."},
            new TextEntry("Keep it on the server"){Note="Button: the deleted database's tree stays on the sync server."},
            new TextEntry("Could not restore \"{name}\"", ["name"]){Note="name is a deleted database being restored."},
            new TextEntry("Delete \"{name}\" for good?", ["name"]),
            new TextEntry("The database and its media are removed from this device. This cannot be undone."),
            new TextEntry("Delete for good"){Note="Button: removes a deleted database from the device."},
            TextEntry.Plural("Delete {count} deleted database for good?", "Delete all {count} deleted databases for good?", ["count"], null),
            new TextEntry("{names}: the databases and their media are removed from this device. This cannot be undone.", ["names"]){Note="names is a list of the databases' names."},
            new TextEntry("Delete all for good"){Note="Button: removes every deleted database from the device."},
            TextEntry.Plural("One database could not be deleted", "{count} databases could not be deleted", ["count"], null),
            new TextEntry("{name}: {reason}", ["name", "reason"]){Note="One line of a list of databases that could not be deleted, with why."},
            new TextEntry("The database could not be found"),
            new TextEntry("There is no file at {path}. It may have been moved or deleted, so it was removed from the recent list.", ["path"]),
            new TextEntry("Could not open the database"),
            new TextEntry("No database is open."),
            new TextEntry("A file already exists at '{path}'.", ["path"]),
            new TextEntry("'{path}' is not an Solnolio database.", ["path"]),
            new TextEntry("The database has schema version {version}, but this version of Solnolio only supports up to {latest}. Update Solnolio to open this database.", ["version", "latest"]){Note="version and latest are numbers of the database's layout."},
            new TextEntry("The backup file is no longer there."),
            new TextEntry("The backup did not pass its check ({result}).", ["result"]){Note="result is SQLite's own report, in English."},
            new TextEntry("Family tree"){Note="The file name of a new database whose name cannot be used as a file name."},
            new TextEntry("The database is in use by another program. Close it there and try again."),
            new TextEntry("The database file is read-only."),
            new TextEntry("The file is damaged or is not an Ættir database."),
            new TextEntry("The database file could not be opened. Check that the folder exists and that you may write to it."),
            new TextEntry("\"{description}\" is the starting state of the database and cannot be reverted.", ["description"]){Note="description is a change in the history, such as Imported family.ged."},
            new TextEntry("The second backup place {folder} cannot be found. Is the disk connected?", ["folder"]){Note="folder is a folder's path."},
            new TextEntry("The backup was made here, but could not be copied to the second backup place: {reason}", ["reason"]){Note="reason is the system's message."}
        ]);

    /// <summary>
    /// Fixed texts pass only their position. Position 0 is NoDatabaseOpen, both as the first key
    /// and as the first entry.
    /// </summary>
    public static string NoDatabaseOpen => _area.Text(0);
    public static string NotAvailable => _area.Text(1);
    /// <summary>
    /// Positions 2 to 9 are plural entries with one placeholder named count, passed as a long. For
    /// example, PersonCount(1) calls Format(2, 1), which reaches the entry with the forms
    /// "{count:N0} person" and "{count:N0} persons". The area and entry pick the form from the
    /// count. MediaCount uses the same word in both forms, and only PersonCount and MediaCount
    /// carry a note.
    /// </summary>
    public static string PersonCount(long count) => _area.Format(2, count);
    public static string FamilyCount(long count) => _area.Format(3, count);
    public static string EventCount(long count) => _area.Format(4, count);
    public static string SourceCount(long count) => _area.Format(5, count);
    public static string PlaceCount(long count) => _area.Format(6, count);
    public static string CitationCount(long count) => _area.Format(7, count);
    public static string NoteCount(long count) => _area.Format(8, count);
    public static string MediaCount(long count) => _area.Format(9, count);
    /// <summary>
    /// Each size member takes its value as object and inserts it. The gigabyte and megabyte
    /// patterns add a 0.0 format to size, but the kilobyte pattern adds none. Which unit to show is
    /// decided by the caller, not here.
    /// </summary>
    public static string SizeGigabytes(object size) => _area.Format(10, size);
    public static string SizeMegabytes(object size) => _area.Format(11, size);
    public static string SizeKilobytes(object size) => _area.Format(12, size);
    /// <summary>
    /// These two form the restore question. The title inserts when, the backup's date and time, and
    /// the message inserts the database name inside quotation marks.
    /// </summary>
    public static string RestoreBackupTitle(object when) => _area.Format(13, when);
    public static string RestoreBackupMessage(object name) => _area.Format(14, name);
    public static string RestoreBackup => _area.Text(15);
    public static string RestoreBackupFailed => _area.Text(16);
    public static string RestoredMediaMissingTitle => _area.Text(17);
    /// <summary>
    /// This is the only plural in the backup group. A count of 1 gives "file it uses is", and any
    /// other count gives "files it uses are".
    /// </summary>
    public static string RestoredMediaMissing(long count) => _area.Format(18, count);
    public static string BackupFailed(object reason) => _area.Format(19, reason);
    public static string WelcomeTitle => _area.Text(20);
    public static string CreateFailed(object name) => _area.Format(21, name);
    public static string NewTitle => _area.Text(22);
    public static string NewHelp => _area.Text(23);
    public static string Create => _area.Text(24);
    public static string SampleFailed => _area.Text(25);
    public static string LargeSampleFailed => _area.Text(26);
    public static string MakingLargeSample => _area.Text(27);
    public static string MakingLargeSampleHelp => _area.Text(28);
    public static string MakeLargeSampleFailed => _area.Text(29);
    public static string CloseFailed => _area.Text(30);
    public static string RenameTitle => _area.Text(31);
    public static string Rename => _area.Text(32);
    public static string RenameFailed => _area.Text(33);
    /// <summary>
    /// The delete confirmation and its failure both insert the database name, while the message
    /// between them, at position 35, is fixed.
    /// </summary>
    public static string DeleteTitle(object name) => _area.Format(34, name);
    public static string DeleteMessage => _area.Text(35);
    public static string DeleteFailed(object name) => _area.Format(36, name);
    /// <summary>
    /// Positions 37 to 40 are the question asked after deleting a synced database that no other
    /// computer syncs: a title with the name, a fixed message, and two button labels.
    /// </summary>
    public static string RemoveFromServerTitle(object name) => _area.Format(37, name);
    public static string RemoveFromServerMessage => _area.Text(38);
    public static string RemoveFromServer => _area.Text(39);
    public static string KeepOnServer => _area.Text(40);
    public static string RestoreDeletedFailed(object name) => _area.Format(41, name);
    public static string DeleteForeverTitle(object name) => _area.Format(42, name);
    public static string DeleteForeverMessage => _area.Text(43);
    public static string DeleteForever => _area.Text(44);
    /// <summary>
    /// This plural's count placeholder has no N0 format, unlike the record counts. A count of 1
    /// reads "Delete 1 deleted database for good?", and 3 reads "Delete all 3 deleted databases for
    /// good?". The next member takes all names as one object, so any joining into a list happens
    /// before the call.
    /// </summary>
    public static string DeleteAllForeverTitle(long count) => _area.Format(45, count);
    public static string DeleteAllForeverMessage(object names) => _area.Format(46, names);
    public static string DeleteAllForever => _area.Text(47);
    /// <summary>
    /// The singular form, "One database could not be deleted", has no placeholder, so a count of 1
    /// is not shown as a number. Failure supplies one line per database, with name first and reason
    /// second, matching the entry's placeholder order.
    /// </summary>
    public static string NotDeleted(long count) => _area.Format(48, count);
    public static string Failure(object name, object reason) => _area.Format(49, name, reason);
    public static string NotFoundTitle => _area.Text(50);
    public static string NotFoundMessage(object path) => _area.Format(51, path);
    public static string OpenFailed => _area.Text(52);
    public static string NoneOpen => _area.Text(53);
    public static string FileExists(object path) => _area.Format(54, path);
    public static string NotAnSolnolioDatabase(object path) => _area.Format(55, path);
    /// <summary>
    /// Arguments go in the order version, latest. NewerSchema(5, 3) reads "schema version 5 … only
    /// supports up to 3", and swapping them would swap the numbers in the sentence.
    /// </summary>
    public static string NewerSchema(object version, object latest) => _area.Format(56, version, latest);
    public static string BackupGone => _area.Text(57);
    public static string BackupCheckFailed(object result) => _area.Format(58, result);
    /// <summary>
    /// A fixed text that, according to its note, becomes the file name of a new database whose own
    /// name cannot be used as one.
    /// </summary>
    public static string DefaultFileName => _area.Text(59);
    /// <summary>
    /// Positions 60 to 63 are fixed reasons for a failed open, with no placeholders.
    /// </summary>
    public static string InUse => _area.Text(60);
    public static string ReadOnly => _area.Text(61);
    public static string Damaged => _area.Text(62);
    public static string CannotOpen => _area.Text(63);
    /// <summary>
    /// The description, a change from the history, appears inside quotation marks at the start of
    /// the sentence.
    /// </summary>
    public static string CannotRevertBaseline(object description) => _area.Format(64, description);
    public static string SecondPlaceMissing(object folder) => _area.Format(65, folder);
    /// <summary>
    /// Position 66 is the last entry in both lists, so this member closes the table.
    /// </summary>
    public static string BackupNotCopied(object reason) => _area.Format(66, reason);
}
