/*
 * Creates, edits, re-statuses and deletes research tasks by queuing row changes on a
 * ChangeBuilder, and keeps each task's research_task_ref link rows and its research_goal_task row
 * in step with it. Add and Update validate the input, write the task row, then let SyncLinks
 * insert or delete link rows until they match the requested list. AddForGap adds the person, event
 * and source links a gap implies, calls Add, and records the person and goal key so the gap cannot
 * be opened twice. WriteStatus alone keeps completed_at in line with the status after a task
 * exists.
 */
using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Data.Changes;

namespace Solnolio.Data.Records;

/// <summary>
/// Research tasks and the research goals they were opened from: a task records a gap in what we know
/// about a person, and the resolution is written on the task itself. A task gets the deletion treatment:
/// its links, its goal link and the task go together.
/// </summary>
public static class ResearchTaskEditor
{
    /// <summary>
    /// Validation and the citation check run before Insert, so bad input throws before the task row
    /// is written; links are synced only after the insert because they need the new id.
    /// </summary>
    public static Guid Add(ChangeBuilder b, ResearchTaskInput input)
    {
        Validate(input);
        Guid id = b.Insert("research_task", new Dictionary<string, object?>
        {
            ["title"] = input.Title.Trim(),
            ["description"] = Clean(input.Description),
            ["status"] = input.Status,
            ["priority"] = input.Priority,
            ["resolution"] = Clean(input.Resolution),
            // Closed when it was added, or the list's completed order lies about what happened first.
            ["completed_at"] = ResearchTaskStatuses.IsOpen(input.Status) ? null : b.Now,
            ["resolution_citation_id"] = RequireCitation(b, input.ResolutionCitationId),
        });
        SyncLinks(b, id, input.Links);
        return id;
    }

    /// <summary>Begins a task on a research gap: it keeps the goal's key and links the gap's records.</summary>
    public static Guid AddForGap(
        ChangeBuilder b, Guid personId, string goalKey, ResearchTaskInput input)
    {
        // The person must exist, be undeleted and have kind "person"; a record of any other kind
        // is rejected as if it were gone.
        IReadOnlyDictionary<string, object?>? person = b.Get("person", personId);
        if (person == null || person["deleted_at"] != null || person["kind"] as string != "person")
        {
            throw new InvalidOperationException(Texts.Research.ErrorPersonGone);
        }
        // At most one live goal-task row may exist per person and goal key, so a gap that already
        // has an open task is refused until that task is deleted.
        if (string.IsNullOrWhiteSpace(goalKey)
            || b.FindLive("research_goal_task",
                ("person_id", personId), ("goal_key", goalKey)).Count > 0)
        {
            throw new InvalidOperationException(Texts.Research.ErrorTaskExists);
        }
        // A task opened from a gap is about its person, and it is also linked to the gap's event and
        // the source to search when there are any.
        List<ResearchTaskLinkInput> links = input.Links.ToList();
        // The person link is put first even if the caller also listed it; SyncLinks drops repeats
        // with Distinct before writing.
        links.Insert(0, new ResearchTaskLinkInput("person", personId));
        Guid? eventId = ResearchGapKinds.EventOf(goalKey);
        if (eventId != null && !links.Any(l => l.EntityType == "event" && l.EntityId == eventId))
        {
            links.Add(new ResearchTaskLinkInput("event", eventId.Value));
        }
        Guid? sourceId = ResearchGapKinds.SourceToSearch(goalKey);
        if (sourceId != null && !links.Any(l => l.EntityType == "source" && l.EntityId == sourceId))
        {
            links.Add(new ResearchTaskLinkInput("source", sourceId.Value));
        }
        // The goal row is inserted only after Add succeeds, so a validation failure in Add leaves
        // no goal row behind.
        Guid id = Add(b, input with { Links = links });
        b.Insert("research_goal_task", new Dictionary<string, object?>
        {
            ["person_id"] = personId,
            ["goal_key"] = goalKey,
            ["task_id"] = id,
        });
        return id;
    }

    public static void Update(ChangeBuilder b, Guid taskId, ResearchTaskInput input)
    {
        // The current row is read before anything is changed, so WriteStatus can compare against
        // the old status and completed_at.
        var task = RequireTask(b, taskId);
        Validate(input);
        // Status is left out of this write because WriteStatus must also decide completed_at from
        // the old and new status.
        b.Update("research_task", taskId, new Dictionary<string, object?>
        {
            ["title"] = input.Title.Trim(),
            ["description"] = Clean(input.Description),
            ["priority"] = input.Priority,
            ["resolution"] = Clean(input.Resolution),
            ["resolution_citation_id"] = RequireCitation(b, input.ResolutionCitationId),
        });
        WriteStatus(b, taskId, task, input.Status);
        // Runs before SyncLinks, so records that stay linked are subjected too; SyncLinks subjects
        // only the ends it adds or removes.
        SubjectAll(b, taskId);
        SyncLinks(b, taskId, input.Links);
    }

    public static void SetStatus(ChangeBuilder b, Guid taskId, string status)
    {
        var task = RequireTask(b, taskId);
        // SetStatus skips Validate, so the status is checked here on its own.
        if (!ResearchTaskStatuses.All.Contains(status))
        {
            throw new InvalidOperationException($"There is no task status '{status}'.");
        }
        WriteStatus(b, taskId, task, status);
        SubjectAll(b, taskId);
    }

    public static void Delete(ChangeBuilder b, Guid taskId)
    {
        RequireTask(b, taskId);
        // Must run before the link rows are deleted, since FindLive would no longer return them
        // afterwards.
        SubjectAll(b, taskId);
        foreach (IReadOnlyDictionary<string, object?> link in b.FindLive("research_task_ref", "task_id", taskId))
        {
            b.Delete("research_task_ref", link["id"]!);
        }
        // Deleting the goal row lets AddForGap open a new task for the same gap later.
        foreach (IReadOnlyDictionary<string, object?> goal in b.FindLive("research_goal_task", "task_id", taskId))
        {
            b.Delete("research_goal_task", goal["id"]!);
        }
        RecordDeletion.DeleteRecord(b, "research_task", taskId);
    }

    /// <summary>
    /// Open to closed stamps completed_at with Now; closed to another closed status keeps the
    /// earlier stamp unless it is null; any open status clears it. For example, a task closed
    /// yesterday and moved to a second closed status keeps yesterday's time.
    /// </summary>
    private static void WriteStatus(
        ChangeBuilder b, Guid taskId, IReadOnlyDictionary<string, object?> task, string status)
    {
        bool wasOpen = ResearchTaskStatuses.IsOpen((string?)task["status"]);
        b.Update("research_task", taskId, "status", status);
        if (ResearchTaskStatuses.IsOpen(status))
        {
            b.Update("research_task", taskId, "completed_at", null);
        }
        else if (wasOpen || task["completed_at"] == null)
        {
            b.Update("research_task", taskId, "completed_at", b.Now);
        }
    }

    /// <summary>Makes the live links match <paramref name="links"/>, subjecting the changed ends.</summary>
    private static void SyncLinks(ChangeBuilder b, Guid taskId, IReadOnlyList<ResearchTaskLinkInput> links)
    {
        // Two passes: the first deletes stored links no longer wanted, the second inserts wanted
        // links not yet stored.
        List<ResearchTaskLinkInput> wanted = links.Distinct().ToList();
        IReadOnlyList<IReadOnlyDictionary<string, object?>> existing =
            b.FindLive("research_task_ref", "task_id", taskId);
        foreach (var row in existing)
        {
            string entityType = (string)row["entity_type"]!;
            // Entity ids are stored as bytes and turned back into Guids before they are compared
            // with the input.
            Guid entityId = Ids.FromBytes((byte[])row["entity_id"]!);
            if (!wanted.Contains(new ResearchTaskLinkInput(entityType, entityId)))
            {
                b.Delete("research_task_ref", row["id"]!);
                b.AddSubject(entityType, entityId);
            }
        }
        foreach (ResearchTaskLinkInput link in wanted)
        {
            // A link that is already stored is kept without checking its type or whether its
            // target still exists; only new links are checked.
            if (existing.Any(e =>
                e["entity_type"] as string == link.EntityType && Ids.FromBytes((byte[])e["entity_id"]!) == link.EntityId))
            {
                continue;
            }
            if (!ResearchTaskLinkTypes.All.Contains(link.EntityType))
            {
                throw new InvalidOperationException($"A research task cannot be linked to a {link.EntityType}.");
            }
            // The entity type is used as the table name, which is why it must first be one of
            // ResearchTaskLinkTypes.All.
            IReadOnlyDictionary<string, object?>? target = b.Get(link.EntityType, link.EntityId);
            if (target == null || target["deleted_at"] != null)
            {
                throw new InvalidOperationException(Texts.Research.ErrorRecordGone);
            }
            b.Insert("research_task_ref", new Dictionary<string, object?>
            {
                ["task_id"] = taskId,
                ["entity_type"] = link.EntityType,
                ["entity_id"] = link.EntityId,
            });
            b.AddSubject(link.EntityType, link.EntityId);
        }
    }

    /// <summary>Subjects the linked record of every live link.</summary>
    private static void SubjectAll(ChangeBuilder b, Guid taskId)
    {
        foreach (IReadOnlyDictionary<string, object?> row in b.FindLive("research_task_ref", "task_id", taskId))
        {
            b.AddSubject((string)row["entity_type"]!, Ids.FromBytes((byte[])row["entity_id"]!));
        }
    }

    private static Guid? RequireCitation(ChangeBuilder b, Guid? citationId)
    {
        // A null citation passes through unchanged, so the task simply has no resolution citation.
        if (citationId is { } id)
        {
            var citation = b.Get("citation", id);
            if (citation == null || citation["deleted_at"] != null)
            {
                throw new InvalidOperationException(Texts.Research.ErrorCitationGone);
            }
        }
        return citationId;
    }

    private static IReadOnlyDictionary<string, object?> RequireTask(ChangeBuilder b, Guid taskId)
    {
        var task = b.Get("research_task", taskId);
        if (task == null || task["deleted_at"] != null)
        {
            throw new InvalidOperationException(Texts.Research.ErrorTaskGone);
        }
        return task;
    }

    private static void Validate(ResearchTaskInput input)
    {
        // A title of only whitespace counts as missing; otherwise the title is stored trimmed.
        if (string.IsNullOrWhiteSpace(input.Title))
        {
            throw new InvalidOperationException(Texts.Research.ErrorNoTitle);
        }
        if (!ResearchTaskStatuses.All.Contains(input.Status))
        {
            throw new InvalidOperationException($"There is no task status '{input.Status}'.");
        }
        if (!ResearchTaskPriorities.All.Contains(input.Priority))
        {
            throw new InvalidOperationException($"There is no task priority '{input.Priority}'.");
        }
    }

    /// <summary>
    /// Blank text becomes null rather than an empty string, so "  " is stored as null and "  note "
    /// as "note".
    /// </summary>
    private static string? Clean(string? text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();
}
