using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

/// <summary>A source as it appears in a choice: its identity and the name it goes under.</summary>
/// <remarks>One type serves both the evidence picker and the Citations tile, so a
/// second source that merely shares a title is told apart there as well as here.</remarks>
public sealed record SourceChoice(Guid Id, string Name)
{
    public Guid Id { get; } = Id;

    public string Name { get; } = Name;

    public override string ToString() => Name;

    /// <summary>The sources as a ComboBox offers them, sorted by name.</summary>
    /// <remarks>
    /// A source that shares its name with another is named after what tells them
    /// apart: the abbreviation, falling back to the repository, falling back to a
    /// number. Tagging every duplicate with the number would be honest but, for the
    /// repository shape in particular, obtuse; and a source with neither shown say
    /// anything is worse than a numbered one.
    /// </remarks>
    public static IReadOnlyList<SourceChoice> Of(IEnumerable<SourceListEntry> sources)
    {
        var list = sources.ToList();
        var counts = list.GroupBy(
            s => s.Title, StringComparer.CurrentCultureIgnoreCase)
            .ToDictionary(g => g.Key, g => g.Count(),
                StringComparer.CurrentCultureIgnoreCase);
        var seen = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);
        var choices = new List<SourceChoice>();
        // OrderBy keeps the input order among equal titles, so the numbering follows the order the
        // sources came in.
        foreach (var source in list.OrderBy(
            s => s.Title, StringComparer.CurrentCultureIgnoreCase))
        {
            var name = source.Title;
            // Counts and seen use the same case-insensitive comparer, so "Census" and "census" are
            // treated as one title.
            if (counts[source.Title] > 1)
            {
                // The running number goes up in sort order whether or not the number ends up
                // shown, so two title-only duplicates after one abbreviated one get (2) and (3).
                seen[source.Title] = seen.GetValueOrDefault(source.Title) + 1;
                name = source.Title + " ("
                    + (source.Abbreviation ?? source.RepositoryName
                       ?? seen[source.Title].ToString(CultureInfo.CurrentCulture)) + ")";
            }
            choices.Add(new SourceChoice(source.Id, name));
        }
        return choices;
    }
}
