/*
 * Immutable task row for display; priority and resolved flags default to false.
 */
using System;

namespace Solnolio.UI.ViewModels;

public sealed record PersonTaskRow(
    Guid Id,
    string Title,
    string Status,
    bool IsDone,
    bool IsHighPriority = false,
    bool LooksResolved = false);
