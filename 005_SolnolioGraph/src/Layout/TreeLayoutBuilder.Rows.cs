/*
 * Finds the siblings who share a person's chosen parents, and answers two smaller questions about
 * sibling presence and partner order from the graph's links.
 */
namespace Solnolio.Graph.Layout;

public static partial class TreeLayoutBuilder
{
    private sealed partial class Builder
    {
        private List<ChildLink> FullSiblings(Occ occ, ParentChoice parents)
        {
            var siblings = new List<ChildLink>();
            // With no parents in view, siblings come only through virtual parents. Each is shown
            // as a birth sibling and sorted by CompareByBirth.
            if (parents.Parents.Count == 0)
            {
                // No parents in view: the other children of a virtual parent are full siblings.
                foreach (Link link in _g.ParentLinks[occ.Node])
                {
                    if (link.Status == LinkStatus.Disproven || !_g.IsActive(link.Node) || !_g.IsVirtual(link.Node))
                    {
                        continue;
                    }
                    foreach (Link down in _g.ChildLinks[link.Node])
                    {
                        if (down.Node != occ.Node && Usable(_g, down) && !siblings.Exists(c => c.Node == down.Node))
                        {
                            siblings.Add(new ChildLink(down.Node, Pedigree.Birth, false));
                        }
                    }
                }
            }
            else
            {
            // Beside a missing parent, a child with another parent of their own is a half-sibling.
            bool withStepFamilies = parents.Parents.Count == 1 && BesidePlaceholder(occ);
            // Candidates come from the first parent's child links. With a second parent, a
            // candidate counts only if that parent also has it as a birth or adoptive child.
            foreach (Link link in _g.ChildLinks[parents.Parents[0]])
            {
                if (link.Node == occ.Node || !Usable(_g, link) || !Qualifies(link.Pedigree)
                    || siblings.Exists(c => c.Node == link.Node))
                {
                    continue;
                }
                if (withStepFamilies && OtherQualifyingParent(link.Node, parents.Parents[0]) is not null)
                {
                    continue;
                }
                // With two parents, only a child of both.
                Link? together = null;
                if (parents.Parents.Count == 2)
                {
                    together = QualifyingLink(parents.Parents[1], link.Node);
                    if (together is null)
                    {
                        continue;
                    }
                }
                // A birth line from the first parent gives way to the second parent's line, and a
                // challenge on either link marks the sibling uncertain.
                Pedigree pedigree = link.Pedigree == Pedigree.Birth && together is { } g ? g.Pedigree : link.Pedigree;
                siblings.Add(new ChildLink(link.Node, pedigree,
                    link.Status == LinkStatus.Challenged || together?.Status == LinkStatus.Challenged));
                }
            }
            if (parents.Parents.Count > 0)
            {
                return InFamilyOrder(siblings, parents.Parents);
            }
            siblings.Sort((a, b) => CompareByBirth(a.Node, b.Node));
            return siblings;
        }
        private bool HasAnySibling(Occ focus, ParentChoice parents)
        {
            if (parents.Parents.Count == 0)
            {
                return FullSiblings(focus, parents).Count > 0;
            }
            // With parents, any other birth or adoptive child of either parent counts,
            // half-siblings included.
            return parents.Parents.Any(parent => _g.ChildLinks[parent]
                .Any(l => l.Node != focus.Node && Usable(_g, l) && Qualifies(l.Pedigree)));
        }
        /// <summary>
        /// Returns the place, in the parent's couple order, of the first couple found between
        /// parent and partner, or int.MaxValue when they share none.
        /// </summary>
        private int PartnerOrder(int parent, int partner)
        {
            foreach (Guid coupleId in _g.CoupleLinks[parent])
            {
                if (_g.OtherPartner(coupleId, parent) == partner)
                {
                    return CouplePlace(coupleId, parent);
                }
            }
            return int.MaxValue;
        }
    }
}
