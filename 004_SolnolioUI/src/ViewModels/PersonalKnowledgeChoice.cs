using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// What the personal-knowledge choice dialog hands back: the person record
/// chosen as the user's own (<see cref="MeId"/>, <see cref="MeName"/>) and,
/// when one was chosen, the source (<see cref="SourceId"/>) that goes with it.
/// </summary>
public sealed record PersonalKnowledgeChoice(Guid MeId, string MeName, Guid? SourceId);
