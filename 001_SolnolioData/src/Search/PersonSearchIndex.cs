/*
 * Keeps one full-text search row per live person in search_doc and answers prefix searches against
 * it. Rebuild and Update first read each person's name texts, vital-event years and place words,
 * walking the place hierarchy upward. They do this in short deferred read transactions. Only then
 * do they open a single write transaction that deletes the old rows and inserts the new ones. Find
 * turns the parsed terms into a MATCH query over search_index joined to search_doc, rescores every
 * hit with PersonSearchTerms.Score, and Best keeps one page ordered by score, then people-list
 * order, then id.
 */
using System.Data;
using System.Globalization;
using Solnolio.Core;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Core.Search;
using Solnolio.Data.Records;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Search;

/// <summary>
/// Keeps the search_doc table, which search_index indexes, in step with the persons.
/// Whoever commits a change calls Update afterwards. Rebuild fills it anew for a tree
/// written outside the app, a restored tree, or one indexed under an older document.
/// search_state records the document's version, 1; raise it in IsCurrent and Rebuild
/// when the document changes, and IsCurrent then reports every older tree.
/// </summary>
public static class PersonSearchIndex
{
    public static bool IsCurrent(SqliteConnection connection)
    {
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "SELECT version FROM search_state WHERE id = 1;";
        // SQLite integers come back from ExecuteScalar as long. A missing row gives null, so the
        // pattern fails and an unstamped tree (never built, or after MarkOld) reads as not
        // current.
        return command.ExecuteScalar() is long version && version == 1;
    }

    /// <summary>
    /// Retires the recorded version, so IsCurrent reports the index out of date.
    /// </summary>
    public static void MarkOld(SqliteConnection connection)
    {
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "DELETE FROM search_state;";
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// If anything throws before Commit, the disposed transaction rolls back, leaving the old rows
    /// and the old search_state untouched.
    /// </summary>
    public static void Rebuild(SqliteConnection connection, CancellationToken cancellationToken = default)
    {
        List<Guid> live = [];
        using (SqliteCommand read = connection.CreateCommand())
        {
            // Only rows of kind 'person' that are not soft-deleted get indexed; other kinds and
            // deleted persons end up with no row.
            read.CommandText = "SELECT id FROM person WHERE kind = 'person' AND deleted_at IS NULL;";
            using SqliteDataReader reader = read.ExecuteReader();
            while (reader.Read()) live.Add(Ids.FromBytes((byte[])reader.GetValue(0)));
        }

        List<Entry> entries = Read(connection, live, cancellationToken);

        using SqliteTransaction transaction = connection.BeginTransaction();
        // Empties the whole table, whatever the entity_type, before the fresh rows go in.
        Execute(connection, transaction, "DELETE FROM search_doc;");
        Write(connection, transaction, entries);
        // The upsert keeps search_state at exactly one row, id 1, so IsCurrent has a single value
        // to check.
        Execute(connection, transaction,
            "INSERT INTO search_state (id, version) VALUES (1, 1) ON CONFLICT (id) DO UPDATE SET version = excluded.version;");
        transaction.Commit();
    }

    /// <summary>Brings these people's rows up to date. Ids that are not persons remove any stale row.</summary>
    public static void Update(SqliteConnection connection, IReadOnlyCollection<Guid> persons, CancellationToken cancellationToken = default)
    {
        // An empty set returns at once without opening any transaction.
        if (persons.Count == 0) return;

        // Only live persons get a new row; the rest only lose theirs.
        List<Guid> live = [];
        using (SqliteTransaction read = connection.BeginTransaction(deferred: true))
        {
            // The {0} in the query takes the ids passed to Batches, so the check runs over the
            // requested persons in groups rather than one at a time.
            TreeDetailsReader.Batches(connection, read, persons.ToArray(), cancellationToken,
                "SELECT id FROM person WHERE id IN ({0}) AND kind = 'person' AND deleted_at IS NULL;",
                reader => live.Add(Ids.FromBytes((byte[])reader.GetValue(0))));
            read.Commit();
        }

        List<Entry> entries = Read(connection, live, cancellationToken);

        using SqliteTransaction transaction = connection.BeginTransaction();
        // Every requested id loses its row, live or not, and only the live ones are written back
        // in the same transaction. For example, with A live and B deleted, both rows go and only
        // A's returns.
        using (SqliteCommand clear = connection.CreateCommand())
        {
            clear.Transaction = transaction;
            clear.CommandText = "DELETE FROM search_doc WHERE entity_type = 'person' AND entity_id = $id;";
            SqliteParameter id = clear.Parameters.Add("$id", SqliteType.Blob);
            foreach (Guid person in persons)
            {
                id.Value = Ids.ToBytes(person);
                clear.ExecuteNonQuery();
            }
        }

        Write(connection, transaction, entries);
        transaction.Commit();
    }

    /// <summary>
    /// The persons a search matches, best first, keeping only those for which include holds.
    /// Each term is a prefix of a name, a variant, a place, or a year; a result must hold
    /// every one. An empty search is none.
    /// </summary>
    public static IReadOnlyList<Guid> Find(SqliteConnection connection, string text, int limit,
        CancellationToken cancellationToken = default, Func<Guid, bool>? include = null)
    {
        IReadOnlyList<PersonSearchTerm> terms = PersonSearchTerms.Parse(text);
        // A non-positive limit would produce an empty page anyway, so it skips the query.
        if (terms.Count == 0 || limit <= 0) return [];

        using SqliteCommand command = connection.CreateCommand();
        // CROSS JOIN makes SQLite drive the loop from search_index, so the full-text match picks
        // the rows and search_doc is looked up by rowid.
        command.CommandText = """
            SELECT d.entity_id, d.names, d.variants, d.years, d.places, d.sort_prefix, d.sort_surname, d.sort_given, d.birth_sort
            FROM search_index
            CROSS JOIN search_doc d ON d.id = search_index.rowid
            WHERE search_index MATCH $query AND d.entity_type = 'person';
            """;
        command.Parameters.AddWithValue("$query", Query(terms));

        using CancellationTokenRegistration stop = cancellationToken.Register(command.Cancel);
        List<Match> found = [];
        using (SqliteDataReader reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                Guid id = Ids.FromBytes((byte[])reader.GetValue(0));
                // The caller's filter runs before scoring, so rejected ids cost no scoring work.
                if (include is not null && !include(id)) continue;

                PersonSearchDoc doc = new(reader.GetString(1), reader.GetString(2), reader.GetString(3), reader.GetString(4));
                int score = PersonSearchTerms.Score(terms, doc);
                // MATCH only narrows the candidates; any row that Score rates zero or below is
                // dropped here.
                if (score <= 0) continue;

                NameParts name = new(null, Text(reader, 7), null, Text(reader, 5), Text(reader, 6));
                found.Add(new Match(id, score, name, reader.IsDBNull(8) ? null : reader.GetInt32(8)));
            }
        }
        cancellationToken.ThrowIfCancellationRequested();
        return Best(found, limit);
    }

    /// <summary>
    /// The limit best matches: score outranks the order, and within a score the people
    /// list's order in the current culture decides, then the id.
    /// </summary>
    private static List<Guid> Best(List<Match> found, int limit)
    {
        // Every tier scoring below the limit-th match's falls outside the page and is
        // dropped before sorting.
        if (found.Count > limit)
        {
            // Finds the lowest score whose tier still reaches the limit. For scores 5,5,3,3,3,1
            // and a limit of 3, tier 5 brings kept to 2 and tier 3 brings it to 5, so lowest is 3
            // and only the 1 is removed. The whole tier at 3 stays so the sort can choose within
            // it.
            int kept = 0;
            int lowest = 0;
            foreach (IGrouping<int, Match> tier in found.GroupBy(f => f.Score).OrderByDescending(g => g.Key))
            {
                lowest = tier.Key;
                kept += tier.Count();
                if (kept >= limit) break;
            }

            found.RemoveAll(f => f.Score < lowest);
        }

        IComparer<(NameParts Name, int? Birth)> order = PersonListOrder.Comparer(CultureInfo.CurrentCulture);
        // Higher scores sort first because y is compared to x. Ties fall to the culture's
        // people-list order, and finally to the Guid so the order is the same on every run.
        found.Sort((x, y) => y.Score != x.Score
            ? y.Score.CompareTo(x.Score)
            : order.Compare((x.Name, x.Birth), (y.Name, y.Birth)) is int end && end != 0
                ? end
                : x.Id.CompareTo(y.Id));

        return found.Take(limit).Select(f => f.Id).ToList();
    }

    private sealed record Match(Guid Id, int Score, NameParts Name, int? Birth);

    /// <summary>
    /// Terms are joined with AND and each term becomes an OR of column prefix queries. A year term
    /// searches years and names. Any other term searches names and places, and also searches
    /// variants with its Variant when that is non-empty. So "smi" without a variant becomes (names
    /// : "smi" * OR places : "smi" *).
    /// </summary>
    private static string Query(IReadOnlyList<PersonSearchTerm> terms) => string.Join(" AND ",
        terms.Select(term =>
        {
            string[] columns = term.IsYear
                ? ["years : \"" + term.Word + "\" *", "names : \"" + term.Word + "\" *"]
                : term.Variant.Length > 0
                    ? ["names : \"" + term.Word + "\" *", "places : \"" + term.Word + "\" *", "variants : \"" + term.Variant + "\" *"]
                    : ["names : \"" + term.Word + "\" *", "places : \"" + term.Word + "\" *"];
            return "(" + string.Join(" OR ", columns) + ")";
        }));

    /// <summary>
    /// The documents for the given persons, with the preferred name and the birth that
    /// the results are sorted by.
    /// </summary>
    private static List<Entry> Read(SqliteConnection connection, List<Guid> persons, CancellationToken cancellationToken)
    {
        // With no persons there is nothing to read, so no transaction is opened.
        if (persons.Count == 0) return [];

        Dictionary<Guid, List<string>> names = [];
        Dictionary<Guid, NameParts> preferred;
        IReadOnlyList<VitalEventRecord> events;
        using (SqliteTransaction read = connection.BeginTransaction(deferred: true))
        {
            // Each live name row adds the texts NameTexts derives from its parts plus its
            // name_text, so a person with several names collects them all in one list.
            TreeDetailsReader.Batches(connection, read, persons, cancellationToken,
                "SELECT person_id, given, nickname, surname_prefix, surname, name_text\nFROM person_name WHERE person_id IN ({0}) AND deleted_at IS NULL;",
                reader =>
                {
                    Guid id = Ids.FromBytes((byte[])reader.GetValue(0));
                    if (!names.TryGetValue(id, out List<string>? list)) names[id] = list = [];
                    NameParts parts = new(null, Text(reader, 1), Text(reader, 2), Text(reader, 3), Text(reader, 4));
                    list.AddRange(PersonSearchTerms.NameTexts(parts));
                    list.Add(Text(reader, 5));
                });
            // Preferred names are read in the same read transaction as the name rows above.
            preferred = TreeDetailsReader.ReadNames(connection, read, persons, cancellationToken);
            read.Commit();
        }
        // Events are read after that transaction has committed, by VitalEventReader's own call.
        events = VitalEventReader.Read(connection, persons, cancellationToken);

        // Place words are keyed by event id, so every event of every person is resolved in a
        // single PlaceWords pass.
        Dictionary<Guid, List<string>> placeWords = PlaceWords(connection, events.Select(v => v.EventId).ToList(), cancellationToken);
        ILookup<Guid, VitalEventRecord> byPerson = events.ToLookup(v => v.PersonId);

        return persons.Select(person =>
        {
            // A person with no events gets an empty list, which yields no years and no places.
            List<VitalEventRecord> own = [.. byPerson[person]];
            PersonSearchDoc doc = PersonSearchTerms.Doc(
                names.GetValueOrDefault(person) ?? [],
                own.SelectMany(e => Years(e.DateMin, e.DateMax)),
                own.SelectMany(e => placeWords.GetValueOrDefault(e.EventId) ?? []));
            // The birth used for sorting is the first non-death event's DateSort. It is null when
            // there is none, as the preferred name is when none was read.
            return new Entry(person, doc, preferred.GetValueOrDefault(person),
                own.FirstOrDefault(e => !e.IsDeath)?.DateSort);
        }).ToList();
    }

    /// <summary>
    /// One person's document plus the preferred name and birth key that Write stores in the sort
    /// columns.
    /// </summary>
    private sealed record Entry(Guid Person, PersonSearchDoc Doc, NameParts? Preferred, int? BirthSort);

    /// <summary>
    /// Each event's recorded place text with every name of its place and of the places
    /// above it. One round of queries per level of the hierarchy, not one per place.
    /// </summary>
    private static Dictionary<Guid, List<string>> PlaceWords(SqliteConnection connection,
        List<Guid> events, CancellationToken cancellationToken)
    {
        Dictionary<Guid, List<string>> result = [];
        if (events.Count == 0) return result;

        using SqliteTransaction read = connection.BeginTransaction(deferred: true);
        Dictionary<Guid, Guid> placeOf = [];
        TreeDetailsReader.Batches(connection, read, events, cancellationToken,
            "SELECT id, place_id, place_recorded FROM event WHERE id IN ({0});",
            reader =>
            {
                Guid id = Ids.FromBytes((byte[])reader.GetValue(0));
                result[id] = Text(reader, 2) is string recorded ? [recorded] : [];
                // Only events that point at a place are walked up the hierarchy.
                if (!reader.IsDBNull(1)) placeOf[id] = Ids.FromBytes((byte[])reader.GetValue(1));
            });
        if (placeOf.Count > 0)
        {
            Dictionary<Guid, List<string>> placeNames = [];
            Dictionary<Guid, List<Guid>> parents = [];
            // Distinct places, so a place shared by many events is read only once.
            ReadPlacesUp(connection, read, placeOf.Values.Distinct().ToList(), placeNames, parents, cancellationToken);

            Dictionary<Guid, List<string>> memo = [];
            // Breadth-first walk from a place through all its parents, collecting the names of the
            // place and of every ancestor. The seen set stops cycles and adds a place reached by
            // two paths, or listed twice as a parent, only once. The memo keeps each starting
            // place's list, because many events share a place.
            List<string> NamesUp(Guid place)
            {
                if (memo.TryGetValue(place, out List<string>? cached)) return cached;

                List<string> names = [];
                HashSet<Guid> seen = [];
                Queue<Guid> queue = new([place]);
                while (queue.TryDequeue(out Guid id))
                    if (seen.Add(id))
                    {
                        names.AddRange(placeNames.GetValueOrDefault(id) ?? []);
                        foreach (Guid parent in parents.GetValueOrDefault(id) ?? []) queue.Enqueue(parent);
                    }

                memo[place] = names;
                return names;
            }

            foreach ((Guid id, Guid place) in placeOf)
                result[id].AddRange(NamesUp(place));
        }

        // Committed only after all reads, so the place queries run inside one read transaction.
        read.Commit();
        return result;
    }

    /// <summary>Every named ancestor, and the parent links between them, from these places up.</summary>
    private static void ReadPlacesUp(SqliteConnection connection, SqliteTransaction read,
        List<Guid> places, Dictionary<Guid, List<string>> names, Dictionary<Guid, List<Guid>> parents,
        CancellationToken cancellationToken)
    {
        // Seeded with the starting places so that each place is queried at most once, which also
        // ends the loop when links form a cycle.
        HashSet<Guid> seen = new(places);
        while (places.Count > 0)
        {
            List<Guid> above = [];
            void ToParent(Guid id, Guid parent)
            {
                Add(parents, id, parent);
                // The link is recorded even when the parent was seen already; only new parents are
                // queued for the next level.
                if (seen.Add(parent)) above.Add(parent);
            }

            // Each level reads the primary name and parent_id, then the alternative names, then
            // the extra parents from place_parent. Only parents first found on this level become
            // the next level, so the loop ends once no new parents appear.
            TreeDetailsReader.Batches(connection, read, places, cancellationToken,
                "SELECT id, name, parent_id FROM place WHERE id IN ({0}) AND deleted_at IS NULL;",
                reader =>
                {
                    Guid id = Ids.FromBytes((byte[])reader.GetValue(0));
                    Add(names, id, reader.GetString(1)!);
                    if (!reader.IsDBNull(2)) ToParent(id, Ids.FromBytes((byte[])reader.GetValue(2)));
                });
            TreeDetailsReader.Batches(connection, read, places, cancellationToken,
                "SELECT place_id, name FROM place_name WHERE place_id IN ({0}) AND deleted_at IS NULL;",
                reader => Add(names, Ids.FromBytes((byte[])reader.GetValue(0)), reader.GetString(1)!));
            TreeDetailsReader.Batches(connection, read, places, cancellationToken,
                "SELECT place_id, parent_id FROM place_parent WHERE place_id IN ({0}) AND deleted_at IS NULL;",
                reader => ToParent(Ids.FromBytes((byte[])reader.GetValue(0)), Ids.FromBytes((byte[])reader.GetValue(1))));
            places = above;
        }
    }

    /// <summary>
    /// The years of a date span, a date's year being its value divided by 10000. A missing
    /// end takes the other's value. A span of up to ten years gives every year in it; a
    /// longer one only its two ends.
    /// </summary>
    internal static IEnumerable<int> Years(int? min, int? max)
    {
        // With neither end known, the event adds no year.
        if (min is null && max is null) return [];

        int? start = min ?? max;
        int? end = max ?? min;
        // Integer division keeps only the year. For min 18500312 and max null, both ends give
        // 1850, so the result is [1850].
        int a = start!.Value / 10000;
        int b = end!.Value / 10000;
        // A reversed span is swapped so that the range below is never negative.
        if (b < a) (a, b) = (b, a);
        // A gap of exactly 10 still lists all eleven years. For 1800 to 1820 the gap is 20, so
        // only [1800, 1820] come back.
        return b - a > 10 ? [a, b] : Enumerable.Range(a, b - a + 1);
    }

    private static void Write(SqliteConnection connection, SqliteTransaction transaction, List<Entry> entries)
    {
        using SqliteCommand insert = connection.CreateCommand();
        insert.Transaction = transaction;
        insert.CommandText = """
            INSERT INTO search_doc (entity_type, entity_id, names, variants, years, places, sort_surname, sort_prefix, sort_given, birth_sort)
            VALUES ('person', $id, $names, $variants, $years, $places, $surname, $prefix, $given, $birth);
            """;
        SqliteParameter id = insert.Parameters.Add("$id", SqliteType.Blob);
        SqliteParameter names = insert.Parameters.Add("$names", SqliteType.Text);
        SqliteParameter variants = insert.Parameters.Add("$variants", SqliteType.Text);
        SqliteParameter years = insert.Parameters.Add("$years", SqliteType.Text);
        SqliteParameter places = insert.Parameters.Add("$places", SqliteType.Text);
        SqliteParameter surname = insert.Parameters.Add("$surname", SqliteType.Text);
        SqliteParameter prefix = insert.Parameters.Add("$prefix", SqliteType.Text);
        SqliteParameter given = insert.Parameters.Add("$given", SqliteType.Text);
        SqliteParameter birth = insert.Parameters.Add("$birth", SqliteType.Integer);
        // Prepared once; each entry only changes the parameter values before it executes.
        insert.Prepare();

        foreach (Entry entry in entries)
        {
            id.Value = Ids.ToBytes(entry.Person);
            names.Value = entry.Doc.Names;
            variants.Value = entry.Doc.Variants;
            years.Value = entry.Doc.Years;
            places.Value = entry.Doc.Places;
            // A missing preferred name or name part, or a missing birth, is written as SQL NULL.
            // Find reads these columns back at ordinals 5 to 8.
            surname.Value = (object?)entry.Preferred?.Surname ?? DBNull.Value;
            prefix.Value = (object?)entry.Preferred?.SurnamePrefix ?? DBNull.Value;
            given.Value = (object?)entry.Preferred?.Given ?? DBNull.Value;
            birth.Value = (object?)entry.BirthSort ?? DBNull.Value;
            insert.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Runs one statement inside the given transaction, which Rebuild needs for its clear and its
    /// stamp.
    /// </summary>
    private static void Execute(SqliteConnection connection, SqliteTransaction transaction, string sql)
    {
        using SqliteCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Maps a NULL column to null, since GetString cannot read NULL.
    /// </summary>
    private static string? Text(SqliteDataReader reader, int ordinal) =>
        reader.IsDBNull(ordinal) ? null : reader.GetString(ordinal);

    internal static void Add<T>(Dictionary<Guid, List<T>> map, Guid key, T value)
    {
        // The list is created on a key's first value, so later values for that key are appended to
        // it.
        if (!map.TryGetValue(key, out List<T>? list)) map[key] = list = [];
        list.Add(value);
    }
}
