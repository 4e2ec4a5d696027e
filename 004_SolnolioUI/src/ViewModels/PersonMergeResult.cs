/*
 * Immutable record holding a merge end state, remaining Guid pairs, and optional message and
 * pairs.
 */
using System;
using System.Collections.Generic;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Message, First and Kept are null unless the caller supplies them.
/// </summary>
public sealed record PersonMergeResult(
    PersonMergeEnd End,
    IReadOnlyList<(Guid A, Guid B)> Next,
    string? Message = null,
    (Guid A, Guid B)? First = null,
    (Guid A, Guid B)? Kept = null);
