namespace Solnolio.Graph;

public sealed record EndOfLine(Guid PersonId, int Generations, bool MissingFather, bool MissingMother)
{
    public bool MissingBoth => MissingFather && MissingMother;
}

internal static class EndOfLineFinder
{
    /// The given person and their blood ancestors which lack a recorded father, mother or both,
    /// each with the number of generations up from the given person.
    /// Only blood links to non-virtual people count.
    public static IReadOnlyList<EndOfLine> Find(FamilyGraph graph, Guid personId)
    {
        var ends = new List<EndOfLine>();
        if (!graph.TryGetActive(personId, out var startIdx))
            return ends;

        // Generation 0 from the start; breadth-first, so each vertex keeps the generation it is
        // first reached at.
        var depth = new Dictionary<int, int> { [startIdx] = 0 };
        var frontier = new List<int> { startIdx };
        var discovered = new List<int> { startIdx };
        // TryAdd lets each vertex in only once, so a link back to an earlier vertex cannot loop
        // forever.
        for (var generation = 1; frontier.Count > 0; generation++)
        {
            var next = new List<int>();
            foreach (var node in frontier)
                foreach (var link in graph.ParentLinks[node])
                    if (graph.Follows(link, Traversal.Blood)
                        && !graph.IsVirtual(link.Node)
                        && depth.TryAdd(link.Node, generation))
                    {
                        next.Add(link.Node);
                        discovered.Add(link.Node);
                    }

            frontier = next;
        }

        foreach (var idx in discovered)
        {
            // Several links to the same parent count once, or one parent could look like two.
            var distinctBloodParents = new List<int>();
            foreach (var link in graph.ParentLinks[idx])
                if (graph.Follows(link, Traversal.Blood)
                    && !graph.IsVirtual(link.Node)
                    && !distinctBloodParents.Contains(link.Node))
                    distinctBloodParents.Add(link.Node);

            // Two or more distinct blood parents means nothing is missing.
            if (distinctBloodParents.Count >= 2)
                continue;

            // With one parent, that parent's sex says which side is present. With no parent, sex
            // is null and both sides are missing. A single parent whose sex is neither male nor
            // female also marks both as missing.
            var sex = distinctBloodParents.Count == 1
                ? graph.Sexes[distinctBloodParents[0]]
                : (Sex?)null;

            ends.Add(new EndOfLine(
                graph.NodeIds[idx],
                depth[idx],
                MissingFather: sex != Sex.Male,
                MissingMother: sex != Sex.Female));
        }

        return ends;
    }
}
