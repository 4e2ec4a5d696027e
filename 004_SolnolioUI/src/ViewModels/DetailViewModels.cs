using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

// The view models behind the detail panels: each takes a single record and exposes its fields,
// links, and the related records shown beside it.

public sealed record DetailNote(Guid Id, string Kind, string Text, bool IsShared)
{
    /// <summary>
    /// Redeclares the positional properties as get-only, so Id and IsShared cannot be set through a
    /// with-expression or an object initializer.
    /// </summary>
    public Guid Id { get; } = Id;
    public bool IsShared { get; } = IsShared;
    public string EditName => Texts.Sources.EditNoteNamed(Kind);
}

/// <summary>
/// Record equality compares Id and Title, so two entries with the same Id but different titles are
/// not equal.
/// </summary>
public sealed record DetailSource(Guid Id, string Title)
{
    public string ShowName => Texts.Sources.ShowNamed(Title);
}

/// <summary>
/// The detail panel for a source: its fields, links, citations and notes, and any likely or
/// identical duplicates.
/// </summary>
public sealed class SourceDetails : ViewModelBase
{
    public SourceDetails(
        SourceRecord record,
        IReadOnlyList<DetailField> fields,
        IReadOnlyList<DetailLink> links,
        IReadOnlyList<DetailCitation> citations,
        IReadOnlyList<DetailNote> notes,
        IReadOnlyList<CitationMerge>? identical = null,
        IReadOnlyList<CitationPair>? likely = null,
        SourceListEntry? likelySource = null)
    {
        Record = record;
        LikelySource = likelySource;
        // Missing duplicate lists become empty, so the Has flags and the counts never have to
        // check for null.
        Likely = likely ?? [];
        Identical = identical ?? [];
        Fields = fields;
        Links = links;
        Citations = citations;
        Notes = notes;
    }

    public SourceRecord Record { get; }
    public SourceListEntry? LikelySource { get; }
    public bool HasLikelySource => LikelySource is not null;
    /// <summary>
    /// Returns "" when there is no likely source. The view is expected to hide the text through
    /// HasLikelySource.
    /// </summary>
    public string LikelySourceText => LikelySource is { } s ? Texts.Sources.LikelySource(s.Title) : "";
    public IReadOnlyList<CitationPair> Likely { get; }
    public bool HasLikely => Likely.Count > 0;
    /// <summary>
    /// Sums the counts across all likely pairs rather than counting the pairs, so two pairs with
    /// counts 3 and 1 read as 4.
    /// </summary>
    public string LikelyText => Texts.Sources.Likely(Likely.Sum(p => p.Count));
    public IReadOnlyList<CitationMerge> Identical { get; }
    public bool HasIdentical => Identical.Count > 0;
    /// <summary>
    /// Each merge group counts its merged citations plus the one they merge into. A single group of
    /// 2 merged reads as 3 identical citations, and two groups of 2 and 4 read as 8.
    /// </summary>
    public string IdenticalText => Identical.Count switch
    {
        1 => Texts.Sources.IdenticalOneGroup(Identical[0].Merged.Count + 1),
        _ => Texts.Sources.IdenticalGroups(Identical.Sum(m => m.Merged.Count + 1))
    };
    public string Title => Record.Title;
    public IReadOnlyList<DetailField> Fields { get; }
    public IReadOnlyList<DetailLink> Links { get; }
    public bool HasLinks => Links.Count > 0;
    public IReadOnlyList<DetailCitation> Citations { get; }
    public bool HasCitations => Citations.Count > 0;
    public string CitationsHeading => Texts.Sources.Heading(Texts.Common.Citations, Citations.Count);
    public IReadOnlyList<DetailNote> Notes { get; }
    public bool HasNotes => Notes.Count > 0;
    public string NotesHeading => Texts.Sources.Heading(Texts.Common.Notes, Notes.Count);
}

/// <summary>The detail panel for a citation: what it cites and what it supports.</summary>
public sealed class CitationDetails : ViewModelBase
{
    public CitationDetails(
        CitationRecord record,
        IReadOnlyList<DetailField> fields,
        IReadOnlyList<DetailLink> links,
        IReadOnlyList<SupportedFact> supports,
        IReadOnlyList<CitationMerge>? identical = null,
        IReadOnlyList<CitationPair>? likely = null)
    {
        Record = record;
        Likely = likely ?? [];
        Identical = identical ?? [];
        Fields = fields;
        Links = links;
        Supports = supports;
    }

    public CitationRecord Record { get; }
    public IReadOnlyList<CitationPair> Likely { get; }
    public bool HasLikely => Likely.Count > 0;
    /// <summary>
    /// The text is fixed and does not vary with the number of pairs, unlike the source panel.
    /// </summary>
    public string LikelyText => Texts.Sources.LikelyOthers;
    public IReadOnlyList<CitationMerge> Identical { get; }
    public bool HasIdentical => Identical.Count > 0;
    /// <summary>
    /// Unlike the source panel, this counts only the merged citations, not the one they merge into,
    /// because the text speaks of the others identical to this citation.
    /// </summary>
    public string IdenticalText => Texts.Sources.IdenticalOthers(Identical.Sum(m => m.Merged.Count));

    public string Title => Record.SourceTitle;

    /// <summary>The trimmed page, or a note that none is given.</summary>
    public string Page => string.IsNullOrWhiteSpace(Record.Page) ? Texts.Sources.NoPageGiven : Record.Page.Trim();

    public IReadOnlyList<DetailField> Fields { get; }
    public IReadOnlyList<DetailLink> Links { get; }
    public bool HasLinks => Links.Count > 0;

    /// <summary>The facts this citation supports, each with the sentence and the subjects in it.</summary>
    public IReadOnlyList<SupportedFact> Supports { get; }

    public bool HasSupports => Supports.Count > 0;
    public string SupportsHeading => Texts.Sources.Heading(Texts.Sources.Supports, Supports.Count);
}

/// <summary>One fact a citation supports: a sentence and the subjects appearing in it.</summary>
public sealed record SupportedFact(IReadOnlyList<FactPiece> Pieces)
{
    /// <summary>The sentence as plain text.</summary>
    public string Text => string.Concat(Pieces.Select(p => p.Text));
}

/// <summary>One stretch of a supported fact: a name, which opens the person, or plain text.</summary>
public sealed record FactPiece(string Text, Guid? PersonId)
{
    public string OpenName => Texts.Person.OpenPersonNamed(Text);
}

/// <summary>
/// The detail panel for a repository: its name, fields, links and the sources it holds.
/// </summary>
public sealed class RepositoryDetails : ViewModelBase
{
    public RepositoryDetails(RepositoryRecord record, IReadOnlyList<DetailField> fields, IReadOnlyList<DetailLink> links,
        RepositoryRecord? likelyRepository = null)
    {
        Record = record;
        LikelyRepository = likelyRepository;
        Fields = fields;
        Links = links;
    }

    public RepositoryRecord Record { get; }
    public RepositoryRecord? LikelyRepository { get; }
    public bool HasLikelyRepository => LikelyRepository is not null;
    /// <summary>
    /// Returns "" when there is no likely repository, matching HasLikelyRepository being false.
    /// </summary>
    public string LikelyRepositoryText => LikelyRepository is { } r ? Texts.Sources.LikelyRepository(r.Name) : "";

    public string Name => Record.Name;
    public IReadOnlyList<DetailField> Fields { get; }
    public IReadOnlyList<DetailLink> Links { get; }
    public bool HasLinks => Links.Count > 0;

    /// <summary>
    /// A count of zero gets its own wording instead of a formatted zero.
    /// </summary>
    public string SourcesText => Record.Sources is 0 ? Texts.Sources.HoldsNoSources : Texts.Sources.HoldsSources(Record.Sources);
    public bool HasSources => Record.Sources > 0;
}

/// <summary>The detail panel for a collection: its description and the sources in it.</summary>
public sealed class CollectionDetails : ViewModelBase
{
    public CollectionDetails(CollectionRecord record, IReadOnlyList<DetailSource> sources)
    {
        Record = record;
        Sources = sources;
    }

    public CollectionRecord Record { get; }
    public string Name => Record.Name;
    /// <summary>
    /// A null description becomes "", so HasDescription can test the length alone.
    /// </summary>
    public string Description => Record.Description ?? "";
    public bool HasDescription => Description.Length > 0;
    /// <summary>The sources in this collection.</summary>
    public IReadOnlyList<DetailSource> Sources { get; }
    public bool HasSources => Sources.Count > 0;
    public string SourcesHeading => Texts.Sources.Heading(Texts.Common.Sources, Sources.Count);
}

/// <summary>Shared text helpers for the source detail panels.</summary>
internal static class SourceTexts
{
    /// <summary>
    /// Folds the names pairwise through NamesAnd, so three names become NamesAnd(NamesAnd(a, b),
    /// c). One name is returned as is, and an empty sequence ends on null and gives "".
    /// </summary>
    public static string And(IEnumerable<string> names) => names.Aggregate((string?)null, (joined, name) =>
        joined is null ? name : Texts.Sources.NamesAnd(joined, name)) ?? "";
}
