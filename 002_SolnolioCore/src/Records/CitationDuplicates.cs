using System;
using System.Collections.Generic;
using System.Linq;

namespace Solnolio.Core.Records;

/// <summary>Two citations that appear to cite the same evidence.</summary>
/// <param name="First">One of the pair.</param>
/// <param name="Second">The other — typically the same source, page and dates.</param>
/// <param name="Count">How many distinct citations share the same Source + Page.</param>
public sealed record CitationPair(CitationRecord First, CitationRecord Second, int Count);

/// <summary>Found exactly the same content across a group of Citations</summary>
/// <param name="Keep">The Citation to keep, we chose the Citation with the most facts</param>
/// <param name="Merged">All the other citation ids, that can be deleted</param>
public sealed record CitationMerge(Guid Keep, IReadOnlyList<Guid> Merged);

/// <summary>A user's instruction for merging two duplicate citations into one.</summary>
/// <param name="Keep">The citation to keep.</param>
/// <param name="Other">The citation to remove, its data might be preferred.</param>
/// <param name="FromOther">Which fields to take from the Other citation instead of the Keep one.</param>
public sealed record CitationMergeChoice(
    Guid Keep, Guid Other, IReadOnlySet<CitationField> FromOther);

/// <summary>
/// Detecting the duplicates, shows guesses on which ones are probable, allows to merge them.
/// </summary>
public static partial class CitationDuplicates
{
    /// <summary>Groups of citations with exactly the same content.</summary>
    public static IReadOnlyList<CitationMerge> Find(IReadOnlyList<CitationRecord> citations)
    {
        var names = new List<CitationMerge>();
        // Only groups of two or more are reported. Citations with a unique key produce no merge.
        foreach (var group in citations.GroupBy(Key, StringComparer.Ordinal).Where(g => g.Count() > 1))
        {
            // The sort is stable, so when Facts ties the first citation in input order is kept.
            var team = group.OrderByDescending(c => c.Facts).ToList();
            names.Add(new CitationMerge(team[0].Id, [..team.Skip(1).Select(c => c.Id)]));
        }

        return names;
    }

    /// <summary>
    /// Two citations get the same key only when every compared field matches after Clean.
    /// Separators U+001F, U+001E and U+001D keep fields, items and sub-fields apart, so text cannot
    /// slide across a boundary.
    /// </summary>
    private static string Key(CitationRecord c)
    {
        // Links and notes are collections, so fold them into the key as properties.
        var links = c.Links.Select(l => Join('\u001D', Clean(l.Url), l.Type, Clean(l.Label))).Order(StringComparer.Ordinal);
        var notes = c.Notes.Select(n => Join('\u001D', n.Type, n.Format, Clean(n.Text))).Order(StringComparer.Ordinal);
        return Join('\u001F',
            c.SourceId.ToString("N"), Clean(c.Page), Clean(c.DateValue), Clean(c.DatePhrase), Clean(c.Transcription),
            Clean(c.AccessedDate), Clean(c.InformantName), Clean(c.InformantRelation),
            c.InformantPersonId?.ToString("N"),
            c.IsContemporary is { } k ? k ? "1" : "0" : null,
            Join('\u001E', links.ToArray()),
            Join('\u001E', notes.ToArray()));
    }

    /// <summary>Citations of the same source and page that are probably the same, the two with the most facts each.</summary>
    public static IReadOnlyList<CitationPair> FindLikely(IReadOnlyList<CitationRecord> citations)
    {
        var pairs = new List<CitationPair>();
        // Citations whose page gives an empty PlaceKey are skipped, so a blank page never pairs
        // unrelated citations.
        foreach (var group in citations.Where(c => PlaceKey(c.Page).Length > 0)
                     .GroupBy(c => (c.SourceId, PlaceKey(c.Page))))
        {
            // Exact duplicates are first collapsed to their richest member, so a pair is always
            // two different contents. Count is the number of distinct contents, not the number of
            // records.
            var names = group.GroupBy(Key, StringComparer.Ordinal).Select(g => g.OrderByDescending(c => c.Facts).First())
                .OrderByDescending(c => c.Facts).ToList();
            if (names.Count > 1) pairs.Add(new CitationPair(names[0], names[1], names.Count));
        }
        return pairs;
    }

    /// <summary>The fields in which the two citations differ.</summary>
    public static IReadOnlyList<CitationField> Differences(CitationRecord a, CitationRecord b)
    {
        var set = new List<CitationField>();
        Q(CitationField.Page, a.Page, b.Page);
        // Date value and phrase are compared as one field, so a change in either one marks Date.
        Q(CitationField.Date,
            Join('\u001D', Clean(a.DateValue), Clean(a.DatePhrase)),
            Join('\u001D', Clean(b.DateValue), Clean(b.DatePhrase)));
        Q(CitationField.Transcription, a.Transcription, b.Transcription);
        Q(CitationField.Accessed, a.AccessedDate, b.AccessedDate);
        Q(CitationField.Informant,
            Join('\u001F', a.InformantPersonId?.ToString("N"), Clean(a.InformantName), Clean(a.InformantRelation)),
            Join('\u001F', b.InformantPersonId?.ToString("N"), Clean(b.InformantName), Clean(b.InformantRelation)));
        Q(CitationField.Recorded, a.IsContemporary?.ToString(), b.IsContemporary?.ToString());
        return set;

        void Q(CitationField field, string? x, string? y)
        {
            if (!string.Equals(Clean(x), Clean(y), StringComparison.Ordinal))
                set.Add(field);
        }
    }

    /// <summary>
    /// Blank or whitespace-only text becomes null and other text is trimmed, so "  p. 4 " and "p.
    /// 4" compare equal, and "" compares equal to null.
    /// </summary>
    private static string? Clean(string? text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();

    /// <summary>Where in the source a page points, as a loose key: "p. 4" and "P 4" meet.</summary>
    public static string PlaceKey(string? page) => SourceDuplicates.Key(page);

    private static string Join(char separator, params string?[] parts) =>
        string.Join(separator, parts.Select(p => (p ?? "\u001C")));
}
