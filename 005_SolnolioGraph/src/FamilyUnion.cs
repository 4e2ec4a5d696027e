namespace Solnolio.Graph;

/// <summary>
/// One couple, with the <see cref="PartnerId"/> when there is a partner and
/// the <paramref name="Children"/> of the couple.
/// </summary>
public sealed record FamilyUnion(Guid? CoupleId, Guid? PartnerId, IReadOnlyList<FamilyChild> Children)
{
    /// <summary>
    /// The given person and the partner, or just the person when there is
    /// no partner.
    /// </summary>
    public IReadOnlyList<Guid> ParentsWith(Guid personId) =>
        PartnerId is { } partner ? [personId, partner] : [personId];
}
