/*
 * Supplies the display names for the languages a tree's data can be written in, plus a text for
 * when none is chosen. The names are held in one static text area of fifteen keys and fifteen
 * default entries, each entry with a note for translators. Each property passes its own fixed
 * position to _area.Text, so a property's number, its key and its entry must all sit at the same
 * place.
 */
namespace Solnolio.Core.Localization.Texts;

/// <summary>The languages a tree's data can be written in.</summary>
public static class TreeInfo
{
    /// <summary>
    /// Keys and entries are matched by position. For example, "LanguageGerman" is key 9, "Deutsch"
    /// is entry 9, and LanguageGerman calls Text(9). Add a language by appending a key, an entry
    /// and a property with the next number, 15. Inserting one in the middle would shift every later
    /// key and entry, while the later properties would keep their old numbers.
    /// </summary>
    internal static readonly TextArea _area = new("TreeInfo",
    keys:
    [
        "LanguageNotSet", "LanguageEnglish", "LanguageNorwegianBokmal",
        "LanguageNorwegianNynorsk", "LanguageNorthernSami", "LanguageSwedish", "LanguageDanish",
        "LanguageFinnish", "LanguageIcelandic", "LanguageGerman", "LanguageDutch", "LanguageFrench",
        "LanguageSpanish", "LanguageItalian", "LanguagePolish",
    ],
    entries:
    [
        new("Not set")
        {
            // Entry 0 is the only entry that is not a language's own name. It is plain wording for
            // the unset case, and LanguageNotSet returns it through Text(0).
            Note = "The language a tree's data is written in, when none is chosen.",
        },
        new("English")
        {
            Note = "A language a tree's data can be written in. The languages are named in themselves; " +
                "keep the name unless your language has a better way.",
        },
        new("Norsk bokmål")
        {
            Note = "Norwegian Bokmål, named in itself.",
        },
        new("Norsk nynorsk")
        {
            Note = "Norwegian Nynorsk, named in itself.",
        },
        new("Davvisámegiella")
        {
            Note = "Northern Sami, named in itself.",
        },
        new("Svenska")
        {
            Note = "Swedish, named in itself.",
        },
        new("Dansk")
        {
            Note = "Danish, named in itself.",
        },
        new("Suomi")
        {
            Note = "Finnish, named in itself.",
        },
        new("Íslenska")
        {
            Note = "Icelandic, named in itself.",
        },
        new("Deutsch")
        {
            Note = "German, named in itself.",
        },
        new("Nederlands")
        {
            Note = "Dutch, named in itself.",
        },
        new("Français")
        {
            Note = "French, named in itself.",
        },
        new("Español")
        {
            Note = "Spanish, named in itself.",
        },
        new("Italiano")
        {
            Note = "Italian, named in itself.",
        },
        new("Polski")
        {
            Note = "Polish, named in itself.",
        },
    ]);

    /// <summary>The tree's language not set.</summary>
    public static string LanguageNotSet => _area.Text(0);

    /// <summary>English.</summary>
    public static string LanguageEnglish => _area.Text(1);

    /// <summary>Norwegian Bokmål.</summary>
    public static string LanguageNorwegianBokmal => _area.Text(2);

    /// <summary>Norwegian Nynorsk.</summary>
    public static string LanguageNorwegianNynorsk => _area.Text(3);

    /// <summary>Northern Samí.</summary>
    public static string LanguageNorthernSami => _area.Text(4);

    /// <summary>Swedish.</summary>
    public static string LanguageSwedish => _area.Text(5);

    /// <summary>Danish.</summary>
    public static string LanguageDanish => _area.Text(6);

    /// <summary>Finnish.</summary>
    public static string LanguageFinnish => _area.Text(7);

    /// <summary>Icelandic.</summary>
    public static string LanguageIcelandic => _area.Text(8);

    /// <summary>German.</summary>
    public static string LanguageGerman => _area.Text(9);

    /// <summary>Dutch.</summary>
    public static string LanguageDutch => _area.Text(10);

    /// <summary>French.</summary>
    public static string LanguageFrench => _area.Text(11);

    /// <summary>Spanish.</summary>
    public static string LanguageSpanish => _area.Text(12);

    /// <summary>Italian.</summary>
    public static string LanguageItalian => _area.Text(13);

    /// <summary>Polish.</summary>
    public static string LanguagePolish => _area.Text(14);
}
