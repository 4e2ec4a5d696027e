/*
 * Immutable positional records describe one source and what hangs off it: read-only lists of
 * holdings, coverage, collections and citations, all defined here, plus web links and notes.
 */
using System;
using System.Collections.Generic;

namespace Solnolio.Core.Records;

public sealed record SourceRecord(Guid Id, string Title, string? Abbreviation, string? Author, string? Publication, string? Publisher, string? Type, string? Classification, string? Agency, IReadOnlyList<SourceHoldingRecord> Holdings, IReadOnlyList<SourceCoverageRecord> Coverage, IReadOnlyList<WebLinkRecord> Links, IReadOnlyList<NoteRecord> Notes, IReadOnlyList<CollectionRef> Collections, IReadOnlyList<SourceCitationRecord> Citations);

public sealed record SourceHoldingRecord(Guid Id, Guid RepositoryId, string RepositoryName, string? CallNumber, string Medium);

/// <summary>
/// Place and PlaceId are separate nullable values, so either may be set without the other.
/// </summary>
public sealed record SourceCoverageRecord(Guid Id, IReadOnlyList<string> EventTypes, string? DateValue, string? DatePhrase, string? Place, Guid? PlaceId);

public sealed record CollectionRef(Guid Id, string Name);

/// <summary>
/// Facts is a plain integer with no range check.
/// </summary>
public sealed record SourceCitationRecord(Guid Id, string? Page, string? DateValue, string? DatePhrase, int Facts);
