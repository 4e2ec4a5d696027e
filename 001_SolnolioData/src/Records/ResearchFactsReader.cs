using Solnolio.Core;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

public static class ResearchFactsReader
{
    /// <summary>The sources their citations cite, keyed by the citation.</summary>
    private static Dictionary<Guid, Guid> SourcesOf(
        SqliteConnection connection, SqliteTransaction transaction, List<Guid> citations, CancellationToken cancellationToken)
    {
        var sources = new Dictionary<Guid, Guid>();
        // Batches fills the dictionary through the callback, so a citation that appears twice
        // keeps the last source read rather than throwing.
        Tree.TreeDetailsReader.Batches(connection, transaction, citations, cancellationToken,
            "SELECT id, source_id FROM citation WHERE id IN ({0});", r => sources[Id(r, 0)] = Id(r, 1));
        return sources;
    }

    /// <summary>
    /// Ids are stored as blobs; a null column throws on the cast.
    /// </summary>
    private static Guid Id(SqliteDataReader reader, int ordinal) => Ids.FromBytes((byte[])reader.GetValue(ordinal));
    /// <summary>
    /// A null column becomes a missing value rather than zero.
    /// </summary>
    private static int? Int(SqliteDataReader reader, int ordinal) => reader.IsDBNull(ordinal) ? null : reader.GetInt32(ordinal);

    private sealed record Row(
        Guid PersonId, Guid ParticipantId, Guid EventId, string Type, bool Occurred,
        string? DateValue, string? DatePhrase, int? DateSort, bool IsPreferred,
        bool HasPlace, Guid? PlaceId, string? PlaceRecorded, int? DateMin, int? DateMax, string? Value, bool IsAttribute, bool IsCouple = false)
    {
        /// <summary>
        /// Column 0 is never read; the person comes from the caller. Flags stored as integers count
        /// as true only when exactly 1, and a null column 15 reads as not an attribute; IsCouple is
        /// always false here.
        /// </summary>
        public static Row From(SqliteDataReader r, Guid person) => new(
            person, Id(r, 1), Id(r, 2), r.GetString(3),
            r.GetInt64(4) == 1,
            Tree.TreeDetailsReader.Text(r, 5), Tree.TreeDetailsReader.Text(r, 6), r.IsDBNull(7) ? null : r.GetInt32(7),
            r.GetInt64(8) == 1, r.GetInt64(9) == 1,
            r.IsDBNull(10) ? null : Id(r, 10), Tree.TreeDetailsReader.Text(r, 11),
            Int(r, 12), Int(r, 13), Tree.TreeDetailsReader.Text(r, 14), !r.IsDBNull(15) && r.GetInt64(15) == 1, false);
    }
}
