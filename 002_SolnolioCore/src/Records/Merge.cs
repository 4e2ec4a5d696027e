namespace Solnolio.Core.Records;

/// <summary>
/// A child and the parent role already taken on one keep link.
/// Disproving the other candidate makes that a fact.
/// </summary>
public sealed record MergeBirthParentConflict(
    MergeLink Keep,
    MergeLink Other,
    string? Sex,
    bool LookAlike);

/// <summary>
/// One semantic relative role with one keep candidate and one other candidate.
/// </summary>
public sealed record MergeRelativePair(
    MergeRole Role,
    Guid KeepRelativeId,
    Guid OtherRelativeId,
    DuplicateMatch Match);

/// <summary>
/// The surviving fact for one semantic pair.
/// </summary>
public sealed record MergeEventChoice(
    Guid KeepEventId,
    Guid OtherEventId,
    MergeEventAction Action);

/// <summary>
/// The user's side of a merge.
/// </summary>
public sealed record PersonMergeChoices
{
    /// <summary>
    /// Constructor parameters are PascalCase and match the property names, so each assignment needs
    /// the this prefix to reach the property instead of the parameter.
    /// </summary>
    public PersonMergeChoices(
        Guid KeepId,
        Guid OtherId,
        string? Sex,
        bool? Living,
        string Privacy,
        Guid? PreferredNameId)
    {
        this.KeepId = KeepId;
        this.OtherId = OtherId;
        this.Sex = Sex;
        this.Living = Living;
        this.Privacy = Privacy;
        this.PreferredNameId = PreferredNameId;
    }

    /// <summary>
    /// KeepId and OtherId have no init accessor, so a with-expression can change every choice
    /// except which two people are merged.
    /// </summary>
    public Guid KeepId { get; }
    public Guid OtherId { get; }

    public string? Sex { get; init; }
    public bool? Living { get; init; }
    /// <summary>
    /// The constructor takes a non-null privacy, but init can still set it to null, so readers must
    /// allow null here.
    /// </summary>
    public string? Privacy { get; init; }
    public Guid? PreferredNameId { get; init; }

    /// <summary>(keep, other) name-row pairs to graft the other's use into.</summary>
    public IReadOnlyList<(Guid KeepName, Guid OtherName)> CombineNames { get; init; } =
        [];

    /// <summary>
    /// Holds only pairs of events. Events present on just one side get no choice entry here.
    /// </summary>
    public IReadOnlyList<MergeEventChoice> Events { get; init; } = [];

    /// <summary>Other-side relative keys whose preferred source wins.</summary>
    public IReadOnlySet<Guid> UseOtherLinkFor { get; init; } = new HashSet<Guid>();

    /// <summary>Other-side links to mark not_biological.</summary>
    public IReadOnlyList<Guid> DisproveLinks { get; init; } = [];

    /// <summary>
    /// The media entry the survivor's portrait comes from.
    /// Null where neither side has a portrait.
    /// </summary>
    public Guid? PictureMediaId { get; init; }

    /// <summary>
    /// Pairs of people the user declares are not the same person.
    /// </summary>
    public IReadOnlyList<(Guid A, Guid B)> NotSame { get; init; } = [];
}
