using Solnolio.Core.Localization;

namespace Solnolio.Core.Records;

/// One point of evidence bearing on a pair of persons. <see cref="Shared"/> names the
/// parent or partner two persons have in common.
public sealed record DuplicateEvidence(
    DuplicateFact Fact,
    DuplicateAgreement Agreement,
    Guid? Shared = null)
{
    /// Whether this point of evidence leans towards the two being the same person
    public bool IsFor => Agreement != DuplicateAgreement.Differs;
}
