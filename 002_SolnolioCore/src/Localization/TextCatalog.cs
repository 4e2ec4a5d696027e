using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Solnolio.Core.Localization.Building;
using Solnolio.Core.Localization.Texts;

namespace Solnolio.Core.Localization;

/// <summary>
/// The translations the program carries, and the one the user is using. The carried
/// translations travel inside the program as embedded .po files (the English text is in the
/// Texts source files, which are its source); the app can also load a translation file the
/// user chose.
/// </summary>
public static class TextCatalog
{
    /// <summary>The language the texts are chosen in; English until one is used.</summary>
    public static TextLanguage Current { get; private set; } = TextLanguage.English;

    /// <summary>The code of the language the texts are shown in.</summary>
    public static string Language => Current.Code;

    /// <summary>Makes this the language the texts are chosen in.</summary>
    public static void Use(TextLanguage language) => Current = language;

    /// <summary>The carried translations, as embedded in the Core: the English one first, the rest by their names.</summary>
    public static IReadOnlyList<TextLanguage> BuiltIn => _builtIn.Value;

    /// <summary>The carried translation of a language (any spelling of its code: en, en-GB, en_GB), or one with the same base code (nb for nb-NO, nb_NO...), or null where there is none; no and nn are read as Norwegian bokmål (nb).</summary>
    public static TextLanguage? Find(string? code)
    {
        if (string.IsNullOrWhiteSpace(code))
            return null;
        string wanted = Normalize(code);
        // An exact code match wins over a base-code match. For example, de-AT finds de-AT before
        // de. With the base code alone, "en" matches English, which is always first in BuiltIn.
        return BuiltIn.FirstOrDefault(l => string.Equals(l.Code, wanted, StringComparison.OrdinalIgnoreCase))
            ?? BuiltIn.FirstOrDefault(l => string.Equals(l.Code.Split('-')[0], wanted.Split('-')[0], StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>The language the system is showing programs in; English when it is one with no carried translation.</summary>
    public static TextLanguage ForSystem(CultureInfo? culture = null) =>
        Find((culture ?? CultureInfo.CurrentUICulture).Name) ?? TextLanguage.English;

    /// <summary>What the app chooses at start: the user's own translation file, the chosen language if any, else the system's, else English.</summary>
    public static TextLanguage Choose(string? code, string? file)
    {
        if (!string.IsNullOrWhiteSpace(file))
        {
            try
            {
                // Only a file the user chose is read here. Its failures are caught, and the
                // program falls back to code, then to the system language.
                return TextLanguage.FromPo(PoFile.Read(file), file);
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException or FormatException)
            {
                // A file that cannot be read is no translation; the program falls back to a carried language.
            }
        }
        // A code with no carried language falls through to the system language, not straight to
        // English.
        return Find(code) ?? ForSystem();
    }

    /// <summary>The embedded .po text of a carried language, or null where there is none.</summary>
    public static PoFile? ReadBuiltIn(string code)
    {
        using Stream? resource = typeof(TextCatalog).Assembly.GetManifestResourceStream("Solnolio.Core.Languages." + code + ".po");
        // The caller does not own the returned PoFile's stream. The using disposes of the resource
        // once PoFile.Read returns, so Read must consume it fully.
        return resource is not null ? PoFile.Read(new StreamReader(resource)) : null;
    }

    /// <summary>Turns a language's code to its lookup form: underscore to hyphen, lower case; Norwegian no and nn are read as nb.</summary>
    private static string Normalize(string code)
    {
        string tag = code.Replace('_', '-').ToLowerInvariant();
        string baseCode = tag.Split('-')[0];
        // For example, "NO_nb" becomes "no-nb", whose base code "no" turns it to "nb", and "en_GB"
        // becomes "en-gb".
        return baseCode is "no" or "nn" ? "nb" : tag;
    }

    /// <summary>The embedded translations, read as POs: the English one first, the rest by their names.</summary>
    private static readonly Lazy<IReadOnlyList<TextLanguage>> _builtIn = new(() =>
    {
        System.Reflection.Assembly assembly = typeof(TextCatalog).Assembly;
        IEnumerable<TextLanguage> others = assembly.GetManifestResourceNames()
            .Where(n => n.StartsWith("Solnolio.Core.Languages.", StringComparison.Ordinal) && n.EndsWith(".po", StringComparison.Ordinal))
            .Select(n => Read(assembly, n))
            .OrderBy(l => l.Name, StringComparer.CurrentCulture);
        // English is built from code, never from an embedded file, so it stays first even if an
        // en.po is embedded.
        return new List<TextLanguage> { TextLanguage.English }.Concat(others).ToArray();
    });

    private static TextLanguage Read(System.Reflection.Assembly assembly, string resource)
    {
        using Stream stream = assembly.GetManifestResourceStream(resource) ?? throw new InvalidOperationException("The translation " + resource + " is missing from the app.");
        using StreamReader reader = new(stream);
        // An embedded file without a Language header throws here, at the first use of BuiltIn,
        // rather than being skipped.
        return TextLanguage.FromPo(PoFile.Read(reader));
    }

    /// <summary>A lookup by a text's full key (area.key): which area it is in, and which entry it is.</summary>
    internal static (TextArea Area, int Index)? Lookup(string key)
    {
        // The map is built lazily without a lock. A race builds it twice, which is harmless
        // because every build is identical. ToDictionary throws if two areas produce the same
        // area.key.
        Dictionary<string, (TextArea, int)> map = _keys ??= TextAreas.All
            .SelectMany(a => a.Keys.Select((k, i) => (Key: a.Name + "." + k, Area: a, Index: i)))
            .ToDictionary(e => e.Key, e => (e.Area, e.Index), StringComparer.Ordinal);
        return map.TryGetValue(key, out (TextArea, int) entry) ? entry : null;
    }
    private static Dictionary<string, (TextArea, int)>? _keys;

    /// <summary>Every text in the program, per area, for the language work: the area's name, and each entry's key, English text and note.</summary>
    public static IReadOnlyList<SourceArea> Source()
    {
        List<SourceArea> areas = [.. TextAreas.All.Select(a => new SourceArea(
            a.Name,
            [.. a.Keys.Select((k, i) => new SourceText(k, a.English[i], a.English[i].Note))]))];
        return areas.ToArray();
    }
}
