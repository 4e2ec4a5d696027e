using System;
using System.Collections.Generic;

namespace Solnolio.Core.Names;

/// <summary>
/// The "family" answers gathered by the surname wizard, independent
/// of the person's own name. Anything null/empty means "unknown".
/// </summary>
/// <param name="Father">
/// Who to treat as this person's father, or <c>null</c> when
/// unknown.
/// </param>
/// <param name="Mother">
/// Who to treat as this person's mother, or <c>null</c> when
/// unknown.
/// </param>
/// <param name="Siblings">
/// The siblings entered in the wizard; empty when none were given.
/// </param>
public sealed record SurnameFamily(
    SurnameParent? Father,
    SurnameParent? Mother,
    IReadOnlyList<SurnameSibling> Siblings)
{
    /// <summary>Every wizard field blank - the default.</summary>
    public static SurnameFamily Empty { get; } = new(null, null, Array.Empty<SurnameSibling>());

    /// <summary>True when nothing was answered - behaves identically to <see cref="Empty"/>.</summary>
    public bool IsEmpty => Father is null && Mother is null && Siblings.Count == 0;
}
