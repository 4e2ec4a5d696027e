/*
 * Builds a CoupleRecord for one couple from several reads on the same SQLite connection.
 * FamilyRecordReader supplies the family record. The partner ids and two task lists are read
 * inside one deferred transaction. TreeDetailsReader then supplies the partners' deaths and names,
 * and CitationReader supplies the couple's citations. A missing or deleted couple yields null at
 * either of the first two reads. Either partner may be absent, and every per-partner result is
 * built only from the partners that are present.
 */
using Solnolio.Core;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// <summary>
/// Reads a couple entity: the partners, the partners' deaths and names, the
/// research tasks attached to the couple or its partners, and the couple's
/// citations.
/// </summary>
public static class CoupleReader
{
    /// <summary>Returns null when the couple is missing or deleted.</summary>
    public static CoupleRecord? Read(
        SqliteConnection connection, Guid coupleId,
        CancellationToken cancellationToken = default)
    {
        var couple = FamilyRecordReader.Read(connection, coupleId, cancellationToken);
        if (couple is null) return null;

        Guid? partner1 = null, partner2 = null;
        List<ResearchTaskRecord> tasks, openTasks;
        // The partner lookup and both task queries run in one deferred read transaction, so the
        // partner ids used to pick tasks and the tasks themselves come from the same snapshot.
        // Returning early from inside disposes the transaction without committing it.
        using (var transaction = connection.BeginTransaction(deferred: true))
        {
            using (var command = connection.CreateCommand())
            {
                command.Transaction = transaction;
                command.CommandText = "SELECT partner1_id, partner2_id FROM couple WHERE id = $id AND deleted_at IS NULL;";
                command.Parameters.AddWithValue("$id", Ids.ToBytes(coupleId));
                using var reader = command.ExecuteReader();
                // A couple row that is missing or soft-deleted gives no row here, so the method
                // returns null even when FamilyRecordReader found a record.
                if (!reader.Read()) return null;
                partner1 = reader.IsDBNull(0) ? null : Ids.FromBytes((byte[])reader.GetValue(0));
                partner2 = reader.IsDBNull(1) ? null : Ids.FromBytes((byte[])reader.GetValue(1));
            }
            cancellationToken.ThrowIfCancellationRequested();

            // Drops absent partners, so the array holds zero, one or two ids. ReadTasks fills
            // $first and $second from it in this order.
            var partners = new[] { partner1, partner2 }.OfType<Guid>().ToArray();
            // linked: true gives the tasks attached to the couple itself, open ones first. linked:
            // false gives the partners' open tasks that are not already attached to the couple.
            tasks = ReadTasks(connection, transaction, coupleId, partners, linked: true);
            openTasks = ReadTasks(connection, transaction, coupleId, partners, linked: false);
            transaction.Commit();
        }

        var partnerIds = new[] { partner1, partner2 }.OfType<Guid>().ToList();
        var detailsRequest = new Solnolio.Graph.Layout.TreeDetailsRequest(partnerIds, []);
        var details = TreeDetailsReader.Read(connection, detailsRequest, cancellationToken);
        // Only partners the details mark as deceased get an entry. The death value and phrase may
        // each be null while the entry still exists.
        IReadOnlyList<PartnerDeath> partnerDeaths = partnerIds
            .Select(id => (id, person: details.Person(id)))
            .Where(p => p.person.IsDeceased)
            .Select(p => new PartnerDeath(p.id, p.person.Death?.Value, p.person.Death?.Phrase,
                p.person.DeathSort))
            .ToList();
        // Every present partner gets a name entry keyed by its id. With no partners the dictionary
        // is empty.
        IReadOnlyDictionary<Guid, NameParts> names = partnerIds.ToDictionary(
            id => id, id => details.Person(id).Name);

        return new CoupleRecord(
            coupleId, partner1, partner2, couple,
            partnerDeaths,
            CitationReader.ReadOf(connection, "couple", coupleId, cancellationToken),
            tasks, openTasks, names);
    }

    /// <summary>
    /// Tasks attached to the couple or one of its partners. The couple's own
    /// links are listed first, then the partners' open tasks; the second query
    /// leaves out tasks already attached to the couple because the first one
    /// shows them.
    /// </summary>
    private static List<ResearchTaskRecord> ReadTasks(
        SqliteConnection connection, SqliteTransaction transaction,
        Guid coupleId, Guid[] partners, bool linked)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // In the first query, t.status IN ('done', 'cancelled') sorts as 0 for open tasks and 1
        // for finished ones, so open tasks come first, each group ordered by creation time and
        // then id. The second query uses DISTINCT because a task linked to both partners would
        // otherwise appear twice; its extra created_at column is not read below.
        command.CommandText = linked
            ? """
SELECT t.id, t.title, t.status, t.priority
FROM research_task_ref r
JOIN research_task t ON t.id = r.task_id AND t.deleted_at IS NULL
WHERE r.entity_type = 'couple' AND r.entity_id = $couple AND r.deleted_at IS NULL
ORDER BY t.status IN ('done', 'cancelled'), t.created_at, t.id;
"""
            : """
SELECT DISTINCT t.id, t.title, t.status, t.priority, t.created_at
FROM research_task_ref r
JOIN research_task t ON t.id = r.task_id AND t.deleted_at IS NULL AND t.status NOT IN ('done', 'cancelled')
WHERE r.entity_type = 'person' AND r.entity_id IN ($first, $second) AND r.deleted_at IS NULL
  AND NOT EXISTS (SELECT 1 FROM research_task_ref o
                  WHERE o.task_id = t.id AND o.entity_type = 'couple' AND o.entity_id = $couple AND o.deleted_at IS NULL)
ORDER BY t.created_at, t.id;
""";
        command.Parameters.AddWithValue("$couple", Ids.ToBytes(coupleId));
        // All three parameters are bound for both queries, though the linked query uses only
        // $couple. With one partner, $second repeats the first id. With none, both are NULL and IN
        // (NULL, NULL) matches no row, so the second list is empty.
        command.Parameters.AddWithValue("$first", partners.Length > 0 ? Ids.ToBytes(partners[0]) : DBNull.Value);
        command.Parameters.AddWithValue("$second", partners.Length > 1 ? Ids.ToBytes(partners[1]) : (partners.Length > 0 ? Ids.ToBytes(partners[0]) : DBNull.Value));

        using var reader = command.ExecuteReader();
        var records = new List<ResearchTaskRecord>();
        while (reader.Read())
        {
            // Title, status and priority are read as strings; which entity a task was linked
            // through is not kept in the record.
            records.Add(new ResearchTaskRecord(
                Ids.FromBytes((byte[])reader.GetValue(0)),
                reader.GetString(1), reader.GetString(2), reader.GetString(3)));
        }
        return records;
    }
}
