/*
 * Immutable repository data: optional contact fields, a list of web link records and an integer
 * Sources field.
 */
using System;
using System.Collections.Generic;

namespace Solnolio.Core.Records;

public sealed record RepositoryRecord(
    Guid Id,
    string Name,
    string? Type,
    string? Address,
    string? Phone,
    string? Email,
    string? Description,
    IReadOnlyList<WebLinkRecord> Links,
    int Sources);
