/*
 * Holds the public entry points and the shared rules of the tree layouts. Collect runs a cheap
 * first pass with a Collector that gathers the people and couples a layout with these options
 * might need, so that their details can be loaded. Build, BuildOutline and BuildFan then each run
 * a new Builder with those details inside graph.Read. The static helpers decide which links count,
 * which lines tie a child to a couple, and how lines rank and are styled. Turn rotates a vertical
 * layout into a horizontal one.
 */
using Solnolio.Core.Names;

namespace Solnolio.Graph.Layout;

public static partial class TreeLayoutBuilder
{
    private sealed class Collector
    {
        private readonly FamilyGraph _graph;
        private readonly TreeLayoutOptions _options;
        private readonly HashSet<int> _persons;
        /// <summary>
        /// People whose descendants Down has already walked. Each person is walked once, at the
        /// depth of the first visit.
        /// </summary>
        private readonly HashSet<int> _expanded;
        /// <summary>
        /// Three times the card budget, with a budget below 1 treated as 1. Example: MaxCards 50
        /// allows 150 people.
        /// </summary>
        private readonly int _limit;

        public Collector(FamilyGraph graph, TreeLayoutOptions options)
        {
            _graph = graph;
            _options = options;
            _persons = new();
            _expanded = new();
            _limit = Math.Max(_options.MaxCards, 1) * 3;
        }

        public TreeDetailsRequest Run(Guid focusId)
        {
            if (!_graph.TryGetActive(focusId, out int focus))
            {
                return new TreeDetailsRequest(Array.Empty<Guid>(), Array.Empty<Guid>());
            }

            _persons.Add(focus);
            Down(focus, Math.Max(_options.Descendants, 0), true);
            // Partners' descendants are added only when ShowPartnersOtherChildren is on and at
            // least one generation of descendants is shown.
            if (_options.ShowPartnersOtherChildren && _options.Descendants > 0)
            {
                foreach (Guid coupleId in _graph.CoupleLinks[focus])
                {
                    int partner = _graph.OtherPartner(coupleId, focus);
                    if (partner >= 0 && _graph.IsActive(partner))
                    {
                        Down(partner, Math.Max(_options.Descendants, 0), true);
                    }
                }
            }
            if (_options.ShowParentsOtherPartners)
            {
            // Partners of the focus's usable parents are added without walking any further.
            foreach (Link parentLink in _graph.ParentLinks[focus])
            {
                if (Usable(_graph, parentLink))
                {
                    foreach (Guid coupleId in _graph.CoupleLinks[parentLink.Node])
                    {
                        int partner = _graph.OtherPartner(coupleId, parentLink.Node);
                        if (partner >= 0 && _graph.IsActive(partner))
                        {
                            _persons.Add(partner);
                        }
                    }
                }
            }
            }

            // Walks ancestors breadth-first with the generations still allowed. An explicitly
            // expanded ancestor branch lets a person add one more generation even with none left,
            // and seen stops a person from being expanded twice.
            Queue<(int Node, int Remaining)> ancestors = new();
            ancestors.Enqueue((focus, Math.Max(_options.Ancestors, 0)));
            HashSet<int> seen = new();
            // The cap is checked here and when Down starts. The sibling, partner and couple steps
            // add people without checking it.
            while (ancestors.Count > 0 && _persons.Count < _limit)
            {
                (int node, int remaining) = ancestors.Dequeue();
                if (remaining <= 0 && _options.Expanded.Contains(new TreeBranchKey(_graph.NodeIds[node], TreeBranch.Ancestors)))
                {
                    remaining = 1;
                }
                if (remaining <= 0 || !seen.Add(node))
                {
                    continue;
                }
                foreach (Link link in _graph.ParentLinks[node])
                {
                    if (!Usable(_graph, link))
                    {
                        continue;
                    }
                    _persons.Add(link.Node);
                    ancestors.Enqueue((link.Node, remaining - 1));
                }
            }
            // A person with their siblings expanded brings in the other children of their parents.
            foreach (TreeBranchKey expanded in _options.Expanded)
            {
                if (expanded.Branch != TreeBranch.Siblings
                    || !_graph.TryGetActive(expanded.PersonId, out int childNode)
                    || !_persons.Contains(childNode))
                {
                    continue;
                }
                foreach (Link parentLink in _graph.ParentLinks[childNode])
                {
                    if (parentLink.Status == LinkStatus.Disproven || !_graph.IsActive(parentLink.Node))
                    {
                        continue;
                    }
                    foreach (Link siblingLink in _graph.ChildLinks[parentLink.Node])
                    {
                        if (Usable(_graph, siblingLink))
                        {
                            _persons.Add(siblingLink.Node);
                        }
                    }
                }
            }
            // The focus's siblings are added together with all their usable parents, so the other
            // parents of half-siblings are gathered too.
            if (_options.ShowSiblings || _options.Expanded.Contains(new TreeBranchKey(focusId, TreeBranch.Siblings)))
            {
                foreach (Link parentLink in _graph.ParentLinks[focus])
                {
                    if (parentLink.Status == LinkStatus.Disproven || !_graph.IsActive(parentLink.Node))
                    {
                        continue;
                    }
                    foreach (Link childLink in _graph.ChildLinks[parentLink.Node])
                    {
                        if (!Usable(_graph, childLink))
                        {
                            continue;
                        }
                        _persons.Add(childLink.Node);
                        foreach (Link siblingParent in _graph.ParentLinks[childLink.Node])
                        {
                            if (Usable(_graph, siblingParent))
                            {
                                _persons.Add(siblingParent.Node);
                            }
                        }
                    }
                }
            }
            // A descendant expanded off-path needs its children to know whether it has any.
            foreach (TreeBranchKey expanded in _options.Expanded)
            {
                // Down with depth 0 and isFocus true adds the person's partners, and also their
                // children when the descendants branch is expanded.
                if ((expanded.Branch == TreeBranch.Descendants || expanded.Branch == TreeBranch.Partners)
                    && _graph.TryGetActive(expanded.PersonId, out int offPath)
                    && _persons.Contains(offPath))
                {
                    Down(offPath, 0, true);
                }
            }

            // Every couple of every gathered person is requested, even when the partner was not
            // gathered.
            HashSet<Guid> couples = new();
            foreach (int person in _persons)
            {
                couples.UnionWith(_graph.CoupleLinks[person]);
            }
            return new TreeDetailsRequest(
                _persons.Select(p => _graph.NodeIds[p]).ToList(),
                couples.ToList());
        }

        /// <summary>
        /// Adds the person's partners. While depth remains, it also adds each child together with
        /// all its usable parents, then recurses with one generation less. An expanded descendants
        /// branch gives one more generation when none is left, and a non-focus call with no depth
        /// left returns before adding partners.
        /// </summary>
        private void Down(int person, int depthLeft, bool isFocus)
        {
            if (depthLeft <= 0 && _options.Expanded.Contains(new TreeBranchKey(_graph.NodeIds[person], TreeBranch.Descendants)))
            {
                depthLeft = 1;
            }
            if (_persons.Count >= _limit
                || (depthLeft <= 0 && !isFocus)
                || !_expanded.Add(person))
            {
                return;
            }
            foreach (Guid coupleId in _graph.CoupleLinks[person])
            {
                int other = _graph.OtherPartner(coupleId, person);
                if (other >= 0 && _graph.IsActive(other))
                {
                    _persons.Add(other);
                }
            }
            if (depthLeft <= 0)
            {
                return;
            }
            foreach (Link link in _graph.ChildLinks[person])
            {
                if (!Usable(_graph, link))
                {
                    continue;
                }
                _persons.Add(link.Node);
                foreach (Link otherParent in _graph.ParentLinks[link.Node])
                {
                    if (Usable(_graph, otherParent))
                    {
                        _persons.Add(otherParent.Node);
                    }
                }
                Down(link.Node, depthLeft - 1, false);
            }
        }
    }

    /// <summary>
    /// The people a diagram of that shape could need, without any placement work.
    /// A first pass over the same criteria as <see cref="Build"/>, so the descriptions can be
    /// loaded before the positions are worked out.
    /// </summary>
    public static TreeDetailsRequest Collect(FamilyGraph graph, Guid focusId, TreeLayoutOptions options)
    {
        return graph.Read(() => new Collector(graph, options).Run(focusId));
    }

    /// <summary>
    /// The readable tree: the same shape as the diagram, minus the geometry - nested, indented
    /// and numbered.
    /// </summary>
    public static TreeOutline BuildOutline(
        FamilyGraph graph,
        Guid focusId,
        TreeLayoutOptions options,
        TreeDetails details,
        CancellationToken cancellationToken = default)
    {
        // Each entry point makes a new Builder, because a Builder's lists only grow.
        return graph.Read(() => new Builder(graph, options, details, cancellationToken).RunOutline(focusId));
    }

    public static TreeLayout Build(
        FamilyGraph graph,
        Guid focusId,
        TreeLayoutOptions options,
        TreeDetails details,
        CancellationToken cancellationToken = default)
    {
        return graph.Read(() => new Builder(graph, options, details, cancellationToken).Run(focusId));
    }

    public static FanLayout BuildFan(
        FamilyGraph graph,
        Guid focusId,
        TreeLayoutOptions options,
        TreeDetails details,
        CancellationToken cancellationToken = default)
    {
        // The builder gets ForFan's options rather than the caller's.
        return graph.Read(() => new Builder(graph, ForFan(options), details, cancellationToken).RunFan(focusId));
    }

    /// <summary>The options a fan consults - ancestors only; whatever the table's own said.</summary>
    public static TreeLayoutOptions ForFan(TreeLayoutOptions options) => options with
    {
        Descendants = 0,
        ShowPartners = false,
        OnePartner = false,
        ShowSiblings = false,
        ShowPartnersOtherChildren = false,
        ShowParentsOtherPartners = false,
        PictureSize = TreePictureSize.None,
        Orientation = TreeOrientation.Vertical,
        FanAngle = Math.Clamp(options.FanAngle, 180, 360),
        Expanded = options.Expanded.Where(b => b.Branch == TreeBranch.Ancestors).ToHashSet(),
    };

    // The order a person's lines of parents are ranked in: birth first, then adoption, and so on.
    private static readonly Pedigree[] LinePriority =
    {
        Pedigree.Birth, Pedigree.Adopted, Pedigree.Foster,
        Pedigree.Step, Pedigree.Guardian, Pedigree.Sealing, Pedigree.Other,
    };

    /// <summary>Whether a line ties a child to a couple: birth or adoption.</summary>
    internal static bool Qualifies(Pedigree pedigree) => pedigree is Pedigree.Birth or Pedigree.Adopted;

    /// <summary>Birth is drawn solid, adoption dashed, anything else dotted.</summary>
    internal static TreeLineStyle StyleOf(Pedigree pedigree) => pedigree switch
    {
        Pedigree.Birth => TreeLineStyle.Solid,
        Pedigree.Adopted => TreeLineStyle.Dashed,
        _ => TreeLineStyle.Dotted,
    };

    /// <summary>
    /// A link counts when it is not disproven and leads to an active, non-virtual person.
    /// </summary>
    internal static bool Usable(FamilyGraph graph, Link link)
    {
        return link.Status != LinkStatus.Disproven
            && graph.IsActive(link.Node)
            && !graph.IsVirtual(link.Node);
    }

    /// <summary>
    /// A pedigree missing from LinePriority gets -1 and so ranks ahead of Birth.
    /// </summary>
    internal static int LineRank(Pedigree pedigree) => Array.IndexOf(LinePriority, pedigree);

    /// <summary>
    /// Moves each card and segment point (x, y) to (-y, x), so rows run along X. Example: a card at
    /// X 30, Y 300 moves to X -300, Y 30. The metrics become the unturned set the builder kept for
    /// drawing.
    /// </summary>
    internal static TreeLayout Turn(TreeLayout vertical, TreeMetrics drawn) => vertical with
    {
        Metrics = drawn,
        Cards = vertical.Cards.Select(c => c with { X = -c.Y, Y = c.X }).ToList(),
        Connectors = vertical.Connectors.Select(c => c with
        {
            Segments = c.Segments.Select(s => s with
            {
                X1 = -s.Y1, Y1 = s.X1, X2 = -s.Y2, Y2 = s.X2,
            }).ToList(),
        }).ToList(),
        Orientation = TreeOrientation.Horizontal,
    };
}
