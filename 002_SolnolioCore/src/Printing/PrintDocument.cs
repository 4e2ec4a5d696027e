using System.Collections.Generic;

namespace Solnolio.Core.Printing;

/// Rendering-neutral description of a printed document: its title, the
/// blocks of its body, the footnote texts and the footer.
public sealed record PrintDocument(
    string Title,
    IReadOnlyList<PrintBlock> Blocks,
    IReadOnlyList<string> Footnotes,
    string Footer);

/// Base of the blocks a printed document's body is made of.
public abstract record PrintBlock;

/// Title block: name plus its description lines, optionally with a
/// picture. Notes carry the footnote numbers the block's text cites.
public sealed record PrintTitle(
    string Name,
    IReadOnlyList<string> Lines,
    PrintPicture? Picture = null,
    IReadOnlyList<int>? Notes = null) : PrintBlock {
    /// The cited footnote numbers, empty when there are none.
    public IReadOnlyList<int> NoteNumbers => Notes ?? [];
}

/// A heading, optionally minor, with optional lead and detail text.
/// Notes carry the footnote numbers the heading's text cites, as on
/// PrintTitle.
public sealed record PrintHeading(
    string Text,
    bool Minor = false,
    string? Lead = null,
    string? Detail = null,
    IReadOnlyList<int>? Notes = null) : PrintBlock {
    /// The cited footnote numbers, empty when there are none — the same
    /// contract as PrintTitle.
    public IReadOnlyList<int> NoteNumbers => Notes ?? [];
}

/// A table of fact rows.
public sealed record PrintFacts(IReadOnlyList<PrintFact> Rows) : PrintBlock;

/// One table row's data: label, date, text and optional detail. Notes
/// carry the footnote numbers the row's text cites, as on PrintHeading;
/// Wide marks a row that spans the table.
public sealed record PrintFact(
    string Label,
    string Date,
    string Text,
    string? Detail = null,
    IReadOnlyList<int>? Notes = null,
    bool Wide = false) {
    /// <summary>
    /// Renderers can iterate this without a null check; a null Notes and an empty list read the
    /// same.
    /// </summary>
    public IReadOnlyList<int> NoteNumbers => Notes ?? [];
}
