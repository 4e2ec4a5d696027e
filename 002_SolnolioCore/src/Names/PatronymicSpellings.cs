namespace Solnolio.Core.Names;

/// <summary>
/// The patronymics a record itself writes, under the given name they descend from – read out
/// of every name, so later names start from what the records do.
/// </summary>
public sealed class PatronymicSpellings
{
    private readonly Dictionary<string, Dictionary<string, int>> _words;

    private PatronymicSpellings(Dictionary<string, Dictionary<string, int>> words)
    {
        _words = words;
    }

    /// <summary>The spellings of no record – reads nothing.</summary>
    public static PatronymicSpellings Empty { get; } = new(new Dictionary<string, Dictionary<string, int>>());

    /// <summary>
    /// The spellings of a name list.
    /// </summary>
    public static PatronymicSpellings Learn(IEnumerable<(string Given, string Patronymic)> persons)
    {
        // Given names are keyed in lowercase invariant form; Knows and Find must lower them the
        // same way.
        var words = new Dictionary<string, Dictionary<string, int>>(StringComparer.Ordinal);

        foreach ((string given, string patronymic) in persons)
        {
            if (Patronymics.FirstGiven(given) is not { } father || string.IsNullOrWhiteSpace(patronymic))
            {
                continue;
            }

            string first = father.ToLowerInvariant();

            // Only a word a patronymic fits the given name with is counted – the middle
            // name or initial the record inserts before one is not.
            foreach (string word in patronymic.Split(default(char[]), StringSplitOptions.RemoveEmptyEntries))
            {
                // Called without spellings, so learning depends only on the endings and stems. A
                // word counts if any style accepts it.
                if (!Patronymics.Styles.Any(style => Patronymics.IsOf(word, father, style)))
                {
                    continue;
                }

                if (!words.TryGetValue(first, out Dictionary<string, int>? counts))
                {
                    words[first] = counts = new Dictionary<string, int>(StringComparer.Ordinal);
                }

                // Counts every occurrence, so repeated records weigh more in Find.
                counts[word] = counts.GetValueOrDefault(word) + 1;
            }
        }

        return new PatronymicSpellings(words);
    }

    /// <summary>
    /// Whether the records name a word the patronymic of a given name.
    /// </summary>
    public bool Knows(string given, string word) =>
        _words.TryGetValue(given.ToLowerInvariant(), out Dictionary<string, int>? words)
        && words.Keys.Any(w => w.Equals(word, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// The spelling of a given form the records name for a given name in a style – the most
    /// common of them.
    /// </summary>
    public string? Find(string given, PatronymicStyle style, PatronymicForm form)
    {
        if (!_words.TryGetValue(given.ToLowerInvariant(), out Dictionary<string, int>? words))
        {
            return null;
        }

        // Only words readable in the style with the requested form qualify. Ties on count fall to
        // ordinal order, so the result does not depend on dictionary order.
        return words
                   .Where(w => Patronymics.Read(w.Key, style) is { Form: var f } && f == form)
                   .OrderByDescending(w => w.Value)
                   .ThenBy(w => w.Key, StringComparer.Ordinal)
                   .Select(w => w.Key)
                   .FirstOrDefault();
    }
}
