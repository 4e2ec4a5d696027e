using System;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

// One event type choice with its count and a caption. It holds its
// check-state and reports each change to its owner.
public sealed partial class OverviewEventChoice : ViewModelBase
{
	private readonly Action<OverviewEventChoice>? _changed;

	internal OverviewEventChoice(string type, string name, int count,
		bool isChecked, Action<OverviewEventChoice>? changed)
	{
		Type = type;
		Name = name;
		Count = count;
		// Set before the callback is stored, so the initial state is not reported to the owner.
		IsChecked = isChecked;
		_changed = changed;
	}

	public string Type { get; }

	public string Name { get; }

	// How often the type occurs.
	public int Count { get; }

	// The menu caption: the type with its count.
	public string Label => $"{Name} ({Count})";

	[ObservableProperty]
	public partial bool IsChecked { get; set; }

	/// <summary>
	/// Called only when the value actually changes, so setting the same state reports nothing.
	/// </summary>
	partial void OnIsCheckedChanged(bool value) => _changed?.Invoke(this);
}
