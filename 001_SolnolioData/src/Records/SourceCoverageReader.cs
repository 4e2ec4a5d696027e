/*
 * Builds the Sources timeline by reading live events of live sources, in sort order, whose type
 * text is not blank, all inside one deferred transaction. Each event then gets a country: from its
 * linked place through one batch lookup, or else from its recorded place text, date bounds and a
 * default country. Events whose parsed type list is empty are dropped.
 */
using System.Linq;
using Microsoft.Data.Sqlite;
using Solnolio.Core;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;

namespace Solnolio.Data.Records;

/// <summary>Event-derived timeline entries powering the Sources list's spacetime view: each source event's
/// types, date, recorded place, and resolved country.</summary>
public static class SourceCoverageReader
{
    public static IReadOnlyList<SourceCoverageEntry> Read(SqliteConnection connection, CancellationToken cancellationToken = default)
    {
        using SqliteTransaction transaction = connection.BeginTransaction(deferred: true);
        // Rows are buffered before any country work because the batch lookup needs every linked
        // place id up front.
        var rows = new List<(Guid sourceId, string title, IReadOnlyList<string> types, string? dateValue, string? datePhrase, int? min, int? max, (string recorded, Guid? placeId) place)>();
        TreeDetailsReader.Query(connection, transaction, cancellationToken, """
            SELECT se.source_id, s.title, se.event_types, se.date_value, se.date_phrase, se.date_min, se.date_max, se.place_recorded, se.place_id
            FROM source_event se
            JOIN source s ON s.id = se.source_id AND s.deleted_at IS NULL
            WHERE se.deleted_at IS NULL AND nullif(trim(se.event_types), '') IS NOT NULL
            ORDER BY se.sort_order, se.created_at;
            """,
            reader => rows.Add((Id(reader, 0), reader.GetString(1), SourceEventTypes.Parse(TreeDetailsReader.Text(reader, 2)), TreeDetailsReader.Text(reader, 3),
                TreeDetailsReader.Text(reader, 4), reader.IsDBNull(5) ? null : reader.GetInt32(5), reader.IsDBNull(6) ? null : reader.GetInt32(6),
                (TreeDetailsReader.Text(reader, 7), reader.IsDBNull(8) ? null : Id(reader, 8)))));
        // Ids may repeat when events share a place; they all go to one lookup.
        Dictionary<Guid, string> linked = PlaceCountries.Of(connection, transaction, [.. rows.Where(row => row.place.placeId is not null).Select(row => row.place.placeId!.Value)], cancellationToken);
        string? defaultCountry = PlaceCountries.DefaultCountry(connection, transaction);
        // Commit comes only after the event query and both country lookups, so all three reads
        // share the transaction.
        transaction.Commit();
        return [.. rows.Where(row => row.types.Count > 0).Select(row =>
        {
            // A linked place wins only if the lookup returned it; otherwise the recorded text is
            // used, even when a place id exists.
            string? country = row.place.placeId is { } placeId && linked.TryGetValue(placeId, out string? linkedCountry)
                ? linkedCountry : PlaceCountries.OfText(row.place.recorded, row.min, row.max, defaultCountry);
            return new SourceCoverageEntry(row.sourceId, row.title, row.types, row.dateValue, row.datePhrase, row.place.recorded, country);
        })];
    }

    /// <summary>
    /// Id columns must hold blobs, since the cast fails on other stored types.
    /// </summary>
    private static Guid Id(SqliteDataReader reader, int ordinal) => Ids.FromBytes((byte[])reader.GetValue(ordinal));
}
