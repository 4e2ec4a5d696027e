/*
 * Collects every live person's sex, names, principal events and roles in group events through four
 * queries inside one read transaction, then finishes the work in memory. Each person's birth and
 * death are chosen from their principal events and turned into LifeDates. Those dates are reused
 * both for the person and for their parents taken from the family graph. The result is one
 * ProblemPerson per live person, all handed to ProblemFinder.
 */
using Solnolio.Core;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;
using Solnolio.Graph;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// <summary>Gathers what the problem finders read: every live person with the detail the rules compare,
/// from one consistent snapshot.</summary>
public static class ProblemReader
{
    public static IReadOnlyList<Problem> Read(SqliteConnection connection, FamilyGraph graph,
        CancellationToken cancellationToken = default)
    {
        // The argument opens a deferred SQLite transaction, so all four queries read the same
        // database state even if writers commit between them.
        using var tx = connection.BeginTransaction(true);

        // The keys of this map define the set of people passed on. Every later lookup, including
        // sexes[parent] and lives[parent], is keyed by them.
        var sexes = new Dictionary<Guid, string?>();
        TreeDetailsReader.Query(connection, tx, cancellationToken,
            "SELECT id, sex FROM person WHERE kind = 'person' AND deleted_at IS NULL;",
            r => sexes[Id(r, 0)] = r.GetString(1));

        var names = new Dictionary<Guid, List<ProblemName>>();
        TreeDetailsReader.Query(connection, tx, cancellationToken, """
            SELECT n.person_id, n.id, name_prefix, given, nickname, surname_prefix, surname, name_suffix, name_text
            FROM person_name n
            JOIN person p ON p.id = n.person_id AND p.kind = 'person' AND p.deleted_at IS NULL
            WHERE n.deleted_at IS NULL;
            """,
            r => Add(names, Id(r, 0), new ProblemName(Id(r, 1),
                new NameParts(Raw(r, 2), Raw(r, 3), Raw(r, 4), Raw(r, 5), Raw(r, 6), Raw(r, 7)))));

        // Each principal event is paired with a VitalCandidate so that birth and death can be
        // picked later without reading the events a second time.
        var events = new Dictionary<Guid, List<(ProblemEvent Event, VitalCandidate Vital)>>();
        TreeDetailsReader.Query(connection, tx, cancellationToken, """
            SELECT ep.person_id, e.id, e.event_type, e.date_min, e.date_max, e.date_value, e.date_phrase, ep.is_preferred, e.date_sort
            FROM event_participant ep
            JOIN event e ON e.id = ep.event_id
            JOIN person p ON p.id = ep.person_id AND p.kind = 'person' AND p.deleted_at IS NULL
            WHERE ep.role = '_PRIN' AND ep.deleted_at IS NULL AND e.deleted_at IS NULL AND e.occurred = 1;
            """,
            r =>
            {
                var type = r.GetString(2);
                var date = TreeDetailsReader.Text(r, 5);
                // The candidate counts as dated when either a date value or a date phrase is
                // present. Column 7 is compared with 1 for the preferred flag, and column 8 is the
                // sort date.
                var phrase = TreeDetailsReader.Text(r, 6);
                Add(events, Id(r, 0), (new ProblemEvent(Id(r, 1), type, Int(r, 3), Int(r, 4),
                    date, phrase),
                    new VitalCandidate(type, date is not null || phrase is not null,
                        r.GetInt64(7) == 1, Int(r, 8))));
            });

        // Collects the non-principal roles in events whose type uses group participation. The
        // subquery picks the first live principal by sort_order, then created_at, and yields null
        // when there is none. The label is role_phrase when present, otherwise BuiltInNames.Role
        // with the code and the role_type name, which falls back to the code.
        var roles = new Dictionary<Guid, List<ProblemRole>>();
        TreeDetailsReader.Query(connection, tx, cancellationToken, """
            SELECT ep.person_id, ep.id, e.event_type, ep.role, coalesce(rt.name, ep.role), ep.role_phrase, ep.household_position,
                   (SELECT pr.person_id FROM event_participant pr
                    JOIN person pp ON pp.id = pr.person_id AND pp.kind = 'person' AND pp.deleted_at IS NULL
                    WHERE pr.event_id = e.id AND pr.role = '_PRIN' AND pr.deleted_at IS NULL
                    ORDER BY pr.sort_order, pr.created_at LIMIT 1)
            FROM event_participant ep
            JOIN event e ON e.id = ep.event_id AND e.deleted_at IS NULL
            JOIN event_type et ON et.code = e.event_type AND et.participation_mode = 'group'
            JOIN person p ON p.id = ep.person_id AND p.kind = 'person' AND p.deleted_at IS NULL
            LEFT JOIN role_type rt ON rt.code = ep.role
            WHERE ep.role <> '_PRIN' AND ep.deleted_at IS NULL;
            """,
            r => Add(roles, Id(r, 0), new ProblemRole(Id(r, 1), r.GetString(2), r.GetString(3),
                TreeDetailsReader.Text(r, 5) ?? BuiltInNames.Role(r.GetString(3), r.GetString(4)),
                TreeDetailsReader.Text(r, 6),
                r.IsDBNull(7) ? null : Id(r, 7))));

        // Every row has been read into the dictionaries by now, so the transaction can end before
        // the in-memory processing starts.
        tx.Commit();

        var lives = new Dictionary<Guid, LifeDates>(sexes.Count);
        foreach (var personId in sexes.Keys)
        {
            // A person with no principal events gets an empty list. The picks then return null,
            // and LifeDates.From receives nulls and false.
            var vitals = events.GetValueOrDefault(personId) ?? [];
            var birth = VitalEvents.PickBirth(vitals, v => v.Vital);
            var death = VitalEvents.PickDeath(vitals, v => v.Vital);
            // Birth supplies its minimum, its maximum and the second element of the pick, while
            // death contributes only its maximum.
            lives[personId] = LifeDates.From(birth?.Item1.Event.Min, birth?.Item1.Event.Max,
                birth?.Item2 ?? false, death?.Item1.Event.Max);
        }

        // Each parent the graph returns is looked up in sexes and lives. That lookup needs the
        // parent to be one of the live persons read above, otherwise the indexer throws.
        return ProblemFinder.Find(sexes.Keys.Select(personId => new ProblemPerson(
            personId, lives[personId],
            events.GetValueOrDefault(personId)?.Select(e => e.Event).ToArray() ?? [],
            names.GetValueOrDefault(personId) ?? [],
            graph.Parents(personId).Select(parent => new ProblemParent(parent, sexes[parent], lives[parent])).ToList(),
            roles.GetValueOrDefault(personId) ?? [])), cancellationToken);
    }

    /// <summary>
    /// Creates the list the first time a key is seen, so people without rows never get an entry.
    /// </summary>
    private static void Add<T>(Dictionary<Guid, List<T>> map, Guid key, T value)
    {
        if (!map.TryGetValue(key, out var list)) map[key] = list = [];
        list.Add(value);
    }

    private static string? Raw(SqliteDataReader reader, int ordinal) =>
        reader.IsDBNull(ordinal) ? null : reader.GetString(ordinal);

    /// <summary>
    /// Ids are stored as blobs, and the cast throws if the column holds any other type.
    /// </summary>
    private static Guid Id(SqliteDataReader reader, int ordinal) => Ids.FromBytes((byte[])reader.GetValue(ordinal));

    private static int? Int(SqliteDataReader reader, int ordinal) =>
        reader.IsDBNull(ordinal) ? null : reader.GetInt32(ordinal);
}
