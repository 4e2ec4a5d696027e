#pragma warning disable format
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

/// <summary>Texts of Ættir, in British English.</summary>
public static class Language
{
    /// <summary>
    /// Language
    ///
    /// Settings category and the welcome dialog's label for the language of the app.
    /// </summary>
    public static string Category => _area.Text(0);

    /// <summary>Menus and messages only; the tree's data is not changed.</summary>
    public static string Help => _area.Text(1);

    /// <remarks>
    /// Same as this computer ({name})
    ///
    /// {name} is the language Ættir uses for the computer's language, such as English.
    /// </remarks>
    public static string SameAsComputer(object name)
        => _area.Format(2, name);

    /// <remarks>
    /// {name} (file being tried)
    ///
    /// {name} is the language of a translation file the user is trying.
    /// </remarks>
    public static string FileBeingTried(object name)
        => _area.Format(3, name);

    /// <summary>Ættir is shown in the new language after a restart.</summary>
    public static string RestartNote => _area.Text(4);

    /// <summary>
    /// "Restart now". The button that goes with RestartNote.
    /// </summary>
    public static string RestartNow => _area.Text(5);

    /// <summary>
    /// "Translate Ættir". Heading of the section for saving and trying translation files.
    /// </summary>
    public static string TranslateHeading => _area.Text(6);

    /// <summary>Save every text as a PO file, translate it, and try it here.</summary>
    public static string TranslateHelp => _area.Text(7);

    /// <summary>Save a file to translate…</summary>
    public static string SaveFile => _area.Text(8);

    /// <summary>
    /// "Try a translation file…" The ellipsis marks that a file dialog opens; OpenTitle is that
    /// dialog's title without it.
    /// </summary>
    public static string TryFile => _area.Text(9);

    /// <summary>
    /// "Stop trying the file". Returns to the chosen language.
    /// </summary>
    public static string StopTrying => _area.Text(10);

    /// <summary>
    /// {translated} of {count} text is translated; the rest are shown in English. / {translated} of {count} texts are translated; the rest are shown in English.
    ///
    /// About a translation file being tried.
    /// </summary>
    public static string Coverage(object translated, long count)
        => _area.Format(11, translated, count);

    /// <remarks>
    /// {file} could not be read as a translation: {reason}
    ///
    /// {reason} is a technical message, usually in English.
    /// </remarks>
    public static string FileNotRead(object file, object reason)
        => _area.Format(12, file, reason);

    /// <summary>When the file being tried has been moved or broken since.</summary>
    public static string FileGone(object file)
        => _area.Format(13, file);

    /// <summary>
    /// "Saved {file}." Confirmation after the PO file is written.
    /// </summary>
    public static string Saved(object file)
        => _area.Format(14, file);

    /// <summary>
    /// "Translation files (PO)". The file-type label in the save and open dialogs.
    /// </summary>
    public static string FileType => _area.Text(15);

    /// <summary>
    /// "Save a file to translate". Dialog title; it is SaveFile without the ellipsis.
    /// </summary>
    public static string SaveTitle => _area.Text(16);

    /// <summary>
    /// "Try a translation file". Dialog title; it is TryFile without the ellipsis.
    /// </summary>
    public static string OpenTitle => _area.Text(17);

    /// <summary>
    /// The keys and entries are parallel to the numbers 0 to 17 used above, so an insertion or
    /// removal must keep all three in step. Coverage is the only plural entry here, and it is
    /// chosen by count, not by translated. For example, "1 of 1 text" is singular, but "0 of 2
    /// texts" is plural.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "Language",
        new string[]
        {
            "Category", "Help", "SameAsComputer", "FileBeingTried", "RestartNote", "RestartNow",
            "TranslateHeading", "TranslateHelp", "SaveFile", "TryFile", "StopTrying", "Coverage",
            "FileNotRead", "FileGone", "Saved", "FileType", "SaveTitle", "OpenTitle",
        },
        new TextEntry[]
        {
            new TextEntry("Language") { Note = "Settings category and the welcome dialog's label for the language of the app." },
            new TextEntry("Menus and messages only; the tree's data is not changed."),
            new TextEntry("Same as this computer ({name})", new string[] { "name" }) { Note = "name is the language Ættir uses for the computer's language, such as English." },
            new TextEntry("{name} (file being tried)", new string[] { "name" }) { Note = "name is the language of a translation file the user is trying." },
            new TextEntry("Ættir is shown in the new language after a restart."),
            new TextEntry("Restart now"),
            new TextEntry("Translate Ættir"),
            new TextEntry("Save every text as a PO file, translate it, and try it here."),
            new TextEntry("Save a file to translate…"),
            new TextEntry("Try a translation file…"),
            new TextEntry("Stop trying the file"),
            TextEntry.Plural("{translated} of {count} text is translated; the rest are shown in English.", "{translated} of {count} texts are translated; the rest are shown in English.", new string[] { "translated", "count" }, "About a translation file being tried."),
            new TextEntry("{file} could not be read as a translation: {reason}", new string[] { "file", "reason" }) { Note = "reason is a technical message, usually in English." },
            new TextEntry("The translation file {file} could not be read, so it is not shown.", new string[] { "file" }) { Note = "When the file being tried has been moved or broken since." },
            new TextEntry("Saved {file}.", new string[] { "file" }),
            new TextEntry("Translation files (PO)"),
            new TextEntry("Save a file to translate"),
            new TextEntry("Try a translation file"),
        });
}
