using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Solnolio.Core.Localization;

namespace Solnolio.Core.Records;

/// <summary>Ett språk arkivet kan være skrevet på.</summary>
public sealed record TreeLanguage(string Code, string EnglishName)
{
    public string Code { get; } = Code;
    public string EnglishName { get; } = EnglishName;

    /// <summary>
    /// Det lokaliserte navnet på språket, eller koden når språket er ukjent.
    /// Norsk har to skriftspråk, "nb" og "nn".
    /// </summary>
    public string Name => Code switch
    {
        "en" => Texts.TreeInfo.LanguageEnglish,
        "nb" => Texts.TreeInfo.LanguageNorwegianBokmal,
        "nn" => Texts.TreeInfo.LanguageNorwegianNynorsk,
        "se" => Texts.TreeInfo.LanguageNorthernSami,
        "sv" => Texts.TreeInfo.LanguageSwedish,
        "da" => Texts.TreeInfo.LanguageDanish,
        "fi" => Texts.TreeInfo.LanguageFinnish,
        "is" => Texts.TreeInfo.LanguageIcelandic,
        "de" => Texts.TreeInfo.LanguageGerman,
        "nl" => Texts.TreeInfo.LanguageDutch,
        "fr" => Texts.TreeInfo.LanguageFrench,
        "es" => Texts.TreeInfo.LanguageSpanish,
        "it" => Texts.TreeInfo.LanguageItalian,
        "pl" => Texts.TreeInfo.LanguagePolish,
        _ => Code,
    };
}

/// <summary>
/// The order of All matters: Find returns All[1] for "no", and FromEnglishName returns the first
/// entry with a matching name.
/// </summary>
public static class TreeLanguages
{
    /// <summary>Språkene et arkiv kan være skrevet på.</summary>
    public static IReadOnlyList<TreeLanguage> All { get; } =
    [
        new("en", "English"),
        new("nb", "Norwegian"),
        new("nn", "Norwegian"),
        new("se", "Lapp"),
        new("sv", "Swedish"),
        new("da", "Danish"),
        new("fi", "Finnish"),
        new("is", "Icelandic"),
        new("de", "German"),
        new("nl", "Dutch"),
        new("fr", "French"),
        new("es", "Spanish"),
        new("it", "Italian"),
        new("pl", "Polish"),
    ];

    /// <summary>
    /// Finner et språk ut fra en språkkode som "nb" eller "de-DE".
    /// Regionsdelen overses, og "no" tolkes som bokmål.
    /// </summary>
    public static TreeLanguage? Find(string code)
    {
        // Blank or whitespace codes give null rather than a match.
        if (string.IsNullOrWhiteSpace(code))
            return null;

        // Only the part before the first hyphen is compared, so "de-DE" matches "de" and "nb-NO"
        // matches "nb".
        var main = code.Trim().Split('-')[0];
        // Codes match regardless of case, so "NB" finds bokmål.
        var hit = All.FirstOrDefault(l => string.Equals(l.Code, main, StringComparison.OrdinalIgnoreCase));
        if (hit is not null) return hit;

        // "no" maps to All[1], which must stay the "nb" entry.
        return string.Equals(main, "no", StringComparison.OrdinalIgnoreCase) ? All[1] : null;
    }

    /// <summary>
    /// Finner språkkoden når vi bare har det engelske navnet på språket
    /// ("Norwegian").
    /// </summary>
    public static string? FromEnglishName(string? name) =>
        string.IsNullOrWhiteSpace(name)
            ? null
            : All.FirstOrDefault(l => string.Equals(l.EnglishName, name.Trim(), StringComparison.OrdinalIgnoreCase))?.Code;
}
