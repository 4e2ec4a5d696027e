using System;
using System.Collections.Generic;
using System.Linq;

namespace Solnolio.Core.Names;

/// <summary>
/// A surname suggestion - a real surname paired with where it's
/// likely to come from.
/// </summary>
/// <param name="Surname">The suggested surname itself.</param>
/// <param name="Source">
/// Where this surname is likely to come from.
/// </param>
/// <param name="Prefix">
/// The user's currently-typed prefix at the time this suggestion
/// was produced, if any.
/// </param>
public sealed record SurnameSuggestion(string Surname, SurnameSource Source, string? Prefix = null);

/// <summary>
/// The advice panel's content - <see cref="Suggestions"/> plus
/// whether the first of them should be filled in.
/// </summary>
/// <param name="Suggestions">
/// Ordered surname candidates, may be empty.
/// </param>
/// <param name="Fills">
/// True when the first suggestion should be applied to the surname
/// field, false for a result that is only shown.
/// </param>
public sealed record SurnameAdvice(IReadOnlyList<SurnameSuggestion> Suggestions, bool Fills)
{
    /// <summary>
    /// The shared "nothing to offer" result: no suggestions and Fills false, so Filled is always
    /// null. Being a single static instance, callers can return it instead of allocating an empty
    /// advice, and it behaves the same as any other advice with an empty list.
    /// </summary>
    public static SurnameAdvice None { get; } = new(Array.Empty<SurnameSuggestion>(), false);

    /// <summary>The suggestion the caller should actually apply - <see cref="Suggestions"/>[0]. Null unless <see cref="Fills"/> and something was suggested.</summary>
    public SurnameSuggestion? Filled =>
        Fills && Suggestions.Count > 0 ? Suggestions[0] : null;
}
