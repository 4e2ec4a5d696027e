namespace Solnolio.Core.Records;

/// <summary>
/// A couple's status event: its type and its date.
/// </summary>
public sealed record CoupleStatusEvent(string? Type, string? DateValue, string? DatePhrase, int? DateSort);

/// <summary>
/// A partner's death and its date.
/// </summary>
public sealed record PartnerDeath(Guid PersonId, string? DateValue, string? DatePhrase, int? DateSort);

/// <summary>
/// A couple's state at a moment of their timeline: its status, the date of the event behind it,
/// which partner died first, and whether it was chosen.
/// </summary>
public sealed record CoupleState(
    CoupleStatus Status, string? DateValue = null, string? DatePhrase = null,
    Guid? DiedFirst = null, bool IsChosen = false)
{
    /// <summary>
    /// Shared instance for a couple whose status has not changed, with no date and no chosen flag.
    /// </summary>
    public static CoupleState Ongoing { get; } = new(CoupleStatus.Ongoing);

    /// <summary>
    /// Divorced, annulled and ended all mean the couple is no longer together; any other status
    /// is not former.
    /// </summary>
    public bool IsFormer => Status is CoupleStatus.Divorced or CoupleStatus.Annulled or CoupleStatus.Ended;
}
