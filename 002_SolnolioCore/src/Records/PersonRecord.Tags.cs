using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Solnolio.Core.Records;

/// <summary>
/// Each property is re-declared get-only, so a with-expression cannot change it after construction.
/// </summary>
public sealed record TagUse(TagRecord Tag, int Persons, int Others)
{
    public TagRecord Tag { get; } = Tag;
    public int Persons { get; } = Persons;
    public int Others { get; } = Others;
}

/// <summary>
/// Sentrale regler for tagger — navn, farger og søk.
/// </summary>
public static class TagRules
{
    /// <summary>Tillatte typer for EntityTag.EntityType.</summary>
    public static IReadOnlySet<string> EntityTypes { get; } = new HashSet<string>(StringComparer.Ordinal)
    {
        "person", "couple", "event", "place", "repository",
        "source", "citation", "media", "note", "research_task",
    };

    /// <summary>Rekkefølgen på fargene arkivaren velger blant.</summary>
    public static IReadOnlyList<string> Colors { get; } =
    [
        "#C0504D",  "#D9822B", "#C9A227", "#5E9C4E", "#2F9C95",
        "#4A7BB7", "#7D5BA6", "#B5567F", "#8A8A8A",
    ];

    /// <summary>
    /// Null counts as a valid colour, meaning no colour; otherwise exactly '#' plus six hex digits
    /// of either case, so "#abc" is rejected.
    /// </summary>
    public static bool IsColor(string? color) =>
        color is null
        || color is ['#', _, _, _, _, _, _]
        && !color[1..].AsSpan().ContainsAnyExcept("0123456789ABCDEFabcdef");

    /// <summary>Normaliserer et tagnavn: trimmer og slår sammen mellomrom.</summary>
    public static string? Clean(string? name) =>
        string.IsNullOrWhiteSpace(name)
            ? null
            : string.Join(' ', name.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries));

    /// <summary>Om to navn er samme tag, uavhengig av store/små bokstaver og mellomrom.</summary>
    public static bool Same(string? a, string? b) =>
        string.Equals(Clean(a), Clean(b), StringComparison.InvariantCultureIgnoreCase);

    /// <summary>
    /// Finner tagger som hører til en tekst, i den rekkefølgen de skal foreslås
    /// når arkivaren skriver.
    /// </summary>
    public static IReadOnlyList<TagRecord> Find(IEnumerable<TagRecord> tags, string text)
    {
        // Clean turns blank text into null, which then lists every tag unranked.
        var query = Clean(text);
        // The alphabetical sort comes first and the Rank sort is stable, so tags of equal rank
        // stay alphabetical, with Id breaking name ties.
        var pool = tags.OrderBy(t => t.Name, StringComparer.CurrentCultureIgnoreCase)
                       .ThenBy(t => t.Id);
        if (query is null) return [.. pool];

        // Tags with no match get rank -1 and are dropped.
        return [.. pool.Select(t => (Tag: t, Rank: Rank(t.Name, query)))
                   .Where(r => r.Rank >= 0)
                   .OrderBy(r => r.Rank)
                   .Select(r => r.Tag)];
    }

    /// <summary>
    /// Rank 0 is a prefix match, 1 a match at the start of a later word, 2 a match anywhere; for
    /// query "an", "Anna" ranks 0, "Per Andersen" 1, "Johan" 2.
    /// </summary>
    private static int Rank(string name, string query) =>
        name.StartsWith(query, StringComparison.CurrentCultureIgnoreCase) ? 0
        : name.Contains(" " + query, StringComparison.CurrentCultureIgnoreCase) ? 1
        : name.Contains(query, StringComparison.CurrentCultureIgnoreCase) ? 2
        : -1;
}
