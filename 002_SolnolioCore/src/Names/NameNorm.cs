using System.Globalization;
using System.Text;

namespace Solnolio.Core.Names;

public sealed record NameParts(string? Prefix = null, string? Given = null, string? Nickname = null,
    string? SurnamePrefix = null, string? Surname = null, string? Suffix = null)
{
    static readonly HashSet<string> Particles = new(StringComparer.OrdinalIgnoreCase)
    {
        "van", "de", "den", "der", "ten", "ter", "te", "op", "von", "vom", "zu", "zur",
        "du", "des", "la", "le", "les", "af", "av",
    };

    // Two layouts are read:
    //   "Smith, John"  - comma form, surname before the comma, given after it
    //   "John Smith"   - the last word is the surname, together with any particles before it
    public static NameParts ParseDisplayName(string? text)
    {
        var t = text?.Trim() ?? "";
        if (t.Length == 0) return new(null, null, null, null, null, null);

        var comma = t.IndexOf(',', StringComparison.Ordinal);
        // Only the first comma splits; everything after it, including further commas, becomes the
        // given name.
        if (comma >= 0)
            return new(null, NullIfEmpty(t[(comma + 1)..]), null,
                SplitSurname(Words(t[..comma])).Particle, SplitSurname(Words(t[..comma])).Name,
                null);

        var words = Words(t);
        if (words.Length == 1) return new(null, words[0], null, null, null, null);

        // Particles directly before the last word belong to the surname ("Anna Maria van
        // Buren"); the first word always stays given.
        var start = words.Length - 1;
        while (start > 1 && Particles.Contains(words[start - 1])) start--;
        var tail = SplitSurname(words[start..]);
        return new(null, string.Join(' ', words[..start]), null, tail.Particle, tail.Name, null);
    }

    static (string? Particle, string? Name) SplitSurname(string[] words)
    {
        var particleCount = words.TakeWhile(w => Particles.Contains(w)).Count();
        // A surname made only of particles keeps its last word as the name, so "van der" yields
        // particle "van" and surname "der"; an empty list yields two nulls.
        if (particleCount == words.Length) particleCount = Math.Max(0, words.Length - 1);
        return (NullIfEmpty(string.Join(' ', words[..particleCount])),
                NullIfEmpty(string.Join(' ', words[particleCount..])));
    }

    static string[] Words(string text) =>
        text.Split(' ', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);

    static string? NullIfEmpty(string text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();
}

// Match keys of a name's given and family words.
public sealed record NameKeys(IReadOnlyList<string> Given, IReadOnlyList<string> Family);

public readonly record struct TruncatedName(string Text, NameTruncationLevel Level);

// Spelling-tolerant keys for name words: common spelling variants fold to one key.
public static class NameMatcher
{
    public static NameKeys Keys(NameParts name) => new(Words(name.Given), Words(name.Surname));

    /// <summary>
    /// How well name <paramref name="a"/> is found in name <paramref name="b"/>: 3 when a's first
    /// given name is among b's (2 for a later one), 1 for each further shared given name, and 2
    /// for a shared surname; "Anna Hansen" against itself scores 5. Zero when a's given names
    /// are all missing from b, or when both birth years are known and more than 5 apart.
    /// </summary>
    public static int Score(NameKeys a, int? aYear, NameKeys b, int? bYear)
    {
        if (aYear is { } x && bYear is { } y && Math.Abs(x - y) > 5) return 0;
        var shared = a.Given.Count(b.Given.Contains);
        var given = shared == 0 ? 0 : (b.Given.Contains(a.Given[0]) ? 3 : 2) + shared - 1;
        if (a.Given.Count > 0 && given == 0) return 0;
        return given + (a.Family.Any(b.Family.Contains) ? 2 : 0);
    }

    public static IReadOnlyList<string> Words(string? text)
    {
        if (string.IsNullOrWhiteSpace(text)) return [];
        var all =
            new List<string>();
        // Distinct drops repeated keys within one text; words that reduce to no letters, such as
        // digits, are dropped.
        all.AddRange((text.Split(" -,".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)).Select(Key).Distinct().Where(k => k.Length > 0));
        return all;
    }

    static string? Ending(string key, string[] endings, string replacement)
    {
        foreach (var ending in endings)
            if (key.Length > ending.Length + 1 && key.EndsWith(ending, StringComparison.Ordinal))
                return key[..^ending.Length] + replacement;
        return null;
    }

    public static string Key(string word)
    {
        // These folds run before FormD decomposition, which would split "ö" and "ä" into a base
        // letter and a mark, so they must stay first; "aa" goes to "a" so "Aasen" and "Åsen" meet.
        var lower = word.Trim().ToLowerInvariant().Replace("aa", "a", StringComparison.Ordinal)
            .Replace("æ", "e", StringComparison.Ordinal)
            .Replace("ø", "o", StringComparison.Ordinal)
            .Replace("ö", "o", StringComparison.Ordinal)
            .Replace("ä", "e", StringComparison.Ordinal);
        var asciiLetters = new StringBuilder(lower.Length);
        foreach (var ch in lower.Normalize(NormalizationForm.FormD))
            if (char.IsLetter(ch) && CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark)
                asciiLetters.Append(ch);
        var lettersOnly = asciiLetters.ToString();
        // A trailing "dtr" abbreviation is expanded before "dt" folds to "t", so "olafsdtr" keys
        // like "olafsdater"; the length check leaves a short word such as "dtr" alone.
        if (lettersOnly.Length > 4 && lettersOnly.EndsWith("dtr", StringComparison.Ordinal))
            lettersOnly = lettersOnly[..^3] + "dater";

        // Digraphs are replaced before single letters, so "ch" becomes "k" rather than "kh";
        // "Christophersson" keys as "kristofersen".
        var key = lettersOnly.Replace("ch", "k", StringComparison.Ordinal)
            .Replace("ph", "f", StringComparison.Ordinal)
            .Replace("th", "t", StringComparison.Ordinal)
            .Replace("dt", "t", StringComparison.Ordinal)
            .Replace('c', 'k')
            .Replace('q', 'k').Replace('w', 'v').Replace('z', 's');
        // Runs of one letter collapse after folding, so "Petterson" and "Peterson" give the same
        // key.
        var collapsed = new StringBuilder(key.Length);
        foreach (var ch in key)
            if (collapsed.Length == 0 || collapsed[^1] != ch) collapsed.Append(ch);
        key = collapsed.ToString();
        // Order matters: "son"/"sen" fold first, and the length guard keeps a bare ending;
        // "andersson" collapses to "andersen", "andersen" stays "andersen".
        return Ending(key, ["son", "sen"], "sen") ?? Ending(key, ["dater", "doter"], "dater") ?? key;
    }
}

// Feminine and masculine forms of surnames in naming traditions that mark gender.
public static class GenderedSurnames
{
    // Gender ending pairs tried on each surname part. A part is compared against the masculine
    // ending; when it matches, the ending is swapped for the feminine one. Any part that does not
    // match is still carried over unchanged.
    public static IReadOnlyList<string> Feminine(string surname, GenderedStyle style)
    {
        if (style == GenderedStyle.None) return [surname];
        var full = new List<string> { "" };
        foreach (var (part, separator) in Parts(surname))
        {
            var partForms = FeminineParts(part, style);
            // Every form of each part is combined with every form of the others, so a Czech
            // "Havel-Novec" gives four results, each part keeping its separator.
            full = full.SelectMany((word) => partForms.Select(p => word + p + separator)).ToList();
        }
        return full;
    }

    private static IReadOnlyList<string> FeminineParts(string part, GenderedStyle style)
    {
        if (style == GenderedStyle.Czech) return Czech(part);
        var pairs = style switch
        {
            GenderedStyle.EastSlavic => EastSlavic,
            GenderedStyle.Polish => Polish,
            GenderedStyle.Lithuanian => Lithuanian,
            GenderedStyle.Latvian => Latvian,
            _ => Greek,
        };
        // The first matching pair wins, so longer endings must come before shorter ones that would
        // also match, such as "ский" before "ий"-style pairs or "dzki" before "ski".
        foreach (var (masculine, feminine) in pairs)
            if (part.Length > masculine.Length + 1 && part.EndsWith(masculine, StringComparison.OrdinalIgnoreCase))
                return [Replace(part, masculine.Length, feminine)];
        return [part];
    }

    public static string? Masculine(string surname, GenderedStyle style)
    {
        var pairs = style switch
        {
            GenderedStyle.None => [],
            GenderedStyle.EastSlavic => EastSlavic,
            GenderedStyle.Polish => Polish,
            GenderedStyle.Greek => Greek,
            // No reverse mapping for the other styles.
            _ => null,
        };
        if (pairs is null) return null;
        var masculine = "";
        foreach (var (part, separator) in Parts(surname))
        {
            // The longest feminine ending wins, and pairs whose two forms are equal are skipped so
            // the reverse step cannot rewrite them.
            var (feminine, ending) = pairs
                .Where(t => part.EndsWith(t.Feminine, StringComparison.OrdinalIgnoreCase) && t.Feminine != t.Masculine)
                .OrderByDescending(t => t.Feminine.Length).FirstOrDefault();
            // An unmatched part is copied as it is, so the result is never null for a style with
            // pairs, only possibly unchanged.
            masculine += (ending is null ? part : Replace(part, ending.Length, feminine)) + separator;
        }
        return masculine;
    }

    private static IEnumerable<(string Part, string Separator)> Parts(string surname)
    {
        var start = 0;
        for (var i = 0; i < surname.Length; i++)
        {
            var separator = surname[i] is ' ' or '-';
            if (separator)
            {
                // e.g for "Van Oranje-Nassau", 'start' would point to 'O', while 'i'
                // would point to the '-'.
                yield return (surname[start..i], "" + surname[i]);
                start = i + 1;
            }
        }
        // The last part has no separator; a trailing separator yields an empty final part.
        yield return (surname[start..], "");
    }

    // Cyrillic endings first, then their Latin transliterations.
    static readonly (string Masculine, string Feminine)[] EastSlavic =
    [
        ("ський", "ська"), ("цький", "цька"), ("ский", "ская"), ("цкий", "цкая"), ("ски", "ска"),
        ("ой", "ая"), ("ов", "ова"), ("ев", "ева"), ("ёв", "ёва"), ("ин", "ина"), ("ын", "ына"),
        ("skiy", "skaya"), ("skii", "skaya"), ("skij", "skaya"), ("skyi", "ska"), ("sky", "skaya"),
        ("ski", "ska"), ("oy", "aya"), ("ov", "ova"), ("ev", "eva"), ("in", "ina"), ("yn", "yna")];

    static readonly (string Masculine, string Feminine)[] Polish = [("dzki", "dzka"), ("cki", "cka"), ("ski", "ska")];

    static readonly (string Masculine, string Feminine)[] Lithuanian =
        [("ius", "iūtė"), ("us", "utė"), ("as", "aitė"), ("is", "ytė"), ("ys", "ytė"), ("a", "aitė"), ("ė", "ytė")];

    static readonly (string Masculine, string Feminine)[] Latvian =
        [("us", "us"), ("is", "e"), ("š", "a"), ("s", "a")];

    // Greek-script endings first, then their Latin transliterations.
    static readonly (string Masculine, string Feminine)[] Greek =
        [("ος", "ου"), ("ός", "ού"), ("ας", "α"), ("άς", "ά"), ("ης", "η"), ("ής", "ή"),
         ("os", "ou"), ("as", "a"), ("is", "i"), ("es", "e")];

    // Swaps the last 'drop' characters for the ending, upper-casing it for an ALL-CAPS part.
    static string Replace(string part, int drop, string ending)
    {
        var stem = part[..^drop];
        // A single letter is not treated as all caps, and non-letters are ignored, so "NOVAK-SKI"
        // counts as all caps.
        var allCaps = part.Length > 1 && part.All(c => !char.IsLetter(c) || char.IsUpper(c));
        return stem + (allCaps ? ending.ToUpperInvariant() : ending);
    }

    // Czech feminine surnames take -ová, or -á for an adjectival -ý.
    private static IReadOnlyList<string> Czech(string part)
    {
        // Parts already feminine ("-ová") or ending in adjectival "-í", and parts under three
        // letters, are returned as they are.
        if (part.Length < 3 || part.EndsWith("ová", StringComparison.OrdinalIgnoreCase) || char.ToLowerInvariant(part[^1]) == 'í')
            return [part];
        if (char.ToLowerInvariant(part[^1]) == 'ý') return [Replace(part, 1, "á")];
        if (part.EndsWith("ek", StringComparison.OrdinalIgnoreCase) && part.Length > 3)
            return [Replace(part, 2, "ková")];
        if (part.EndsWith("ec", StringComparison.OrdinalIgnoreCase) ||
            part.EndsWith("el", StringComparison.OrdinalIgnoreCase))
        {
            // For "-ec" and "-el", both the vowel-dropping form and the plain "-ová" form are
            // offered, since either can occur; "Havel" gives "Havlová" and "Havelová".
            if (part.Length > 3)
                return [Replace(part, 2, part[^1] + "ová"), Replace(part, 0, "ová")];
        }
        if ("aáeo".Contains(char.ToLowerInvariant(part[^1])))
            return [Replace(part, 1, "ová")];
        return [Replace(part, 0, "ová")];
    }
}

// Guesses a person's sex from the first given name, learned from persons whose sex is recorded.
public sealed class GivenNameSexes
{
    private readonly Dictionary<string, (int Male, int Female)> _counts;
    private GivenNameSexes(Dictionary<string, (int, int)> counts) { _counts = counts; }

    // Counts first given names over every person recorded as M or F.
    public static GivenNameSexes Learn(IEnumerable<(string Given, string Sex)> persons)
    {
        var counts = new Dictionary<string, (int M, int F)>();
        foreach (var (given, sex) in persons)
        {
            if (sex is not ("M" or "F")) continue;
            var first = FirstName(given);
            if (first is null) continue;
            var current = counts.GetValueOrDefault(first);
            // Names are keyed in lower case, so "ANNA" and "Anna" count together.
            counts[first] = sex == "M" ? (current.M + 1, current.F) : (current.M, current.F + 1);
        }
        return new GivenNameSexes(counts);
    }

    // A sure reading needs 3 sightings and then 95% of them one sex, else "U".
    public string Guess(string given)
    {
        const int minimum = 3;
        const double sureShare = 0.95;
        var first = FirstName(given);
        if (first is null || !_counts.TryGetValue(first, out var c)) return "U";
        var total = c.Male + c.Female;
        if (total < minimum) return "U";
        // Counts are compared as doubles: with 20 sightings, 19 male reaches exactly 95% and
        // returns "M".
        if (c.Male >= total * sureShare) return "M";
        if (c.Female >= total * sureShare) return "F";
        return "U";
    }

    // The first word up to a whitespace run, trimmed of
    // , ; : " ' ( ) [ ]
    public static string? FirstName(string given)
    {
        if (string.IsNullOrWhiteSpace(given)) return null;
        // Any whitespace is a word break, so "Anna\u00a0Maria" is a two-word name as well.
        var trimmed = given.AsSpan().Trim();
        int wordEnd = 0;
        while (wordEnd < trimmed.Length && !char.IsWhiteSpace(trimmed[wordEnd])) wordEnd++;
        var firstWord = trimmed[..wordEnd].Trim(",;:\"'()[]".AsSpan());
        // A one-letter word or one ending in a period is an initial, not a name.
        if (firstWord.Length < 2 || firstWord[^1] == '.') return null;
        return firstWord.ToString().ToLowerInvariant();
    }
}
