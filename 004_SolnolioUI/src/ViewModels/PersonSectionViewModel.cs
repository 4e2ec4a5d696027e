using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Solnolio.UI.Services;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One moveable section of a person page: shown or hidden, moved between
/// columns and reordered up and down within a column, all through the
/// <see cref="PersonLayout"/>.
/// </summary>
public sealed partial class PersonSectionViewModel : ViewModelBase
{
    /// <summary>
    /// Shared with the other sections of the page, which is why Refresh has to be called on each
    /// one after any move.
    /// </summary>
    private readonly PersonLayout _layout;
    private readonly CollapsedSections _collapsed;

    internal PersonSectionViewModel(PersonViewModel page, PersonLayout layout,
        CollapsedSections collapsed, PersonSection kind, string title)
    {
        Page = page;
        _layout = layout;
        _collapsed = collapsed;
        Kind = kind;
        Title = title;
    }

    public PersonSection Kind { get; }
    public PersonViewModel Page { get; }
    public string Title { get; }
    /// <summary>Only Events becomes wider; the rest keep the column's width.</summary>
    public bool NeedsWidth => Kind == PersonSection.Events;

    /// <summary>
    /// Reads and writes straight through to the layout; no change is raised from here, so a change
    /// made elsewhere only reaches the view on the next Refresh.
    /// </summary>
    public bool IsShown
    {
        get => _layout.IsShown(Kind);
        set => _layout.SetShown(Kind, value);
    }

    [ObservableProperty]
    public partial bool CanArrange { get; private set; }

    /// <summary>
    /// True while this header is the one being carried.
    /// </summary>
    [ObservableProperty]
    public partial bool IsDragging { get; set; }

    /// <summary>
    /// A section can be collapsed while it can be arranged, and Online search
    /// only collapses: it has no place in the layout to arrange.
    /// </summary>
    public bool CanCollapse => CanArrange || Kind == PersonSection.OnlineSearch;

    /// <summary>
    /// Folded only while the section can collapse, so a stored collapsed flag stays hidden while it
    /// cannot be arranged and takes effect again once it can.
    /// </summary>
    public bool IsCollapsed => CanCollapse && _collapsed.IsCollapsed(Kind);

    public bool IsOpenOnOverview => CanArrange && !IsCollapsed;

    /// <summary>
    /// The label names the action the toggle would take, so a collapsed section offers to expand.
    /// </summary>
    public string CollapseName => IsCollapsed
        ? Solnolio.Core.Localization.Texts.Person.ExpandSection(Title)
        : Solnolio.Core.Localization.Texts.Person.MinimizeSection(Title);

    /// <summary>
    /// Flips the stored flag even while CanCollapse is false; IsCollapsed still reads false until
    /// the section can collapse.
    /// </summary>
    [RelayCommand]
    private void ToggleCollapsed() => _collapsed.SetCollapsed(Kind, !_collapsed.IsCollapsed(Kind));

    public string HandleName => Solnolio.Core.Localization.Texts.Person.MoveSection(Title);

    /// <summary>
    /// The other arrangements for the keyboard and for anyone whose hand will
    /// not take a press-and-move.
    /// </summary>
    public bool CanSwapSides => _layout.CanSwapSides(Kind);
    public bool CanPlaceBesideAbove => _layout.CanPlaceBesideAbove(Kind);

    [RelayCommand(CanExecute = nameof(CanMoveUp))]
    private void MoveUp() => _layout.MoveUp(Kind);
    private bool CanMoveUp() => _layout.CanMoveUp(Kind);

    [RelayCommand(CanExecute = nameof(CanMoveDown))]
    private void MoveDown() => _layout.MoveDown(Kind);
    private bool CanMoveDown() => _layout.CanMoveDown(Kind);

    [RelayCommand]
    private void PlaceBesideAbove() => _layout.PlaceBesideAbove(Kind);

    [RelayCommand]
    private void SwapSides() => _layout.SwapSides(Kind);

    [RelayCommand]
    private void Hide() => _layout.SetShown(Kind, false);

    [RelayCommand(CanExecute = nameof(CanResetSplit))]
    private void ResetSplit() => _layout.ResetSplit(Kind);
    private bool CanResetSplit() => _layout.CanResetSplit(Kind);

    /// <summary>
    /// CanArrange is the only stored state here; the rest is read from the layout and the collapsed
    /// set, so every property drawn from them is raised again and the three command guards are
    /// asked again.
    /// </summary>
    internal void Refresh(bool canArrange)
    {
        CanArrange = canArrange;
        // These follow CanArrange, so they are raised after it is set.
        OnPropertyChanged(nameof(CanCollapse));
        OnPropertyChanged(nameof(IsShown));
        OnPropertyChanged(nameof(IsCollapsed));
        OnPropertyChanged(nameof(IsOpenOnOverview));
        OnPropertyChanged(nameof(CollapseName));
        OnPropertyChanged(nameof(CanSwapSides));
        OnPropertyChanged(nameof(CanPlaceBesideAbove));
        ResetSplitCommand.NotifyCanExecuteChanged();
        MoveUpCommand.NotifyCanExecuteChanged();
        MoveDownCommand.NotifyCanExecuteChanged();
    }
}
