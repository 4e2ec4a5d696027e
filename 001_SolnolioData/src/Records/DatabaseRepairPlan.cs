namespace Solnolio.Data.Records;

/// <summary>
/// The records a database repair acts on, by kind.
/// </summary>
public sealed record DatabaseRepairPlan(
    IReadOnlyList<Guid> NameOrders,
    IReadOnlyList<Guid> SiblingGroups,
    IReadOnlyList<(string Table, Guid Id)> LinksToDeleted)
{
    /// <summary>
    /// Total records the repair acts on, across all three kinds.
    /// </summary>
    public int Count => NameOrders.Count + SiblingGroups.Count + LinksToDeleted.Count;
}
