/*
 * Gathers, in one deferred read transaction, each non-deleted person's living and locked flags,
 * their principal occurred events as VitalCandidate rows, and the tree's living rule. After
 * committing, it picks every person's birth date sort first, then builds one LivingFacts per
 * person from their own events and from the earliest birth among their blood and adopted children.
 * It hands the list, the rule and today to LivingCheck.Find.
 */
using Solnolio.Core;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;
using Solnolio.Graph;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// <summary>Reads a tree's living-person checks (<see cref="LivingCheck" />) off its records.</summary>
public static class LivingCheckReader
{
    /// <summary>The tree's living-person findings on <paramref name="today" /> (<see cref="LivingCheck.Find" />), under the rule the file holds (<see cref="LivingRules" />).</summary>
    public static IReadOnlyList<LivingFinding> Read(SqliteConnection connection, FamilyGraph graph, int today, CancellationToken cancellationToken = default)
    {
        using var transaction = connection.BeginTransaction(deferred: true);
        // A null living value means the flag is unset; locked is true only when the column is 1.
        var persons = new List<(Guid Id, bool? Living, bool Locked)>();
        TreeDetailsReader.Query(
            connection,
            transaction,
            cancellationToken,
            """SELECT id, living, locked FROM person WHERE kind = 'person' AND deleted_at IS NULL;""",
            r => persons.Add((Ids.FromBytes((byte[])r.GetValue(0)), r.IsDBNull(1) ? null : r.GetInt64(1) == 1, r.GetInt64(2) == 1)));
        var events = new Dictionary<Guid, List<VitalCandidate>>();
        TreeDetailsReader.Query(
            connection,
            transaction,
            cancellationToken,
            """
            SELECT ep.person_id, e.event_type, e.date_value IS NOT NULL OR e.date_phrase IS NOT NULL, ep.is_preferred, e.date_sort
            FROM event_participant ep
            JOIN event e ON e.id = ep.event_id
            JOIN person p ON p.id = ep.person_id AND p.kind = 'person' AND p.deleted_at IS NULL
            WHERE ep.role = '_PRIN' AND ep.deleted_at IS NULL AND e.deleted_at IS NULL AND e.occurred = 1;
            """,
            r =>
            {
                var id = Ids.FromBytes((byte[])r.GetValue(0));
                if (!events.TryGetValue(id, out var list))
                {
                    list = [];
                    events[id] = list;
                }
                list.Add(new VitalCandidate(r.GetString(1), r.GetInt64(2) == 1, r.GetInt64(3) == 1, r.IsDBNull(4) ? null : r.GetInt32(4)));
            });
        // The rule is read inside the same transaction, so it matches the person and event rows.
        var rule = LivingRules.Read(connection, transaction);
        transaction.Commit();
        // Births are picked for every person before the main loop, because each person's facts
        // need their children's births; the identity selector passes the candidates through
        // unchanged.
        var births = new Dictionary<Guid, int?>(persons.Count);
        foreach (var (id, _, _) in persons)
            births[id] = VitalEvents.PickBirth(events.GetValueOrDefault(id) ?? [], static e => e)?.Item1.DateSort;
        var facts = new List<LivingFacts>(persons.Count);
        foreach (var (id, living, locked) in persons)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var own = events.GetValueOrDefault(id) ?? [];
            // Only positive date sorts count toward the earliest own event.
            var sorts = own.Select(e => e.DateSort).OfType<int>().Where(s => s > 0).ToList();
            // A person absent from the graph gets no children, and a child with no birth or a
            // non-positive one is skipped, so one child born 19020101 and one without a birth give
            // 19020101.
            var childSorts = graph.Contains(id)
                ? graph.Children(id, Traversal.BloodAndAdoption).Select(c => births.GetValueOrDefault(c)).OfType<int>().Where(s => s > 0).ToList()
                : [];
            // births[id] cannot miss, since every person got an entry above.
            facts.Add(new LivingFacts(
                id,
                living,
                VitalEvents.IsDeceased(own, static e => e),
                births[id],
                sorts.Count > 0 ? sorts.Min() : null,
                childSorts.Count > 0 ? childSorts.Min() : null,
                locked));
        }
        return LivingCheck.Find(facts, rule, today);
    }
}
