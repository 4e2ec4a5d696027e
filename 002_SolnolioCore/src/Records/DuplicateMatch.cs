namespace Solnolio.Core.Records;

/// A pair of persons that might be the same person, with the evidence behind it
public sealed record DuplicateMatch(
    Guid First,
    Guid Second,
    int Score,
    IReadOnlyList<DuplicateEvidence> Evidence,
    bool IsMarkedNotSame)
{
    /// How strong a case the evidence makes
    public DuplicateStrength Strength => DuplicateFinder.StrengthOf(Score);
}
