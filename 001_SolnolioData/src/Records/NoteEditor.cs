using Solnolio.Data.Changes;
using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;

namespace Solnolio.Data.Records;

/// <summary>
/// A note belongs to something with a `note_ref` row, and may also be linked
/// to research tasks.
/// </summary>
public static class NoteEditor
{
    /// <summary>
    /// Pass `tasks` to decide which research tasks link to the note: add pairs
    /// it with each of them, remove pairs the others. Any pair that already
    /// exists is left alone.
    /// </summary>
    public static Guid Add(ChangeBuilder b, string entityType, Guid entityId, NoteInput input)
    {
        RequireRecord(b, entityType, entityId);
        var text = Validate(input);

        // The check runs before any insert, so a second biography is refused without leaving a
        // note behind.
        if (input.Type == "biography" && BiographyOf(b, entityType, entityId) is not null)
            throw new InvalidOperationException(Texts.Notes.BiographyExists);

        var noteId = InsertNote(b, input, text);
        Attach(b, noteId, entityType, entityId);

        // Task links are set only when Tasks is given. A null list leaves existing links
        // untouched, while an empty list drops every task link except the record's own.
        if (input.Tasks is { } tasks)
            SetTasks(b, noteId, input.Type, tasks, entityType, entityId);

        return noteId;
    }

    /// <summary>
    /// A note worked out while researching a task belongs to the task, and to
    /// the people linked from it.
    /// </summary>
    public static Guid AddForTask(ChangeBuilder b, Guid taskId, NoteInput input)
    {
        // The task must be live and the type must be one that may link to tasks. Both checks run
        // before anything is inserted.
        RequireTask(b, taskId);
        var text = Validate(input);
        RequireTaskType(input.Type);

        var noteId = InsertNote(b, input, text);
        AttachToTask(b, noteId, taskId);
        return noteId;
    }

    /// <summary>
    /// A copy of another note for this task, in the same type.
    /// </summary>
    public static Guid CopyToTask(ChangeBuilder b, Guid noteId, Guid taskId)
    {
        RequireTask(b, taskId);

        var original = b.Get("note", noteId);
        if (original is null || original["deleted_at"] is not null)
            throw new InvalidOperationException(Texts.Notes.NoteGone);

        // The copy keeps the original's type, format, text, language and privacy. Its attachments
        // are not copied. Only the task and its people get refs.
        var type = (string)original["note_type"]!;
        RequireTaskType(type);

        var id = b.Insert("note", new Dictionary<string, object?>
        {
            ["note_type"] = type,
            ["format"] = original["format"],
            ["text"] = original["text"],
            ["language"] = original["language"],
            ["privacy"] = original["privacy"]
        });

        AttachToTask(b, id, taskId);
        return id;
    }

    /// <summary>The type and the text may change. At most one biography is
    /// kept per record.</summary>
    public static void Update(
        ChangeBuilder b,
        string entityType,
        Guid entityId,
        Guid noteId,
        NoteInput input)
    {
        RequireRecord(b, entityType, entityId);
        var attached = RequireAttached(b, entityType, entityId, noteId);
        var text = Validate(input);
        // This is captured before the update so the task-type check below runs only when the type
        // actually changes.
        var before = (string?)b.Get("note", noteId)?["note_type"];

        // Every record the note is attached to is checked, not only this one. The note would
        // become a biography on all of them at once.
        if (input.Type == "biography")
        {
            foreach (var r in attached)
            {
                // A match on this same note is allowed, so saving an existing biography unchanged
                // does not trip the rule.
                if (BiographyOf(b, (string)r["entity_type"]!, (byte[])r["entity_id"]!) is { } existing
                    && existing != noteId)
                {
                    throw new InvalidOperationException(Texts.Notes.BiographyExists);
                }
            }
        }

        b.Update("note", noteId, new Dictionary<string, object?>
        {
            ["note_type"] = input.Type,
            ["text"] = text
        });

        SubjectAll(b, attached);

        // Any pair already present is left alone.
        if (input.Tasks is { } tasks)
            SetTasks(b, noteId, input.Type, tasks, entityType, entityId);

        // Moving a task note off its type must not orphan the links from it.
        if (input.Type != before
            && b.FindLive("note_ref", ("note_id", noteId), ("entity_type", "research_task")).Count > 0)
            RequireTaskType(input.Type);
    }

    /// <summary>Takes the crossing off this record. While the note still
    /// belongs to something else, the note itself remains; otherwise its
    /// remaining task crossings go and the note is deleted.</summary>
    public static void Delete(ChangeBuilder b, string entityType, Guid entityId, Guid noteId)
    {
        RequireRecord(b, entityType, entityId);
        var attached = RequireAttached(b, entityType, entityId, noteId);
        // RequireAttached guarantees a matching ref, so First cannot fail.
        var ownRef = attached.First(r => IsOf(r, entityType, entityId));

        b.AddSubject(entityType, entityId);

        // Crossings to research tasks keep the note only when it is taken off a task.
        var goes = attached.Any(r => !IsOf(r, entityType, entityId)
                                     && (entityType == "research_task"
                                         || r["entity_type"] as string != "research_task"));

        if (goes)
        {
            RecordDeletion.DeleteIfLive(b, "note_ref", ownRef["id"]);
            return;
        }

        // The note is going, so every remaining task ref is removed too, and each task is marked
        // changed.
        foreach (var other in attached.Where(r => !IsOf(r, entityType, entityId)))
        {
            RecordDeletion.DeleteIfLive(b, "note_ref", other["id"]);
            b.AddSubject((string)other["entity_type"]!, Solnolio.Core.Ids.FromBytes((byte[])other["entity_id"]!));
        }

        RecordDeletion.DeleteRecord(b, "note", noteId);
    }

    /// <summary>
    /// Decides which research tasks link to the note: ones newly in the set
    /// are paired with it, and ones no longer in it drop the link, unless that
    /// link is the record's own.
    /// </summary>
    private static void SetTasks(
        ChangeBuilder b,
        Guid noteId,
        string type,
        IReadOnlyList<Guid> tasks,
        string entityType,
        Guid entityId)
    {
        // Duplicate ids in tasks are collapsed, so no pair is inserted twice.
        var wanted = tasks.ToHashSet();
        var linked = new HashSet<Guid>();

        foreach (var reference in b.FindLive("note_ref", ("note_id", noteId), ("entity_type", "research_task")))
        {
            var taskId = Solnolio.Core.Ids.FromBytes((byte[])reference["entity_id"]!);
            linked.Add(taskId);

            // The ref of the record being edited is never dropped here, even when that record is a
            // task missing from the list.
            if (!wanted.Contains(taskId) && !IsOf(reference, entityType, entityId))
            {
                RecordDeletion.DeleteIfLive(b, "note_ref", reference["id"]);
                b.AddSubject("research_task", taskId);
            }
        }

        foreach (var taskId in tasks.Distinct().Where(t => !linked.Contains(t)))
        {
            // The type is checked only when a new task link is about to be added. Removing links,
            // or an unchanged set, passes for any type.
            RequireTaskType(type);
            RequireTask(b, taskId);
            Attach(b, noteId, "research_task", taskId);
        }
    }

    private static Guid InsertNote(ChangeBuilder b, NoteInput input, string text) =>
        b.Insert("note", new Dictionary<string, object?>
        {
            ["note_type"] = input.Type,
            ["format"] = "plain",
            ["text"] = text
        });

    private static void Attach(ChangeBuilder b, Guid noteId, string entityType, Guid entityId)
    {
        // The next sort_order is one past the highest among the record's live refs, e.g. 0, 1, 4
        // gives 5, and 0 for the first ref. Gaps are not closed.
        var existing = b.FindLive("note_ref", ("entity_type", entityType), ("entity_id", entityId));

        b.Insert("note_ref", new Dictionary<string, object?>
        {
            ["note_id"] = noteId,
            ["entity_type"] = entityType,
            ["entity_id"] = entityId,
            ["sort_order"] = existing.Count == 0 ? 0L : existing.Max(n => (long)n["sort_order"]!) + 1L
        });

        b.AddSubject(entityType, entityId);
    }

    /// <summary>
    /// Attaches the note to the task and to the live, unlocked people the
    /// task refers to.
    /// </summary>
    private static void AttachToTask(ChangeBuilder b, Guid noteId, Guid taskId)
    {
        // People that are deleted, missing or locked are skipped silently rather than failing the
        // whole attach.
        foreach (var holder in b.FindLive("research_task_ref", ("task_id", taskId), ("entity_type", "person")))
        {
            var personId = (byte[])holder["entity_id"]!;
            var person = b.Get("person", personId);
            if (person is null || person["deleted_at"] is not null)
                continue;

            // SQLite hands booleans back as integers.
            if (person["locked"] is long locked && locked == 1)
                continue;

            Attach(b, noteId, "person", Solnolio.Core.Ids.FromBytes(personId));
        }

        // The task is attached last, after its people.
        Attach(b, noteId, "research_task", taskId);
    }

    private static void RequireTaskType(string type)
    {
        if (!NoteTypes.LinksToTasks(type))
            throw new InvalidOperationException(Texts.Notes.TasksOnlyForResearch);
    }

    private static void RequireTask(ChangeBuilder b, Guid taskId)
    {
        var task = b.Get("research_task", taskId);
        if (task is null || task["deleted_at"] is not null)
            throw new InvalidOperationException(Texts.Notes.TaskGone);
    }

    /// <summary>The one biography a record has, if any; at most one is kept
    /// per record, so a first match is enough.</summary>
    private static Guid? BiographyOf(ChangeBuilder b, string entityType, object entityId)
    {
        foreach (var reference in b.FindLive("note_ref", ("entity_type", entityType), ("entity_id", entityId)))
        {
            var note = b.Get("note", reference["note_id"]!);
            if (note is not null
                && note["deleted_at"] is null
                && note["note_type"] as string == "biography")
            {
                return Solnolio.Core.Ids.FromBytes((byte[])note["id"]!);
            }
        }

        return null;
    }

    private static IReadOnlyList<IReadOnlyDictionary<string, object?>> RequireAttached(
        ChangeBuilder b, string entityType, Guid entityId, Guid noteId)
    {
        var note = b.Get("note", noteId);
        // A missing or deleted note gives no refs and so fails with NoteGone, the same as a note
        // not attached to this record.
        var refs = note is not null && note["deleted_at"] is null
            ? b.FindLive("note_ref", "note_id", noteId)
            : [];

        // The returned list holds every live ref of the note, not just this record's. Callers use
        // the others for the biography and deletion rules.
        if (!refs.Any(r => IsOf(r, entityType, entityId)))
            throw new InvalidOperationException(Texts.Notes.NoteGone);

        return refs;
    }

    private static void RequireRecord(ChangeBuilder b, string entityType, Guid entityId)
    {
        var record = b.Get(entityType, entityId);
        if (record is null || record["deleted_at"] is not null)
            throw new InvalidOperationException(Texts.Notes.RecordGone);

        // SQLite hands booleans back as integers.
        if (record.TryGetValue("locked", out var locked) && locked is long l && l == 1)
            throw new InvalidOperationException(Texts.Notes.RecordLocked);
    }

    private static string Validate(NoteInput input)
    {
        if (!NoteTypes.All.Contains(input.Type))
            throw new InvalidOperationException($"There is no note type '{input.Type}'.");

        // The text is trimmed before the empty check, so whitespace-only text is refused and
        // trimmed text is what gets stored.
        var text = input.Text.Trim();
        if (text.Length == 0)
            throw new InvalidOperationException(Texts.Notes.NeedsText);

        return text;
    }

    /// <summary>
    /// Refs with a non-byte entity id never match.
    /// </summary>
    private static bool IsOf(IReadOnlyDictionary<string, object?> reference, string entityType, Guid entityId) =>
        reference["entity_type"] as string == entityType
        && reference["entity_id"] is byte[] id
        && Solnolio.Core.Ids.FromBytes(id) == entityId;

    private static void SubjectAll(ChangeBuilder b, IEnumerable<IReadOnlyDictionary<string, object?>> refs)
    {
        foreach (var reference in refs)
        {
            var entityType = (string)reference["entity_type"]!;
            b.AddSubject(entityType, Solnolio.Core.Ids.FromBytes((byte[])reference["entity_id"]!));
        }
    }
}
