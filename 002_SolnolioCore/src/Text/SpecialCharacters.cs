/*
 * Builds the character picker's data: maps each base letter, symbol or digit to its special forms,
 * and turns fixed strings and Unicode ranges into named groups. BuildForms and BuildLetterOf run
 * once at type load. They give FormsOf, from a key to its forms, and LetterOf, from a form back to
 * its key. ChoiceAt and LetterFor read these maps to offer alternatives for the character before
 * the caret, or for a two-letter sequence such as "ae". Groups rebuilds the localized group list
 * only when TextCatalog.Current changes, and Search filters that list by a single character or by
 * group name.
 */
using System.Globalization;
using System.Text;
using Solnolio.Core.Localization;

namespace Solnolio.Core.Text;

/// <summary>
/// Diacritics, IPA, and punctuation as nav-click choices.
///
/// FormsOf looks up a base letter's forms. Pairs maps a two-character
/// sequence to its ligature. BuildGroups groups the Catalog. ChoiceAt picks
/// the choice from the caret context.
/// </summary>
public static class SpecialCharacters
{
    // Groups runs per keystroke. Build once per language.
    private static (TextLanguage Language, IReadOnlyList<CharacterGroup> Groups)? _groups;
    public static IReadOnlyList<CharacterGroup> Groups
    {
        get
        {
            var language = TextCatalog.Current;
            // Group names come from Texts, so the cache also records the language it was built
            // for. A language switch rebuilds it on the next read.
            if (_groups is not { } cached || cached.Language != language) _groups = (language, BuildGroups());
            return _groups.Value.Groups;
        }
    }

    public static IReadOnlyList<string> FormsFor(string letter) => FormsOf.TryGetValue(letter, out var forms) ? forms : [];
    /// <summary>Letter a stray mark or accented form belongs with, if any.</summary>
    public static string? LetterFor(string character)
    {
        // Table forms win. Otherwise FormD splits a precomposed letter into base plus marks. For
        // example, "ḿ" becomes "m" followed by U+0301 and yields "m". A lone mark, or a letter
        // with no marks, yields null.
        if (LetterOf.TryGetValue(character, out var letter)) return letter;
        var normalized = character.Normalize(NormalizationForm.FormD);
        return normalized.Length > 1 && char.IsLetter(normalized[0]) && IsMarks(normalized.AsSpan(1)) ? normalized[0].ToString() : null;
    }

    /// Choice for a caret. Null unless the preceding text is special.
    public static CharacterChoice? ChoiceAt(string text, int caret, IReadOnlyList<string>? recent = null)
    {
        // Only one UTF-16 unit is examined, so a character outside the BMP never matches a key.
        if (text is null || caret <= 0 || caret > text.Length) return null;
        var last = text[caret - 1].ToString();
        string? root;
        // A key such as "e" or "-" is its own root; a form such as "é" falls back to its base
        // through LetterOf.
        if (FormsOf.ContainsKey(last)) root = last;
        else if (LetterOf.TryGetValue(last, out var letter)) root = letter;
        else return null;
        var forms = Ordered(FormsOf[root], recent);
        // The ligature path runs only when the caret follows the base itself. For "...ae", root
        // "e" and pair "ae" offer "ae", "æ", then "a" joined to each other form of "e". For "ss",
        // "ß" is already a form of "s" and is filtered out so it is not offered twice.
        if (root == last && caret >= 2 && Pairs.TryGetValue(text.Substring(caret - 2, 2), out var ligature))
        {
            var pair = text.Substring(caret - 2, 2);
            var first = pair.Substring(0, 1);
            List<CharacterOption> sequence = [new(pair, pair), new(ligature, ligature)];
            sequence.AddRange(forms.Where(form => form != ligature).Select(form => new CharacterOption(first + form, form)));
            // The choice is built from the pair's start offset and the pair, with the unchanged
            // pair selected first.
            return new(caret - 2, pair, sequence, 0);
        }
        var options = new List<CharacterOption> { new(root, root) };
        options.AddRange(forms.Select(form => new CharacterOption(form, form)));
        // Index 0 when the caret follows the base letter. After "é" it is the position of "é"
        // among the ordered forms, plus one for the root.
        var selected = options.FindIndex(option => option.Text == last);
        return new(caret - 1, last, options, selected);
    }

    public static IReadOnlyList<CharacterGroup> Search(string? query)
    {
        var text = query?.Trim() ?? "";
        if (text.Length == 0) return Groups;
        // A single grapheme is a letter search. Query "a" gathers every option whose base
        // lowercases to "a", such as "á" or "Á". It drops "a" and "A" themselves, and keeps each
        // option text only once across groups.
        if (new StringInfo(text).LengthInTextElements == 1)
        {
            var needle = text.ToLowerInvariant();
            HashSet<string> seen = new(StringComparer.Ordinal);
            List<CharacterOption> matches = [];
            foreach (var group in Groups)
                foreach (var option in group.Characters)
                    if ((LetterFor(option.Text) ?? option.Text).ToLowerInvariant() == needle &&
                        option.Text.ToLowerInvariant() != needle && seen.Add(option.Text)) matches.Add(option);
            return matches.Count == 0 ? [] : [new(Texts.Characters.FormsOf(text), matches)];
        }
        // Longer queries match group names, ignoring case.
        return [.. Groups.Where(group => group.Name.Contains(text, StringComparison.OrdinalIgnoreCase))];
    }

    private static string[] Ordered(string[] forms, IReadOnlyList<string>? recent)
    {
        if (recent is null || recent.Count == 0) return forms;
        // OrderBy is stable, so recent forms come first in recent order and the rest keep table
        // order.
        return [.. forms.OrderBy(form => RecentRank(recent, form))];
    }
    private static int RecentRank(IReadOnlyList<string> recent, string form)
    {
        // A lower index means more recent; unlisted forms share int.MaxValue and sort last.
        for (var i = 0; i < recent.Count; i++) if (recent[i] == form) return i;
        return int.MaxValue;
    }

    private static bool IsMarks(ReadOnlySpan<char> text)
    {
        foreach (var character in text)
            if (CharUnicodeInfo.GetUnicodeCategory(character) != UnicodeCategory.NonSpacingMark) return false;
        return true;
    }

    private static string[] Characters(string text)
    {
        List<string> result = [];
        // Splits into text elements, so a base plus combining marks stays one entry.
        var enumerator = StringInfo.GetTextElementEnumerator(text);
        while (enumerator.MoveNext()) result.Add(enumerator.GetTextElement());
        return [.. result];
    }

    // ----- Data: base letter -> forms in frequency order -----
    private static readonly (string Letter, string Forms)[] LetterForms = [
        ("a", "áàâäãåæāăąǎ"), ("b", "ḃ"), ("c", "çćčĉċ"), ("d", "ďđðḋḍ"), ("e", "éèêëēĕėęěẽə"),
        ("f", "ƒḟ"), ("g", "ğĝġģǧǥ"), ("h", "ĥħḥ"), ("i", "íìîïīĭįǐĩıĳ"), ("j", "ĵ"), ("k", "ķǩĸ"),
        ("l", "łĺļľŀ"), ("m", "ṁṃ"), ("n", "ñńňņŋṅṇ"), ("o", "óòôöõøőōŏǒœǫ"), ("p", "ṗ"),
        ("r", "řŕŗṛ"), ("s", "śšşșŝṡṣßſ"), ("t", "ťţțŧṫṭþ"), ("u", "úùûüũūŭůűųǔǖǘǚǜ"), ("w", "ŵẁẃẅ"),
        ("y", "ýÿŷỳ"), ("z", "źżžẓʒǯ")];
    // Forms keyed by capitals the culture will not derive (dotted İ, capital ẞ).
    private static readonly (string Letter, string Extra)[] ExtraCapitalForms = [("I", "İ"), ("S", "ẞ")];
    // Forms keyed by a symbol, punctuation mark or digit. The keys themselves are the dictionary keys.
    private static readonly (string Mark, string Forms)[] SymbolForms = [
        ("-", "–—"), ("\"", "„“”"), ("'", "’‘‚ʼʻ"), ("<", "«‹"), (">", "»›"), ("?", "¿"), ("!", "¡"),
        ("+", "†‡✝±"), ("=", "⚭⚮⚯∞"), ("~", "≈"), (".", "·…•"), ("$", "£€¢¥"), ("0", "°⁰"),
        ("1", "¹½⅓¼⅕⅙⅛"), ("2", "²⅔"), ("3", "³¾⅜"), ("4", "⁴"), ("5", "⁵"), ("6", "⁶"), ("7", "⁷"), ("8", "⁸"), ("9", "⁹")];
    // Two-character sequences that act as one: ae -> æ, ss -> ß.
    private static readonly Dictionary<string, string> Pairs = new(StringComparer.Ordinal) {
        ["ae"] = "æ", ["AE"] = "Æ", ["Ae"] = "Æ", ["oe"] = "œ", ["OE"] = "Œ", ["Oe"] = "Œ",
        ["ss"] = "ß", ["SS"] = "ẞ", ["th"] = "þ", ["TH"] = "Þ", ["Th"] = "Þ", ["ij"] = "ĳ", ["IJ"] = "Ĳ", ["Ij"] = "Ĳ"};
    /// <summary>
    /// Static initializers run in textual order. These two must stay after the data tables, and
    /// LetterOf after FormsOf, or the builders would read null.
    /// </summary>
    private static readonly Dictionary<string, string[]> FormsOf = BuildForms();
    private static readonly Dictionary<string, string> LetterOf = BuildLetterOf();

    private static Dictionary<string, string[]> BuildForms()
    {
        Dictionary<string, string[]> map = new(StringComparer.Ordinal);
        foreach (var (letter, forms) in LetterForms)
        {
            string[] lowerForms = Characters(forms);
            map[letter] = lowerForms;
            // Capital keys keep only uppercased forms that change case and contain a non-ASCII
            // char. So "ß", which stays itself, and "ı", which becomes ASCII "I", are dropped, as
            // is any capital already in the lowercase list.
            map[letter.ToUpperInvariant()] = [.. lowerForms.Select(form => form.ToUpperInvariant()).Where(capital =>
                capital != capital.ToLowerInvariant() && capital.Any(c => c > 127)).Where(capital => lowerForms.All(form => form != capital))];
        }
        foreach (var (letter, extra) in ExtraCapitalForms) map[letter] = [.. map[letter], .. Characters(extra)];
        foreach (var (mark, forms) in SymbolForms) map[mark] = Characters(forms);
        return map;
    }
    private static Dictionary<string, string> BuildLetterOf()
    {
        Dictionary<string, string> map = new(StringComparer.Ordinal);
        // TryAdd keeps the first key found for a form, so a form listed under two keys maps back
        // to just one.
        foreach (var (letter, forms) in FormsOf) foreach (var form in forms) map.TryAdd(form, letter);
        return map;
    }

    // ----- Data: shape -> groups the Catalog shows -----
    private static CharacterGroup Group(string name, string characters)
    {
        List<CharacterOption> list = [];
        foreach (var symbol in Characters(characters))
            if (symbol != " ") list.Add(new(symbol, symbol));
        return new(name, list);
    }

    private static CharacterGroup Letters(string name, string lower, string extra = "")
    {
        StringBuilder builder = new();
        foreach (var letter in Characters(lower))
        {
            var capital = letter.ToUpperInvariant();
            // Only capitals that differ and are non-ASCII are added. Turkic "ı" would give plain
            // "I", so its "İ" comes through the extra string instead.
            if (capital != letter && capital.Any(c => c > 127)) builder.Append(capital);
        }
        return Group(name, lower + builder + extra);
    }

    /// <summary>
    /// Marks are split per char rather than by text element, because consecutive combining marks
    /// would otherwise merge into one element. Each option pairs the bare mark with a dotted circle
    /// as the base it is shown on.
    /// </summary>
    private static CharacterGroup Marks(string name, string marks) => new(name, [.. marks.Select(mark => new CharacterOption(
        mark.ToString(), "◌" + mark))]);

    private static CharacterGroup Range(string name, params (int From, int To)[] ranges)
    {
        StringBuilder builder = new();
        foreach (var (from, to) in ranges)
            for (var codepoint = from; codepoint <= to; codepoint++)
                if (CharUnicodeInfo.GetUnicodeCategory(codepoint) != UnicodeCategory.OtherNotAssigned)
                    builder.Append((char)codepoint);
        return Group(name, builder.ToString());
    }

    private static CharacterGroup Vietnamese()
    {
        StringBuilder lower = new("ăâđêôơư");
        const string vowels = "aăâeêioôơuưy";
        foreach (var vowel in vowels)
            foreach (var mark in "̣̀́̉̃")
                lower.Append((vowel + mark.ToString()).Normalize(NormalizationForm.FormC));
        return Letters(Texts.Characters.Vietnamese, lower.ToString());
    }

    private static IReadOnlyList<CharacterGroup> BuildGroups() => [
        Group(Texts.Characters.GenealogySymbols, "*†✝‡⚭⚮⚯∞~≈⚰⚱⚔♂♀⚥"),
        Letters(Texts.Characters.Scandinavian, "åæøäö"), Letters(Texts.Characters.Icelandic, "áéíóúýþðæöøǫ"),
        Letters(Texts.Characters.Finnish, "äöåšžõü"), Letters(Texts.Characters.Sami, "áčđŋšŧžʒǯǧǥǩâïäöåæø"),
        Letters(Texts.Characters.German, "äöüëïéĳâêôû", "ßẞ"), Letters(Texts.Characters.French, "àâæçéèêëîïôœùûüÿñ"),
        Letters(Texts.Characters.Spanish, "áéíóúñüàèòçïŀ", "¿¡ªº"), Letters(Texts.Characters.Portuguese, "áâãàçéêíóôõúü"),
        Letters(Texts.Characters.Italian, "àèéìíîòóùúċġħż"), Letters(Texts.Characters.Polish, "ąćęłńóśźżãéëòôùčěřšžŕ"),
        Letters(Texts.Characters.Czech, "áčďéěíňóřšťúůýžäĺľôŕ"), Letters(Texts.Characters.Hungarian, "áéíóöőúüű"),
        Letters(Texts.Characters.SouthSlavic, "čćđšž"), Letters(Texts.Characters.Romanian, "ăâîșțşţ"),
        Letters(Texts.Characters.Baltic, "ąčęėįšųūžāēģīķļņōŗ"), Letters(Texts.Characters.Turkic, "çğıöşüəñäňýž", "İ"),
        Letters(Texts.Characters.Albanian, "çë"), Letters(Texts.Characters.Welsh, "âêîôûŵŷẁẃẅỳýÿç"),
        Letters(Texts.Characters.Gaelic, "áéíóúàèìòùḃċḋḟġṁṗṡṫ"), Letters(Texts.Characters.Esperanto, "ĉĝĥĵŝŭ"),
        Letters(Texts.Characters.Polynesian, "āēīōū", "ʻ"), Letters(Texts.Characters.Pinyin, "āáǎàēéěèīíǐìōóǒòūúǔùǖǘǚǜü"),
        Vietnamese(), Letters(Texts.Characters.Transliteration, "āīūḥṭṣẓḍṛṃṇṅśšžčǧḫṯḏẖ", "ʾʿ"),
        Group(Texts.Characters.OldSpellings, "ſꝛꝑꝓꝗꝙꝯꝰꝫꝭ⁊ȝƿæœþð&℞"),
        Group(Texts.Characters.Superscript, "ᵃᵇᶜᵈᵉᶠᵍʰⁱʲᵏˡᵐⁿᵒᵖʳˢᵗᵘᵛʷˣʸᶻ"),
        Marks(Texts.Characters.AccentMarks, "̧̨̣̦̱́̀̂̃̄̆̇̈̊̋̌̅"),
        Range(Texts.Characters.Greek, (0x3B1, 0x3C9), (0x391, 0x3A9), (0x3AC, 0x3AF), (0x3CC, 0x3CE), (0x3CA, 0x3CB),
            (0x390, 0x390), (0x3B0, 0x3B0), (0x386, 0x386), (0x388, 0x38A), (0x38C, 0x38C), (0x38E, 0x38F), (0x3AA, 0x3AB)),
        Range(Texts.Characters.Russian, (0x430, 0x44F), (0x451, 0x451), (0x410, 0x42F), (0x401, 0x401)),
        Letters(Texts.Characters.Ukrainian, "ґєіїўы", "ʼ"), Letters(Texts.Characters.SerbianCyrillic, "ђјљњћџѓќѕѝ"),
        Letters(Texts.Characters.OldRussian, "ѣіѳѵъ"),
        Group(Texts.Characters.QuotationMarks, "„“”‚‘’«»‹›–—…·•"),
        Group(Texts.Characters.Numbers, "½⅓⅔¼¾⅕⅙⅛⅜⅝⅞¹²³⁴⁵⁶⁷⁸⁹⁰°′″№‰×÷±"),
        Group(Texts.Characters.Money, "£€$¢¥₤ƒ₰ℳ℔℥§¶©")];
}
