using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Solnolio.Core.Localization.Texts;

namespace Solnolio.Core.Localization;

/// <summary>A set of translations of the program's texts: the English texts in its Texts source files, and one translation per language. A text with no usable translation is spoken in English.</summary>
public sealed class TextLanguage
{
    private readonly Dictionary<string, string[]> _translations;

    private TextLanguage(string code, string name, PluralRule plurals, Dictionary<string, string[]> translations, string? file)
    {
        Code = code;
        Name = name;
        Plurals = plurals;
        _translations = translations;
        File = file;
    }

    /// <summary>The English texts, with no translations.</summary>
    public static TextLanguage English { get; } = new("en", "English", PluralRule.OneOther, new Dictionary<string, string[]>(), null);

    /// <summary>The language's code, as its translation file gives it, such as en, pl or de-AT.</summary>
    public string Code { get; }

    /// <summary>The name of the language in itself, in that language's letters, such as Nederlands.</summary>
    public string Name { get; }

    /// <summary>How the language tells amounts apart in its texts' forms; Polish has three where English has two.</summary>
    public PluralRule Plurals { get; }

    /// <summary>The file it was read from, or null when it is built in.</summary>
    public string? File { get; }

    /// <summary>How many texts it has a translation for.</summary>
    public int Count => _translations.Count;

    public static TextLanguage FromPo(PoFile po, string? file = null)
    {
        string code = po.Language
            ?? throw new FormatException("The translation file does not say its language (the Language header).");
        string? plurals = po["Plural-Forms"];
        // A file with no Plural-Forms header is read as having the English one/other forms. A
        // plural entry must then have exactly two forms, or it falls back to English.
        PluralRule plural = plurals is { Length: > 0 } ? PluralRule.Parse(plurals) : PluralRule.OneOther;
        Dictionary<string, string[]> translations = new(StringComparer.Ordinal);
        foreach (PoEntry entry in po.Entries)
        {
            // An entry without a context has no key, so it is dropped. A later entry with the same
            // context replaces an earlier one.
            if (entry.Context is { } key && entry.IsTranslated)
                translations[key] = [.. entry.Strings];
        }
        return new TextLanguage(code, NameOf(po, code), plural, translations, file);
    }

    /// <summary>The translated forms of a text, or null where the language keeps English: when it has none, when the number of its forms does not fit the text, or when a form is not readable (TextChecks.Readable). So a text is translated as a whole or shown in English, never half done.</summary>
    internal string[]? Translation(string key, TextEntry english)
    {
        if (!_translations.TryGetValue(key, out string[]? forms))
            return null;
        // A plural text needs exactly as many forms as the language's rule tells apart, and any
        // other text needs exactly one. Otherwise a count could pick a missing form.
        bool usable = english.IsPlural ? forms.Length == Plurals.Count : forms.Length == 1;
        if (!usable)
            return null;
        foreach (string form in forms)
        {
            if (!TextChecks.Readable(form, english))
                return null;
        }
        return forms;
    }

    private static string NameOf(PoFile po, string code)
    {
        if (po["X-Language-Name"] is { Length: > 0 } name)
            return name;
        try
        {
            string native = CultureInfo.GetCultureInfo(code).NativeName;
            // The first letter is capitalized by the rules of the language itself, so that letter
            // case follows its own script.
            return native.Length > 0 ? char.ToUpper(native[0], CultureInfo.GetCultureInfo(code)) + native[1..] : code;
        }
        catch (CultureNotFoundException)
        {
            return code; // No culture of that code: the code is the name.
        }
    }

    public override string ToString() => Name;
}
