/*
 * Supplies the history-log messages for edits to sources, repositories, collections, citations,
 * notes and censuses as Phrase values. Each public method passes a fixed index and its arguments
 * to the shared _area, which holds one English template for each index. The index, the name at
 * that position in the nameof array and the TextEntry at that position must line up, so the three
 * lists are kept in one order. CitationOf and CitationPageOf build the citation text that
 * AddedCitation, ChangedCitation and DeletedCitation then take as their argument.
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// The history of changes made to sources, their repositories, collections, citations and notes, and to censuses.
/// </summary>
public static class SourcesHistory
{
    /// <summary>
    /// Arguments are typed object?, so any value, including null, is handed to _area.Phrase
    /// unchanged. Index 0 selects the first TextEntry, "Added source {source}".
    /// </summary>
    public static Phrase AddedSource(object? source) => _area.Phrase(0, source);
    public static Phrase ChangedSource(object? source) => _area.Phrase(1, source);
    public static Phrase DeletedSource(object? source) => _area.Phrase(2, source);
    public static Phrase CopiedSource(object? source) => _area.Phrase(3, source);

    public static Phrase AddedRepository(object? repository) => _area.Phrase(4, repository);
    public static Phrase ChangedRepository(object? repository) => _area.Phrase(5, repository);
    public static Phrase DeletedRepository(object? repository) => _area.Phrase(6, repository);

    public static Phrase AddedCollection(object? collection) => _area.Phrase(7, collection);
    public static Phrase ChangedCollection(object? collection) => _area.Phrase(8, collection);
    public static Phrase DeletedCollection(object? collection) => _area.Phrase(9, collection);

    /// <summary>
    /// The arguments go in the order of the entry's placeholder names, count then source, and
    /// MergedSources and MergedRepositories keep the same rule.
    /// </summary>
    public static Phrase MergedIdenticalCitations(object? count, object? source) => _area.Phrase(10, count, source);

    /// <summary>
    /// AddedNote, ChangedNote and DeletedNote share the kind and source pair, but DeletedNote has
    /// index 21, away from these two. Indices follow each entry's position in the list, not the
    /// grouping of the methods.
    /// </summary>
    public static Phrase AddedNote(object? kind, object? source) => _area.Phrase(11, kind, source);
    public static Phrase ChangedNote(object? kind, object? source) => _area.Phrase(12, kind, source);

    public static Phrase AddedCensuses(object? country) => _area.Phrase(13, country);

    public static Phrase ImportedSources(object? file) => _area.Phrase(14, file);

    public static Phrase AddedCitation(object? citation) => _area.Phrase(15, citation);
    public static Phrase ChangedCitation(object? citation) => _area.Phrase(16, citation);
    public static Phrase DeletedCitation(object? citation) => _area.Phrase(17, citation);
    /// <summary>
    /// CitationPageOf("page 12", "Parish register for Testvik") fills "{page} of {source}" to give
    /// "page 12 of Parish register for Testvik". Passed to AddedCitation, that gives "Added
    /// citation page 12 of Parish register for Testvik". CitationOf covers a citation with no page.
    /// </summary>
    public static Phrase CitationOf(object? source) => _area.Phrase(18, source);
    public static Phrase CitationPageOf(object? page, object? source) => _area.Phrase(19, page, source);

    public static Phrase CreatedPersonalSource(object? name) => _area.Phrase(20, name);

    /// <summary>
    /// Adding an entry anywhere but the end would shift every later index and make each later
    /// method fetch its neighbour's template. Index 21 therefore follows CreatedPersonalSource.
    /// </summary>
    public static Phrase DeletedNote(object? kind, object? source) => _area.Phrase(21, kind, source);

    /// <summary>
    /// The template names no count and always says "two", so only the source is passed. The
    /// identical-citation merge at index 10 takes the count instead.
    /// </summary>
    public static Phrase MergedCitations(object? source) => _area.Phrase(22, source);
    public static Phrase MergedSources(object? other, object? source) => _area.Phrase(23, other, source);
    public static Phrase MergedRepositories(object? other, object? repository) => _area.Phrase(24, other, repository);

    /// <summary>
    /// Built once with the class, from the area name, the 25 method names in index order and the 25
    /// entries in the same order. It is internal, so code elsewhere in the assembly can reach the
    /// same area.
    /// </summary>
    internal static readonly TextArea _area = new(
        nameof(SourcesHistory),
        new[] { nameof(AddedSource), nameof(ChangedSource), nameof(DeletedSource), nameof(CopiedSource), nameof(AddedRepository), nameof(ChangedRepository), nameof(DeletedRepository), nameof(AddedCollection), nameof(ChangedCollection), nameof(DeletedCollection), nameof(MergedIdenticalCitations), nameof(AddedNote), nameof(ChangedNote), nameof(AddedCensuses), nameof(ImportedSources), nameof(AddedCitation), nameof(ChangedCitation), nameof(DeletedCitation), nameof(CitationOf), nameof(CitationPageOf), nameof(CreatedPersonalSource), nameof(DeletedNote), nameof(MergedCitations), nameof(MergedSources), nameof(MergedRepositories) },
        new TextEntry("Added source {source}", "source"),
        new TextEntry("Changed source {source}", "source"),
        new TextEntry("Deleted source {source}", "source"),
        new TextEntry("Copied source {source}", "source"),
        new TextEntry("Added repository {repository}", "repository"),
        new TextEntry("Changed repository {repository}", "repository"),
        new TextEntry("Deleted repository {repository}", "repository"),
        new TextEntry("Added collection {collection}", "collection"),
        new TextEntry("Changed collection {collection}", "collection"),
        new TextEntry("Deleted collection {collection}", "collection"),
        new TextEntry("Merged {count} identical citations of {source}", new[] { "count", "source" })
        {
            // A count of 1 would still print "Merged 1 identical citations", since the template
            // has no singular form.
            Note = "count is always 2 or more."
        },
        new TextEntry("Added {kind} to {source}", new[] { "kind", "source" })
        {
            Note = "kind is a kind of note in lower case (note, research note); source a source's title."
        },
        new TextEntry("Changed {kind} of {source}", new[] { "kind", "source" })
        {
            Note = "kind is a kind of note in lower case (note, research note); source a source's title."
        },
        new TextEntry("Added the censuses of {country}", "country")
        {
            Note = "country is a country's name."
        },
        new TextEntry("Imported sources from {file}", "file")
        {
            Note = "file is a file's name."
        },
        new TextEntry("Added citation {citation}", "citation")
        {
            Note = "citation is where in the source and the source: \"page 12 of Parish register for Testvik\", or \"of Parish register for Testvik\"."
        },
        new TextEntry("Changed citation {citation}", "citation")
        {
            Note = "citation is where in the source and the source: \"page 12 of Parish register for Testvik\", or \"of Parish register for Testvik\"."
        },
        new TextEntry("Deleted citation {citation}", "citation")
        {
            Note = "citation is where in the source and the source: \"page 12 of Parish register for Testvik\", or \"of Parish register for Testvik\"."
        },
        new TextEntry("of {source}", "source")
        {
            Note = "A citation without a page, after the word citation: \"Changed citation of Parish register for Testvik\"."
        },
        new TextEntry("{page} of {source}", new[] { "page", "source" })
        {
            // The page text comes first and is used exactly as given, so it carries any word such
            // as "page" itself.
            Note = "A citation, after the word citation: \"Changed citation page 12 of Parish register for Testvik\"; page is where in the source."
        },
        new TextEntry("Created the personal knowledge source of {name}", "name")
        {
            Note = "name is the user's own name."
        },
        new TextEntry("Deleted {kind} of {source}", new[] { "kind", "source" })
        {
            Note = "kind is a kind of note in lower case (note, research note); source a source's title."
        },
        new TextEntry("Merged two citations of {source}", "source")
        {
            Note = "Two citations that were likely the same, after the user compared them."
        },
        new TextEntry("Merged the source {other} into {source}", new[] { "other", "source" })
        {
            Note = "other is the source merged away; source is the one kept."
        },
        new TextEntry("Merged the repository {other} into {repository}", new[] { "other", "repository" })
        {
            // This is the last entry, index 24, matching MergedRepositories, the last name in the
            // array. Both lists end here with 25 items each.
            Note = "other is the repository merged away; repository is the one kept."
        }
    );
}
