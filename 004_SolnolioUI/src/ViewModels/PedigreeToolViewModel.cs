using Solnolio.Core.Localization;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One generation of a pedigree, as its table shows it: the places and persons it holds,
/// and how much of it collapses onto ancestors already counted.
/// </summary>
/// <param name="Generation">0 is the starter, 1 the parents, one more per step away.</param>
public sealed record PedigreeGenerationRow(int Generation, string Places, string Persons, string Collapse, bool HasCollapse)
{
	/// <summary>
	/// Redeclared so the generation number is read-only.
	/// </summary>
	public int Generation { get; } = Generation;

	/// <summary>
	/// Localized label for the generation number, for example 0 for the starter and 1 for the
	/// parents.
	/// </summary>
	public string GenerationText => Texts.PedigreeCollapse.Generation(Generation);
}

/// <summary>
/// One line of a pedigree answer: a person and what is said of them, or a line on its own.
/// </summary>
/// <param name="Person">The person the row is about; absent for the line on its own.</param>
/// <param name="Text">The whole of the line as it will be said, already a sentence.</param>
/// <param name="Other">Another person the line concerns, if any.</param>
public sealed record PedigreeRow(RelationshipStep? Person, string Text, RelationshipStep? Other = null)
{
	/// <summary>
	/// Lets the view show the second person only when the line concerns one.
	/// </summary>
	public bool HasOther => Other is not null;
}
