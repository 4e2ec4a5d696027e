/*
 * Reads, for a set of persons, the occurred birth, christening, baptism, death, burial and
 * cremation events in which each person is the principal participant, and groups them by person.
 * For each person, VitalEvents then picks at most one birth and one death from those events.
 * Places for the picked events are read in the same transaction, and each record is built with a
 * place shown through PlaceDisplay.
 */
using System.Text;

using Solnolio.Core;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;

using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// Birth and death on the person record, each picked from the person's own occurred vital events.
public static class VitalEventReader
{
    public static IReadOnlyList<VitalEventRecord> Read(
        SqliteConnection connection, IReadOnlyCollection<Guid> persons, CancellationToken cancellationToken = default)
    {
        // Events and places are read in one transaction, so both come from the same state of the
        // database.
        using var transaction = connection.BeginTransaction(true);
        var rows = new Dictionary<Guid, List<Row>>();

        // Duplicate ids are dropped, so no person's events are read twice.
        TreeDetailsReader.Batches(connection, transaction, persons.Distinct().ToList(), cancellationToken,
            """
            SELECT ep.person_id, e.id, e.event_type, et.name, e.date_value, e.date_phrase, e.date_sort, e.date_min, e.date_max,
                   ep.is_preferred, e.place_id, e.place_recorded, e.description
            FROM event_participant ep
            CROSS JOIN event e ON e.id = ep.event_id
            JOIN event_type et ON et.code = e.event_type
            WHERE ep.person_id IN ({0}) AND ep.role = '_PRIN' AND ep.deleted_at IS NULL
              AND e.deleted_at IS NULL AND e.occurred = 1
              AND e.event_type IN ('BIRT', 'CHR', 'BAPM', 'DEAT', 'BURI', 'CREM');
            """,
            reader =>
            {
                var person = Ids.FromBytes((byte[])reader.GetValue(0));
                // Only persons with at least one matching event get an entry, so a person without
                // one yields no records.
                if (!rows.TryGetValue(person, out var found))
                {
                    found = [];
                    rows[person] = found;
                }
                // The preferred flag is true only when the stored integer is exactly 1.
                found.Add(new Row(
                    person, Ids.FromBytes((byte[])reader.GetValue(1)),
                    reader.GetString(2), BuiltInNames.EventType(reader.GetString(2), reader.GetString(3)),
                    TreeDetailsReader.Text(reader, 4), TreeDetailsReader.Text(reader, 5),
                    Int(reader, 6), Int(reader, 7), Int(reader, 8), reader.GetInt64(9) == 1,
                    reader.IsDBNull(10) ? null : Ids.FromBytes((byte[])reader.GetValue(10)),
                    TreeDetailsReader.Text(reader, 11), TreeDetailsReader.Text(reader, 12)));
            });

        // A person adds zero, one or two entries, and the flag says which slot the picked event
        // fills.
        var vitals = new List<(Row Event, bool IsDeath, bool ElderRecord)>();
        foreach (var events in rows.Values)
        {
            var birth = VitalEvents.PickBirth(events, Candidate);
            if (birth is not null) vitals.Add((birth.Value.Item1, false, birth.Value.Item2));
            var death = VitalEvents.PickDeath(events, Candidate);
            if (death is not null) vitals.Add((death.Value.Item1, true, death.Value.Item2));
        }
        // Events without a linked place are dropped here, and each place is looked up only once.
        var places = PersonRecordReader.ReadPlaces(
            connection, transaction, vitals.Select(p => p.Event.PlaceId).OfType<Guid>().Distinct().ToList(), cancellationToken);
        transaction.Commit();

        var results = new List<VitalEventRecord>();
        results.AddRange(vitals.Select(p =>
        {
            // A place id missing from the lookup result passes null to Show, next to the id and
            // the recorded text.
            var place = PlaceDisplay.Show(p.Event.PlaceId is { } id ? places.GetValueOrDefault(id) : null,
                p.Event.PlaceId, p.Event.PlaceRecorded, p.Event.DateMin, p.Event.DateMax);
            return new VitalEventRecord(
                p.Event.PersonId, p.Event.EventId, p.Event.Type, p.Event.TypeName, p.IsDeath, p.ElderRecord,
                p.Event.DateValue, p.Event.DatePhrase, p.Event.DateSort,
                p.Event.DateMin, p.Event.DateMax,
                PlaceDisplay.Style.Linked(place.Linked, p.Event.PlaceRecorded), p.Event.PlaceRecorded, place.Second, place.Note, place.Union, p.Event.Description);
        }));

        return results.AsReadOnly();
    }

    /// <summary>
    /// An event counts as dated when it has a date value or a date phrase, even if its sort key is
    /// null.
    /// </summary>
    private static VitalCandidate Candidate(Row row) => new(row.Type, row.DateValue is not null || row.DatePhrase is not null, row.IsPreferred, row.DateSort);

    /// <summary>
    /// A NULL column becomes null rather than making GetInt32 throw.
    /// </summary>
    private static int? Int(SqliteDataReader reader, int ordinal) => reader.IsDBNull(ordinal) ? null : reader.GetInt32(ordinal);

    private sealed record Row(
        Guid PersonId, Guid EventId, string Type, string TypeName,
        string? DateValue, string? DatePhrase, int? DateSort, int? DateMin, int? DateMax, bool IsPreferred,
        Guid? PlaceId, string? PlaceRecorded, string? Description);
}
