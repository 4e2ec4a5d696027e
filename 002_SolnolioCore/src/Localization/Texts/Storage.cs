/*
 * Supplies the texts of the storage clean-up screen: media files no item uses, the database file's
 * free space, and deleted records that can be forgotten for good. Each static accessor passes a
 * fixed number to the shared TextArea in _area. Texts without placeholders come back through Text.
 * Texts with placeholders go through Format, which gets its arguments in the same order as the
 * entry lists its placeholder names. Every accessor's number equals its key's position in the
 * names array and its entry's position in the entries array, so adding, removing or reordering a
 * text means changing all three in step.
 */
#nullable enable

#pragma warning disable 1591


namespace Solnolio.Core.Localization.Texts;

/// <summary>The words the app shows.</summary>
public static class Storage
{
    /// <summary>
    /// Text(0) looks up the first entry, "Clean up storage". Heading and the other parameterless
    /// accessors are expression-bodied, so each read calls Text again; this class keeps no copy.
    /// </summary>
    public static string Heading => _area.Text(0);
    public static string Help => _area.Text(1);
    public static string MediaHeading => _area.Text(2);
    public static string DatabaseHeading => _area.Text(3);
    public static string DeleteForGoodEllipsis => _area.Text(4);
    public static string Compact => _area.Text(5);
    /// <summary>
    /// Unused and OfDeleted take count as a long and size as an already formatted object, such as
    /// "2.4 MB" per the entry's note. Their entries are plural pairs, and {count:N0} prints the
    /// count with group separators and no decimals, so 1234 reads "1,234" under an English culture.
    /// </summary>
    public static string Unused(long count, object size) => _area.Format(6, count, size);
    public static string NoUnused => _area.Text(7);
    public static string OfDeleted(long count, object size) => _area.Format(8, count, size);
    /// <summary>
    /// DatabaseCompact passes size before free, matching the entry's name list "size", "free";
    /// swapping the arguments would show the free space as the file size. DatabaseNoFree is the
    /// one-argument text for a file with no free space to give back.
    /// </summary>
    public static string DatabaseCompact(object size, object free) => _area.Format(9, size, free);
    public static string DatabaseNoFree(object size) => _area.Format(10, size);
    /// <summary>
    /// The title text carries the file count as a plural pair, and the message text carries only
    /// the size. DeleteConfirm at 13 is the button wording, and it differs from
    /// DeleteForGoodEllipsis at 4 only by the ellipsis.
    /// </summary>
    public static string DeleteTitle(long count) => _area.Format(11, count);
    public static string DeleteMessage(object size) => _area.Format(12, size);
    public static string DeleteConfirm => _area.Text(13);
    public static string DeletedHeading => _area.Text(14);
    public static string DeletedHelp => _area.Text(15);
    public static string NoDeletions => _area.Text(16);
    /// <summary>
    /// The entry joins the two values with a middle dot: {when} is a date and time placed as given,
    /// and count fills a plural pair ending in "row" or "rows".
    /// </summary>
    public static string DeletedDetail(object when, long count) => _area.Format(17, when, count);
    public static string SelectAll => _area.Text(18);
    /// <summary>
    /// Both forms of Forget read the same in English. The plural pair still lets a translation vary
    /// the wording by count. ForgetTitle at 20 is the matching question and ForgetConfirm at 22 the
    /// final button.
    /// </summary>
    public static string Forget(long count) => _area.Format(19, count);
    public static string ForgetTitle(long count) => _area.Format(20, count);
    public static string ForgetMessage => _area.Text(21);
    public static string ForgetConfirm => _area.Text(22);
    /// <summary>
    /// ForgottenRows is a plural pair formatted with N0. ForgottenRowsAndBackups is a plain entry
    /// with placeholders: its wording stays the same whatever the numbers, and rows and backups are
    /// placed without a format string.
    /// </summary>
    public static string ForgottenRows(long count) => _area.Format(23, count);
    public static string ForgottenRowsAndBackups(object rows, object backups) => _area.Format(24, rows, backups);
    public static string DeleteOldBackupsTitle => _area.Text(25);
    public static string DeleteOldBackupsMessage => _area.Text(26);
    public static string DeleteOldBackupsConfirm => _area.Text(27);
    public static string KeepOldBackups => _area.Text(28);
    /// <summary>
    /// Takes the name of the database table whose live record still uses what was to be forgotten.
    /// The text tells the user to run Check database and repair first.
    /// </summary>
    public static string ForgetRefused(object table) => _area.Format(29, table);
    public static string DeletionsList => _area.Text(30);

    /// <summary>
    /// _area is built once, before its first use. Its names array and entries array both hold 31
    /// items, in the same order as the accessors' numbers. Entries made with new(text, names…) list
    /// their placeholder names after the text, TextEntry.Plural takes a singular form, a plural
    /// form, the names and a note, and Note describes where and how a text appears.
    /// </summary>
    internal static readonly TextArea _area = new TextArea("Storage", new string[]
    {
        "Heading", "Help", "MediaHeading", "DatabaseHeading", "DeleteForGoodEllipsis", "Compact", "Unused", "NoUnused", "OfDeleted", "DatabaseCompact", "DatabaseNoFree", "DeleteTitle", "DeleteMessage", "DeleteConfirm", "DeletedHeading", "DeletedHelp", "NoDeletions", "DeletedDetail", "SelectAll", "Forget", "ForgetTitle", "ForgetMessage", "ForgetConfirm", "ForgottenRows", "ForgottenRowsAndBackups", "DeleteOldBackupsTitle", "DeleteOldBackupsMessage", "DeleteOldBackupsConfirm", "KeepOldBackups", "ForgetRefused", "DeletionsList",
    }, new TextEntry[]
    {
        new("Clean up storage"), new("Media files stay in the media folder when their item is deleted, so the deletion can be undone. Files no item uses at all can go; so can the space a database file keeps free inside it. Deleted records stay in the history so their deletion can be undone, until they are forgotten for good below."), new("MEDIA FILES"), new("DATABASE FILE"), new("Delete for good…"), new("Compact") { Note = "A button: give the database file's free space back (make the file smaller)." }, TextEntry.Plural("{count:N0} file no media item uses ({size})", "{count:N0} files no media item uses ({size})", new []{"count", "size"}, "size is a size such as 2.4 MB."), new("Every file in the media folder belongs to a media item."), TextEntry.Plural("Also the {count:N0} file of deleted media items ({size}): undoing those deletions would then bring the items back without their files", "Also the {count:N0} files of deleted media items ({size}): undoing those deletions would then bring the items back without their files", new []{"count", "size"}, "size is a size such as 2.4 MB."), new("The database file is {size}; compacting gives {free} back.", "size", "free") { Note = "size and free are sizes such as 2.4 MB." }, new("The database file is {size}, with no free space to give back.", "size"), TextEntry.Plural("Delete {count:N0} media file for good?", "Delete {count:N0} media files for good?", new []{"count"}), new("The files ({size}) are removed from the media folder. This cannot be undone. A backup of the database does not hold them.", "size"), new("Delete for good"), new("Deleted records") { Note = "A heading in Clean up storage." }, new("Forgetting deleted records removes them and their history for good. It cannot be undone."), new("Nothing deleted is kept."), TextEntry.Plural("{when} · {count:N0} row", "{when} · {count:N0} rows", new []{"when", "count"}, "when is a date and time; count is how many rows the deletion left."), new("Select all") { Note = "A button: tick (or untick) every deletion listed." }, TextEntry.Plural("Forget {count:N0} for good…", "Forget {count:N0} for good…", new []{"count"}, "A button: forget the ticked deletions for good; count is how many."), TextEntry.Plural("Forget {count:N0} deletion for good?", "Forget {count:N0} deletions for good?", new []{"count"}), new("What they deleted is removed from the database for good, with everything attached to it, and taken out of the history: entries that only concern it go, and those that stay no longer name it. This cannot be undone, and the steps you could undo so far are forgotten too."), new("Forget for good") { Note = "A button that cannot be undone." }, TextEntry.Plural("Forgot {count:N0} row for good.", "Forgot {count:N0} rows for good.", new []{"count"}), new("Forgot {rows} rows for good, and deleted {backups} older backups.", "rows", "backups") { Note = "rows and backups are numbers." }, new("Delete the older backups too?"), new("The backups made before now still hold what was forgotten, here and in the second backup place. A new backup is made first; deleting the older ones means the tree can no longer be put back to a time before now."), new("Delete older backups") { Note = "A button that cannot be undone." }, new("Keep them") { Note = "A button: keep the older backups." }, new("Not forgotten: a record that is not deleted ({table}) still uses what was to be forgotten. Run Check database and repair first.", "table") { Note = "table is a database table's name." }, new("Deletions") });
}
