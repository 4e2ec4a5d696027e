using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Solnolio.Core;
using Solnolio.Core.Places;
using Solnolio.Core.Places.Packs;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// <summary>Where some events happened, written for one line of a listing.</summary>
/// <remarks>
///     Where an event happened is told two ways - a place it links to, and a phrase somebody typed. The linked place
///     is located first among the places of these events; only when that fails is the typed text, or else the
///     place's full name, located among all places.
/// </remarks>
public static class EventLocationReader
{
    /// <summary>
    /// Each event with a location is keyed by its id, and the result holds an entry only for events
    /// that could be located. Duplicate ids in the input are read once.
    /// </summary>
    public static IReadOnlyDictionary<Guid, EventLocation> Read(SqliteConnection connection, IReadOnlyCollection<Guid> events, CancellationToken cancellationToken = default)
    {
        using var transaction = connection.BeginTransaction(true);

        var rows = new List<(Guid Event, Guid? PlaceId, string? Recorded)>();
        // The query keeps only live events that name a place or typed one. Events without either
        // are never looked at again.
        TreeDetailsReader.Batches(connection, transaction, events.Distinct().ToList(), cancellationToken,
            """
            SELECT id, place_id, place_recorded FROM event
            WHERE id IN ({0}) AND deleted_at IS NULL AND (place_id IS NOT NULL OR place_recorded IS NOT NULL);
            """,
            reader => rows.Add((Ids.FromBytes((byte[])reader.GetValue(0)),
                reader.IsDBNull(1) ? null : Ids.FromBytes((byte[])reader.GetValue(1)),
                TreeDetailsReader.Text(reader, 2))));

        var located = new Dictionary<Guid, EventLocation>();
        // With no rows there is nothing to locate, so the reads of places are skipped. The read
        // transaction is still committed.
        if (rows.Count == 0)
        {
            transaction.Commit();
            return located;
        }

        // The enclosing places are loaded so that a full name can be built even when the linked
        // place alone cannot be located.
        var places = ReadLines(connection, transaction, rows.Select(r => r.PlaceId).OfType<Guid>().Distinct().ToList(), cancellationToken);
        var gazette = new PlaceLocator(places.Values);
        var deferred = new List<(Guid Event, Guid? Id, string? Recorded)>();

        foreach (var (eventId, placeId, recorded) in rows)
        {
            // A linked place that locates wins, and the typed text is then ignored for this event.
            if (placeId != null && gazette.Locate(placeId, null) is { } known) { located[eventId] = known; continue; }
            // The typed phrase comes before the composed full name. If the place was deleted or
            // never linked and nothing was typed, the event stays unlocated.
            var text = recorded ?? FullName(places, placeId);
            if (text != null) deferred.Add((eventId, placeId, text));
        }

        if (deferred.Count > 0)
        {
            // Every place with its other names, read only when some event still needs one.
            var everything = new PlaceLocator(ReadAll(connection, transaction, cancellationToken));
            // The place id is passed along with the text, so the locator can still use the link
            // while matching the text.
            foreach (var (eventId, placeId, text) in deferred)
                if (everything.Locate(placeId, text) is { } found) located[eventId] = found;
        }

        transaction.Commit();
        return located;
    }

    /// <summary>
    ///     The asked places and the ones enclosing them, up to twenty levels up, without their other names.
    /// </summary>
    private static Dictionary<Guid, PlaceEntry> ReadLines(SqliteConnection connection, SqliteTransaction transaction, List<Guid> places, CancellationToken cancellationToken)
    {
        var known = new Dictionary<Guid, PlaceEntry>();
        var next = places;
        // Reading stops at twenty levels, so a parent chain that loops or runs deep cannot go on
        // forever. Places already read are not asked for again.
        for (var level = 0; level < 20 && next.Count > 0; level++)
        {
            TreeDetailsReader.Batches(connection, transaction, next, cancellationToken,
                "SELECT id, parent_id, name, latitude, longitude, pack_ref FROM place WHERE deleted_at IS NULL AND id IN ({0});",
                reader => known[Ids.FromBytes((byte[])reader.GetValue(0))] = Entry(reader, []));

            // Only parents not yet known go to the next level. A place whose parent is deleted
            // ends its chain there.
            next = known.Values.Select(p => p.ParentId).OfType<Guid>().Where(p => !known.ContainsKey(p)).Distinct().ToList();
        }
        return known;
    }

    private static List<PlaceEntry> ReadAll(SqliteConnection connection, SqliteTransaction transaction, CancellationToken cancellationToken)
    {
        var alternates = new Dictionary<Guid, List<string>>();
        using (var command = connection.CreateCommand())
        {
            command.Transaction = transaction;
            command.CommandText = "SELECT place_id, name FROM place_name WHERE deleted_at IS NULL;";
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                var id = Ids.FromBytes((byte[])reader.GetValue(0));
                // One place can have several other names, and they are gathered per place id.
                if (!alternates.TryGetValue(id, out var list)) alternates[id] = list = [];
                list.Add(reader.GetString(1));
            }
        }
        // The other-name read is not broken up into batches, so cancellation is checked between
        // the two full reads.
        cancellationToken.ThrowIfCancellationRequested();

        var entries = new List<PlaceEntry>();
        using var places = connection.CreateCommand();
        places.Transaction = transaction;
        places.CommandText = "SELECT id, parent_id, name, latitude, longitude, pack_ref FROM place WHERE deleted_at IS NULL;";
        using var all = places.ExecuteReader();
        while (all.Read())
        {
            var id = Ids.FromBytes((byte[])all.GetValue(0));
            entries.Add(Entry(all, alternates.TryGetValue(id, out var names) ? names : []));
        }
        return entries;
    }

    /// <remarks>
    ///     Coordinates the row lacks are taken from the place pack it refers to, where a pack is loaded.
    /// </remarks>
    private static PlaceEntry Entry(SqliteDataReader reader, IReadOnlyList<string> otherNames)
    {
        var latitude = reader.IsDBNull(3) ? (double?)null : reader.GetDouble(3);
        var longitude = reader.IsDBNull(4) ? (double?)null : reader.GetDouble(4);
        // Stored coordinates are kept only when both are present. If either one is missing, both
        // are replaced from the pack.
        if ((latitude == null || longitude == null)
            && PackRef.Parse(TreeDetailsReader.Text(reader, 5)) is { } pack
            && PlaceDisplay.Places?.PointOf(pack) is { } point)
        {
            latitude = point.Latitude;
            longitude = point.Longitude;
        }
        return new PlaceEntry(Ids.FromBytes((byte[])reader.GetValue(0)),
            reader.IsDBNull(1) ? null : Ids.FromBytes((byte[])reader.GetValue(1)),
            reader.GetString(2), otherNames, latitude, longitude);
    }

    /// <remarks>
    ///     The local name and each enclosing one, comma-first as "Rome, Latium, Italy".
    /// </remarks>
    private static string? FullName(IReadOnlyDictionary<Guid, PlaceEntry> places, Guid? place)
    {
        var parts = new List<string>();
        var seen = new HashSet<Guid>();
        // The seen set stops a looping parent chain. The walk also ends at the first place that
        // was not read.
        for (var next = place; next is { } id && seen.Add(id) && places.TryGetValue(id, out var entry); next = entry.ParentId)
            parts.Add(entry.Name);
        // Null means the place itself was not read, which leaves the caller with nothing to locate
        // by.
        return parts.Count == 0 ? null : string.Join(", ", parts);
    }
}
