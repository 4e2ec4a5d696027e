/*
 * Finds how two people are related by joining an upward path from each of them at an ancestor they
 * share. Both ancestries are marked as bit flags in a pooled array, and the shared ancestors are
 * flagged. Marking then spreads back down, so that only branches leading to a shared ancestor are
 * walked. Paths are enumerated breadth first as linked steps and paired at a shared ancestor when
 * they do not cross below it. Pairs are then grouped so that a couple yields one relationship, and
 * the results are sorted and capped, with hit caps reported as truncated.
 */
namespace Solnolio.Graph;

internal static class RelationshipFinder
{
    public static RelationshipResult Find(
        FamilyGraph graph,
        Guid a,
        Guid b,
        RelationshipOptions options)
    {
        // The same person, or a person who is not active, gives an empty, untruncated result
        // without renting any arrays.
        if (a == b || !graph.TryGetActive(a, out var nodeA) || !graph.TryGetActive(b, out var nodeB))
            return new RelationshipResult(a, b, Array.Empty<Relationship>(), false);

        // Pooled, and cleared only as far as the node count.
        var pool = System.Buffers.ArrayPool<byte>.Shared;
        var marks = pool.Rent(Math.Max(graph.NodeCount, 1));
        var stamps = System.Buffers.ArrayPool<int>.Shared.Rent(Math.Max(graph.NodeCount, 1));
        try
        {
            // Rented arrays may be longer than requested and keep earlier contents, so the first
            // NodeCount entries are cleared. The finally block returns both arrays even if the
            // search throws.
            Array.Clear(marks, 0, graph.NodeCount);
            Array.Clear(stamps, 0, graph.NodeCount);
            return Find(graph, a, b, nodeA, nodeB, options, marks, stamps);
        }
        finally
        {
            pool.Return(marks);
            System.Buffers.ArrayPool<int>.Shared.Return(stamps);
        }
    }

    private static RelationshipResult Find(
        FamilyGraph graph,
        Guid a,
        Guid b,
        int nodeA,
        int nodeB,
        RelationshipOptions options,
        byte[] marks,
        int[] stamps)
    {
        // Flags combined per node in marks: the two ancestries, their overlap, and the two pruned
        // lines that MarkLines builds.
        const byte AncestorA = 1;
        const byte AncestorB = 2;
        const byte CommonAncestor = 4;
        const byte LineA = 8;
        const byte LineB = 16;

        graph.MarkAncestors(nodeA, options.Traversal, options.MaxGenerations, marks, AncestorA, -1);
        var visitedB = graph.MarkAncestors(nodeB, options.Traversal, options.MaxGenerations, marks,
            AncestorB, -1);

        var common = new List<int>();
        foreach (var node in visitedB)
            if ((marks[node] & AncestorA) != 0) { marks[node] |= CommonAncestor; common.Add(node); }
        if (common.Count == 0)
            return new RelationshipResult(a, b, Array.Empty<Relationship>(), false);

        // Only now that common ancestors are known can the two lines be extended
        // downward.
        MarkLines(graph, common, AncestorA, LineA, options.Traversal, marks);
        MarkLines(graph, common, AncestorB, LineB, options.Traversal, marks);

        var truncated = false;
        var pathsA = EnumeratePaths(graph, nodeA, LineA, options, marks, ref truncated);
        var pathsB = EnumeratePaths(graph, nodeB, LineB, options, marks, ref truncated);
        var atCommonA = EndsAtCommon(pathsA, marks);
        var atCommonB = EndsAtCommon(pathsB, marks);

        // Only now are the paths' full ancestries known, so that disjointness
        // can be checked — independently of how the paths are joined.
        var candidates = new List<(int A, int B)>();
        var generation = 0;
        foreach (var (node, ends) in atCommonA)
        {
            if (!atCommonB.TryGetValue(node, out var other)) continue;
            foreach (var pathA in ends)
            {
                // Each A path gets a fresh stamp, written on every person below the common
                // ancestor. Stamps start cleared and numbering begins at one, so marks left by
                // earlier paths never match and the array needs no clearing between paths.
                generation++;
                var step = pathsA[pathA].Previous;
                while (step >= 0) { stamps[pathsA[step].Node] = generation; step = pathsA[step].Previous; }

                foreach (var pathB in other)
                    if (IsDisjoint(pathsB, pathB, stamps, generation))
                    {
                        // Once the cap is reached, the loop stops for this A path. Later A paths
                        // still run, but a disjoint pair then only sets truncated again.
                        if (candidates.Count >= options.MaxPathsPerPerson)
                        {
                            truncated = true;
                            break;
                        }
                        candidates.Add((pathA, pathB));
                    }
            }
        }

        var relationships = Merge(graph, a, b, candidates, pathsA, pathsB);
        // Lower degree comes first, then the more even split of generations, then certain before
        // uncertain, then blood before non-blood.
        relationships.Sort((x, y) =>
        {
            var degree = x.Degree.CompareTo(y.Degree);
            if (degree != 0) return degree;
            var balance = Math.Abs(x.GenerationsFromA - x.GenerationsFromB)
                .CompareTo(Math.Abs(y.GenerationsFromA - y.GenerationsFromB));
            if (balance != 0) return balance;
            var certainty = x.IsUncertain.CompareTo(y.IsUncertain);
            return certainty != 0 ? certainty : y.IsBlood.CompareTo(x.IsBlood);
        });
        if (relationships.Count > options.MaxResults)
        {
            relationships.RemoveRange(options.MaxResults, relationships.Count - options.MaxResults);
            truncated = true;
        }
        return new RelationshipResult(a, b, relationships, truncated);
    }

    private static void MarkLines(
        FamilyGraph graph,
        List<int> common,
        byte ancestorBit,
        byte lineBit,
        Traversal traversal,
        byte[] marks)
    {
        // Breadth-first descent from the common ancestors, using the list as a queue. A child is
        // entered only if it is an ancestor of this relative and not yet on the line, so the line
        // bit marks the relative's ancestors that descend from a common ancestor.
        var queue = new List<int>(common);
        foreach (var node in common) marks[node] |= lineBit;
        for (var i = 0; i < queue.Count; i++)
            foreach (var link in graph.ChildLinks[queue[i]])
            {
                var child = link.Node;
                if (!graph.Follows(link, traversal) ||
                    (marks[child] & ancestorBit) == 0 ||
                    (marks[child] & lineBit) != 0)
                    continue;
                marks[child] |= lineBit;
                queue.Add(child);
            }
    }

    private static List<PathStep> EnumeratePaths(
        FamilyGraph graph,
        int start,
        byte lineBit,
        RelationshipOptions options,
        byte[] marks,
        ref bool truncated)
    {
        // Each step points by index to the step it came from, so one entry stands for the whole
        // path from the relative up to its node. The root has Previous -1 and Length 0.
        var paths = new List<PathStep> { new(start, -1, 0, true, false) };
        for (var index = 0; index < paths.Count; index++)
        {
            var step = paths[index];
            // Steps at the generation limit, or on a node outside the line, stay in the list as
            // path ends but are not extended.
            if (step.Length >= options.MaxGenerations || (marks[step.Node] & lineBit) == 0)
                continue;
            foreach (var link in graph.ParentLinks[step.Node])
            {
                if (!graph.Follows(link, options.Traversal) ||
                    (marks[link.Node] & lineBit) == 0 ||
                    IsOnPath(paths, index, link.Node))
                    continue;
                // The cap counts every stored step, not only finished paths; hitting it returns
                // what was built so far.
                if (paths.Count >= options.MaxPathsPerPerson)
                {
                    truncated = true;
                    return paths;
                }
                paths.Add(new PathStep(
                    link.Node,
                    index,
                    step.Length + 1,
                    step.Blood && link.Pedigree == Pedigree.Birth,
                    step.Uncertain || link.Status == LinkStatus.Challenged));
            }
        }
        return paths;
    }

    private static bool IsOnPath(List<PathStep> paths, int index, int node)
    {
        while (index >= 0)
        {
            if (paths[index].Node == node) return true;
            index = paths[index].Previous;
        }
        return false;
    }

    private static Dictionary<int, List<int>> EndsAtCommon(List<PathStep> paths, byte[] marks)
    {
        // Must match the CommonAncestor flag used in Find.
        const byte CommonAncestor = 4;
        var result = new Dictionary<int, List<int>>();
        for (var i = 0; i < paths.Count; i++)
        {
            var node = paths[i].Node;
            if ((marks[node] & CommonAncestor) == 0) continue;
            if (!result.TryGetValue(node, out var list)) result[node] = list = new List<int>();
            list.Add(i);
        }
        return result;
    }

    /// <summary>
    /// Paths that share a person below the common ancestor are dropped before joining.
    /// </summary>
    private static bool IsDisjoint(
        List<PathStep> pathsB,
        int pathB,
        int[] stamps,
        int stamp)
    {
        // The walk starts below the top, so the shared ancestor itself never counts as an overlap.
        var step = pathsB[pathB].Previous;
        while (step >= 0)
        {
            if (stamps[pathsB[step].Node] == stamp) return false;
            step = pathsB[step].Previous;
        }
        return true;
    }

    private static List<Relationship> Merge(
        FamilyGraph graph,
        Guid a,
        Guid b,
        List<(int A, int B)> candidates,
        List<PathStep> pathsA,
        List<PathStep> pathsB)
    {
        // Pairs that differ only in the common ancestor describe one kinship
        // through a couple, so they are merged into one.
        var byKey = new Dictionary<(int, int), List<(int A, int B)>>();
        var keyOrder = new List<(int, int)>();
        foreach (var pair in candidates)
        {
            // Pairs are keyed by the steps just below the common ancestor on each side, so two
            // parents reached through the same two children share a key. A direct line has no such
            // step. Its key is -1 - index, which is negative and unique per pair, so it cannot
            // collide with the non-negative Previous indices.
            var steps = (pathsA[pair.A].Length == 0 || pathsB[pair.B].Length == 0)
                ? (-1 - pair.A, -1 - pair.B)
                : (pathsA[pair.A].Previous, pathsB[pair.B].Previous);
            if (!byKey.TryGetValue(steps, out var list))
            {
                byKey[steps] = list = new();
                keyOrder.Add(steps);
            }
            list.Add(pair);
        }

        var relationships = new List<Relationship>(keyOrder.Count);
        foreach (var key in keyOrder)
        {
            var members = byKey[key];
            var (pathA, pathB) = members[0];
            var people = members
                .Select(m => pathsA[m.A].Node)
                .ToList();
            var virtualId = people.FirstOrDefault(graph.IsVirtual, -1);
            var ga = pathsA[pathA].Length;
            var gb = pathsB[pathB].Length;
            // Cousins who share both grandparents form a two-ancestor group and are Full. Through
            // a single grandparent they are Half, unless that node is virtual, in which case its
            // group kind decides.
            var line = (ga == 0 || gb == 0)
                ? LineKind.Direct
                : people.Count >= 2
                    ? LineKind.Full
                    : virtualId >= 0
                        ? graph.GroupKind(virtualId) switch
                        {
                            SiblingKind.Full => LineKind.Full,
                            SiblingKind.Half => LineKind.Half,
                            _ => LineKind.Unknown,
                        }
                        : LineKind.Half;
            relationships.Add(new Relationship(a, b, ga, gb, line,
                people.Where(t => !graph.IsVirtual(t)).Select(t => graph.NodeIds[t]).ToList(),
                virtualId >= 0 ? graph.NodeIds[virtualId] : null,
                PathBelowTop(graph, pathsA, pathA),
                PathBelowTop(graph, pathsB, pathB),
                members.All(c => pathsA[c.A].Blood && pathsB[c.B].Blood),
                members.Any(c => pathsA[c.A].Uncertain || pathsB[c.B].Uncertain)));
        }
        return relationships;
    }

    /// <summary>
    /// The common ancestor is reported separately, so reconstruct the two lines
    /// below it — oldest first, ending just above the relative.
    /// </summary>
    private static Guid[] PathBelowTop(FamilyGraph graph, List<PathStep> paths, int index)
    {
        // The array is filled from its end backward. For a top step reached from A through parent
        // P to G, it is [A, P]: the relative first and the person just below the ancestor last.
        var result = new Guid[paths[index].Length];
        var step = paths[index].Previous;
        for (var i = result.Length - 1; i >= 0; i--)
        {
            result[i] = graph.NodeIds[paths[step].Node];
            step = paths[step].Previous;
        }
        return result;
    }

    /// <summary>
    /// Previous indexes the same list (-1 at the root), and Length counts generations up from the
    /// relative.
    /// </summary>
    private readonly record struct PathStep(int Node, int Previous, int Length, bool Blood, bool Uncertain);
}
