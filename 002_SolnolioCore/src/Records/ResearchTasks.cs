using System;
using System.Collections.Generic;
using System.Linq;

namespace Solnolio.Core.Records;

/// <summary>One link-chip input of a research task: a bundle entity the task is
/// linked to. <paramref name="EntityType"/> is "Person", "Place" or "Event".</summary>
public sealed record ResearchTaskLinkInput(string EntityType, Guid EntityId);

/// <summary>The writable projection of a task: form input and update input.</summary>
public sealed record ResearchTaskInput(
    string Title,
    string Description,
    string Status,
    string Priority,
    string Resolution,
    IReadOnlyList<ResearchTaskLinkInput> Links,
    Guid? ResolutionCitationId = null);

/// <summary>One link-chip of a task as the UI carries it: the chip fields for display
/// (and, for places, the web-link pins in <paramref name="WebLinks"/>) plus, for a
/// person chip, the linked persons as chips in <paramref name="Persons"/>. Built from
/// the ResearchTaskLinkSet bundle on read, and taken as UI input on save — the server
/// resolves chip ids to the stored links. A chip only needs what identifies it.</summary>
public sealed record ResearchTaskLink(
    string EntityType,
    Guid EntityId,
    IReadOnlyList<Guid> Persons,
    string? EventType = null,
    string? Title = null,
    IReadOnlyList<WebLinkRecord>? WebLinks = null);

/// <summary>A task after build: projection + fold-derived fields + resolved metadata.</summary>
public sealed record ResearchTaskEntry(
    Guid Id,
    string Title,
    string? Description,
    string Status,
    string Priority,
    string? Resolution,
    DateTimeOffset Created,
    DateTimeOffset Updated,
    DateTimeOffset? Completed,
    IReadOnlyList<ResearchTaskLink> Links,
    string? GoalKey = null,
    Guid? GoalPersonId = null,
    ResearchTaskCitation? ResolutionCitation = null,
    // The task's notes; null when none.
    IReadOnlyList<NoteRecord>? Notes = null)
{
    /// <summary>Notes resolved — an empty list when the bundle was not consulted.</summary>
    public IReadOnlyList<NoteRecord> NoteList => Notes ?? [];

    /// <summary>Whether the task is still open.</summary>
    public bool IsOpen => ResearchTaskStatuses.IsOpen(Status);

    /// <summary>Whether the task is linked to any of the given person ids.</summary>
    public bool Concerns(IReadOnlySet<Guid> persons) =>
        Links.Any(l => l.Persons.Any(persons.Contains));
}

/// <summary>The resolving source of a task's done-citation, carried alongside it.</summary>
public sealed record ResearchTaskCitation(Guid Id, Guid SourceId, string SourceTitle, string? Page);
