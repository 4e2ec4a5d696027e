/*
 * Provides the display objects for a family tree view: a collapsible section view model and
 * immutable records for partner cards, marriage rows and event rows. A section keeps its collapse
 * state in a CollapsedSections object and reads it on demand, so it tells the view about a change
 * only when Refresh is called. The records carry formatted strings plus derived Has* flags that
 * the view binds to.
 */
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Graph;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>One collapsible block of the family tree.</summary>
public sealed partial class FamilySectionViewModel : ViewModelBase
{
    /// <summary>
    /// Collapse state lives in this store rather than in a field, so IsCollapsed always reflects
    /// whatever the store currently holds for Kind.
    /// </summary>
    private readonly CollapsedSections _collapsed;

    internal FamilySectionViewModel(CollapsedSections collapsed, FamilySection kind, string title)
    {
        _collapsed = collapsed;
        Kind = kind;
        Title = title;
    }

    public FamilySection Kind { get; }
    public string Title { get; }
    public bool IsCollapsed => _collapsed.IsCollapsed(Kind);
    public string CollapseName => IsCollapsed ? Texts.Family.ExpandSection(Title) : Texts.Family.MinimizeSection(Title);

    /// <summary>
    /// Only writes the flipped value to the store; IsCollapsed and CollapseName raise no change
    /// notification until Refresh runs.
    /// </summary>
    [RelayCommand]
    private void ToggleCollapsed() => _collapsed.SetCollapsed(Kind, !IsCollapsed);

    /// <summary>
    /// Both properties are computed, so they must be announced by name; CollapseName depends on
    /// IsCollapsed and would go stale otherwise.
    /// </summary>
    internal void Refresh()
    {
        OnPropertyChanged(nameof(IsCollapsed));
        OnPropertyChanged(nameof(CollapseName));
    }
}

/// <summary>
/// A husband or wife shown as a card.
/// </summary>
public sealed record FamilyPartnerCard(
    Guid? PersonId,
    string Role,
    string Name,
    string? Life,
    string Initials,
    PersonAvatar? Avatar = null)
{
    public string OpenName => Texts.Family.OpenNamed(Name);
    public bool HasLife => Life is not null;
}

/// <summary>One row of the marriages table.</summary>
public sealed record FamilyLink(FamilyKey Key, Guid FocusId, string Text, string? Count, string ToolTip,
    NameParts? Name = null)
{
    /// <summary>
    /// Re-declared get-only, without init, so a with expression cannot change Key or FocusId.
    /// </summary>
    public FamilyKey Key { get; } = Key;
    public Guid FocusId { get; } = FocusId;
    public bool HasCount => Count is not null;
}

/// <summary>A recorded event: where and when it happened, and the named people connected to it.</summary>
public sealed record FamilyEventRow(
    Guid EventId,
    string Title,
    IReadOnlyList<EventPersonLink> People,
    string? Date,
    string? DateWords,
    string? Place,
    bool IsOwn,
    bool DidNotHappen)
{
    public bool HasPeople => People.Count > 0;
    public string? PlaceSecond { get; init; }
    public bool HasPlaceSecond => PlaceSecond is not null;
    public string? PlaceSecondLabel { get; init; }
    public string? PlaceNote { get; init; }
    public bool HasPlaceNote => PlaceNote is not null;
    public string? PlaceUnion { get; init; }
    public bool HasPlaceUnion => PlaceUnion is not null;
    // Every Has* gets a matching property for {CompiledBinding}: XAML compiled bindings
    // refuse names with no property behind them.
    public bool HasDate => Date is not null;
    public bool HasDateWords => DateWords is not null;
    public bool HasPlace => Place is not null;
    public bool IsNational { get; init; }
    public bool IsGlobal { get; init; }
    /// <summary>
    /// True when either scope flag is set, e.g. IsNational false and IsGlobal true gives true.
    /// </summary>
    public bool IsHistorical => IsNational || IsGlobal;
    public string? ScopeText { get; init; }
    public string? HistoryText { get; init; }
    public bool HasHistoryText => HistoryText is not null;
    public EventDescription? Description { get; init; }
    public EventImages? Images { get; init; }
    public bool HasImages => Images is not null;
}
