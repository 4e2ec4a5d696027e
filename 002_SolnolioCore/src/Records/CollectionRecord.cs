/*
 * Immutable collection data: a name, an optional description and a list of source ids.
 */
using System;
using System.Collections.Generic;

namespace Solnolio.Core.Records;

public sealed record CollectionRecord(
    Guid Id,
    string Name,
    string? Description,
    IReadOnlyList<Guid> Sources);
