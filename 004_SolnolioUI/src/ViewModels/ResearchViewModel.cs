/*
 * Drives the research-task page, which shows a list or a board of tasks read from the open
 * database. Attach subscribes to database events, and Reload starts an async read. A version
 * number drops stale results, and the catalog comes back on the UI thread, where it becomes filter
 * counts and rows. A second async load then fetches gap verdicts for each task's goal person and
 * rebuilds the rows with them. Filters, search, sort and the person filter all pass through
 * ApplyFilters. The _applying flag silences change handlers while the page sets its own values, so
 * batched changes refilter once and selections the page sets itself are not taken as user choices.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

public sealed partial class ResearchViewModel : ViewModelBase, IDisposable, IPagePanels, IListPlaces
{
    /// <summary>
    /// Quiet period after the last data change before a reload starts: three changes 50 ms apart
    /// cause one reload, 150 ms after the third.
    /// </summary>
    private static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(150);

    private readonly PaneViewModel _pane;
    private readonly IDatabaseService _database;
    private readonly ResearchPageSettings _settings;
    private readonly Action<Action> _onUiThread;
    private readonly ResearchTaskActions? _actions;
    private readonly Func<DateOnly> _today;

    /// <summary>
    /// Set between Attach and Detach. Reload only loads while attached; otherwise it just marks the
    /// page stale.
    /// </summary>
    private bool _attached;
    /// <summary>
    /// Starts true, so the first Attach loads. Detach sets it again, so the next Attach reloads
    /// anything missed while away.
    /// </summary>
    private bool _stale = true;
    /// <summary>
    /// Bumped by each Reload. A finished load whose version no longer matches is discarded, so only
    /// the newest read is shown.
    /// </summary>
    private int _version;
    private CancellationTokenSource? _load;
    private CancellationTokenSource? _changeDelay;
    /// <summary>
    /// Re-entrancy guard: while true, ApplyFilters, OnSelectedTaskChanged, OnBoardSelected and
    /// OnDetailsStatusChanged ignore the changes the page itself is making.
    /// </summary>
    private bool _applying;
    /// <summary>
    /// Id of the task to keep selected across rebuilds. It can outlive the row when filters hide
    /// it, so the task is reselected once it shows again.
    /// </summary>
    private Guid? _selectedId;

    private ResearchTaskCatalog _catalog = ResearchTaskCatalog.Empty;
    /// <summary>
    /// Rows built from the last catalog and gaps, kept so that refiltering without build reuses
    /// them instead of rebuilding every row.
    /// </summary>
    private List<ResearchTaskRow>? _allRows;
    /// <summary>
    /// Same stale-result guard as _version, but for the gap load, which runs after each catalog.
    /// </summary>
    private int _gapsVersion;
    private CancellationTokenSource? _gapsLoad;
    private IReadOnlyDictionary<Guid, IReadOnlyList<ResearchGap>> _gaps =
        new Dictionary<Guid, IReadOnlyList<ResearchGap>>();
    /// <summary>
    /// Record ids shown in this pane and the pane beside it, which the OnlyPersons filter matches
    /// tasks against.
    /// </summary>
    private HashSet<Guid> _persons = [];
    private PaneViewModel? _beside;
    /// <summary>
    /// Stays false until the end of the constructor, so restoring panels, filters and selection
    /// there writes nothing back to settings or the pane.
    /// </summary>
    private readonly bool _remembers;
    /// <summary>
    /// Without actions, event type codes are shown as the raw code itself.
    /// </summary>
    private Func<string, string> EventTypeName => _actions?.EventTypeName ?? (code => code);

    [ObservableProperty] public partial bool IsLoading { get; private set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasNotice))] public partial string? Notice { get; private set; }
    public bool HasNotice => Notice is not null;
    public IReadOnlyList<ResearchTaskRow> Rows { get; private set; } = [];

    public IReadOnlyList<TreeChoice<ResearchLayout>> Layouts { get; }
    /// <summary>One column for every status a task can stand in, first board header and standing.</summary>
    public IReadOnlyList<ResearchBoardColumn> BoardColumns { get; private set; } = [];

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsList)), NotifyPropertyChangedFor(nameof(IsBoard))]
    private TreeChoice<ResearchLayout> selectedLayout;

    public bool IsList => SelectedLayout.Value == ResearchLayout.List;
    public bool IsBoard => SelectedLayout.Value == ResearchLayout.Board;

    /// <summary>
    /// Uses the filtered form when filters hide tasks, e.g. 4 shown of 10 gives HeadingFiltered(4,
    /// 10); with all 10 shown, Heading(10).
    /// </summary>
    public string Heading => Rows.Count != _catalog.Tasks.Count
        ? Texts.Research.HeadingFiltered(Rows.Count, _catalog.Tasks.Count)
        : Texts.Research.Heading(_catalog.Tasks.Count);


    public bool IsEmpty => Rows.Count == 0;
    /// <summary>
    /// Tells apart a database with no tasks at all from filters that hide every task.
    /// </summary>
    public string EmptyText => _catalog.Tasks.Count == 0 ? Texts.Research.EmptyNone : Texts.Research.EmptyFilters;

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(EditCommand), nameof(DeleteCommand), nameof(AddNoteCommand))]
    private ResearchTaskRow? selectedTask;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasDetails))]
    public partial ResearchTaskDetails? Details { get; private set; }

    public bool HasDetails => Details is not null;

    public IReadOnlyList<TreeChoice<string>> DetailsStatuses { get; }

    [ObservableProperty]
    private TreeChoice<string>? detailsStatus;

    [ObservableProperty] private bool showDetails;
    [ObservableProperty] public partial double DetailsWidth { get; private set; }
    [ObservableProperty] private bool showFilters;
    [ObservableProperty] public partial ResearchSort Sort { get; private set; }
    [ObservableProperty] public partial bool SortDescending { get; private set; }

    [ObservableProperty] private string searchText = "";
    public IReadOnlyList<ResearchFilter> StatusFilters { get; }
    public IReadOnlyList<ResearchFilter> PriorityFilters { get; }

    [ObservableProperty] private bool onlyPersons;
    [ObservableProperty] public partial bool CanFilterByPersons { get; private set; }
    [ObservableProperty] private string personsText = Texts.Research.OnlyPersonInView;

    public string PersonsTip => CanFilterByPersons ? Texts.Research.OnlyForTip : Texts.Research.OnlyForDisabledTip;

    /// <summary>
    /// Search text of only spaces does not count as filtering.
    /// </summary>
    public bool IsFiltered => SearchText.Trim().Length > 0
        || StatusFilters.Any(f => f.IsChecked)
        || PriorityFilters.Any(f => f.IsChecked)
        || OnlyPersons;

    bool? IPagePanels.LeftPanelOpen => ShowFilters;
    bool? IPagePanels.RightPanelOpen => ShowDetails;

    public ResearchViewModel(
        PaneViewModel pane,
        IDatabaseService database,
        ResearchPageSettings settings,
        Action<Action> onUiThread,
        Func<DialogViewModel, Task<bool>>? showDialog = null,
        Func<DateOnly>? today = null)
    {
        _pane = pane;
        _database = database;
        _settings = settings;
        _onUiThread = onUiThread;
        // The clock can be injected; by default it is the local date now.
        _today = today ?? (() => DateOnly.FromDateTime(DateTime.Now));
        // Without a dialog callback there are no actions, and every add, edit, delete and status
        // change becomes a no-op.
        _actions = showDialog is null ? null : new ResearchTaskActions(database, onUiThread, showDialog);
        _selectedId = ListIds.SelectedIn(pane, "tasks");

        ShowFilters = pane.PanelOpen(PagePanel.Left, settings.ShowFilters);
        ShowDetails = pane.PanelOpen(PagePanel.Right, settings.ShowDetails);
        DetailsWidth = ClampDetailsWidth(settings.DetailsWidth);
        // Setting parse is case-insensitive; unknown or missing text falls back to sorting by
        // Updated.
        Sort = Enum.TryParse(settings.Sort, true, out ResearchSort sort) ? sort : ResearchSort.Updated;
        SortDescending = settings.SortDescending;

        Layouts = [
            new TreeChoice<ResearchLayout>(ResearchLayout.List, Texts.Research.LayoutList),
            new TreeChoice<ResearchLayout>(ResearchLayout.Board, Texts.Research.LayoutBoard),
        ];
        StatusFilters = [.. ResearchTaskStatuses.All.Select(s => Filter(s, ResearchTaskStatuses.Name(s)))];
        PriorityFilters = [.. ResearchTaskPriorities.All.Select(p => Filter(p, ResearchTaskPriorities.Name(p)))];
        DetailsStatuses = [.. ResearchTaskStatuses.All
            .Select(s => new TreeChoice<string>(s, ResearchTaskStatuses.Name(s)))];
        // Matches the saved view name case-insensitively; anything else falls back to the first
        // layout, List.
        SelectedLayout = Layouts.FirstOrDefault(l =>
            l.Value.ToString().Equals(settings.View, StringComparison.OrdinalIgnoreCase)) ?? Layouts[0];

        //person filter state, set before the first build so one build carries it
        var saved = pane.ResearchFilters;
        // Restoring under _applying turns each property change's ApplyFilters into a no-op.
        // Nothing is built until the first load's Show.
        if (saved is not null)
        {
            _applying = true;
            SearchText = saved.Search;
            foreach (var f in StatusFilters) f.IsChecked = saved.Statuses.Contains(f.Key);
            foreach (var f in PriorityFilters) f.IsChecked = saved.Priorities.Contains(f.Key);
            OnlyPersons = saved.OnlyPersons;      //fires build:false here, _persons filled next
            _applying = false;
        }
        _pane.PropertyChanged += OnPaneChanged;
        // Watches the side pane too, so its record changes update the person filter.
        WatchBeside(_pane.Beside);
        UpdatePersons();    //once; the side's own record follows after its window is built
        _remembers = true;
    }

    private void RememberSelection()
    {
        // Writes only after construction, so the selection read from the pane is not written
        // straight back.
        if (_remembers) ListIds.RememberSelected(_pane, "tasks", _selectedId);
    }

    public SavedListPlace ListPlace(string list) => _pane.ListPlace(list);
    public void RememberScroll(string list, double x, double y) => _pane.RememberScroll(list, x, y);

    private void RememberFilters()
    {
        if (!_remembers) return;
        var filters = new SavedResearchFilters
        {
            Search = SearchText,
            Statuses = [.. StatusFilters.Where(f => f.IsChecked).Select(f => f.Key)],
            Priorities = [.. PriorityFilters.Where(f => f.IsChecked).Select(f => f.Key)],
            OnlyPersons = OnlyPersons,
        };
        // A filter set equal to the defaults is stored as null. The pane is only written when the
        // value actually differs, e.g. clearing all filters when nothing was saved writes nothing.
        var memory = filters.SameAs(new()) ? null : filters;
        if (memory is null ? _pane.ResearchFilters is not null : !memory.SameAs(_pane.ResearchFilters))
            _pane.ResearchFilters = memory;
    }

    public bool IsDatabaseOpen => _database.Current is not null;
    

    private ResearchFilter Filter(string key, string name)
    {
        var filter = new ResearchFilter(key, name);
        // Each checkbox toggle refilters the existing rows. Under _applying this is skipped, so a
        // batch refilters once at the end.
        filter.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(ResearchFilter.IsChecked)) ApplyFilters(build: false);
        };
        return filter;
    }

    //UpdatePersons here and on the peer's field changes, both gated on a name actually moving
    private void OnPaneChanged(object? sender, PropertyChangedEventArgs? e)
    {
        if (e?.PropertyName == nameof(PaneViewModel.Beside))
        {
            // Moves the subscription from the old side pane to the new one before recomputing
            // persons.
            WatchBeside(_pane.Beside);      //its own window is built after its field is set
            UpdatePersons();
        }
        else if (e?.PropertyName is nameof(PaneViewModel.RecordId)
            or nameof(PaneViewModel.RecordTitle)) UpdatePersons();
    }

    private void OnBesideChanged(object? sender, PropertyChangedEventArgs? e)
    {
        if (e?.PropertyName is nameof(PaneViewModel.RecordId)
            or nameof(PaneViewModel.RecordTitle)) UpdatePersons();
    }

    private void WatchBeside(PaneViewModel? beside)
    {
        // Unsubscribing the previous pane first keeps one handler per pane; passing null, as
        // Dispose does, just detaches.
        if (_beside is not null) _beside.PropertyChanged -= OnBesideChanged;
        _beside = beside;
        if (_beside is not null) _beside.PropertyChanged += OnBesideChanged;
    }

    private void UpdatePersons()
    {
        // Gathers this pane and its side pane, skipping a missing side and any pane with no record
        // shown.
        var shown = new[] { _pane, _pane.Beside }.OfType<PaneViewModel>()
            .Where(p => p.RecordId is not null).ToList();
        var ids = shown.Select(p => p.RecordId!.Value).ToHashSet();
        // One title per record id, so the same person open in both panes is named once, and
        // missing titles are dropped.
        var names = shown.GroupBy(p => p.RecordId).Select(g => g.First().RecordTitle)
            .OfType<string>().Distinct().ToList();
        PersonsText = names.Count == 0 ? Texts.Research.OnlyPersonInView
            : Texts.Research.OnlyFor(ResearchTaskText.And(names));
        // Label and tip are refreshed every call, even when the id set is unchanged.
        CanFilterByPersons = ids.Count > 0;
        OnPropertyChanged(nameof(PersonsTip));
        // Refilters only when the set of ids changed and the person filter is on. A title-only
        // change updates the text alone.
        if (ids.SetEquals(_persons)) return;
        _persons = ids;
        if (OnlyPersons) ApplyFilters(build: false);
    }

    public void Attach()
    {
        // Repeated calls are harmless; handlers are added only once.
        if (_attached) return;
        _attached = true;
        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnDatabaseChanged;
        OnPropertyChanged(nameof(IsDatabaseOpen));
        // Loads only when something was missed, so reattaching to an up-to-date page costs
        // nothing.
        if (_stale) Reload();
    }

    public void Detach()
    {
        if (!_attached) return;
        _attached = false;
        _database.DataChanged -= OnDataChanged;
        _database.CurrentChanged -= OnDatabaseChanged;
        // Pending loads and the debounce are cancelled, and the page reloads when attached again.
        _stale = true;
        Cancel(ref _load);
        Cancel(ref _changeDelay);
        Cancel(ref _gapsLoad);
    }

    public void Dispose()
    {
        Detach();
        _pane.PropertyChanged -= OnPaneChanged;
        WatchBeside(null);
    }

    private void OnDataChanged(object? sender, EventArgs e)
    {
        //People edit under their own pages, the catalog and then the gaps under it follow.
        var delay = Replace(ref _changeDelay);
        Task.Delay(DataChangeDelay, delay.Token).ContinueWith(_ => _onUiThread(Reload), delay.Token,
            TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
    }

    private void OnDatabaseChanged(object? sender, EventArgs e)
    {
        _onUiThread(() =>
        {
            // A newly current database starts with no remembered selection.
            _selectedId = null;
            OnPropertyChanged(nameof(IsDatabaseOpen));
            Reload();
        });
    }

    public void Reload()
    {
        if (!_attached)
        {
            _stale = true;
            return;
        }
        _stale = false;
        var version = ++_version;
        // With no database open, a pending read is dropped and the empty catalog is shown at once,
        // without going async.
        if (_database.Current is null)
        {
            Cancel(ref _load);
            Show(ResearchTaskCatalog.Empty);
            IsLoading = false;
            return;
        }
        var token = Replace(ref _load);
        IsLoading = true;
        // Not awaited; LoadAsync reports back through the UI-thread callback and checks the
        // version it was given.
        _ = LoadAsync(version, token.Token);
    }

    private async Task LoadAsync(int version, CancellationToken cancellationToken)
    {
        try
        {
            var catalog = await _database.ReadResearchTasksAsync(cancellationToken).ConfigureAwait(false);
            // Event type names are made ready before rows are built, so rows can show names rather
            // than codes.
            if (_actions is not null) await _actions.EnsureEventTypesAsync(cancellationToken).ConfigureAwait(false);
            _onUiThread(() =>
            {
                // A newer Reload has started since this read began, so this result is dropped.
                if (version != _version) return;
                _load = null;
                Notice = null;
                Show(catalog);
                IsLoading = false;
                // Gaps load only after the catalog is shown, since they are keyed by the catalog's
                // goal persons.
                LoadGaps();
            });
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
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

    private void Show(ResearchTaskCatalog catalog)
    {
        _catalog = catalog;
        // Counts come from the whole catalog, not the filtered rows, so each box shows how many
        // tasks it would match.
        foreach (var filter in StatusFilters)
            filter.Count = catalog.Tasks.Count(t => t.Status == filter.Key);
        foreach (var filter in PriorityFilters)
            filter.Count = catalog.Tasks.Count(t => t.Priority == filter.Key);
        // The catalog is new, so rows are rebuilt rather than refiltered.
        ApplyFilters(build: true);
    }

    /// <summary>The persons page's verdicts for the persons the tasks look after, one load
    /// per distinct goal. A save during one stale result, the next DataChanged starts over.</summary>
    private void LoadGaps()
    {
        if (!_attached || _database.Current is null) return;
        // One entry per distinct goal person. Tasks without a goal person take no part in the gap
        // lookup.
        var persons = _catalog.Tasks.Where(t => t.GoalPersonId is not null)
            .Select(t => t.GoalPersonId!.Value).Distinct().ToList();
        var version = ++_gapsVersion;
        // With no goal persons, any running gap load is cancelled and the verdicts are emptied.
        if (persons.Count == 0)
        {
            Cancel(ref _gapsLoad);
            _gaps = new Dictionary<Guid, IReadOnlyList<ResearchGap>>();
            return;
        }
        var cancel = Replace(ref _gapsLoad);
        _ = LoadGapsAsync(persons, version, cancel.Token);
    }

    private async Task LoadGapsAsync(IReadOnlyList<Guid> persons, int version, CancellationToken cancellationToken)
    {
        try
        {
            // The date comes from the injected clock, so the verdicts can be tested against a
            // fixed day.
            var today = ResearchSuggestions.Today(_today());
            var facts = await _database.ReadResearchFactsAsync(persons, cancellationToken).ConfigureAwait(false);
            var coverage = await _database.ReadSourceCoverageAsync(cancellationToken).ConfigureAwait(false);
            // Each person's list holds the Find verdicts first, then the Fields ones.
            var gaps = facts.ToDictionary(f => f.PersonId,
                f => (IReadOnlyList<ResearchGap>)[.. ResearchGaps.Find(f, today, coverage), .. ResearchGaps.Fields(f)]);
            _onUiThread(() =>
            {
                if (version != _gapsVersion) return;
                _gapsLoad = null;
                _gaps = gaps;
                // Rows are rebuilt so each row's LooksResolved reflects the new verdicts.
                ApplyFilters(build: true);
            });
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            //The goal names still stand, only the look-fors stay as they were
            _onUiThread(() =>
            {
                if (version != _gapsVersion) return;
                _gapsLoad = null;
                // The error shows as the notice, while _gaps keeps the earlier verdicts.
                Notice = ex.Message;
            });
        }
    }

    /// <summary>The looks-for we might know have run out: the task's goal names a gap verdict
    /// (with it source, if it cites one) and that verdict is no longer open. We don't know,
    /// and never say so: a name with no verdict, or a task that isn't open, stays as it is.</summary>
    private bool LooksResolved(ResearchTaskEntry task)
        => task.GoalPersonId is { } person && _gaps.TryGetValue(person, out var gaps)
           && ResearchSuggestions.LooksResolved(task.GoalKey, task.IsOpen, gaps);

    /// <summary>Filters and sorts the tasks into the list and the board, keeping the selection
    /// where it still shows. With build the rows are made anew from the catalog and the gaps;
    /// otherwise the rows already made are filtered again.</summary>
    private void ApplyFilters(bool build)
    {
        // Restoring or clearing several filters at once refilters only after the last of them.
        if (_applying) return;
        // Also builds on the first call with no cached rows, even when build is false.
        if (build || _allRows is null)
            _allRows = [.. _catalog.Tasks.Select(t => new ResearchTaskRow(t, _catalog.Names, EventTypeName, LooksResolved(t)))];
        // Search splits on spaces. Every word must match somewhere, and an empty search keeps all
        // rows.
        var words = SearchText.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var statuses = StatusFilters.Where(f => f.IsChecked).Select(f => f.Key).ToHashSet();
        var priorities = PriorityFilters.Where(f => f.IsChecked).Select(f => f.Key).ToHashSet();
        // No box ticked in a group means that group keeps every task.
        Rows = [.. Sorted(_allRows.Where(r =>
            (statuses.Count == 0 || statuses.Contains(r.Entry.Status))
            && (priorities.Count == 0 || priorities.Contains(r.Entry.Priority))
            && (!OnlyPersons || r.Entry.Concerns(_persons))
            && Matches(words, r.Title, r.Entry.Description, r.AboutAll)))];
        // Columns come from the filtered, sorted rows, one per status in ResearchTaskStatuses.All
        // order, so list and board always show the same tasks.
        BoardColumns = [.. ResearchTaskStatuses.All.Select(status => new ResearchBoardColumn(status,
            ResearchTaskStatuses.Name(status), [.. Rows.Where(r => r.Entry.Status == status)], OnBoardSelected))];
        // The lists drop their old selection when their rows are replaced; that is no choice.
        _applying = true;
        OnPropertyChanged(nameof(Rows));
        OnPropertyChanged(nameof(BoardColumns));
        OnPropertyChanged(nameof(Heading));
        OnPropertyChanged(nameof(IsEmpty));
        OnPropertyChanged(nameof(EmptyText));
        OnPropertyChanged(nameof(IsFiltered));
        // A remembered task that the filters now hide leaves nothing selected.
        SelectedTask = Rows.FirstOrDefault(r => r.Id == _selectedId);
        _applying = false;
        SyncBoardSelection();
        ShowSelected();
        // Saves the filter state into the pane after every refilter, whatever started it.
        RememberFilters();
    }

    private IEnumerable<ResearchTaskRow> Sorted(IEnumerable<ResearchTaskRow> rows)
    {
        var text = StringComparer.CurrentCultureIgnoreCase;
        IOrderedEnumerable<ResearchTaskRow> ordered = Sort switch
        {
            ResearchSort.Title => rows.OrderBy(r => r.Title, Direction(text)),
            ResearchSort.About => rows.OrderBy(r => r.About.Length == 0).ThenBy(r => r.About, Direction(text)),
            ResearchSort.Priority => rows.OrderBy(r => ResearchTaskPriorities.Rank(r.Entry.Priority),
                Direction(Comparer<int>.Default)),
            ResearchSort.Status => rows.OrderBy(r => ResearchTaskStatuses.All.ToList().IndexOf(r.Entry.Status),
                Direction(Comparer<int>.Default)),
            _ => rows.OrderBy(r => r.Entry.Updated, Direction(Comparer<DateTimeOffset>.Default)),
        };
        // Title, ascending and case-insensitive, breaks ties under every sort and does not flip
        // with SortDescending.
        return ordered.ThenBy(r => r.Title, text);
    }

    private IComparer<T> Direction<T>(IComparer<T> comparer) =>
        SortDescending ? Comparer<T>.Create((a, b) => comparer.Compare(b!, a!)) : comparer;

    /// <summary>
    /// Each word must appear in at least one non-null field, ignoring case and non-spacing marks.
    /// For example, "smith bapt" matches a row whose title holds "Baptism" and whose about text
    /// holds "Smith".
    /// </summary>
    private static bool Matches(string[] words, params string?[] fields) =>
        words.All(word => fields.Any(field => field is not null &&
            System.Globalization.CultureInfo.CurrentCulture.CompareInfo
                .IndexOf(field, word, System.Globalization.CompareOptions.IgnoreCase
                    | System.Globalization.CompareOptions.IgnoreNonSpace) >= 0));

    private void OnBoardSelected(ResearchTaskRow row)
    {
        // Column selections the page sets itself, in SyncBoardSelection, are not taken as user
        // choices.
        if (!_applying) SelectedTask = row;
    }

    private void SyncBoardSelection()
    {
        // Restores the caller's flag afterwards instead of clearing it, so it is safe to call from
        // inside ApplyFilters.
        var applying = _applying;
        _applying = true;
        foreach (var column in BoardColumns)
            column.Selected = column.Rows.FirstOrDefault(r => r.Id == SelectedTask?.Id);
        _applying = applying;
    }

    public Task MoveTaskAsync(Guid taskId, string status)
    {
        // Unknown ids, or a page without actions, do nothing.
        if (_actions is null || _catalog.Tasks.FirstOrDefault(t => t.Id == taskId) is not { } task)
            return Task.CompletedTask;
        // Remembered before the save, so the rebuild after the move keeps the moved task selected.
        _selectedId = taskId;
        return _actions.SetStatusAsync(task, status);
    }

    /// <summary>The selection, the details and the detail window's menu, after a selection
    /// and after the record's own save: the menu is the save's echo, set under applying
    /// so it stays deaf like everything else the view fills in.</summary>
    private void ShowSelected()
    {
        var applying = _applying;
        _applying = true;
        Details = SelectedTask is { } row ? new ResearchTaskDetails(
            row.Entry,
            _actions is null ? [] : [.. _actions.Rows(row.Entry, _catalog.Names)],
            row.LooksResolved) : null;
        // Picks the status choice matching the task. First throws if the task's status is not in
        // ResearchTaskStatuses.All.
        DetailsStatus = Details is not null
            ? DetailsStatuses.First(s => s.Value == Details.Entry.Status) : null;
        _applying = applying;
    }

    [RelayCommand]
    private void ToggleDetails() => ShowDetails = !ShowDetails;

    [RelayCommand]
    private void ToggleFilters() => ShowFilters = !ShowFilters;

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

    bool IPagePanels.RevealSearch()
    {
        ShowFilters = true;
        return true;
    }

    [RelayCommand]
    private void SortBy(ResearchSort column)
    {
        // Choosing the current column flips the direction. A new column starts ascending, except
        // Updated, which starts newest first.
        if (Sort == column)
        {
            SortDescending = !SortDescending;
        }
        else
        {
            Sort = column;
            SortDescending = column == ResearchSort.Updated;
        }
        // Stored in lowercase; the constructor parses case-insensitively.
        _settings.Sort = Sort.ToString().ToLowerInvariant();
        _settings.SortDescending = SortDescending;
        ApplyFilters(build: false);
    }

    [RelayCommand]
    private void ClearFilters()
    {
        // All filter resets happen under _applying, then a single refilter runs.
        _applying = true;
        SearchText = "";
        foreach (var filter in StatusFilters.Concat(PriorityFilters)) filter.IsChecked = false;
        OnlyPersons = false;
        _applying = false;
        ApplyFilters(build: false);
    }

    //Person cells are not links by themselves: from the researchtask page's person column
    //The one link a task carries is its looks-for, and it leads where the word leads
    [RelayCommand]
    private void OpenPerson(Guid personId)
    {
        // The record is shown first, then the section switches to the person view.
        _pane.ShowRecord(personId);
        _pane.Section = AppSection.Person;
    }

    private bool CanChange => _actions is not null && IsDatabaseOpen;
    private bool CanEditSelected() => CanChange && SelectedTask is not null;

    /// <summary>Add probes for the sources the page names and confirms the call; the task rides
    /// with the current person filter—the ListRow's folder of results on the person. The dialog
    /// shows only someone is shown: a task never belongs to a person by nothing but closeness.</summary>
    [RelayCommand]
    private async Task Add()
    {
        if (!CanChange || _actions is null) return;
        var links = new List<TaskLinkRow>();
        // A person link is added only while the person filter is on and this pane shows a record.
        if (OnlyPersons && _pane.RecordId is { } person)
            links.Add(new TaskLinkRow(
                "person",
                person,
                _pane.RecordTitle ?? "",
                _catalog.Names.GetValueOrDefault(person))
            {
                PersonId = person,
            });
        // The id of a newly added task becomes the selection, so the next rebuild selects it.
        if (await _actions.AddAsync(links) is { } added) _selectedId = added;
    }

    [RelayCommand(CanExecute = nameof(CanEditSelected))]
    private Task Edit() => SelectedTask is { } row && _actions is not null
        ? _actions.EditAsync(row.Id) : Task.CompletedTask;

    [RelayCommand(CanExecute = nameof(CanEditSelected))]
    private Task Delete() => SelectedTask is { } row && _actions is not null
        ? _actions.DeleteAsync(row.Entry) : Task.CompletedTask;

    //The shared note window; the task saves ride the ordinary seams: the page under DataChanged,
    //the shown one under its own record changed
    [RelayCommand(CanExecute = nameof(CanEditSelected))]
    private Task AddNote() => SelectedTask is { } row && _actions is not null
        ? _actions.AddNoteAsync(row.Entry) : Task.CompletedTask;

    //A note right where it was written down; the duplicate stands apart however it's cut, folded aside
    [RelayCommand]
    private Task EditNote(PersonNoteRow? note) => CanChange && SelectedTask is { } row
        && _actions is not null && note is not null
        && row.Entry.NoteList.FirstOrDefault(n => n.Id == note.Id) is { } stored
        ? _actions.EditNoteAsync(row.Entry, stored) : Task.CompletedTask;

    [RelayCommand]
    private async Task CopyNote(PersonNoteRow? note)
    {
        if (!CanChange || SelectedTask is not { } row || _actions is null || note is null
            || !note.CanCopy || row.Entry.NoteList.FirstOrDefault(n => n.Id == note.Id) is not { } stored)
            return;
        // The copy's task is selected only if it already shows among the rows; otherwise the
        // selection stays.
        if (await _actions.CopyNoteAsync(row.Entry, stored, _catalog) is { } target
            && Rows.Any(r => r.Id == target))
        {
            _selectedId = target;
            SelectedTask = Rows.First(r => r.Id == target);
        }
    }

    //The looks-for has run out: mark the task done, the parked duplicate and the row refresh under DataChanged
    [RelayCommand]
    private Task CloseResolved() => SelectedTask is { } row && _actions is not null
        ? _actions.SetStatusAsync(row.Entry, "done") : Task.CompletedTask;

    /// <summary>
    /// The clamped width goes both to the view and to the settings, e.g. 900 becomes 720.
    /// </summary>
    public void ResizeDetails(double width) =>
        DetailsWidth = _settings.DetailsWidth = ClampDetailsWidth(width);

    public void ResetDetailsWidth() => ResizeDetails(360);

    /// <summary>
    /// Keeps the width within 280 to 720 (200 becomes 280). NaN or infinity fall back to 360.
    /// </summary>
    private static double ClampDetailsWidth(double width) =>
        double.IsFinite(width) ? Math.Clamp(width, 280d, 720d) : 360;

    private static CancellationTokenSource Replace(ref CancellationTokenSource? current)
    {
        // Cancels the previous operation, so a late result from it cannot land after its
        // replacement.
        Cancel(ref current);
        return current = new();
    }

    private static void Cancel(ref CancellationTokenSource? current)
    {
        current?.Cancel();
        current = null;
    }

    partial void OnSelectedLayoutChanged(TreeChoice<ResearchLayout> value)
    {
        // The view choice is saved in lowercase, and the rows are refiltered.
        _settings.View = value.Value.ToString().ToLowerInvariant();
        ApplyFilters(build: false);
    }

    partial void OnSelectedTaskChanged(ResearchTaskRow? value)
    {
        // Changes the page makes itself are skipped; only user choices update _selectedId and the
        // pane.
        if (_applying) return;
        _selectedId = value?.Id;
        RememberSelection();
        SyncBoardSelection();       //the tab's own selection moved the board first; the side's moves it back
        ShowSelected();
    }

    partial void OnDetailsStatusChanged(TreeChoice<string>? value)
    {
        // Reacts only to a user pick that differs from the task's status. The save is not awaited,
        // and the page changes nothing itself.
        if (!_applying && value is { } change && Details is { } details
            && details.Entry.Status != change.Value && _actions is not null)
            _actions.SetStatusAsync(details.Entry, change.Value);
    }

    partial void OnShowDetailsChanged(bool value)
    {
        // Changes made in the constructor are not saved back as if the user toggled them.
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

    /// <summary>
    /// Typing refilters the cached rows without rebuilding them.
    /// </summary>
    partial void OnSearchTextChanged(string value) => ApplyFilters(build: false);
    partial void OnOnlyPersonsChanged(bool value) => ApplyFilters(build: false);
}
