namespace Solnolio.Core.Localization.Texts;

// Généré par Phrase d'après History.xml. Ne pas modifier : lancer \dop text.
public static class History
{
    // Created the database {name}.
    public static Phrase CreatedDatabase(object name) => _area.Phrase(0, name);

    internal static readonly TextArea _area = new("History",
        new string[] { "CreatedDatabase" },
        new TextEntry("Created the database {name}", new[] { "name" }));
}
