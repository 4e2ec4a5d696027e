/*
 * Loads display details for a family tree view from a SQLite database: per-person names, vital
 * dates, flags, tags and pictures; per-couple kinds, partners, union dates and status events; and
 * parent-child ordering. Each public entry point opens a deferred transaction, runs its queries
 * through Query or Batches inside it, fills one TreeDetails and commits. Row callbacks such as
 * KeepPreferred, AddVitalEvent, ListFlags and CoupleEvents gather rows into dictionaries, and
 * later steps turn those into TreePersonInfo and TreeCoupleInfo records. Couple events must be
 * collected before couple rows are read, and first-child birth dates can only be set once the
 * couples are in the result.
 */
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using Solnolio.Core;
using Solnolio.Core.Records;
using Solnolio.Data.Records;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Microsoft.Data.Sqlite;
using Solnolio.Core.Names;

namespace Solnolio.Data.Tree;

public static class TreeDetailsReader
{
    /// <summary>
    /// Overload that passes no graph, so the result gets no first-child birth dates.
    /// </summary>
    public static TreeDetails Read(SqliteConnection connection, TreeDetailsRequest request, CancellationToken cancellationToken = default) => Read(connection, null, request, cancellationToken);

    public static TreeDetails Read(
        SqliteConnection connection, FamilyGraph? graph, TreeDetailsRequest request, CancellationToken cancellationToken = default)
    {
        var result = new TreeDetails();

        // The deferred transaction groups every following read so they all see one database state;
        // the statements shown here only read, and the commit just closes the transaction.
        using var transaction = connection.BeginTransaction(deferred: true);
        // Duplicates are removed so each person is queried and built once; the names and events
        // read next are both needed by AddPersons.
        var persons = request.Persons.Distinct().ToList();
        var names = ReadNames(connection, transaction, persons, cancellationToken);
        var events = ReadVitalEvents(connection, transaction, persons, cancellationToken);
        AddPersons(result, persons, names, events);
        // Pictures arrive as id and picture pairs, and a later pair for the same id overwrites an
        // earlier one.
        foreach (var (id, picture) in MediaReader.ReadPersonPictures(
            connection, transaction, persons, cancellationToken))
            result.Pictures[id] = picture;
        // Must run before ReadFirstChildBirths, which iterates the couples this call adds to
        // details.Couples.
        ReadCouples(
            connection, transaction, request.Couples.Distinct().ToList(), result, cancellationToken);
        if (graph != null)
            ReadFirstChildBirths(connection, transaction, graph, result, cancellationToken);
        // Child order is read for the requested persons in the role of child, so the result holds
        // each one's position under every parent that has an explicit order.
        ReadChildOrder(connection, transaction, persons, result, cancellationToken);
        transaction.Commit();
        return result;
    }

    /// <summary>
    /// Sets FirstChildBirth on each loaded couple to the earliest birth sort key among the couple's
    /// birth children in the graph. Children already in details reuse their computed BirthSort, and
    /// the rest get their vital events read here in one extra batched query.
    /// </summary>
    private static void ReadFirstChildBirths(
        SqliteConnection connection, SqliteTransaction transaction, FamilyGraph graph, TreeDetails details,
        CancellationToken cancellationToken)
    {
        var childrenByCouple = new Dictionary<Guid, List<Guid>>();
        foreach (var couple in details.Couples.Keys)
        {
            var family = graph.Family(FamilyKey.OfCouple(couple));
            if (family == null) continue;
            // A child counts only when linked by birth to every partner the family has; a side
            // with no partner is ignored, so a single-parent family filters on one pedigree only.
            var children = family.Children
                .Where(c => (family.Partner1Id == null || c.FromPartner1 == Pedigree.Birth)
                    && (family.Partner2Id == null || c.FromPartner2 == Pedigree.Birth))
                .Select(c => c.PersonId).ToList();
            if (children.Count > 0) childrenByCouple[couple] = children;
        }
        // Only children not yet built into details.Persons are queried, and Distinct stops a child
        // listed under two couples from being fetched twice.
        var missing = childrenByCouple.Values.SelectMany(c => c)
            .Where(c => !details.Persons.ContainsKey(c)).Distinct().ToList();
        var events = missing.Count > 0
            ? ReadVitalEvents(connection, transaction, missing, cancellationToken)
            : new Dictionary<Guid, List<VitalEvent>>();
        foreach (var (couple, children) in childrenByCouple)
        {
            // Uses the same PickBirth rule as AddPersons, so both paths give a child the same key.
            // Min over nullable ints skips nulls and yields null when no child has a key; for keys
            // null, 120 and 95 it yields 95.
            var sort = children.Select(child =>
            {
                if (details.Persons.TryGetValue(child, out var info)) return info.BirthSort;
                var picked = VitalEvents.PickBirth(events.GetValueOrDefault(child) ?? [], e => e.Candidate);
                return picked?.Item1.Sort;
            }).Min();
            // A couple whose children all lack a birth sort key keeps its FirstChildBirth
            // unchanged.
            if (sort is { } first)
                details.Couples[couple] = details.Couples[couple] with
                    { FirstChildBirth = first };
        }
    }

    /// <summary>
    /// Builds details for every live person (flags, tags, preferred name and vital dates) with
    /// whole-table queries instead of id batches.
    /// </summary>
    public static TreeDetails ReadAllPersons(
        SqliteConnection connection, CancellationToken cancellationToken = default)
    {
        var result = new TreeDetails();
        using var transaction = connection.BeginTransaction(deferred: true);
        var flags = new ListFlags();
        Query(connection, transaction, cancellationToken, """
            SELECT id, sex, living, privacy, locked FROM person
            WHERE kind = 'person' AND deleted_at IS NULL;
            """, flags.AddPerson);
        Query(connection, transaction, cancellationToken, """
            SELECT r.entity_id, r.tag_id
            FROM tag_ref r
            CROSS JOIN tag t ON t.id = r.tag_id AND t.deleted_at IS NULL
            WHERE r.entity_type = 'person' AND r.deleted_at IS NULL;
            """, flags.AddTag);
        var persons = flags.Persons;
        // flags.Persons follows query order; AddTo writes a PersonFlags entry for each person,
        // with an empty tag list when the person has none.
        flags.AddTo(result);
        var names = new Dictionary<Guid, (int, NameParts)>();
        // Rows come ordered by sort_order, then created_at, then id, which lets KeepPreferred keep
        // the first row of the lowest sort_order for each person.
        Query(connection, transaction, cancellationToken, """
            SELECT n.person_id, n.sort_order, name_prefix, given, nickname, surname_prefix, surname, name_suffix, name_text
            FROM person_name n
            JOIN person p ON p.id = n.person_id AND p.kind = 'person' AND p.deleted_at IS NULL
            WHERE n.deleted_at IS NULL
            ORDER BY n.sort_order, n.created_at, n.id;
            """, reader => KeepPreferred(names, reader));
        var events = new Dictionary<Guid, List<VitalEvent>>();
        // Same columns and filters as ReadVitalEvents, so AddVitalEvent can parse both; only
        // principal participants of events marked as occurred count.
        Query(connection, transaction, cancellationToken, """
            SELECT ep.person_id, e.event_type, e.date_value, e.date_phrase, e.date_sort, ep.is_preferred, e.date_min, e.date_max
            FROM event_participant ep
            JOIN event e ON e.id = ep.event_id
            JOIN person p ON p.id = ep.person_id AND p.kind = 'person' AND p.deleted_at IS NULL
            WHERE ep.role = '_PRIN' AND ep.deleted_at IS NULL AND e.deleted_at IS NULL AND e.occurred = 1
              AND e.event_type IN ('BIRT', 'CHR', 'BAPM', 'DEAT', 'BURI', 'CREM');
            """, reader => AddVitalEvent(events, reader));
        // The stored sort_order is dropped here, because AddPersons only needs the chosen
        // NameParts.
        AddPersons(result, persons,
            names.ToDictionary(p => p.Key, p => p.Value.Item2), events);
        transaction.Commit();
        return result;
    }

    /// <summary>
    /// Builds the same details as ReadAllPersons for a set of ids. Ids matching no live person row
    /// are dropped: tags, names and events are read only for persons the first query found, and
    /// missing ids get no entry in Persons or Flags.
    /// </summary>
    public static TreeDetails ReadListPersons(
        SqliteConnection connection, IReadOnlyCollection<Guid> persons,
        CancellationToken cancellationToken = default)
    {
        var result = new TreeDetails();
        using var transaction = connection.BeginTransaction(deferred: true);
        var flags = new ListFlags();
        var requested = persons.Distinct().ToList();
        Batches(connection, transaction, requested, cancellationToken, """
            SELECT id, sex, living, privacy, locked FROM person
            WHERE kind = 'person' AND deleted_at IS NULL AND id IN ({0});
            """, flags.AddPerson);
        var matches = flags.Persons;
        Batches(connection, transaction, matches, cancellationToken, """
            SELECT r.entity_id, r.tag_id
            FROM tag_ref r
            CROSS JOIN tag t ON t.id = r.tag_id AND t.deleted_at IS NULL
            WHERE r.entity_type = 'person' AND r.deleted_at IS NULL AND r.entity_id IN ({0});
            """, flags.AddTag);
        flags.AddTo(result);
        AddPersons(result, matches,
            ReadNames(connection, transaction, matches, cancellationToken),
            ReadVitalEvents(connection, transaction, matches, cancellationToken));
        transaction.Commit();
        return result;
    }

    /// <summary>
    /// Builds one TreePersonInfo per id, overwriting any earlier entry. A person with no name rows
    /// gets an all-null NameParts; one with no events gets no birth or death, and
    /// VitalEvents.IsDeceased decides deceased from an empty list.
    /// </summary>
    private static void AddPersons(
        TreeDetails details, List<Guid> persons, Dictionary<Guid, NameParts> names,
        Dictionary<Guid, List<VitalEvent>> events)
    {
        foreach (var id in persons)
        {
            var name = names.GetValueOrDefault(id) ?? new NameParts(null, null, null, null, null, null);
            var records = events.GetValueOrDefault(id) ?? [];
            var birth = VitalEvents.PickBirth(records, e => e.Candidate);
            var death = VitalEvents.PickDeath(records, e => e.Candidate);
            var deceased = VitalEvents.IsDeceased(records, e => e.Candidate);
            // The birth bounds, whether the birth pick is certain and the death upper bound go to
            // LifeDates; its BirthMin and BirthMax are stored, while the sort keys come straight
            // from the picked events.
            var dates = LifeDates.From(birth?.Item1.Min, birth?.Item1.Max, birth?.Item2 == true, death?.Item1.Max);
            details.Persons[id] = new TreePersonInfo(
                name, birth?.Item1.Sort, Date(birth), Date(death), deceased,
                dates.BirthMin, dates.BirthMax, death?.Item1.Sort);
        }
    }

    /// <summary>
    /// Collects person rows and tag rows from separate queries so they can be merged into
    /// PersonFlags once all rows are in.
    /// </summary>
    private sealed class ListFlags
    {
        private readonly List<(Guid Id, string Sex, bool? Living, string Privacy, bool Locked)> _persons = [];
        private readonly Dictionary<Guid, List<Guid>> _tags = [];

        /// <summary>
        /// A new list is built on every access, in query order, so callers can keep it.
        /// </summary>
        public List<Guid> Persons => _persons.Select(p => p.Id).ToList();

        /// <summary>
        /// Column order must match the SELECT of id, sex, living, privacy, locked. A NULL living
        /// stays unknown, and living and locked are true only when stored as 1.
        /// </summary>
        public void AddPerson(SqliteDataReader reader) => _persons.Add((
            Ids.FromBytes((byte[])reader.GetValue(0)), reader.GetString(1),
            reader.IsDBNull(2) ? null : reader.GetInt64(2) == 1, reader.GetString(3),
            reader.GetInt64(4) == 1));

        /// <summary>
        /// Groups tag ids by person; a person with two rows for the same tag keeps both entries.
        /// </summary>
        public void AddTag(SqliteDataReader reader)
        {
            var id = Ids.FromBytes((byte[])reader.GetValue(0));
            if (!_tags.TryGetValue(id, out var tags)) _tags[id] = tags = [];
            tags.Add(Ids.FromBytes((byte[])reader.GetValue(1)));
        }

        /// <summary>
        /// Persons that have tag rows but no collected person row get no flags.
        /// </summary>
        public void AddTo(TreeDetails details)
        {
            foreach (var (id, sex, living, privacy, locked) in _persons)
                details.Flags[id] = new PersonFlags(
                    sex, living, privacy, locked,
                    _tags.TryGetValue(id, out var tags) ? tags : []);
        }
    }

    /// <summary>
    /// Turns a picked event and its certainty into a TreeDate, or null when nothing was picked.
    /// </summary>
    private static TreeDate? Date((VitalEvent Event, bool Certain)? picked)
        => picked is { } p ? new TreeDate(p.Event.Value, p.Event.Phrase, p.Certain) : null;

    /// <summary>
    /// Returns vital events grouped by person; persons with no matching events are absent from the
    /// dictionary rather than mapped to an empty list.
    /// </summary>
    private static Dictionary<Guid, List<VitalEvent>> ReadVitalEvents(
        SqliteConnection connection, SqliteTransaction transaction, List<Guid> persons,
        CancellationToken cancellationToken)
    {
        var result = new Dictionary<Guid, List<VitalEvent>>();
        Batches(connection, transaction, persons, cancellationToken, """
            SELECT ep.person_id, e.event_type, e.date_value, e.date_phrase, e.date_sort, ep.is_preferred, e.date_min, e.date_max
            FROM event_participant ep
            CROSS JOIN event e ON e.id = ep.event_id
            WHERE ep.person_id IN ({0}) AND ep.role = '_PRIN' AND ep.deleted_at IS NULL
              AND e.deleted_at IS NULL AND e.occurred = 1
              AND e.event_type IN ('BIRT', 'CHR', 'BAPM', 'DEAT', 'BURI', 'CREM');
            """, reader => AddVitalEvent(result, reader));
        return result;
    }

    /// <summary>
    /// Columns must follow the vital-event SELECT order: person, type, value, phrase, sort,
    /// preferred, min, max. Text turns empty value and phrase strings into null, and preferred is
    /// true only for 1.
    /// </summary>
    private static void AddVitalEvent(Dictionary<Guid, List<VitalEvent>> result, SqliteDataReader reader)
    {
        var id = Ids.FromBytes((byte[])reader.GetValue(0));
        if (!result.TryGetValue(id, out var events)) result[id] = events = [];
        var type = reader.GetString(1);
        var value = Text(reader, 2);
        var phrase = Text(reader, 3);
        int? sort = reader.IsDBNull(4) ? null : reader.GetInt32(4);
        var preferred = reader.GetInt64(5) == 1;
        int? min = reader.IsDBNull(6) ? null : reader.GetInt32(6);
        int? max = reader.IsDBNull(7) ? null : reader.GetInt32(7);
        events.Add(new VitalEvent(type, value, phrase, sort, preferred, min, max));
    }

    /// <summary>
    /// Runs one statement inside the transaction and hands each row to the callback while the
    /// reader is positioned on it, so callbacks must read their values before returning.
    /// </summary>
    internal static void Query(
        SqliteConnection connection, SqliteTransaction transaction, CancellationToken cancellationToken,
        string sql, Action<SqliteDataReader> row)
    {
        // Cancellation is checked before the command starts, and the registration cancels the
        // command if the token fires while rows are being read.
        cancellationToken.ThrowIfCancellationRequested();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        using var registration = cancellationToken.Register(command.Cancel);
        using var results = command.ExecuteReader();
        while (results.Read()) row(results);
    }

    /// <summary>
    /// Events are read before couple rows because AddCouple looks up dates and status in the filled
    /// CoupleEvents; both queries batch the same couple ids.
    /// </summary>
    private static void ReadCouples(
        SqliteConnection connection, SqliteTransaction transaction, List<Guid> couples, TreeDetails details,
        CancellationToken cancellationToken)
    {
        var events = new CoupleEvents();
        Batches(connection, transaction, couples, cancellationToken, """
            SELECT ep.couple_id, e.event_type, e.date_value, e.date_phrase, e.date_sort
            FROM event_participant ep
            CROSS JOIN event e ON e.id = ep.event_id
            WHERE ep.couple_id IS NOT NULL AND ep.deleted_at IS NULL AND e.deleted_at IS NULL AND e.occurred = 1
              AND e.event_type IN ('MARR', 'MARB', 'MARC', 'MARL', 'ENGA', 'DIVF', 'DIV', 'ANUL') AND ep.couple_id IN ({0});
            """, events.Add);
        Batches(connection, transaction, couples, cancellationToken, """
            SELECT id, couple_type, partner1_id, partner1_order, partner2_order, partner2_id, status
            FROM couple
            WHERE deleted_at IS NULL AND id IN ({0});
            """, reader => AddCouple(details, events, reader));
    }

    /// <summary>
    /// Loads every live couple the same way as ReadCouples, without id batching; first-child birth
    /// dates are not set here.
    /// </summary>
    public static TreeDetails ReadAllCouples(
        SqliteConnection connection, CancellationToken cancellationToken = default)
    {
        var details = new TreeDetails();
        using var transaction = connection.BeginTransaction(deferred: true);
        var events = new CoupleEvents();
        Query(connection, transaction, cancellationToken, """
            SELECT ep.couple_id, e.event_type, e.date_value, e.date_phrase, e.date_sort
            FROM event_participant ep
            CROSS JOIN event e ON e.id = ep.event_id
            WHERE ep.couple_id IS NOT NULL AND ep.deleted_at IS NULL AND e.deleted_at IS NULL AND e.occurred = 1
              AND e.event_type IN ('MARR', 'MARB', 'MARC', 'MARL', 'ENGA', 'DIVF', 'DIV', 'ANUL');
            """, events.Add);
        Query(connection, transaction, cancellationToken, """
            SELECT id, couple_type, partner1_id, partner1_order, partner2_order, partner2_id, status
            FROM couple
            WHERE deleted_at IS NULL;
            """, reader => AddCouple(details, events, reader));
        transaction.Commit();
        return details;
    }

    /// <summary>
    /// Columns must follow the couple SELECT order, where partner2_id comes after the two order
    /// columns. Any couple_type other than the three known strings maps to Unknown.
    /// </summary>
    private static void AddCouple(TreeDetails details, CoupleEvents events, SqliteDataReader reader)
    {
        var id = Ids.FromBytes((byte[])reader.GetValue(0));
        var kind = reader.GetString(1) switch
        {
            "married" => CoupleKind.Married, "partners" => CoupleKind.Partners,
            "unmarried" => CoupleKind.Unmarried, _ => CoupleKind.Unknown,
        };
        var date = events.Dates.TryGetValue(id, out var found)
            ? found : (CoupleDate?)null;
        // A couple with no date events gets a null sort, date and type, and one with no status
        // events gets a null status list.
        details.Couples[id] = new TreeCoupleInfo(
            kind, reader.IsDBNull(2) ? null : Ids.FromBytes((byte[])reader.GetValue(2)),
            reader.GetInt32(3), reader.GetInt32(4), date?.Sort, date?.Date, date?.Type,
            reader.IsDBNull(5) ? null : Ids.FromBytes((byte[])reader.GetValue(5)), Text(reader, 6),
            events.Status.GetValueOrDefault(id));
    }

    /// <summary>
    /// Gathers per-couple events in one pass: each status-relevant event goes into Status, and only
    /// the single best union date is kept in Dates.
    /// </summary>
    private sealed class CoupleEvents
    {
        public Dictionary<Guid, CoupleDate> Dates { get; } = [];
        public Dictionary<Guid, List<CoupleStatusEvent>> Status { get; } = [];

        public void Add(SqliteDataReader reader)
        {
            var id = Ids.FromBytes((byte[])reader.GetValue(0));
            var type = reader.GetString(1);
            int? sort = reader.IsDBNull(4) ? null : reader.GetInt32(4);
            if (CoupleStatuses.EventTypes.Contains(type))
            {
                if (!Status.TryGetValue(id, out var events)) Status[id] = events = [];
                events.Add(new CoupleStatusEvent(type, Text(reader, 2), Text(reader, 3), sort));
            }
            // Only events that have a sort key and a marriage or engagement type compete for the
            // couple date.
            if (sort is not { } definiteSort || type is not ("MARR" or "MARB" or "MARC" or "MARL" or "ENGA"))
                return;
            // MARR ranks 0 and the other marriage and engagement types rank 1, so comparing (rank,
            // sort) prefers any MARR, then the earliest sort. Example: an ENGA with sort 100 is
            // stored first; a MARR with sort 200 replaces it because rank 0 beats 1; a later MARR
            // with sort 150 replaces that; an equal pair keeps the earlier one.
            var rank = type == "MARR" ? 0 : 1;
            if (!Dates.TryGetValue(id, out var existing)
                || (rank, definiteSort).CompareTo((existing.Rank, existing.Sort)) < 0)
                Dates[id] = new CoupleDate(rank, definiteSort, new TreeDate(
                    Text(reader, 2), Text(reader, 3), false), type);
        }
    }

    /// <summary>
    /// Rank and Sort are stored with the date so later events can be compared against the current
    /// pick.
    /// </summary>
    private readonly record struct CoupleDate(int Rank, int Sort, TreeDate Date, string Type);

    private sealed record VitalEvent(
        string Type, string? Value, string? Phrase, int? Sort, bool Preferred, int? Min, int? Max)
    {
        /// <summary>
        /// An event counts as dated when it has a value or a phrase; because Text turns empty
        /// strings into null, blank columns count as undated.
        /// </summary>
        public VitalCandidate Candidate => new(Type, Value is not null || Phrase is not null, Preferred, Sort);
    }

    /// <summary>
    /// Keys are (parent, child) pairs, so a child with two ordered parents gets two entries; the
    /// query skips rows without child_order.
    /// </summary>
    private static void ReadChildOrder(
        SqliteConnection connection, SqliteTransaction transaction, List<Guid> children,
        TreeDetails details, CancellationToken cancellationToken)
    {
        Batches(connection, transaction, children, cancellationToken, """
            SELECT parent_id, child_id, child_order
            FROM parent_child
            WHERE deleted_at IS NULL AND child_order IS NOT NULL AND child_id IN ({0});
            """, reader => details.ChildOrder[(Ids.FromBytes((byte[])reader.GetValue(0)),
                Ids.FromBytes((byte[])reader.GetValue(1)))] = reader.GetInt32(2));
    }

    /// <summary>
    /// Runs the SQL once per block of up to 500 ids, replacing {0} with parameters $id0, $id1 and
    /// so on, bound to the id bytes. For 1203 ids it runs three commands with 500, 500 and 203
    /// parameters; an empty list runs none. Because the SQL passes through string.Format, any
    /// literal braces in it must be doubled.
    /// </summary>
    internal static void Batches(
        SqliteConnection connection, SqliteTransaction transaction, IReadOnlyList<Guid> ids,
        CancellationToken cancellationToken, string sql, Action<SqliteDataReader> row)
    {
        for (var start = 0; start < ids.Count; start += 500)
        {
            // Cancellation is checked only between batches.
            cancellationToken.ThrowIfCancellationRequested();
            var count = Math.Min(500, ids.Count - start);
            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = string.Format(
                CultureInfo.InvariantCulture, sql,
                string.Join(", ", Enumerable.Range(0, count).Select(i => $"$id{i}")));
            for (var i = 0; i < count; i++)
                command.Parameters.AddWithValue($"$id{i}", Ids.ToBytes(ids[start + i]));
            using var reader = command.ExecuteReader();
            while (reader.Read()) row(reader);
        }
    }

    /// <summary>
    /// Maps both NULL and empty strings to null, so callers only ever get text with content.
    /// </summary>
    internal static string? Text(SqliteDataReader reader, int ordinal)
        => reader.IsDBNull(ordinal) ? null : reader.GetString(ordinal) is { Length: > 0 } value ? value : null;

    /// <summary>
    /// Returns the preferred name for each person; persons without name rows are absent.
    /// </summary>
    internal static Dictionary<Guid, NameParts> ReadNames(
        SqliteConnection connection, SqliteTransaction transaction, List<Guid> persons,
        CancellationToken cancellationToken)
    {
        var best = new Dictionary<Guid, (int Sort, NameParts Name)>();
        Batches(connection, transaction, persons, cancellationToken, """
            SELECT person_id, sort_order, name_prefix, given, nickname, surname_prefix, surname, name_suffix, name_text
            FROM person_name
            WHERE deleted_at IS NULL AND person_id IN ({0})
            ORDER BY sort_order, created_at, id;
            """, reader => KeepPreferred(best, reader));
        return best.ToDictionary(p => p.Key, p => p.Value.Name);
    }

    /// <summary>
    /// Keeps the name with the lowest sort_order for each person. An equal or higher sort_order
    /// never replaces the current name, so with the ordered queries the earliest created row wins a
    /// tie.
    /// </summary>
    internal static void KeepPreferred(
        Dictionary<Guid, (int Sort, NameParts Name)> best, SqliteDataReader reader)
    {
        var person = Ids.FromBytes((byte[])reader.GetValue(0));
        var sort = reader.GetInt32(1);
        if (best.TryGetValue(person, out var current) && current.Sort <= sort) return;
        var name = new NameParts(
            Text(reader, 2), Text(reader, 3), Text(reader, 4), Text(reader, 5), Text(reader, 6), Text(reader, 7));
        // When the structured given name and surname are both empty, the free-text name is parsed
        // instead, after every slash is removed from it.
        if (name.Given == null && name.Surname == null
            && Text(reader, 8) is { } display)
            name = NameParts.ParseDisplayName(display.Replace("/", "", StringComparison.Ordinal));
        best[person] = (sort, name);
    }
}
