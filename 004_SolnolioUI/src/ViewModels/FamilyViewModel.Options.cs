/*
 * Holds the Family page's display options and lifecycle. It counts event sources for labels,
 * merges the family's own events with the optional national, global and own-history rows, and
 * controls the side tree's visibility and width. Attach and Detach subscribe to and unsubscribe
 * from the database, date preferences and collapsed-section changes, and a stale page reloads on
 * its next Attach. Data changes are delayed and run on the UI thread before reloading, and the
 * commands send navigation to the shared pane.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.Graph;
using Solnolio.UI.Services;
using Avalonia;
using Avalonia.Layout;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Browses one couple's or single unit: the partners, the children in their
/// chosen order, and the notes on either.
/// </summary>
public sealed partial class FamilyViewModel : ViewModelBase, IDisposable, IPagePanels
{
    /// <summary>
    /// True when any event option would put something on screen. Own history counts only when it
    /// has rows, so switching it on with zero rows still reports false.
    /// </summary>
    public bool ShowsEventInfo =>
        ShowNationalEvents || ShowGlobalEvents || (ShowOwnHistoricalEvents && OwnHistoricalEventCount > 0) || ShowEventImages ||
        ShowEventDescriptions;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEventInfo))]
    public partial bool ShowEventDescriptions { get; set; } = true;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EventImagesLabel))]
    public partial int EventImageCount { get; private set; }

    /// <summary>
    /// Rebuilt from the count each time EventImageCount changes, through the attribute above.
    /// </summary>
    public string EventImagesLabel => Texts.Family.EventImages(EventImageCount);

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EventDescriptionsLabel))]
    public partial int EventDescriptionCount { get; private set; }

    public string EventDescriptionsLabel => Texts.Family.EventDescriptions(EventDescriptionCount);

    /// <summary>
    /// Sets only the own-event rows; the national, global and history rows are left as they are,
    /// and rows without images are skipped.
    /// </summary>
    void ApplyEventImages()
    {
        foreach (var row in _ownEvents)
            if (row.Row.Images is { } images) images.IsShown = ShowEventImages;
    }

    /// <summary>
    /// Same as ApplyEventImages but for descriptions; rows with no description are left untouched.
    /// </summary>
    void ApplyEventDescriptions()
    {
        foreach (var row in _ownEvents)
            if (row.Row.Description is { } description) description.IsShown = ShowEventDescriptions;
    }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(NationalEventsLabel))]
    public partial int NationalEventCount { get; private set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(GlobalEventsLabel))]
    public partial int GlobalEventCount { get; private set; }

    public string NationalEventsLabel => Texts.Family.NationalEvents(NationalEventCount);

    public string GlobalEventsLabel => Texts.Family.GlobalEvents(GlobalEventCount);

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(OwnHistoricalEventsLabel))]
    [NotifyPropertyChangedFor(nameof(ShowsEventInfo))]
    public partial int OwnHistoricalEventCount { get; private set; }

    public string OwnHistoricalEventsLabel => Texts.Family.OwnHistoricalEvents(OwnHistoricalEventCount);

    void RefreshEvents()
    {
        // The family's own events are always in the list, and each other source is appended only
        // while its flag is on. For example, national on and global off gives own plus national
        // rows.
        var combined = _ownEvents.AsEnumerable();
        if (ShowNationalEvents) combined = combined.Concat(_nationalEvents);
        if (ShowGlobalEvents) combined = combined.Concat(_globalEvents);
        if (ShowOwnHistoricalEvents) combined = combined.Concat(_ownHistory);
        // Rows are ordered by date first and group second, so the sorting is stable within a date
        // and the shown list is rebuilt from scratch each time a source is toggled.
        Events = [.. combined.OrderBy(r => r.Sort).ThenBy(r => r.Group).Select(r => r.Row)];
    }

    public EventMapViewModel Map { get; }

    [ObservableProperty]
    public partial IReadOnlyList<PersonNoteRow> Notes { get; private set; } = [];
    [ObservableProperty]
    public partial IReadOnlyList<FamilyChildRow> Children { get; private set; } = [];
    [ObservableProperty]
    public partial ChildOrderList? ChildOrder { get; private set; }

    [ObservableProperty]
    public partial bool IsCouple { get; private set; }
    [NotifyCanExecuteChangedFor(nameof(AddNoteCommand))]
    [ObservableProperty]
    public partial bool CanEditNotes { get; private set; }
    [NotifyCanExecuteChangedFor(nameof(EditCoupleCommand))]
    [ObservableProperty]
    public partial bool CanEditCouple { get; private set; }
    [NotifyCanExecuteChangedFor(nameof(AddChildCommand))]
    [ObservableProperty]
    public partial bool CanAddChild { get; private set; }

    /// <summary>Whether the tree is shown alongside on a wide window.</summary>
    [NotifyPropertyChangedFor(nameof(ListExpanded))]
    [ObservableProperty]
    public partial bool ShowList { get; set; } = true;

    /// <summary>Whether the tree is a closed drawer on a narrow window.</summary>
    [NotifyPropertyChangedFor(nameof(ListExpanded))]
    [ObservableProperty]
    public partial bool IsListNarrow { get; set; }

    [NotifyPropertyChangedFor(nameof(ListExpanded))]
    [ObservableProperty]
    public partial bool IsListOverlayOpen { get; private set; }

    /// <summary>
    /// On a narrow window only the overlay decides; on a wide one only ShowList does. For example,
    /// narrow with the overlay closed reports false even when ShowList is true.
    /// </summary>
    public bool ListExpanded => IsListNarrow ? IsListOverlayOpen : ShowList;

    [RelayCommand]
    void ToggleList()
    {
        // Flips only the flag for the current layout, so the other layout's state is kept for when
        // the window width changes.
        if (IsListNarrow) IsListOverlayOpen = !IsListOverlayOpen;
        else ShowList = !ShowList;
    }

    /// <summary>The tree's width, as the layout drags it.</summary>
    [ObservableProperty]
    public partial double ListWidth { get; private set; } = 280d;

    /// <summary>
    /// Every width from the layout passes through the clamp before it is stored.
    /// </summary>
    public void ResizeList(double width) => ListWidth = ClampListWidth(width);

    public void ResetListWidth() => ListWidth = 280d;

    /// <summary>
    /// For example, 150 becomes 200, 600 becomes 480, and NaN or infinity falls back to the default
    /// 280.
    /// </summary>
    static double ClampListWidth(double width) =>
        double.IsFinite(width) ? Math.Clamp(width, 200d, 480d) : 280d;

    /// <summary>
    /// Reports ShowList even on a narrow window, where the overlay flag is what ListExpanded uses.
    /// </summary>
    bool? IPagePanels.LeftPanelOpen => ShowList;

    bool IPagePanels.ToggleLeftPanel()
    {
        ToggleList();
        return true;
    }

    /// <summary>
    /// Opens the list when it is hidden, but never closes one that is already expanded, and always
    /// reports the request as handled.
    /// </summary>
    bool IPagePanels.RevealSearch()
    {
        if (!ListExpanded) ToggleList();
        return true;
    }

    public void Attach()
    {
        // The guard keeps a second Attach from subscribing every handler twice.
        if (_attached) return;
        _attached = true;
        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnDatabaseChanged;
        _datePreferences.Changed += OnDatesChanged;
        _collapsed.Changed += OnCollapsedChanged;
        // Called once directly, so the sections pick up collapse changes made while the page was
        // detached.
        OnCollapsedChanged(null, EventArgs.Empty);
        List.Attach();
        NotifyDatabaseState();
        // Reloads only when _stale is set, for example by an earlier Detach, so a plain first
        // Attach does not reload here.
        if (_stale) Reload();
    }

    public void Detach()
    {
        if (!_attached) return;
        _attached = false;
        _database.DataChanged -= OnDataChanged;
        _database.CurrentChanged -= OnDatabaseChanged;
        _datePreferences.Changed -= OnDatesChanged;
        _collapsed.Changed -= OnCollapsedChanged;
        List.Detach();
        // A change flushed while the card was away means the shown couple may no
        // longer exist at all, and reusing its key would show a stranger's pair.
        _stale = true;
        // Drops any load in flight and any pending delayed reload, so neither can update a page
        // that is no longer attached.
        Cancel(ref _load);
        Cancel(ref _changeDelay);
    }

    public void Dispose()
    {
        Detach();
        // The pane subscription survives Detach and is removed only here.
        _pane.PropertyChanged -= OnPaneChanged;
    }

    void OnPaneChanged(object? sender, PropertyChangedEventArgs? e)
    {
        // Only a change of record or family matters, and a null event argument is ignored too.
        if (e?.PropertyName is not (nameof(PaneViewModel.RecordId) or nameof(PaneViewModel.Family)))
            return;
        var current = _family;
        // No reload while the same family stays shown and there is either no record or the record
        // is one of its partners. Switching to a non-partner record or to another family key
        // reloads.
        if (current is not null && _pane.Family == current.Key &&
            (_pane.RecordId is not { } recordId || current.HasPartner(recordId)))
            return;
        Reload();
    }

    void OnDataChanged(object? sender, EventArgs e)
    {
        // Coalesce a burst of changes, so the store is reloaded the once.
        var delay = Replace(ref _changeDelay);
        // The continuation runs only if the delay finished uncancelled, and it then moves to the
        // UI thread before touching state.
        Task.Delay(DataChangeDelay, delay.Token).ContinueWith(_ => _onUiThread(() =>
        {
            NotifyDatabaseState();
            Reload();
        }), delay.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
    }

    void OnDatesChanged(object? sender, EventArgs e) => _onUiThread(Reload);

    void OnCollapsedChanged(object? sender, EventArgs e)
    {
        EventsSection.Refresh();
        MapSection.Refresh();
        NotesSection.Refresh();
        ChildrenSection.Refresh();
        MediaSection.Refresh();
    }

    /// <summary>Event types are the database's own, so a reload lands here.</summary>
    void OnDatabaseChanged(object? sender, EventArgs e) => _onUiThread(() =>
    {
        // Clears _eventTypes before the reload, since they belonged to the previous database.
        _eventTypes = null;
        NotifyDatabaseState();
        Reload();
    });

    [RelayCommand]
    void OpenPerson(Guid personId)
    {
        _pane.ShowRecord(personId);
        // Shows the record first, then switches the section to Person.
        _pane.Section = AppSection.Person;
    }

    [RelayCommand]
    async Task AddFirstPerson()
    {
        // Without a dialog service the person cannot be entered, so the command does nothing.
        if (_showDialog is null) return;
        var added = await new PersonAdder(_database, _people, _datePreferences, _onUiThread,
                _today, _showDialog, EventTypesAsync, _places)
            .AddAsync(null);
        // Opens the newly added person, or the existing one the adder chose instead; nothing opens
        // when both are null.
        if ((added.Added ?? added.OpenInstead) is { } personId)
            OpenPerson(personId);
    }

    [RelayCommand]
    void OpenFamily(FamilyLink? link)
    {
        // A null link is ignored.
        if (link is not null) Open(link.Key, link.FocusId);
    }

    /// <summary>Opens the tree, on the first partner when no record is shown.</summary>
    [RelayCommand]
    void ShowInTree()
    {
        // An already shown record is kept, and the first partner is used only when the pane has
        // none.
        if (_pane.RecordId is null && _family?.Partner1Id is { } personId)
            _pane.ShowRecord(personId);
        _pane.Section = AppSection.Tree;
    }

    /// <summary>
    /// True only when a printing service was supplied.
    /// </summary>
    public bool CanPrint => _printing is not null;
}
