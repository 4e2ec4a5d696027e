namespace Solnolio.Core.Localization.Texts;

// Generated from GedcomHistory.xml. Do not edit: run \dop text.
public static class GedcomHistory
{
    // Imported {file}. file is the GEDCOM file's name.
    public static Phrase Imported(object file) => _area.Phrase(0, file);

    internal static readonly TextArea _area = new("GedcomHistory",
        new string[] { "Imported" },
        new TextEntry("Imported {file}", new[] { "file" }) { Note = "file is the GEDCOM file's name." });
}
