using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Graph.Layout;

namespace Solnolio.Graph;

/// <summary>
/// A person with their parents, their siblings and their unions, one step out
/// from <see cref="PersonId"/>.
/// </summary>
public sealed record ImmediateFamily(
    Guid PersonId,
    IReadOnlyList<FamilyParent> Parents,
    IReadOnlyList<FamilySibling> Siblings,
    IReadOnlyList<FamilyUnion> Unions)
{
    /// <summary>A person none of whose immediate family is in the tree.</summary>
    public static ImmediateFamily Empty(Guid personId) => new(personId, [], [], []);

    /// <summary>Every person in the family but the focus, distinct.</summary>
    public IReadOnlyList<Guid> Persons =>
    [
        .. Parents.Select(p => p.PersonId)
            .Concat(Siblings.Select(s => s.PersonId))
            .Concat(Unions.Where(u => u.PartnerId.HasValue).Select(u => u.PartnerId!.Value))
            .Concat(Unions.SelectMany(u => u.Children).Select(c => c.PersonId))
            .Distinct(),
    ];

    /// <summary>The focus's couples.</summary>
    public IReadOnlyList<Guid> Couples =>
    [
        .. Unions.Where(u => u.CoupleId.HasValue).Select(u => u.CoupleId!.Value).Distinct(),
    ];

    /// <summary>
    /// Put siblings, unions and each union's children into chart order.
    /// </summary>
    public ImmediateFamily Ordered(TreeDetails? details)
    {
        // Disproven parents are dropped so they cannot decide the recorded order of full siblings.
        var parents = Parents
            .Where(p => p.Status != LinkStatus.Disproven)
            .Select(p => p.PersonId)
            .ToList();

        var siblings = ChildOrdering.Sort(
            Siblings, s => s.PersonId,
            s => s.Kind == SiblingKind.Full ? ChildOrdering.Recorded(details, s.PersonId, parents) : null,
            details);
        var couplePlaces = CoupleOrdering.Places(PersonId, Couples, details);
        // Couples come first in their chart places, then coupleless unions with a partner, then
        // the one with no partner; the original index keeps ties stable.
        var unions = Unions
            .Select((u, index) => (u, index))
            .OrderBy(u => u.u.CoupleId is null ? 1 : 0)
            .ThenBy(u => u.u.CoupleId is { } g ? couplePlaces[g] : int.MaxValue)
            .ThenBy(u => u.u.PartnerId is null ? 1 : 0)
            .ThenBy(u => u.index)
            .Select(u => u.u with
            {
                Children = ChildOrdering.Sort(u.u.Children, c => c.PersonId,
                    u.u.ParentsWith(PersonId), details),
            })
            .ToList();
        return this with { Siblings = siblings, Unions = unions };
    }
}

internal static class ImmediateFamilyFinder
{
    /// <summary>
    /// The immediate family of <paramref name="personId"/>, or an empty one
    /// when the person isn't active in the graph.
    /// </summary>
    public static ImmediateFamily Find(FamilyGraph graph, Guid personId)
    {
        if (!graph.TryGetActive(personId, out var node))
        {
            return ImmediateFamily.Empty(personId);
        }

        return new ImmediateFamily(personId, Parents(graph, node), Siblings(graph, node), Unions(graph, node));
    }

    /// <summary>Who leads to the person: their parents, biological, adopted or uncertain.</summary>
    private static List<FamilyParent> Parents(FamilyGraph graph, int node)
    {
        var found = new List<FamilyParent>();
        foreach (var link in graph.ParentLinks[node])
        {
            if (graph.IsActive(link.Node) && !graph.IsVirtual(link.Node))
            {
                found.Add(new FamilyParent(graph.NodeIds[link.Node], link.Pedigree, link.Status));
            }
        }

        // Biological before adopted by pedigree order, then male, female, other, unknown, then id,
        // so equal inputs always list the same way.
        return
        [
            .. found
                .OrderBy(p => p.Pedigree)
                .ThenBy(p => SexRank(graph, p.PersonId))
                .ThenBy(p => p.PersonId),
        ];
    }

    private static int SexRank(FamilyGraph graph, Guid personId) =>
        graph.TryGetActive(personId, out var node)
            ? graph.Sexes[node] switch
            {
                Sex.Male => 0,
                Sex.Female => 1,
                Sex.Other => 2,
                _ => 3,
            }
            : 3;

    /// <summary>
    /// The focus's siblings: everyone else their blood or adoptive parents lead
    /// to, a virtual sibling group included, each sibling listed once.
    /// </summary>
    private static List<FamilySibling> Siblings(FamilyGraph graph, int node)
    {
        var found = new Dictionary<int, Shared>();
        foreach (var parent in graph.ParentLinks[node])
        {
            if (!graph.Follows(parent, Traversal.BloodAndAdoption))
            {
                continue;
            }

            foreach (var child in graph.ChildLinks[parent.Node])
            {
                // The focus and virtual group nodes are skipped; a sibling reached through several
                // parents keeps one entry in found.
                if (child.Node == node || !graph.Follows(child, Traversal.BloodAndAdoption) || graph.IsVirtual(child.Node))
                {
                    continue;
                }

                if (!found.TryGetValue(child.Node, out var shared))
                {
                    shared = new Shared();
                    found[child.Node] = shared;
                }

                // A virtual parent stands for a sibling group and is never counted as a shared
                // parent, so it cannot make anyone a full sibling.
                if (graph.IsVirtual(parent.Node))
                {
                    shared.Group = graph.GroupKind(parent.Node);
                }
                else
                {
                    shared.Parents.Add(parent.Node);
                }

                // Adoptive and uncertain accumulate over every path, so one adopted or challenged
                // link on any route marks the sibling.
                shared.Adoptive |= parent.Pedigree == Pedigree.Adopted || child.Pedigree == Pedigree.Adopted;
                shared.Uncertain |= parent.Status == LinkStatus.Challenged || child.Status == LinkStatus.Challenged;
            }
        }

        var siblings = new List<FamilySibling>(found.Count);
        foreach (var (sibling, shared) in found)
        {
            // Two shared definite parents make a full sibling; otherwise a virtual group's kind
            // wins, else partial. Sharing only a virtual parent plus one real one still counts as
            // partial unless the group set a kind.
            var kind = shared.Parents.Count >= 2 ? SiblingKind.Full : shared.Group ?? SiblingKind.Half;
            siblings.Add(new FamilySibling(graph.NodeIds[sibling], kind, shared.Adoptive, shared.Uncertain));
        }

        return siblings;
    }

    private sealed class Shared
    {
        /// <summary>The focus's definite parents they share.</summary>
        public HashSet<int> Parents { get; } = [];

        /// <summary>The kind of sibling group that made them siblings, if one did.</summary>
        public SiblingKind? Group { get; set; }

        public bool Adoptive { get; set; }

        public bool Uncertain { get; set; }
    }

    /// <summary>
    /// Their unions: every couple they're in whose partner is in reach, plus a
    /// union without a couple for each co-parent they have children with
    /// outside a couple, and one for children with no other parent.
    /// </summary>
    private static List<FamilyUnion> Unions(FamilyGraph graph, int node)
    {
        var unions = new List<(Guid? couple, int partner, List<FamilyChild> children)>();
        foreach (var couple in graph.CoupleLinks[node])
        {
            var partner = graph.OtherPartner(couple, node);

            // A couple whose partner is out of the tree's reach is left out.
            if (partner >= 0 && !graph.IsActive(partner))
            {
                continue;
            }

            unions.Add((couple, partner, []));
        }

        foreach (var link in graph.ChildLinks[node])
        {
            if (!graph.IsActive(link.Node) || graph.IsVirtual(link.Node))
            {
                continue;
            }

            var coParents = new List<int>();
            foreach (var parent in graph.ParentLinks[link.Node])
            {
                if (parent.Node != node && parent.Status != LinkStatus.Disproven
                    && graph.IsActive(parent.Node) && !graph.IsVirtual(parent.Node))
                {
                    coParents.Add(parent.Node);
                }
            }

            // Reuse the first union whose partner is one of this child's co-parents, couple or
            // not, so a child of a couple lands with that couple rather than in a separate union.
            var unionIndex = unions.FindIndex(u => u.partner >= 0 && coParents.Contains(u.partner));
            if (unionIndex < 0)
            {
                // With no matching union, the co-parent with the smallest id is chosen, so a child
                // with several co-parents always goes to the same union regardless of link order.
                var partner = coParents.Count > 0
                    ? coParents.MinBy(p => graph.NodeIds[p])
                    : -1;
                // Children with no co-parent share the single partnerless union; a couple with no
                // other partner also has partner -1 and can take them.
                unionIndex = partner >= 0
                    ? unions.FindIndex(u => u.couple is null && u.partner == partner)
                    : unions.FindIndex(u => u.partner < 0);
                if (unionIndex < 0)
                {
                    unions.Add((null, partner, []));
                    unionIndex = unions.Count - 1;
                }
            }

            var children = unions[unionIndex].children;
            var child = graph.NodeIds[link.Node];
            // A child linked twice to the focus is added once, with the pedigree and status of the
            // first link.
            if (!children.Exists(c => c.PersonId == child))
            {
                children.Add(new FamilyChild(child, link.Pedigree, link.Status));
            }
        }

        return
        [
            .. unions
                .Where(u => u.partner >= 0 || u.children.Count > 0)
                .Select(u => new FamilyUnion(u.couple, u.partner < 0 ? null : graph.NodeIds[u.partner], u.children)),
        ];
    }
}
