using System.Collections.Generic;
using Solnolio.UI.Services;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Two whole sections that share what they have. <see cref="Split"/> says how much
/// belongs to the first.
/// </summary>
public sealed class PersonSectionRow : ViewModelBase
{
    private readonly PersonLayout _layout;
    private double _split;

    internal PersonSectionRow(PersonLayout layout, IReadOnlyList<PersonSectionViewModel> sections, double split)
    {
        _layout = layout;
        Sections = sections;
        _split = split;
    }

    /// <summary>The two sections.</summary>
    public IReadOnlyList<PersonSectionViewModel> Sections { get; }

    /// <summary>How much of the shared width the first of them has.</summary>
    public double Split
    {
        get => _split;
        set
        {
            // The split is stored and saved to the layout only for a pair whose first section can
            // be arranged; otherwise the set is ignored.
            if (Sections.Count == 2 && Sections[0].CanArrange
                && SetProperty(ref _split, value))
                _layout.SetSplit(Sections[0].Kind, value);
        }
    }

    /// <summary>
    /// Updates the shown split from the layout without writing it back, avoiding a save loop.
    /// </summary>
    internal void Refresh(double split) => SetProperty(ref _split, split, nameof(Split));
}
