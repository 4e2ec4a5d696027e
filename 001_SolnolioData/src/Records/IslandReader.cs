/*
 * Builds the island report by loading, in one deferred read transaction, every non-deleted
 * person's creation time, one name and principal occurred events, and then resolving those events'
 * place ids to named places. After committing, it folds each person's events into one facts
 * record: birth and death years picked through VitalEvents, the earliest and latest positive date
 * sort, and keyed place terms. The facts, keyed by person id, go with the graph's connected groups
 * and the optional home person to Islands.Build, which produces the report.
 */
using Solnolio.Core;
using Solnolio.Core.Records;
using Solnolio.Core.Names;
using Solnolio.Data.Tree;
using Solnolio.Graph;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// <summary>
/// Reads a tree's whole family network into one <see cref="IslandReport" />: the
/// graph's islands, with each person's name, birth and death years, event span, places and creation time.
/// </summary>
public static class IslandReader
{
    public static IslandReport Read(SqliteConnection connection, FamilyGraph graph, Guid? home, CancellationToken cancellationToken = default)
    {
        // One transaction holds every read so they all see the same state of the file; it is
        // committed once the place lookup is done, before any in-memory work.
        using var transaction = connection.BeginTransaction(deferred: true);
        // Its keys decide who gets facts, so a person with no name or events still gets an entry.
        var added = new Dictionary<Guid, long>();
        TreeDetailsReader.Query(
            connection,
            transaction,
            cancellationToken,
            """
            SELECT id, created_at FROM person WHERE kind = 'person' AND deleted_at IS NULL;
            """,
            reader => added[Id(reader, 0)] = reader.GetInt64(1));
        // One name per person, kept by KeepPreferred from the rows and their sort order.
        var names = new Dictionary<Guid, (int Sort, NameParts Parts)>();
        TreeDetailsReader.Query(
            connection,
            transaction,
            cancellationToken,
            """
            SELECT n.person_id, n.sort_order, name_prefix, given, nickname, surname_prefix, surname, name_suffix, name_text
            FROM person_name n
            JOIN person p ON p.id = n.person_id AND p.kind = 'person' AND p.deleted_at IS NULL
            WHERE n.deleted_at IS NULL;
            """,
            reader => TreeDetailsReader.KeepPreferred(names, reader));
        var events = new Dictionary<Guid, List<EventRow>>();
        TreeDetailsReader.Query(
            connection,
            transaction,
            cancellationToken,
            """
            SELECT ep.person_id, e.event_type, e.date_sort, ep.is_preferred, e.place_id, e.place_recorded,
                   e.date_value IS NOT NULL OR e.date_phrase IS NOT NULL
            FROM event_participant ep
            JOIN event e ON e.id = ep.event_id
            JOIN person p ON p.id = ep.person_id AND p.kind = 'person' AND p.deleted_at IS NULL
            WHERE ep.role = '_PRIN' AND ep.deleted_at IS NULL AND e.deleted_at IS NULL AND e.occurred = 1;
            """,
            reader =>
            {
                var person = Id(reader, 0);
                if (!events.TryGetValue(person, out var list))
                {
                    list = [];
                    events[person] = list;
                }
                // A null date sort or place id stays null; the last column is 1 when the event has
                // a date value or a date phrase.
                list.Add(new EventRow(
                    reader.GetString(1),
                    reader.IsDBNull(2) ? null : reader.GetInt32(2),
                    reader.GetInt64(3) == 1,
                    reader.IsDBNull(4) ? null : Id(reader, 4),
                    TreeDetailsReader.Text(reader, 5),
                    reader.GetInt64(6) == 1));
            });
        // Nulls are dropped after Distinct, so each place id is looked up once.
        var places = events.Values.SelectMany(list => list).Select(e => e.PlaceId).Distinct().OfType<Guid>().ToList();
        var named = PersonRecordReader.ReadPlaces(connection, transaction, places, cancellationToken);
        transaction.Commit();
        var facts = new Dictionary<Guid, IslandPersonFacts>(added.Count);
        foreach (var (person, created) in added)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // A person without events gets an empty list, so the birth and death picks and the
            // sort span come out empty.
            var list = events.GetValueOrDefault(person) ?? [];
            var birth = VitalEvents.PickBirth(list, Candidate);
            var death = VitalEvents.PickDeath(list, Candidate);
            // Zero and negative sorts are left out; with none left, the first and last sort are
            // null.
            var sorts = list.Select(e => e.Sort).OfType<int>().Where(s => s > 0).ToList();
            var terms = new List<(string Key, string Text)>();
            foreach (var row in list)
            {
                // A place id that resolves keys the term by its 32-digit hex form; an id with no
                // named place falls back to the recorded text.
                if (row.PlaceId is { } place && named.TryGetValue(place, out var p))
                    terms.Add((place.ToString("N"), p.Text));
                else if (!string.IsNullOrWhiteSpace(row.PlaceRecorded))
                {
                    var text = row.PlaceRecorded.Trim();
                    // The key is the trimmed text in upper case, so " york" and "York" share the
                    // key "YORK" while each keeps its own shown text.
                    terms.Add((text.ToUpperInvariant(), text));
                }
            }
            // A person with no name row gets all-null name parts.
            facts[person] = new IslandPersonFacts(
                person,
                names.TryGetValue(person, out var name) ? name.Parts : new NameParts(null, null, null, null, null, null),
                Year(birth?.Item1),
                Year(death?.Item1),
                sorts.Count > 0 ? sorts.Min() : null,
                sorts.Count > 0 ? sorts.Max() : null,
                terms,
                created);
        }
        return Islands.Build(graph.ConnectedGroups(), home, facts, cancellationToken);
    }

    /// <summary>
    /// A positive sort divided by 10000 gives the year, for example 18960314 gives 1896; a missing,
    /// zero or negative sort gives null.
    /// </summary>
    private static int? Year(EventRow? row) => row?.Sort is int sort and > 0 ? sort / 10000 : null;

    /// <summary>
    /// Maps a row onto the candidate shape VitalEvents chooses from.
    /// </summary>
    private static VitalCandidate Candidate(EventRow row) => new(row.Type, row.HasDate, row.IsPreferred, row.Sort);

    private static Guid Id(SqliteDataReader reader, int ordinal) => Ids.FromBytes((byte[])reader.GetValue(ordinal));

    // The primary event row a person's summary is drawn from.
    private sealed record EventRow(string Type, int? Sort, bool IsPreferred, Guid? PlaceId, string? PlaceRecorded, bool HasDate);
}
