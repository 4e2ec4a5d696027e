namespace Solnolio.Core.Names;

/// <summary>
/// Patronymic and matronymic logic: the stems, the endings per convention, and the reading of a word.
/// These are patterns over the given name, derived rather than stored.
/// </summary>
public static class Patronymics
{
    /// <summary>
    /// The given name a patronymic is made from – the first word of the given-name field,
    /// if that word is a usable name.
    /// </summary>
    public static string? FirstGiven(string? given)
    {
        if (string.IsNullOrWhiteSpace(given))
        {
            return null;
        }

        // Splits on any whitespace into at most two parts and keeps the first, then strips quoting
        // and bracket marks: "(Jens) Peter" gives "Jens".
        string first = given.Trim().Split(default(char[]), 2, StringSplitOptions.RemoveEmptyEntries)[0].Trim(
            ',', ';', ':', '"', '\'', '(', ')', '[', ']');

        // A name is at least two letters; a dotted word is an initial, not the father's name.
        return first.Length >= 2 && !first.EndsWith('.') ? first : null;
    }

    /// <summary>
    /// The stem of a given name: the father's name without its ending.
    /// </summary>
    public static string? Stem(string given, PatronymicStyle style)
    {
        // Danish, Swedish and Dutch add a genitive 's' unless the name already ends in one: "Jens"
        // stays "Jens", "Peder" gives "Peders". "Ole" and "Ola" swap their last letter instead,
        // giving "Ols".
        return style switch
        {
            PatronymicStyle.None => null,
            PatronymicStyle.Icelandic => IcelandicGenitive(given),
            _ => given.Equals("Ole", StringComparison.OrdinalIgnoreCase)
                    || given.Equals("Ola", StringComparison.OrdinalIgnoreCase)
                ? given[..^1] + "s"
                : given.EndsWith('s') ? given : given + "s",
        };
    }

    /// <summary>
    /// The stem of a mother's name, for the Icelandic matronymic: the Icelandic genitive
    /// singular of a woman's name.
    /// </summary>
    public static string MotherStem(string given)
    {
        // Order matters: "Anna" must be caught before the general 'a' rule, which would give
        // "Annu". Examples: "Helga" gives "Helgu", "Sigríður" gives "Sigríðar", "Guðrún" gives
        // "Guðrúnar". The 'a' test is case-sensitive.
        return given switch
        {
            var g when g.Equals("Anna", StringComparison.OrdinalIgnoreCase) => "Önnu",
            var g when g.EndsWith("björg", StringComparison.OrdinalIgnoreCase) => g[..^5] + "bjargar",
            var g when g.EndsWith('a') => g[..^1] + "u",
            var g when g.EndsWith("ur", StringComparison.OrdinalIgnoreCase) => g[..^2] + "ar",
            _ => given + "ar",
        };
    }

    private static string IcelandicGenitive(string given)
    {
        // Must come before the "ur" rule, which would cut "Pétur" to "Péts".
        if (given.Equals("Pétur", StringComparison.OrdinalIgnoreCase))
        {
            return given + "s";
        }

        if (given.Equals("Örn", StringComparison.OrdinalIgnoreCase))
        {
            return "Arnar";
        }

        // The first matching arm wins, so "ður" must precede "ur". Examples: "Sigurður" gives
        // "Sigurðar", "Ari" gives "Ara", "Þorsteinn" gives "Þorsteins", "Jón" gives "Jóns".
        return given switch
        {
            var g when g.EndsWith("ður", StringComparison.OrdinalIgnoreCase) => g[..^2] + "ar",
            var g when g.EndsWith("ur", StringComparison.OrdinalIgnoreCase) => g[..^2] + "s",
            var g when g.EndsWith('i') => g[..^1] + "a",
            var g when g.EndsWith("nn", StringComparison.OrdinalIgnoreCase)
                || g.EndsWith("ll", StringComparison.OrdinalIgnoreCase) => g[..^1] + "s",
            var g when !g.EndsWith('s') => g + "s",
            var g => g,
        };
    }

    /// <summary>
    /// The patronymic of a stem in a given style and form.
    /// </summary>
    public static string Form(string stem, PatronymicStyle style, PatronymicForm form)
    {
        // Throws for PatronymicStyle.None or any undefined style, so callers must pass one of
        // Styles.
        return (style, form) switch
        {
            (PatronymicStyle.Danish, PatronymicForm.Daughter) => stem + "datter",
            (PatronymicStyle.Danish, _) => stem + "en",
            (PatronymicStyle.Swedish, PatronymicForm.Daughter) => stem + "dotter",
            (PatronymicStyle.Swedish, _) => stem + "son",
            (PatronymicStyle.Icelandic, PatronymicForm.Daughter) => stem + "dóttir",
            (PatronymicStyle.Icelandic, PatronymicForm.Neutral) => stem + "bur",
            (PatronymicStyle.Icelandic, _) => stem + "son",
            (PatronymicStyle.Dutch, PatronymicForm.Daughter) => stem + "dr",
            (PatronymicStyle.Dutch, _) => stem + "z",
            _ => throw new ArgumentOutOfRangeException(nameof(style), style, "The style has no patronymics."),
        };
    }

    // Ordered so the longest ending is tried first.
    private static readonly (string Ending, int Cut, PatronymicForm Form)[] DanishEndings =
    [
        ("sdatter", 6, PatronymicForm.Daughter), ("sdotter", 6, PatronymicForm.Daughter),
        ("sdater", 5, PatronymicForm.Daughter), ("sdtr.", 4, PatronymicForm.Daughter),
        ("sdtr", 3, PatronymicForm.Daughter), ("sen", 2, PatronymicForm.Son),
        ("søn", 2, PatronymicForm.Son),
    ];

    /// <summary>
    /// Cut removes the ending but keeps its linking 's': "Karlsson" cut by 3 gives "Karls", and
    /// "Nilsdr." cut by 3 gives "Nils".
    /// </summary>
    private static readonly (string Ending, int Cut, PatronymicForm Form)[] SwedishEndings =
    [
        ("sdotter", 6, PatronymicForm.Daughter), ("sdr.", 3, PatronymicForm.Daughter),
        ("sdr", 2, PatronymicForm.Daughter), ("sson", 3, PatronymicForm.Son),
    ];

    // 'bur' is Icelandic's neutral descent.
    private static readonly (string Ending, int Cut, PatronymicForm Form)[] IcelandicEndings =
    [
        ("dóttir", 6, PatronymicForm.Daughter), ("son", 3, PatronymicForm.Son),
        ("bur", 3, PatronymicForm.Neutral),
    ];

    /// <summary>
    /// "sz" is cut by 1, so "Jansz" reads as "Jans". Dotted abbreviations are listed before their
    /// undotted forms.
    /// </summary>
    private static readonly (string Ending, int Cut, PatronymicForm Form)[] DutchEndings =
    [
        ("sdochter", 7, PatronymicForm.Daughter), ("sdr.", 3, PatronymicForm.Daughter),
        ("sdr", 2, PatronymicForm.Daughter), ("szoon", 4, PatronymicForm.Son),
        ("szn.", 3, PatronymicForm.Son), ("szn", 2, PatronymicForm.Son),
        ("sz.", 2, PatronymicForm.Son), ("sz", 1, PatronymicForm.Son), ("sen", 2, PatronymicForm.Son),
    ];

    /// <summary>
    /// Reads an ending off a word, under a style: the father's stem, and whether the name was
    /// a son's or a daughter's. Favoured by the conventions concerned, not forbidden by the
    /// others – Icelandic takes "Jóhannsson" too.
    /// </summary>
    public static (string Stem, PatronymicForm Form)? Read(string word, PatronymicStyle style)
    {
        (string Ending, int Cut, PatronymicForm Form)[] endings = style switch
        {
            PatronymicStyle.Danish => DanishEndings,
            PatronymicStyle.Swedish => SwedishEndings,
            PatronymicStyle.Icelandic => IcelandicEndings,
            PatronymicStyle.Dutch => DutchEndings,
            _ => [],
        };

        // Only the first ending that matches is tried, so the array order decides the reading.
        foreach ((string ending, int cut, PatronymicForm form) in endings)
        {
            if (!word.EndsWith(ending, StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            string stem = word[..^cut];
            // A doubled 's' from the stem's own 's' plus the linking 's' is reduced: "Jenssen" cut
            // by 2 gives "Jenss", which becomes "Jens". Icelandic stems are left as read.
            if (style != PatronymicStyle.Icelandic && stem.EndsWith("ss", StringComparison.OrdinalIgnoreCase))
            {
                stem = stem[..^1];
            }

            // A stem under three letters rejects the word outright; no later ending is tried.
            return stem.Length >= 3 ? (stem, form) : null;
        }

        return null;
    }

    /// <summary>
    /// Whether a word is a patronymic or matronymic of a given name.
    /// </summary>
    public static bool IsOf(string word, string given, PatronymicStyle style, PatronymicSpellings? spellings = null)
    {
        // An unreadable word is never a patronymic, even if the learned spellings list it.
        if (Read(word, style) is not (string readStem, _))
        {
            return false;
        }

        // What was written is known as given ("Bendtsen" under "Bendt"): no other reading is
        // worth an argument.
        if (spellings?.Knows(given, word) == true)
        {
            return true;
        }

        // Under the Icelandic style the name may also be the mother's.
        IEnumerable<string> stems = style == PatronymicStyle.Icelandic
            ? [Stem(given, style)!, MotherStem(given)]
            : [Stem(given, style)!];
        return stems.Any(stem => BeginAlike(readStem, stem));
    }

    /// <summary>
    /// Whether two stems begin alike: their keys agree through the first three letters,
    /// with 'd' taken as 't'. A common beginning of fewer than two letters is too small a
    /// thing to vouch with.
    /// </summary>
    internal static bool BeginAlike(string a, string b)
    {
        // 'd' is folded to 't' so that, for example, "Bendt" and "Bent" match.
        string left = NameMatcher.Key(a).Replace('d', 't');
        string right = NameMatcher.Key(b).Replace('d', 't');

        // Only the first three letters are compared. Two letters suffice when one key is that
        // short: "Jo" against "Jon" compares 2 letters. A one-letter key never matches.
        int n = Math.Min(3, Math.Min(left.Length, right.Length));
        return n >= 2 && string.CompareOrdinal(left, 0, right, 0, n) == 0;
    }

    /// <summary>
    /// The known styles.
    /// </summary>
    public static IReadOnlyList<PatronymicStyle> Styles { get; } =
    [
        PatronymicStyle.Danish, PatronymicStyle.Swedish,
        PatronymicStyle.Icelandic, PatronymicStyle.Dutch,
    ];
}
