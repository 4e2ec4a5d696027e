namespace Solnolio.Core.Localization.Texts;

/// <summary>The desktop app's own texts: its file and folder dialogs, and the messages it shows when it cannot start.</summary>
public static class App
{
    /// <summary>
    /// Each getter below reads its entry by position, so adding or removing an entry anywhere
    /// except at the end renumbers everything after it. The nameof keys also tie the translations
    /// to the property names.
    /// </summary>
    internal static readonly TextArea _area = new(
        "App",
        [nameof(DatabasesUnavailable), nameof(DatabaseOrPackageFiles), nameof(TreePackageFile), nameof(ExportTreePackageTitle), nameof(OpenTreePackageTitle), nameof(GedcomFiles), nameof(GedcomFile), nameof(GedcomArchive), nameof(SourceFiles), nameof(ImageFiles), nameof(DocumentFiles), nameof(OpenDatabaseTitle), nameof(ImportGedcomTitle), nameof(ImportSourcesTitle), nameof(ExportSourcesTitle), nameof(ExportGedcomTitle), nameof(ChooseFolderTitle), nameof(ImportMediaTitle), nameof(DataFolderMissing), nameof(DataFolderUnusable)],
        [
            new TextEntry("Databases are not available in this version of Ættir yet.") { Note = "In versions that cannot keep databases, such as the web version." },
            new TextEntry("Ættir databases and tree packages") { Note = "A file type in the file dialog: databases (.solnolio) and tree packages (.aettirz)." },
            new TextEntry("Ættir tree package") { Note = "A file type in the file dialog: a whole tree with its media files in one file (.aettirz)." },
            new TextEntry("Export tree package") { Note = "Title of the file dialog." },
            new TextEntry("Open tree package") { Note = "Title of the file dialog." },
            new TextEntry("GEDCOM files") { Note = "A file type in the file dialog." },
            new TextEntry("GEDCOM file") { Note = "A file type in the file dialog." },
            new TextEntry("GEDCOM file with media (GEDZIP)") { Note = "A file type in the file dialog." },
            new TextEntry("Ættir sources (JSON)") { Note = "A file type in the file dialog." },
            new TextEntry("Images") { Note = "A file type in the file dialog." },
            new TextEntry("Documents") { Note = "A file type in the file dialog." },
            new TextEntry("Open database") { Note = "Title of the file dialog." },
            new TextEntry("Import GEDCOM") { Note = "Title of the file dialog." },
            new TextEntry("Import sources") { Note = "Title of the file dialog." },
            new TextEntry("Export sources") { Note = "Title of the file dialog." },
            new TextEntry("Export GEDCOM") { Note = "Title of the file dialog." },
            new TextEntry("Choose a folder for the database") { Note = "Title of the folder dialog." },
            new TextEntry("Import media") { Note = "Title of the file dialog." },
            new TextEntry("Ættir was started with {option} but no folder after it, so it did not start.", ["option"]) { Note = "Shown when the desktop app is started from the command line with its data-folder option and no folder. option is the option as typed (--data-folder); do not translate it." },
            new TextEntry("Ættir cannot keep its data in {folder}, so it did not start: {reason}", ["folder", "reason"]) { Note = "Shown when the desktop app is started with a data folder it cannot make or write to. folder is the folder; reason is a message saying what went wrong." },
        ]);
    /// <summary>A message for the user that databases are not available in this version of the software, such as the web version.</summary>
    public static string DatabasesUnavailable => _area.Text(0);

    /// <summary>A file type in the file dialog: databases and tree packages.</summary>
    public static string DatabaseOrPackageFiles => _area.Text(1);

    /// <summary>A file type in the file dialog.</summary>
    public static string TreePackageFile => _area.Text(2);

    /// <summary>Title of the file dialog.</summary>
    public static string ExportTreePackageTitle => _area.Text(3);

    /// <summary>Title of the file dialog.</summary>
    public static string OpenTreePackageTitle => _area.Text(4);

    /// <summary>A file type in the file dialog.</summary>
    public static string GedcomFiles => _area.Text(5);

    /// <summary>A file type in the file dialog.</summary>
    public static string GedcomFile => _area.Text(6);

    /// <summary>A file type in the file dialog.</summary>
    public static string GedcomArchive => _area.Text(7);

    /// <summary>A file type in the file dialog.</summary>
    public static string SourceFiles => _area.Text(8);

    /// <summary>A file type in the file dialog.</summary>
    public static string ImageFiles => _area.Text(9);

    /// <summary>A file type in the file dialog.</summary>
    public static string DocumentFiles => _area.Text(10);

    /// <summary>Title of the file dialog.</summary>
    public static string OpenDatabaseTitle => _area.Text(11);

    /// <summary>Title of the file dialog.</summary>
    public static string ImportGedcomTitle => _area.Text(12);

    /// <summary>Title of the file dialog.</summary>
    public static string ImportSourcesTitle => _area.Text(13);

    /// <summary>Title of the file dialog.</summary>
    public static string ExportSourcesTitle => _area.Text(14);

    /// <summary>Title of the file dialog.</summary>
    public static string ExportGedcomTitle => _area.Text(15);

    /// <summary>Title of the folder dialog.</summary>
    public static string ChooseFolderTitle => _area.Text(16);

    /// <summary>Title of the file dialog.</summary>
    public static string ImportMediaTitle => _area.Text(17);

    /// <summary>
    /// The option is passed in as typed, so that the message names the exact option that was used.
    /// </summary>
    public static string DataFolderMissing(object option) => _area.Format(18, option);

    /// <summary>
    /// Folder goes to argument 0 and reason to argument 1, matching the entry's parameter order. A
    /// translation may use them in any order.
    /// </summary>
    public static string DataFolderUnusable(object folder, object reason) => _area.Format(19, folder, reason);
}
