namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// The names card: guessing the sex from the first name, and surname suggestions from parents, siblings and the naming custom of each country and time.
/// </summary>
public static class SettingsNames
{
    /// <summary>
    /// Keys and entries are matched by position, so key n and entry n must stay in step with the
    /// indices below.
    /// </summary>
    internal static readonly TextArea _area = new TextArea("SettingsNames", new[]
    {
        "GuessSex", "GuessSexHelp", "SuggestSurnames", "SuggestSurnamesHelp"
    }, new TextEntry[]
    {
        new("Guess the sex from the first name"),
        new("From the first name, when nearly everyone in the tree with it has the same sex."),
        new("Suggest surnames for children and siblings"),
        new("From the parents, the siblings and the naming custom of the country and time."),
    });

    public static string GuessSex => _area.Text(0);
    public static string GuessSexHelp => _area.Text(1);
    public static string SuggestSurnames => _area.Text(2);
    public static string SuggestSurnamesHelp => _area.Text(3);
}
