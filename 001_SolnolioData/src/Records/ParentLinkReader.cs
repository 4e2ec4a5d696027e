/*
 * Reads one live parent-child link with everything shown about it: the link row, its notes, two
 * lists of research tasks and the names of both people, all inside one deferred read transaction.
 * Returns null when no undeleted row joins that parent to that child. Citations are read only
 * after that transaction is committed. ReadTasks runs one of two queries. One finds tasks on the
 * link itself. The other finds open tasks on either person that are not also on the link, so no
 * task lands in both lists.
 */
using Microsoft.Data.Sqlite;
using Solnolio.Core;
using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.Data.Records;

/// <summary>Reads the link between two people.</summary>
public static class ParentLinkReader
{
    /// <summary>
    /// The loose-couple list in the result is always empty here.
    /// </summary>
    public static ParentLinkRecord? Read(SqliteConnection connection,
                                         Guid parentId,
                                         Guid childId,
                                         CancellationToken cancellationToken = default)
    {
        Guid id;
        string pedigree, status;
        List<NoteRecord> notes;
        List<ResearchTaskRecord> linked, elsewhere;
        Dictionary<Guid, NameParts> names;

        using (var t = connection.BeginTransaction(deferred: true))
        {
            using (var s = connection.CreateCommand())
            {
                s.Transaction = t;
                s.CommandText = """
                    SELECT id, pedigree, status FROM parent_child
                    WHERE parent_id = $parent AND child_id = $child AND deleted_at IS NULL;
                    """;
                s.Parameters.AddWithValue("$parent", Ids.ToBytes(parentId));
                s.Parameters.AddWithValue("$child", Ids.ToBytes(childId));

                using var r = s.ExecuteReader();
                // Returning here skips the commit; the using block disposes the transaction.
                if (!r.Read()) return null;
                id = Ids.FromBytes((byte[])r.GetValue(0));
                pedigree = r.GetString(1);
                // A null status is passed on as null, despite the non-nullable string.
                status = r.IsDBNull(2) ? null! : r.GetString(2);
            }

            // Cancellation is checked once, between the link row and the follow-up reads.
            cancellationToken.ThrowIfCancellationRequested();
            notes = PersonRecordReader.ReadNotes(connection, t, "parent_child", id);
            linked = ReadTasks(connection, t, id, parentId, childId, true);
            elsewhere = ReadTasks(connection, t, id, parentId, childId, false);
            names = Tree.TreeDetailsReader.ReadNames(connection, t,
                [parentId, childId], cancellationToken);
            t.Commit();
        }

        // Citations come from a separate read made after the commit, not inside this transaction.
        var citations = CitationReader.ReadOf(connection, "parent_child", id, cancellationToken);
        return new ParentLinkRecord(id, parentId, childId, pedigree, status, citations,
            notes, linked, elsewhere, Array.Empty<LooseCouple>(), names);
    }

    /// <summary>Research tied to this link, or to either of the two the link is between.</summary>
    private static List<ResearchTaskRecord> ReadTasks(SqliteConnection connection,
                                                      SqliteTransaction transaction,
                                                      Guid linkId, Guid parentId, Guid childId,
                                                      bool linked)
    {
        using var s = connection.CreateCommand();
        s.Transaction = transaction;
        // With linked set, tasks of any status on this link are listed with open ones first, since
        // false sorts before true, then by creation time. Otherwise only open tasks on the parent
        // or child are listed. DISTINCT keeps a task that references both people to one row, and
        // created_at is selected so it can be used in ORDER BY.
        s.CommandText = linked
            ? """
              SELECT t.id, t.title, t.status, t.priority
              FROM research_task_ref r
              JOIN research_task t ON t.id = r.task_id AND t.deleted_at IS NULL
              WHERE r.entity_type = 'parent_child' AND r.entity_id = $link AND r.deleted_at IS NULL
              ORDER BY t.status IN ('done', 'cancelled'), t.created_at, t.id;
              """
            : """
              SELECT DISTINCT t.id, t.title, t.status, t.priority, t.created_at
              FROM research_task_ref r
              JOIN research_task t ON t.id = r.task_id AND t.deleted_at IS NULL AND t.status NOT IN ('done', 'cancelled')
              WHERE r.entity_type = 'person' AND r.entity_id IN ($parent, $child) AND r.deleted_at IS NULL
                AND NOT EXISTS (SELECT 1 FROM research_task_ref o
                                WHERE o.task_id = t.id AND o.entity_type = 'parent_child' AND o.entity_id = $link AND o.deleted_at IS NULL)
              ORDER BY t.created_at, t.id;
              """;
        // All three parameters are bound for both queries, though the linked query uses only
        // $link.
        s.Parameters.AddWithValue("$link", Ids.ToBytes(linkId));
        s.Parameters.AddWithValue("$parent", Ids.ToBytes(parentId));
        s.Parameters.AddWithValue("$child", Ids.ToBytes(childId));

        using var r = s.ExecuteReader();
        var items = new List<ResearchTaskRecord>();
        // Priority is read as text, and the last field of each record is left null.
        while (r.Read())
            items.Add(new ResearchTaskRecord(Ids.FromBytes((byte[])r.GetValue(0)),
                r.GetString(1), r.GetString(2), r.GetString(3), null));

        return items;
    }
}
