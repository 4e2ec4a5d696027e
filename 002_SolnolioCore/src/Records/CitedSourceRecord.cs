namespace Solnolio.Core.Records;

using System;
using System.Collections.Generic;

/// <summary>
/// A source citation plus its explicit <see cref="CitedPersonFact"/> support
/// links.
/// </summary>
public sealed record CitedSourceRecord(
    Guid CitationId,
    Guid SourceId,
    string Title,
    string Page,
    string DateValue,
    string DatePhrase,
    IReadOnlyList<CitedPersonFact> Supports)
{
    /// <summary>
    /// Number of person facts supported by this citation.
    /// </summary>
    public int Facts => Supports.Count;

    /// <summary>Web links attached to this citation.</summary>
    public IReadOnlyList<WebLinkRecord> Links { get; init; } = Array.Empty<WebLinkRecord>();
}

/// <summary>A person fact supported by a citation, optionally tied to a relative.</summary>
public sealed record CitedPersonFact(string Kind, Guid Id, Guid? Relative = null);
