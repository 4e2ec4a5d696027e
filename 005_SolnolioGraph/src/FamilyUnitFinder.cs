namespace Solnolio.Graph;

/// <summary>
/// Derives the family units a <see cref="FamilyGraph"/> implies but does not store.
/// </summary>
/// <remarks>
/// <para>
/// Whoever links to a child as a parent (<see cref="Link.Node"/> on <see cref="FamilyGraph.ParentLinks"/>)
/// is one head of a unit of that child; parents that form a recorded couple make up that couple's unit.
/// </para>
/// <para>
/// Birth parents and adoptive ones are both taken into account, and a child counts once in any unit.
/// </para>
/// </remarks>
internal static class FamilyUnitFinder
{
	public static List<FamilyUnit> All(FamilyGraph graph)
	{
		var builders = new Dictionary<FamilyKey, Builder>();
		foreach (var coupleId in graph.CoupleIds)
		{
			if (CoupleBuilder(graph, coupleId) is { } builder) builders[builder.Key] = builder;
		}

		var scratch = new List<(FamilyKey Key, int Node1, int Node2)>();
		for (int child = 0; child < graph.NodeCount; child++)
		{
			// Children with no parent links cannot start any parents-only unit and are skipped.
			if (!graph.IsActive(child) || graph.IsVirtual(child) || graph.ParentLinks[child].Length == 0) continue;

			scratch.Clear();
			var links = Assign(graph, child, scratch);
			foreach (var (key, node1, node2) in scratch)
			{
				if (!builders.TryGetValue(key, out var builder))
				{
					builder = ParentsBuilder(graph, key, node1, node2);
					builders[key] = builder;
				}
				builder.Add(child, links);
			}
		}

		return builders.Values.Select(b => b.Build()).ToList();
	}

	/// <summary>The unit <paramref name="key"/> names, if anything among its partners is known.</summary>
	public static FamilyUnit? Find(FamilyGraph graph, FamilyKey key)
	{
		Builder? builder;
		if (key.CoupleId is { } coupleId)
		{
			builder = CoupleBuilder(graph, coupleId);
		}
		else if (key.Parent1Id is { } p1 && graph.TryGetActive(p1, out int node1))
		{
			int node2 = -1;
			// A named second parent that is not active makes the whole key unresolvable rather
			// than falling back to a single-parent unit.
			if (key.Parent2Id is { } p2 && !graph.TryGetActive(p2, out node2)) return null;

			builder = ParentsBuilder(graph, key, node1, node2);
		}
		else
		{
			return null;
		}
		if (builder is null) return null;

		var scratch = new List<(FamilyKey Key, int Node1, int Node2)>();
		var seen = new HashSet<int>();
		foreach (int parent in new[] { builder.Node1, builder.Node2 })
		{
			if (parent < 0) continue;
			foreach (var link in graph.ChildLinks[parent])
			{
				// A child linked to both partners would be visited twice; the seen set keeps it to
				// one Assign call.
				if (!seen.Add(link.Node) || !graph.IsActive(link.Node) || graph.IsVirtual(link.Node)) continue;
				scratch.Clear();
				var links = Assign(graph, link.Node, scratch);
				// Children are added only when their own assignment yields this exact key, so a
				// child of one partner with someone else is left out.
				if (scratch.Exists(k => k.Key == key)) builder.Add(link.Node, links);
			}
		}

		// Couple units are returned even when childless; a parents-only unit with no children is
		// treated as not existing.
		return !key.IsCouple && !builder.HasChildren ? null : builder.Build();
	}

	/// <summary>Every unit the person is part of - their couples, and the units their children make up.</summary>
	public static List<FamilyUnit> Of(FamilyGraph graph, Guid personId)
	{
		if (!graph.TryGetActive(personId, out int node)) return new List<FamilyUnit>();

		var keys = new List<FamilyKey>();
		foreach (var coupleId in graph.CoupleLinks[node])
		{
			var key = FamilyKey.OfCouple(coupleId);
			if (!keys.Contains(key) && CoupleBuilder(graph, coupleId) is not null) keys.Add(key);
		}

		var scratch = new List<(FamilyKey Key, int Node1, int Node2)>();
		foreach (var link in graph.ChildLinks[node])
		{
			if (!graph.IsActive(link.Node) || graph.IsVirtual(link.Node)) continue;
			scratch.Clear();
			Assign(graph, link.Node, scratch);
			foreach (var (key, node1, node2) in scratch)
				if ((node1 == node || node2 == node) && !keys.Contains(key)) keys.Add(key);
		}

		// Each key is rebuilt through Find, so childless parents-only keys resolve to null and are
		// dropped.
		return keys.Select(k => Find(graph, k)).OfType<FamilyUnit>().ToList();
	}

	/// <returns>Every parent link of <paramref name="child"/>, by the most definite pedigree it records.</returns>
	private static Dictionary<int, Link> Assign(FamilyGraph graph, int child, List<(FamilyKey Key, int Node1, int Node2)> into)
	{
		var links = new Dictionary<int, Link>();
		foreach (var link in graph.ParentLinks[child])
		{
			if (link.Status == LinkStatus.Disproven || !graph.IsActive(link.Node) || graph.IsVirtual(link.Node)) continue;
			// The lowest pedigree value wins when one parent has several links, so a repeated link
			// never adds a second entry and the most definite one is kept.
			if (!links.TryGetValue(link.Node, out var current) || link.Pedigree < current.Pedigree) links[link.Node] = link;
		}
		if (links.Count == 0) return links;

		var heads = links.Keys.Order().ToList();

		// Parents that are a couple with each other are that couple, whoever else they name besides.
		var covered = new HashSet<int>();
		for (int i = 0; i < heads.Count; i++)
		for (int j = i + 1; j < heads.Count; j++)
		{
			if (CoupleBetween(graph, heads[i], heads[j]) is not { } coupleId) continue;
			into.Add((FamilyKey.OfCouple(coupleId), heads[i], heads[j]));
			covered.Add(heads[i]);
			covered.Add(heads[j]);
		}

		var remaining = heads.Where(p => !covered.Contains(p)).ToList();
		// Exactly two leftover parents always form one unit, whatever their pedigrees, so a child
		// with two unpaired parents never ends up split into two single-parent units.
		if (remaining.Count == 2)
		{
			into.Add((FamilyKey.OfParents(graph.NodeIds[remaining[0]], graph.NodeIds[remaining[1]]), remaining[0], remaining[1]));
			return links;
		}

		// With more than two parents remaining, two that share the same pedigree are taken as a union.
		// Everything else stands alone.
		var groups = remaining.Count > 2 ? remaining.GroupBy(p => links[p].Pedigree).ToList() : null;
		// With one leftover parent, or none grouped, a single dummy group sends each parent to
		// Alone; grouping by pedigree applies only when three or more remain.
		foreach (var group in groups ?? remaining.GroupBy(p => Pedigree.Birth))
		{
			var parents = group.ToList();
			if (remaining.Count > 2 && parents.Count == 2)
				into.Add((FamilyKey.OfParents(graph.NodeIds[parents[0]], graph.NodeIds[parents[1]]), parents[0], parents[1]));
			else
				foreach (int parent in parents) into.Add(Alone(graph, parent));
		}
		return links;
	}

	private static (FamilyKey, int, int) Alone(FamilyGraph graph, int parent)
	{
		foreach (var coupleId in graph.CoupleLinks[parent])
		{
			int other = graph.OtherPartner(coupleId, parent);
			// A lone parent whose couple has no active other partner is placed in that couple's
			// unit rather than a parents-only one, matching how CoupleBuilder drops inactive
			// partners.
			if (other < 0 || !graph.IsActive(other)) return (FamilyKey.OfCouple(coupleId), parent, -1);
		}
		return (FamilyKey.OfParents(graph.NodeIds[parent], null), parent, -1);
	}

	private static Guid? CoupleBetween(FamilyGraph graph, int a, int b)
	{
		foreach (var coupleId in graph.CoupleLinks[a])
			if (graph.OtherPartner(coupleId, a) == b) return coupleId;
		return null;
	}

	/// <remarks>An inactive partner counts as no partner at all.</remarks>
	private static Builder? CoupleBuilder(FamilyGraph graph, Guid coupleId)
	{
		if (!graph.TryGetCouple(coupleId, out int part1, out int part2)) return null;
		int node1 = part1 >= 0 && graph.IsActive(part1) ? part1 : -1;
		int node2 = part2 >= 0 && graph.IsActive(part2) ? part2 : -1;
		if (node1 < 0 && node2 < 0) return null;

		// When only the second partner is active it moves into the first slot, so Node1 is set
		// whenever Node2 is.
		return node1 >= 0
			? new Builder(graph, FamilyKey.OfCouple(coupleId), node1, node2)
			: new Builder(graph, FamilyKey.OfCouple(coupleId), node2, -1);
	}

	private static Builder ParentsBuilder(FamilyGraph graph, FamilyKey key, int a, int b)
	{
		// Partners of a parents-only unit are ordered by sex rank, then by id, so the same two
		// parents always build the same unit whichever way round they were found.
		if (b >= 0 && (SexRank(graph, b), graph.NodeIds[b]).CompareTo((SexRank(graph, a), graph.NodeIds[a])) < 0)
		{
			(a, b) = (b, a);
		}
		return new Builder(graph, key, a, b);
	}

	private static int SexRank(FamilyGraph graph, int node) => graph.Sexes[node] switch
	{
		Sex.Male => 0,
		Sex.Female => 1,
		Sex.Other => 2,
		_ => 3
	};

	private sealed class Builder(FamilyGraph graph, FamilyKey key, int node1, int node2)
	{
		private readonly List<FamilyUnitChild> _children = new();

		public FamilyKey Key { get; } = key;
		public int Node1 { get; } = node1;
		public int Node2 { get; } = node2;
		public bool HasChildren => _children.Count > 0;

		public void Add(int child, Dictionary<int, Link> links)
		{
			var id = graph.NodeIds[child];
			// Add can be reached more than once for the same child, and a child counts once per
			// unit.
			if (_children.Exists(c => c.PersonId == id)) return;

			Link? lineage(int partner) => partner >= 0 && links.TryGetValue(partner, out var link) ? link : null;
			var fromPartner1 = lineage(Node1);
			var fromPartner2 = lineage(Node2);

			_children.Add(new FamilyUnitChild(
				id,
				fromPartner1?.Pedigree,
				fromPartner2?.Pedigree,
				fromPartner1?.Status == LinkStatus.Challenged || fromPartner2?.Status == LinkStatus.Challenged));
		}

		public FamilyUnit Build() => new(Key, Id(Node1), Id(Node2), _children);

		private Guid? Id(int node) => node >= 0 ? graph.NodeIds[node] : null;
	}
}
