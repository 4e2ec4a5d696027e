/*
 * Gathers research facts for a set of people in one deferred read transaction: whether they are
 * marked living, the events they or their couples are principal in, the citations, sources and
 * place details behind those events, and their names. Each query runs in batches over an id list
 * and fills a dictionary or the shared row list. After the commit, the rows are joined in memory
 * with those dictionaries, and with the family graph for parents and partner. People not found as
 * undeleted persons are dropped from the result.
 */
using Solnolio.Core;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;
using Solnolio.Graph;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

public static class ResearchFactsReader
{
    /// <summary>The event columns a row is read from; the person goes first.</summary>
    private const string Columns = """
        ep.id, e.id, e.event_type, e.occurred, e.date_value, e.date_phrase, e.date_sort, ep.is_preferred,
        e.place_id IS NOT NULL OR e.place_recorded IS NOT NULL, e.place_id, e.place_recorded, e.date_min, e.date_max,
        e.value, et.kind = 'attribute'
        """;

    /// <summary>
    /// What is known of each of the live <paramref name="persons"/> for research: whether they
    /// are marked living, the events they or their couples are principal in with the citations,
    /// sources and place behind each, whether they have a father, a mother and a partner, and
    /// their names.
    /// </summary>
    public static IReadOnlyList<ResearchFacts> Read(SqliteConnection connection, FamilyGraph graph,
        IReadOnlyCollection<Guid> persons, CancellationToken cancellationToken)
    {
        // Duplicates are removed so each person is queried and returned once; the result keeps the
        // order in which each person first appears in persons.
        List<Guid> ids = [.. persons.Distinct()];
        using var transaction = connection.BeginTransaction(deferred: true);
        var rule = LivingRules.Read(connection, transaction);
        var defaultCountry = PlaceCountries.DefaultCountry(connection, transaction);
        var living = new Dictionary<Guid, bool?>();
        // Only undeleted rows of kind 'person' land here, and this dictionary later decides who is
        // returned; a null living column stays null rather than becoming false.
        TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken,
            "SELECT id, living FROM person WHERE kind = 'person' AND deleted_at IS NULL AND id IN ({0});",
            r => living[Id(r, 0)] = r.IsDBNull(1) ? null : r.GetInt64(1) == 1);
        var rows = new List<Row>();
        // The braces around "{0}" leave a literal {0} placeholder in this interpolated string for
        // Batches to fill with each batch of ids. Column 0 is the person, so the shared Columns
        // start at ordinal 1, which Row.From relies on.
        TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken, $"""
            SELECT ep.person_id, {Columns}
            FROM event_participant ep
            JOIN event e ON e.id = ep.event_id AND e.deleted_at IS NULL
            LEFT JOIN event_type et ON et.code = e.event_type
            WHERE ep.role = '_PRIN' AND ep.deleted_at IS NULL AND ep.person_id IN ({"{0}"});
            """, r => rows.Add(Row.From(r, Id(r, 0))));
        // A person who is either partner of an undeleted couple gets that couple's principal
        // events, tagged IsCouple. These rows are added after the person's own rows, so DistinctBy
        // later keeps the personal row when an event appears in both.
        TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken, $"""
            SELECT p.id, {Columns}
            FROM couple c
            JOIN person p ON p.id IN (c.partner1_id, c.partner2_id)
            JOIN event_participant ep ON ep.couple_id = c.id AND ep.role = '_PRIN' AND ep.deleted_at IS NULL
            JOIN event e ON e.id = ep.event_id AND e.deleted_at IS NULL
            LEFT JOIN event_type et ON et.code = e.event_type
            WHERE c.deleted_at IS NULL AND p.id IN ({"{0}"});
            """, r => rows.Add(Row.From(r, Id(r, 0)) with { IsCouple = true }));

        // Citations are looked up both on the event and on the participant link, and the two are
        // merged per row below.
        var eventCitations = PersonRecordReader.CitationsPer(connection, transaction, "event", [.. rows.Select(r => r.EventId)], cancellationToken);
        var participantCitations = PersonRecordReader.CitationsPer(connection, transaction, "event_participant", [.. rows.Select(r => r.ParticipantId)], cancellationToken);
        var sources = SourcesOf(connection, transaction,
            [.. eventCitations.Values.Concat(participantCitations.Values).SelectMany(c => c).Distinct()], cancellationToken);
        // Only rows with a place id feed the country, line and pack lookups; rows with only
        // recorded place text are handled from that text below.
        List<Guid> placeIds = [.. rows.Where(r => r.PlaceId is not null).Select(r => r.PlaceId!.Value).Distinct()];
        var countries = PlaceCountries.Of(connection, transaction, placeIds, cancellationToken);
        var lines = PlaceCountries.Lines(connection, transaction, placeIds, cancellationToken);
        var linked = new HashSet<Guid>();
        // A place counts as linked when its pack_ref is set.
        TreeDetailsReader.Batches(connection, transaction, placeIds, cancellationToken,
            "SELECT id FROM place WHERE pack_ref IS NOT NULL AND id IN ({0});", r => linked.Add(Id(r, 0)));
        var names = new Dictionary<Guid, List<ResearchFactName>>();
        // The ORDER BY fixes the order of each person's name list, since rows are appended as they
        // arrive.
        TreeDetailsReader.Batches(connection, transaction, ids, cancellationToken, """
            SELECT person_id, id, given, surname FROM person_name
            WHERE deleted_at IS NULL AND person_id IN ({0})
            ORDER BY sort_order, created_at, id;
            """, r => (names.TryGetValue(Id(r, 0), out var list) ? list : names[Id(r, 0)] = []).Add(
                new ResearchFactName(Id(r, 1), TreeDetailsReader.Text(r, 2)!, TreeDetailsReader.Text(r, 3)!)));
        // All reads share one transaction, so they see one consistent state; everything after the
        // commit works only on the loaded maps.
        transaction.Commit();

        var events = rows.ToLookup(r => r.PersonId, r =>
        {
            // Example: event citations {A, B} and participant citations {B, C} give the set {A, B,
            // C}, so the count is 3, not 4.
            var citations = new HashSet<Guid>(eventCitations.GetValueOrDefault(r.EventId) ?? []);
            citations.UnionWith(participantCitations.GetValueOrDefault(r.ParticipantId) ?? []);
            // A place id missing from the country map yields null. Without a place id, the country
            // is derived from the recorded text and date range, together with the default country
            // read at the start.
            var country = r.PlaceId is { } place
                ? countries.GetValueOrDefault(place)
                : PlaceCountries.OfText(r.PlaceRecorded!, r.DateMin, r.DateMax, defaultCountry);
            // Citations whose source was not found are skipped, and two citations of the same
            // source give that source once.
            return new ResearchFactEvent(r.EventId, r.Type, r.IsCouple, r.Occurred, r.DateValue, r.DatePhrase,
                r.DateSort, r.IsPreferred, r.HasPlace, citations.Count, country,
                [.. citations.Where(sources.ContainsKey).Select(c => sources[c]).Distinct()],
                r.PlaceId is { } id && linked.Contains(id), r.IsAttribute, r.Value,
                r.PlaceId is { } at ? lines.GetValueOrDefault(at) : null);
        });
        // Persons missing from living were deleted, were not of kind 'person', or do not exist,
        // and are left out.
        return [.. ids.Where(living.ContainsKey).Select(person =>
        {
            // Someone outside the graph is given no mother, father or partner instead of being
            // looked up.
            var (mother, father, _) = graph.Contains(person) ? ResearchKin.Of(graph, person) : (false, false, false);
            // The lookup returns an empty sequence for a person with no rows, so that person gets
            // no events.
            return new ResearchFacts(person, living[person], [.. events[person].DistinctBy(e => e.EventId)], father, mother,
                graph.Contains(person) && graph.Partners(person).Count > 0, names.GetValueOrDefault(person) ?? [])
            {
                LivingRule = rule,
            };
        })];
    }

    /// <summary>The sources their citations cite, keyed by the citation.</summary>
    private static Dictionary<Guid, Guid> SourcesOf(
        SqliteConnection connection, SqliteTransaction transaction, List<Guid> citations, CancellationToken cancellationToken)
    {
        // Each citation maps to its source; citations that are not found are simply absent from
        // the map.
        var sources = new Dictionary<Guid, Guid>();
        Tree.TreeDetailsReader.Batches(connection, transaction, citations, cancellationToken,
            "SELECT id, source_id FROM citation WHERE id IN ({0});", r => sources[Id(r, 0)] = Id(r, 1));
        return sources;
    }

    /// <summary>
    /// Ids are stored as blobs and converted through Ids.FromBytes.
    /// </summary>
    private static Guid Id(SqliteDataReader reader, int ordinal) => Ids.FromBytes((byte[])reader.GetValue(ordinal));
    private static int? Int(SqliteDataReader reader, int ordinal) => reader.IsDBNull(ordinal) ? null : reader.GetInt32(ordinal);

    private sealed record Row(
        Guid PersonId, Guid ParticipantId, Guid EventId, string Type, bool Occurred,
        string? DateValue, string? DatePhrase, int? DateSort, bool IsPreferred,
        bool HasPlace, Guid? PlaceId, string? PlaceRecorded, int? DateMin, int? DateMax, string? Value, bool IsAttribute, bool IsCouple = false)
    {
        /// <summary>
        /// The attribute flag is false when the LEFT JOIN finds no event type and the comparison
        /// gives NULL. IsCouple is always false here, and the couple query sets it with a
        /// with-expression.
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
