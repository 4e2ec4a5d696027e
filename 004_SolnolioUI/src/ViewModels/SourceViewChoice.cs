using Solnolio.Core;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>One of the tabs along the bottom of the Sources section, with how many things it covers.</summary>
public sealed partial class SourceViewChoice : ViewModelBase
{
    public SourceViewChoice(SourceView value, string name)
    {
        Value = value;
        Name = name;
    }

    /// <summary>What this tab shows.</summary>
    public SourceView Value { get; }

    public string Name { get; }

    /// <summary>
    /// Raises a change notification, so the tab's shown count follows the live total without
    /// rebuilding the tab.
    /// </summary>
    [ObservableProperty]
    private int _count;

    /// <summary>
    /// Combo boxes and other lists that show items by ToString show the tab's name.
    /// </summary>
    public override string ToString() => Name;
}
