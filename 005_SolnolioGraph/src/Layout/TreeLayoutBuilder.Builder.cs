/*
 * Lays out a family tree around one focus person in three forms: a positioned card diagram (Run),
 * an indented, numbered outline (RunOutline) and an ancestor fan (RunFan). Each form starts with
 * Traverse. Traverse allocates occurrences for descendants, siblings and ancestors into the shared
 * _all, _unions and _families lists, within the MaxCards budget, and caches the parent and partner
 * choices on each occurrence. The diagram then stacks ancestor blocks over the focus block and
 * routes connectors, while the outline and the fan walk the same occurrences recursively. Nothing
 * resets these lists, so a Builder serves a single run.
 */
using System.Globalization;
using Solnolio.Core.Names;

namespace Solnolio.Graph.Layout;

public static partial class TreeLayoutBuilder
{
    private sealed partial class Builder
    {
        private readonly FamilyGraph _g;
        private readonly TreeLayoutOptions _o;
        private readonly TreeDetails _d;
        /// <summary>
        /// _drawn holds the metrics the picture is finally drawn with. _m holds the metrics the
        /// layout is computed with, which is the turned copy when horizontal, because a horizontal
        /// tree is laid out as a vertical one and rotated by Turn at the end.
        /// </summary>
        private readonly TreeMetrics _m;
        private readonly TreeMetrics _drawn;
        /// <summary>
        /// False for horizontal layouts. SiblingsWanted then opens no siblings, and Traverse clears
        /// every sibling toggle after allocation.
        /// </summary>
        private readonly bool _siblings;
        private readonly CancellationToken _ct;
        /// <summary>
        /// Set whenever the card budget stops an allocation, and passed on to every kind of result.
        /// </summary>
        private bool _truncated;
        /// <summary>
        /// Starts from ShowMissingParents and is read by MissesParents. RunOutline turns it off
        /// before traversing.
        /// </summary>
        private bool _placeholders;
        private readonly TreePictureSize _pictureSize;

        public Builder(FamilyGraph graph, TreeLayoutOptions options, TreeDetails details,
            CancellationToken cancellationToken)
        {
            _g = graph;
            // A sideways tree leaves out siblings and the parents' other partners.
            bool horizontal = options.Orientation==TreeOrientation.Horizontal;
            _o = horizontal ? options with { ShowSiblings = false, ShowParentsOtherPartners = false } : options;
            _siblings = !horizontal;
            _placeholders = options.ShowMissingParents;
            _d = details;
            _pictureSize = options.PictureSize;
            _drawn = TreeMetrics.For(options.Spacing, options.Orientation).WithPictures(_pictureSize);
            _m = options.Orientation == TreeOrientation.Horizontal ? _drawn.Turned() : _drawn;
            _ct = cancellationToken;
        }

        /// <summary>
        /// Maps a graph node to its first occurrence. Allocate marks any later occurrence of the
        /// same node as a duplicate.
        /// </summary>
        private readonly Dictionary<int, Occ> _primary = new();
        /// <summary>
        /// Every occurrence in allocation order. An occurrence's Id is its index here, and the
        /// Count is what the card budget measures.
        /// </summary>
        private readonly List<Occ> _all = new();
        private readonly List<UnionRec> _unions = new();
        private readonly List<FamilyRec> _families = new();
        /// <summary>
        /// Groups of sibling occurrences handed to TreeConnectorRouter along with the unions and
        /// families.
        /// </summary>
        private readonly List<List<Occ>> _siblingBars = new();
        /// <summary>
        /// Each person's full rendered name, cached for ordering.
        /// </summary>
        private readonly Dictionary<Guid, string> _sortNames = new();
        /// <summary>
        /// Per node, the place of each of its couples in CoupleOrdering order, filled on first use
        /// by CouplePlace.
        /// </summary>
        private readonly Dictionary<int, Dictionary<Guid, int>> _couplePlaces = new();
        private double W => _m.CardWidth;
        /// <summary>
        /// True once one more card would no longer fit the budget.
        /// </summary>
        private bool OverBudget => !Fits(1);

        /// <summary>
        /// A budget below 1 is treated as 1. Example: with MaxCards 10 and 9 cards allocated,
        /// Fits(1) is true and Fits(2) is false.
        /// </summary>
        private bool Fits(int count) => _all.Count + count <= Math.Max(_o.MaxCards, 1);

        public TreeLayout Run(Guid focusId)
        {
            // A focus that is not active in the graph gives an empty layout.
            if (!_g.TryGetActive(focusId, out int focus))
            {
                return TreeLayout.Empty(focusId);
            }
            var (root, rootBlock, choice) = Traverse(focus);
            // A focus without parents shown still gets a bar over itself and its siblings.
            if (root.Up.Count == 0
                && (root.Siblings.Count > 0 || root.HalfGroups.Any(h => h.Children.Count > 0)))
            {
                var group = root.Siblings.Select(c => c.Child)
                    .Concat(root.HalfGroups.SelectMany(h => h.Children).Select(c => c.Child))
                    .ToList();
                group.Add(root);
                _siblingBars.Add(group);
            }
            // The ancestors are built against an outline of everything already in the focus block.
            // They are then merged into that same block so that all cards share one coordinate
            // frame.
            Block? up = Upper(root, rootBlock.Outline(0));
            if (up is not null)
            {
                rootBlock.Merge(up);
            }
            // Runs after every allocation step, because it relies on the families list being
            // complete.
            MarkDirectLine(root);
            var router = new TreeConnectorRouter(_m, _all, _unions, _families, _siblingBars);
            // A partner connector whose couple carries a mark takes that mark, and every other
            // connector passes through unchanged.
            var connectors = router.Route()
                .Select(c => c.Kind == TreeConnectorKind.Partner && _d.CoupleMark(c.CoupleId) is var mark && mark != TreeCoupleMark.None
                    ? c with { Mark = mark }
                    : c)
                .ToList();
            // Each card keeps the occurrence's X and gets its Y from the row. Example: row -2 with
            // a RowPitch of 150 gives Y = -300.
            var cards = _all.Select(o => new TreeCard(
                    o.Id, o.Person, o.Row, o.X, o.Row * _m.RowPitch,
                    o.Role, o.IsDuplicate, o.UpToggle, o.DownToggle, o.Lines, o.ShownLine)
                {
                    Partners = o.PartnerChoice,
                    SiblingToggle = o.SiblingToggle,
                    SiblingsLeft = o.SiblingsLeft,
                    PartnerToggle = o.PartnerToggle,
                    IsDirectLine = o.DirectLine,
                    HiddenRelatives = HiddenRelatives(o),
                    Placeholder = o.Placeholder,
                })
                .ToList();
            var layout = new TreeLayout(focusId, _m, cards, connectors, _truncated, router.Crowded)
            {
                PictureSize = _pictureSize,
            };
            // A horizontal tree was computed with turned metrics. Turn swaps the axes and restores
            // the unturned metrics for drawing.
            return _o.Orientation == TreeOrientation.Horizontal
                ? Turn(layout, _drawn)
                : layout;
        }
        /// <summary>
        /// The focus's descendants are allocated before any siblings or ancestors. They therefore
        /// get the first claim on the card budget and hold the primary occurrence of anyone who
        /// appears in both places.
        /// </summary>
        private (Occ Root, Block Block, ParentChoice Choice) Traverse(int focusNode)
        {
            Occ root = Allocate(focusNode, 0, TreeCardRole.Focus);
            Block rootBlock = Descendants(root, Math.Max(_o.Descendants, 0), true, false, TreeCardRole.Descendant);
            // The choice is cached on the occurrence, so later passes over the focus see the same
            // parents.
            ParentChoice choice = ChooseParents(root);
            // A shown set of siblings gets a Collapse toggle and a hidden one gets an Expand
            // toggle. A focus with no sibling at all gets neither.
            bool siblings = SiblingsWanted(root);
            if (siblings)
            {
                AllocateFocusSiblings(root, choice);
                root.SiblingToggle = HasAnySibling(root, choice) ? TreeToggle.Collapse : TreeToggle.None;
            }
            else
            {
                root.SiblingToggle = HasAnySibling(root, choice) ? TreeToggle.Expand : TreeToggle.None;
            }
            AllocateAncestors(root);
            AllocateAncestorSiblings();
            AllocateSiblingFamilies();
            // Uses the sibling plan recorded during allocation, and runs only after every
            // allocation step above.
            PlaceFocusSiblings(root, rootBlock);
            if (!_siblings)
            {
                // With siblings disabled, the toggles set by the steps above are cleared on every
                // occurrence, not only on the focus.
                foreach (Occ sibling in _all)
                {
                    sibling.SiblingToggle = TreeToggle.None;
                }
            }
            return (root, rootBlock, choice);
        }

        /// <summary>
        /// An explicit Expanded entry opens any person's siblings. ShowSiblings opens only the
        /// focus's siblings, and a Collapsed entry overrides it for the focus. Nothing opens while
        /// _siblings is false.
        /// </summary>
        private bool SiblingsWanted(Occ occ)
        {
            var key = new TreeBranchKey(occ.Person, TreeBranch.Siblings);
            return _siblings
                   && (_o.Expanded.Contains(key)
                       || occ.Role == TreeCardRole.Focus && _o.ShowSiblings && !_o.Collapsed.Contains(key));
        }
        private void MarkDirectLine(Occ focus)
        {
            focus.DirectLine = true;
            // Every real ancestor is on the direct line, but placeholders are not.
            foreach (Occ occ in _all.Where(o => o.Role == TreeCardRole.Ancestor && o.Placeholder is null))
            {
                occ.DirectLine = true;
            }
            // Marks a child of a family with a parent already on the direct line. Families above
            // the focus are skipped.
            foreach (FamilyRec family in _families.Where(f => f.A.Row >= focus.Row).OrderBy(f => f.A.Row))
            {
                foreach (ChildRec child in family.Children)
                {
                    if (new[] { family.A, family.B }.Any(p => p is not null && p.DirectLine))
                    {
                        child.Child.DirectLine = true;
                    }
                }
            }
        }

        public TreeOutline RunOutline(Guid focusId)
        {
            if (!_g.TryGetActive(focusId, out int focus))
            {
                return new TreeOutline(focusId, Array.Empty<OutlineRow>(), false);
            }
            // The outline shows no placeholders for missing parents.
            _placeholders = false;
            var (root, _, choice) = Traverse(focus);
            var rows = new List<OutlineRow>();
            // Ancestors first, under a header of their own.
            if (root.UpToggle != TreeToggle.None)
            {
                rows.Add(Header(OutlineSection.Ancestors, root, TreeBranch.Ancestors, root.UpToggle));
                // Ancestor numbering starts at 1 for the focus, so the parents become 2 and 3 in
                // ahnentafel style.
                EmitAncestors(rows, root, 0, 1);
            }
            // Each entry carries the index, among the focus's chosen parents, of the shared parent
            // and that parent's partner. Full siblings and group siblings use -1 for both.
            var others = root.Siblings.Select(c => (c.Child, c.Pedigree, c.Uncertain, -1, -1))
                .Concat(root.GroupSiblings.Select(o => (o, Pedigree.Birth, false, -1, -1)))
                .Concat(root.HalfGroups.SelectMany(g => g.Children.Select(c => (c.Child, c.Pedigree, c.Uncertain, g.Index, g.Partner))))
                .ToList();
            if (others.Count > 0)
            {
                rows.Add(Header(OutlineSection.Siblings, root, TreeBranch.Ancestors, TreeToggle.None));
                foreach (var (occ, pedigree, uncertain, side, sidePartner) in others)
                {
                    // A side of -1, or one past the chosen parents, leaves the related parent
                    // empty.
                    Guid? parent = side < 0 || side >= choice.Parents.Count ? null : _g.NodeIds[choice.Parents[side]];
                    Guid? partner = sidePartner < 0 ? null : _g.NodeIds[sidePartner];
                    int start = rows.Count;
                    EmitDescendants(rows, occ, 0, null, false, pedigree, uncertain,
                        OutlineRowKind.Sibling);
                    // Only the sibling's own row, which is the first row EmitDescendants wrote,
                    // gets the related parent and partner.
                    rows[start] = rows[start] with { RelatedPersonId = parent, OtherPersonId = partner };
                }
            }
            // The focus and its descendants come last, numbered "1", "1.1", "1.2" and so on.
            // Siblings were given a null number, so they and their descendants stay unnumbered.
            EmitDescendants(rows, root, 0, "1", true);
            // A repeated person points to the number of their first numbered row.
            var numberOf = new Dictionary<Guid, string>();
            // First pass: the earliest numbered, non-duplicate row of each person, whether that
            // number is an ahnentafel one or a descendant one. TryAdd keeps the first.
            foreach (OutlineRow row in rows)
            {
                if (!row.IsDuplicate && row.Number is not null && row.Kind != OutlineRowKind.Header)
                {
                    numberOf.TryAdd(row.PersonId, row.Number);
                }
            }
            // Second pass: each duplicate row gets that number as SeeNumber. A duplicate whose
            // person has no numbered row gets none.
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].IsDuplicate && numberOf.TryGetValue(rows[i].PersonId, out string? earlier))
                {
                    rows[i] = rows[i] with { SeeNumber = earlier };
                }
            }
            return new TreeOutline(focusId, rows, _truncated);
        }

        // The fan reuses the traversal and places each ancestor on a ring per generation,
        // numbered as in an ahnentafel.

        public FanLayout RunFan(Guid focusId)
        {
            // Clamped to the same 180–360 range that ForFan applies.
            int angle = Math.Clamp(_o.FanAngle, 180, 360);
            if (!_g.TryGetActive(focusId, out int focus))
            {
                return FanLayout.Empty(focusId, angle);
            }
            var (root, _, _) = Traverse(focus);
            // rings[g] is the inner and outer radius and the text direction for generation g. Ring
            // 0 is the focus's disc, 80 across in radius.
            var rings = new List<(double Inner, double Outer, FanTextDirection Direction)>
            {
                // The focus sits in the middle disc.
                (0, 80, 0)
            };
            var segments = new List<FanSegment>
            {
                FanSegmentOf(root, 0, 1, angle, rings[0], Pedigree.Birth, false)
            };
            // The focus is number 1, so its parents become 2 and 3.
            EmitFan(segments, rings, root, 1, angle);
            return new FanLayout(focusId, angle, segments, _truncated);
        }

        private void EmitFan(List<FanSegment> segments, List<(double Inner, double Outer, FanTextDirection Direction)> rings, Occ child, long number, double span)
        {
            // Parents of a child at row 0 are generation 1, and parents of a child at row -3 are
            // generation 4. Recursion stops at a person with no parents shown or beyond generation
            // 40.
            int generation = -child.Row + 1;
            if (child.Up.Count == 0 || generation > 40)
            {
                return;
            }
            ParentChoice choice = ChooseParents(child);
            var order = child.Up.ToList();
            // Two parents listed female then male are swapped, so the male takes the even number.
            if (order.Count == 2 && SexForOrder(order[0]) == Sex.Female && SexForOrder(order[1]) == Sex.Male)
            {
                order.Reverse();
            }
            // Rings are created on demand. When ring g is added, rings.Count equals g, so its
            // sweep is span / 2^g. Example: span 360 at generation 3 gives 45.
            while (rings.Count <= generation)
            {
                rings.Add(NextRing(rings[^1].Outer, span / Math.Pow(2, rings.Count)));
            }
            for (int i = 0; i < order.Count; i++)
            {
                Occ parent = order[i];
                // Two parents take 2n and 2n+1 by position, while a lone parent takes 2n+1 if
                // female and 2n otherwise. Example: person 3 with both parents gives 6 and 7.
                long parentNumber = number * 2 + (order.Count == 1 ? (SexForOrder(parent) == Sex.Female ? 1 : 0) : i);
                // Placeholders are drawn with a birth line and never as uncertain.
                Pedigree pedigree = parent.Placeholder is null ? choice.Line : Pedigree.Birth;
                bool uncertain = parent.Placeholder is null && choice.Uncertain;
                segments.Add(FanSegmentOf(parent, generation, parentNumber, span, rings[generation], pedigree, uncertain));
                EmitFan(segments, rings, parent, parentNumber, span);
            }
        }

        // A missing parent is placed by the role it was shown in.
        private Sex SexForOrder(Occ occ) => occ.Placeholder is { } missing
            ? missing.Role switch
            {
                TreeParentRole.Father => Sex.Male,
                TreeParentRole.Mother => Sex.Female,
                _ => Sex.Unknown,
            }
            : _g.Sexes[occ.Node];

        // A sector too narrow for text along its arc gets a deeper ring, read the other way.
        private static (double Inner, double Outer, FanTextDirection Direction) NextRing(double inner, double sweep)
        {
            // Each ring is 88 deep. When AlongTextWidth for that depth and sweep, with 52 as its
            // last argument, comes out under 118, the ring is made 160 deep and its text runs
            // across.
            double outer = inner + 88;
            bool wraps = FanSegment.AlongTextWidth(inner, outer, sweep, 52) < 118;
            return wraps
                ? (inner, inner + 160, FanTextDirection.Across)
                : (inner, outer, FanTextDirection.Along);
        }

        private FanSegment FanSegmentOf(Occ occ, int generation, long number, double span,
            (double Inner, double Outer, FanTextDirection Direction) ring, Pedigree pedigree, bool uncertain)
        {
            // The value passed as the centre is -span/2 plus the person's index within the
            // generation (number - 2^g) times the sweep. Example: span 360, generation 2, number 6
            // gives sweep 90, index 2 and value 0.
            double sweep = span / Math.Pow(2, generation);
            double center = -span / 2 + (number - Math.Pow(2, generation)) * sweep;
            // The card is built at the origin with no down toggle, and every real person counts as
            // direct line. X and Y are then replaced by the segment's text centre.
            var card = new TreeCard(occ.Id, occ.Person, occ.Row, 0, 0, occ.Role, occ.IsDuplicate,
                occ.UpToggle, TreeToggle.None, occ.Lines, occ.ShownLine)
            {
                IsDirectLine = occ.Placeholder is null,
                Placeholder = occ.Placeholder,
            };
            var segment = new FanSegment(card, generation, number, center, sweep, ring.Inner,
                ring.Outer)
            {
                Pedigree = pedigree,
                IsUncertain = uncertain,
                TextDirection = ring.Direction,
            };
            (double x, double y) = segment.TextCenter;
            return segment with { Card = card with { X = x, Y = y } };
        }

        /// <summary>
        /// Writes each parent's row, then that parent's ancestors depth-first one level deeper,
        /// then the parent's siblings. For the focus only, it also writes the parent's other
        /// partners at the parent's own depth.
        /// </summary>
        private void EmitAncestors(List<OutlineRow> rows, Occ child, int depth, long number)
        {
            if (child.Up.Count == 0)
            {
                return;
            }
            ParentChoice choice = ChooseParents(child);
            var order = child.Up.ToList();
            // Uses the same father-first order as the fan, but reads sexes straight from the
            // graph.
            if (order.Count == 2 && _g.Sexes[order[0].Node] == Sex.Female && _g.Sexes[order[1].Node] == Sex.Male)
            {
                order.Reverse();
            }
            for (int i = 0; i < order.Count; i++)
            {
                Occ parent = order[i];
                long parentNumber = number * 2 + (order.Count == 1 ? (_g.Sexes[parent.Node] == Sex.Female ? 1 : 0) : i);
                // Every parent row of one child gets that child's chosen line and uncertainty.
                rows.Add(Row(OutlineRowKind.Ancestor, depth, parent, parentNumber.ToString(CultureInfo.InvariantCulture),
                        choice.Line, choice.Uncertain)
                    with
                    {
                        Toggle = parent.UpToggle,
                        Branch = TreeBranch.Ancestors,
                    });
                EmitAncestors(rows, parent, depth + 1, parentNumber);
                foreach (ChildRec sibling in parent.RowSiblings)
                {
                    int start = rows.Count;
                    EmitDescendants(rows, sibling.Child, depth, null, false, sibling.Pedigree, sibling.Uncertain,
                        OutlineRowKind.AncestorSibling);
                    // Tied to the ancestor it is a sibling of.
                    rows[start] = rows[start] with { RelatedPersonId = parent.Person };
                }
                if (child.Role == TreeCardRole.Focus)
                {
                    // The index is looked up in the unreordered Up list, because
                    // ParentPartner.Index refers to that list and not to the father-first order.
                    int partner = child.Up.IndexOf(parent);
                    foreach (var other in child.ParentPartners.Where(p => p.Index == partner))
                    {
                        rows.Add(Row(OutlineRowKind.OtherPartner, depth, other.Occ, null, Pedigree.Birth, false)
                            with { RelatedPersonId = parent.Person, CoupleId = other.Union.CoupleId });
                    }
                }
            }
        }

        /// <summary>
        /// Writes the person's row, then for each listed partner: the partner, the couple's
        /// numbered children, the partner's own PartnerOnly children, and the partner's children
        /// with other people. Children with an unlisted other parent, or none, come last.
        /// </summary>
        private void EmitDescendants(List<OutlineRow> rows, Occ person, int depth, string? number,
            bool focusRow = false, Pedigree pedigree = Pedigree.Birth, bool uncertain = false,
            OutlineRowKind? kind = null)
        {
            rows.Add(Row(kind ?? (focusRow ? OutlineRowKind.Focus : OutlineRowKind.Descendant), depth, person, number,
                    pedigree, uncertain)
                with { Toggle = person.DownToggle, Branch = TreeBranch.Descendants });
            if (person.IsDuplicate)
            {
                return; // its children are shown at its first appearance
            }
            // count runs across all of the person's families, so numbering continues from one
            // partner to the next. Example: with number "1", two children with the first partner
            // become "1.1" and "1.2", and a child with the second becomes "1.3". Only numbered
            // calls advance it.
            int count = 0;
            string? Tag(bool numbered)
            {
                if (!numbered || number is null)
                {
                    return null;
                }
                return $"{number}.{++count}";
            }
            foreach ((Occ partner, Guid? coupleId) in person.OutlinePartners)
            {
                // Each partner, followed by the children the person has with them, numbered.
                rows.Add(Row(OutlineRowKind.Partner, depth, partner, null, Pedigree.Birth, false)
                    with { CoupleId = coupleId, RelatedPersonId = person.Person });
                foreach (OutlineFamily family in person.OutlineFamilies.Where(f =>
                             f.OtherOf is null && !f.PartnerOnly && f.Family.B == partner))
                {
                    foreach (ChildRec c in family.Family.Children)
                    {
                        EmitDescendants(rows, c.Child, depth + 1, Tag(true), false, c.Pedigree, c.Uncertain);
                    }
                }
                // The partner's own children, tied to this person by another line, are listed
                // unnumbered under the partner.
                foreach (OutlineFamily family in person.OutlineFamilies.Where(f => f.PartnerOnly && f.Family.A == partner))
                {
                    foreach (ChildRec c in family.Family.Children)
                    {
                        EmitDescendants(rows, c.Child, depth + 1, null, false, c.Pedigree, c.Uncertain);
                    }
                }
                // Then the partner's children with someone else, under that other partner.
                foreach (OutlineFamily family in person.OutlineFamilies.Where(f => f.OtherOf == partner))
                {
                    // Without a known other partner, these children sit one level in. With one,
                    // they sit under that partner's row, two levels in.
                    int childrenDepth = depth + 1;
                    if (family.Family.B is { } otherPartner)
                    {
                        rows.Add(Row(OutlineRowKind.OtherPartner, depth + 1, otherPartner, null, Pedigree.Birth, false)
                            with { RelatedPersonId = partner.Person, CoupleId = family.CoupleId });
                        childrenDepth = depth + 2;
                    }
                    foreach (ChildRec c in family.Family.Children)
                    {
                        EmitDescendants(rows, c.Child, childrenDepth, null, false, c.Pedigree, c.Uncertain);
                    }
                }
            }
            // Last, the children whose other parent is not among the partners listed.
            foreach (OutlineFamily family in person.OutlineFamilies.Where(f =>
                         f.OtherOf is null && !f.PartnerOnly
                         && (f.Family.B is null || !person.OutlinePartners.Exists(p => p.Item1 == f.Family.B))))
            {
                foreach (ChildRec c in family.Family.Children)
                {
                    // These children are numbered only when the family is headed by this person.
                    EmitDescendants(rows, c.Child, depth + 1, Tag(family.Family.A == person), false,
                        c.Pedigree, c.Uncertain);
                }
            }
        }

        /// <summary>
        /// Copies the occurrence's duplicate flag, lines, shown line and toggles into a row.
        /// Callers then set the kind-specific fields with a with-expression.
        /// </summary>
        private static OutlineRow Row(OutlineRowKind kind, int depth, Occ occ, string? number, Pedigree pedigree, bool uncertain) =>
            new(kind, depth, occ.Person, number, occ.IsDuplicate, pedigree, uncertain, occ.Lines, occ.ShownLine)
            {
                Partners = occ.PartnerChoice,
                SiblingToggle = occ.SiblingToggle,
                PartnerToggle = occ.PartnerToggle,
            };

        /// <summary>
        /// A header carries the focus's id, depth 0 and no number. Its section and toggle describe
        /// the part that follows.
        /// </summary>
        private static OutlineRow Header(OutlineSection section, Occ focus, TreeBranch branch, TreeToggle toggle)
            => new(OutlineRowKind.Header, 0, focus.Person, null, false, Pedigree.Birth, false, Array.Empty<Pedigree>(), null)
            {
                Section = section,
                Toggle = toggle,
                Branch = branch,
            };

        /// <summary>
        /// Creates an occurrence whose Id is its index in _all. The first occurrence of a node
        /// becomes its primary and later ones are duplicates. It does not check the card budget
        /// itself.
        /// </summary>
        private Occ Allocate(int node, int row, TreeCardRole role)
        {
            bool duplicate = _primary.ContainsKey(node);
            var o = new Occ(_all.Count, node, _g.NodeIds[node], row, role, duplicate);
            _all.Add(o);
            if (!duplicate)
            {
                _primary[node] = o;
            }
            return o;
        }

        private Block NewBlock() => new(W / 2);

        /// <summary>
        /// Offers a choice only when partners are shown and at least two distinct partners with a
        /// couple, not PartnerOnly ones, exist. Otherwise it returns no choice and -1. With
        /// OnePartner, the first partner in couple order is the fallback; without it, the fallback
        /// is -1.
        /// </summary>
        private (TreePartnerChoice? Choice, int Shown) ChoosePartner(Occ root, List<FamilyUnit> units)
        {
            var candidates = units
                .Where(u => u.Partner >= 0 && !u.PartnerOnly)
                .Select(u => u.Partner)
                .Distinct()
                .ToList();
            if (!_o.ShowPartners || candidates.Count < 2)
            {
                return (null, -1);
            }
            // With one partner at a time, the first is shown unless another was chosen.
            return Choose(root.Person, candidates, _o.OnePartner ? candidates[0] : -1, alwaysShown: -1);
        }

        // The choice among the candidates, with the one shown taken from the options where it was set.
        private (TreePartnerChoice Choice, int Shown) Choose(Guid person, List<int> candidates,
            int fallback, int alwaysShown)
        {
            int shown = fallback;
            if (_o.PartnerChoices.TryGetValue(person, out Guid? chosen))
            {
                // Nobody chosen shows nobody; a chosen partner not among the candidates leaves the fallback.
                if (!chosen.HasValue)
                {
                    shown = -1;
                }
                else
                {
                    // Example: with candidates [A, B], fallback A and options choosing B, shown
                    // becomes B. If the options name someone outside the candidates, shown stays
                    // A.
                    int index = candidates.FindIndex(p => _g.NodeIds[p] == chosen.Value);
                    if (index >= 0)
                    {
                        shown = candidates[index];
                    }
                }
            }
            static Guid? IdOf(FamilyGraph graph, int node) => node < 0 ? null : graph.NodeIds[node];
            // Returns the candidates as ids, the shown id, the fallback id and the AlwaysShown id,
            // with -1 mapped to null. The node of the shown partner is returned beside it for the
            // caller.
            return (new TreePartnerChoice(candidates.Select(p => _g.NodeIds[p]).ToList(), IdOf(_g, shown), IdOf(_g, fallback))
            {
                AlwaysShown = IdOf(_g, alwaysShown),
            }, shown);
        }

        private void AddChildGroup(List<Group> groups, FamilyRec family, FamilyUnit unit, int row, int depthLeft,
            TreeCardRole childRole)
        {
            if (unit.Children.Count == 0)
            {
                return;
            }
            // The couple (or the lone parent) sits over the middle of its children.
            double anchor = family.B is { } b ? (family.A.X + b.X) / 2 : family.A.X;
            var memberBlocks = new List<Block>();
            // The budget is checked once per child. Once it runs out, the remaining children are
            // dropped and the layout is marked truncated, but children already allocated keep
            // their subtrees.
            foreach (ChildLink child in unit.Children)
            {
                if (OverBudget)
                {
                    _truncated = true;
                    break;
                }
                Occ o = Allocate(child.Node, row + 1, childRole);
                family.Children.Add(new ChildRec(o, child.Pedigree, child.Uncertain));
                // Each child's descendants are laid out first, with one generation less, so the
                // row packs whole subtrees rather than single cards.
                memberBlocks.Add(Descendants(o, depthLeft - 1, false, false, childRole));
            }
            // A family none of whose children fit is left out of both _families and the groups.
            if (memberBlocks.Count == 0)
            {
                return;
            }
            Block childrenBlock = PackRow(memberBlocks, _m.SiblingGap);
            // The row of children is centred under its anchor.
            childrenBlock.Shift(anchor - family.ChildMidpoint);
            _families.Add(family);
            groups.Add(new Group(childrenBlock, anchor, family));
        }

        // Keeps only the partner's other children the traversal has not already drawn,
        // and drops the families left with none to show.
        private List<FamilyUnit> OtherFamilies(int partner, int root, HashSet<int> shown)
        {
            var others = new List<FamilyUnit>();
            foreach (FamilyUnit family in Families(partner))
            {
                if (family.PartnerOnly || family.Partner == root)
                {
                    continue; // only the partner's own other couples count
                }
                family.Children.RemoveAll(c => shown.Contains(c.Node) || c.Node == root);
                if (family.Children.Count > 0)
                {
                    others.Add(family);
                }
            }
            return others;
        }

        /// <summary>
        /// Packs the child groups of one person left to right in anchor order.
        /// </summary>
        private Block PackGroups(List<Group> groups)
        {
            groups.Sort((a, b) => a.Anchor.CompareTo(b.Anchor));
            Block packed = NewBlock();
            bool familyStyle = false;
            foreach (Group group in groups)
            {
                if (packed.IsEmpty)
                {
                    packed.Merge(group.Block);
                    continue;
                }
                // A group that needs no shift at a 12-unit gap is merged where it is. Only one
                // that would need moving is moved, and then by the shift needed for the family
                // gap.
                double? shift = Block.RequiredShift(packed, group.Block, 12);
                // Groups that would come too close are kept a family's gap apart.
                if (shift > 0 && Block.RequiredShift(packed, group.Block, _m.FamilyGap) is { } familyShift)
                {
                    group.Block.Shift(familyShift);
                    familyStyle = true;
                }
                packed.Merge(group.Block);
            }
            if (familyStyle)
            {
                // Once moved apart, the row is centred again: under a lone parent if there is one.
                Group? alone = groups.FirstOrDefault(g => g.Family.B is null);
                // Example with no lone parent: child midpoints 20 and 40 to the right of their
                // anchors shift the whole row 30 to the left.
                packed.Shift(alone is not null
                    ? alone.Anchor - alone.Family.ChildMidpoint
                    : -groups.Average(g => g.Family.ChildMidpoint - g.Anchor));
            }
            return packed;
        }
        /// <summary>
        /// The first block stays where it is. Each later block is moved by Block.RequiredShift
        /// against the row so far, with the given gap.
        /// </summary>
        private Block PackRow(List<Block> blocks, double gap)
        {
            Block row = NewBlock();
            foreach (Block block in blocks)
            {
                if (!row.IsEmpty && Block.RequiredShift(row, block, gap) is { } shift)
                {
                    block.Shift(shift);
                }
                row.Merge(block);
            }
            return row;
        }

        /// <summary>
        /// A couple unit with a placed partner gives a family of root and partner under the
        /// couple's union. A PartnerOnly unit gives a family headed by the partner alone. Anything
        /// else, including a partner with no occurrence, gives root alone.
        /// </summary>
        private FamilyRec FamilyFor(Occ root, FamilyUnit unit, Dictionary<int, Occ> partners)
        {
            if (unit.Partner >= 0 && partners.TryGetValue(unit.Partner, out Occ? p))
            {
                return unit.PartnerOnly ? new FamilyRec(p, null, null) : new FamilyRec(root, p, unit.Union);
            }
            return new FamilyRec(root, null, null);
        }

        private void AddUnions(Occ root, List<FamilyUnit> units, Dictionary<int, Occ> partners)
        {
            // Several couples with the same partner are numbered, the childless ones first.
            foreach (var group in units.Where(u => !u.PartnerOnly && u.Partner >= 0 && partners.ContainsKey(u.Partner))
                         .GroupBy(u => u.Partner))
            {
                // OrderBy is stable, so childless couples come first and each part keeps couple
                // order. Example: two couples with partner P, the second childless, get indexes 1
                // and 0, both with count 2.
                var ordered = group.OrderBy(u => u.Children.Count > 0 ? 1 : 0).ToList();
                for (int i = 0; i < ordered.Count; i++)
                {
                    FamilyUnit unit = ordered[i];
                    // A union is dashed when it was inferred from a shared child or when its
                    // couple carries a mark.
                    TreeLineStyle style = unit.Inferred || _d.CoupleMark(unit.CoupleId) != TreeCoupleMark.None
                        ? TreeLineStyle.Dashed
                        : TreeLineStyle.Solid;
                    unit.Union = new UnionRec(root, partners[unit.Partner], unit.CoupleId, style, i, ordered.Count);
                    _unions.Add(unit.Union);
                }
            }
        }

        /// <summary>
        /// Builds a person's family units: one per couple in couple order, plus, as needed,
        /// inferred couples, PartnerOnly units and one unit for children with no other parent
        /// found. Each call creates new units and lists.
        /// </summary>
        private List<FamilyUnit> Families(int node)
        {
            var families = new List<FamilyUnit>();
            Guid id = _g.NodeIds[node];
            foreach (Guid coupleId in CoupleOrdering.Sort(id, _g.CoupleLinks[node], _d))
            {
                int partner = _g.OtherPartner(coupleId, node);
                if (partner >= 0 && !_g.IsActive(partner))
                {
                    partner = -1; // a partner not in view
                }
                CoupleKind kind = _d.Couples.GetValueOrDefault(coupleId)?.Kind ?? CoupleKind.Unknown;
                families.Add(new FamilyUnit(partner, coupleId, kind));
            }
            foreach (Link link in _g.ChildLinks[node])
            {
                if (!Usable(_g, link))
                {
                    continue;
                }
                // A birth or adoption line goes to a couple both are parents in; any other line
                // goes with the partner whose child it is.
                bool qualifies = Qualifies(link.Pedigree);
                FamilyUnit? unit = null;
                Pedigree pedigree = link.Pedigree;
                bool challenged = link.Status == LinkStatus.Challenged;
                if (qualifies)
                {
                    // A couple whose other partner is a parent of the child too.
                    foreach (FamilyUnit candidate in families)
                    {
                        // The first couple in couple order whose partner is also a birth or
                        // adoptive parent of the child takes it.
                        if (candidate.Partner >= 0 && !candidate.PartnerOnly && candidate.CoupleId is { } coupleId
                            && QualifyingLink(candidate.Partner, link.Node) is { } given)
                        {
                            unit = candidate;
                            // If this parent's line is birth, the partner's line is used instead,
                            // so an adoption on either side shows. A challenge on either side
                            // marks the child uncertain.
                            pedigree = pedigree == Pedigree.Birth ? given.Pedigree : pedigree;
                            challenged |= given.Status == LinkStatus.Challenged;
                            break;
                        }
                    }
                    // Otherwise, with another parent of theirs, under a couple inferred from the child.
                    if (unit is null && OtherQualifyingParent(link.Node, node) is { } shown)
                    {
                        // The other parent here is the lowest-id qualifying one. A single inferred
                        // unit per such parent collects all of that parent's children.
                        unit = families.FirstOrDefault(u => u.Inferred && u.Partner == shown);
                        if (unit is null)
                        {
                            unit = new FamilyUnit(shown, null, CoupleKind.Unknown) { Inferred = true };
                            families.Add(unit);
                        }
                    }
                }
                else
                {
                    // Filed under the partner whose own child it is.
                    foreach (FamilyUnit candidate in families)
                    {
                        if (candidate.Partner >= 0 && !candidate.PartnerOnly && candidate.CoupleId is { } coupleId
                            && QualifyingLink(candidate.Partner, link.Node) is { } given)
                        {
                            // A child on any non-qualifying line is filed under a PartnerOnly unit
                            // for the partner who is its birth or adoptive parent. It takes that
                            // partner's line and challenge status rather than this person's.
                            unit = families.FirstOrDefault(u => u.PartnerOnly && u.Partner == candidate.Partner);
                            if (unit is null)
                            {
                                unit = new FamilyUnit(candidate.Partner, null,
                                    CoupleKind.Unknown) { PartnerOnly = true };
                                families.Add(unit);
                            }
                            pedigree = given.Pedigree;
                            challenged = given.Status == LinkStatus.Challenged;
                            break;
                        }
                    }
                }
                if (unit is null)
                {
                    // Children matched nowhere go to one shared unit that has no partner and no
                    // couple, created on first need.
                    unit = families.FirstOrDefault(u => u.Partner < 0 && u.CoupleId is null);
                    if (unit is null)
                    {
                        unit = new FamilyUnit(-1, null, CoupleKind.Unknown);
                        families.Add(unit);
                    }
                }
                // A parent recorded for the child twice is one line.
                if (!unit.Children.Exists(c => c.Node == link.Node))
                {
                    unit.Children.Add(new ChildLink(link.Node, pedigree, challenged));
                }
            }

            // Each family's children in family order.
            foreach (FamilyUnit unit in families)
            {
                // ChildOrdering gets this unit's parent ids: the partner alone for a PartnerOnly
                // unit, this person alone when there is no partner, and both otherwise.
                var with = unit.PartnerOnly
                    ? new[] { _g.NodeIds[unit.Partner] }
                    : unit.Partner < 0 ? new[] { id } : new[] { id, _g.NodeIds[unit.Partner] };
                var ordered = ChildOrdering.Sort(unit.Children, c => _g.NodeIds[c.Node], with, _d, SortName);
                unit.Children.Clear();
                unit.Children.AddRange(ordered);
            }

            // A family with neither a partner nor children is dropped.
            families.RemoveAll(u => u.Partner < 0 && u.Children.Count == 0);
            return families;
        }

        /// <summary>
        /// Returns the first birth or adoptive link from parent to child that is not disproven, or
        /// null. The child's activity is not checked here.
        /// </summary>
        private Link? QualifyingLink(int parent, int child)
        {
            foreach (Link link in _g.ChildLinks[parent])
            {
                if (link.Node == child && link.Status != LinkStatus.Disproven && Qualifies(link.Pedigree))
                {
                    return link;
                }
            }
            return null;
        }
        /// <summary>
        /// Among the child's usable birth or adoptive parents outside parents, picks the one with
        /// the smallest id, so the pick does not depend on link order. Returns null if there is
        /// none.
        /// </summary>
        private int? OtherQualifyingParent(int child, IReadOnlyList<int> parents)
        {
            int? best = null;
            foreach (Link link in _g.ParentLinks[child])
            {
                if (!parents.Contains(link.Node) && Usable(_g, link) && Qualifies(link.Pedigree)
                    && (best is null || _g.NodeIds[link.Node].CompareTo(_g.NodeIds[best.Value]) < 0))
                {
                    best = link.Node;
                }
            }
            return best;
        }
        /// <summary>
        /// Makes the same pick, excluding one parent.
        /// </summary>
        private int? OtherQualifyingParent(int child, int parent)
        {
            int? best = null;
            foreach (Link link in _g.ParentLinks[child])
            {
                if (link.Node != parent && Usable(_g, link) && Qualifies(link.Pedigree)
                    && (best is null || _g.NodeIds[link.Node].CompareTo(_g.NodeIds[best.Value]) < 0))
                {
                    best = link.Node;
                }
            }
            return best;
        }
        // Where a couple comes in the person's order of couples, worked out once per person.
        private int CouplePlace(Guid coupleId, int node)
        {
            if (!_couplePlaces.TryGetValue(node, out Dictionary<Guid, int>? places))
            {
                _couplePlaces[node] = places = CoupleOrdering.Places(_g.NodeIds[node], _g.CoupleLinks[node], _d);
            }
            // A couple missing from the person's order sorts last.
            return places.GetValueOrDefault(coupleId, int.MaxValue);
        }
        /// <summary>
        /// Orders by BirthSort, with unknown births last. Ties go to the full name, ignoring case
        /// in the current culture, then to the id, so two different people never compare equal.
        /// </summary>
        private int CompareByBirth(int a, int b)
        {
            Guid aId = _g.NodeIds[a], bId = _g.NodeIds[b];
            int byAge = (_d.Person(aId).BirthSort ?? int.MaxValue).CompareTo(_d.Person(bId).BirthSort ?? int.MaxValue);
            if (byAge != 0)
            {
                return byAge;
            }
            int byName = StringComparer.CurrentCultureIgnoreCase.Compare(SortName(aId), SortName(bId));
            return byName != 0 ? byName : aId.CompareTo(bId);
        }
        /// <summary>
        /// Each name is rendered once at full length and cached.
        /// </summary>
        private string SortName(Guid person)
        {
            if (!_sortNames.TryGetValue(person, out string? name))
            {
                _sortNames[person] = name = NameTruncator.Render(_d.Person(person).Name, NameTruncationLevel.Full);
            }
            return name;
        }

        /// <summary>
        /// Sorts children with ChildOrdering, passing the place recorded for these parents' ids and
        /// SortName.
        /// </summary>
        private List<ChildLink> InFamilyOrder(List<ChildLink> children, IReadOnlyList<int> parents)
        {
            Guid[] ids = parents.Select(p => _g.NodeIds[p]).ToArray();
            return ChildOrdering.Sort(children, c => _g.NodeIds[c.Node], c =>
                // A half-sibling beside a single parent has no recorded place among the couple's children.
                parents.Count == 1 && OtherQualifyingParent(c.Node, parents[0]) is not null
                    ? null
                    : ChildOrdering.Recorded(_d, _g.NodeIds[c.Node], ids),
                _d, SortName);
        }
        /// <summary>
        /// Siblings go on the focus's row until the budget runs out. The rest are dropped and the
        /// layout is marked truncated.
        /// </summary>
        private List<Occ> AllocateSiblingCards(IEnumerable<int> nodes)
        {
            var occurrences = new List<Occ>();
            foreach (int node in nodes)
            {
                if (OverBudget)
                {
                    _truncated = true;
                    break;
                }
                occurrences.Add(Allocate(node, 0, TreeCardRole.Sibling));
            }
            return occurrences;
        }

        // Siblings are planned from the focus outward; the first of a new group keeps a family's gap.
        private static void PlanSiblings(Occ focus, List<Occ> group, bool toLeft, bool newGroup)
        {
            bool first = true;
            // Left-hand siblings are listed in reverse, so the one nearest the focus is placed
            // first. Only the first sibling of a new group carries the family-gap flag.
            foreach (Occ sibling in toLeft ? group.AsEnumerable().Reverse() : group)
            {
                focus.SiblingPlan.Add((sibling, toLeft, first && newGroup));
                first = false;
            }
        }
        private void PlaceFocusSiblings(Occ focus, Block main)
        {
            // Each planned sibling is packed straight against the growing main block on its side,
            // so later siblings land outside earlier ones.
            foreach ((Occ sibling, bool toLeft, bool groupStyle) in focus.SiblingPlan)
            {
                PackBeside(main, SubtreeOf(sibling), toLeft, groupStyle ? _m.FamilyGap : _m.SiblingGap, main);
            }
        }
        // A sibling's own subtree when it has one, otherwise its card alone.
        private Block SubtreeOf(Occ sibling)
        {
            // A lone card is reset to X 0, so the shift the caller then applies becomes its final
            // position.
            if (sibling.Subtree is { } remembered)
            {
                return remembered.Rebuilt();
            }
            sibling.X = 0;
            Block block = NewBlock();
            block.Add(sibling);
            return block;
        }
        // Moves `block` clear of `placed` on the given side and merges it into `alsoInto`; when
        // `placed` is only an outline, the block's outline is added to it as well.
        private static void PackBeside(Block placed, Block block, bool toLeft, double gap, Block alsoInto)
        {
            // For the left side, the two blocks are passed to RequiredShift the other way round
            // and the result is negated. A null result leaves the block where it is.
            double away = toLeft
                ? -(Block.RequiredShift(block, placed, gap) ?? 0)
                : Block.RequiredShift(placed, block, gap) ?? 0;
            block.Shift(away);
            if (!ReferenceEquals(placed, alsoInto))
            {
                placed.Merge(block.Outline(0));
            }
            alsoInto.Merge(block);
        }

        /// <summary>
        /// True when any couple of the node has an active other partner.
        /// </summary>
        private bool HasPartner(int node) => _g.CoupleLinks[node]
            .Any(id => _g.OtherPartner(id, node) is var other && other >= 0 && _g.IsActive(other));
        // What a card has that the diagram does not show: parents of a partner, and partners
        // and children of a relative.
        private TreeHiddenRelatives HiddenRelatives(Occ occ)
        {
            var hidden = TreeHiddenRelatives.None;
            if (occ.IsDuplicate || occ.Placeholder is not null)
            {
                return hidden;
            }
            // The flags come from the graph, not from what is drawn. A partner with any usable
            // parent link gets Parents. A relative gets Partners when partners are shown and it
            // has an active partner, and Children when it has a usable child link.
            if (occ.Role == TreeCardRole.Partner
                && _g.ParentLinks[occ.Node].Any(l => Usable(_g, l)))
            {
                hidden |= TreeHiddenRelatives.Parents;
            }
            if (occ.Role == TreeCardRole.Relative)
            {
                if (_o.ShowPartners && HasPartner(occ.Node))
                {
                    hidden |= TreeHiddenRelatives.Partners;
                }
                if (_g.ChildLinks[occ.Node].Any(l => Usable(_g, l)))
                {
                    hidden |= TreeHiddenRelatives.Children;
                }
            }
            return hidden;
        }

        private ParentChoice ChooseParents(Occ occ)
        {
            if (occ.Parents is ParentChoice cached)
            {
                return cached;
            }
            var relationships = _g.ParentLinks[occ.Node].Where(l => Usable(_g, l)).ToList();
            // The distinct lines, in LinePriority order with birth first.
            var lines = relationships.Select(l => l.Pedigree).Distinct().OrderBy(LineRank).ToList();
            if (lines.Count == 0)
            {
                // A person with no usable parent link caches ParentChoice.None and leaves Lines
                // and ShownLine as they were.
                return (ParentChoice)(occ.Parents = ParentChoice.None);
            }
            // A line picked in the options is used only if the person actually has it. Otherwise
            // DefaultLine decides.
            Pedigree shown = _o.ParentLines.TryGetValue(occ.Person, out Pedigree chosen) && lines.Contains(chosen)
                ? chosen
                : DefaultLine(lines);
            // At most two parents are taken from the shown line, each node once.
            var parentLinks = relationships.Where(l => l.Pedigree == shown).DistinctBy(l => l.Node).Take(2).ToList();
            var parentNodes = parentLinks.Select(l => l.Node).ToList();
            Guid? coupleId = null;
            CoupleKind kind = CoupleKind.Unknown;
            if (parentNodes.Count == 2)
            {
                // When the two parents share several couples, the one earliest in the first
                // parent's couple order is used, with ties broken by couple id.
                coupleId = _g.CoupleLinks[parentNodes[0]].Intersect(_g.CoupleLinks[parentNodes[1]])
                    .OrderBy(id => CouplePlace(id, parentNodes[0]))
                    .ThenBy(id => id)
                    .Cast<Guid?>()
                    .FirstOrDefault();
                if (coupleId is { } id && _d.Couples.GetValueOrDefault(id) is { } info)
                {
                    kind = info.Kind;
                    // The side it was recorded with comes first.
                    if (info.Partner1Id is { } first && first == _g.NodeIds[parentNodes[1]])
                    {
                        parentNodes.Reverse();
                    }
                }
                else if (coupleId is null && _g.NodeIds[parentNodes[0]].CompareTo(_g.NodeIds[parentNodes[1]]) > 0)
                {
                    // Without a couple, the parents go in order of id.
                    parentNodes.Reverse();
                }
            }
            // Lines is filled only when there is more than one line to choose between.
            occ.Lines = lines.Count > 1 ? lines : new List<Pedigree>();
            occ.ShownLine = shown;
            // The choice is uncertain when any chosen link is challenged.
            return (ParentChoice)(occ.Parents = new ParentChoice(
                parentNodes,
                shown,
                parentLinks.Any(l => l.Status == LinkStatus.Challenged),
                coupleId,
                kind));
        }
        /// <summary>
        /// A Collapsed entry wins. Otherwise the branch is open while generations remain, or for
        /// one more step when it is explicitly expanded.
        /// </summary>
        private bool AncestorsOpen(Occ occ, int remaining) =>
            !_o.Collapsed.Contains(new TreeBranchKey(occ.Person, TreeBranch.Ancestors))
            && (remaining > 0 || _o.Expanded.Contains(new TreeBranchKey(occ.Person, TreeBranch.Ancestors)));

        private bool MissesParents(Occ occ, ParentChoice choice)
        {
            // Placeholders are offered only for real, first occurrences of the focus or an
            // ancestor, and never while _placeholders is off.
            if (!_placeholders || occ.IsDuplicate || occ.Placeholder is not null
                || occ.Role is not (TreeCardRole.Focus or TreeCardRole.Ancestor))
            {
                return false;
            }
            // Two parents never need one. One parent needs one only on the birth line, so a lone
            // adoptive parent stands alone.
            return choice.Parents.Count switch
            {
                // No parents at all: a placeholder unless siblings already stand in for them.
                0 => occ.Role == TreeCardRole.Focus
                    ? occ.GroupSiblings.Count == 0
                    : !(SiblingsWanted(occ) && FullSiblings(occ, choice).Count > 0),
                // One birth parent: a placeholder for the other.
                1 => choice.Line == Pedigree.Birth,
                _ => false,
            };
        }
        /// <summary>
        /// A placeholder has node -1, sits one row above the child and is not entered in _primary.
        /// It is added to _all, so it counts toward the budget, but Fits is not checked here.
        /// SiblingsLeft is set only when the child's Up is still empty at the time of the call.
        /// </summary>
        private Occ AllocatePlaceholder(Occ child, TreeParentRole role)
        {
            var occ = new Occ(_all.Count, -1, Guid.Empty, child.Row - 1, TreeCardRole.Ancestor, false)
            {
                Placeholder = new TreePlaceholder(child.Person, role),
                SiblingsLeft = child.Up.Count == 0,
            };
            _all.Add(occ);
            return occ;
        }

        private static bool BesidePlaceholder(Occ occ) =>
            occ.Up.Count == 2 && occ.Up[1].Placeholder is not null && occ.Up[0].Placeholder is null;
        private void AddParentFamily(Occ child, ParentChoice choice)
        {
            Occ parent1 = child.Up[0];
            Occ? parent2 = child.Up.Count > 1 ? child.Up[1] : null;
            UnionRec? union = null;
            if (parent2 is not null)
            {
                // The parents' union is dashed when no couple links them or when their couple
                // carries a mark.
                TreeLineStyle style = (choice.CoupleId is null
                    ? TreeLineStyle.Dashed
                    : _d.CoupleMark(choice.CoupleId) != TreeCoupleMark.None
                        ? TreeLineStyle.Dashed
                        : TreeLineStyle.Solid);
                union = new UnionRec(parent1, parent2, choice.CoupleId, style, 0, 1);
                _unions.Add(union);
            }
            var family = new FamilyRec(parent1, parent2, union);
            child.ParentFamily = family;
            family.Children.Add(new ChildRec(child, choice.Line, choice.Uncertain));
            // For the focus, the shared family also takes the full siblings. Each half-sibling
            // group gets a family of its own: the shared parent alone, or with that parent's shown
            // other partner when one matches the group.
            if (child.Role == TreeCardRole.Focus)
            {
                family.Children.AddRange(child.Siblings);
                // Groups whose parent index lies beyond Up are skipped.
                foreach (HalfGroup group in child.HalfGroups.Where(g => g.Children.Count > 0 && g.Index < child.Up.Count))
                {
                    ParentPartner? together = child.ParentPartners.FirstOrDefault(p =>
                        p.Index == group.Index && p.Occ.Node == group.Partner);
                    var halfFamily = together is null
                        ? new FamilyRec(child.Up[group.Index], null, null)
                        : new FamilyRec(child.Up[group.Index], together.Occ, together.Union);
                    halfFamily.Children.AddRange(group.Children);
                    _families.Add(halfFamily);
                }
            }
            _families.Add(family);
        }
        private void AllocateParentsOtherPartners(Occ focus, ParentChoice choice)
        {
            // Each parent's other partners, in the parent's order of couples.
            for (int index = 0; index < focus.Up.Count; index++)
            {
                Occ parent = focus.Up[index];
                if (parent.IsDuplicate || parent.Placeholder is not null)
                {
                    continue; // not for a repeat or a placeholder
                }
                // Chosen parents and repeats are left out, and the first couple found for a
                // partner wins.
                var partners = new List<(int Node1, Guid? CoupleId)>();
                foreach (Guid coupleId in CoupleOrdering.Sort(parent.Person, _g.CoupleLinks[parent.Node], _d))
                {
                    int partner = _g.OtherPartner(coupleId, parent.Node);
                    if (partner >= 0 && _g.IsActive(partner) && !choice.Parents.Contains(partner)
                        && !partners.Exists(p => p.Node1 == partner))
                    {
                        partners.Add((partner, coupleId));
                    }
                }
                // The other parent of half-siblings counts as a partner, even without a couple.
                foreach (HalfGroup group in focus.HalfGroups.Where(g => g.Index == index && g.Partner >= 0))
                {
                    if (!partners.Exists(p => p.Node1 == group.Partner))
                    {
                        partners.Add((group.Partner, null));
                    }
                }
                int shownPartner = -1;
                if (partners.Count > 0)
                {
                    // With two parents, the other parent comes first among the candidates and is
                    // passed as AlwaysShown. A choice is offered only with more than one
                    // candidate. Example: parents F and M, with F having another partner P, give
                    // candidates [M, P], and with OnePartner the fallback is P.
                    int side = focus.Up.Count == 2 ? focus.Up[1 - index].Node : -1;
                    var alwaysShown = side >= 0 ? new List<int> { side } : new List<int>();
                    var candidates = alwaysShown.Concat(partners.Select(p => p.Node1)).ToList();
                    if (candidates.Count > 1)
                    {
                        (parent.PartnerChoice, shownPartner) = Choose(parent.Person, candidates,
                            _o.OnePartner ? partners[0].Node1 : -1, alwaysShown: side);
                    }
                }
                foreach ((int node1, Guid? coupleId) in partners)
                {
                    // A shown value of -1 allocates every partner. A shown value equal to the
                    // other parent allocates none.
                    if (shownPartner >= 0 && node1 != shownPartner)
                    {
                        continue; // only the one shown
                    }
                    // The budget stops only this parent's partners; the next parent is still
                    // tried.
                    if (!Fits(1))
                    {
                        _truncated = true;
                        break;
                    }
                    // Partners sit on the parent's row, and each union is index 0 of 1.
                    Occ partnerOccurrence = Allocate(node1, parent.Row, TreeCardRole.Partner);
                    TreeLineStyle style = coupleId is null
                        ? TreeLineStyle.Dashed
                        : _d.CoupleMark(coupleId) != TreeCoupleMark.None
                            ? TreeLineStyle.Dashed
                            : TreeLineStyle.Solid;
                    var unionRec = new UnionRec(parent, partnerOccurrence, coupleId, style, 0, 1);
                    _unions.Add(unionRec);
                    focus.ParentPartners.Add(new ParentPartner(index, partnerOccurrence, unionRec));
                }
            }
        }

    }
}
