/*
 * Finds live records that nothing live refers to, with five queries inside one deferred
 * transaction. The queries append to one list in a fixed order: sources, citations, media,
 * repositories, collections. Each row becomes an UnusedRecord of kind, id, label and detail.
 * Delete hands each listed record to the editor of its kind. The list is a snapshot: deleting an
 * unused citation can leave its source unused, but that source shows up only on a later Read.
 */
using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Data.Changes;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// <summary>
/// Records that nothing points at any more, and deleting them.
///
/// "Unused" here is computed, not stored: a source is unused when no live
/// citation names it, a citation when no live record cites and no live task
/// resolves with it, and so on down.
/// </summary>
public static class UnusedReader
{
    /// <summary>Every live record that the rest of the tree no longer reaches.</summary>
    public static IReadOnlyList<UnusedRecord> Read(SqliteConnection connection, CancellationToken cancellationToken = default)
    {
        var result = new List<UnusedRecord>();
        using var transaction = connection.BeginTransaction(deferred: true);

        // This local function maps every query the same way: column 0 is the id bytes, column 1
        // the label (empty text when null), and column 2 the detail.
        void Read(UnusedKind kind, string sql) => TreeDetailsReader.Query(
            connection, transaction, cancellationToken, sql,
            r => result.Add(new UnusedRecord(kind, Ids.FromBytes((byte[])r.GetValue(0)),
                r.IsDBNull(1) ? "" : r.GetString(1), TreeDetailsReader.Text(r, 2))));

        Read(UnusedKind.Source, """
            SELECT s.id, s.title, s.author FROM source s
            WHERE s.deleted_at IS NULL
              AND NOT EXISTS (SELECT 1 FROM citation c WHERE c.source_id = s.id AND c.deleted_at IS NULL);
            """);
        // The inner join to source supplies the label, with the page as detail. A citation used by
        // a live research task as its resolution does not count as unused.
        Read(UnusedKind.Citation, """
            SELECT c.id, s.title, c.page FROM citation c
            JOIN source s ON s.id = c.source_id
            WHERE c.deleted_at IS NULL
              AND NOT EXISTS (SELECT 1 FROM citation_ref r WHERE r.citation_id = c.id AND r.deleted_at IS NULL)
              AND NOT EXISTS (SELECT 1 FROM research_task t WHERE t.resolution_citation_id = c.id AND t.deleted_at IS NULL);
            """);
        // The label is the media's title, or, when that is null or empty, the original filename of
        // its first live file by sort_order. The detail lists the names of the live collections
        // holding it. Membership in a collection does not count as use; only a live media_ref
        // does.
        Read(UnusedKind.Media, """
            SELECT m.id, coalesce(nullif(m.title, ''),
                       (SELECT f.original_filename FROM media_file f WHERE f.media_id = m.id AND f.deleted_at IS NULL ORDER BY f.sort_order LIMIT 1)),
                   (SELECT group_concat(c.name, ', ') FROM collection_item i JOIN collection c ON c.id = i.collection_id AND c.deleted_at IS NULL
                    WHERE i.entity_id = m.id AND i.entity_type = 'media' AND i.deleted_at IS NULL)
            FROM media m
            WHERE m.deleted_at IS NULL
              AND NOT EXISTS (SELECT 1 FROM media_ref r WHERE r.media_id = m.id AND r.deleted_at IS NULL);
            """);
        // A repository counts as used only through a live source_repository link, and it has no
        // detail.
        Read(UnusedKind.Repository, """
            SELECT p.id, p.name, NULL FROM repository p
            WHERE p.deleted_at IS NULL
              AND NOT EXISTS (SELECT 1 FROM source_repository sr WHERE sr.repository_id = p.id AND sr.deleted_at IS NULL);
            """);
        // A collection with no live items is unused, and its collection_type is shown as the
        // detail.
        Read(UnusedKind.Collection, """
            SELECT c.id, c.name, c.collection_type FROM collection c
            WHERE c.deleted_at IS NULL
              AND NOT EXISTS (SELECT 1 FROM collection_item i WHERE i.collection_id = c.id AND i.deleted_at IS NULL);
            """);

        transaction.Commit();
        return result;
    }

    /// <summary>Deletes each record through the editor of its kind.</summary>
    public static void Delete(ChangeBuilder b, IReadOnlyList<UnusedRecord> records)
    {
        // Records are deleted in list order, each through its own editor, all in the same
        // ChangeBuilder.
        foreach (var record in records)
        {
            switch (record.Kind)
            {
                case UnusedKind.Source: SourceEditor.Delete(b, record.Id); break;
                case UnusedKind.Citation: CitationEditor.Delete(b, record.Id); break;
                case UnusedKind.Media: MediaEditor.Delete(b, record.Id); break;
                case UnusedKind.Repository: RepositoryEditor.Delete(b, record.Id); break;
                // There is no default branch, so a kind outside these five is passed over without
                // error.
                case UnusedKind.Collection: CollectionEditor.Delete(b, record.Id); break;
            }
        }
    }
}
