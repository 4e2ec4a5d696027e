using System;
using System.Runtime.CompilerServices;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One tag, or the untagged group, in the people filter, with its count and
/// its two checkboxes.
/// </summary>
public sealed partial class PeopleFilterChoice : ViewModelBase
{
    private readonly Func<PeopleFilterState> _state;
    private readonly Action<PeopleFilterState> _set;

    /// <summary>The tag's own name.</summary>
    public string Name { get; }

    /// <summary>The tag id, which is what the query takes.</summary>
    internal Guid TagId { get; init; }

    /// <summary>The tag's swatch, in front of its name. Null where it named none.</summary>
    public Avalonia.Media.IBrush? Dot { get; }

    /// <summary>Whether <see cref="Dot"/> is set. A brush has no property for the binding to test.</summary>
    public bool HasDot => Dot is not null;

    /// <summary>The tooltip for leaving the tag out.</summary>
    public string LeaveOutTip => Texts.People.LeaveOutTip(Name);

    [ObservableProperty]
    public partial string Count { get; private set; } = "";

    internal PeopleFilterChoice(string name, string? color, Func<PeopleFilterState> state,
        Action<PeopleFilterState> set)
    {
        Name = name;
        Dot = TagSwatches.Brush(color);
        _state = state;
        _set = set;
    }

    /// <summary>Whether the filter asks for the tag.</summary>
    public bool IsHas
    {
        // The state is read through a delegate, so both checkboxes always reflect the filter the
        // owner holds.
        get => _state() == PeopleFilterState.Has;
        set => Set(PeopleFilterState.Has, value);
    }

    /// <summary>Whether the filter asks for the tag to be missing.</summary>
    public bool IsHasNot
    {
        get => _state() == PeopleFilterState.HasNot;
        set => Set(PeopleFilterState.HasNot, value);
    }

    /// <summary>
    /// Ticking one box sets its state and so clears the other; unticking a box clears the state
    /// only if it is the one currently set, so unticking a box that was already off leaves the
    /// other untouched.
    /// </summary>
    private void Set(PeopleFilterState state, bool on)
    {
        if (on) _set(state);
        else if (_state() == state) _set(PeopleFilterState.Off);
    }

    /// <summary>
    /// Raised for both boxes because a filter change elsewhere can switch either one.
    /// </summary>
    internal void Refresh(int count)
    {
        Count = Number(count);
        OnPropertyChanged(nameof(IsHas));
        OnPropertyChanged(nameof(IsHasNot));
    }

    /// <summary>
    /// Formatted with group separators in the current culture, so 12345 shows as "12,345" in
    /// English.
    /// </summary>
    internal static string Number(int count) => count.ToString("N0");
}
