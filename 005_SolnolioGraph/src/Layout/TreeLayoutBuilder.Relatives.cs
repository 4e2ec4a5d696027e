/*
 * Builds the block of ancestors above a person through mutual recursion. Upper places the one or
 * two parents, and ParentRow lays out a single parent: first, for the focus, that parent's other
 * partners, then the parent's siblings. ParentRow then calls Upper for the parent's own parents,
 * centred over that row. Each step packs against an outline of what lies below, so generations do
 * not overlap.
 */
namespace Solnolio.Graph.Layout;

public static partial class TreeLayoutBuilder
{
    private sealed partial class Builder
    {
        private Block? Upper(Occ occ, Block below)
        {
            if (occ.Up.Count == 0)
            {
                return null;
            }
            if (occ.Up.Count == 1)
            {
                (Block parent1, Block? parent2) = ParentRow(occ, 0, true, below, 0);
                if (parent2 is not null)
                {
                    parent1.Merge(parent2);
                }
                return parent1;
            }
            // Parents are 'PartnerGap' apart, with a half-card each side of the middle -
            // and the pair are widened when their own ancestors would overlap.
            double half = (W + _m.PartnerGap) / 2;
            int boundary = occ.Row - 1;
            double start = half, rightOffset = half;
            for (int attempt = 0; ; attempt++)
            {
                (Block left1, Block? right1) = ParentRow(occ, 0, true, below, start);
                Block boundLeft = left1.Outline(-start);
                if (right1 is not null)
                {
                    boundLeft.Merge(right1.Outline(-start));
                }
                Block boundRight = below.Outline(0);
                boundRight.Merge(boundLeft.Outline(0, occ.Row));
                (Block left2, Block? right2) = ParentRow(occ, 1, false, boundRight, rightOffset);
                // clear is true when either parent's ancestor block reaches down to the parents'
                // row number or lower. Unless spacing is Symmetrical, a pair without that is
                // handed to Tight.
                bool clear = right1?.LowestRow >= boundary || right2?.LowestRow >= boundary;
                if (_o.Spacing != TreeSpacing.Symmetrical && !clear)
                {
                    return Tight(left1, right1, left2, right2, half);
                }
                Block boundRightFinal = left2.Outline(rightOffset);
                if (right2 is not null)
                {
                    boundRightFinal.Merge(right2.Outline(rightOffset));
                }
                // Each pass measures how far the right side must move to keep SiblingGap from the
                // left side, from the child's row upward. The first four passes split that
                // distance between both sides, and later passes move only the right side. The pair
                // is fixed once the drop is 0.5 or less, or after eight passes.
                double drop = Block.RequiredShift(boundLeft, boundRightFinal, _m.SiblingGap, occ.Row) ?? 0;
                if (drop <= 0.5 || attempt >= 8)
                {
                    // Each side moved into place and gathered into one block.
                    Block pair = NewBlock();
                    foreach ((Block? block, double sign) in new[] { (left1, -start), (right1, -start), (left2, rightOffset), (right2, rightOffset) })
                    {
                        if (block is not null)
                        {
                            block.Shift(sign);
                            pair.Merge(block);
                        }
                    }
                    return pair;
                }
                if (attempt < 4)
                {
                    start += drop / 2;
                    rightOffset += drop / 2;
                }
                else
                {
                    rightOffset += drop;
                }
            }
        }
        /// <summary>
        /// Places both parent rows at a fixed ±half and separates only the two ancestor blocks,
        /// moving each by half the required shift. The parent rows themselves are not re-checked.
        /// </summary>
        private Block Tight(Block r1, Block? u1, Block r2, Block? u2, double half)
        {
            var pair = NewBlock();
            r1.Shift(-half);
            r2.Shift(half);
            u1?.Shift(-half);
            u2?.Shift(half);
            if (u1 is not null && u2 is not null)
            {
                double drop = Block.RequiredShift(u1, u2, _m.SiblingGap) ?? 0;
                if (drop > 0)
                {
                    u1.Shift(-drop / 2);
                    u2.Shift(drop / 2);
                }
            }
            pair.Merge(r1);
            pair.Merge(r2);
            if (u1 is not null)
            {
                pair.Merge(u1);
            }
            if (u2 is not null)
            {
                pair.Merge(u2);
            }
            return pair;
        }
        private (Block Row, Block? Above) ParentRow(Occ child, int index, bool toLeft, Block below, double childOffset)
        {
            Occ parent = child.Up[index];
            parent.X = 0;
            Block row = NewBlock();
            row.Add(parent);
            int side = toLeft ? -1 : 1;
            double reach = W / 2;
            if (child.Role == TreeCardRole.Focus)
            {
                // The parent's other partners sit further out on the same side.
                foreach (ParentPartner partner in child.ParentPartners.Where(p => p.Index == index))
                {
                    reach += _m.PartnerGap + W;
                    // Example with W 100 and PartnerGap 20: the first other partner's centre lies
                    // 120 from the parent and the second 240.
                    partner.Occ.X = side * (reach - W / 2);
                    row.Add(partner.Occ);
                }
            }
            // The child lies on the inner side at childOffset from this parent, so the outline
            // below is moved by that amount to put the parent at 0.
            double offset = -side * childOffset;
            Block bound = row.Outline(0);
            bound.Merge(below.Outline(offset));
            List<ChildRec> siblings = parent.RowSiblings;
            // The first sibling keeps the family gap when partners were added on that side, and
            // the sibling gap otherwise.
            double gap = reach > W / 2 ? _m.FamilyGap : _m.SiblingGap;
            foreach (ChildRec sibling in toLeft ? siblings.AsEnumerable().Reverse() : siblings)
            {
                PackBeside(bound, SubtreeOf(sibling.Child), toLeft, gap, row);
                gap = _m.SiblingGap;
            }
            // The parent's own parents go over the middle of the parent and their siblings.
            double middle = 0;
            if (siblings.Count > 0)
            {
                var xs = siblings.Select(c => c.Child.X).Append(parent.X).ToList();
                // Example: siblings at -240 and -120 with the parent at 0 give a middle of -120.
                middle = (xs.Min() + xs.Max()) / 2;
            }
            Block? above = Upper(parent, bound.Outline(-middle));
            above?.Shift(middle);
            return (row, above);
        }
    }
}
