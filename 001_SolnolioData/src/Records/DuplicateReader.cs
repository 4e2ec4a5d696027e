/*
 * Gathers duplicate-person candidates from SQLite and builds a report around them. Both entry
 * points fill a Rows holder with sex, name and principal vital-event rows. They then call
 * Rows.Facts to pick each person's birth and death, and Rows.Cards to turn those picks into
 * display cards. Cards reads the picks that Facts stores, so Facts must run first. Read works over
 * all live persons in its own deferred transaction, passes the facts and not-same pairs to
 * DuplicateFinder, and reads cards only for matched persons, while ReadPersons does the same for
 * given ids inside the caller's transaction.
 */
using Solnolio.Core;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;
using Solnolio.Graph;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// <summary>
/// Read-side assembly for duplicate-person candidates. Live persons with their names, sex and
/// birth/death facts, the pairs marked as not the same person and the supplied graph go to the
/// finder; the matched persons are then read back as display cards.
/// </summary>
public static class DuplicateReader
{
    // A principal's vital event row, and the row picked for birth or death.
    sealed record VitalRow(string Type, string? DateValue, string? DatePhrase, int? Sort, bool IsPreferred,
        int? Min, int? Max, string Precision, string Kind, Guid? PlaceId, string? PlaceRecorded);
    /// <summary>
    /// IsSubstitute is the second value of the pick returned by VitalEvents, carried unchanged into
    /// both the event facts and the card.
    /// </summary>
    sealed record Picked(VitalRow Row, bool IsSubstitute);

    /// <summary>All live persons compared as candidates: pairs marked as not the same and
    /// ancestor/descendant pairs are excluded, and the graph is used as read.</summary>
    public static DuplicateReport Read(SqliteConnection connection, FamilyGraph graph,
        CancellationToken cancellationToken = default)
    {
        using SqliteTransaction transaction = connection.BeginTransaction(deferred: true);
        // The deferred transaction keeps every read, including cards and shared names, in one
        // transaction; it is committed only after the last read, and disposal without a commit
        // rolls it back when an exception escapes.
        Rows rows = new();
        // Sexes decides who is a candidate: Facts iterates only these keys, so names or events of
        // any other id are never compared.
        TreeDetailsReader.Query(connection, transaction, cancellationToken,
            "SELECT id, sex FROM person WHERE kind = 'person' AND deleted_at IS NULL;",
            r => rows.Sexes[Id(r, 0)] = r.GetString(1));
        // Names arrive by sort_order, then created_at, then id, and AddName appends in that order,
        // so the first name in each list is the one shown on the card.
        TreeDetailsReader.Query(connection, transaction, cancellationToken,
            """
            SELECT n.person_id, name_prefix, given, nickname, surname_prefix, surname, name_suffix, name_text
            FROM person_name n
            JOIN person p ON p.id = n.person_id AND p.kind = 'person' AND p.deleted_at IS NULL
            WHERE n.deleted_at IS NULL
            ORDER BY n.sort_order, n.created_at, n.id;
            """, rows.AddName);
        // Only occurred events where the person is principal ('_PRIN') count, limited to the
        // listed event types that the birth and death picks choose from.
        TreeDetailsReader.Query(connection, transaction, cancellationToken,
            """
            SELECT ep.person_id, e.event_type, e.date_value, e.date_phrase, e.date_sort, ep.is_preferred, e.date_min, e.date_max,
                   e.date_precision, e.date_kind, e.place_id, e.place_recorded
            FROM event_participant ep
            JOIN event e ON e.id = ep.event_id
            JOIN person p ON p.id = ep.person_id AND p.kind = 'person' AND p.deleted_at IS NULL
            WHERE ep.role = '_PRIN' AND ep.deleted_at IS NULL AND e.deleted_at IS NULL AND e.occurred = 1
              AND e.event_type IN ('BIRT', 'CHR', 'BAPM', 'DEAT', 'BURI', 'CREM');
            """, rows.AddVital);

        // Each not-same row is passed as stored, in person_id, other_id order.
        List<(Guid, Guid)> marked = [];
        TreeDetailsReader.Query(connection, transaction, cancellationToken,
            "SELECT person_id, other_id FROM person_not_same WHERE deleted_at IS NULL;",
            r => marked.Add((Id(r, 0), Id(r, 1))));

        // Besides the returned facts, this fills the picked vitals that Cards reads below.
        List<DuplicatePersonFacts> persons = rows.Facts(graph);
        // The exclusion predicate is true only when both ids are in the graph and the first is a
        // blood ancestor of the second; a person missing from the graph never yields true.
        IReadOnlyList<DuplicateMatch> result =
            DuplicateFinder.Find(persons, marked, (a, b) => graph.Contains(a) && graph.Contains(b)
                && graph.IsAncestorOf(a, b, Traversal.Blood), cancellationToken);

        // Cards are read only for persons appearing in at least one match, each once.
        HashSet<Guid> people = result.SelectMany(m => new[] { m.First, m.Second }).ToHashSet();
        Dictionary<Guid, DuplicatePerson> cards = rows.Cards(connection, transaction, people, cancellationToken);

        // Evidence may name a shared person; null entries are dropped and repeats collapsed before
        // their names are read.
        List<Guid> sharedPeople = result.SelectMany(m => m.Evidence)
            .Select(e => e.Shared).OfType<Guid>().Distinct().ToList();
        Dictionary<Guid, NameParts> sharedNames = TreeDetailsReader.ReadNames(
            connection, transaction, sharedPeople, cancellationToken);

        transaction.Commit();
        // persons.Count is the number of live persons compared, not the number matched.
        return new DuplicateReport(result, cards, sharedNames, persons.Count);
    }

    /// <summary>Facts and cards for the given ids, read in the caller's transaction.</summary>
    internal static (IReadOnlyDictionary<Guid, DuplicatePersonFacts> Facts,
        IReadOnlyDictionary<Guid, DuplicatePerson> Cards) ReadPersons(SqliteConnection connection,
            SqliteTransaction transaction, FamilyGraph graph, IReadOnlyList<Guid> ids,
            CancellationToken cancellationToken)
    {
        // Ids that are not live persons get no sex row, so they are absent from both returned
        // dictionaries even though their name rows may be read.
        Rows rows = new();
        TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken,
            "SELECT id, sex FROM person WHERE id IN ({0}) AND kind = 'person' AND deleted_at IS NULL;",
            r => rows.Sexes[Id(r, 0)] = r.GetString(1));
        TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken,
            """
            SELECT person_id, name_prefix, given, nickname, surname_prefix, surname, name_suffix, name_text
            FROM person_name
            WHERE deleted_at IS NULL AND person_id IN ({0})
            ORDER BY sort_order, created_at, id;
            """, rows.AddName);
        // In SQLite, CROSS JOIN keeps event_participant as the outer table, so the lookup starts
        // from the batched person ids.
        TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken,
            """
            SELECT ep.person_id, e.event_type, e.date_value, e.date_phrase, e.date_sort, ep.is_preferred, e.date_min, e.date_max,
                   e.date_precision, e.date_kind, e.place_id, e.place_recorded
            FROM event_participant ep
            CROSS JOIN event e ON e.id = ep.event_id
            WHERE ep.person_id IN ({0}) AND ep.role = '_PRIN' AND ep.deleted_at IS NULL AND e.deleted_at IS NULL AND e.occurred = 1
              AND e.event_type IN ('BIRT', 'CHR', 'BAPM', 'DEAT', 'BURI', 'CREM');
            """, rows.AddVital);

        List<DuplicatePersonFacts> persons = rows.Facts(graph);
        Dictionary<Guid, DuplicatePerson> cards = rows.Cards(connection, transaction,
            persons.Select(p => p.PersonId).ToHashSet(), cancellationToken);
        // Both dictionaries have the same keys, since cards are built for exactly the persons that
        // got facts.
        return (persons.ToDictionary(f => f.PersonId), cards);
    }

    /// <summary>
    /// Exact is true only for a day-precision exact date whose Min equals Max: Min 5 and Max 5
    /// gives true, while Min 5 and Max 9 gives false even at day precision.
    /// </summary>
    static DuplicateEvent? Event(Picked? picked) => picked is null ? null
        : new DuplicateEvent(picked.Row.Min, picked.Row.Max,
            picked.Row is { Precision: "day", Kind: "exact" } && picked.Row.Min == picked.Row.Max,
            picked.IsSubstitute, picked.Row.PlaceId, picked.Row.PlaceRecorded);

    /// <summary>
    /// A row counts as dated when it has either a date value or a date phrase; the pick rule
    /// receives the type, that flag, the preferred flag and the sort key.
    /// </summary>
    static VitalCandidate Candidate(VitalRow row) => new(row.Type,
        row.DateValue is not null || row.DatePhrase is not null, row.IsPreferred, row.Sort);

    static NameParts Name(SqliteDataReader r)
    {
        // Columns 1 to 6 map in query order to prefix, given, nickname, surname prefix, surname
        // and suffix; a row holding only name_text "Ann /Lee/" is parsed from "Ann Lee".
        NameParts structured = new(TreeDetailsReader.Text(r, 1), TreeDetailsReader.Text(r, 2),
            TreeDetailsReader.Text(r, 3), TreeDetailsReader.Text(r, 4), TreeDetailsReader.Text(r, 5),
            TreeDetailsReader.Text(r, 6));
        // Without a given name or surname, the display text is parsed with its slashes removed.
        return structured.Given is null && structured.Surname is null
            && TreeDetailsReader.Text(r, 7) is { } name
            ? NameParts.ParseDisplayName(name.Replace("/", "", StringComparison.Ordinal)) : structured;
    }

    /// <summary>
    /// The id column must hold a blob; the cast throws for any other stored type.
    /// </summary>
    static Guid Id(SqliteDataReader reader, int ordinal) => Ids.FromBytes((byte[])reader.GetValue(ordinal));

    static int? Int(SqliteDataReader reader, int ordinal) =>
        reader.IsDBNull(ordinal) ? null : reader.GetInt32(ordinal);

    // Per-person sexes, names and vital rows, and the birth and death picked from them.
    sealed class Rows
    {
        /// <summary>
        /// The keys of Sexes are the persons this holder describes; Facts iterates only these ids,
        /// so every fact and card belongs to a person with a sex row.
        /// </summary>
        public Dictionary<Guid, string> Sexes { get; } = [];
        readonly Dictionary<Guid, List<NameParts>> _names = [];
        readonly Dictionary<Guid, List<VitalRow>> _events = [];
        /// <summary>
        /// Filled only by Facts; Cards looks up each requested person here, so an id without an
        /// entry throws KeyNotFoundException.
        /// </summary>
        readonly Dictionary<Guid, (Picked? Birth, Picked? Death)> _vitals = [];

        public void AddName(SqliteDataReader r)
        {
            Guid person = Id(r, 0);
            if (!_names.TryGetValue(person, out List<NameParts>? run))
            {
                run = [];
                _names[person] = run;
            }
            run.Add(Name(r));
        }

        public void AddVital(SqliteDataReader r)
        {
            Guid person = Id(r, 0);
            if (!_events.TryGetValue(person, out List<VitalRow>? run)) _events[person] = run = [];
            // is_preferred is true only when the stored integer is 1, and the place id is null
            // when its column is null.
            run.Add(new VitalRow(r.GetString(1), TreeDetailsReader.Text(r, 2),
                TreeDetailsReader.Text(r, 3), Int(r, 4), r.GetInt64(5) == 1, Int(r, 6), Int(r, 7),
                TreeDetailsReader.Text(r, 8)!, TreeDetailsReader.Text(r, 9)!,
                r.IsDBNull(10) ? null : Id(r, 10), TreeDetailsReader.Text(r, 11)));
        }

        // Birth and death each picked by the shared rule.
        public List<DuplicatePersonFacts> Facts(FamilyGraph graph)
        {
            List<DuplicatePersonFacts> facts = new(Sexes.Count);
            foreach ((Guid id, string sex) in Sexes)
            {
                // A person with no principal vital rows passes an empty list to both picks.
                List<VitalRow> vitals = _events.GetValueOrDefault(id) ?? [];
                Picked? birth = VitalEvents.PickBirth(vitals, Candidate) is var b && b.HasValue
                    ? new Picked(b.Value.Item1, b.Value.Item2) : null;
                Picked? death = VitalEvents.PickDeath(vitals, Candidate) is var d && d.HasValue
                    ? new Picked(d.Value.Item1, d.Value.Item2) : null;
                // The picks are kept so that Cards shows the same birth and death the finder
                // compared.
                _vitals[id] = (birth, death);
                // Persons outside the graph get empty parent and partner lists instead of a graph
                // lookup.
                bool live = graph.Contains(id);
                facts.Add(new DuplicatePersonFacts(id,
                    _names.GetValueOrDefault(id) ?? [], sex, Event(birth), Event(death),
                    live ? graph.Parents(id, Traversal.Blood) : [], live ? graph.Partners(id) : []));
            }
            return facts;
        }

        // Card facts with place display names read in one batch.
        public Dictionary<Guid, DuplicatePerson> Cards(SqliteConnection connection,
            SqliteTransaction transaction, HashSet<Guid> persons, CancellationToken cancellationToken)
        {
            // Place ids from each requested person's picked birth and death are gathered,
            // deduplicated and read in one call.
            Dictionary<Guid, PersonRecordReader.PlaceText> places = PersonRecordReader.ReadPlaces(connection,
                transaction, persons.SelectMany(p => new[] { _vitals[p].Birth?.Row.PlaceId,
                    _vitals[p].Death?.Row.PlaceId }).OfType<Guid>().Distinct().ToList(), cancellationToken);
            DuplicateVital? Vital(Picked? picked)
            {
                if (picked is null) return null;
                VitalRow row = picked.Row;
                // A place id missing from the batch passes null place text to Show.
                EventPlace place = PlaceDisplay.Show(
                    row.PlaceId is { } id ? places.GetValueOrDefault(id) : null,
                    row.PlaceId, row.PlaceRecorded, row.Min, row.Max, null, null);
                // The linked style text is used when it yields a value, otherwise the recorded
                // place text.
                return new DuplicateVital(row.Type, picked.IsSubstitute, row.DateValue, row.DatePhrase,
                    PlaceDisplay.Style.Linked(place.Linked, row.PlaceRecorded) ?? row.PlaceRecorded);
            }
            // A person without a name row gets empty name parts.
            DuplicatePerson Card(Guid p) => new(p,
                _names.GetValueOrDefault(p)?.FirstOrDefault() ?? new NameParts(null, null, null, null, null, null),
                Sexes[p], Vital(_vitals[p].Birth), Vital(_vitals[p].Death));
            // Every requested person must have a sex entry, or the Sexes lookup in Card throws.
            return persons.ToDictionary(p => p, Card);
        }
    }
}
