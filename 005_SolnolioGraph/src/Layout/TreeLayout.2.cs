namespace Solnolio.Graph.Layout;

/// <summary>The result of laying a tree out: cards and connectors in stage space.</summary>
public sealed record TreeLayout(
    Guid FocusId,
    TreeMetrics Metrics,
    IReadOnlyList<TreeCard> Cards,
    IReadOnlyList<TreeConnector> Connectors,
    bool Truncated,
    bool Crowded)
{
    public Guid FocusId { get; } = FocusId;

    public bool Truncated { get; } = Truncated;

    public bool Crowded { get; } = Crowded;

    /// <summary>Which axis the tree runs along.</summary>
    public TreeOrientation Orientation { get; init; }

    /// <summary>Which size this layout is for.</summary>
    public TreePictureSize PictureSize { get; init; }

    /// <summary>Position across the layout's rows: the card's X on a vertical tree, its Y on a
    /// horizontal one.</summary>
    public double Along(TreeCard card) =>
        Orientation == TreeOrientation.Horizontal ? card.Y : card.X;

    /// <summary>
    /// An empty layout uses compact metrics and no cards, so Bounds gives a zero box.
    /// </summary>
    public static TreeLayout Empty(Guid focusId) => new(
        focusId,
        TreeMetrics.Compact,
        Array.Empty<TreeCard>(),
        Array.Empty<TreeConnector>(),
        Truncated: false,
        Crowded: false);

    /// <summary>The bounding box of the cards (top-left to bottom-right) in stage space, card size
    /// included, or a zero box for an empty layout. The cards' own centers always fit; the card size
    /// makes the box a window that contains every card whole.</summary>
    public (double X, double Y, double Width, double Height) Bounds()
    {
        // An empty layout has no extent, and Min/Max would throw on an empty sequence.
        if (Cards.Count == 0)
            return (0, 0, 0, 0);

        // Cards store their centers, so half the card size is added on each side.
        var halfW = Metrics.CardWidth / 2;
        var halfH = Metrics.CardHeight / 2;
        // Example: centers at X 0 and 100 with width 40 give left -20, right 120, width 140.
        var left = Cards.Min(c => c.X) - halfW;
        var top = Cards.Min(c => c.Y) - halfH;
        var right = Cards.Max(c => c.X) + halfW;
        var bottom = Cards.Max(c => c.Y) + halfH;
        return (left, top, right - left, bottom - top);
    }
}
