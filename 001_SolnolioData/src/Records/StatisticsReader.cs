/*
 * Gathers the figures for a tree's statistics report from an SQLite database and a family graph,
 * all inside one deferred read transaction. Read is the entry point and fixes the order of work.
 * It first builds per-person and per-family input for StatisticsCalculator and labels the
 * resulting place lists. It then adds record counts, per-type event figures and database facts
 * such as file sizes, recent changes and twelve months of activity. The private helpers share the
 * connection and transaction and turn each query's rows into the calculator's record types.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using Solnolio.Core;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Core.Statistics;
using Solnolio.Data.Library;
using Solnolio.Data.Tree;
using Solnolio.Graph;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// <summary>Everything the statistics report measures, read in one transaction of its own.</summary>
public static class StatisticsReader
{
    public static TreeStatistics Read(SqliteConnection connection, FamilyGraph graph, string path, DateTimeOffset now, CancellationToken cancellationToken = default)
    {
        // A deferred transaction takes no lock until the first read, and every query below runs
        // inside it, so counts, events and people all come from the same snapshot of the database.
        using var transaction = connection.BeginTransaction(deferred: true);
        var families = graph.Families();
        var input = ReadInput(connection, transaction, families, cancellationToken);
        // Packs the caller's clock into a yyyymmdd integer, so a later day always compares greater
        // than an earlier one.
        var today = now.Year * 10_000 + now.Month * 100 + now.Day;
        var people = StatisticsCalculator.Compute(input, today);
        // The calculator's birth and death place lists are rewritten with place names read inside
        // the same transaction, because the calculator works from place ids.
        people = people with
        {
            BirthPlaces = Label(connection, transaction, people.BirthPlaces, cancellationToken),
            DeathPlaces = Label(connection, transaction, people.DeathPlaces, cancellationToken),
        };
        // The family count is taken from the graph's family units, not from a table, so it matches
        // the families passed to the calculator.
        var counts = ReadCounts(connection, transaction, cancellationToken) with { Families = families.Count };
        var events = ReadEvents(connection, transaction, cancellationToken);
        var database = ReadDatabase(connection, transaction, path, now, cancellationToken);
        // Committing only ends the read transaction, since nothing here writes.
        transaction.Commit();
        return new(database, counts, events, people);
    }

    private static RecordCounts ReadCounts(SqliteConnection connection, SqliteTransaction transaction, CancellationToken cancellationToken)
    {
        var counts = RecordCounts.Empty;
        TreeDetailsReader.Query(connection, transaction, cancellationToken, """
            SELECT
                (SELECT count(*) FROM person WHERE kind = 'person' AND deleted_at IS NULL),
                (SELECT count(*) FROM place WHERE deleted_at IS NULL),
                (SELECT count(*) FROM source WHERE deleted_at IS NULL),
                (SELECT count(*) FROM citation WHERE deleted_at IS NULL),
                (SELECT count(*) FROM repository WHERE deleted_at IS NULL),
                (SELECT count(*) FROM media WHERE deleted_at IS NULL),
                (SELECT count(*) FROM media_file f JOIN media m ON m.id = f.media_id AND m.deleted_at IS NULL WHERE f.deleted_at IS NULL),
                (SELECT count(*) FROM note WHERE deleted_at IS NULL),
                (SELECT count(*) FROM research_task WHERE deleted_at IS NULL AND status IN ('todo', 'in_progress', 'waiting')),
                (SELECT count(*) FROM research_task WHERE deleted_at IS NULL);
            """, reader => counts = counts with
            {
                Persons = reader.GetInt64(0), Places = reader.GetInt64(1), Sources = reader.GetInt64(2), Citations = reader.GetInt64(3),
                Repositories = reader.GetInt64(4), MediaItems = reader.GetInt64(5), MediaFiles = reader.GetInt64(6), Notes = reader.GetInt64(7),
                OpenTasks = reader.GetInt64(8), Tasks = reader.GetInt64(9),
            });
        return counts;
    }

    private static EventFigures ReadEvents(SqliteConnection connection, SqliteTransaction transaction, CancellationToken cancellationToken)
    {
        var types = new List<RankedItem>();
        long total = 0, cited = 0;
        // The own CTE keeps events with a live principal, either a live person of kind person or a
        // live couple. Each such event counts once per type. An event counts as cited when a live
        // citation reference points at the event itself or at any of its live participants.
        TreeDetailsReader.Query(connection, transaction, cancellationToken, """
            WITH own AS (
                SELECT DISTINCT ep.event_id AS id
                FROM event_participant ep
                LEFT JOIN person p ON p.id = ep.person_id
                LEFT JOIN couple c ON c.id = ep.couple_id
                WHERE ep.deleted_at IS NULL AND ep.role = '_PRIN'
                  AND ((p.kind = 'person' AND p.deleted_at IS NULL) OR (c.id IS NOT NULL AND c.deleted_at IS NULL)))
            SELECT e.event_type, t.name, count(*),
                sum(EXISTS (
                    SELECT 1 FROM citation_ref cr
                    JOIN citation ci ON ci.id = cr.citation_id AND ci.deleted_at IS NULL
                    WHERE cr.deleted_at IS NULL
                      AND ((cr.entity_type = 'event' AND cr.entity_id = e.id)
                        OR (cr.entity_type = 'event_participant' AND cr.entity_id IN (
                            SELECT x.id FROM event_participant x WHERE x.event_id = e.id AND x.deleted_at IS NULL)))))
            FROM own
            JOIN event e ON e.id = own.id
            JOIN event_type t ON t.code = e.event_type
            WHERE e.deleted_at IS NULL AND e.occurred = 1
            GROUP BY e.event_type, t.name;
            """, reader =>
        {
            var count = reader.GetInt64(2);
            // The type's display name goes through BuiltInNames with the stored name as a second
            // argument, and the count is narrowed to int for the ranked item.
            types.Add(new(reader.GetString(0), BuiltInNames.EventType(reader.GetString(0), reader.GetString(1)), (int)count));
            total += count;
            cited += reader.GetInt64(3);
        });
        var sorted = new List<RankedItem>();
        // Most frequent types come first, and ties are ordered by label case-insensitively in the
        // current culture.
        sorted.AddRange(types.OrderByDescending(t => t.Count).ThenBy(t => t.Label, StringComparer.CurrentCultureIgnoreCase));
        return new(new ReadOnlyCollection<RankedItem>(sorted), total, cited);
    }

    private static DatabaseFigures ReadDatabase(SqliteConnection connection, SqliteTransaction transaction, string path, DateTimeOffset now, CancellationToken cancellationToken)
    {
        long mediaBytes = 0, changes = 0;
        long? createdAt = null, lastChanged = null;
        // Files are grouped by content hash and only the largest size in each group is summed, so
        // copies with the same contents count once; with no files the sum is 0.
        TreeDetailsReader.Query(connection, transaction, cancellationToken, """
            SELECT coalesce(sum(size), 0) FROM (
                SELECT max(f.size_bytes) AS size
                FROM media_file f JOIN media m ON m.id = f.media_id AND m.deleted_at IS NULL
                WHERE f.deleted_at IS NULL
                GROUP BY f.content_hash);
            """, reader => mediaBytes = reader.GetInt64(0));
        // A created_at value that is missing or not an integer leaves createdAt null.
        TreeDetailsReader.Query(connection, transaction, cancellationToken,
            "SELECT value FROM db_info WHERE key = 'created_at';",
            reader => createdAt = long.TryParse(TreeDetailsReader.Text(reader, 0), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : null);
        // System transactions are left out of the change count, and max gives null when there are
        // no other transactions.
        TreeDetailsReader.Query(connection, transaction, cancellationToken,
            "SELECT count(*), max(created_at) FROM change_txn WHERE kind <> 'system';",
            reader => { changes = reader.GetInt64(0); lastChanged = reader.IsDBNull(1) ? null : reader.GetInt64(1); });
        var recent = new List<RecentChange>();
        // Takes the twelve newest non-system changes by hlc. A member that cannot be found gives
        // an empty author name, and the stored description is passed to Phrase.FromJson together
        // with the phrase.
        TreeDetailsReader.Query(connection, transaction, cancellationToken,
            """
            SELECT t.description, t.kind, t.created_at, coalesce(m.display_name, ''), t.description_phrase
            FROM change_txn t
            LEFT JOIN member m ON m.id = t.author_id
            WHERE t.kind <> 'system'
            ORDER BY t.hlc DESC
            LIMIT 12;
            """, reader => recent.Add(new(
                Phrase.FromJson(TreeDetailsReader.Text(reader, 4), reader.GetString(0)).ToString(),
                reader.GetString(1), reader.GetInt64(2), reader.GetString(3))));
        // The last twelve calendar months, this one last, each from the clock the caller passed.
        var thisMonth = new DateTimeOffset(now.Year, now.Month, 1, 0, 0, 0, now.Offset);
        // The window starts eleven months before this one, so thisMonth is the twelfth bucket.
        var first = thisMonth.AddMonths(-11);
        var perMonth = new int[12];
        using (var command = connection.CreateCommand())
        {
            command.Transaction = transaction;
            command.CommandText = "SELECT created_at FROM change_txn WHERE kind <> 'system' AND created_at >= $from;";
            // Only rows on or after the first day of the window are fetched, compared in Unix
            // milliseconds.
            command.Parameters.AddWithValue("$from", first.ToUnixTimeMilliseconds());
            // Cancelling the token cancels the running command.
            using var registration = cancellationToken.Register(command.Cancel);
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                var local = DateTimeOffset.FromUnixTimeMilliseconds(reader.GetInt64(0)).ToOffset(now.Offset);
                // Bucket index comes from the month difference in the caller's offset. With first
                // in month 5 of year Y, a change in month 2 of Y+1 gives 12 + 2 − 5 = 9.
                var index = (local.Year - first.Year) * 12 + local.Month - first.Month;
                // Timestamps after the current month give an index of 12 or more and are dropped.
                if (index is >= 0 and < 12) perMonth[index]++;
            }
        }
        // Emits all twelve months in order, including those with no changes.
        var activity = Enumerable.Range(0, 12)
            .Select(i => (Month: first.AddMonths(i), Count: perMonth[i]))
            .Select(m => new MonthCount(m.Month.Year, m.Month.Month, m.Count)).ToList();
        // The database size adds the SQLite write-ahead log beside the file, since recent writes
        // may still sit there.
        return new(path, FileSize(path) + FileSize(path + "-wal"), DatabaseLibrary.MediaFolder(path), mediaBytes,
            Migrations.GetVersion(connection), createdAt, lastChanged, changes, recent, activity);
    }

    internal static long FileSize(string path)
    {
        // A missing file, an I/O error or denied access each count as size 0, so the report still
        // builds.
        try { var file = new FileInfo(path); return file.Exists ? file.Length : 0; }
        catch (IOException) { return 0; }
        catch (UnauthorizedAccessException) { return 0; }
    }

    private static StatisticsInput ReadInput(SqliteConnection connection, SqliteTransaction transaction,
        IReadOnlyList<FamilyUnit> units, CancellationToken cancellationToken)
    {
        var persons = new List<(Guid Id, string Sex, bool? Living)>();
        // The living column is null when unknown; otherwise only the value 1 means true.
        TreeDetailsReader.Query(connection, transaction, cancellationToken,
            "SELECT id, sex, living FROM person WHERE kind = 'person' AND deleted_at IS NULL;",
            reader => persons.Add((Id(reader, 0), reader.GetString(1), reader.IsDBNull(2) ? null : reader.GetInt64(2) == 1)));
        var names = new Dictionary<Guid, (int Sort, NameParts Name)>();
        // Names of live persons arrive ordered by sort order, then creation time, then id, and
        // KeepPreferred collects one per person into the map.
        TreeDetailsReader.Query(connection, transaction, cancellationToken,
            """
            SELECT n.person_id, n.sort_order, name_prefix, given, nickname, surname_prefix, surname, name_suffix, name_text
            FROM person_name n
            JOIN person p ON p.id = n.person_id AND p.kind = 'person' AND p.deleted_at IS NULL
            WHERE n.deleted_at IS NULL
            ORDER BY n.sort_order, n.created_at, n.id;
            """,
            reader => TreeDetailsReader.KeepPreferred(names, reader));
        // Shared tail for vital-event queries: it keeps principal roles of live persons in
        // occurred, live events of the six birth and death types. The place is left-joined, so a
        // deleted place gives a null id while the recorded place text remains.
        const string Subjects = """
            JOIN person p ON p.id = ep.person_id AND p.kind = 'person' AND p.deleted_at IS NULL
            LEFT JOIN place pl ON pl.id = e.place_id AND pl.deleted_at IS NULL
            WHERE ep.role = '_PRIN' AND ep.deleted_at IS NULL AND e.deleted_at IS NULL AND e.occurred = 1
              AND e.event_type IN ('BIRT', 'CHR', 'BAPM', 'DEAT', 'BURI', 'CREM');
            """;
        var vital = new Dictionary<Guid, List<VitalRow>>();
        // Rows are grouped per person for the birth and death choice below.
        TreeDetailsReader.Query(connection, transaction, cancellationToken, $"""
            SELECT ep.person_id, e.event_type, e.date_value, e.date_phrase, e.date_kind, e.date_precision, e.date_sort, e.date_min, e.date_max,
                ep.is_preferred, pl.id, e.place_recorded
            FROM event_participant ep
            JOIN event e ON e.id = ep.event_id
            {Subjects}
            """, reader => List(vital, Id(reader, 0)).Add(new(reader.GetString(1), Date(reader, 2), reader.GetInt64(9) == 1,
                reader.IsDBNull(10) ? null : Id(reader, 10), TreeDetailsReader.Text(reader, 11))));
        // Those with any event, own or a couple's, alive or dead.
        var withEvents = new HashSet<Guid>();
        // A couple event counts for both partners. The event must be live, but occurred is not
        // checked here.
        TreeDetailsReader.Query(connection, transaction, cancellationToken, """
            SELECT ep.person_id, c.partner1_id, c.partner2_id
            FROM event_participant ep
            JOIN event e ON e.id = ep.event_id AND e.deleted_at IS NULL
            LEFT JOIN couple c ON c.id = ep.couple_id AND c.deleted_at IS NULL
            WHERE ep.role = '_PRIN' AND ep.deleted_at IS NULL;
            """, reader =>
        {
            // Columns 0 to 2 are the person and the two partners; the null ones are skipped.
            for (var column = 0; column < 3; column++)
                if (!reader.IsDBNull(column)) withEvents.Add(Id(reader, column));
        });
        var people = new List<StatPerson>(persons.Count);
        foreach (var (id, sex, living) in persons)
        {
            // A person without vital rows gets an empty list, so the pickers still run.
            var rows = vital.GetValueOrDefault(id) ?? [];
            var birth = VitalEvents.PickBirth(rows, r => r.Candidate);
            var death = VitalEvents.PickDeath(rows, r => r.Candidate);
            // A person with no live name gets a NameParts of all nulls. Free place text is passed
            // only when the event has no linked place id.
            people.Add(new(id, sex, names.GetValueOrDefault(id).Name ?? new NameParts(null, null, null, null, null, null),
                birth is { } b ? new(b.Item1.Date, b.Item2) : null,
                death is { } d ? new(d.Item1.Date, d.Item2) : null,
                VitalEvents.IsDeceased(rows, r => r.Candidate),
                living, birth?.Item1.PlaceId, birth?.Item1.PlaceId is null ? birth?.Item1.PlaceText : null,
                death?.Item1.PlaceId, death?.Item1.PlaceId is null ? death?.Item1.PlaceText : null, withEvents.Contains(id)));
        }
        return new(people, ReadFamilies(connection, transaction, units, cancellationToken), PlaceCountries.All(connection, transaction, cancellationToken),
            LivingRules.Read(connection, transaction));
    }

    private static List<StatFamily> ReadFamilies(SqliteConnection connection, SqliteTransaction transaction,
        IReadOnlyList<FamilyUnit> units, CancellationToken cancellationToken)
    {
        // Couples whose type is married.
        var married = new HashSet<Guid>();
        TreeDetailsReader.Query(connection, transaction, cancellationToken,
            "SELECT id FROM couple WHERE couple_type = 'married' AND deleted_at IS NULL;",
            reader => married.Add(Id(reader, 0)));
        var marriages = new Dictionary<Guid, DateColumns>();
        var divorces = new Dictionary<Guid, DateColumns>();
        // Keeps the earliest marriage per couple in one map and the earliest divorce or annulment
        // in the other, since DIV and ANUL share that map.
        TreeDetailsReader.Query(connection, transaction, cancellationToken, """
            SELECT ep.couple_id, e.event_type, e.date_value, e.date_phrase, e.date_kind, e.date_precision, e.date_sort, e.date_min, e.date_max
            FROM event_participant ep
            JOIN event e ON e.id = ep.event_id
            WHERE ep.couple_id IS NOT NULL AND ep.role = '_PRIN' AND ep.deleted_at IS NULL AND e.deleted_at IS NULL AND e.occurred = 1
              AND e.event_type IN ('MARR', 'DIV', 'ANUL');
            """, reader =>
        {
            var couple = Id(reader, 0);
            var date = Date(reader, 2);
            var map = reader.GetString(1) == "MARR" ? marriages : divorces;
            // A date replaces the stored one only when Earlier says it sorts before it.
            if (!map.TryGetValue(couple, out var earlier) || Earlier(date, earlier)) map[couple] = date;
        });
        return units.Select(u =>
            {
                var children = new List<StatChild>();
                children.AddRange(u.Children.Select(c => new StatChild(c.PersonId, Link(c.FromPartner1), Link(c.FromPartner2))));
                // A family counts as married when its couple is typed married or has any marriage
                // event. Units without a couple id are unmarried and have no dates.
                return new StatFamily(u.CoupleId, u.Partner1Id, u.Partner2Id, new ReadOnlyCollection<StatChild>(children),
                    u.CoupleId is { } id && (married.Contains(id) || marriages.ContainsKey(id)),
                    u.CoupleId is { } marriage ? marriages.GetValueOrDefault(marriage) : null,
                    u.CoupleId is { } divorce ? divorces.GetValueOrDefault(divorce) : null);
            }).ToList();
    }

    /// <summary>Whether a date sorts before another, a date without a sort value counting later.</summary>
    private static bool Earlier(DateColumns date, DateColumns than) =>
        date.Sort is { } sort && (than.Sort is not { } otherSort || sort < otherSort);

    /// <summary>
    /// Maps a child's pedigree to a link; any value other than birth or adopted becomes Other.
    /// </summary>
    private static StatLink Link(Pedigree? pedigree) => pedigree switch
    {
        null => StatLink.None,
        Pedigree.Birth => StatLink.Birth,
        Pedigree.Adopted => StatLink.Adopted,
        _ => StatLink.Other,
    };

    /// <summary>Fills in the place names of a counted list of places.</summary>
    private static IReadOnlyList<PlaceCount> Label(SqliteConnection connection, SqliteTransaction transaction,
        IReadOnlyList<PlaceCount> places, CancellationToken cancellationToken)
    {
        // Only entries with a place id are looked up.
        var ids = places.Select(p => p.PlaceId).OfType<Guid>().ToList();
        var texts = PersonRecordReader.ReadPlaces(connection, transaction, ids, cancellationToken);
        var labelled = new List<PlaceCount>();
        // Entries without an id, or whose id was not found, are kept unchanged.
        labelled.AddRange(places.Select(p => p.PlaceId is { } id && texts.TryGetValue(id, out var text) ? p with { Text = text.Text } : p));
        return new ReadOnlyCollection<PlaceCount>(labelled);
    }

    /// <summary>
    /// Ids are stored as blobs and turned into Guids by Ids.FromBytes.
    /// </summary>
    private static Guid Id(SqliteDataReader reader, int ordinal) => Ids.FromBytes((byte[])reader.GetValue(ordinal));
    private static int? Int(SqliteDataReader reader, int ordinal) => reader.IsDBNull(ordinal) ? null : reader.GetInt32(ordinal);
    /// <summary>
    /// Reads seven consecutive columns from the ordinal: four text columns, then sort, min and max
    /// as nullable ints, matching the column order of the event queries.
    /// </summary>
    private static DateColumns Date(SqliteDataReader reader, int ordinal) => new(TreeDetailsReader.Text(reader, ordinal),
        TreeDetailsReader.Text(reader, ordinal + 1), TreeDetailsReader.Text(reader, ordinal + 2), TreeDetailsReader.Text(reader, ordinal + 3),
        Int(reader, ordinal + 4), Int(reader, ordinal + 5), Int(reader, ordinal + 6));
    private static List<VitalRow> List(Dictionary<Guid, List<VitalRow>> map, Guid key)
    {
        // Gets the person's list, creating and storing an empty one on first use.
        if (!map.TryGetValue(key, out var list)) map[key] = list = [];
        return list;
    }
    private sealed record VitalRow(string Type, DateColumns Date, bool Preferred, Guid? PlaceId, string PlaceText)
    {
        /// <summary>
        /// A candidate has a date when its date columns are not empty, and the date sort value is
        /// passed along for picking.
        /// </summary>
        public VitalCandidate Candidate => new(Type, !Date.IsEmpty, Preferred, Date.Sort);
    }
}
