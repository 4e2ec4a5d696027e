namespace Solnolio.Core.Records;

using System;
using System.Collections.Generic;

/// <summary>A note and its sharing/linkage metadata.</summary>
public sealed record NoteRecord(
    Guid Id,
    string Type,
    string Format,
    string Text,
    int SharedWith = 0,
    IReadOnlyList<Guid>? Tasks = null)
{
    /// <summary>Task identifiers linked to this note.</summary>
    public IReadOnlyList<Guid> TaskIds => Tasks ?? Array.Empty<Guid>();
}

/// <summary>A tag (id, name, color).</summary>
public sealed record TagRecord(Guid Id, string Name, string Color);

/// <summary>A research task with a status, a priority and an optional goal key.</summary>
public sealed record ResearchTaskRecord(
    Guid Id,
    string Title,
    string Status,
    string Priority,
    string? GoalKey = null);

/// <summary>A logged problem with an optional numeric range, value and phrase.</summary>
public sealed record ProblemEvent(
    Guid Id,
    string Type,
    int? Min,
    int? Max,
    string? Value,
    string? Phrase);
