/*
 * Immutable flat row for a source that carries both the repository id and its name, plus integer
 * citation and fact fields and collection ids.
 */
using System;
using System.Collections.Generic;

namespace Solnolio.Core.Records;

public sealed record SourceListEntry(
    Guid Id,
    string Title,
    string Abbreviation,
    string? Author,
    string? Type,
    string? Classification,
    Guid? RepositoryId,
    string? RepositoryName,
    string? CallNumber,
    int? FromYear,
    int? ToYear,
    int Citations,
    int Facts,
    IReadOnlyList<Guid> Collections);
