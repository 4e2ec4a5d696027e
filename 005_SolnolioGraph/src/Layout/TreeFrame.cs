namespace Solnolio.Graph.Layout;

/// <summary>One card as it appears on a frame: its position in stage space and how visible it is.</summary>
/// <param name="Leaving">Whether the card is leaving rather than belonging to the frame it sits on.</param>
public readonly record struct FrameCard(
    TreeCard Card,
    double X,
    double Y,
    double Opacity,
    bool Leaving = false)
{
    public TreeCard Card { get; } = Card;

    public double X { get; } = X;

    public double Y { get; } = Y;

    public double Opacity { get; } = Opacity;

    /// <summary>
    /// True for a card animating out that belongs to the frame it leaves, not this one.
    /// </summary>
    public bool Leaving { get; } = Leaving;
}

/// <summary>One connector as it appears on a frame: its path in stage space and how visible it is.</summary>
/// <param name="CardIndexes">The connector's endpoints.</param>
public sealed record FrameConnector(
    TreeConnector Connector,
    IReadOnlyList<TreeSegment> Segments,
    double Opacity,
    IReadOnlyList<int> CardIndexes)
{
    public TreeConnector Connector { get; } = Connector;

    public IReadOnlyList<TreeSegment> Segments { get; } = Segments;

    public double Opacity { get; } = Opacity;

    /// <summary>
    /// Endpoint order follows the connector's own endpoint list.
    /// </summary>
    public IReadOnlyList<int> CardIndexes { get; } = CardIndexes;
}

/// <summary>A complete resting picture of the tree in stage space: every card and connector with its
/// position and opacity.</summary>
public sealed record TreeFrame(IReadOnlyList<FrameCard> Cards, IReadOnlyList<FrameConnector> Connectors)
{
    public IReadOnlyList<FrameCard> Cards { get; } = Cards;

    public IReadOnlyList<FrameConnector> Connectors { get; } = Connectors;

    /// <summary>
    /// One shared instance; its arrays are empty and never change.
    /// </summary>
    public static TreeFrame Empty { get; } = new(
        Array.Empty<FrameCard>(),
        Array.Empty<FrameConnector>());

    /// <summary>The frame a layout rests at: every card where it lays out, fully visible.</summary>
    public static TreeFrame Of(TreeLayout layout) => new(
        layout.Cards.Select(c => new FrameCard(c, c.X, c.Y, 1)).ToList(),
        layout.Connectors.Select(c => new FrameConnector(c, c.Segments, 1, c.CardIds)).ToList());
}
