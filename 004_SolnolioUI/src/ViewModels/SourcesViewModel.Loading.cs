using System.ComponentModel;
using System.IO;
using System.Threading;
using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>The Sources section: every source ever entered, where each one is from and what it has been used for. A source is
/// a citation's start (<see cref="SourceRow"/>), and the bottom tabs work backwards from it (<see cref="CitationRow"/>).</summary>
public sealed partial class SourcesViewModel : ViewModelBase, IDisposable, IPagePanels, IListPlaces
{
    /// <summary>
    /// Data changes are gathered for this long before the lists are rebuilt, so a burst of edits
    /// costs one rebuild rather than one per change.
    /// </summary>
    private static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(150);

    // The fixed choices of the repository and collection filters: everything, or nothing assigned.
    private static readonly ListFilter AllRepositories = new(ListFilterKind.All, null, Texts.Sources.AllRepositories);
    /// <summary>
    /// Null here stands for no repository at all; the kind, not the value, tells this apart from
    /// the All choice.
    /// </summary>
    private static readonly ListFilter NoRepository = new(ListFilterKind.None, null, Texts.Sources.NoRepository);
    private static readonly ListFilter AllCollections = new(ListFilterKind.All, null, Texts.Sources.AllCollections);
    /// <summary>
    /// Compared with AllCollections, only the kind differs, so matching by kind keeps the two
    /// apart.
    /// </summary>
    private static readonly ListFilter NoCollection = new(ListFilterKind.None, null, Texts.Sources.InNoCollection);

    /// <summary>The text trimmed, or empty when there is nothing but white space in it.</summary>
    internal static string Cleaned(string? text) => string.IsNullOrWhiteSpace(text) ? "" : text.Trim();

    private readonly PaneViewModel _pane;
    private readonly IDatabaseService _database;
    private readonly SourcePageSettings _settings;
    private readonly Action<Action> _onUiThread;
    private readonly Func<DialogViewModel, Task<bool>>? _showDialog;
    private readonly Func<DialogViewModel, Task<bool>>? _showNestedDialog;
    private readonly Func<IFileDialogs>? _fileDialogs;
    private readonly MediaThumbnails? _thumbnails;
    private readonly PeopleDirectory? _people;
    private readonly DatePreferences _datePreferences;
    // The selected id of each list, kept while the list is rebuilt so the row can be found again.
    private Guid? _sourceId;
    private Guid? _citationId;
    private Guid? _repositoryId;
    private Guid? _collectionId;
    // The filters saved on the pane, waiting for the catalog they narrow.
    private SavedSourceFilters? _restore;
    private bool _applying;
    private readonly bool _remembers;
    private bool _attached;
    private int _version;
    private CancellationTokenSource? _load;
    private CancellationTokenSource? _changeDelay;
    private CitationCatalog? _citations;
    private CancellationTokenSource? _detailsLoad;
    private int _detailsVersion;
    private IReadOnlyList<EventTypeRecord>? _eventTypes;
    private PaneViewModel? _beside;

    public ShortcutMap Shortcuts { get; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DetailsShown))]
    public partial bool ShowDetails { get; set; }

    [ObservableProperty]
    public partial bool ShowFilters { get; set; }

    [ObservableProperty]
    public partial double DetailsWidth { get; private set; }

    [ObservableProperty]
    public partial string SearchText { get; set; } = "";

    [ObservableProperty]
    public partial IReadOnlyList<ListFilter> RepositoryFilters { get; private set; }

    [ObservableProperty]
    public partial ListFilter RepositoryFilter { get; set; }

    [ObservableProperty]
    public partial IReadOnlyList<ListFilter> CollectionFilters { get; private set; }

    [ObservableProperty]
    public partial ListFilter CollectionFilter { get; set; }

    [ObservableProperty]
    public partial SourceFilterChoice? SourceFilter { get; set; }

    [ObservableProperty]
    public partial string SourceFilterText { get; set; } = "";

    [ObservableProperty]
    public partial string FromYear { get; set; } = "";

    [ObservableProperty]
    public partial string ToYear { get; set; } = "";

    [ObservableProperty]
    public partial bool OnlyPersons { get; set; }

    [ObservableProperty]
    public partial SourceSort Sort { get; private set; }

    [ObservableProperty]
    public partial bool SortDescending { get; private set; }

    /// <summary>The names of the persons in view, for the person filter's label.</summary>
    [ObservableProperty]
    public partial string PersonsText { get; private set; } = Texts.Sources.OnlyPersonInView;

    /// <summary>Sources and citations can be narrowed beyond the search; repositories and
    /// collections only by it.</summary>
    public bool HasFilters => IsSourcesView || IsCitationsView;

    /// <summary>Citations can also be narrowed to one source.</summary>
    public bool HasSourceFilters => IsCitationsView;

    /// <summary>A citation is dated by its record, a source by the years it covers.</summary>
    public string YearsLabel => IsCitationsView ? Texts.Sources.YearOfRecord : Texts.Sources.YearsCovered;

    public string PersonsTip => _persons.Count == 0 ? Texts.Sources.OnlyPersonsNoneTip
        : IsCitationsView ? Texts.Sources.OnlyPersonsCitationsTip : Texts.Sources.OnlyPersonsSourcesTip;

    /// <summary>Whether the details panel is open with something in it.</summary>
    public bool DetailsShown => ShowDetails && Details is not null;

    /// <summary>Whether any filter narrows the list; search text of only spaces does not.</summary>
    public bool IsFiltered => SearchText.Trim().Length > 0
        || TypeFilters.Any(t => t.IsChecked)
        || RepositoryFilter.Kind != ListFilterKind.All
        || CollectionFilter.Kind != ListFilterKind.All
        || SourceFilter is not null || SourceFilterText.Trim().Length > 0
        || Year(FromYear) is not null || Year(ToYear) is not null
        || OnlyPersons;

    /// <summary>Whether the lists keep only what concerns the persons in view.</summary>
    private bool FiltersByPersons => OnlyPersons && _persons.Count > 0;

    /// <summary>Whether a source is kept by its type, its repository and its collections.</summary>
    private bool SourceFiltersMatch(SourceListEntry source)
    {
        // No type ticked keeps every type; a source without one is kept by the no-type choice.
        var types = TypeFilters.Where(t => t.IsChecked).ToList();
        if (types.Count > 0 && !types.Any(t => t.Key is null
                ? string.IsNullOrWhiteSpace(source.Type)
                : string.Equals(t.Key, source.Type?.Trim(), StringComparison.CurrentCultureIgnoreCase)))
            return false;
        var repository = RepositoryFilter.Kind switch
        {
            ListFilterKind.None => source.RepositoryId is null,
            ListFilterKind.One => source.RepositoryId == RepositoryFilter.Id,
            _ => true,
        };
        var collection = CollectionFilter.Kind switch
        {
            ListFilterKind.None => source.Collections.Count == 0,
            ListFilterKind.One => CollectionFilter.Id is { } id && source.Collections.Contains(id),
            _ => true,
        };
        return repository && collection;
    }

    /// <summary>Text compared for sameness: trimmed, its spaces single and its case folded.</summary>
    private static string Normalized(string? text) =>
        string.Join(' ', Cleaned(text).Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToUpperInvariant();

    public void Attach()
    {
        // Attach and Detach may be called more than once; the handlers are added once.
        if (_attached) return;
        _attached = true;
        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnDatabaseChanged;
        OnPropertyChanged(nameof(IsDatabaseOpen));
        if (_stale) Reload();
    }

    public void Detach()
    {
        if (!_attached) return;
        _attached = false;
        _database.DataChanged -= OnDataChanged;
        _database.CurrentChanged -= OnDatabaseChanged;
        // Changes are not heard while detached, so the next Attach reloads.
        _stale = true;
        Cancel(ref _load);
        Cancel(ref _changeDelay);
        Cancel(ref _detailsLoad);
    }

    public void Dispose()
    {
        Detach();
        _pane.PropertyChanged -= OnPaneChanged;
        WatchBeside(null);
        Shortcuts.Changed -= OnShortcutsChanged;
    }

    private void OnShortcutsChanged(object? sender, EventArgs e) => _onUiThread(() => OnPropertyChanged(nameof(Shortcuts)));

    private void OnDataChanged(object? sender, EventArgs e)
    {
        // Each change restarts the wait, so only the last of a burst reloads.
        var delay = Replace(ref _changeDelay);
        Task.Delay(DataChangeDelay, delay.Token).ContinueWith(_ => _onUiThread(Reload), delay.Token,
            TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
    }

    private void OnDatabaseChanged(object? sender, EventArgs e) => _onUiThread(() =>
    {
        // Ids from the previous database name nothing in the new one.
        _sourceId = _citationId = _repositoryId = _collectionId = null;
        OnPropertyChanged(nameof(IsDatabaseOpen));
        Reload();
    });

    /// <summary>Reads the catalog again, or marks the page stale while it is not attached.</summary>
    public void Reload()
    {
        if (!_attached)
        {
            _stale = true;
            return;
        }
        _stale = false;
        // A load that finishes after a newer one has started drops its result.
        var version = ++_version;
        _citationsStale = true;
        if (_database.Current is null)
        {
            Cancel(ref _load);
            _citations = null;
            Show(SourceCatalog.Empty);
            IsLoading = false;
            return;
        }
        var source = Replace(ref _load);
        IsLoading = true;
        _ = LoadAsync(version, IsCitationsView || OnlyPersons, source.Token);
    }

    private async Task LoadAsync(int version, bool withCitations, CancellationToken cancellationToken)
    {
        try
        {
            var catalog = await _database.ReadSourcesAsync(cancellationToken).ConfigureAwait(false);
            var types = await _database.ReadEventTypesAsync(cancellationToken).ConfigureAwait(false);
            // The citations are read only where the open view or the person filter needs them.
            var citations = withCitations ? await _database.ReadCitationsAsync(cancellationToken).ConfigureAwait(false) : null;
            _onUiThread(() =>
            {
                if (version != _version) return;
                _load = null;
                Notice = null;
                _eventTypes = types;
                _citations = citations;
                _citationsStale = citations is null;
                Show(catalog);
                IsLoading = false;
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

    private void Show(SourceCatalog catalog)
    {
        _catalog = catalog;
        BuildFilters();
        ApplyFilters(reloadDetails: true);
    }

    /// <summary>Reads the citations once the open view or the person filter needs them.</summary>
    private void EnsureCitations()
    {
        if (!_citationsStale || !(IsCitationsView || OnlyPersons) || !_attached || _database.Current is null) return;
        _citationsStale = false;
        _ = LoadCitationsAsync(_version);
    }

    private async Task LoadCitationsAsync(int version)
    {
        try
        {
            var citations = await _database.ReadCitationsAsync().ConfigureAwait(false);
            _onUiThread(() =>
            {
                if (version != _version) return;
                _citations = citations;
                ApplyFilters();
            });
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            _onUiThread(() =>
            {
                if (version != _version) return;
                _citationsStale = true;
                Notice = ex.Message;
            });
        }
    }

    /// <summary>Reads one source for the details panel, with its duplicate citations.</summary>
    private async Task LoadSourceDetailsAsync(Guid sourceId, int version, CancellationToken cancellationToken)
    {
        try
        {
            var record = await _database.ReadSourceAsync(sourceId, cancellationToken).ConfigureAwait(false);
            var (identical, likely) = record is null
                ? ([], [])
                : await SameCitationsAsync(sourceId, record.Citations.Select(c =>
                    (c.Page ?? "", c.DateValue + "\u001F" + c.DatePhrase, c.Page ?? "")), cancellationToken).ConfigureAwait(false);
            _onUiThread(() =>
            {
                if (version != _detailsVersion) return;
                _detailsLoad = null;
                Details = record is null ? null : SourceDetailsOf(record, identical, likely);
            });
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            _onUiThread(() =>
            {
                if (version != _detailsVersion) return;
                _detailsLoad = null;
                Details = null;
                Notice = ex.Message;
            });
        }
    }

    /// <summary>Reads one citation for the details panel, with the citations of its source that
    /// repeat it.</summary>
    private async Task LoadCitationDetailsAsync(CitationListEntry entry, int version, CancellationToken cancellationToken)
    {
        try
        {
            var record = await _database.ReadCitationAsync(entry.Id, cancellationToken).ConfigureAwait(false);
            var siblings = (_citations?.Citations ?? []).Where(c => c.SourceId == entry.SourceId).ToList();
            var (identical, likely) = record is null
                ? ([], [])
                : await SameCitationsAsync(entry.SourceId, siblings.Select(c =>
                    (c.Page ?? "", c.DateValue + "\u001F" + c.DatePhrase, c.Page ?? "")), cancellationToken).ConfigureAwait(false);
            _onUiThread(() =>
            {
                if (version != _detailsVersion) return;
                _detailsLoad = null;
                // Only the groups and pairs this citation belongs to are offered on its page.
                Details = record is null ? null : CitationDetailsOf(record, entry,
                    [.. identical.Where(m => m.Keep == entry.Id || m.Merged.Contains(entry.Id))],
                    [.. likely.Where(p => p.First.Id == entry.Id || p.Second.Id == entry.Id)]);
            });
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            _onUiThread(() =>
            {
                if (version != _detailsVersion) return;
                _detailsLoad = null;
                Details = null;
                Notice = ex.Message;
            });
        }
    }

    /// <summary>One collection's details: the sources in it, by title.</summary>
    private CollectionDetails CollectionDetailsOf(CollectionRecord record) => new(record,
        [.. _catalog.Sources.Where(s => record.Sources.Contains(s.Id))
            .OrderBy(s => s.Title, StringComparer.CurrentCultureIgnoreCase)
            .Select(s => new DetailSource(s.Id, s.Title))]);

    /// <summary>Adds a source, or edits or deletes the one given.</summary>
    private async Task EditSourceAsync(Guid? sourceId)
    {
        if (!CanChange || _showDialog is null) return;
        SourceRecord? existing = null;
        try
        {
            if (sourceId is { } id && (existing = await _database.ReadSourceAsync(id)) is null)
            {
                await ShowErrorAsync(Texts.Sources.SourceNotOpened, Texts.SourceMessages.SourceGone);
                return;
            }
            _eventTypes ??= await _database.ReadEventTypesAsync();
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Sources.SourceNotOpened, ex.Message);
            return;
        }
        // The type suggestions are the types already in use, as the repository editor offers them.
        var types = _catalog.Sources
            .Select(s => s.Type)
            .Where(t => !string.IsNullOrWhiteSpace(t))
            .Select(t => t!.Trim())
            .Distinct(StringComparer.CurrentCultureIgnoreCase)
            .Order(StringComparer.CurrentCultureIgnoreCase)
            .ToList();
        var dialog = new SourceDialogViewModel(existing, _catalog.Repositories, _catalog.Collections, types, _eventTypes,
            null, _datePreferences.Formatter, _datePreferences.NormalizesTypedDates)
        {
            Title = existing is null ? Texts.Sources.AddSource : Texts.Sources.EditSource,
            ConfirmText = existing is null ? Texts.Common.Add : Texts.Common.Save,
        };
        if (!await _showDialog(dialog)) return;
        // Deleting goes through the usual confirmation, which takes the counts from the list.
        if (dialog.DeleteRequested && existing is not null)
        {
            if (_catalog.Sources.FirstOrDefault(s => s.Id == existing.Id) is { } entry)
                await DeleteSourceAsync(entry);
            return;
        }
        var input = dialog.ToInput();
        var title = input.Title.Trim();
        try
        {
            // A new source is remembered so the list lands on it once it refreshes.
            if (existing is null)
                _sourceId = await _database.AddSourceAsync(input, Texts.SourcesHistory.AddedSource(title));
            else
                await _database.UpdateSourceAsync(existing.Id, input, Texts.SourcesHistory.ChangedSource(title));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(existing is null ? Texts.Sources.SourceNotAdded : Texts.Sources.SourceNotSaved, ex.Message);
        }
    }

    private void OnPaneChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(PaneViewModel.Beside))
        {
            WatchBeside(_pane.Beside);
            UpdatePersons();
        }
        else if (e.PropertyName is nameof(PaneViewModel.RecordId) or nameof(PaneViewModel.RecordTitle)) UpdatePersons();
    }

    private void OnBesideChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName is nameof(PaneViewModel.RecordId) or nameof(PaneViewModel.RecordTitle)) UpdatePersons();
    }

    private void WatchBeside(PaneViewModel? beside)
    {
        // The previous side pane is let go first, so a replaced pane keeps no hold on this page.
        if (_beside is not null) _beside.PropertyChanged -= OnBesideChanged;
        _beside = beside;
        if (_beside is not null) _beside.PropertyChanged += OnBesideChanged;
    }

    /// <summary>The persons open in this pane and the one beside it, for the person filter.</summary>
    private void UpdatePersons()
    {
        var shown = new[] { _pane, _pane.Beside }.OfType<PaneViewModel>()
            .Where(p => p.RecordId is not null).ToList();
        var ids = shown.Select(p => p.RecordId!.Value).ToHashSet();
        var names = shown.GroupBy(p => p.RecordId).Select(g => g.First().RecordTitle)
            .OfType<string>().Distinct().ToList();
        PersonsText = names.Count == 0 ? Texts.Sources.OnlyPersonInView : Texts.Sources.OnlyFor(SourceTexts.And(names));
        var changed = !ids.SetEquals(_persons);
        _persons = ids;
        OnPropertyChanged(nameof(PersonsTip));
        // A changed person set only matters to the lists while the person filter is on.
        if (changed && OnlyPersons) ApplyFilters();
    }
}
