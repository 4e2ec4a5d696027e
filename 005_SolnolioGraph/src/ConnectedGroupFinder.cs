namespace Solnolio.Graph;

internal static class ConnectedGroupFinder
{
    /// The active people split into groups that reach each other through parent links, couples and
    /// sibling groups. A person linked to nobody is a group of one. Groups come in the order their
    /// first person was added to the graph.
    public static IReadOnlyList<IReadOnlyList<Guid>> Find(FamilyGraph graph)
    {
        var groups = new List<IReadOnlyList<Guid>>();
        var seen = new bool[graph.NodeCount];
        for (var start = 0; start < graph.NodeCount; start++)
        {
            if (seen[start] || !graph.IsActive(start) || graph.IsVirtual(start))
                continue;
            var group = new List<Guid>();
            var stack = new Stack<int>();
            seen[start] = true;
            stack.Push(start);
            while (stack.Count > 0)
            {
                var node = stack.Pop();
                // Virtual nodes join a sibling group's members but are not people themselves.
                if (!graph.IsVirtual(node))
                    group.Add(graph.NodeIds[node]);
                var links = graph.ParentLinks[node].Concat(graph.ChildLinks[node])
                    .Where(l => l.Status != LinkStatus.Disproven)
                    .Select(l => l.Node)
                    .Concat(graph.PartnerLinks[node]);
                foreach (var next in links)
                {
                    if (seen[next] || !graph.IsActive(next))
                        continue;
                    seen[next] = true;
                    stack.Push(next);
                }
            }
            groups.Add(group);
        }
        return groups;
    }
}
