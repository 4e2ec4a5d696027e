namespace Solnolio.Graph.Layout;
/// <summary>
/// Joins cards by Id, such as a couple or a parent–child link; ParentCount is kept apart from
/// CardIds.
/// </summary>
public sealed record TreeConnector(
    TreeConnectorKind Kind,
    IReadOnlyList<int> CardIds,
    int ParentCount,
    IReadOnlyList<TreeSegment> Segments,
    Guid? CoupleId = null,
    TreeCoupleMark Mark = TreeCoupleMark.None)
{
    public TreeConnectorKind Kind { get; } = Kind;
    public IReadOnlyList<int> CardIds { get; } = CardIds;
    public int ParentCount { get; } = ParentCount;
    /// <summary>
    /// Only Segments and Mark are init, so a with-expression can redraw the lines or change the
    /// mark while the joined cards stay fixed.
    /// </summary>
    public IReadOnlyList<TreeSegment> Segments { get; init; } = Segments;

    /// <summary>a <see cref="TreeConnectorKind.Partner"/> bar's couple key.</summary>
    public Guid? CoupleId { get; } = CoupleId;

    /// <summary>The mark a <see cref="TreeConnectorKind.Partner"/> bar draws;
    /// <see cref="TreeCoupleMark.None"/> by default.</summary>
    public TreeCoupleMark Mark { get; init; } = Mark;
}
