/*
 * Reads one couple's record, or the events of many couples, each inside a read transaction
 * committed before returning. Read loads the couple row, all of its events (occurred or not) and
 * its notes. The public ReadEvents removes duplicate couple ids and keeps only occurred events.
 * Both go through the private ReadEvents, which batches event rows, reads their places in one
 * call, then sorts the events and fills in their place display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Solnolio.Core;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// <summary>Reads a family - its type, lock, status, events and notes.</summary>
public static class FamilyRecordReader
{
    public static FamilyRecord? Read(SqliteConnection connection, Guid coupleId, CancellationToken cancellationToken = default)
    {
        // When no couple is found, the using disposes this transaction without a commit.
        using var transaction = connection.BeginTransaction(true);
        string? type = null, status = null;
        var locked = false;
        using (var command = connection.CreateCommand())
        {
            command.Transaction = transaction;
            command.CommandText = "SELECT couple_type, locked, status FROM couple WHERE id = $id AND deleted_at IS NULL;";
            command.Parameters.AddWithValue("$id", Ids.ToBytes(coupleId));
            using var reader = command.ExecuteReader();
            // Locked is true only for a stored 1; a NULL status stays null.
            if (reader.Read()) { type = reader.GetString(0); locked = reader.GetInt64(1) == 1; status = reader.IsDBNull(2) ? null : reader.GetString(2); }
        }
        // A missing or deleted couple leaves type null, so null is returned before any event or
        // note is read.
        if (type is null) return null;

        // False keeps events that did not occur as well, unlike the public ReadEvents.
        var events = ReadEvents(connection, transaction, [coupleId], false, cancellationToken);
        var notes = PersonRecordReader.ReadNotes(connection, transaction, "couple", coupleId);
        transaction.Commit();
        return new FamilyRecord(coupleId, type, locked, events, notes, status);
    }

    /// <summary>Occurred events of several couples, in one pass.</summary>
    public static IReadOnlyList<CoupleEventRecord> ReadEvents(SqliteConnection connection, IReadOnlyCollection<Guid> couples, CancellationToken cancellationToken = default)
    {
        using var transaction = connection.BeginTransaction(true);
        var result = ReadEvents(connection, transaction, couples.Distinct().ToList(), true, cancellationToken);
        transaction.Commit();
        return result;
    }

    private static List<CoupleEventRecord> ReadEvents(SqliteConnection connection, SqliteTransaction transaction, List<Guid> couples, bool occurredOnly, CancellationToken cancellationToken)
    {
        // The place is left as an id and what it recorded: the display rule depends on whether a place line was
        // found, and it is applied once below.
        var rows = new List<(CoupleEventRecord Event, Guid? PlaceId, int Tier)>();
        // Batches puts each batch of couple ids into {0}. Each row keeps its place id and its
        // event type's sort order beside a record whose place fields start null.
        TreeDetailsReader.Batches(connection, transaction, couples, cancellationToken,
            "SELECT ep.couple_id, e.id, e.event_type, et.name, e.occurred, e.date_value, e.date_phrase, e.date_sort, e.date_min, e.date_max,\n       e.place_id, e.place_recorded, et.sort_order, e.description\nFROM event_participant ep\nCROSS JOIN event e ON e.id = ep.event_id\nJOIN event_type et ON et.code = e.event_type\nWHERE ep.couple_id IN ({0}) AND ep.deleted_at IS NULL AND e.deleted_at IS NULL" + (occurredOnly ? " AND e.occurred = 1;" : ";"),
            reader => rows.Add((new CoupleEventRecord(Ids.FromBytes((byte[])reader.GetValue(0)), Ids.FromBytes((byte[])reader.GetValue(1)),
                reader.GetString(2), BuiltInNames.EventType(reader.GetString(2), reader.GetString(3)), reader.GetInt64(4) == 1, TreeDetailsReader.Text(reader, 5), TreeDetailsReader.Text(reader, 6),
                Int(reader, 7), Int(reader, 8), Int(reader, 9), null, TreeDetailsReader.Text(reader, 11), null, null, null, TreeDetailsReader.Text(reader, 13)),
                reader.IsDBNull(10) ? null : Ids.FromBytes((byte[])reader.GetValue(10)), reader.GetInt32(12))));

        // One read for the places of all these events.
        var places = PersonRecordReader.ReadPlaces(connection, transaction,
            rows.Select(r => r.PlaceId).OfType<Guid>().Distinct().ToList(), cancellationToken);
        // An event linked to the same couple by more than one participant row is kept once. A null
        // DateSort counts as int.MaxValue, so DateSort 1850 sorts before an undated event. Ties go
        // to the type's sort order, then to the event id.
        return rows
            .DistinctBy(r => (r.Event.CoupleId, r.Event.EventId))
            .OrderBy(r => r.Event.DateSort ?? int.MaxValue).ThenBy(r => r.Tier).ThenBy(r => r.Event.EventId)
            .Select(r =>
            {
                // A place id the place read did not return gives null, and Show then works from
                // the recorded text alone.
                var place = r.PlaceId is Guid id ? places.GetValueOrDefault(id) : null;
                var shown = PlaceDisplay.Show(place, r.PlaceId, r.Event.PlaceRecorded, r.Event.DateMin, r.Event.DateMax);
                return r.Event with { Place = PlaceDisplay.Style.Linked(shown.Linked, r.Event.PlaceRecorded), PlaceSecond = shown.Second, PlaceNote = shown.Note, PlaceUnion = shown.Union };
            }).ToList();
    }

    /// <summary>
    /// A database NULL becomes null rather than zero.
    /// </summary>
    private static int? Int(SqliteDataReader reader, int ordinal) => reader.IsDBNull(ordinal) ? null : reader.GetInt32(ordinal);
}
