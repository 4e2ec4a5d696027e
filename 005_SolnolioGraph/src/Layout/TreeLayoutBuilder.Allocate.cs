namespace Solnolio.Graph.Layout;

public static partial class TreeLayoutBuilder
{
    private sealed partial class Builder
    {
        /// <summary>
        /// Allocates a person's partners and, while depth remains, their children with each, and
        /// places them: the person at x 0, the partners to the right in couple order, each family's
        /// children centred under its couple. A relative's partners and children show only through
        /// the relative's own expanded branches.
        /// </summary>
        private Block Descendants(Occ occ, int depthLeft, bool isFocus, bool relative, TreeCardRole childRole)
        {
            occ.X = 0;
            Block block = NewBlock();
            block.Add(occ);
            // A repeated person is drawn alone; their family hangs from their first card.
            if (occ.IsDuplicate)
            {
                return block;
            }
            var down = new TreeBranchKey(occ.Person, TreeBranch.Descendants);
            var across = new TreeBranchKey(occ.Person, TreeBranch.Partners);
            if (relative)
            {
                depthLeft = 0;
            }
            // An expanded branch opens one more generation past the requested depth, and a
            // collapsed one stays shut.
            if (depthLeft <= 0 && _o.Expanded.Contains(down))
            {
                depthLeft = 1;
            }
            if (_o.Collapsed.Contains(down))
            {
                depthLeft = 0;
            }
            List<FamilyUnit> units = Families(occ.Node);
            var partnerNodes = units.Where(u => u.Partner >= 0 && !u.PartnerOnly).Select(u => u.Partner).Distinct().ToList();
            bool partnersOpen = !_o.Collapsed.Contains(across)
                && (_o.Expanded.Contains(across) || _o.ShowPartners && (isFocus || depthLeft > 0));
            occ.PartnerToggle = partnerNodes.Count == 0 ? TreeToggle.None
                : partnersOpen ? TreeToggle.Collapse : TreeToggle.Expand;
            occ.DownToggle = units.All(u => u.Children.Count == 0) ? TreeToggle.None
                : depthLeft > 0 ? TreeToggle.Collapse : TreeToggle.Expand;

            var partners = new Dictionary<int, Occ>();
            var others = new List<(Occ Partner, FamilyUnit Unit, Dictionary<int, Occ> With)>();
            int shown = -1;
            if (partnersOpen)
            {
                (occ.PartnerChoice, shown) = ChoosePartner(occ, units);
                // A partner's children with someone else are drawn for the focus only, and only
                // when its own children are.
                bool otherChildren = isFocus && _o.ShowPartnersOtherChildren && depthLeft > 0;
                var drawn = units.SelectMany(u => u.Children).Select(c => c.Node).ToHashSet();
                double x = 0;
                foreach (int partner in partnerNodes)
                {
                    if (shown >= 0 && partner != shown)
                    {
                        continue;
                    }
                    if (OverBudget)
                    {
                        _truncated = true;
                        break;
                    }
                    Occ p = Allocate(partner, occ.Row, TreeCardRole.Partner);
                    x += W + _m.PartnerGap;
                    p.X = x;
                    block.Add(p);
                    partners[partner] = p;
                    occ.OutlinePartners.Add((p, units.First(u => u.Partner == partner && !u.PartnerOnly).CoupleId));
                    if (!otherChildren || p.IsDuplicate)
                    {
                        continue;
                    }
                    // The partner's other partners stand next to the partner, further out.
                    List<FamilyUnit> partnerUnits = OtherFamilies(partner, occ.Node, drawn);
                    var with = new Dictionary<int, Occ>();
                    foreach (FamilyUnit unit in partnerUnits)
                    {
                        if (unit.Partner >= 0 && !with.ContainsKey(unit.Partner))
                        {
                            if (OverBudget)
                            {
                                _truncated = true;
                                break;
                            }
                            Occ o = Allocate(unit.Partner, occ.Row, TreeCardRole.Partner);
                            x += W + _m.PartnerGap;
                            o.X = x;
                            block.Add(o);
                            with[unit.Partner] = o;
                        }
                        others.Add((p, unit, with));
                    }
                    AddUnions(p, partnerUnits, with);
                }
                AddUnions(occ, units, partners);
            }
            if (depthLeft <= 0)
            {
                return block;
            }

            var groups = new List<Group>();
            foreach (FamilyUnit unit in units)
            {
                bool partnerShown = unit.Partner < 0 || partners.ContainsKey(unit.Partner);
                // A hidden partner's own children never hang from the person, and the children
                // shared with a partner left out by the choice show only where the options ask.
                if (unit.Children.Count == 0
                    || !partnerShown && (unit.PartnerOnly || shown >= 0 && !_o.ShowChildrenOfHiddenPartners))
                {
                    continue;
                }
                FamilyRec family = FamilyFor(occ, unit, partners);
                occ.OutlineFamilies.Add(new OutlineFamily(family, unit.CoupleId, unit.PartnerOnly, null));
                AddChildGroup(groups, family, unit, occ.Row, depthLeft, childRole);
            }
            foreach ((Occ partner, FamilyUnit unit, Dictionary<int, Occ> with) in others)
            {
                FamilyRec family = FamilyFor(partner, unit, with);
                occ.OutlineFamilies.Add(new OutlineFamily(family, unit.CoupleId, false, partner));
                AddChildGroup(groups, family, unit, occ.Row, 1, TreeCardRole.Relative);
            }
            if (groups.Count > 0)
            {
                block.Merge(PackGroups(groups));
            }
            return block;
        }

        /// <summary>
        /// Allocates the focus's siblings and plans where they stand: the full siblings on either
        /// side of the focus in family order, then each parent's children with someone else, a
        /// family's gap further out on that parent's side. With no parents in view, the members of
        /// the focus's sibling group stand to its left under a bar of their own.
        /// </summary>
        private void AllocateFocusSiblings(Occ focus, ParentChoice choice)
        {
            List<ChildLink> full = FullSiblings(focus, choice);
            if (choice.Parents.Count == 0)
            {
                focus.GroupSiblings.AddRange(AllocateSiblingCards(full.Select(c => c.Node)));
                PlanSiblings(focus, focus.GroupSiblings, true, false);
                if (focus.GroupSiblings.Count > 0)
                {
                    _siblingBars.Add([.. focus.GroupSiblings, focus]);
                }
                return;
            }
            // The focus's own place in the family splits its full siblings into the older ones on
            // the left and the younger ones on the right.
            var family = InFamilyOrder([.. full, new ChildLink(focus.Node, choice.Line, choice.Uncertain)], choice.Parents);
            int place = family.FindIndex(c => c.Node == focus.Node);
            List<ChildLink> older = family.Take(place).ToList();
            List<ChildLink> younger = family.Skip(place + 1).ToList();
            List<Occ> left = AllocateSiblingCards(older.Select(c => c.Node));
            List<Occ> right = AllocateSiblingCards(younger.Select(c => c.Node));
            focus.Siblings = [.. older.Zip(left, Rec), .. younger.Zip(right, Rec)];
            PlanSiblings(focus, left, true, false);
            PlanSiblings(focus, right, false, false);
            focus.SiblingsLeft = left.Count > 0 || right.Count == 0;

            var seen = new HashSet<int>(full.Select(c => c.Node)) { focus.Node };
            for (int index = 0; index < choice.Parents.Count; index++)
            {
                int parent = choice.Parents[index];
                var byPartner = new List<(int Partner, List<ChildLink> Children)>();
                foreach (Link link in _g.ChildLinks[parent])
                {
                    if (!Usable(_g, link) || !Qualifies(link.Pedigree) || !seen.Add(link.Node))
                    {
                        continue;
                    }
                    int partner = OtherQualifyingParent(link.Node, choice.Parents) ?? -1;
                    var group = byPartner.Find(g => g.Partner == partner);
                    if (group.Children is null)
                    {
                        group = (partner, new List<ChildLink>());
                        byPartner.Add(group);
                    }
                    group.Children.Add(new ChildLink(link.Node, link.Pedigree, link.Status == LinkStatus.Challenged));
                }
                // One group for each of the parent's other partners, in the parent's order of
                // couples; the children with nobody else come last.
                foreach ((int partner, List<ChildLink> children) in byPartner
                             .OrderBy(g => g.Partner < 0 ? int.MaxValue : PartnerOrder(parent, g.Partner)))
                {
                    List<ChildLink> ordered = InFamilyOrder(children, partner < 0 ? [parent] : [parent, partner]);
                    List<Occ> cards = AllocateSiblingCards(ordered.Select(c => c.Node));
                    if (cards.Count == 0)
                    {
                        continue;
                    }
                    focus.HalfGroups.Add(new HalfGroup(index, partner, [.. ordered.Zip(cards, Rec)]));
                    PlanSiblings(focus, cards, index == 0, true);
                }
            }

            static ChildRec Rec(ChildLink link, Occ occ) => new(occ, link.Pedigree, link.Uncertain);
        }

        /// <summary>
        /// Allocates the ancestors generation by generation, so nearer ones win the budget, with
        /// placeholders for missing parents where they are asked for, and sets each card's
        /// ancestor toggle. A person's parents go into <see cref="Occ.Up"/> in the order of the
        /// chosen parents, any placeholder after them.
        /// </summary>
        private void AllocateAncestors(Occ focus)
        {
            var queue = new Queue<(Occ Child, int Remaining)>();
            queue.Enqueue((focus, Math.Max(_o.Ancestors, 0)));
            while (queue.Count > 0)
            {
                (Occ child, int remaining) = queue.Dequeue();
                ParentChoice choice = ChooseParents(child);
                bool missing = MissesParents(child, choice);
                // A repeated person's ancestors are drawn at their first card.
                if (child.IsDuplicate || choice.Parents.Count == 0 && !missing)
                {
                    continue;
                }
                if (!AncestorsOpen(child, remaining))
                {
                    child.UpToggle = choice.Parents.Count > 0 ? TreeToggle.Expand : TreeToggle.None;
                    continue;
                }
                foreach (int node in choice.Parents)
                {
                    if (OverBudget)
                    {
                        _truncated = true;
                        break;
                    }
                    child.Up.Add(Allocate(node, child.Row - 1, TreeCardRole.Ancestor));
                }
                if (missing && child.Up.Count == choice.Parents.Count)
                {
                    // No parents get a father and a mother; one gets the other by their sex.
                    TreeParentRole[] roles = choice.Parents.Count == 0
                        ? [TreeParentRole.Father, TreeParentRole.Mother]
                        : [_g.Sexes[choice.Parents[0]] switch
                        {
                            Sex.Male => TreeParentRole.Mother,
                            Sex.Female => TreeParentRole.Father,
                            _ => TreeParentRole.Parent,
                        }];
                    foreach (TreeParentRole role in roles)
                    {
                        if (OverBudget)
                        {
                            _truncated = true;
                            break;
                        }
                        child.Up.Add(AllocatePlaceholder(child, role));
                    }
                }
                if (child.Up.Count == 0)
                {
                    child.UpToggle = choice.Parents.Count > 0 ? TreeToggle.Expand : TreeToggle.None;
                    continue;
                }
                child.UpToggle = choice.Parents.Count > 0 ? TreeToggle.Collapse : TreeToggle.None;
                // The first parent stands on the left, and their siblings with them.
                for (int i = 0; i < child.Up.Count; i++)
                {
                    child.Up[i].SiblingsLeft = i == 0;
                }
                if (child.Role == TreeCardRole.Focus && _o.ShowParentsOtherPartners)
                {
                    AllocateParentsOtherPartners(child, choice);
                }
                AddParentFamily(child, choice);
                foreach (Occ parent in child.Up.Where(p => p.Placeholder is null))
                {
                    queue.Enqueue((parent, remaining - 1));
                }
            }
        }

        /// <summary>
        /// Allocates the siblings of each ancestor whose siblings branch is open, on the ancestor's
        /// row, hung from the ancestor's parents where those are drawn and under a bar of their own
        /// where not.
        /// </summary>
        private void AllocateAncestorSiblings()
        {
            foreach (Occ ancestor in _all.Where(o => o.Role == TreeCardRole.Ancestor && o.Placeholder is null && !o.IsDuplicate).ToList())
            {
                List<ChildLink> siblings = FullSiblings(ancestor, ChooseParents(ancestor));
                if (siblings.Count == 0)
                {
                    continue;
                }
                if (!SiblingsWanted(ancestor))
                {
                    ancestor.SiblingToggle = TreeToggle.Expand;
                    continue;
                }
                ancestor.SiblingToggle = TreeToggle.Collapse;
                foreach (ChildLink sibling in siblings)
                {
                    if (OverBudget)
                    {
                        _truncated = true;
                        break;
                    }
                    ancestor.RowSiblings.Add(new ChildRec(Allocate(sibling.Node, ancestor.Row, TreeCardRole.Relative),
                        sibling.Pedigree, sibling.Uncertain));
                }
                if (ancestor.ParentFamily is { } family)
                {
                    family.Children.AddRange(ancestor.RowSiblings);
                }
                else if (ancestor.RowSiblings.Count > 0)
                {
                    _siblingBars.Add([ancestor, .. ancestor.RowSiblings.Select(c => c.Child)]);
                }
            }
        }

        /// <summary>
        /// Gives every sibling beside the focus or an ancestor its own subtree: the partners and
        /// children its expanded branches open, and the toggles that open them.
        /// </summary>
        private void AllocateSiblingFamilies()
        {
            var siblings = _all.Where(o => o.Role == TreeCardRole.Sibling)
                .Concat(_all.SelectMany(o => o.RowSiblings).Select(c => c.Child))
                .ToList();
            foreach (Occ sibling in siblings)
            {
                sibling.Subtree = Descendants(sibling, 0, false, true, TreeCardRole.Relative);
            }
        }

        /// <summary>The line drawn when none is chosen: the first by rank, so birth before adoption and the rest.</summary>
        private static Pedigree DefaultLine(IReadOnlyList<Pedigree> lines) => lines.MinBy(LineRank);
    }
}
