using System.Globalization;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One category the register can be restricted to.
///
/// <para>The <see cref="Label"/> changes with the count.</para>
/// </summary>
/// <param name="group">The group this category is, or <c>null</c>.</param>
/// <param name="name">The count's noun.</param>
public sealed partial class ProblemFilter(ProblemGroup? group, string name)
	: ObservableObject {
	/// <summary>
	/// The group this category is, or <c>null</c>.
	/// </summary>
	public ProblemGroup? Group { get; } = group;

	/// <summary>
	/// The count's noun.
	/// </summary>
	public string Name { get; } = name;

	/// <summary>
	/// How many flagged records fall in this category.
	/// </summary>
	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(Label))]
	public partial int Count { get; set; }

	/// <summary>
	/// Whether the list is restricted to this category.
	/// </summary>
	[ObservableProperty]
	public partial bool IsChosen { get; set; }

	/// <summary>
	/// The chip's text: the noun and the count, the count in the local digits.
	/// </summary>
	public string Label
		=> $"{Name} ({Count.ToString("N0", CultureInfo.CurrentCulture)})";
}
