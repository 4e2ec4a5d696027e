namespace Solnolio.Graph.Layout;

/// <summary>
/// The motion between two tree arrangements, computed once when the browser commits a focus,
/// filter or depth change. Every card either glides between its two placements or fades in or
/// out. The ends of every connector are pinned to the cards they join, so the lines follow those
/// cards as they move. Cards are matched by identity, connectors by what they join.
///
/// The caller owns the clock. <see cref="Frame"/> takes a progress from zero to one and returns
/// the frame to draw at that point, so the render loop owns the timing and the layout owns the
/// motion.
/// </summary>
/// <remarks>
/// Snapshot by construction. A frame is built from values copied out of the two arrangements,
/// and a connector's points are pinned back onto its cards by index rather than reference, so
/// the frame stays true for the life of the animation.
/// </remarks>
public sealed class TreeTransition
{
    /// <summary>How long a commit eases for. The engine's wall clock, not the animation's: a
    /// tick that arrives late just arrives with a larger progress, and finishes in time.</summary>
    public static TimeSpan Duration { get; } = TimeSpan.FromMilliseconds(220);

    private readonly List<Mover> _movers;
    private readonly List<ConnectorPlan> _connectors;

    /// <summary>
    /// Private, so a transition comes only from the class's own factory code, with plans whose pins
    /// index into the movers list.
    /// </summary>
    private TreeTransition(List<Mover> movers, List<ConnectorPlan> connectors)
    {
        _movers = movers;
        _connectors = connectors;
    }

    /// <summary>One card's journey between arrangements, in position and opacity.
    /// <see cref="Leaving"/> marks a card that fades out of the target arrangement.</summary>
    private sealed record Mover(TreeCard Card, double FromX, double FromY, double FromOpacity,
                                double ToX, double ToY, double ToOpacity, bool Leaving);

    /// <summary>Where a connector end sits, pinned to cards by index. Its x is the x of mover
    /// <see cref="MoverX"/> plus <see cref="Dx"/>, and its y is the y of mover
    /// <see cref="MoverY"/> plus <see cref="Dy"/>.</summary>
    private readonly record struct Pin : IEquatable<Pin>
    {
        public Pin(int MoverX, double Dx, int MoverY, double Dy)
        {
            this.MoverX = MoverX;
            this.Dx = Dx;
            this.MoverY = MoverY;
            this.Dy = Dy;
        }

        public int MoverX { get; }
        public double Dx { get; }
        public int MoverY { get; }
        public double Dy { get; }
    }

    /// <summary>One connector of the target arrangement. It holds a pin for each end of each
    /// segment and the movers of the cards it joins, by index.</summary>
    private sealed record ConnectorPlan(TreeConnector Connector,
                                        IReadOnlyList<TreeSegment> Segments,
                                        TreeTransition.Pin[] Points,
                                        IReadOnlyList<int> Cards)
    {
        public TreeConnector Connector { get; } = Connector;
        public IReadOnlyList<TreeSegment> Segments { get; } = Segments;
        public TreeTransition.Pin[] Points { get; } = Points;
        public IReadOnlyList<int> Cards { get; } = Cards;
    }

    /// <summary>Eased out, so a commit moves quickly and then settles rather than gliding at a
    /// constant speed. One cheap curve is used instead of per-card timing the graph has no
    /// basis for.</summary>
    public static double Ease(double progress)
    {
        // Progress outside zero to one is clamped, so a late tick past one still lands exactly on
        // the target. For example, Ease(0.5) is 1 - 0.5³ = 0.875, so most of the travel is done by
        // mid-time.
        var t = Math.Clamp(progress, 0d, 1d);
        return 1d - Math.Pow(1d - t, 3d);
    }

    /// <summary>The frame to draw at a progress from zero to one. A leaving card that has faded
    /// out is set down at its target, invisible. A connector is as opaque as the faintest of the
    /// cards it joins.</summary>
    public TreeFrame Frame(double progress)
    {
        var t = Ease(progress);
        var cards = new List<FrameCard>(_movers.Count);
        foreach (var mover in _movers)
        {
            var opacity = mover.FromOpacity + (mover.ToOpacity - mover.FromOpacity) * t;
            // Once a leaving card's opacity is at or below 0.001 it is drawn at its target with
            // opacity zero and not interpolated. Its final frame is then exact rather than a few
            // thousandths short of the target.
            if (mover.Leaving && opacity <= 0.001)
                cards.Add(new FrameCard(mover.Card, mover.ToX, mover.ToY, 0d, true));
            else
                cards.Add(new FrameCard(mover.Card,
                    mover.FromX + (mover.ToX - mover.FromX) * t,
                    mover.FromY + (mover.ToY - mover.FromY) * t,
                    opacity, mover.Leaving));
        }

        var connectors = new List<FrameConnector>(_connectors.Count);
        foreach (var plan in _connectors)
        {
            var segments = new TreeSegment[plan.Connector.Segments.Count];
            // Starts fully opaque and takes the minimum over the joined cards. A connector that
            // joins no cards stays at one.
            var opacity = 1d;
            foreach (var card in plan.Cards)
                opacity = Math.Min(opacity, cards[card].Opacity);

            for (var i = 0; i < segments.Length; i++)
            {
                // Points hold two pins per segment: the start at 2i and the end at 2i+1.
                var start = plan.Points[2 * i];
                var end = plan.Points[2 * i + 1];
                // X and y are read from possibly different cards, so an elbow between two cards
                // follows one card horizontally and the other vertically.
                segments[i] = plan.Segments[i] with
                {
                    X1 = cards[start.MoverX].X + start.Dx,
                    Y1 = cards[start.MoverY].Y + start.Dy,
                    X2 = cards[end.MoverX].X + end.Dx,
                    Y2 = cards[end.MoverY].Y + end.Dy,
                };
            }

            connectors.Add(new FrameConnector(plan.Connector, segments, opacity, plan.Cards));
        }

        return new TreeFrame(cards, connectors);
    }

    private static ConnectorPlan PinConnector(TreeConnector connector, IReadOnlyList<TreeSegment> segments,
                                              IReadOnlyList<int> cardRefs,
                                              Func<int, (int Mover, double X, double Y)> resolve)
    {
        // Each card reference is resolved once into its mover index and its position in the target
        // arrangement.
        var cards = cardRefs.Select(resolve).ToList();
        var points = new Pin[segments.Count * 2];
        for (var i = 0; i < segments.Count; i++)
        {
            // Each end is pinned to the card nearest it in x and, separately, to the card
            // nearest it in y.
            points[2 * i] = PinPoint(segments[i].X1, segments[i].Y1);
            points[2 * i + 1] = PinPoint(segments[i].X2, segments[i].Y2);
        }

        return new ConnectorPlan(connector, segments, points,
            cards.Select(c => c.Mover).Distinct().ToList());

        Pin PinPoint(double x, double y)
        {
            // Needs at least one resolved card; an empty card list fails here.
            var nearX = cards[0];
            var nearY = cards[0];
            var columnDistance = double.MaxValue;
            var rowDistance = double.MaxValue;
            foreach (var card in cards)
            {
                // A card within half a point counts as being on the line itself. The first such
                // card wins over one that is nearer only by a rounding error.
                var across = Math.Abs(card.X - x);
                // A distance under 0.5 becomes zero. Later cards must then be strictly nearer than
                // zero to win, which none can, so the first card on the line keeps it.
                var dx = across < 0.5 ? 0 : across;
                if (dx < columnDistance)
                {
                    columnDistance = dx;
                    nearX = card;
                }

                var dy = Math.Abs(card.Y - y);
                // A later card must be nearer by more than 0.01 to replace the current one, so
                // near-ties keep the earlier card.
                if (dy < rowDistance - 0.01)
                {
                    rowDistance = dy;
                    nearY = card;
                }
            }

            // Offsets are taken from the chosen cards. For example, an end at x 130 pinned to a
            // card at x 100 stores Dx 30 and follows that card as it moves.
            return new Pin(nearX.Mover, x - nearX.X, nearY.Mover, y - nearY.Y);
        }
    }

    /// <summary>A retained card that shares a connector with the given one. A parent of the
    /// given card is returned at once if there is one; otherwise the first other retained card
    /// found is returned. Null if no connector joins the card to a retained one.</summary>
    private static int? ConnectedRetained(IReadOnlyList<TreeConnector> connectors, int id,
                                          HashSet<int> retained)
    {
        int? across = null;
        foreach (var connector in connectors)
        {
            var i = IndexOf(connector.CardIds, id);
            if (i < 0) continue;
            for (var j = 0; j < connector.CardIds.Count; j++)
            {
                var other = connector.CardIds[j];
                if (other == id || !retained.Contains(other)) continue;
                // A parent is returned at once only when the given card sits in the child part
                // (index at or past ParentCount) and the other sits in the parent part.
                if (i >= connector.ParentCount && j < connector.ParentCount) return other;
                // Only the first non-parent match is kept. A parent found in a later connector
                // still takes precedence.
                across ??= other;
            }
        }

        return across;
    }

    private static int? ConnectedRetainedFrom(TreeFrame from, int index,
                                              Dictionary<int, int> fromToMover)
    {
        int? across = null;
        foreach (var connector in from.Connectors)
        {
            var i = IndexOf(connector.CardIndexes, index);
            if (i < 0) continue;
            for (var j = 0; j < connector.CardIndexes.Count; j++)
            {
                // Cards with no mover in the target are skipped, so only retained cards are
                // returned, as their mover index.
                if (!fromToMover.TryGetValue(connector.CardIndexes[j], out var other)) continue;
                if (connector.CardIndexes[j] == index) continue;
                // Same parent-first rule as ConnectedRetained, applied to the source frame's
                // indexes.
                if (i >= connector.Connector.ParentCount && j < connector.Connector.ParentCount) return other;
                across ??= other;
            }
        }

        return across;
    }

    private static int IndexOf(IReadOnlyList<int> list, int value)
    {
        for (var i = 0; i < list.Count; i++)
            if (list[i] == value) return i;

        // -1 means the value is absent; callers skip the connector.
        return -1;
    }
}
