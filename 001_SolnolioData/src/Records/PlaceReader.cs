/*
 * Reads places and the events recorded at them from a SQLite tree for display. Each public method
 * that runs several queries opens a deferred transaction, so all of them see one snapshot, and
 * commits it at the end. ReadAll first collects names and dated parent links per place into
 * dictionaries, then counts the live rows in four tables that point at each place, and joins all
 * of this onto the live rows of the place table. ReadEvents loads events at a set of places in
 * batches, sorts and caps them, then fetches the principal people of only the kept events in a
 * second batched pass. The private helpers share command setup, per-place counting and column
 * conversion, with ids stored as byte blobs.
 */
using Solnolio.Core;
using Solnolio.Core.Names;
using Solnolio.Core.Places;
using Solnolio.Core.Places.Packs;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;
using System.Data.Common;

namespace Solnolio.Data.Records;

/// <summary>
/// Reads the stored places one tree at a time, with their names, their parent, where they were
/// used, and what was recorded at each of them.
/// </summary>
public static class PlaceReader
{
    /// <summary>Every place in the tree - when each appears is worked out on screen.</summary>
    public static IReadOnlyList<PlaceRecord> ReadAll(SqliteConnection connection, CancellationToken cancellationToken = default)
    {
        // Reading happens in one isolated snapshot.
        using var read = connection.BeginTransaction(deferred: true);
        // Names are grouped by place id, and each list keeps the created_at-then-id order of the
        // query; names of deleted places are dropped by the join.
        var names = new Dictionary<Guid, List<PlaceNameRecord>>();
        using (var command = Command(connection, read, """
                SELECT n.place_id, n.id, n.name_kind, n.name, n.language, n.date_value, n.date_phrase, n.date_min, n.date_max FROM place_name n
                JOIN place p ON p.id = n.place_id AND p.deleted_at IS NULL
                WHERE n.deleted_at IS NULL ORDER BY n.created_at, n.id;
                """))
        using (var reader = command.ExecuteReader())
            while (reader.Read())
            {
                var id = Id(reader, 0);
                // The first row for a place creates its list and later rows append to it.
                if (!names.TryGetValue(id, out var list)) names[id] = list = [];
                list.Add(new PlaceNameRecord(
                    Id(reader, 1), reader.GetString(2), reader.GetString(3), TreeDetailsReader.Text(reader, 4), TreeDetailsReader.Text(reader, 5), TreeDetailsReader.Text(reader, 6), Int(reader, 7), Int(reader, 8)));
            }

        // A parent link is kept only when both the place and its parent are live. Places with no
        // links are absent here, so GetValueOrDefault later passes null for them, while missing
        // names become an empty list.
        var parents = new Dictionary<Guid, List<PlaceParentRecord>>();
        using (var command = Command(connection, read, """
                SELECT pp.place_id, pp.id, pp.parent_id, pp.date_value, pp.date_phrase, pp.date_min, pp.date_max FROM place_parent pp
                JOIN place p ON p.id = pp.place_id AND p.deleted_at IS NULL
                JOIN place a ON a.id = pp.parent_id AND a.deleted_at IS NULL
                WHERE pp.deleted_at IS NULL ORDER BY pp.date_sort, pp.created_at;
                """))
        using (var reader = command.ExecuteReader())
            while (reader.Read())
            {
                var id = Id(reader, 0);
                if (!parents.TryGetValue(id, out var list)) parents[id] = list = [];
                list.Add(new PlaceParentRecord(Id(reader, 1), Id(reader, 2), TreeDetailsReader.Text(reader, 3), TreeDetailsReader.Text(reader, 4), Int(reader, 5), Int(reader, 6)));
            }
        // If this throws, the using disposes the transaction without committing it.
        cancellationToken.ThrowIfCancellationRequested();

        // Each count maps a place id to its number of live rows in one table. Places with no rows
        // are absent and read as 0 through GetValueOrDefault.
        var events = Counts(connection, read, "SELECT place_id, count(*) FROM event WHERE place_id IS NOT NULL AND deleted_at IS NULL GROUP BY place_id;");
        var media = Counts(connection, read, "SELECT place_id, count(*) FROM media WHERE place_id IS NOT NULL AND deleted_at IS NULL GROUP BY place_id;");
        var sourceEvents = Counts(connection, read, "SELECT place_id, count(*) FROM source_event WHERE place_id IS NOT NULL AND deleted_at IS NULL GROUP BY place_id;");
        var historical = Counts(connection, read, "SELECT place_id, count(*) FROM historical_event WHERE place_id IS NOT NULL AND deleted_at IS NULL GROUP BY place_id;");

        var result = new List<PlaceRecord>();
        using (var command = Command(connection, read, """
                SELECT id, parent_id, name, place_type, country_code, latitude, longitude, pack_ref
                FROM place WHERE deleted_at IS NULL;
                """))
        using (var reader = command.ExecuteReader())
            while (reader.Read())
            {
                var id = Id(reader, 0);
                // Only events count as direct use; the total adds media, source events and
                // historical events. For example, 3 events, 1 medium, 0 source events and 2
                // historical events give 3 direct and 6 in all.
                var directly = events.GetValueOrDefault(id);
                result.Add(new PlaceRecord(
                    id, reader.IsDBNull(1) ? null : Id(reader, 1), reader.GetString(2), TreeDetailsReader.Text(reader, 3), TreeDetailsReader.Text(reader, 4),
                    reader.IsDBNull(5) ? null : reader.GetDouble(5), reader.IsDBNull(6) ? null : reader.GetDouble(6),
                    PackRef.Parse(TreeDetailsReader.Text(reader, 7)), names.GetValueOrDefault(id) ?? [], directly,
                    directly + media.GetValueOrDefault(id) + sourceEvents.GetValueOrDefault(id) + historical.GetValueOrDefault(id), parents.GetValueOrDefault(id)));
            }
        read.Commit();
        return result;
    }

    /// <summary>
    /// What was recorded at this place - one row per report, however many people it concerns -
    /// and the distinct people it concerns, for linking.
    /// </summary>
    public static (IReadOnlyList<PlaceEventRecord> Events, int TotalReports) ReadEvents(
        SqliteConnection connection, IReadOnlyCollection<Guid> placeIds, CancellationToken cancellationToken = default)
    {
        // A chunk of reports can name more people than a query can hold, but a person is wanted
        // only once each, from the few that are held back.
        using var read = connection.BeginTransaction(deferred: true);
        var rows = new List<(Guid Id, string Type, string TypeName, string PhraseText, string Phrase, int? Sort, Guid PlaceId, string PlaceRecorded)>();
        // The ids are deduplicated before batching, and the IN ({0}) list is filled once per
        // chunk. With ON, a CROSS JOIN in SQLite behaves as an inner join, so an event whose code
        // has no event_type row is left out.
        TreeDetailsReader.Batches(connection, read, placeIds.Distinct().ToList(), cancellationToken, """
                SELECT e.id, e.event_type, t.name, e.date_value, e.date_phrase, e.date_sort, e.place_id, e.place_recorded
                FROM event e CROSS JOIN event_type t ON t.code = e.event_type
                WHERE e.place_id IN ({0}) AND e.deleted_at IS NULL;
                """, reader => rows.Add((
                    Id(reader, 0),
                    reader.GetString(1),
                    BuiltInNames.EventType(reader.GetString(1), reader.GetString(2)),
                    TreeDetailsReader.Text(reader, 3),
                    TreeDetailsReader.Text(reader, 4),
                    reader.IsDBNull(5) ? null : reader.GetInt32(5),
                    Id(reader, 6),
                    TreeDetailsReader.Text(reader, 7))));
        // False sorts before true, so dated events come first by date_sort and undated ones go
        // last, with ties broken by type name in the current culture. Only the first 2000 are
        // kept, while rows.Count is returned as the total. For example, 2500 matching events give
        // 2000 records and a total of 2500.
        var ordered = rows
            .OrderBy(r => r.Sort is null)
            .ThenBy(r => r.Sort)
            .ThenBy(r => r.TypeName, StringComparer.CurrentCulture)
            .Take(2000)
            .ToList();

        // Persons are read only for the kept events, keyed by event id.
        var persons = new Dictionary<Guid, List<Guid>>();
        // And the principals themselves, where real people are recorded for each.
        TreeDetailsReader.Batches(connection, read, ordered.Select(r => r.Id).ToList(), cancellationToken, """
                SELECT ep.event_id, coalesce(ep.person_id, c.partner1_id), c.partner2_id
                FROM event_participant ep
                LEFT JOIN couple c ON c.id = ep.couple_id AND c.deleted_at IS NULL
                LEFT JOIN person p ON p.id = ep.person_id
                WHERE ep.event_id IN ({0}) AND ep.deleted_at IS NULL AND ep.role = '_PRIN'
                  AND (ep.person_id IS NULL OR (p.deleted_at IS NULL AND p.kind = 'person'));
                """, reader =>
                {
                    var eventId = Id(reader, 0);
                    // The list is created even when both person columns turn out to be NULL.
                    if (!persons.TryGetValue(eventId, out var list)) persons[eventId] = list = [];
                    // Column 1 is the participant person or else the first partner of the couple,
                    // and column 2 is the second partner. NULLs are skipped, and Contains stops
                    // the same person from being added twice to one event.
                    foreach (var column in new[] { 1, 2 })
                        if (!reader.IsDBNull(column))
                        {
                            var id = Id(reader, column);
                            if (!list.Contains(id)) list.Add(id);
                        }
                });
        read.Commit();
        // Events with no principal rows get an empty list.
        return (ordered.Select(r => new PlaceEventRecord(r.Id, r.Type, r.TypeName, r.PhraseText, r.Phrase, r.Sort,
            r.PlaceId, r.PlaceRecorded, persons.GetValueOrDefault(r.Id) ?? [])).ToList(), rows.Count);
    }

    /// <summary>The country a place was given without, read straight from the tree.</summary>
    public static string? ReadDefaultCountry(SqliteConnection connection)
    {
        // This runs outside any transaction. ExecuteScalar returns null when there is no row, and
        // the as cast also gives null for a value that is not text.
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT value FROM db_info WHERE key = 'default_country';";
        return command.ExecuteScalar() as string;
    }

    /// <summary>
    /// GROUP BY in each query gives one row per place, so no key is written twice.
    /// </summary>
    private static Dictionary<Guid, int> Counts(SqliteConnection connection, SqliteTransaction transaction, string sql)
    {
        var result = new Dictionary<Guid, int>();
        using var command = Command(connection, transaction, sql);
        using var reader = command.ExecuteReader();
        while (reader.Read()) result[Id(reader, 0)] = reader.GetInt32(1);
        return result;
    }

    /// <summary>
    /// The caller owns and disposes the returned command.
    /// </summary>
    private static SqliteCommand Command(SqliteConnection connection, SqliteTransaction transaction, string sql)
    {
        var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        return command;
    }

    /// <summary>
    /// A NULL or non-blob column makes the byte[] cast throw InvalidCastException.
    /// </summary>
    private static Guid Id(SqliteDataReader reader, int column) => Ids.FromBytes((byte[])reader.GetValue(column));
    /// <summary>
    /// NULL becomes null rather than 0.
    /// </summary>
    private static int? Int(SqliteDataReader reader, int column) => reader.IsDBNull(column) ? null : reader.GetInt32(column);
}
