using Solnolio.Data.Changes;

namespace Solnolio.Data.Records;

internal static class RecordReferences
{
    private static readonly (string Table, string? TypeColumn)[] Tables =
    [
        ("citation_ref", "citation_id"), ("note_ref", "note_id"), ("media_ref", "media_id"),
        ("tag_ref", "tag_id"), ("research_task_ref", "task_id"), ("favorite", "member_id"),
        ("identifier", null), ("web_link", null), ("gedcom_extra", null)
    ];

    /// <summary>Point every live attachment on one entity at another of the same type: attachments the other entity
    /// already has (the same target, for citations also the same field; for web links the same URL) are discarded rather than moved.</summary>
    public static void Move(ChangeBuilder b, string entityType, byte[] fromId, byte[] toId)
    {
        // Tables whose column is null have no target to compare, so only the URL check for web
        // links can discard their rows.
        foreach (var (table, typeColumn) in Tables)
            foreach (var reference in b.FindLive(table, ("entity_type", entityType), ("entity_id", fromId)))
            {
                // A citation collides only when it matches the same target and the same field; a
                // match with a different field is still moved.
                var collides = typeColumn is not null && b
                    .FindLive(table, (typeColumn, reference[typeColumn]), ("entity_type", entityType), ("entity_id", toId))
                    .Any(existing => table != "citation_ref" || Equals(existing["field"], reference["field"]));
                var duplicateLink = table == "web_link" &&
                    b.FindLive(table, ("entity_type", entityType), ("entity_id", toId))
                        .Any(existing => Equals(existing["url"], reference["url"]));
                // Duplicates are deleted rather than moved, so the target never gets the same
                // attachment twice.
                if (collides || duplicateLink) b.Delete(table, reference["id"]);
                else b.Update(table, reference["id"], "entity_id", toId);
            }
    }
}
