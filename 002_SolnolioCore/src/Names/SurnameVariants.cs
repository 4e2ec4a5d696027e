namespace Solnolio.Core.Names;

/// <summary>
/// One spelling of a surname and the persons written with it.
/// </summary>
/// <param name="Text">The spelling, as written.</param>
/// <param name="Persons">The persons written with it.</param>
public sealed record SurnameSpelling(string Text, IReadOnlyList<Guid> Persons)
{
    /// <summary>
    /// The number of persons written with this spelling.
    /// </summary>
    public int Count => Persons.Count;
}

/// <summary>
/// One key with the several spellings written under it.
/// </summary>
/// <param name="Key">The key the spellings share: their words, joined.</param>
/// <param name="Spellings">The spellings, most-used first.</param>
public sealed record SurnameGroup(string Key, IReadOnlyList<SurnameSpelling> Spellings)
{
    /// <summary>
    /// The number of persons written with any of the spellings.
    /// </summary>
    public int Total => Spellings.Sum(s => s.Count);
}

/// <summary>
/// Spellings a family's records use for a name. Whether they are in fact the same name is the
/// reader's to see: the spellings are grouped by their common key.
/// </summary>
public static class SurnameVariants
{
    /// <summary>
    /// The spellings of names grouped by their key – only the keys the names are written
    /// several ways in.
    /// </summary>
    public static IReadOnlyList<SurnameGroup> Group(
        IEnumerable<(Guid Person, string Name)> names,
        CancellationToken cancellationToken = default)
    {
        var keys = new Dictionary<string, Dictionary<string, HashSet<Guid>>>(StringComparer.Ordinal);

        foreach ((Guid person, string name) in names)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // The name as written, whitespace folded – each spelling a group's own.
            string text = string.Join(' ', (name ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries));

            IReadOnlyList<string> words = NameMatcher.Words(text);
            if (words.Count == 0)
            {
                continue;
            }

            // Spellings whose words agree share this key, so they are grouped together.
            string key = string.Join(' ', words);
            if (!keys.TryGetValue(key, out Dictionary<string, HashSet<Guid>>? spellings))
            {
                spellings = new Dictionary<string, HashSet<Guid>>(StringComparer.Ordinal);
                keys[key] = spellings;
            }

            if (!spellings.TryGetValue(text, out HashSet<Guid>? persons))
            {
                persons = [];
                spellings[text] = persons;
            }

            // A set, so the same person written the same way twice counts once.
            persons.Add(person);
        }

        return
        [
            .. keys
                .Where(group => group.Value.Count > 1)
                .Select(group =>
                {
                    string key = group.Key;
                    IReadOnlyList<SurnameSpelling> spellings =
                    [
                        .. group.Value
                            .Select(s => new SurnameSpelling(s.Key, [.. s.Value]))
                            .OrderByDescending(s => s.Count)
                            .ThenBy(s => s.Text, StringComparer.CurrentCultureIgnoreCase)
                    ];

                    return new SurnameGroup(key, spellings);
                })
                .OrderByDescending(g => g.Total)
                .ThenBy(g => g.Spellings[0].Text, StringComparer.CurrentCultureIgnoreCase)
        ];
    }
}
