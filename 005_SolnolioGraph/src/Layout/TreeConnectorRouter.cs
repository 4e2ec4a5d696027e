/*
 * Builds the line segments that connect family-tree cards: partner bars between two cards on one
 * row, drop lines from parents to children on the next row, and dashed bars over sibling groups.
 * Route depends on its call order. Union bars are routed first because RouteUnion records each
 * union's drop origin in _unionOrigins, and PlanFamily reads it. Family plans are then handled one
 * parent row at a time: they are nudged apart horizontally, then stacked into lanes in the band
 * below that row, with the lanes ordered to reduce crossings. Sibling bars come last.
 */
namespace Solnolio.Graph.Layout;

internal sealed class TreeConnectorRouter
{
    /// <summary>
    /// Where a family's drop line starts; Min and Max bound how far the drop may be shifted
    /// sideways.
    /// </summary>
    private readonly record struct Origin(double X, double Y, double Min, double Max);

    /// <summary>
    /// Per-family routing state: X is the drop position, Straight marks a single vertical line, and
    /// Lane and LaneY are filled in by AssignLanes.
    /// </summary>
    private sealed class Plan(FamilyRec family, List<ChildRec> children, Origin origin, int row)
    {
        public FamilyRec Family { get; } = family;
        public List<ChildRec> Children { get; } = children;
        public Origin Origin { get; } = origin;
        public int Row { get; } = row;
        public double X { get; set; } = origin.X;
        public bool Straight { get; set; }
        public int Lane { get; set; }
        public double LaneY { get; set; }
        /// <summary>
        /// MinX and MaxX span the drop and the outermost children; Children is sorted by X in
        /// PlanFamily and is never empty because Route filters out childless families.
        /// </summary>
        public double MinX => Math.Min(X, Children[0].Child.X);
        public double MaxX => Math.Max(X, Children[^1].Child.X);
    }

    /// <summary>
    /// Offsets from the origin X, tried in listed order; the first that stays in range and does not
    /// collide is used.
    /// </summary>
    private static readonly double[] Nudges = [6, -6, 4, -4, 10, -10, 14, -14, 18, -18, 24, -24, 30, -30];

    private TreeMetrics _metrics;
    private IReadOnlyList<Occ> _cards;
    private IReadOnlyList<UnionRec> _unions;
    private IReadOnlyList<FamilyRec> _families;
    private IReadOnlyList<List<Occ>> _siblingBars;
    private readonly double _halfW;
    private readonly double _halfH;
    private readonly Dictionary<UnionRec, Origin> _unionOrigins;

    public TreeConnectorRouter(TreeMetrics metrics, IReadOnlyList<Occ> cards, IReadOnlyList<UnionRec> unions, IReadOnlyList<FamilyRec> families, IReadOnlyList<List<Occ>> siblingBars)
    {
        _metrics = metrics;
        _cards = cards;
        _unions = unions;
        _families = families;
        _siblingBars = siblingBars;
        _halfW = _metrics.CardWidth / 2d;
        _halfH = _metrics.CardHeight / 2d;
        _unionOrigins = [];
    }

    /// <summary>
    /// Set when any row's lanes had to be packed tighter than the 4-unit minimum gap; nothing here
    /// resets it.
    /// </summary>
    public bool Crowded { get; private set; }

    public List<TreeConnector> Route()
    {
        var connectors = new List<TreeConnector>();
        // Sorted card X positions per row, used by Between to find cards lying under a partner
        // bar.
        var rows = _cards.GroupBy(c => c.Row)
            .ToDictionary(g => g.Key, g => g.Select(c => c.X).OrderBy(x => x).ToArray());
        // Per row, the height each intervening card raises a union bar, sized so the most crowded
        // union stays within the card. With _halfH 40 and at most 8 cards between, step is min(6,
        // 32/8) = 4.
        var steps = _unions.GroupBy(u => u.A.Row).ToDictionary(g => g.Key, g =>
        {
            var most = g.Max(u => Between(u, rows).Length);
            return most != 0 ? Math.Min(6, (_halfH - 8) / most) : 6;
        });

        foreach (var union in _unions)
            connectors.Add(RouteUnion(union, rows, steps[union.A.Row]));

        List<Plan> plans = [.. _families.Where(f => f.Children.Count > 0).Select(PlanFamily)];
        // Only plans from the same parent row share a lane band, so nudging and lane assignment
        // are done per row.
        foreach (var batch in plans.GroupBy(p => p.Row))
        {
            var bars = batch.ToList();
            Nudge(bars);
            AssignLanes(batch.Key, bars);
        }
        connectors.AddRange(plans.Select(Segments));

        connectors.AddRange(_siblingBars.Where(static b => b.Count > 1).Select(RouteSiblingBar));
        return connectors;
    }

    private double Y(int row) => row * _metrics.RowPitch;
    private double Top(int row) => Y(row) - _halfH;
    private double Bottom(int row) => Y(row) + _halfH;

    /// <summary>
    /// Returns cards strictly between the partners; the 0.5 margin excludes the partners' own
    /// positions.
    /// </summary>
    private static double[] Between(UnionRec union, Dictionary<int, double[]> rows)
    {
        var lo = Math.Min(union.A.X, union.B.X);
        var hi = Math.Max(union.A.X, union.B.X);
        return rows[union.A.Row].Where(x => x > lo + 0.5 && x < hi - 0.5).ToArray();
    }

    private TreeConnector RouteUnion(UnionRec union, Dictionary<int, double[]> rows, double step)
    {
        var row = union.A.Row;
        var (left, right) = union.A.X <= union.B.X ? (union.A, union.B) : (union.B, union.A);
        var between = Between(union, rows);
        // Each intervening card raises the bar by step, and parallel unions are spread 6 apart
        // around the centre: for Count 3, Index 0, 1 and 2 shift the bar by -6, 0 and +6.
        var barY = Y(row) - between.Length * step + (union.Index - (union.Count - 1) / 2d) * 6;
        // The bar runs between the partners' inner card edges.
        var from = left.X + _halfW;
        var to = right.X - _halfW;
        var segments = new List<TreeSegment> { new(from, barY, to, barY, union.Style, false) };
        if (between.Length == 0)
        {
            // With no card in between, the drop starts mid-bar and may move to within 3 of either
            // end.
            _unionOrigins[union] = new((from + to) / 2, barY, from + 3, to - 3);
        }
        else
        {
            // Otherwise the drop must start in the open gap next to B: between the last
            // intervening card and B when B is on the right, or between B and the first
            // intervening card when B is on the left.
            var beyondRight = union.B.X > union.A.X;
            double min = beyondRight ? between[^1] + _halfW : union.B.X + _halfW;
            double max = beyondRight ? union.B.X - _halfW : between[0] - _halfW;
            _unionOrigins[union] = new((min + max) / 2, barY, min + 3, max - 3);
        }
        return new TreeConnector(TreeConnectorKind.Partner, [union.A.Id, union.B.Id], 2, segments, union.CoupleId);
    }

    private Plan PlanFamily(FamilyRec family)
    {
        // Without a recorded union origin, the drop starts at the bottom centre of parent A and
        // may shift to within 14 of either card edge.
        var origin = family.Union is { } u && _unionOrigins.TryGetValue(u, out var o)
            ? o : new Origin(family.A.X, Bottom(family.A.Row), family.A.X - _halfW + 14,
                family.A.X + _halfW - 14);
        var children = family.Children.OrderBy(c => c.Child.X).ToList();
        var plan = new Plan(family, children, origin, family.A.Row);
        // A lone child whose X falls inside the origin range gets one straight vertical line, so
        // it needs no lane or bar.
        if (children.Count == 1 && children[0].Child.X >= origin.Min && children[0].Child.X <= origin.Max)
        {
            plan.X = children[0].Child.X;
            plan.Straight = true;
        }
        return plan;
    }

    private static void Nudge(List<Plan> plans)
    {
        // Plans are visited in list order and later checks see earlier updates; straight plans are
        // not moved but still act as obstacles. If no offset fits, X stays where it was.
        foreach (var plan in plans.Where(p => !p.Straight))
        {
            if (!Collides(plan, plan.X, plans))
                continue;
            foreach (var delta in Nudges)
            {
                var x = plan.Origin.X + delta;
                if (x < plan.Origin.Min || x > plan.Origin.Max || Collides(plan, x, plans))
                    continue;
                plan.X = x;
                break;
            }
        }
    }

    private static bool Collides(Plan plan, double x, List<Plan> plans)
    {
        foreach (var other in plans)
        {
            if (ReferenceEquals(other, plan))
                continue;
            // A clash means the position is within 1 of another plan's drop or of one of its child
            // drops.
            if (Math.Abs(other.X - x) < 1 || other.Children.Any(c => Math.Abs(c.Child.X - x) < 1))
                return true;
        }
        return false;
    }

    private void AssignLanes(int row, List<Plan> plans)
    {
        var bars = plans.Where(p => !p.Straight)
            .OrderBy(p => p.MinX).ThenBy(p => p.MaxX).ToList();
        if (bars.Count == 0)
            return;
        var ends = new List<double>();
        // Greedy interval packing: each bar, taken left to right, joins the first lane whose last
        // bar ended at least 14 before its MinX; otherwise it opens a new lane.
        foreach (var bar in bars)
        {
            var lane = ends.FindIndex(end => end + 14 <= bar.MinX);
            if (lane < 0)
            {
                lane = ends.Count;
                ends.Add(bar.MaxX);
            }
            else ends[lane] = bar.MaxX;
            bar.Lane = lane;
        }
        // The lane band lies 12 inside the gap between this row's card bottoms and the next row's
        // card tops.
        var top = Bottom(row) + 12;
        var bottom = Top(row + 1) - 12;
        var count = ends.Count;
        // The gap is at most 14, spread evenly across the band. For a band of 20 and 7 lanes, 20/6
        // ≈ 3.3 is raised to 4, so the lanes may overflow the band.
        var gap = count > 1 ? Math.Min(14, (bottom - top) / (count - 1)) : 0;
        if (count > 1 && gap < 4)
        {
            gap = 4;
            Crowded = true;
        }
        var middle = (top + bottom) / 2;
        var slots = LaneSlots(bars, count);
        foreach (var bar in bars)
            bar.LaneY = middle + (slots[bar.Lane] - (count - 1) / 2d) * gap;
    }

    /// <summary>Orders the shared lane band so that as few child drops and parent drops as possible
    /// cross the runs of other bars.</summary>
    private static int[] LaneSlots(List<Plan> bars, int count)
    {
        int[] ident = [.. Enumerable.Range(0, count)];
        if (count < 2)
            return ident;
        // cost[i, j] = crossings when lane i is placed above lane j; the lane order is the
        // ordering whose summed cost is least.
        var cost = new int[count, count];
        var any = false;
        foreach (var bar in bars)
        {
            foreach (var lower in bars)
            {
                if (bar.Lane == lower.Lane)
                    continue;
                // Counts what goes wrong when bar sits above lower: each of bar's child drops that
                // passes through lower's run, plus lower's parent drop if it passes through bar's
                // run. Costs add up per lane pair, because several bars can share a lane.
                var runs = bar.Children.Count(c => Crosses(c.Child.X, lower)) + (Crosses(lower.X, bar) ? 1 : 0);
                if (runs > 0)
                {
                    cost[bar.Lane, lower.Lane] += runs;
                    any = true;
                }
            }
        }
        if (!any)
            return ident;
        // The exhaustive search is used for up to 8 lanes; wider rows use adjacent swaps.
        var best = count <= 8 ? BestOrder(cost, count, ident) : SwappedOrder(cost, ident);
        var slots = new int[count];
        // best lists lanes from top to bottom; inverting it gives each lane's slot. For best
        // [2,0,1], lane 2 gets slot 0, lane 0 gets slot 1 and lane 1 gets slot 2.
        for (var i = 0; i < count; i++)
            slots[best[i]] = i;
        return slots;
    }

    /// <summary>
    /// The interior test, with a 0.5 margin, means a drop at a bar's own end is not a crossing.
    /// </summary>
    private static bool Crosses(double x, Plan bar) => x > bar.MinX + 0.5 && x < bar.MaxX - 0.5;

    /// <summary>Exhaustive least-crossing order, search in index order with incremental cost and
    /// bound pruning (the lane counts are tiny); ties keep the identity order.</summary>
    private static int[] BestOrder(int[,] cost, int count, int[] identity)
    {
        int[] best = identity;
        var bestCost = StackCost(cost, identity);
        var current = new int[count];
        var used = new bool[count];
        void Place(int depth, int sum)
        {
            // The bound starts at the identity order's cost and only a strictly lower total
            // replaces it. Pruning here is sound because costs are never negative.
            if (sum >= bestCost)
                return;
            if (depth == count)
            {
                best = (int[])current.Clone();
                bestCost = sum;
                return;
            }
            for (var b = 0; b < count; b++)
            {
                if (used[b])
                    continue;
                // Placing b next costs the sum of b sitting above every lane not yet placed, so a
                // full-depth sum equals StackCost of that order.
                var add = 0;
                for (var other = 0; other < count; other++)
                    if (other != b && !used[other])
                        add += cost[b, other];
                used[b] = true;
                current[depth] = b;
                Place(depth + 1, sum + add);
                used[b] = false;
            }
        }
        Place(0, 0);
        return best;
    }

    private static int StackCost(int[,] cost, int[] order)
    {
        var sum = 0;
        // Adds cost[a, b] for every pair in which a comes before, that is above, b.
        for (var i = 0; i < order.Length; i++)
            for (var j = i + 1; j < order.Length; j++)
                sum += cost[order[i], order[j]];
        return sum;
    }

    /// <summary>Bubble polish for wide rows; each swap lowers the total crossing count, so it
    /// terminates — though only at an adjacent-swap local minimum, not a global one.</summary>
    private static int[] SwappedOrder(int[,] cost, int[] order)
    {
        var improved = true;
        while (improved)
        {
            improved = false;
            for (var i = 0; i + 1 < order.Length; i++)
            {
                // An adjacent swap changes only that pair's contribution, so each swap strictly
                // lowers the total and the loop ends. The array passed in is reordered in place.
                if (cost[order[i + 1], order[i]] < cost[order[i], order[i + 1]])
                {
                    (order[i], order[i + 1]) = (order[i + 1], order[i]);
                    improved = true;
                }
            }
        }
        return order;
    }

    private TreeConnector Segments(Plan plan)
    {
        var segments = new List<TreeSegment>();
        var childTop = Top(plan.Row + 1);
        var memberIds = new List<int> { plan.Family.A.Id };
        if (plan.Family.B is { } partner)
            memberIds.Add(partner.Id);
        // Index in memberIds where the child ids begin: 1 with a single parent, 2 with a partner.
        var childSegment = memberIds.Count;
        memberIds.AddRange(plan.Children.Select(c => c.Child.Id));

        if (plan.Straight)
        {
            var child = plan.Children[0];
            segments.Add(new TreeSegment(plan.X, plan.Origin.Y, plan.X, childTop,
                TreeLayoutBuilder.StyleOf(child.Pedigree), child.Uncertain));
        }
        else
        {
            // The shared trunk is solid if any child is by birth and dashed if all are adopted;
            // otherwise it takes the first child's style.
            var lineStyle = plan.Children.Any(c => c.Pedigree == Pedigree.Birth)
                ? TreeLineStyle.Solid
                : plan.Children.All(c => c.Pedigree == Pedigree.Adopted)
                    ? TreeLineStyle.Dashed : TreeLayoutBuilder.StyleOf(plan.Children[0].Pedigree);
            // The trunk is marked uncertain only when every child is uncertain.
            var uncertain = plan.Children.All(c => c.Uncertain);
            // The drop from the origin is skipped when the lane is not below it, and the
            // horizontal run is skipped when it has no length.
            if (plan.LaneY - plan.Origin.Y > 0.01)
                segments.Add(new TreeSegment(plan.X, plan.Origin.Y, plan.X, plan.LaneY, lineStyle, uncertain));
            if (plan.MaxX - plan.MinX > 0.01)
                segments.Add(new TreeSegment(plan.MinX, plan.LaneY, plan.MaxX, plan.LaneY, lineStyle, uncertain));
            foreach (var child in plan.Children)
                segments.Add(new TreeSegment(child.Child.X, plan.LaneY, child.Child.X, childTop,
                    TreeLayoutBuilder.StyleOf(child.Pedigree), child.Uncertain));
        }
        return new TreeConnector(TreeConnectorKind.Family, memberIds, childSegment, segments,
            plan.Family.Union?.CoupleId);
    }

    private TreeConnector RouteSiblingBar(List<Occ> members)
    {
        var sorted = members.OrderBy(m => m.X).ToList();
        var row = sorted[0].Row;
        // The bar sits 14 above the card tops of the first member's row, with a short dashed drop
        // to each member. Route passes only groups with at least two members.
        var barY = Top(row) - 14;
        var segments = new List<TreeSegment> { new(sorted[0].X, barY, sorted[^1].X, barY, TreeLineStyle.Dashed, false) };
        segments.AddRange(sorted.Select(m => new TreeSegment(m.X, barY, m.X, Top(row), TreeLineStyle.Dashed, false)));
        return new TreeConnector(TreeConnectorKind.SiblingGroup, sorted.Select(m => m.Id).ToList(), 0, segments);
    }
}
