/*
 * Walks a person's blood ancestry one generation at a time, carrying for each ancestor the number
 * of distinct lines that reach them. Anyone reached by more than one line shows pedigree collapse.
 * Per-ancestor totals and the generation of first appearance build up across generations. Every
 * ancestor with more than one line is reported, nearest first.
 */
namespace Solnolio.Graph;

/// <summary>
/// An ancestor who appears on several lines, nearest to the focal person.
/// </summary>
public sealed record RepeatedAncestor(Guid PersonId, int NearestGeneration, long Lines);

/// <summary>
/// How ancestry re-enters a pedigree — the answer to "how many of your
/// great-grandparents were actually different people?"
/// </summary>
public sealed record PedigreeAnalysis(
    IReadOnlyList<PedigreeGeneration> Generations,
    IReadOnlyList<RepeatedAncestor> Repeated)
{
    /// <summary>No ancestors.</summary>
    public static PedigreeAnalysis Empty { get; } = new(
        Array.Empty<PedigreeGeneration>(), Array.Empty<RepeatedAncestor>());
}

internal static class PedigreeCollapseFinder
{
    public static PedigreeAnalysis Find(FamilyGraph graph, Guid personId, int maxGenerations)
    {
        if (!graph.TryGetActive(personId, out var start)) return PedigreeAnalysis.Empty;

        var generations = new List<PedigreeGeneration>();
        var lines = new Dictionary<int, long>();
        var nearest = new Dictionary<int, int>();
        // Maps each node to the number of lines reaching it in this generation; the focal person
        // starts with one line.
        var current = new Dictionary<int, long> { [start] = 1 };

        for (var generation = 1; generation <= maxGenerations && current.Count > 0; generation++)
        {
            var next = new Dictionary<int, long>();
            foreach (var (node, count) in current)
            {
                foreach (var link in graph.ParentLinks[node])
                {
                    if (!graph.Follows(link, Traversal.Blood) || graph.IsVirtual(link.Node))
                        continue;
                    // Counts add when two children share a parent. If the mother and father are
                    // full siblings, each shared grandparent gets 1 line from each of them, so 2.
                    next[link.Node] = next.TryGetValue(link.Node, out var existing)
                        ? Add(existing, count)
                        : count;
                }
            }
            if (next.Count == 0) break;

            foreach (var (node, count) in next)
            {
                lines[node] = lines.TryGetValue(node, out var seen) ? Add(seen, count) : count;
                // TryAdd keeps the earliest generation in which the ancestor appeared.
                nearest.TryAdd(node, generation);
            }
            generations.Add(new PedigreeGeneration(
                generation,
                generation < 62 ? 1L << generation : long.MaxValue,
                next.Values.Aggregate(0L, Add),
                next.Count));
            current = next;
        }

        var repeated = lines
            .Where(l => l.Value > 1)
            .Select(l => new RepeatedAncestor(graph.NodeIds[l.Key], nearest[l.Key], l.Value))
            .OrderBy(r => r.NearestGeneration)
            .ThenByDescending(r => r.Lines)
            .ToList();
        return new PedigreeAnalysis(generations, repeated);
    }

    /// <summary>
    /// Saturates at long.MaxValue instead of overflowing; the counts added here are never negative.
    /// </summary>
    private static long Add(long a, long b) => a > long.MaxValue - b ? long.MaxValue : a + b;
}
