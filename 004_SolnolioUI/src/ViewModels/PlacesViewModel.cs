/*
 * Drives a page that lists the places of the open database, either as an expandable tree or as a
 * flat, filtered list, with a details panel and a map for the selected place. Reload starts an
 * async read, and Show indexes the records by id and by parent. ApplyFilters then builds the rows,
 * and ShowSelected builds the details, map and event list for the selection. Attach and Detach
 * subscribe to database events; bursts of data changes are delayed and merged, and version
 * counters drop results from loads that a newer one replaced. Tree open or closed state is kept
 * per tree in the page settings. The selection, filters and panels are mirrored into the pane.
 * Edits go through dialogs and RunAsync, and the changes come back through the database events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Dates;
using Solnolio.Core.Maps;
using Solnolio.Core.Localization;
using Solnolio.Core.Places;
using Solnolio.Core.Places.Packs;
using Solnolio.Core.Settings;
using Solnolio.UI.Services;
using Avalonia.Collections;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

public sealed partial class PlacesViewModel : ViewModelBase, IDisposable, IPagePanels, IListPlaces
{
    /// <summary>
    /// Each DataChanged event restarts this wait, so a burst of events arriving within 150 ms of
    /// each other ends in a single reload.
    /// </summary>
    private static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(150);

    private readonly PaneViewModel _pane;
    private readonly IDatabaseService _database;
    private readonly PlacePageSettings _settings;
    /// <summary>
    /// Async reads resume off the UI thread (ConfigureAwait(false)), so every change to state or
    /// bound properties after an await is posted through this.
    /// </summary>
    private readonly Action<Action> _onUiThread;
    /// <summary>
    /// When this is null the page is read-only: CanChange is false and every dialog-based command
    /// returns before doing anything.
    /// </summary>
    private readonly Func<DialogViewModel, Task<bool>> _showDialog;
    private readonly Func<DialogViewModel, Task<bool>> _showNestedDialog;
    private readonly PlacePreferences _places;
    private readonly PeopleDirectory _people;
    private readonly DatePreferences _dates;
    /// <summary>
    /// True between Attach and Detach; only then are the database events subscribed and reloads
    /// run.
    /// </summary>
    private bool _attached;
    /// <summary>
    /// Set when a reload is needed while detached, and at construction, so the next Attach loads.
    /// </summary>
    private bool _stale;
    /// <summary>
    /// Raised by every Reload. A finished load applies its result only if this still equals the
    /// number it started with, so an older load that finishes late is dropped.
    /// </summary>
    private int _version;
    /// <summary>
    /// Same scheme as _version, for the event list of the details panel.
    /// </summary>
    private int _eventsVersion;
    /// <summary>
    /// Each source is null when nothing of its kind is pending; Replace and Cancel keep at most one
    /// alive per field.
    /// </summary>
    private CancellationTokenSource _load;
    private CancellationTokenSource _eventsLoad;
    private CancellationTokenSource _changeDelay;
    /// <summary>
    /// While true, ApplyFilters and the selection handler do nothing. The code sets it around its
    /// own assignments to SelectedFilter, SearchText, SelectedPlace and row removals, so these do
    /// not trigger rebuilds or overwrite the kept selection.
    /// </summary>
    private bool _applying;
    /// <summary>
    /// Rows are rebuilt on every filter or load, so the selection is kept by id here and looked up
    /// again in the new rows.
    /// </summary>
    private Guid? _selectedId;
    private IReadOnlyList<PlaceRecord> _all;
    /// <summary>
    /// Built in Show from the current records; lookups for ids that have gone simply fail.
    /// </summary>
    private Dictionary<Guid, PlaceRecord> _byId;
    /// <summary>
    /// Keyed only by parents present in _byId. A place with no children has no entry, which is why
    /// callers use GetValueOrDefault and test for null.
    /// </summary>
    private Dictionary<Guid, List<PlaceRecord>> _children;
    private Gazetteer _gazetteer;
    private PlaceFormatter _formatter;
    /// <summary>
    /// Ids of unlinked places that a gazetteer entry could be linked to (CanBeLinked), recomputed
    /// on each Show.
    /// </summary>
    private HashSet<Guid> _toLink;
    private HashSet<Guid> _sameName;
    /// <summary>
    /// Built lazily by ShowOnMap and set back to null by Show, so it is rebuilt once per load from
    /// the new records.
    /// </summary>
    private PlaceLocator _locator;
    /// <summary>
    /// The settings object for the current tree, written in place by SaveOpenState; null when the
    /// database has no tree id, and then nothing is kept.
    /// </summary>
    private SavedPlaceTree _openState;
    private Guid? _openStateTree;
    /// <summary>
    /// Open state is stored as a default plus exceptions: _toggled holds the ids whose state
    /// differs from what _closedByDefault says.
    /// </summary>
    private bool _closedByDefault;
    private HashSet<Guid> _toggled;
    /// <summary>
    /// An observable list, so Open and Close can insert and remove child rows in place without
    /// replacing the whole list.
    /// </summary>
    private AvaloniaList<PlaceRow> _rows;

    /// <summary>
    /// False while the constructor runs, so restoring values from the pane and settings does not
    /// write them straight back.
    /// </summary>
    private readonly bool _remembers;

    public PlacesViewModel(PaneViewModel pane, IDatabaseService database, PlacePageSettings settings,
        Action<Action> onUiThread, Func<DialogViewModel, Task<bool>> showDialog, PlacePreferences places,
        PeopleDirectory people, DatePreferences dates, MapTiles mapTiles,
        Func<DialogViewModel, Task<bool>> showNestedDialog)
    {
        _pane = pane;
        _database = database;
        _settings = settings;
        _onUiThread = onUiThread;
        _showDialog = showDialog;
        _showNestedDialog = showNestedDialog;
        _places = places;
        _people = people;
        _dates = dates;
        // Nothing is listed until the first load, and the list reads these before then.
        _all = [];
        _rows = [];
        // The map only shows places here; its items are supplied by ShowOnMap and cleared by
        // ShowSelected.
        Map = new EventMapViewModel(database, mapTiles, onUiThread, items: MapItems.Places, places: places);
        PlaceLists = Solnolio.Core.Places.PlaceLists.All;
        Filters =
        [
            new(PlaceListFilter.All, Texts.Common.All),
            new(PlaceListFilter.ToLink, Texts.Places.FilterToLink),
            new(PlaceListFilter.SameName, Texts.Places.FilterSameName),
            new(PlaceListFilter.Unused, Texts.Places.FilterUnused),
        ];
        // The selection and the filters the pane kept come back; an unknown filter id shows all.
        _selectedId = ListIds.SelectedIn(pane, "places");
        var saved = pane.PlaceFilters;
        // Nothing is loaded to filter yet, so the restored values do not filter.
        _applying = true;
        // FilterId never returns null, so a missing saved value matches nothing and falls back to
        // the first choice, All.
        SelectedFilter = Filters.FirstOrDefault(f => FilterId(f.Value) == saved?.Filter) ?? Filters[0];
        SearchText = saved?.Search ?? "";
        _applying = false;
        // The pane's own open or closed panels win; the stored settings are the fallback.
        ShowFilters = pane.PanelOpen(PagePanel.Left, settings.ShowFilters);
        ShowDetails = pane.PanelOpen(PagePanel.Right, settings.ShowDetails);
        // A stored width that is out of range or not a number is corrected here, with the same
        // rule ResizeDetails uses.
        DetailsWidth = ClampDetailsWidth(settings.DetailsWidth);
        // Nothing is loaded yet, so the first Attach calls Reload.
        _stale = true;
        // Set last, so the values read at start-up are not written back as changes.
        _remembers = true;
    }

    private void RememberSelection()
    {
        if (_remembers) ListIds.RememberSelected(_pane, "places", _selectedId);
    }
    public SavedListPlace ListPlace(string list) => _pane.ListPlace(list);
    public void RememberScroll(string list, double x, double y) => _pane.RememberScroll(list, x, y);
    /// <summary>
    /// Maps filters to the ids stored in the pane; All and any unlisted value both give "all",
    /// which the constructor matches back.
    /// </summary>
    private static string FilterId(PlaceListFilter filter) => filter switch
    {
        PlaceListFilter.ToLink => "tolink",
        PlaceListFilter.SameName => "samename",
        PlaceListFilter.Unused => "unused",
        _ => "all",
    };
    /// <summary>
    /// Keeps the pane's saved filters in step with the page. The default state is kept as null, and
    /// the pane is only assigned when the value differs from what it holds.
    /// </summary>
    private void RememberFilters()
    {
        if (!_remembers) return;
        // Example: filter SameName with an empty search gives { Filter = "samename", Search = ""
        // }; filter All with an empty search gives null.
        var saved = SelectedFilter.Value == PlaceListFilter.All && SearchText.Length == 0
            ? null : new SavedPlaceFilters { Filter = FilterId(SelectedFilter.Value), Search = SearchText };
        if (saved == null ? _pane.PlaceFilters != null : !saved.SameAs(_pane.PlaceFilters))
            _pane.PlaceFilters = saved;
    }

    public IReadOnlyList<PlaceList> PlaceLists { get; }
    public bool CanImportAny => CanChange && PlaceLists.Count > 0;
    /// <summary>
    /// Only lists of kind "church" have a caption; any other kind gives null.
    /// </summary>
    public static string ListText(PlaceList list) => list.Kind switch
    {
        "church" => Texts.Places.ChurchList(CountryName(list.Country), list.Count),
        _ => null,
    };
    /// <summary>
    /// Falls back to the raw code when Countries has no entry for it.
    /// </summary>
    private static string CountryName(string code) => Countries.Find(code)?.English ?? code;
    private bool CanAddList(PlaceList list) => CanChange && list != null;
    [RelayCommand(CanExecute = nameof(CanAddList))]
    private async Task AddList(PlaceList list)
    {
        if (list == null || _showDialog == null) return;
        PlaceListImportResult result;
        try
        {
            Notice = null;
            result = await _database.AddPlaceListAsync(
                list.Read(), Texts.PlacesHistory.AddedChurches(CountryName(list.Country)));
        }
        catch (Exception exception) when (exception is InvalidOperationException or IOException)
        {
            await _showDialog(new MessageDialogViewModel
            {
                Title = Texts.Places.ListNotAdded,
                Message = exception.Message,
                ConfirmText = Texts.Common.Ok,
                CancelText = "",
            });
            return;
        }
        await _showDialog(new MessageDialogViewModel
        {
            Title = Texts.Places.ListAdded,
            Message = ListSummary(result),
            ConfirmText = Texts.Common.Ok,
            CancelText = "",
        });
    }
    /// <summary>
    /// Joins the sentences with a space. Example: Added 0, Existing 3 gives the "none added" text
    /// followed by the "3 existing" text; Added 5, Existing 0 gives only the "5 added" text.
    /// </summary>
    public static string ListSummary(PlaceListImportResult result)
    {
        var parts = new List<string>
        {
            result.Added == 0 ? Texts.Places.ListNoneAdded : Texts.Places.ListPlacesAdded(result.Added),
        };
        if (result.Existing > 0) parts.Add(Texts.Places.ListPlacesExisting(result.Existing));
        return string.Join(" ", parts);
    }

    public bool IsDatabaseOpen => _database.Current != null;
    public EventMapViewModel Map { get; }

    [ObservableProperty] public partial bool IsLoading { get; private set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasNotice))] public partial string Notice { get; private set; }
    public bool HasNotice => Notice != null;
    /// <summary>
    /// In tree mode every place is reachable, so only the total is shown; in list mode it is the
    /// number of matching rows out of the total.
    /// </summary>
    public string Heading => IsTree ? Texts.Places.Heading(_all.Count) : Texts.Places.HeadingFiltered(Rows.Count, _all.Count);
    public IReadOnlyList<PlaceRow> Rows => _rows;
    public bool IsTree { get; private set; }
    public bool IsEmpty => Rows.Count == 0;
    /// <summary>
    /// An empty database gets its own text whatever the filter; otherwise the text names the active
    /// filter, or the search when the filter is All.
    /// </summary>
    public string EmptyText => _all.Count == 0 ? Texts.Places.EmptyNone : SelectedFilter.Value switch
    {
        PlaceListFilter.ToLink => Texts.Places.EmptyToLink,
        PlaceListFilter.SameName => Texts.Places.EmptySameName,
        PlaceListFilter.Unused => Texts.Places.EmptyUnused,
        _ => Texts.Places.EmptySearch,
    };
    public IReadOnlyList<TreeChoice<PlaceListFilter>> Filters { get; }
    [ObservableProperty] private TreeChoice<PlaceListFilter> selectedFilter;
    [ObservableProperty] private string searchText;
    /// <summary>
    /// Trims, so a search of only spaces counts as no search, which agrees with ApplyFilters, where
    /// splitting such text yields no words.
    /// </summary>
    public bool IsFiltered => SearchText.Trim().Length > 0 || SelectedFilter.Value != PlaceListFilter.All;
    public string FilterHelp => SelectedFilter.Value switch
    {
        PlaceListFilter.ToLink => Texts.Places.HelpToLink,
        PlaceListFilter.SameName => Texts.Places.HelpSameName,
        PlaceListFilter.Unused => Texts.Places.HelpUnused,
        _ => null,
    };

    /// <summary>
    /// Every change re-evaluates the commands that act on the selected place.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(EditCommand)), NotifyCanExecuteChangedFor(nameof(DeleteCommand)), NotifyCanExecuteChangedFor(nameof(LinkCommand)), NotifyCanExecuteChangedFor(nameof(UnlinkCommand)), NotifyCanExecuteChangedFor(nameof(MergeCommand)), NotifyCanExecuteChangedFor(nameof(AddNameCommand)), NotifyCanExecuteChangedFor(nameof(AddParentCommand)), NotifyCanExecuteChangedFor(nameof(MoveUnderCommand))] private PlaceRow selectedPlace;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasDetails))] public partial PlaceDetails Details { get; private set; }
    public bool HasDetails => Details != null;
    [ObservableProperty] private bool showDetails;
    [ObservableProperty] public partial double DetailsWidth { get; private set; }
    [ObservableProperty] private bool showFilters;
    bool? IPagePanels.LeftPanelOpen => ShowFilters;
    bool? IPagePanels.RightPanelOpen => ShowDetails;
    [RelayCommand] private void ToggleFilters() => ShowFilters = !ShowFilters;
    [RelayCommand] private void ToggleDetails() => ShowDetails = !ShowDetails;
    /// <summary>
    /// The interface result reports that the toggle was handled, and both toggles always report
    /// true.
    /// </summary>
    bool IPagePanels.ToggleLeftPanel()
    {
        ToggleFilters();
        return true;
    }
    bool IPagePanels.ToggleRightPanel()
    {
        ToggleDetails();
        return true;
    }
    /// <summary>
    /// Opens the filter panel, which holds the search box; the assignment yields true, so this
    /// always returns true.
    /// </summary>
    bool IPagePanels.RevealSearch() => (ShowFilters = true) && true;

    /// <summary>
    /// Clamps the width, then writes it to both the settings and the bound property.
    /// </summary>
    public void ResizeDetails(double width) => DetailsWidth = _settings.DetailsWidth = ClampDetailsWidth(width);
    public void ResetDetailsWidth() => ResizeDetails(380);
    /// <summary>
    /// Non-finite widths (NaN, infinity) give 380; others are held to 300–760, so 900 gives 760 and
    /// 120 gives 300.
    /// </summary>
    private static double ClampDetailsWidth(double width)
        => double.IsFinite(width) ? Math.Clamp(width, 300, 760) : 380;

    /// <summary>
    /// Both filter and search changes rebuild the rows, unless _applying is set.
    /// </summary>
    partial void OnSelectedFilterChanged(TreeChoice<PlaceListFilter> value)
    {
        OnPropertyChanged(nameof(FilterHelp));
        ApplyFilters();
    }
    partial void OnSearchTextChanged(string value) => ApplyFilters();
    /// <summary>
    /// Runs for user selection only: when _applying is set the code is restoring the selection
    /// itself and _selectedId must stay as it is. A user change stores the new id, remembers it in
    /// the pane and rebuilds the details.
    /// </summary>
    partial void OnSelectedPlaceChanged(PlaceRow value)
    {
        if (_applying) return;
        _selectedId = value?.Id;
        RememberSelection();
        ShowSelected();
    }
    /// <summary>
    /// Panel state is written to settings and pane only after construction, so the restored values
    /// are not written back.
    /// </summary>
    partial void OnShowDetailsChanged(bool value)
    {
        if (!_remembers) return;
        _settings.ShowDetails = value;
        _pane.RememberPanel(PagePanel.Right, value);
    }
    partial void OnShowFiltersChanged(bool value)
    {
        if (!_remembers) return;
        _settings.ShowFilters = value;
        _pane.RememberPanel(PagePanel.Left, value);
    }
    [RelayCommand]
    private void ClearFilters()
    {
        // Both values change under _applying, so the rows are rebuilt once below instead of once
        // for each property.
        _applying = true;
        SearchText = "";
        SelectedFilter = Filters[0];
        _applying = false;
        ApplyFilters();
    }
    /// <summary>
    /// Can be called repeatedly; only the first call after a Detach subscribes. Use here and
    /// Release in Detach are kept in pairs on the people directory. The list reloads only if
    /// something changed while detached.
    /// </summary>
    public void Attach()
    {
        if (_attached) return;
        _attached = true;
        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnDatabaseChanged;
        _people?.Use();
        OnPropertyChanged(nameof(IsDatabaseOpen));
        OnPropertyChanged(nameof(CanImportAny));
        if (_stale) Reload();
    }
    /// <summary>
    /// Unsubscribes and cancels the pending load, event load and change delay, and marks the page
    /// stale so the next Attach reads fresh data.
    /// </summary>
    public void Detach()
    {
        if (!_attached) return;
        _attached = false;
        _database.DataChanged -= OnDataChanged;
        _database.CurrentChanged -= OnDatabaseChanged;
        _people?.Release();
        _stale = true;
        Cancel(ref _load);
        Cancel(ref _eventsLoad);
        Cancel(ref _changeDelay);
    }
    public void Dispose() => Detach();
    /// <summary>
    /// Replace cancels the previous delay, and the continuation runs only if the delay completes,
    /// so a cancelled wait never reloads. Reload itself is posted to the UI thread.
    /// </summary>
    private void OnDataChanged(object sender, EventArgs e)
    {
        var source = Replace(ref _changeDelay);
        Task.Delay(DataChangeDelay, source.Token).ContinueWith(_ => _onUiThread(Reload),
            source.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
    }
    /// <summary>
    /// Ids from the previous database mean nothing in the new one, so the selection is dropped
    /// before reloading; everything here runs on the UI thread.
    /// </summary>
    private void OnDatabaseChanged(object sender, EventArgs e) => _onUiThread(() =>
    {
        _selectedId = null;
        OnPropertyChanged(nameof(IsDatabaseOpen));
        OnPropertyChanged(nameof(CanImportAny));
        AddListCommand.NotifyCanExecuteChanged();
        Reload();
    });
    /// <summary>
    /// Starts loading the places, or when detached only marks the page stale. With no database open
    /// it shows an empty list straight away, keeping the previous gazetteer and formatter.
    /// </summary>
    public void Reload()
    {
        if (!_attached) { _stale = true; return; }
        _stale = false;
        // Raised before either branch, so a load already in flight is discarded even when the
        // database has just closed.
        var version = ++_version;
        if (_database.Current == null)
        {
            Cancel(ref _load);
            Show([], _gazetteer, _formatter);
            IsLoading = false;
            return;
        }
        var source = Replace(ref _load);
        IsLoading = true;
        _ = LoadAsync(version, source.Token);
    }
    /// <summary>
    /// Reads the places, the gazetteer and the formatter one after another, then applies them on
    /// the UI thread. A result or error whose version is no longer current is ignored. A cancelled
    /// read also ends in the catch, and the version check drops it when a newer Reload has started.
    /// </summary>
    private async Task LoadAsync(int version, CancellationToken cancellationToken)
    {
        try
        {
            var places = await _database.ReadPlacesAsync(cancellationToken).ConfigureAwait(false);
            var gazetteer = await PlacePreferences.PlacesAsync().ConfigureAwait(false);
            var formatter = await _places.FormatterAsync().ConfigureAwait(false);
            _onUiThread(() =>
            {
                if (version != _version) return;
                // This load has finished; the field is cleared here rather than disposed.
                _load = null;
                Notice = null;
                Show(places, gazetteer, formatter);
                IsLoading = false;
            });
        }
        catch (Exception ex)
        {
            _onUiThread(() =>
            {
                if (version != _version) return;
                _load = null;
                Notice = ex.Message;
                IsLoading = false;
            });
        }
    }
    /// <summary>
    /// Replaces all the indexes from one read. The order matters: CanBeLinked and SameNames read
    /// _gazetteer and _byId, and ReadOpenState prunes against _byId, so those must be assigned
    /// first. ToDictionary throws on duplicate ids, so ids must be unique.
    /// </summary>
    private void Show(IReadOnlyList<PlaceRecord> places, Gazetteer gazetteer, PlaceFormatter formatter)
    {
        _all = places;
        _gazetteer = gazetteer;
        _formatter = formatter;
        _byId = places.ToDictionary(p => p.Id);
        // Children of a parent that is not among the records are left out here; ApplyFilters
        // treats such places as roots.
        _children = places.Where(p => p.ParentId is { } parent && _byId.ContainsKey(parent))
            .GroupBy(p => p.ParentId!.Value)
            .ToDictionary(g => g.Key, g => g.ToList());
        var toLink = new HashSet<Guid>();
        foreach (var id in places.Where(CanBeLinked).Select(p => p.Id)) toLink.Add(id);
        _toLink = toLink;
        _sameName = SameNames(places);
        // The locator holds coordinates and names from the old records, so it is rebuilt on
        // demand.
        _locator = null;
        ReadOpenState();
        // reloadDetails forces the details to be rebuilt even when the same place stays selected,
        // since its record may have changed.
        ApplyFilters(reloadDetails: true);
    }
    /// <summary>
    /// Rebuilds the rows from the indexes, in tree mode when there are no search words and the
    /// filter is All, otherwise as a flat list. It then restores the selection by id and refreshes
    /// the derived properties.
    /// </summary>
    private void ApplyFilters(bool reloadDetails = false)
    {
        if (_applying) return;
        // Words are split on single spaces; each one must match (see Matches), and their order
        // does not matter.
        var words = SearchText.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var filter = SelectedFilter.Value;
        List<PlaceRow> rows;
        // Searching and filtering show the matches as they are. Inside
        // the tree they would show their ancestors and children too, mixed
        // together with a match that belongs elsewhere.
        if (words.Length == 0 && filter == PlaceListFilter.All)
        {
            // Clearing the search (or anything else that rebuilds the
            // list) must not hide what was selected: show the whole
            // chain from the top and keep it visible.
            if (_selectedId is { } selected && _byId.TryGetValue(selected, out var place))
                foreach (var ancestor in Chain(place).Skip(1)) SetOpen(ancestor.Id, true);
            rows = [];
            // Roots are places with no parent or with a parent that is not among the records,
            // sorted by shown name in the current culture.
            foreach (var root in _all.Where(p => p.ParentId == null || !_byId.ContainsKey(p.ParentId.Value))
                .OrderBy(SortName, StringComparer.CurrentCulture))
                AddTree(rows, root, 0, []);
        }
        else
        {
            // The filter runs on records; the search then runs on the built rows, because it also
            // matches the shown name, the names of the places around it and the other names.
            // Unused means no uses and no children. The result is sorted by name, then by the
            // places around it.
            rows = _all.Where(p => filter switch
            {
                PlaceListFilter.ToLink => _toLink.Contains(p.Id),
                PlaceListFilter.SameName => _sameName.Contains(p.Id),
                PlaceListFilter.Unused => p.Uses == 0 && !_children.ContainsKey(p.Id),
                _ => true,
            }).Select(p => Row(p, 0, true))
                .Where(r => Matches(words, r.Name, r.Around, r.OwnName, r.OtherNames))
                .OrderBy(r => r.Name, StringComparer.CurrentCulture)
                .ThenBy(r => r.Around, StringComparer.CurrentCulture).ToList();
        }
        // SelectedPlace becomes null when the kept id is not among the rows (filtered out, or
        // under a closed node), but _selectedId keeps it for the next rebuild.
        _applying = true;
        IsTree = words.Length == 0 && filter == PlaceListFilter.All;
        _rows = new AvaloniaList<PlaceRow>(rows);
        OnPropertyChanged(nameof(Rows));
        SelectedPlace = Rows.FirstOrDefault(r => r.Id == _selectedId);
        _applying = false;
        OnPropertyChanged(nameof(IsTree));
        OnPropertyChanged(nameof(Heading));
        OnPropertyChanged(nameof(IsEmpty));
        OnPropertyChanged(nameof(EmptyText));
        OnPropertyChanged(nameof(IsFiltered));
        RememberFilters();
        RememberSelection();
        // The details are kept when the same place is still selected and a reload was not asked
        // for; otherwise ShowSelected rebuilds or clears them.
        if (!reloadDetails && Details?.Id == SelectedPlace?.Id) return;
        ShowSelected();
    }
    /// <summary>
    /// Adds a row and, when it is open, its subtree. seen stops a parent cycle from repeating rows,
    /// and rows deeper than 20 are not added.
    /// </summary>
    private void AddTree(List<PlaceRow> rows, PlaceRecord place, int depth, HashSet<Guid> seen)
    {
        if (!seen.Add(place.Id) || depth > 20) return;
        var children = _children.GetValueOrDefault(place.Id);
        // A place without children is never shown as open, whatever the stored state says.
        var open = children != null && IsOpen(place.Id);
        rows.Add(Row(place, depth, false, children != null, open));
        if (open) AddChildren(rows, place, depth, seen);
    }
    /// <summary>
    /// Children are added in shown-name order, each one level deeper.
    /// </summary>
    private void AddChildren(List<PlaceRow> rows, PlaceRecord place, int depth, HashSet<Guid> seen)
    {
        foreach (var child in (_children.GetValueOrDefault(place.Id) ?? []).OrderBy(SortName, StringComparer.CurrentCulture))
            AddTree(rows, child, depth + 1, seen);
    }
    /// <summary>
    /// Example: with _closedByDefault false and _toggled = {A}, A is closed and every other parent
    /// is open; with _closedByDefault true, only A is open.
    /// </summary>
    private bool IsOpen(Guid id) => _closedByDefault == _toggled.Contains(id);
    /// <summary>
    /// Reads the stored open state from settings only when the tree id differs from the last one
    /// read, so reloads of the same tree keep the in-memory state.
    /// </summary>
    private void ReadOpenState()
    {
        var tree = _database.Current?.TreeId;
        if (tree != _openStateTree)
        {
            _openStateTree = tree;
            _openState = tree is { } t ? _settings.TreeOf(t) : null;
            _closedByDefault = _openState?.Collapsed == true;
            var toggled = new HashSet<Guid>();
            foreach (var id in _openState?.Toggled ?? []) toggled.Add(id);
            _toggled = toggled;
        }
        // A place may have gone since this was saved; forget it rather
        // than grow this forever.
        if (_toggled.RemoveWhere(id => !_byId.ContainsKey(id)) > 0) SaveOpenState();
    }
    /// <summary>
    /// Storing the default means leaving the id out of _toggled; anything else means adding it. It
    /// saves only when the set actually changed. Example: with _closedByDefault true, SetOpen(X,
    /// true) adds X.
    /// </summary>
    private void SetOpen(Guid id, bool open)
    {
        if (open == !_closedByDefault ? _toggled.Remove(id) : _toggled.Add(id)) SaveOpenState();
    }
    /// <summary>
    /// Writes into the settings object itself; with no tree id there is no object, and nothing is
    /// kept.
    /// </summary>
    private void SaveOpenState()
    {
        if (_openState != null)
        {
            _openState.Collapsed = _closedByDefault;
            _openState.Toggled = _toggled.ToList();
        }
    }
    [RelayCommand]
    private void ToggleOpen(PlaceRow row)
    {
        if (row == null || !row.HasChildren) return;
        if (row.IsOpen) Close(row); else Open(row);
    }
    /// <summary>
    /// Inserts the children's rows directly after the row instead of rebuilding the list. It is
    /// ignored outside tree mode or when the row is no longer in the list. seen starts with the
    /// row's ancestors, so a cycle cannot show one of them again below it.
    /// </summary>
    private void Open(PlaceRow row)
    {
        var at = _rows.IndexOf(row);
        if (!IsTree || at < 0 || row.IsOpen || !_byId.TryGetValue(row.Id, out var place)) return;
        SetOpen(row.Id, true);
        row.IsOpen = true;
        var rows = new List<PlaceRow>();
        AddChildren(rows, place, row.Depth, Chain(place).Select(p => p.Id).ToHashSet());
        _rows.InsertRange(at + 1, rows);
    }
    /// <summary>
    /// Removes the block of deeper rows that follows, which is exactly the row's open subtree.
    /// Example: the row at 3 with depth 1, rows 4 and 5 at depth 2, row 6 at depth 1 gives end 6,
    /// and two rows are removed.
    /// </summary>
    private void Close(PlaceRow row)
    {
        var at = _rows.IndexOf(row);
        if (!IsTree || at < 0 || !row.IsOpen) return;
        SetOpen(row.Id, false);
        row.IsOpen = false;
        var end = at + 1;
        while (end < _rows.Count && _rows[end].Depth > row.Depth) end++;
        var selected = SelectedPlace is { } s ? _rows.IndexOf(s) : -1;
        // The removal is guarded so that a selected descendant vanishing does not clear
        // _selectedId through the selection handler.
        _applying = true;
        _rows.RemoveRange(at + 1, end - at - 1);
        _applying = false;
        // A selection that was inside the closed subtree moves to the closed row; this runs
        // outside _applying, so the details follow.
        if (selected > at && selected < end) SelectedPlace = row;
    }
    /// <summary>
    /// Arrow-key style handling: a closed parent opens; an open parent moves the selection to its
    /// first child, which is the next row. It returns false when nothing applies.
    /// </summary>
    public bool OpenSelected()
    {
        if (!IsTree || SelectedPlace is not { HasChildren: true } selected) return false;
        if (!selected.IsOpen) Open(selected);
        else if (_rows.IndexOf(selected) + 1 is var next && next < _rows.Count) SelectedPlace = _rows[next];
        return true;
    }
    /// <summary>
    /// An open row closes; otherwise the selection moves to the nearest earlier row with a smaller
    /// depth, which is its parent. It returns false at a root or outside tree mode.
    /// </summary>
    public bool CloseSelected()
    {
        if (!IsTree || SelectedPlace is not { } selected) return false;
        if (selected.IsOpen) { Close(selected); return true; }
        for (var at = _rows.IndexOf(selected) - 1; at >= 0; at--)
            if (_rows[at].Depth < selected.Depth) { SelectedPlace = _rows[at]; return true; }
        return false;
    }
    [RelayCommand]
    private void ExpandAll() => SetAllOpen(true);
    [RelayCommand]
    private void CollapseAll()
    {
        if (_selectedId is { } selected && _byId.TryGetValue(selected, out var place))
            _selectedId = Chain(place)[^1].Id;
        SetAllOpen(false);
    }
    /// <summary>
    /// Sets a new default and drops all exceptions, so every node follows it.
    /// </summary>
    private void SetAllOpen(bool open)
    {
        _closedByDefault = !open;
        _toggled.Clear();
        SaveOpenState();
        ApplyFilters();
    }
    private string SortName(PlaceRecord place) => ShownName(place);
    /// <summary>
    /// An unlinked place shows its own name, and a linked country shows the formatter's name for
    /// it. A linked division shows the name of its modern counterpart, and falls back to its own
    /// name when the gazetteer has no such division or no modern one.
    /// </summary>
    private string ShownName(PlaceRecord place)
    {
        if (place.Pack is not { } reference) return place.Name;
        if (reference.IsCountry) return _formatter.CountryName(reference.Country, place.Name);
        if (_gazetteer.Division(reference) is not { } division
            || _gazetteer.Modern(reference.Country, division) is not { } modern) return place.Name;
        return Gazetteer.NameOf(modern.Country, modern.Division, _formatter.Language);
    }
    /// <summary>
    /// Flat rows get the shown names of the places above them in Around; tree rows leave it null
    /// because the tree shows them. OwnName is set only when it differs from the shown name. Other
    /// names are joined by spaces so the search can match them.
    /// </summary>
    private PlaceRow Row(
        PlaceRecord place, int depth, bool flat,
        bool hasChildren = false, bool open = false)
    {
        var name = ShownName(place);
        return new PlaceRow(place, name,
            flat ? string.Join(", ", Chain(place).Skip(1).Select(ShownName)) : null,
            place.Name == name ? null : place.Name, Kind(place), depth,
            _toLink.Contains(place.Id), _sameName.Contains(place.Id),
            string.Join(" ", place.OtherNames.Select(n => n.Name)), !flat, hasChildren, open);
    }
    /// <summary>
    /// Uses the gazetteer's lower-cased type label when the place is linked to a known division of
    /// a known type, a fixed word for countries, and the record's own type otherwise.
    /// </summary>
    private string Kind(PlaceRecord place) => place.Pack is not { } reference ? place.Type
        : reference.IsCountry ? Texts.Places.KindCountry
        : _gazetteer.Division(reference) is not { } division ? place.Type
        : _gazetteer.Type(reference.Country, division.Latest.Type)?.Label.ToLowerInvariant() ?? place.Type;
    /// <summary>
    /// The place first, then each parent up to the top, so [^1] is the topmost. It stops at a
    /// parent that is not among the records, at a repeated id (a cycle) or after 20 entries.
    /// </summary>
    private List<PlaceRecord> Chain(PlaceRecord place)
    {
        var chain = new List<PlaceRecord>();
        var seen = new HashSet<Guid>();
        for (var current = place; current != null && seen.Add(current.Id) && chain.Count < 20;
            current = current.ParentId is { } parent ? _byId.GetValueOrDefault(parent) : null)
            chain.Add(current);
        return chain;
    }
    /// <summary>
    /// The first country found going upward; within one record a linked pack's country is preferred
    /// over its country code.
    /// </summary>
    private string CountryOf(PlaceRecord place) => Chain(place)
        .Select(p => p.Pack?.Country ?? p.CountryCode).FirstOrDefault(c => c != null);
    /// <summary>
    /// Only unlinked places qualify. A root named like a country qualifies at once; any other needs
    /// a country from its chain. A gazetteer division of the same name then counts if its type fits
    /// and, when an ancestor is linked to a division, it lies within that division.
    /// </summary>
    private bool CanBeLinked(PlaceRecord place)
    {
        if (place.Pack is not null) return false;
        if (place.ParentId == null && _gazetteer.CountriesNamed(place.Name).Count > 0) return true;
        if (CountryOf(place) is not { } country) return false;
        var around = Chain(place).Skip(1).Select(p => p.Pack).FirstOrDefault(p => p != null);
        // With no type word reported, a match counts unless its latest type is in the "church"
        // hierarchy. With one, the match's types (or, when it lists none, the types of all its
        // periods) must share a type with that word.
        return _gazetteer.DivisionsNamed(country, place.Name, out var typeWord)
            .Any(match => (typeWord == null
                ? _gazetteer.Type(country, match.Division.Latest.Type)?.Hierarchy != "church"
                : (match.Types.Count > 0 ? match.Types
                    : match.Division.Periods.Select(p => p.Type).ToHashSet(StringComparer.Ordinal))
                    .Overlaps(_gazetteer.TypesOfWord(country, typeWord)))
                && (around?.Division is not { } container
                    || _gazetteer.IsWithin(country, match.Division.Id, container)));
    }
    /// <summary>
    /// Marks places that look like duplicates: siblings whose names are equal after
    /// PlaceNames.Fold, and roots that resolve to the same country, either by a country link or
    /// because their name matches exactly one country. Only groups of two or more are marked.
    /// </summary>
    private HashSet<Guid> SameNames(IReadOnlyList<PlaceRecord> places)
    {
        var linked = new HashSet<Guid>();
        foreach (var group in places.GroupBy(p => (p.ParentId, Fold: PlaceNames.Fold(p.Name)))
            .Where(g => g.Count() > 1)) linked.UnionWith(group.Select(p => p.Id));
        foreach (var group in places.Where(p => p.ParentId == null).Select(p =>
        {
            if (p.Pack is { IsCountry: true } reference) return (p.Id, Country: reference.Country);
            var countries = _gazetteer.CountriesNamed(p.Name);
            return (p.Id, Country: countries is { Count: 1 } ? countries[0].Code : null);
        }).Where(p => p.Country != null).GroupBy(p => p.Country).Where(g => g.Count() > 1))
            linked.UnionWith(group.Select(p => p.Id));
        return linked;
    }
    /// <summary>
    /// Every word must occur in at least one non-null field, ignoring case and diacritics; with no
    /// words it is always true.
    /// </summary>
    private static bool Matches(string[] words, params string[] fields) => words.All(word => fields.Any(
        field => field != null && CultureInfo.CurrentCulture.CompareInfo.IndexOf(field, word, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) >= 0));
    /// <summary>
    /// Clears the details, cancels the event load and empties the map when nothing valid is
    /// selected. Otherwise it builds the details from the record and the gazetteer, then fills the
    /// map and starts the event load.
    /// </summary>
    private void ShowSelected()
    {
        if (SelectedPlace is not { } row || !_byId.TryGetValue(row.Id, out var place))
        {
            Details = null;
            Cancel(ref _eventsLoad);
            Map.SetArea(null);
            Map.SetPlaces([]);
            return;
        }
        // The map area comes from the nearest place in the chain, starting with the place itself,
        // whose link has an area in the gazetteer.
        Map.SetArea(Chain(place).Select(p => p.Pack is { } reference ? _gazetteer.AreaOf(reference) : null).FirstOrDefault(a => a != null));
        var path = Chain(place);
        var links = path.Select(p => new PlaceLink(p.Name, p.Pack)).ToList();
        var shown = _formatter.Modern(links);
        // Within includes the place itself, so the count minus one is the number of places beneath
        // it.
        var details = new PlaceDetails(place, ShownName(place), shown.Text,
            string.Join(", ", path.Select(p => p.Name)), shown.IsUncertain, Linked(place), History(place),
            place.OtherNames.Select(n => new PlaceNameRow(n, NameKind(n.Kind), Period(n.DateValue, n.DatePhrase))).ToList(),
            Coordinates(place), Within(place).Count - 1, row.NeedsLink, row.SameName)
        {
            // A dated parent that is not among the records is shown as "?".
            Parents = [.. place.DatedParents.Select(p => new PlaceParentRow(
                p.Id, Period(p.DateValue, p.DatePhrase) ?? "", _byId.TryGetValue(p.ParentId, out var parent)
                    ? string.Join(", ", Chain(parent).Select(ShownName)) : "?"))],
            LineChoice = LineChoice(place),
            ThenAt = Then,
            Suggestion = WhereItLies(place),
        };
        Details = details;
        ShowOnMap(place);
        LoadEvents(details);
    }
    /// <summary>
    /// Puts the place and everything beneath it on the map. Coordinates come from the record, or
    /// from the gazetteer point of its link.
    /// </summary>
    private void ShowOnMap(PlaceRecord place)
    {
        if (_locator == null)
        {
            _locator = new PlaceLocator(_all.Select(p =>
            {
                GeoPoint? point = p is { Latitude: not null, Longitude: not null }
                    ? new GeoPoint(p.Latitude!.Value, p.Longitude!.Value)
                    : p.Pack is { } reference ? _gazetteer.PointOf(reference) : null;
                return new PlaceEntry(p.Id, p.ParentId, ShownName(p), [], point?.Latitude, point?.Longitude);
            }));
        }
        var places = new List<(MapEvent Place, EventLocation Where)>();
        foreach (var id in Within(place))
        {
            var p = _byId[id];
            var where = _locator.Locate(id, null);
            // Places beneath it whose location is only approximate get no location; the selected
            // place keeps an approximate one.
            if (id != place.Id && where is { IsApproximate: true }) where = null;
            places.Add((new MapEvent(id, ShownName(p), null, Kind(p), id != place.Id, false, true, null, true), where));
        }
        Map.SetPlaces(places);
    }
    private void GoTo(Guid id)
    {
        if (id == _selectedId || !_byId.ContainsKey(id)) return;
        _selectedId = id;
        // Filtered away? Clear the filters and show the whole tree.
        if (IsFiltered && !Rows.Any(r => r.Id == id))
        {
            ClearFilters();
            return;
        }
        ApplyFilters();
    }
    /// <summary>
    /// Null only when both value and phrase are null; otherwise the date formatter decides the
    /// text.
    /// </summary>
    private string Period(string value, string phrase) => value == null && phrase == null ? null : _dates.Formatter.Format(value, phrase);
    /// <summary>
    /// Offers a choice when an unlinked place sits under a division that was formed from more than
    /// one earlier division. This applies only when the place's parent is linked to a division and
    /// at least two earlier divisions started before it.
    /// </summary>
    private PlaceLineChoice LineChoice(PlaceRecord place)
    {
        if (place.Pack is not null || place.ParentId is not { } parentId
            || !_byId.TryGetValue(parentId, out var parent) || parent.Pack is not { } reference
            || reference.Division == null
            || _gazetteer.Division(reference) is not { } division) return null;
        var start = division.Periods[0].Start;
        var candidates = _gazetteer.Before(reference.Country, division)
            .Where(d => d.Division.Periods[0].Start < start).ToList();
        if (candidates.Count < 2 || start < 10101) return null;
        // Dates are yyyyMMdd keys. Example: start 18320101 gives previous 1831-12-31 and untilKey
        // 18311231, so the chosen line holds until the day before the division began.
        var previous = DateOnly.ParseExact(start.ToString(CultureInfo.InvariantCulture), "yyyyMMdd", CultureInfo.InvariantCulture).AddDays(-1);
        var untilKey = previous.Year * 10000 + previous.Month * 100 + previous.Day;
        // Recorded as changed already: the data tells which one.
        if (place.DatedParents.Any(p => p.DateMax >= untilKey - 1 && (p.DateMin ?? 0) < untilKey)) return null;
        // With coordinates, the gazetteer reports which divisions held that point at the start
        // date; without them there is no hint.
        var (gap, lay) = place is { Latitude: not null, Longitude: not null }
            ? _gazetteer.Containing(reference.Country, new GeoPoint(place.Latitude!.Value, place.Longitude!.Value), start)
            : (null, Array.Empty<PackDivision>());
        // The suggestion is a candidate of the same country that contained the place's point.
        var suggested = candidates.FirstOrDefault(d => d.Country == reference.Country
            && lay.Any(l => l.Id == d.Division.Id));
        var name = Gazetteer.NameOf(reference.Country, division, _formatter.Language);
        var names = And(candidates.Select(d => d.Division.Latest.Name));
        // The hinted question needs both a suggested division and a gap from the gazetteer;
        // otherwise the plain question is asked.
        var question = suggested == null || gap == null
            ? Texts.Places.LineQuestion(name, names, start / 10000, place.Name)
            : Texts.Places.LineQuestionHint(name, names, start / 10000, place.Name,
                suggested.Division.Latest.Name, gap.Date / 10000);
        // OrderBy on a bool puts false first, so the suggested option leads the list.
        var options = candidates.OrderBy(d => d != suggested).Select(d => new PlaceLineOption(d.Ref,
            d.Division.Latest.Name, untilKey) { IsSuggested = d == suggested }).ToList();
        return new PlaceLineChoice(question, [.. options]);
    }
    /// <summary>
    /// For an unlinked place with coordinates, suggests the deepest civil division of level 2 or
    /// more that contains its point. Only the place's own country is searched, or every country
    /// with a pack when it has none, and the first country with a match wins.
    /// </summary>
    private PlaceSuggestion WhereItLies(PlaceRecord place)
    {
        if (place is not { Pack: null, Latitude: not null, Longitude: not null }) return null;
        var point = new GeoPoint(place.Latitude!.Value, place.Longitude!.Value);
        // Only the country the place is already in, or every country
        // with a pack when it is in none.
        foreach (var country in CountryOf(place) is { } c ? [c] : _gazetteer.Packs.Select(p => p.Country).ToList())
        {
            if (_gazetteer.Containing(country, point).Item2.Where(
                    d => _gazetteer.Type(country, d.Latest.Type) is { Hierarchy: "civil", Level: >= 2 })
                .OrderByDescending(d => _gazetteer.Level(country, d)).FirstOrDefault()
                is not { } division) continue;
            var reference = new PackRef(country, division.Id);
            // Already under it, or under an older division that is it today.
            if (Chain(place).Skip(1).Any(p => p.Pack is { } pack && (pack == reference || TodayOf(pack) == reference))) return null;
            var modern = _formatter.Modern([new PlaceLink(division.Latest.Name, reference)]).Text;
            return new PlaceSuggestion(reference, division.Latest.Name, Texts.Places.SuggestMove(modern), Texts.Places.MoveUnder(division.Latest.Name));
        }
        return null;
    }
    /// <summary>
    /// The modern counterpart of a division link; null for countries or when the gazetteer knows
    /// none.
    /// </summary>
    private PackRef? TodayOf(PackRef reference)
        => !reference.IsCountry && _gazetteer.Division(reference) is { } division
            && _gazetteer.Modern(reference.Country, division) is { } modern
            ? new PackRef(modern.Country, modern.Division.Id) : null;
    [RelayCommand(CanExecute = nameof(CanChangeSelected))]
    private async Task MoveUnder()
    {
        if (Details is not { Suggestion: { } suggestion } details) return;
        await RunAsync(() => _database.MovePlaceUnderAsync(details.Id, suggestion.Reference,
            Texts.PlacesHistory.MovedUnder(details.Record.Name, suggestion.Name)));
    }
    /// <summary>
    /// Describes where the place lay in the given year. Example: year 1850 asks for the span
    /// 18500101 to 18501231. It builds the node map from every record on each call. When no place
    /// is found, the kind of gap picks the text.
    /// </summary>
    private string Then(PlaceRecord place, int year)
    {
        var nodes = _all.ToDictionary(p => p.Id, p => p.ToNode());
        var historical = _formatter.Historical(place.Id, nodes, year * 10000 + 101, year * 10000 + 1231);
        if (historical.Place is { } now)
            return now.Text + (historical.UnionWith.Count > 0
                ? " (" + Texts.Places.InUnionWith(And(historical.UnionWith.Select(c => Countries.Find(c)?.English ?? c))) + ")"
                : "");
        return historical.Gap?.Kind switch
        {
            HistoricalGapKind.NotKnown when historical.Gap.KnownFrom is { } knownFrom => Texts.Places.ThenNotKnownFrom(historical.Gap.Place, knownFrom / 10000),
            HistoricalGapKind.Ambiguous => Texts.Places.ThenAmbiguous(Or(historical.Gap.Choices.Select(c => c.Latest.Name))),
            HistoricalGapKind.SpansChange => Texts.Places.ThenSpansChange,
            _ => Texts.Places.ThenNotKnown,
        };
    }
    [RelayCommand]
    private async Task ChooseLine(PlaceLineOption option)
    {
        // The command has no CanExecute, so the change check is made here.
        if (option == null || Details is not { } details || !CanChange) return;
        await RunAsync(() => _database.ChoosePlaceLineAsync(details.Id, option.Reference,
            option.UntilKey, Texts.PlacesHistory.ChoseLine(details.Record.Name, option.Name, option.UntilKey / 10000)));
    }
    [RelayCommand(CanExecute = nameof(CanChangeSelected))]
    private async Task AddName()
    {
        // The name is added only when the dialog is confirmed.
        if (_showDialog == null || Details is not { } details) return;
        var dialog = new PlaceNameDialogViewModel(_dates)
        {
            Title = Texts.Places.AddNameTitle(details.Record.Name),
            ConfirmText = Texts.Common.Add,
        };
        if (await _showDialog(dialog))
            await RunAsync(() => _database.AddPlaceNameAsync(details.Id, dialog.ToInput(),
                Texts.PlacesHistory.AddedName(dialog.Name.Trim(), details.Record.Name)));
    }
    [RelayCommand]
    private async Task ChangeName(PlaceNameRow name)
    {
        // Same checks as ChooseLine; the dialog opens with the existing name record.
        if (name == null || _showDialog == null || Details is not { } details || !CanChange) return;
        var dialog = new PlaceNameDialogViewModel(_dates, name.Record)
        {
            Title = Texts.Places.ChangeNameTitle(details.Record.Name),
            ConfirmText = Texts.Common.Save,
        };
        if (await _showDialog(dialog))
            await RunAsync(() => _database.UpdatePlaceNameAsync(name.Id, dialog.ToInput(),
                Texts.PlacesHistory.ChangedName(dialog.Name.Trim(), details.Record.Name)));
    }
    [RelayCommand]
    private async Task DeleteName(PlaceNameRow name)
    {
        if (name == null || Details is not { } details || !CanChange) return;
        await RunAsync(() => _database.DeletePlaceNameAsync(name.Id,
            Texts.PlacesHistory.TookAwayName(name.Name, details.Record.Name)));
    }
    [RelayCommand(CanExecute = nameof(CanChangeSelected))]
    private async Task AddParent()
    {
        if (_showDialog == null || Details is not { } details) return;
        var excluded = Within(details.Record).ToHashSet();
        var dialog = new PlaceChooserDialogViewModel(
            text => MergeChoices(text, excluded), "")
        {
            Title = Texts.Places.ParentTitle(details.Record.Name),
            Help = Texts.Places.ParentHelp,
            ConfirmText = Texts.Common.Add,
            Period = new DateFieldViewModel(null, null, null, _dates.Formatter, _dates.NormalizesTypedDates)
            { Label = Texts.Places.When, Placeholder = Texts.Places.ParentPlaceholder },
        };
        if (!await _showDialog(dialog) || dialog.Selected?.Value is not Guid parent
            || dialog.Period?.ToColumns() is not { } period) return;
        await RunAsync(() => _database.AddPlaceParentAsync(details.Id, parent, period,
            Texts.PlacesHistory.AddedParent(details.Record.Name, dialog.Selected.Title)));
    }
    [RelayCommand]
    private async Task DeleteParent(PlaceParentRow row)
    {
        if (row == null || Details is not { } details || !CanChange) return;
        await RunAsync(() => _database.DeletePlaceParentAsync(row.Id,
            Texts.PlacesHistory.TookAwayParent(details.Record.Name, row.Parent)));
    }
    /// <summary>
    /// Unknown kinds are shown as variants.
    /// </summary>
    private static string NameKind(string kind) => kind switch
    {
        "historical" => Texts.Places.NameKindHistorical,
        "translation" => Texts.Places.NameKindTranslation,
        _ => Texts.Places.NameKindVariant,
    };
    private static string And(IEnumerable<string> names) => Join(names, Texts.Places.AndJoin);
    private static string Or(IEnumerable<string> names) => Join(names, Texts.Places.OrJoin);
    /// <summary>
    /// Folds the names pairwise: [A, B, C] gives pair(pair(A, B), C); one name is returned as it
    /// is, and none gives "".
    /// </summary>
    private static string Join(IEnumerable<string> names, Func<object, object, string> pair)
    {
        string joined = null;
        foreach (var name in names) joined = joined == null ? name : pair(joined, name);
        return joined ?? "";
    }
    /// <summary>
    /// At most five decimals, formatted in the current culture; 51.5 gives "51.5".
    /// </summary>
    private static string Coordinates(PlaceRecord place) => place is { Latitude: not null, Longitude: not null }
        ? $"{place.Latitude:0.#####}, {place.Longitude:0.#####}" : null;
    /// <summary>
    /// Describes a link: nothing for unlinked places, the country name for a country link, and a
    /// missing-pack text when the division or its pack is unknown. A division still current gets
    /// the plain text; one that ended gets the split text, or, when it has a modern counterpart,
    /// the ended text with that name.
    /// </summary>
    private string Linked(PlaceRecord place)
    {
        if (place.Pack is not { } reference) return null;
        if (reference.IsCountry)
            return Texts.Places.LinkedCountry(_formatter.CountryName(reference.Country, place.Name));
        if (_gazetteer.Division(reference) is not { } division || _gazetteer.Pack(reference.Country) is not { } pack)
            return Texts.Places.LinkedMissingPack(Countries.Find(reference.Country)?.English ?? reference.Country);
        var type = _gazetteer.Type(reference.Country, division.Latest.Type);
        var path = _formatter.Latest(new PlaceReading([new PlacePart(division.Latest.Name, division.Latest.Name, reference, division.Latest.Type)])).Parts.Skip(1);
        var name = Gazetteer.NameOf(reference.Country, division, _formatter.Language);
        var kind = (type?.English ?? division.Latest.Type).ToLowerInvariant();
        var chain = string.Join(", ", path);
        if (division.Current != null)
            return Texts.Places.Linked(name, kind, chain, pack.Country, pack.Version);
        var today = _gazetteer.Modern(reference.Country, division);
        return today == null
            ? Texts.Places.LinkedSplit(name, kind, chain, pack.Country, pack.Version, division.Latest.End / 10000)
            : Texts.Places.LinkedEnded(name, kind, chain, pack.Country, pack.Version, division.Latest.End / 10000,
                Gazetteer.NameOf(today.Country, today.Division, _formatter.Language));
    }
    private IReadOnlyList<PlaceHistoryRow> History(PlaceRecord place)
    {
        // Only links to a known division have history; anything else gives no rows.
        if (place.Pack is not { Division: { } } reference || _gazetteer.Division(reference) is not { } division)
            return [];
        var rows = new List<PlaceHistoryRow>();
        rows.AddRange(division.Periods.Select(p =>
        {
            var type = _gazetteer.Type(reference.Country, p.Type)?.Label ?? p.Type;
            var part = p.Parent == null ? null : _gazetteer.Division(new PackRef(reference.Country, p.Parent));
            // The parent's name is taken from its last period that overlaps this one, with open
            // ends treated as int.MaxValue; when none overlaps, its latest name is used.
            var parent = part?.Periods.LastOrDefault(a => a.Start <= (p.End ?? int.MaxValue) && a.End.GetValueOrDefault(int.MaxValue) >= p.Start)?.Name
                ?? part?.Latest.Name;
            return new PlaceHistoryRow(Years(p.Start, p.End), p.Name,
                parent == null ? type : Texts.Places.TypeIn(type, parent));
        }));
        return rows;
    }
    /// <summary>
    /// Date keys are yyyyMMdd, so 18320101 with no end gives "1832–".
    /// </summary>
    private static string Years(int start, int? end)
        => $"{start / 10000}–{(end == null ? "" : (end.Value / 10000).ToString(CultureInfo.CurrentCulture))}";
    /// <summary>
    /// Breadth-first list of the place and every place beneath it, the place first. seen skips ids
    /// reached twice, and the walk stops at 50,000 entries.
    /// </summary>
    private List<Guid> Within(PlaceRecord place)
    {
        var found = new List<Guid>();
        var queue = new Queue<Guid>([place.Id]);
        var seen = new HashSet<Guid>();
        while (queue.Count > 0 && found.Count < 50_000)
        {
            var id = queue.Dequeue();
            if (!seen.Add(id)) continue;
            found.Add(id);
            foreach (var child in _children.GetValueOrDefault(id) ?? []) queue.Enqueue(child.Id);
        }
        return found;
    }
    /// <summary>
    /// Cancels any earlier event load and starts one for the place and everything beneath it.
    /// </summary>
    private void LoadEvents(PlaceDetails details)
    {
        var version = ++_eventsVersion;
        var source = Replace(ref _eventsLoad);
        var places = Within(details.Record);
        _ = LoadEventsAsync(details, places, version, source.Token);
    }
    private async Task LoadEventsAsync(PlaceDetails details, IReadOnlyList<Guid> places, int version, CancellationToken cancellationToken)
    {
        try
        {
            var events = await _database.ReadPlaceEventsAsync(places, cancellationToken).ConfigureAwait(false);
            _onUiThread(() =>
            {
                // Dropped when a newer event load started, or when the details shown are no longer
                // these.
                if (version != _eventsVersion || Details != details) return;
                details.SetEvents(events.Events.Select(e => EventRow(e, details.Id)).ToList(), events.Total);
            });
        }
        catch (Exception exception)
        {
            if (version != _eventsVersion) return;
            _onUiThread(() => Notice = exception.Message);
        }
    }
    /// <summary>
    /// Persons not found in the directory are left out. The first person found is the link target,
    /// and all found names are joined. The place name is shown only when the event is at a place
    /// beneath the selected one.
    /// </summary>
    private PlaceEventRow EventRow(PlaceEventRecord e, Guid placeId)
    {
        var people = e.Persons.Select(id => (id, _people?.Find(id)?.Name))
            .Where(p => p.Item2 != null).ToList();
        var place = e.PlaceId != placeId && _byId.TryGetValue(e.PlaceId, out var other) ? ShownName(other) : null;
        return new PlaceEventRow(e.EventId, e.TypeName, _dates.Formatter.Format(e.DateValue, e.DatePhrase) ?? "",
            people.Count > 0 ? people[0].id : null, people.Count > 0 ? And(people.Select(p => p.Item2 ?? "")) : "", place);
    }
    [RelayCommand]
    private void OpenPerson(Guid? personId)
    {
        if (personId is not { } id) return;
        _pane.ShowRecord(id);
        _pane.Section = AppSection.Person;
    }
    /// <summary>
    /// Changes need both a dialog to ask with and an open database.
    /// </summary>
    private bool CanChange => _showDialog != null && IsDatabaseOpen;
    private bool CanChangeSelected() => CanChange && SelectedPlace != null;
    /// <summary>
    /// Unlink applies only to a place that is linked.
    /// </summary>
    private bool CanUnlink() => CanChangeSelected() && SelectedPlace.Record.Pack is not null;
    [RelayCommand(CanExecute = nameof(CanChangeSelected))]
    private async Task Link()
    {
        if (_showDialog == null || SelectedPlace is not { } row || !_byId.TryGetValue(row.Id, out var place)) return;
        // A place without a parent is offered countries too; any other
        // is searched for within its own country.
        var country = CountryOf(place);
        // A country of null makes LinkChoices offer countries and search every pack; this holds
        // for roots and for places whose chain has no country.
        var dialog = new PlaceChooserDialogViewModel(t => LinkChoices(t, place.ParentId == null ? null : country), place.Name)
        {
            Title = Texts.Places.LinkTitle(place.Name), Help = Texts.Places.LinkHelp, ConfirmText = Texts.Places.Link,
        };
        if (!await _showDialog(dialog) || dialog.Selected?.Value is not PackRef reference) return;
        await RunAsync(async () =>
        {
            var keep = await _database.LinkPlaceAsync(place.Id, reference,
                Texts.PlacesHistory.Linked(place.Name, dialog.Selected.Title));
            // The database call returns the id to select afterwards.
            _selectedId = keep;
        });
    }
    /// <summary>
    /// Countries come first when no country is given: those the gazetteer matches by name, then
    /// those with any name starting with the folded text, without repeats and at most 10. Then up
    /// to 50 gazetteer divisions follow.
    /// </summary>
    private IReadOnlyList<PlaceChooserRow> LinkChoices(string text, string country)
    {
        var rows = new List<PlaceChooserRow>();
        if (country == null)
        {
            rows.AddRange(_gazetteer.CountriesNamed(text).Concat(Countries.All.Where(c => c.AllNames.Any(
                    name => PlaceNames.Fold(name).StartsWith(PlaceNames.Fold(text), StringComparison.Ordinal)))).Distinct().Take(10).Select(c =>
                new PlaceChooserRow(new PackRef(c.Code, null), c.Name(_formatter.Language), Texts.Places.KindCountry)));
        }
        foreach (var (pack, division) in _gazetteer.Search(text, country, 50))
        {
            var reference = new PackRef(pack.Country, division.Id);
            var current = _formatter.Latest(new PlaceReading([new PlacePart(division.Latest.Name,
                division.Latest.Name, reference, division.Latest.Type)])).Text;
            // The current name is what is shown; the name it has
            // historically is what tells two of them apart.
            var type = _gazetteer.Type(pack.Country, division.Latest.Type)?.Label.ToLowerInvariant() ?? division.Latest.Type;
            var before = division.Periods.Select(p => p.Name).Distinct()
                .Where(n => n != division.Latest.Name).ToList();
            var hint = before.Count > 0
                ? Texts.Places.ChooserHintEarlier(type, Years(division.Periods[0].Start, division.Latest.End), string.Join(", ", before))
                : Texts.Places.ChooserHint(type, Years(division.Periods[0].Start, division.Latest.End));
            rows.Add(new PlaceChooserRow(reference, current, hint));
        }
        return rows;
    }
    [RelayCommand(CanExecute = nameof(CanUnlink))]
    private async Task Unlink()
    {
        if (SelectedPlace is not { } row) return;
        await RunAsync(() => _database.UnlinkPlaceAsync(row.Id, Texts.PlacesHistory.Unlinked(row.Record.Name)));
    }
    [RelayCommand(CanExecute = nameof(CanChangeSelected))]
    private async Task Merge()
    {
        if (_showDialog == null || SelectedPlace is not { } row || !_byId.TryGetValue(row.Id, out var place)) return;
        // Not itself, nor any of the places inside it or over it.
        var excluded = Within(place).Concat(Chain(place).Select(p => p.Id)).ToHashSet();
        var dialog = new PlaceChooserDialogViewModel(t => MergeChoices(t, excluded), place.Name)
        {
            Title = Texts.Places.MergeTitle(place.Name), Help = Texts.Places.MergeHelp, ConfirmText = Texts.Common.Merge,
        };
        if (!await _showDialog(dialog) || dialog.Selected?.Value is not Guid keep) return;
        await RunAsync(async () =>
        {
            await _database.MergePlacesAsync(keep, [place.Id], Texts.PlacesHistory.Merged(place.Name, dialog.Selected.Title));
            _selectedId = keep;
        });
    }
    /// <summary>
    /// Filters the records by the typed words and puts suspected duplicates first, since false
    /// sorts before true. Ties are ordered by name, and at most 200 rows are returned. The hint
    /// joins the places around it and the uses with " · ", skipping empty parts.
    /// </summary>
    private IReadOnlyList<PlaceChooserRow> MergeChoices(string text, HashSet<Guid> excluded)
    {
        var words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        return _all.Where(p => !excluded.Contains(p.Id)).Select(p => Row(p, 0, true))
            .Where(r => Matches(words, r.Name, r.OwnName, r.Around, r.OtherNames))
            // The groups that need joining are the easiest to find.
            .OrderBy(r => !_sameName.Contains(r.Id))
            .ThenBy(r => r.Name, StringComparer.CurrentCulture).Take(200)
            .Select(r => new PlaceChooserRow(r.Id, r.Name, string.Join(" · ",
                new[] { r.Around, r.Uses }.Where(s => !string.IsNullOrEmpty(s)))))
            .ToList();
    }
    [RelayCommand(CanExecute = nameof(CanChangeSelected))]
    private async Task Edit()
    {
        if (_showDialog == null || SelectedPlace is not { } row || !_byId.TryGetValue(row.Id, out var place)) return;
        var path = Chain(place);
        var dialog = new PlaceEditDialogViewModel(place)
        {
            Title = Texts.Places.EditTitle(place.Name), ConfirmText = Texts.Common.Save, ShowNested = _showNestedDialog,
            ShownName = ShownName(place),
            Around = string.Join(", ", path.Skip(1).Select(ShownName)),
            CountryCode = path.Select(p => p.CountryCode ?? p.Pack?.Country).LastOrDefault(c => c != null),
        };
        if (!await _showDialog(dialog)) return;
        await RunAsync(() => _database.UpdatePlaceAsync(place.Id, dialog.ToInput(), Texts.PlacesHistory.Changed(place.Name)));
    }
    [RelayCommand(CanExecute = nameof(CanChangeSelected))]
    private async Task Delete()
    {
        if (_showDialog == null || SelectedPlace is not { } row) return;
        var confirm = new MessageDialogViewModel { Title = Texts.Places.DeleteTitle(row.Record.Name), Message = Texts.Places.DeleteMessage, ConfirmText = Texts.Common.Delete, IsDestructive = true };
        if (await _showDialog(confirm))
            await RunAsync(() => _database.DeletePlaceAsync(row.Id, Texts.PlacesHistory.Deleted(row.Record.Name)));
    }
    /// <summary>
    /// Clears the notice, then runs the change. InvalidOperationException and IOException become
    /// the notice; any other exception propagates to the command.
    /// </summary>
    private async Task RunAsync(Func<Task> action)
    {
        try
        {
            Notice = null;
            await action();
        }
        catch (Exception exception) when (exception is InvalidOperationException or IOException) { Notice = exception.Message; }
    }
    /// <summary>
    /// Cancels and disposes the old source, then stores and returns a fresh one in the same field.
    /// </summary>
    private static CancellationTokenSource Replace(ref CancellationTokenSource source)
    {
        Cancel(ref source);
        source = new CancellationTokenSource();
        return source;
    }
    /// <summary>
    /// Leaves the field null, so a second call does nothing.
    /// </summary>
    private static void Cancel(ref CancellationTokenSource source)
    {
        source?.Cancel();
        source?.Dispose();
        source = null;
    }
}
