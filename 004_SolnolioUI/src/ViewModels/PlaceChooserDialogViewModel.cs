using Solnolio.Core.Localization;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One row the chooser can offer, already rendered — an existing place shows its path, the
/// "new place" row shows the name it would take. The caller holds what `Value` stands for.
/// </summary>
public sealed record PlaceChooserRow(object? Value, string Title, string? Hint)
{
    /// <summary>
    /// Redeclared as get-only so the row's value cannot be swapped out after it is offered.
    /// </summary>
    public object? Value { get; } = Value;

    public bool HasHint => !string.IsNullOrEmpty(Hint);
}

/// <summary>
/// Which place a name means, when a name read off a record may not be a place at all, or
/// not one place. Searching lists every match with where it sits; confirming always carries
/// a concrete row — one of those places, or a new one under a chosen container.
/// </summary>
public sealed partial class PlaceChooserDialogViewModel : DialogViewModel
{
    private readonly Func<string, IReadOnlyList<PlaceChooserRow>> _search;

    public PlaceChooserDialogViewModel(Func<string, IReadOnlyList<PlaceChooserRow>> search, string text)
    {
        _search = search;
        // Setting the text runs the search at once, so the dialog opens with results and a lone
        // match already selected.
        SearchText = text;
    }

    /// <summary>What is being asked for: the title focal and the search match on.</summary>
    public string Help { get; init; } = "";

    /// <summary>A period, for when what's being built at a place says when it happened.</summary>
    public DateFieldViewModel? Period
    {
        get;
        init
        {
            field = value;
            // Editing the date re-checks Confirm, since a period that doesn't read as a date
            // blocks it.
            if (value is not null) value.PropertyChanged += (_, _) => ConfirmCommand.NotifyCanExecuteChanged();
        }
    }

    public bool HasPeriod => Period is not null;

    /// <summary>
    /// Deliberately not scaled like the centered dialogs: a chooser is a pane along an
    /// edge, and a list of places wants a footprint of its own, not a corner of the map.
    /// </summary>
    public override bool IsResizable => true;

    [ObservableProperty]
    private string _searchText = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsEmpty))]
    private IReadOnlyList<PlaceChooserRow> _results = [];

    public bool IsEmpty => Results.Count == 0;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    private PlaceChooserRow? _selected;

    /// <summary>
    /// Refiltering settles the row: exactly one match is what was named, and leaving several
    /// standing demands a choice.
    /// </summary>
    protected override bool CanConfirm() =>
        Selected is not null && (Period is null || Period.ReadDate() is not null);

    partial void OnSearchTextChanged(string value)
    {
        // Blank or whitespace-only text clears the list without calling the search; otherwise the
        // trimmed text is searched.
        Results = value.Trim().Length == 0 ? [] : _search(value.Trim());
        // Any refilter replaces the selection: a single result is taken as meant, and several
        // leave nothing selected until one is picked.
        Selected = Results.Count == 1 ? Results[0] : null;
    }
}
