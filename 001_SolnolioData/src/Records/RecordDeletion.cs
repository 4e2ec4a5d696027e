/*
 * Deletes records through a ChangeBuilder together with the attachments that point at them. The
 * deletion cascades to notes and research tasks once nothing live still refers to them. Records
 * that are already deleted or missing are skipped.
 */
using Solnolio.Data.Changes;

namespace Solnolio.Data.Records;

internal static class RecordDeletion
{
    internal static void DeleteRecord(ChangeBuilder b, string table, object id)
    {
        // A missing or already-deleted record is left alone, which also stops the cascade when it
        // reaches the same note or task again.
        if (!IsLive(b, table, id)) return;
        // References are removed before the record itself, keyed by the bytes DbValue.Key returns.
        DeleteReferences(b, table, (byte[])DbValue.Key(id));
        b.Delete(table, id);
    }

    internal static void DeleteReferences(ChangeBuilder b, string entityType, byte[] entityId)
    {
        foreach (var table in ReferenceTables)
            foreach (var reference in b.FindLive(table, ("entity_type", entityType), ("entity_id", entityId)))
            {
                DeleteIfLive(b, table, reference["id"]);
                if (table == "note_ref")
                {
                    var note = (byte[])reference["note_id"];
                    // A note that no live note_ref still points at is deleted, along with its own
                    // references.
                    if (b.FindLive("note_ref", "note_id", note).Count == 0)
                        DeleteRecord(b, "note", note);
                }
                else if (table == "research_task_ref")
                {
                    DeleteTaskIfUnused(b, (byte[])reference["task_id"]);
                }
            }
    }

    private static readonly string[] ReferenceTables =
    [
        "citation_ref", "note_ref", "media_ref", "tag_ref", "research_task_ref", "favorite", "identifier", "web_link", "gedcom_extra"
    ];

    internal static void DeleteTaskIfUnused(ChangeBuilder b, byte[] taskId)
    {
        // A task survives while either a live reference or a live goal link still names it.
        if (b.FindLive("research_task_ref", "task_id", taskId).Count == 0 &&
            b.FindLive("research_goal_task", "task_id", taskId).Count == 0)
            DeleteRecord(b, "research_task", taskId);
    }

    /// <summary>
    /// Only citations, notes and media count here. Tags, favorites and the other reference tables
    /// are ignored.
    /// </summary>
    internal static bool HasReferences(ChangeBuilder b, string entityType, byte[] entityId) =>
        new[] { "citation_ref", "note_ref", "media_ref" }
        .Any(table => b.FindLive(table, ("entity_type", entityType), ("entity_id", entityId)).Count > 0);

    internal static void DeleteIfLive(ChangeBuilder b, string table, object id)
    {
        if (IsLive(b, table, id)) b.Delete(table, id);
    }

    /// <summary>
    /// A record counts as live when it exists and its deleted_at is null.
    /// </summary>
    internal static bool IsLive(ChangeBuilder b, string table, object id) =>
        b.Get(table, id) is { } record && record["deleted_at"] is null;
}
