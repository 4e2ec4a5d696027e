namespace Solnolio.Core.Records;

/// <summary>
/// One relationship link compared when merging people: the link, its relative, its pedigree, and
/// its status. <see cref="IsBirth"/> is whether the link is a birth pedigree with a followed status.
/// </summary>
public sealed record MergeLink(Guid LinkId, Guid RelativeId, string Pedigree, string Status)
{
    /// <summary>
    /// A link counts as birth only when the pedigree is exactly "BIRTH", compared by case, and the
    /// status is also followed. So "birth", or a BIRTH link whose status is not followed, gives
    /// false.
    /// </summary>
    public bool IsBirth => Pedigree == "BIRTH" && LinkStatuses.IsFollowed(Status);
}

/// <summary>
/// One couple compared when merging people: the couple, the partner if any, and the couple's type.
/// </summary>
public sealed record MergeCouple(Guid CoupleId, Guid? PartnerId, string CoupleType);
