namespace Solnolio.Core.Records;

/// <summary>Attachment counts for one side.</summary>
public sealed record MergeAttachments(int Media, int Associations, int Personas, int OthersEvents, int Identifiers, int WebLinks);

/// <summary>Everything about one side of a merge: its record, what hangs off it, and what reaches it.</summary>
public sealed record MergeSide(
    PersonRecord Record,
    IReadOnlyList<MergeLink> Parents,
    IReadOnlyList<MergeLink> Children,
    IReadOnlyList<MergeCouple> Couples,
    Guid? PictureMediaId,
    int SiblingGroups,
    MergeAttachments Attachments)
{
    /// <summary>
    /// The side's identity is its record's id, so the two never diverge.
    /// </summary>
    public Guid Id => Record.Id;
}

/// <summary>The facts a merge decision is made from.</summary>
public sealed record PersonMergeFacts(
    MergeSide First,
    MergeSide Second,
    IReadOnlyDictionary<Guid, DuplicatePersonFacts> Relatives,
    IReadOnlyDictionary<Guid, DuplicatePerson> RelativeCards,
    IReadOnlyCollection<(Guid PersonId, Guid OtherPersonId)> MarkedNotSame,
    bool OneIsAncestor);

/// <summary>One line in the event reconciliation list, and the default for it.</summary>
public sealed record MergeEventRow(
    PersonEventRecord? Keep,
    PersonEventRecord? Other,
    MergeEventMatch Match,
    MergeEventAction Default)
{
    /// <summary>
    /// True only when both sides have an event on this row; a row with one side null is an event
    /// present on just one person.
    /// </summary>
    public bool IsPair => Keep is not null && Other is not null;
    /// <summary>
    /// Prefers the kept event's couple, falling back to the other's; null when neither event
    /// belongs to a couple.
    /// </summary>
    public Guid? CoupleId => (Keep ?? Other)?.CoupleId;
}

/// <summary>The same relative is linked twice. One link has to win.</summary>
public sealed record MergeLinkConflict(MergeRole Role, Guid RelativeId, MergeLink Keep, MergeLink Other, bool DefaultUseOther);
