namespace Solnolio.Core.Records;

/// What one criterion made of a person: its points out of `Max`. An item
/// with a `Skip` does not apply.
public sealed record ResearchScoreItem(
    ResearchScoreItemKind Kind,
    int Points,
    int Max,
    ResearchScoreNotes Notes = ResearchScoreNotes.None,
    ResearchScoreSkip Skip = ResearchScoreSkip.None,
    int Sourced = 0,
    int Of = 0,
    string? StandIn = null)
{
    public ResearchScoreGroup Group => ResearchScore.GroupOf(Kind);

    public bool Applies => Skip == ResearchScoreSkip.None;

    /// <summary>
    /// Done needs full points on an applying item; a skipped item is never done or partial, even at
    /// full points.
    /// </summary>
    public bool IsDone => Applies && Points == Max;

    public bool IsPartial => Applies && Points > 0 && Points < Max;
}
