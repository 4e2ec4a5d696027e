/*
 * Loads Sources from a SQLite store, either as the whole list view with Repositories and
 * Collections (ReadAll) or as one Source's full detail (Read). Each public method opens one
 * transaction and runs a fixed sequence of queries through Query, which binds an optional $id blob
 * parameter and hands every row to a callback. The callbacks fill Guid-keyed dictionaries or lists
 * that later steps look up when the final records are built. Every query filters out rows whose
 * deleted_at is set.
 */
using Solnolio.Core;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

public static class SourceReader
{
  /// <summary>The whole library Sources view: every Source with its list columns, the
  ///   Repository index, every source Collection, and each Collection's ordered
  ///   membership, in one read transaction.</summary>
  public static SourceCatalog ReadAll(
    SqliteConnection connection, CancellationToken cancellationToken = default)
  {
    // The queries must run in this order: links and held are read before repositories are built,
    // and firstHolding, years, counts and memberOf are read before the source rows that look them
    // up.
    using var transaction = connection.BeginTransaction(true);
    // Keyed by repository id; each list keeps the query's sort_order, id order because List only
    // appends.
    var links = new Dictionary<Guid, List<WebLinkRecord>>();
    Query(connection, transaction, cancellationToken, """
      SELECT entity_id, id, url, link_type, label FROM web_link
      WHERE entity_type = 'repository' AND deleted_at IS NULL
      ORDER BY sort_order, id;
      """, null, reader =>
        List(links, Id(reader, 0)).Add(new(Id(reader, 1), reader.GetString(2),
          reader.GetString(3), Text(reader, 4))));

    // A source's first held repository (its name and call number) for the list, and the
    // number of distinct Sources each Repository holds.
    var firstHolding = new Dictionary<Guid, (Guid RepositoryId, string Name, string? CallNumber)>();
    var held = new Dictionary<Guid, HashSet<Guid>>();
    Query(connection, transaction, cancellationToken, """
      SELECT sr.source_id, sr.repository_id, r.name, sr.call_number
      FROM source_repository sr
      JOIN source s ON s.id = sr.source_id AND s.deleted_at IS NULL
      JOIN repository r ON r.id = sr.repository_id AND r.deleted_at IS NULL
      WHERE sr.deleted_at IS NULL
      ORDER BY sr.sort_order, sr.created_at;
      """, null, reader =>
    {
      var source = Id(reader, 0);
      var repository = Id(reader, 1);
      // TryAdd keeps only the first row per source, which is the lowest sort_order because of the
      // ORDER BY. Rows (S, R2, sort 0) then (S, R1, sort 1) leave R2 as S's first holding.
      firstHolding.TryAdd(source, (repository, reader.GetString(2), Text(reader, 3)));
      // A HashSet, so a Source held twice by the same Repository counts once.
      if (!held.TryGetValue(repository, out var sources))
        held[repository] = sources = new();
      sources.Add(source);
    });

    var repositories = new List<RepositoryRecord>();
    Query(connection, transaction, cancellationToken, """
      SELECT id, name, repository_type, address, phone, email, description FROM repository
      WHERE deleted_at IS NULL;
      """, null, reader =>
    {
      var id = Id(reader, 0);
      // A Repository with no links or holdings gets an empty list and a count of 0.
      repositories.Add(new(id, reader.GetString(1), Text(reader, 2), Text(reader, 3),
        Text(reader, 4), Text(reader, 5), Text(reader, 6),
        links.GetValueOrDefault(id) ?? new(), held.GetValueOrDefault(id)?.Count ?? 0));
    });
    // Sorted here by the current culture, ignoring case, because the query has no ORDER BY.
    repositories.Sort((a, b) =>
      StringComparer.CurrentCultureIgnoreCase.Compare(a.Name, b.Name));

    // A source's years range over its Source Covered Events' dates (date_sort divided
    // by 10000 is the year).
    var years = new Dictionary<Guid, (int? From, int? To)>();
    // coalesce falls back to date_sort when a bound is null, and min/max skip nulls. Events with
    // date_sort 18500615 and 18621231 give From 1850 and To 1862.
    Query(connection, transaction, cancellationToken, """
      SELECT source_id, min(coalesce(date_min, date_sort)), max(coalesce(date_max, date_sort))
      FROM source_event WHERE deleted_at IS NULL
      GROUP BY source_id;
      """, null, reader => years[Id(reader, 0)] = (Year(reader, 1), Year(reader, 2)));

    // Line citations and the source references beneath them.
    var counts = new Dictionary<Guid, (int Citations, int References)>();
    // The left join repeats a citation once per reference, hence count(DISTINCT c.id);
    // count(cr.id) skips the null rows. Citation A with two references and B with none gives rows
    // A, A, B and the counts (2, 2).
    Query(connection, transaction, cancellationToken, """
      SELECT c.source_id, count(DISTINCT c.id), count(cr.id)
      FROM citation c
      LEFT JOIN citation_ref cr ON cr.citation_id = c.id AND cr.deleted_at IS NULL
      WHERE c.deleted_at IS NULL
      GROUP BY c.source_id;
      """, null, reader => counts[Id(reader, 0)] = (reader.GetInt32(1), reader.GetInt32(2)));

    // Held as tuples because the member lists are attached only when the catalog is built.
    var collections = new List<(Guid Id, string Name, string? Description)>();
    Query(connection, transaction, cancellationToken, """
      SELECT id, name, description FROM collection
      WHERE collection_type = 'source' AND deleted_at IS NULL
      ORDER BY sort_order, name;
      """, null, reader => collections.Add((Id(reader, 0), reader.GetString(1),
        Text(reader, 2))));

    // Both maps are filled from the same rows: items maps a collection to its source ids in
    // sort_order, and memberOf maps a source to the collections that hold it.
    var items = new Dictionary<Guid, List<Guid>>();
    var memberOf = new Dictionary<Guid, List<Guid>>();
    Query(connection, transaction, cancellationToken, """
      SELECT ci.collection_id, ci.entity_id
      FROM collection_item ci
      JOIN source s ON s.id = ci.entity_id AND s.deleted_at IS NULL
      WHERE ci.entity_type = 'source' AND ci.deleted_at IS NULL
      ORDER BY ci.sort_order, ci.id;
      """, null, reader =>
    {
      List(items, Id(reader, 0)).Add(Id(reader, 1));
      List(memberOf, Id(reader, 1)).Add(Id(reader, 0));
    });

    var sources = new List<SourceListEntry>();
    Query(connection, transaction, cancellationToken, """
      SELECT id, title, abbreviation, author, source_type, classification FROM source
      WHERE deleted_at IS NULL;
      """, null, reader =>
    {
      var id = Id(reader, 0);
      // A nullable tuple, so a Source with no holding gets null repository id, name and call
      // number.
      var held = firstHolding.TryGetValue(id, out var value)
        ? value : ((Guid RepositoryId, string Name, string? CallNumber)?)null;
      // Sources absent from the years or counts query get (null, null) and (0, 0) from the default
      // value tuples.
      var range = years.GetValueOrDefault(id);
      var citation = counts.GetValueOrDefault(id);
      sources.Add(new(id, reader.GetString(1), Text(reader, 2), Text(reader, 3),
        Text(reader, 4), Text(reader, 5), held?.RepositoryId, held?.Name, held?.CallNumber,
        range.From, range.To, citation.Citations, citation.References,
        memberOf.GetValueOrDefault(id) ?? new()));
    });
    sources.Sort((a, b) => StringComparer.CurrentCultureIgnoreCase.Compare(a.Title, b.Title));
    transaction.Commit();

    // A Collection with no live members gets an empty item list.
    return new SourceCatalog(sources, repositories,
      collections.Select(c => new CollectionRecord(c.Id, c.Name, c.Description,
        items.GetValueOrDefault(c.Id) ?? new())).ToList());
  }

  /// <summary>
  /// Returns null when the Source is missing or deleted. Otherwise the record is first built with
  /// empty lists, and the child queries fill those lists.
  /// </summary>
  public static SourceRecord? Read(
    SqliteConnection connection, Guid sourceId, CancellationToken cancellationToken = default)
  {
    using var transaction = connection.BeginTransaction(true);
    SourceRecord? source = null;
    Query(connection, transaction, cancellationToken, """
      SELECT title, abbreviation, author, publication, publisher, source_type, classification, agency
      FROM source WHERE id = $id AND deleted_at IS NULL;
      """, sourceId, reader => source = new(sourceId, reader.GetString(0), Text(reader, 1),
      Text(reader, 2), Text(reader, 3), Text(reader, 4), Text(reader, 5), Text(reader, 6),
      Text(reader, 7), [], [], [], [], [], []));
    // Commits and returns before any child query runs, because there is no Source to attach them
    // to.
    if (source == null) { transaction.Commit(); return null; }

    var holdings = new List<SourceHoldingRecord>();
    Query(connection, transaction, cancellationToken, """
      SELECT sr.id, sr.repository_id, r.name, sr.call_number, sr.medium
      FROM source_repository sr
      JOIN repository r ON r.id = sr.repository_id AND r.deleted_at IS NULL
      WHERE sr.source_id = $id AND sr.deleted_at IS NULL
      ORDER BY sr.sort_order, sr.created_at;
      """, sourceId, reader => holdings.Add(new(Id(reader, 0), Id(reader, 1),
      reader.GetString(2), Text(reader, 3), Text(reader, 4))));

    var coverage = new List<SourceCoverageRecord>();
    // A null place_id becomes a null Guid, and event_types text is parsed by
    // SourceEventTypes.Parse.
    Query(connection, transaction, cancellationToken, """
      SELECT id, event_types, date_value, date_phrase, place_recorded, place_id
      FROM source_event WHERE source_id = $id AND deleted_at IS NULL
      ORDER BY sort_order, created_at;
      """, sourceId, reader => coverage.Add(new(Id(reader, 0),
      SourceEventTypes.Parse(Text(reader, 1)), Text(reader, 2), Text(reader, 3),
      Text(reader, 4), reader.IsDBNull(5) ? null : Id(reader, 5))));

    var links = new List<WebLinkRecord>();
    Query(connection, transaction, cancellationToken, """
      SELECT id, url, link_type, label FROM web_link
      WHERE entity_type = 'source' AND entity_id = $id AND deleted_at IS NULL
      ORDER BY sort_order, id;
      """, sourceId, reader => links.Add(new(Id(reader, 0), reader.GetString(1),
      reader.GetString(2), Text(reader, 3))));

    // The subcount is the number of the note's other uses; 0 means it is used nowhere else.
    var notes = new List<NoteRecord>();
    // The subquery leaves out this link row r. A note linked from this Source and from two other
    // entities gets 2.
    Query(connection, transaction, cancellationToken, """
      SELECT n.id, n.note_type, n.format, n.text,
             (SELECT count(*) FROM note_ref o WHERE o.note_id = n.id AND o.deleted_at IS NULL AND o.id <> r.id)
      FROM note_ref r JOIN note n ON n.id = r.note_id AND n.deleted_at IS NULL
      WHERE r.entity_type = 'source' AND r.entity_id = $id AND r.deleted_at IS NULL
      ORDER BY r.sort_order, n.id;
      """, sourceId, reader => notes.Add(new(Id(reader, 0), reader.GetString(1),
      reader.GetString(2), reader.GetString(3), reader.GetInt32(4), null)));

    var collections = new List<CollectionRef>();
    Query(connection, transaction, cancellationToken, """
      SELECT c.id, c.name
      FROM collection_item ci JOIN collection c ON c.id = ci.collection_id AND c.deleted_at IS NULL
      WHERE ci.entity_type = 'source' AND ci.entity_id = $id AND ci.deleted_at IS NULL
      ORDER BY c.sort_order, c.name;
      """, sourceId, reader => collections.Add(new(Id(reader, 0), reader.GetString(1))));

    var citations = new List<SourceCitationRecord>();
    // date_sort IS NULL sorts false before true, so dated citations come first and undated ones
    // last, each group then ordered by page and id. The subquery counts each citation's live
    // references.
    Query(connection, transaction, cancellationToken, """
      SELECT c.id, c.page, c.date_value, c.date_phrase,
             (SELECT count(*) FROM citation_ref cr WHERE cr.citation_id = c.id AND cr.deleted_at IS NULL)
      FROM citation c
      WHERE c.source_id = $id AND c.deleted_at IS NULL
      ORDER BY c.date_sort IS NULL, c.date_sort, c.page, c.id;
      """, sourceId, reader => citations.Add(new(Id(reader, 0), Text(reader, 1),
      Text(reader, 2), Text(reader, 3), reader.GetInt32(4))));

    transaction.Commit();
    // with swaps the empty lists from the first query for the lists read above.
    return source with { Holdings = holdings, Coverage = coverage, Links = links,
      Notes = notes, Collections = collections, Citations = citations };
  }

  /// <summary>
  /// Checks cancellation before executing, then registers command.Cancel so a cancellation during
  /// execution cancels the running command. Every row is passed to the callback in reader order.
  /// </summary>
  private static void Query(SqliteConnection connection,
    SqliteTransaction transaction, CancellationToken cancellationToken, string sql,
    Guid? id, Action<SqliteDataReader> row)
  {
    cancellationToken.ThrowIfCancellationRequested();
    using var command = connection.CreateCommand();
    command.Transaction = transaction;
    command.CommandText = sql;
    // ReadAll passes null and binds no parameter; Read's queries all use $id.
    if (id is { } value)
      command.Parameters.AddWithValue("$id", Ids.ToBytes(value));
    using var registration = cancellationToken.Register(command.Cancel);
    using var reader = command.ExecuteReader();
    while (reader.Read())
      row(reader);
  }

  /// <summary>
  /// Returns the list for key, first creating and storing an empty list when none exists.
  /// </summary>
  private static List<T> List<T>(Dictionary<Guid, List<T>> lists, Guid key)
  {
    if (!lists.TryGetValue(key, out var list))
      lists[key] = list = [];
    return list;
  }

  /// <summary>
  /// Expects a blob column and converts its bytes back through Ids.FromBytes.
  /// </summary>
  private static Guid Id(SqliteDataReader reader, int ordinal) =>
    Ids.FromBytes((byte[])reader.GetValue(ordinal));

  private static string? Text(SqliteDataReader reader, int ordinal) =>
    TreeDetailsReader.Text(reader, ordinal);

  /// <summary>
  /// Integer division drops the month and day, so 18500615 gives 1850. A null column stays null.
  /// </summary>
  private static int? Year(SqliteDataReader reader, int ordinal) =>
    reader.IsDBNull(ordinal) ? null : (int)(reader.GetInt64(ordinal) / 10000);
}
