using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// A male or female row of the people filter, with its count.
/// </summary>
public sealed partial class PeopleSexChoice : ViewModelBase
{
    private readonly PeoplePanelViewModel _panel;

    /// <summary>The stored sex value.</summary>
    public string Sex { get; }

    /// <summary>The localized name beside the pictogram.</summary>
    public string Name { get; }

    [ObservableProperty]
    public partial string Count { get; private set; } = "";

    internal PeopleSexChoice(PeoplePanelViewModel panel, string sex, string name)
    {
        _panel = panel;
        Sex = sex;
        Name = name;
    }

    /// <summary>Whether the filter includes this sex.</summary>
    public bool IsChecked
    {
        // The checkbox state lives in the panel's filter, not here, so the getter always reflects
        // the current filter.
        get => _panel.Filter.Sexes.Contains(Sex);
        set => _panel.SetFilter(_panel.Filter.WithSex(Sex, value));
    }

    internal void Refresh(PeopleCounts counts)
    {
        // A sex missing from the counts shows as 0.
        Count = PeopleFilterChoice.Number(counts.Sexes.GetValueOrDefault(Sex));
        // The filter may have changed elsewhere, so the checkbox is re-read on every refresh.
        OnPropertyChanged(nameof(IsChecked));
    }
}
