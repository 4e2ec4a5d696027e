namespace Solnolio.Core.Localization.Texts;

/// <summary>Making and opening a tree package, the one file that holds a whole tree.</summary>
public static class TreePackage
{
    /// <summary>
    /// The 23 keys match the 23 entries one for one, and each method passes its key's position.
    /// Entry 10 is a plural entry at index 10 and is read by MediaFileCount; moving any entry above
    /// it shifts every later index.
    /// </summary>
    internal static readonly TextArea _area = new("TreePackage",
    keys:
    [
        "NotAPackage", "NewerPackage", "ExportTitle", "ExportMessage", "Export", "Exporting",
        "WritingFile", "ExportFailed", "ExportFinished", "ExportSummary", "MediaFileCount",
        "OpenTitle", "OpenNameLabel", "Open", "OpenHelp", "Opening", "OpeningFile", "OpenFailed",
        "NotOpened", "OpenFinished", "OpenSummary", "MadeOwnTree", "DamagedFiles",
    ],
    entries:
    [
        new("{file} is not an Ættir tree package, or it is damaged.", "file")
        {
            // Text in braces names a placeholder, and the names listed after the text give the
            // arguments that fill them in order. The name written in the text and the listed name
            // must match, or the value has nowhere to go.
            Note = "file is the tree package's file name.",
        },
        new("{file} was made by a newer version of Ættir. Update Ættir to open it.", "file")
        {
            Note = "file is the tree package's file name.",
        },
        new("Export tree package"),
        new(
            "\"{name}\" is saved in one file: the database with all its persons, families, " +
            "sources, citations, places, research, notes and history, and every media file. Use it " +
            "to move the tree to another computer or to keep a copy somewhere safe, and open it " +
            "again with Open database.\n\nThe file holds everything, also about living persons, so " +
            "keep it safe. To share the tree with others, export GEDCOM with living persons " +
            "protected instead.",
            "name"),
        new("Export…")
        {
            Note = "Button: asks where to save the tree package.",
        },
        new("Exporting")
        {
            Note = "Title of the progress dialog while a tree package is written.",
        },
        new("Writing {file}…", "file"),
        new("Could not export {file}", "file"),
        new("Export finished"),
        new("Saved \"{name}\" with {media} in {file} ({size}).", "name", "media", "file", "size")
        {
            Note = "media is a count with its word, such as 12 media files; size is the file's size, " +
                "such as 2.4 MB.",
        },
        TextEntry.Plural(
            "{count:N0} media file", "{count:N0} media files", "count"),
        new("Open tree package"),
        new("Name of the new database"),
        new("Open")
        {
            Note = "Button: opens the tree package as a new database.",
        },
        new(
            "{file} is opened as a new database, with its media files. Your other databases are not " +
            "changed.",
            "file")
        {
            Note = "file is the tree package's file name.",
        },
        new("Opening")
        {
            Note = "Title of the progress dialog while a tree package is opened.",
        },
        new("Opening {file}…", "file"),
        new("Could not open {file}", "file"),
        new("The database from the tree package did not open."),
        new("Tree package opened"),
        new("\"{name}\" was opened with {media}.", "name", "media")
        {
            Note = "media is a count with its word, such as 12 media files.",
        },
        new(
            "This tree is already on this device, so the copy was made a tree of its own, with its " +
            "own backups."),
        TextEntry.Plural(
            "{count:N0} media file was damaged in the package and was left out.",
            "{count:N0} media files were damaged in the package and were left out.",
            "count"),
    ]);

    /// <summary>{file} was not made by Ættir, or is damaged.</summary>
    public static string NotAPackage(object? file)
    {
        // Each argument is passed as object?, so the caller formats it first; only the count
        // methods take a long, for the plural entries.
        return _area.Format(0, file);
    }

    /// <summary>{file} was made by a newer one.</summary>
    public static string NewerPackage(object? file)
    {
        return _area.Format(1, file);
    }

    /// <summary>The title of the save dialog.</summary>
    public static string ExportTitle => _area.Text(2);

    /// <summary>The dialog's message: what is saved and how to take it along.</summary>
    public static string ExportMessage(object? name)
    {
        return _area.Format(3, name);
    }

    /// <summary>The button that writes it.</summary>
    public static string Export => _area.Text(4);

    /// <summary>The progress dialog.</summary>
    public static string Exporting => _area.Text(5);

    /// <summary>Writing [file].</summary>
    public static string WritingFile(object? file)
    {
        return _area.Format(6, file);
    }

    /// <summary>Export failed.</summary>
    public static string ExportFailed(object? file)
    {
        return _area.Format(7, file);
    }

    /// <summary>The finished dialog.</summary>
    public static string ExportFinished => _area.Text(8);

    /// <summary>What was saved, with its counts.</summary>
    public static string ExportSummary(object? name, object? media, object? file, object? size)
    {
        // Four arguments fill name, media, file and size in the order the entry lists them. media
        // is expected to be the text MediaFileCount gives, such as 12 media files, not a bare
        // number.
        return _area.Format(9, name, media, file, size);
    }

    /// <summary>[count] media files.</summary>
    public static string MediaFileCount(long count)
    {
        // The count picks the singular or plural form, and N0 writes it with group separators and
        // no decimals, such as 1,234 media files.
        return _area.Format(10, count);
    }

    /// <summary>The title of the open dialog.</summary>
    public static string OpenTitle => _area.Text(11);

    /// <summary>The label of the name field.</summary>
    public static string OpenNameLabel => _area.Text(12);

    /// <summary>The button that opens it.</summary>
    public static string Open => _area.Text(13);

    /// <summary>Takes [file], and leaves your other databases alone.</summary>
    public static string OpenHelp(object? file)
    {
        return _area.Format(14, file);
    }

    /// <summary>The progress dialog.</summary>
    public static string Opening => _area.Text(15);

    /// <summary>Opening [file].</summary>
    public static string OpeningFile(object? file)
    {
        return _area.Format(16, file);
    }

    /// <summary>Could not open [file].</summary>
    public static string OpenFailed(object? file)
    {
        return _area.Format(17, file);
    }

    /// <summary>The database in the package would not open on its own.</summary>
    public static string NotOpened => _area.Text(18);

    /// <summary>The finished dialog.</summary>
    public static string OpenFinished => _area.Text(19);

    /// <summary>[name] was opened with [media].</summary>
    public static string OpenSummary(object? name, object? media)
    {
        // As in ExportSummary, media is a whole phrase from MediaFileCount, so the count's plural
        // is decided there and not here.
        return _area.Format(20, name, media);
    }

    /// <summary>This tree is already on this machine, so the copy became a tree of its own.</summary>
    public static string MadeOwnTree => _area.Text(21);

    /// <summary>Damaged media files were left out.</summary>
    public static string DamagedFiles(long count)
    {
        // A plural entry at index 22: one count picks between "was damaged" and "were damaged".
        return _area.Format(22, count);
    }
}
