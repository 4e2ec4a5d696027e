/*
 * Loads citations from SQLite inside a deferred transaction for four uses: the citations attached
 * to one entity, one citation, the citations of one source, and a catalogue of every citation with
 * the facts and people it touches. ReadOf, Read and ReadOfSource first pick citation ids, then
 * pass them to ReadCitations, which attaches web links, notes and the informant's name to each
 * citation row. ReadAll builds its own lighter rows instead, and resolves each cited object back
 * to people through a chain of lookup tables. Each public method commits its transaction before it
 * builds the returned objects.
 */
namespace Solnolio.Data.Records;

using Solnolio.Core;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

/// <summary>
/// Reads the citations recorded against an entity, including the notes and links of each one.
/// </summary>
public static class CitationReader
{
    /// <summary>Reads the citations recorded against one entity, in their sort order.</summary>
    public static IReadOnlyList<FactCitationRecord> ReadOf(SqliteConnection connection, string entityType,
                                                           Guid entityId,
                                                           CancellationToken cancellationToken = default)
    {
        // The transaction is deferred, so it takes no lock until the first read; both queries
        // below then run inside the same transaction.
        using var transaction = connection.BeginTransaction(deferred: true);

        // Only whole-entity citations are collected, because the query requires field IS NULL;
        // field-level citations are left out. The same citation may appear in several refs.
        var refs = new List<(Guid RefId, Guid CitationId, CitationAnalysis Analysis)>();
        using (var command = connection.CreateCommand())
        {
            command.Transaction = transaction;
            command.CommandText =
                """
                SELECT r.id, r.citation_id, r.quality, r.information_type, r.evidence_type
                FROM citation_ref r JOIN citation c ON c.id = r.citation_id AND c.deleted_at IS NULL
                WHERE r.entity_type = $type AND r.entity_id = $id AND r.field IS NULL AND r.deleted_at IS NULL
                ORDER BY r.sort_order, r.id;
                """;
            command.Parameters.AddWithValue("$type", entityType);
            command.Parameters.AddWithValue("$id", Ids.ToBytes(entityId));

            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                // Quality is a nullable integer, so a NULL column becomes a null rating rather
                // than zero.
                refs.Add((Id(reader, 0), Id(reader, 1),
                          new CitationAnalysis(reader.IsDBNull(2) ? null : reader.GetInt32(2),
                                               Text(reader, 3), Text(reader, 4))));
            }
        }

        // Distinct means a citation referenced by several refs is read only once.
        var citations = ReadCitations(connection, transaction,
            refs.Select(r => r.CitationId).Distinct().ToList(), cancellationToken);
        transaction.Commit();

        var result = new List<FactCitationRecord>();
        // ReadCitations drops citations whose source is deleted, while the ref query only checks
        // the citation itself; the ContainsKey filter silently drops refs pointing at such
        // citations instead of failing on the dictionary lookup.
        result.AddRange(refs.Where(r => citations.ContainsKey(r.CitationId))
                            .Select(r => new FactCitationRecord(r.RefId, citations[r.CitationId], r.Analysis)));
        return result;
    }

    /// <summary>
    /// Reads every citation in the tree, each with its source, the facts it cites and the informant it
    /// names. Names are resolved once, for the lot.
    /// </summary>
    public static CitationCatalog ReadAll(SqliteConnection connection,
                                          CancellationToken cancellationToken = default)
    {
        using var transaction = connection.BeginTransaction(deferred: true);

        // Informant is kept as a nested pair: a free-text name and an optional linked person.
        var rows = new List<(Guid Id, Guid SourceId, string SourceTitle, string? Page, string? DateValue,
                             string? DatePhrase, int? DateSort, (string? Name, Guid? PersonId) Informant)>();
        Query(connection, transaction, cancellationToken,
            """
            SELECT c.id, c.source_id, s.title, c.page, c.date_value, c.date_phrase, c.date_sort, c.informant_name, c.informant_person_id
            FROM citation c JOIN source s ON s.id = c.source_id AND s.deleted_at IS NULL
            WHERE c.deleted_at IS NULL;
            """,
            r => rows.Add((Id(r, 0), Id(r, 1), r.GetString(2), Text(r, 3), Text(r, 4), Text(r, 5),
                           r.IsDBNull(6) ? null : r.GetInt32(6), (Text(r, 7), r.IsDBNull(8) ? null : Id(r, 8)))));

        // The objects each citation is made against: events, participants, people, names, couples and
        // parent-child links.
        var links = new List<(Guid CitationId, string Type, Guid EntityId)>();
        // Unlike ReadOf, this takes refs of every field and entity type, so one citation can yield
        // many links.
        Query(connection, transaction, cancellationToken,
            """
            SELECT r.citation_id, r.entity_type, r.entity_id
            FROM citation_ref r JOIN citation c ON c.id = r.citation_id AND c.deleted_at IS NULL
            WHERE r.deleted_at IS NULL;
            """,
            r => links.Add((Id(r, 0), r.GetString(1), Id(r, 2))));

        // Returns the distinct entity ids among links of the given types, e.g. Ids("couple") gives
        // each cited couple once.
        List<Guid> Ids(params string[] types) => links
            .Where(l => types.Contains(l.Type))
            .Select(l => l.EntityId).Distinct().ToList();

        // Maps each cited participant to its event and optional person; participants that are
        // deleted or absent get no entry.
        var parts = new Dictionary<Guid, (Guid EventId, Guid? PersonId)>();
        TreeDetailsReader.Batches(connection, transaction, Ids("event_participant"), cancellationToken,
            "SELECT id, event_id, person_id FROM event_participant WHERE deleted_at IS NULL AND id IN ({0});",
            r => parts[Id(r, 0)] = (Id(r, 1), r.IsDBNull(2) ? null : Id(r, 2)));

        var events = new Dictionary<Guid, (string Type, List<Guid> Principals,
                                           List<Guid> Participants, List<Guid> Couples)>();
        // Events are needed both when cited directly and when one of their participants is cited.
        var couplesToResolve = Ids("event");
        couplesToResolve.AddRange(parts.Values.Select(p => p.EventId));
        // The LEFT JOIN gives one row per live participant, or a single row with NULL participant
        // columns for an event that has none; the first row seen for an event creates its entry.
        TreeDetailsReader.Batches(connection, transaction, couplesToResolve.Distinct().ToList(), cancellationToken,
            """
            SELECT e.id, e.event_type, p.person_id, p.couple_id, p.role
            FROM event e LEFT JOIN event_participant p ON p.event_id = e.id AND p.deleted_at IS NULL
            WHERE e.deleted_at IS NULL AND e.id IN ({0});
            """,
            r =>
            {
                var id = Id(r, 0);
                // The tuple is copied out of the dictionary, but its lists are shared references,
                // so adding to row's lists updates the stored entry too.
                if (!events.TryGetValue(id, out var row))
                {
                    row = (r.GetString(1), [], [], []);
                    events[id] = row;
                }
                // Only the "_PRIN" role marks a principal; a participant with a NULL role counts
                // as an ordinary participant.
                var principal = !r.IsDBNull(4) && r.GetString(4) == "_PRIN";
                // A participant row names either a person or a couple; a couple participant is
                // recorded without regard to its role.
                if (!r.IsDBNull(2))
                {
                    (principal ? row.Principals : row.Participants).Add(Id(r, 2));
                }
                else if (!r.IsDBNull(3))
                {
                    // Couple ids are resolved to partners in the next step.
                    row.Couples.Add(Id(r, 3));
                }
            });

        // A couple resolves to its two partners, which are themselves people to bring in.
        var couples = new Dictionary<Guid, List<Guid>>();
        // Reads couples cited directly and those taking part in loaded events; NULL partners are
        // dropped, so a list holds zero, one or two people.
        TreeDetailsReader.Batches(connection, transaction,
            Ids("couple").Concat(events.Values.SelectMany(e => e.Couples)).Distinct().ToList(), cancellationToken,
            "SELECT id, partner1_id, partner2_id FROM couple WHERE deleted_at IS NULL AND id IN ({0});",
            r => couples[Id(r, 0)] = new[]
                { r.IsDBNull(1) ? null : (Guid?)Id(r, 1), r.IsDBNull(2) ? null : (Guid?)Id(r, 2) }
                .OfType<Guid>().ToList());

        // Maps each cited name record to the person who owns it.
        var names = new Dictionary<Guid, Guid>();
        TreeDetailsReader.Batches(connection, transaction, Ids("person_name"), cancellationToken,
            "SELECT id, person_id FROM person_name WHERE deleted_at IS NULL AND id IN ({0});",
            r => names[Id(r, 0)] = Id(r, 1));

        var parentLinks = new Dictionary<Guid, (Guid ParentId, Guid ChildId)>();
        TreeDetailsReader.Batches(connection, transaction, Ids("parent_child"), cancellationToken,
            "SELECT id, parent_id, child_id FROM parent_child WHERE deleted_at IS NULL AND id IN ({0});",
            r => parentLinks[Id(r, 0)] = (Id(r, 1), Id(r, 2)));

        // One fact per link that still resolves.
        var facts = links
            .GroupBy(l => l.CitationId)
            .ToDictionary(g => g.Key, g => g
                .Select(l => Fact(l.Type, l.EntityId)).OfType<CitedFact>().ToList());

        // Turns one link into a fact, or null when the target was not found; OfType above removes
        // those nulls. For example, a parent_child link gives the child as principal and the
        // parent as other. A person link is not checked against the database, and an unknown type
        // gives a fact with no people.
        CitedFact? Fact(string type, Guid id) => type switch
        {
            "event" => EventFact(id, type),
            "event_participant" => parts.TryGetValue(id, out var part)
                ? EventFact(part.EventId, type) : null,
            "person" => new CitedFact(type, null, [id], []),
            "person_name" => names.TryGetValue(id, out var owner) ? new CitedFact(type, null, [owner], []) : null,
            "couple" => couples.TryGetValue(id, out var partners) ? new CitedFact(type, null, partners, []) : null,
            "parent_child" => parentLinks.TryGetValue(id, out var link)
                ? new CitedFact(type, null, [link.ChildId], [link.ParentId]) : null,
            _ => new CitedFact(type, null, [], []),
        };

        // Principals are the principal people plus the partners of every participating couple;
        // non-principal people become others. The kind is the link type, so a cited participant
        // reports "event_participant" but carries the whole event's people.
        CitedFact? EventFact(Guid eventId, string kind)
        {
            if (!events.TryGetValue(eventId, out var e)) return null;
            return new CitedFact(kind, e.Type,
                [.. e.Principals, .. e.Couples.SelectMany(c => couples.GetValueOrDefault(c) ?? [])],
                e.Participants);
        }

        // All people across every fact are named in one ReadNames call rather than once per
        // citation.
        var people = TreeDetailsReader.ReadNames(connection, transaction,
            facts.Values.SelectMany(f => f).SelectMany(f => f.Principals.Concat(f.Others)).Distinct().ToList(),
            cancellationToken);
        transaction.Commit();

        var entries = new List<CitationListEntry>();
        // A citation with no resolving links gets an empty fact list. Facts for citations missing
        // from rows, such as those with a deleted source, are never used.
        entries.AddRange(rows.Select(c => new CitationListEntry(
            c.Id, c.SourceId, c.SourceTitle, c.Page, c.DateValue, c.DatePhrase, c.DateSort,
            c.Informant.Name, c.Informant.PersonId, facts.GetValueOrDefault(c.Id) ?? [])));
        return new CitationCatalog(entries, people);
    }

    static void Query(SqliteConnection connection, SqliteTransaction transaction, CancellationToken cancellationToken,
                      string sql, Action<SqliteDataReader> row)
    {
        // Cancellation is checked before starting, and the registration cancels the command while
        // its reader runs; disposing the registration unhooks it.
        cancellationToken.ThrowIfCancellationRequested();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        using var registration = cancellationToken.Register(command.Cancel);
        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            row(reader);
        }
    }

    /// <summary>Reads one citation, for the page that shows it on its own.</summary>
    public static CitationRecord? Read(SqliteConnection connection, Guid citationId,
                                       CancellationToken cancellationToken = default)
    {
        // The result is null when the citation is missing, deleted, or its source is deleted.
        using var transaction = connection.BeginTransaction(deferred: true);
        var found = ReadCitations(connection, transaction, [citationId], cancellationToken);
        transaction.Commit();
        return found.GetValueOrDefault(citationId);
    }

    /// <summary>Every live citation of a source, in page order.</summary>
    public static IReadOnlyList<CitationRecord> ReadOfSource(SqliteConnection connection, Guid sourceId,
                                                             CancellationToken cancellationToken = default)
    {
        using var transaction = connection.BeginTransaction(deferred: true);
        var ids = new List<Guid>();
        // Batches is given a single id here; the ORDER BY sets the page order that the result
        // keeps.
        TreeDetailsReader.Batches(connection, transaction, [sourceId], cancellationToken,
            "SELECT id FROM citation WHERE deleted_at IS NULL AND source_id IN ({0}) ORDER BY page, id;",
            r => ids.Add(Id(r, 0)));
        var found = ReadCitations(connection, transaction, ids, cancellationToken);
        transaction.Commit();
        // The ordering comes from ids, because the dictionary holds no order; citations dropped by
        // ReadCitations are skipped.
        return [.. ids.Where(found.ContainsKey).Select(id => found[id])];
    }

    static Dictionary<Guid, CitationRecord> ReadCitations(SqliteConnection connection, SqliteTransaction transaction,
                                                          List<Guid> ids, CancellationToken cancellationToken)
    {
        var result = new Dictionary<Guid, CitationRecord>();
        // An empty id list skips every query and returns an empty dictionary.
        if (ids.Count == 0)
        {
            return result;
        }

        // Links and notes are read first, so each citation can be built with its lists in one
        // pass.
        var links = new Dictionary<Guid, List<WebLinkRecord>>();
        TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken,
            """
            SELECT entity_id, id, url, link_type, label FROM web_link
            WHERE entity_type = 'citation' AND deleted_at IS NULL AND entity_id IN ({0})
            ORDER BY sort_order, id;
            """,
            r => List(links, Id(r, 0)).Add(new WebLinkRecord(
                Id(r, 1), r.GetString(2), r.GetString(3), Text(r, 4))));

        var notes = new Dictionary<Guid, List<NoteRecord>>();
        // The count column gives how many other live refs share the same note, excluding this ref
        // itself.
        TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken,
            """
            SELECT r.entity_id, n.id, n.note_type, n.format, n.text,
                   (SELECT count(*) FROM note_ref o WHERE o.note_id = n.id AND o.deleted_at IS NULL AND o.id <> r.id)
            FROM note_ref r JOIN note n ON n.id = r.note_id AND n.deleted_at IS NULL
            WHERE r.entity_type = 'citation' AND r.deleted_at IS NULL AND r.entity_id IN ({0})
            ORDER BY r.sort_order, n.id;
            """,
            r => List(notes, Id(r, 0)).Add(new NoteRecord(
                Id(r, 1), r.GetString(2), r.GetString(3), r.GetString(4), r.GetInt32(5), null)));

        TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken,
            """
            SELECT c.id, c.source_id, s.title, c.page, c.date_value, c.date_phrase, c.transcription, c.accessed_date,
            c.informant_name, c.informant_relation, c.is_contemporary,
            (SELECT count(*) FROM citation_ref f WHERE f.citation_id = c.id AND f.deleted_at IS NULL),
            c.informant_person_id
            FROM citation c JOIN source s ON s.id = c.source_id AND s.deleted_at IS NULL
            WHERE c.deleted_at IS NULL AND c.id IN ({0});
            """,
            r =>
            {
                var citationId = Id(r, 0);
                // is_contemporary is stored as an integer: 1 maps to true, any other value to
                // false, and NULL to null. Column 11 counts every live ref to the citation,
                // field-level ones included.
                result[citationId] = new CitationRecord(
                    citationId, Id(r, 1), r.GetString(2), Text(r, 3), Text(r, 4), Text(r, 5), Text(r, 6), Text(r, 7),
                    Text(r, 8), Text(r, 9), r.IsDBNull(10) ? null : r.GetInt64(10) == 1,
                    links.GetValueOrDefault(citationId) ?? [],
                    notes.GetValueOrDefault(citationId) ?? [], r.GetInt32(11),
                    r.IsDBNull(12) ? null : Id(r, 12), null);
            });

        // Informant names are looked up in one call for all citations that link a person.
        var personIds = result.Values.Select(c => c.InformantPersonId)
            .OfType<Guid>().Distinct().ToList();
        if (personIds.Count > 0)
        {
            var names = TreeDetailsReader.ReadNames(connection, transaction, personIds, cancellationToken);
            // The matching citations are copied into a list first, so the loop does not enumerate
            // the dictionary it writes to; the with expression puts an updated copy in place of
            // each record.
            foreach (var citation in result.Values.Where(c => c.InformantPersonId is not null).ToList())
            {
                result[citation.Id] = citation with
                {
                    InformantPersonName = names.GetValueOrDefault(citation.InformantPersonId!.Value),
                };
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the list stored for the key, creating and storing an empty one on first use.
    /// </summary>
    static List<T> List<T>(Dictionary<Guid, List<T>> lists, Guid key)
    {
        if (!lists.TryGetValue(key, out var list))
        {
            lists[key] = list = [];
        }
        return list;
    }

    /// <summary>
    /// Ids are stored as blobs; a non-blob column value makes the byte[] cast throw.
    /// </summary>
    static Guid Id(SqliteDataReader reader, int ordinal) => Ids.FromBytes((byte[])reader.GetValue(ordinal));

    static string? Text(SqliteDataReader reader, int ordinal) => TreeDetailsReader.Text(reader, ordinal);
}
