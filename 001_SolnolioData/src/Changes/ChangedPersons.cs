/*
 * Works out which person ids a committed transaction affected. Rows keeps only changes whose key
 * is a 16-byte id and pairs each one with its table. Of then queries the open SQLite connection
 * once for each of those rows and collects the person ids into a set, so repeated hits collapse.
 * Place rows are followed down the place hierarchy to the participants of events held there, but
 * only when places is true.
 */
using Solnolio.Core;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Changes;

public static class ChangedPersons
{
    /// <summary>
    /// Changes keyed by anything other than a 16-byte array, such as composite keys, are dropped
    /// here.
    /// </summary>
    public static IEnumerable<(string Table, Guid Id)> Rows(CommittedTransaction transaction) =>
        transaction.Changes
            .Where(change => change.Key is byte[] { Length: 16 })
            .Select(change => (change.EntityType, Ids.FromBytes((byte[])change.Key)));

    public static HashSet<Guid> Of(
        SqliteConnection connection,
        IEnumerable<(string Table, Guid Id)> rows,
        bool places,
        CancellationToken cancellationToken = default)
    {
        var persons = new HashSet<Guid>();
        foreach (var (table, id) in rows)
        {
            // Cancellation is checked once per row, before that row's query runs.
            cancellationToken.ThrowIfCancellationRequested();
            persons.UnionWith(Of(connection, table, Ids.ToBytes(id), places));
        }
        return persons;
    }

    private static IEnumerable<Guid> Of(SqliteConnection connection, string table, byte[] key, bool places)
    {
        // A person row maps to its own id without a query. Place tables are skipped when places is
        // false, as is any unlisted table. The table names joined into SQL come only from the
        // fixed switch arms.
        List<Guid> persons = table switch
        {
            "person" => [Ids.FromBytes(key)],
            "person_name" or "event_participant" =>
                Query(connection, "SELECT person_id FROM " + table + " WHERE id = $key;", key),
            "event" =>
                Query(connection, "SELECT person_id FROM event_participant WHERE event_id = $key;", key),
            "tag_ref" =>
                Query(connection, "SELECT entity_id FROM tag_ref WHERE id = $key AND entity_type = 'person';", key),
            "place" when places => EventsUnder(connection, key),
            "place_name" or "place_parent" when places =>
                Query(connection, "SELECT place_id FROM " + table + " WHERE id = $key;", key)
                    .SelectMany(place => EventsUnder(connection, Ids.ToBytes(place)))
                    .ToList(),
            _ => [],
        };
        return persons;
    }

    /// <summary>
    /// The recursive query starts at the given place and adds child places through both
    /// place.parent_id and place_parent links. UNION discards rows already seen, so a cycle in the
    /// hierarchy still ends.
    /// </summary>
    private static List<Guid> EventsUnder(SqliteConnection connection, byte[] place) => Query(connection, """
        WITH RECURSIVE under(id) AS (
            SELECT $key
            UNION SELECT p.id FROM place p JOIN under u ON p.parent_id = u.id
            UNION SELECT pp.place_id FROM place_parent pp JOIN under u ON pp.parent_id = u.id
        )
        SELECT DISTINCT ep.person_id
        FROM under
        JOIN event e ON e.place_id = under.id
        JOIN event_participant ep ON ep.event_id = e.id;
        """, place);

    private static List<Guid> Query(SqliteConnection connection, string sql, byte[] key)
    {
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        command.Parameters.AddWithValue("$key", key);
        using var reader = command.ExecuteReader();
        var ids = new List<Guid>();
        while (reader.Read())
        {
            // Null person ids are skipped rather than converted.
            if (!reader.IsDBNull(0))
                ids.Add(Ids.FromBytes((byte[])reader.GetValue(0)));
        }
        return ids;
    }
}
