using Solnolio.Core.Records;
using Solnolio.Graph;

namespace Solnolio.UI.Services;

/// <summary>
/// The opened database's family facts about one person — the parents as linked, their sex and
/// their recorded dates — for a relative's file drawer, read from the open graph and the
/// database's own dated events.
/// </summary>
public static class RelativeFactsReader
{
    public static async Task<RelativeFacts?> ReadAsync(
        IDatabaseService database, Guid personId, CancellationToken cancellationToken = default)
    {
        var graph = database.Graph;
        // Null means no graph is open or the person is not in it; the drawer has nothing to show.
        if (graph is null || !graph.Contains(personId))
        {
            return null;
        }

        // The person's own dated events and the parents' in one read — never one query per
        // person.
        var parentIds = graph.Parents(personId);
        // One read covers the person and every parent, so the cost does not grow by one query per
        // relative.
        var records = await database.ReadVitalEventsAsync([personId, .. parentIds], cancellationToken).ConfigureAwait(false);
        LifeDates Life(Guid id)
        {
            // Where several records match, only the first birth and first death are used; order
            // follows the read.
            var birth = records.FirstOrDefault(v => v.PersonId == id && !v.IsDeath);
            var death = records.FirstOrDefault(v => v.PersonId == id && v.IsDeath);
            // A death gives only its latest bound, while a birth gives its range and whether it is
            // a substitute.
            return LifeDates.From(birth?.DateMin, birth?.DateMax, birth?.IsSubstitute ?? false, death?.DateMax);
        }

        // A missing or unrecognised sex becomes "U" rather than failing.
        string Sex(Guid id) => SexOf(graph, id);
        var parents = parentIds.Select(p => new RelativeParent(p, Sex(p), Life(p))).ToList();

        return new RelativeFacts(personId, Sex(personId), Life(personId), parents);
    }

    /// <summary>The stored sex code — "M", "F", "X" or "U".</summary>
    public static string SexOf(FamilyGraph graph, Guid personId) => graph.SexOf(personId) switch
    {
        Sex.Male => "M",
        Sex.Female => "F",
        Sex.Other => "X",
        _ => "U",
    };
}
