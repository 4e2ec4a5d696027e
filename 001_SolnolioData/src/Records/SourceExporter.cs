/*
 * Builds a source transfer file from chosen sources and the members of chosen source collections,
 * running every query inside one deferred SQLite transaction. Each stage narrows the ids for the
 * next. The collections widen the wanted sources, and the sources that pass the privacy check fix
 * the ids for holdings, coverage, links and notes. The repositories named by those holdings are
 * read last. The dictionaries filled along the way are copied into the file only after commit.
 */
using System.Text.Json;
using Solnolio.Core;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

public static class SourceExporter
{
    /// <summary>
    /// The chosen sources and the sources filed in the chosen collections, with their holdings,
    /// coverage, links and notes, the repositories that hold them and the collections. A private
    /// source is left out, and counted.
    /// </summary>
    public static (SourceTransferFile File, SourceExportResult Result) Read(SqliteConnection connection,
        IReadOnlyCollection<Guid> sourceIds, IReadOnlyCollection<Guid> collectionIds, CancellationToken cancellationToken)
    {
        // A deferred begin takes no lock until the first query, and every query below passes this
        // transaction.
        using var transaction = connection.BeginTransaction(deferred: true);
        var file = new SourceTransferFile();
        var collections = new Dictionary<Guid, SourceTransferCollection>();
        // Duplicate collection ids are removed before they are used as query parameters.
        List<Guid> chosen = [.. collectionIds.Distinct()];
        // Only live collections of the source type get an entry. An id naming a deleted collection
        // or another kind of collection adds nothing, and the keys of this dictionary decide which
        // items the next query can attach.
        TreeDetailsReader.Batches(connection, transaction, chosen, cancellationToken, """
            SELECT id, name, description FROM collection
            WHERE collection_type = 'source' AND deleted_at IS NULL AND id IN ({0})
            ORDER BY sort_order, name;
            """, r => collections[Id(r, 0)] = new SourceTransferCollection { Name = r.GetString(1), Description = Text(r, 2), Sources = [] });
        // Items of collections not loaded above find no entry and are ignored by the
        // null-conditional. The join drops items whose source is deleted, and a source filed twice
        // is added twice here.
        TreeDetailsReader.Batches(connection, transaction, chosen, cancellationToken, """
            SELECT i.collection_id, i.entity_id FROM collection_item i
            JOIN source s ON s.id = i.entity_id AND s.deleted_at IS NULL
            WHERE i.entity_type = 'source' AND i.deleted_at IS NULL AND i.collection_id IN ({0})
            ORDER BY i.sort_order;
            """, r => collections.GetValueOrDefault(Id(r, 0))?.Sources!.Add(Id(r, 1)));

        var sources = new Dictionary<Guid, SourceTransferSource>();
        var leftOut = 0;
        // The explicit ids and every collection member are merged without duplicates, so a source
        // that is both chosen and filed is read and counted once.
        List<Guid> wanted = [.. sourceIds.Concat(collections.Values.SelectMany(c => c.Sources!)).Distinct()];
        TreeDetailsReader.Batches(connection, transaction, wanted, cancellationToken, """
            SELECT id, title, abbreviation, author, publication, publisher, source_type, classification, agency, privacy
            FROM source WHERE deleted_at IS NULL AND id IN ({0})
            ORDER BY title;
            """, r =>
            {
                // Because the ids are distinct, each private source adds exactly one to leftOut.
                if (Text(r, 9) == "private") { leftOut++; return; }
                sources[Id(r, 0)] = new SourceTransferSource
                {
                    Id = Id(r, 0), Title = r.GetString(1), Abbreviation = Text(r, 2), Author = Text(r, 3), Publication = Text(r, 4),
                    Publisher = Text(r, 5), Type = Text(r, 6), Classification = Text(r, 7), Agency = Text(r, 8),
                };
            });
        // Child rows are read only for the kept sources, so indexing sources by the returned
        // source_id always finds an entry.
        List<Guid> written = [.. sources.Keys];
        // The join drops holdings whose repository is deleted. Holdings stays null for a source
        // with none, since the list is created on its first row.
        TreeDetailsReader.Batches(connection, transaction, written, cancellationToken, """
            SELECT h.source_id, h.repository_id, h.call_number, h.medium, h.medium_phrase FROM source_repository h
            JOIN repository r ON r.id = h.repository_id AND r.deleted_at IS NULL
            WHERE h.deleted_at IS NULL AND h.source_id IN ({0})
            ORDER BY h.sort_order;
            """, r => (sources[Id(r, 0)].Holdings ??= []).Add(new SourceTransferHolding
            {
                Repository = Id(r, 1), CallNumber = Text(r, 2), Medium = Text(r, 3), MediumPhrase = Text(r, 4),
            }));
        // The place is the recorded text when set, otherwise the linked place's name, and the left
        // join keeps coverage with no place at all.
        TreeDetailsReader.Batches(connection, transaction, written, cancellationToken, """
            SELECT e.source_id, e.event_types, e.date_value, e.date_phrase, coalesce(e.place_recorded, p.name) FROM source_event e
            LEFT JOIN place p ON p.id = e.place_id
            WHERE e.deleted_at IS NULL AND e.source_id IN ({0})
            ORDER BY e.sort_order;
            """, r => sources[Id(r, 0)].Coverage.Add(new SourceTransferCoverage
            {
                EventTypes = [.. SourceEventTypes.Parse(Text(r, 1))], Date = Text(r, 2), DatePhrase = Text(r, 3), Place = Text(r, 4),
            }));
        // Only sources with at least one link appear in the result, so the others keep their Links
        // value.
        foreach (var (id, links) in Links(connection, transaction, "source", written, cancellationToken))
            sources[id].Links = links;
        TreeDetailsReader.Batches(connection, transaction, written, cancellationToken, """
            SELECT r.entity_id, n.text, n.note_type, n.format, n.language FROM note_ref r
            JOIN note n ON n.id = r.note_id AND n.deleted_at IS NULL
            WHERE r.entity_type = 'source' AND r.deleted_at IS NULL AND r.entity_id IN ({0})
            ORDER BY r.sort_order;
            """, r => (sources[Id(r, 0)].Notes ??= []).Add(new SourceTransferNote
            {
                Text = Text(r, 1), Type = Text(r, 2), Format = Text(r, 3), Language = Text(r, 4),
            }));

        var repositories = new Dictionary<Guid, SourceTransferRepository>();
        // Repositories come only from the kept holdings, so private sources contribute none.
        List<Guid> holders = [.. sources.Values.SelectMany(s => s.Holdings ?? []).Select(h => h.Repository).Distinct()];
        // Deleted rows are not filtered here, but every id came through the holdings join, which
        // required a live repository.
        TreeDetailsReader.Batches(connection, transaction, holders, cancellationToken, """
            SELECT id, name, repository_type, address, phone, email, description FROM repository
            WHERE id IN ({0})
            ORDER BY name;
            """, r => repositories[Id(r, 0)] = new SourceTransferRepository
            {
                Id = Id(r, 0), Name = r.GetString(1), Type = Text(r, 2), Address = Text(r, 3), Phone = Text(r, 4),
                Email = Text(r, 5), Description = Text(r, 6),
            });
        foreach (var (id, links) in Links(connection, transaction, "repository", holders, cancellationToken))
            repositories[id].Links = links;
        // Commit ends the reading, and the remaining steps only reshape objects in memory.
        transaction.Commit();

        // Private sources leave the collections along with the file.
        foreach (var collection in collections.Values)
            collection.Sources = [.. collection.Sources!.Where(sources.ContainsKey).Distinct()];
        file.Sources.AddRange(sources.Values);
        file.Repositories.AddRange(repositories.Values);
        file.Collections.AddRange(collections.Values);
        // Collections and repositories are not counted in the result.
        return (file, new SourceExportResult(file.Sources.Count, leftOut));
    }

    /// <summary>The live web links of each record of the type.</summary>
    private static Dictionary<Guid, List<SourceTransferLink>> Links(SqliteConnection connection, SqliteTransaction transaction,
        string entityType, List<Guid> ids, CancellationToken cancellationToken)
    {
        // Link rows are grouped per record id, and each list is created on its first row.
        var links = new Dictionary<Guid, List<SourceTransferLink>>();
        // The SQL matches entity_id alone. The entity_type check below keeps only rows of the
        // requested type, so a link of another record type that shares the id is ignored.
        TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken, """
            SELECT entity_id, url, link_type, label, entity_type FROM web_link
            WHERE deleted_at IS NULL AND entity_id IN ({0})
            ORDER BY sort_order;
            """, r =>
            {
                if (r.GetString(4) == entityType)
                    (links.TryGetValue(Id(r, 0), out var list) ? list : links[Id(r, 0)] = []).Add(
                        new SourceTransferLink { Url = r.GetString(1), Type = r.GetString(2), Label = Text(r, 3) });
            });
        return links;
    }

    /// <summary>
    /// Cancellation is checked before the command starts, and while it runs, the registration
    /// cancels the command.
    /// </summary>
    private static void Query(SqliteConnection connection, SqliteTransaction transaction, CancellationToken cancellationToken,
        string sql, Action<SqliteDataReader> row)
    {
        cancellationToken.ThrowIfCancellationRequested();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        using var registration = cancellationToken.Register(command.Cancel);
        using var reader = command.ExecuteReader();
        while (reader.Read()) row(reader);
    }
    /// <summary>
    /// The column must hold a byte array, and the cast throws on any other value.
    /// </summary>
    private static Guid Id(SqliteDataReader reader, int ordinal) => Ids.FromBytes((byte[])reader.GetValue(ordinal));
    private static string? Text(SqliteDataReader reader, int ordinal) => TreeDetailsReader.Text(reader, ordinal);
}
