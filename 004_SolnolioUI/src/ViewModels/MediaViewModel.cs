/*
 * Drives the media page. A read of the media catalog is started on construction, when the open
 * database changes, and after a short pause following data changes. It goes through Show, which
 * rebuilds the type filters, collections and tiles while keeping the ticked types, the shown
 * collection and the selection by id. Filter then narrows and sorts the tiles, and Arrange cuts
 * them into rows that fit the grid width. A change in the selection loads details for a single
 * item under its own version counter. Edits go to the database service through RunAsync; the page
 * does not reload itself after them but waits for the service's data-changed event. Sort, tile
 * size, panels and details width are written back to the page settings as they change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using Solnolio.Core.Localization;
using Solnolio.Core.Media;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The media page: every media item of the tree as tiles, narrowed by collection, search, kind and
/// links; the selection's details; and importing, editing, linking, collecting and deleting.
/// </summary>
public sealed partial class MediaViewModel : ViewModelBase, IDisposable, IPagePanels
{
    /// <summary>
    /// The quiet period after the last data-changed event before the catalog is read again.
    /// </summary>
    private static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(150);
    /// <summary>
    /// Space between tiles, used by Arrange to work out how many tiles fit in a row.
    /// </summary>
    private const double TileGap = 12;
    private readonly PaneViewModel _pane;
    private readonly IDatabaseService _database;
    private readonly MediaPageSettings _settings;
    /// <summary>
    /// Used to get back to the UI thread from continuations that run on the thread pool.
    /// </summary>
    private readonly Action<Action> _onUiThread;
    private readonly Func<DialogViewModel, Task<bool>> _showDialog;
    private readonly DatePreferences _dates;
    private readonly MediaThumbnails _thumbnails;
    private readonly PlacePreferences? _places;
    /// <summary>
    /// Null until ViewInitialized runs; Import and CanOpenInPlayer do nothing without it.
    /// </summary>
    private IFileDialogs? _fileDialogs;
    private MediaCatalog _catalog = MediaCatalog.Empty;
    /// <summary>
    /// _tiles holds every item of the catalog; _shown holds the filtered and sorted subset that
    /// Arrange lays out.
    /// </summary>
    private IReadOnlyList<MediaTile> _tiles = [];
    private IReadOnlyList<MediaTile> _shown = [];
    /// <summary>
    /// The pending delayed reload; each new data change cancels it and starts a fresh one.
    /// </summary>
    private CancellationTokenSource? _changeDelay;
    /// <summary>
    /// Bumped by every Reload; LoadAsync applies its catalog only if its number is still the
    /// latest.
    /// </summary>
    private int _version;
    /// <summary>
    /// Bumped on every selection change; only the matching LoadDetailsAsync may set Details or
    /// Warning.
    /// </summary>
    private int _detailsVersion;
    /// <summary>
    /// Zero until the view reports a width; Arrange then assumes four tiles per row.
    /// </summary>
    private double _gridWidth;
    /// <summary>
    /// False until the first read after opening a database lands, so IsEmpty does not claim an
    /// empty tree before anything was read.
    /// </summary>
    private bool _read;

    public MediaViewModel(PaneViewModel pane, IDatabaseService database, MediaPageSettings settings,
        Action<Action> onUiThread, Func<DialogViewModel, Task<bool>> showDialog, DatePreferences dates,
        MediaThumbnails thumbnails, PlacePreferences? places = null, MediaCopies? copies = null)
    {
        _pane = pane;
        _database = database;
        _settings = settings;
        _onUiThread = onUiThread;
        _showDialog = showDialog;
        _dates = dates;
        _thumbnails = thumbnails;
        _places = places;
        Copies = copies;
        // The ids here are the ones Filter and the tile-size switches compare against.
        SortOptions = [new("added", Texts.Media.SortRecentlyAdded), new("name", Texts.Media.SortFileName)];
        ThumbnailSizes = [new("small", Texts.Media.TileSmall), new("medium", Texts.Media.TileMedium), new("large", Texts.Media.TileLarge)];
        // An unknown saved id falls back to the first sort, and to the medium size for tiles.
        SelectedSort = SortOptions.FirstOrDefault(o => o.Id == settings.Sort) ?? SortOptions[0];
        SelectedThumbnailSize = ThumbnailSizes.FirstOrDefault(o => o.Id == settings.TileSize) ?? ThumbnailSizes[1];
        IsFiltersPanelOpen = settings.ShowFilters;
        IsDetailsOpen = settings.ShowDetails;
        DetailsWidth = settings.DetailsWidth;
        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnCurrentChanged;
        // The first read; Reload returns at once when no database is open.
        Reload();
    }

    public bool IsDatabaseOpen => _database.Current is not null;

    /// <summary>The view hands itself over once it is built, so files can be picked and opened from its window.</summary>
    public void ViewInitialized(Control view) => _fileDialogs = new StorageFileDialogs(() => TopLevel.GetTopLevel(view));

    public void Dispose()
    {
        _database.DataChanged -= OnDataChanged;
        _database.CurrentChanged -= OnCurrentChanged;
        _changeDelay?.Cancel();
    }

    // --- panels -------------------------------------------------------------------------------

    [ObservableProperty]
    public partial bool IsFiltersPanelOpen { get; set; }

    [ObservableProperty]
    public partial bool IsDetailsOpen { get; set; }

    [ObservableProperty]
    public partial double DetailsWidth { get; private set; }

    [RelayCommand]
    private void ToggleFiltersPanel() => IsFiltersPanelOpen = !IsFiltersPanelOpen;

    [RelayCommand]
    private void ToggleDetails() => IsDetailsOpen = !IsDetailsOpen;

    /// <summary>
    /// Kept at 260 or wider, and saved to the settings in the same step.
    /// </summary>
    public void ResizeDetails(double width) => DetailsWidth = _settings.DetailsWidth = Math.Max(260, width);

    /// <summary>
    /// The default width comes from a freshly built settings object.
    /// </summary>
    public void ResetDetailsWidth() => DetailsWidth = _settings.DetailsWidth = new MediaPageSettings().DetailsWidth;

    partial void OnIsFiltersPanelOpenChanged(bool value) => _settings.ShowFilters = value;

    partial void OnIsDetailsOpenChanged(bool value) => _settings.ShowDetails = value;

    bool? IPagePanels.LeftPanelOpen => IsFiltersPanelOpen;
    bool? IPagePanels.RightPanelOpen => IsDetailsOpen;

    /// <summary>
    /// Returns true to report that the page handled the toggle.
    /// </summary>
    bool IPagePanels.ToggleLeftPanel()
    {
        ToggleFiltersPanel();
        return true;
    }

    bool IPagePanels.ToggleRightPanel()
    {
        ToggleDetails();
        return true;
    }

    /// <summary>
    /// Only opens the filters panel; it never closes it.
    /// </summary>
    bool IPagePanels.RevealSearch()
    {
        IsFiltersPanelOpen = true;
        return true;
    }

    // --- filters and order --------------------------------------------------------------------

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasActiveFilters))]
    public partial string SearchText { get; set; } = "";

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasActiveFilters))]
    public partial bool OnlyUnlinked { get; set; }

    [ObservableProperty]
    public partial IReadOnlyList<MediaTypeFilter> TypeFilters { get; private set; } = [];

    public IReadOnlyList<MediaChoice> SortOptions { get; }

    [ObservableProperty]
    public partial MediaChoice SelectedSort { get; set; }

    public IReadOnlyList<MediaChoice> ThumbnailSizes { get; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(TileWidth), nameof(ThumbnailHeight))]
    public partial MediaChoice SelectedThumbnailSize { get; set; }

    /// <summary>
    /// A missing or unknown size id falls to the medium values, 168 wide and 134 high.
    /// </summary>
    public double TileWidth => SelectedThumbnailSize.Id switch { "small" => 128, "large" => 232, _ => 168 };

    public double ThumbnailHeight => SelectedThumbnailSize.Id switch { "small" => 100, "large" => 186, _ => 134 };

    /// <summary>
    /// A search of spaces only does not count as a filter, matching the trim in Filter.
    /// </summary>
    public bool HasActiveFilters => SearchText.Trim().Length > 0 || OnlyUnlinked || TypeFilters.Any(f => f.IsChecked);

    [RelayCommand]
    private void ClearFilters()
    {
        // Each value that actually changes runs Filter through its change hook, so a clear may
        // filter several times.
        SearchText = "";
        OnlyUnlinked = false;
        foreach (var filter in TypeFilters) filter.IsChecked = false;
    }

    partial void OnSearchTextChanged(string value) => Filter();

    partial void OnOnlyUnlinkedChanged(bool value) => Filter();

    partial void OnSelectedSortChanged(MediaChoice value)
    {
        _settings.Sort = value.Id;
        Filter();
    }

    /// <summary>
    /// Tile size changes only the layout, so the tiles are rearranged without filtering again.
    /// </summary>
    partial void OnSelectedThumbnailSizeChanged(MediaChoice value)
    {
        _settings.TileSize = value.Id;
        Arrange();
    }

    private void OnTypeFilterChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(MediaTypeFilter.IsChecked)) return;
        OnPropertyChanged(nameof(HasActiveFilters));
        Filter();
    }

    // --- collections --------------------------------------------------------------------------

    [ObservableProperty]
    public partial IReadOnlyList<MediaCollectionChoice> Collections { get; private set; } = [];

    /// <summary>The collection the grid is narrowed to; null for all media.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(RemoveFromCollectionLabel))]
    public partial MediaCollectionChoice? ShownCollection { get; private set; }

    public string RemoveFromCollectionLabel => ShownCollection is { } shown
        ? Texts.Media.RemoveFromNamed(shown.Name)
        : Texts.Media.RemoveFromCollection;

    [RelayCommand]
    private void ShowCollection(Guid? collectionId)
    {
        // A null id, or the id of the All entry, leaves ShownCollection null, which means all
        // media.
        ShownCollection = Collections.FirstOrDefault(c => c.Id == collectionId && !c.IsAll);
        // With no collection shown, ShownCollection?.Id is null and equals the All entry's null
        // id, so All is marked as shown.
        foreach (var choice in Collections) choice.IsShown = choice.Id == ShownCollection?.Id;
        Filter();
    }

    [RelayCommand]
    private async Task NewCollection()
    {
        // The selection is captured before the dialog, so the items added are the ones the confirm
        // text counted.
        var ids = SelectedIds;
        var dialog = new CollectionDialogViewModel(null, null, false)
        {
            Title = Texts.Media.NewCollection,
            ConfirmText = ids.Count > 0 ? Texts.Media.CreateAndAdd(ids.Count) : Texts.Media.Create,
            NamePlaceholder = Texts.Media.CollectionNamePlaceholder
        };
        if (!await _showDialog(dialog)) return;
        var input = dialog.ToInput();
        // The collection is created first, then the items are added; a failure in either step
        // shows the same not-added title.
        await RunAsync(Texts.Media.ItemsNotAdded, async () =>
        {
            var id = await _database.AddMediaCollectionAsync(input, Texts.MediaHistory.AddedCollection(input.Name));
            if (ids.Count > 0)
                await _database.SetMediaInCollectionAsync(ids, id, true, Added(input.Name));
        });
    }

    [RelayCommand]
    private async Task EditCollection(MediaCollectionChoice? collection)
    {
        // The All entry has no id, so it cannot be edited.
        if (collection?.Id is not { } id) return;
        var dialog = new CollectionDialogViewModel(collection.Name, collection.Description, true)
        {
            Title = Texts.Media.EditNamed(collection.Name),
            ConfirmText = Texts.Common.Save,
            NamePlaceholder = Texts.Media.CollectionNamePlaceholder
        };
        if (!await _showDialog(dialog)) return;
        // A delete asked for from the edit dialog still needs its own confirmation; the item count
        // changes the message.
        if (dialog.DeleteRequested)
        {
            var confirm = new MessageDialogViewModel
            {
                Title = Texts.Common.Delete,
                Message = collection.Count == 0
                    ? Texts.Media.DeleteCollectionMessage(collection.Name)
                    : Texts.Media.DeleteCollectionWithItems(collection.Name, collection.Count),
                ConfirmText = Texts.Common.Delete,
                IsDestructive = true,
                IsUndoable = true
            };
            if (!await _showDialog(confirm)) return;
            await RunAsync(Texts.Media.ItemsNotRemoved,
                () => _database.DeleteCollectionAsync(id, Texts.MediaHistory.DeletedCollection(collection.Name)));
            return;
        }
        var input = dialog.ToInput();
        await RunAsync(Texts.Media.ItemsNotSaved,
            () => _database.UpdateCollectionAsync(id, input, Texts.MediaHistory.ChangedCollection(input.Name)));
    }

    /// <summary>Puts the selection, or the dragged items, into a collection.</summary>
    [RelayCommand]
    private Task AddToCollection(MediaCollectionChoice? collection) => AddToCollectionAsync(SelectedIds, collection);

    /// <summary>
    /// Does nothing without a real collection or with no ids; the ids may be dragged items rather
    /// than the selection.
    /// </summary>
    public Task AddToCollectionAsync(IReadOnlyCollection<Guid> ids, MediaCollectionChoice? collection) =>
        collection?.Id is not { } id || ids.Count == 0
            ? Task.CompletedTask
            : RunAsync(Texts.Media.ItemsNotAdded, () => _database.SetMediaInCollectionAsync(ids, id, true, Added(collection.Name, ids)));

    [RelayCommand]
    private Task RemoveFromCollection()
    {
        var ids = SelectedIds;
        // Needs a collection on show, since that is the one the items are taken out of.
        if (ShownCollection is not { Id: { } id } shown || ids.Count == 0) return Task.CompletedTask;
        var phrase = ids.Count == 1
            ? Texts.MediaHistory.RemovedFrom(Selected[0].Title ?? "", shown.Name)
            : Texts.MediaHistory.RemovedItemsFrom(ids.Count, shown.Name);
        return RunAsync(Texts.Media.ItemsNotRemoved, () => _database.SetMediaInCollectionAsync(ids, id, false, phrase));
    }

    /// <summary>
    /// For a single id, the title comes from the loaded tiles. An id not found there, like several
    /// ids, gives the count phrase instead.
    /// </summary>
    private Phrase Added(string collection, IReadOnlyCollection<Guid>? ids = null)
    {
        ids ??= SelectedIds;
        var one = ids.Count == 1 ? _tiles.FirstOrDefault(t => t.Id == ids.First()) : null;
        return one is not null
            ? Texts.MediaHistory.AddedToCollection(one.Title ?? "", collection)
            : Texts.MediaHistory.AddedItemsToCollection(ids.Count, collection);
    }

    // --- the grid -----------------------------------------------------------------------------

    [ObservableProperty]
    public partial bool IsLoading { get; private set; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasWarning))]
    public partial string? Warning { get; private set; }

    public bool HasWarning => Warning is not null;

    /// <summary>The tiles in rows as wide as the grid allows.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsEmpty))]
    public partial IReadOnlyList<MediaRow> Items { get; private set; } = [];

    public bool IsEmpty => _read && _shown.Count == 0;

    [ObservableProperty]
    public partial string Title { get; private set; } = Texts.Common.Media;

    [ObservableProperty]
    public partial string EmptyText { get; private set; } = "";

    /// <summary>The grid's inner width, so as many tiles fit in a row as there is room for.</summary>
    public void SetGridWidth(double width)
    {
        // Changes under one pixel are ignored, so small jitter in the reported width does not
        // rebuild the rows.
        if (Math.Abs(width - _gridWidth) < 1) return;
        _gridWidth = width;
        Arrange();
    }

    /// <summary>
    /// Each event cancels the pending delay. Three events 50 ms apart give a single reload 150 ms
    /// after the last one, because a cancelled delay never reaches its continuation.
    /// </summary>
    private void OnDataChanged(object? sender, DataChangedEventArgs e)
    {
        // A burst of changes ends in one read, a moment after the last.
        _changeDelay?.Cancel();
        var delay = _changeDelay = new CancellationTokenSource();
        _ = Task.Delay(DataChangeDelay, delay.Token).ContinueWith(_ => _onUiThread(Reload), delay.Token,
            TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
    }

    /// <summary>
    /// Opening another database clears the read flag, the thumbnails and the shown collection,
    /// empties the page, and reads the new catalog.
    /// </summary>
    private void OnCurrentChanged(object? sender, EventArgs e) => _onUiThread(() =>
    {
        OnPropertyChanged(nameof(IsDatabaseOpen));
        _read = false;
        _thumbnails.Clear();
        ShownCollection = null;
        Show(MediaCatalog.Empty);
        Reload();
    });

    [RelayCommand]
    private void Reload()
    {
        // The number is bumped even with no database open, so a read still running against the old
        // database is dropped.
        var version = ++_version;
        if (_database.Current is null) return;
        IsLoading = true;
        _ = LoadAsync(version);
    }

    private async Task LoadAsync(int version)
    {
        try
        {
            // The await may resume off the UI thread, so every state change below goes through
            // _onUiThread.
            var catalog = await _database.ReadMediaAsync().ConfigureAwait(false);
            _onUiThread(() =>
            {
                // A newer Reload has started since, so this catalog is out of date.
                if (version != _version) return;
                Warning = null;
                _read = true;
                Show(catalog);
                IsLoading = false;
            });
        }
        catch (Exception e) when (e is InvalidOperationException or IOException)
        {
            _onUiThread(() =>
            {
                if (version != _version) return;
                Warning = e.Message;
                IsLoading = false;
            });
        }
    }

    private void Show(MediaCatalog catalog)
    {
        _catalog = catalog;
        // The selection and the ticked kinds outlive a reload, by id and by type.
        var selected = SelectedIds.ToHashSet();
        var checkedTypes = TypeFilters.Where(f => f.IsChecked).Select(f => f.Type).ToHashSet();
        foreach (var filter in TypeFilters) filter.PropertyChanged -= OnTypeFilterChanged;
        // One filter per media type, in current-culture order of the plural names, each with its
        // item count and its earlier tick restored.
        TypeFilters = [.. catalog.Items.GroupBy(i => i.Type).OrderBy(g => MediaTypes.PluralName(g.Key), StringComparer.CurrentCulture)
            .Select(g => new MediaTypeFilter(g.Key, g.Count()) { IsChecked = checkedTypes.Contains(g.Key) })];
        foreach (var filter in TypeFilters) filter.PropertyChanged += OnTypeFilterChanged;

        // The All entry has a null id and counts every item of the catalog.
        var all = new MediaCollectionChoice(null, Texts.Media.AllMedia, catalog.Items.Count, "");
        Collections = [all, .. (catalog.Collections ?? []).Select(c => new MediaCollectionChoice(c.Id, c.Name, c.Items, c.Description))];
        // The shown collection survives the reload if a collection with its id still exists;
        // otherwise it falls back to all media.
        ShownCollection = Collections.FirstOrDefault(c => !c.IsAll && c.Id == ShownCollection?.Id);
        foreach (var choice in Collections) choice.IsShown = choice.Id == ShownCollection?.Id;

        foreach (var tile in _tiles) tile.PropertyChanged -= OnTileChanged;
        // New tiles come back selected when their id was selected before.
        _tiles = [.. catalog.Items.Select(i => new MediaTile(i, _thumbnails, _onUiThread, _dates.Formatter) { IsSelected = selected.Contains(i.Id) })];
        foreach (var tile in _tiles) tile.PropertyChanged += OnTileChanged;
        // Filter must run first, because the viewer steps through _shown. SelectionChanged comes
        // last, so Selected holds the new tile objects rather than the discarded ones.
        Filter();
        // An open viewer is pointed at the new tile with the same id, or at null when that item is
        // gone.
        Viewer?.Refresh(Viewer.Tile is { } open ? _tiles.FirstOrDefault(t => t.Id == open.Id) : null);
        SelectionChanged();
    }

    /// <summary>Narrows and orders the tiles as the filters say, then lays them out.</summary>
    private void Filter()
    {
        var search = SearchText.Trim();
        var types = TypeFilters.Where(f => f.IsChecked).Select(f => f.Type).ToHashSet();
        var collection = ShownCollection?.Id;
        // Every condition must hold. An item whose Collections is null never matches a collection,
        // and a type filter applies only when at least one is ticked.
        var shown = _tiles.Where(t =>
            (collection is null || t.Entry.Collections?.Contains(collection.Value) == true)
            && (types.Count == 0 || types.Contains(t.Type))
            && (!OnlyUnlinked || t.Entry.Links == 0)
            && (search.Length == 0 || Matches(t.Entry, search)));
        // The name sort orders by title, ignoring case; any other id shows the newest CreatedAt
        // first.
        _shown = SelectedSort.Id == "name"
            ? [.. shown.OrderBy(t => t.Title, StringComparer.CurrentCultureIgnoreCase)]
            : [.. shown.OrderByDescending(t => t.Entry.CreatedAt)];

        var name = ShownCollection?.Name ?? Texts.Common.Media;
        // Counts the items in the shown collection, or all of them. With 10 in the collection and
        // 4 shown, the title reads as the filtered form for 4 of 10.
        var total = collection is null ? _tiles.Count : _tiles.Count(t => t.Entry.Collections?.Contains(collection.Value) == true);
        Title = _shown.Count == total ? Texts.Media.Heading(name, total) : Texts.Media.HeadingFiltered(name, _shown.Count, total);
        // No items at all, a collection that is itself empty, and everything filtered out each get
        // a different text.
        EmptyText = _tiles.Count == 0 ? Texts.Media.NoMediaYet
            : ShownCollection is { } shownCollection && total == 0 ? Texts.Media.CollectionEmpty(shownCollection.Name)
            : Texts.Media.HeadingFiltered(name, 0, total);
        Arrange();
    }

    /// <summary>
    /// Matches the title, description, place or file name, ignoring case; null fields are skipped.
    /// </summary>
    private static bool Matches(MediaListEntry entry, string search) =>
        new[] { entry.Title, entry.Description, entry.Place, entry.File?.FileName }
            .Any(t => t?.Contains(search, StringComparison.CurrentCultureIgnoreCase) == true);

    /// <summary>Breaks the shown tiles into rows, as many to a row as fit in the grid.</summary>
    private void Arrange()
    {
        // Fits floor((width + gap) / (tile + gap)) tiles. A width of 700 with medium tiles gives
        // 712 / 180 = 3.95, so 3 tiles; 4 would need 708.
        var perRow = _gridWidth <= 0 ? 4 : Math.Max(1, (int)((_gridWidth + TileGap) / (TileWidth + TileGap)));
        // Chunk leaves the last row short; each row carries its index.
        Items = [.. _shown.Chunk(perRow).Select((tiles, index) => new MediaRow(index, tiles))];
    }

    // --- selection and details ----------------------------------------------------------------

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasSelection), nameof(SelectionCount), nameof(EditLabel), nameof(CanCopy), nameof(CopyItems))]
    public partial IReadOnlyList<MediaTile> Selected { get; private set; } = [];

    public bool HasSelection => Selected.Count > 0;
    public int SelectionCount => Selected.Count;
    /// <summary>
    /// A new list is built on each access.
    /// </summary>
    private IReadOnlyList<Guid> SelectedIds => [.. Selected.Select(t => t.Id)];

    /// <summary>The row holding the tile chosen last, for the keyboard's menu; -1 for none.</summary>
    public int CurrentRow => Selected.Count == 0 ? -1
        : Items.FirstOrDefault(r => r.Tiles.Contains(Selected[^1]))?.Index ?? -1;

    public string EditLabel => SelectionCount > 1 ? Texts.Media.EditTogether(SelectionCount) : Texts.Common.Edit;

    /// <summary>One item's details, or a summary of several; null with nothing selected.</summary>
    [ObservableProperty]
    public partial object? Details { get; private set; }

    /// <summary>
    /// Chooses a tile: on its own, or added to (or taken from) the selection when
    /// <paramref name="extend"/> is set.
    /// </summary>
    public void Select(MediaTile tile, bool extend = false)
    {
        // With extend set, only this tile is toggled and the others keep their state.
        if (extend)
        {
            tile.IsSelected = !tile.IsSelected;
            return;
        }
        // Each change fires OnTileChanged, so SelectionChanged runs once for every tile cleared
        // and once for this tile.
        foreach (var other in _tiles.Where(t => t != tile && t.IsSelected)) other.IsSelected = false;
        tile.IsSelected = true;
    }

    private void OnTileChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(MediaTile.IsSelected)) SelectionChanged();
    }

    private void SelectionChanged()
    {
        // Rebuilt from the tiles, so Selected follows catalog order rather than the order of
        // clicks.
        var selected = _tiles.Where(t => t.IsSelected).ToList();
        Selected = selected;
        OnPropertyChanged(nameof(CurrentRow));
        OpenViewerCommand.NotifyCanExecuteChanged();
        EditCommand.NotifyCanExecuteChanged();
        LinkCommand.NotifyCanExecuteChanged();
        DeleteCommand.NotifyCanExecuteChanged();
        // A later change makes any details read still under way for an earlier single selection
        // discard its result.
        var version = ++_detailsVersion;
        if (selected.Count != 1)
        {
            // The summary counts all selected items but sums sizes only over those with a file.
            Details = selected.Count == 0 ? null : new MediaSelectionSummary(selected.Count,
                selected.Sum(t => t.Entry.File?.Size ?? 0), selected.Count(t => t.Entry.File is not null));
            return;
        }
        _ = LoadDetailsAsync(selected[0].Id, version);
    }

    private async Task LoadDetailsAsync(Guid id, int version)
    {
        try
        {
            var record = await _database.ReadMediaItemAsync(id);
            // A record that no longer exists clears the details.
            if (version == _detailsVersion) Details = record is null ? null : new MediaDetails(record, _dates.Formatter);
        }
        catch (Exception e) when (e is InvalidOperationException or IOException)
        {
            if (version == _detailsVersion) Warning = e.Message;
        }
    }

    [RelayCommand]
    private void OpenPerson(Guid? personId)
    {
        if (personId is not { } id) return;
        // Opens in the pane beside when there is one and neither pane is following the other;
        // otherwise it opens in this pane.
        var target = _pane.Beside is { IsFollowing: false } beside && !_pane.IsFollowing ? beside : _pane;
        target.ShowRecord(id);
        target.Section = AppSection.Person;
    }

    /// <summary>
    /// Needs one item's details on show, whose title goes into the history phrase.
    /// </summary>
    [RelayCommand]
    private Task RemoveLink(MediaLinkRow? row) =>
        row is null || Details is not MediaDetails details
            ? Task.CompletedTask
            : RunAsync(Texts.Media.MediaNotUnlinked,
                () => _database.UnlinkMediaAsync(row.LinkId, Texts.MediaHistory.UnlinkedFrom(details.Title, row.Text)));

    // --- viewer -------------------------------------------------------------------------------

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsViewerOpen))]
    public partial MediaViewerViewModel? Viewer { get; private set; }

    public bool IsViewerOpen => Viewer is not null;

    private bool CanOpenViewer() => SelectionCount == 1;

    [RelayCommand(CanExecute = nameof(CanOpenViewer))]
    private void OpenViewer()
    {
        // The viewer opens only for exactly one selected tile.
        if (Selected is not [var tile]) return;
        // To step, the viewer finds the tile's index in _shown and moves by step; an index outside
        // the list gives null. Each step also selects the tile in the grid, and closing the viewer
        // sets Viewer back to null.
        Viewer = new MediaViewerViewModel(tile, _database, _thumbnails, _onUiThread,
            (from, step) => _shown.ToList().FindIndex(t => t.Id == from.Id) is var i and >= 0
                ? _shown.ElementAtOrDefault(i + step)! : null!,
            shown => Select(shown), () => Viewer = null, ShowErrorAsync,
            openInPlayer: CanOpenInPlayer(tile) ? OpenInPlayer : null)
        {
            Copies = Copies
        };
    }

    public MediaCopies? Copies { get; }

    /// <summary>
    /// True only with a copy service and at least one selected item that has a file.
    /// </summary>
    public bool CanCopy => Copies is not null && Selected.Any(t => t.Entry.File is not null);

    /// <summary>
    /// Tiles for which MediaCopyItem.Of gives null are dropped.
    /// </summary>
    public IReadOnlyList<MediaCopyItem> CopyItems => [.. Selected.Select(MediaCopyItem.Of).OfType<MediaCopyItem>()];

    /// <summary>A recording is played by the system's own player, from a copy of its file.</summary>
    public bool CanOpenInPlayer(MediaTile tile) =>
        Copies is not null && _fileDialogs is not null && tile.Entry.File is not null && MediaTypes.IsRecording(tile.Type);

    [RelayCommand]
    private async Task OpenInPlayer(MediaTile? tile)
    {
        // Checked again, since the command can be invoked with any tile.
        if (tile is null || !CanOpenInPlayer(tile) || MediaCopyItem.Of(tile) is not { } item) return;
        try
        {
            // A null first path means the file could not be written out.
            var written = await Copies!.Start([item]).Written;
            if (written[0] is not { } path)
            {
                await ShowErrorAsync(Texts.Media.PlayerNotOpened, Texts.Media.RecordingMissing);
                return;
            }
            // False means no program opened the copy.
            if (!await _fileDialogs!.OpenFileAsync(path))
                await ShowErrorAsync(Texts.Media.PlayerNotOpened, Texts.Media.NoPlayer(item.File.FileName, path));
        }
        catch (Exception e) when (e is InvalidOperationException or IOException or UnauthorizedAccessException)
        {
            await ShowErrorAsync(Texts.Media.PlayerNotOpened, e.Message);
        }
    }

    // --- importing ----------------------------------------------------------------------------

    [RelayCommand]
    private async Task Import()
    {
        // Needs the view's file dialogs and an open database.
        if (_fileDialogs is null || _database.Current is null) return;
        var paths = await _fileDialogs.PickMediaAsync();
        await ImportAsync(paths);
    }

    /// <summary>Copies the files into the tree, into the collection shown, and says what could not be.</summary>
    public async Task ImportAsync(IReadOnlyList<string> paths)
    {
        if (paths.Count == 0 || _database.Current is null) return;
        // Captured once, so the import goes into the collection shown when it started.
        var collection = ShownCollection;
        var progress = new ProgressDialogViewModel
        {
            Title = Texts.Media.ImportingMedia,
            Message = collection is null ? Texts.Media.CopyingPaths(paths.Count) : Texts.Media.CopyingPathsFor(paths.Count, collection.Name),
            ConfirmText = ""
        };
        // The progress dialog stays up while the files are copied; its cancel stops the import.
        var shown = _showDialog(progress);
        // Stays null if the import is cancelled; an import error is kept in error instead.
        MediaImportResult? result = null;
        string? error = null;
        try
        {
            // Progress values go straight to the dialog, and the dialog's token stops the import.
            result = await _database.ImportMediaAsync(paths, new Progress<double>(p => progress.Progress = p),
                progress.CancellationToken, collection?.Id);
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception e) when (e is InvalidOperationException or IOException)
        {
            error = e.Message;
        }
        finally
        {
            // Runs in every case, and the dialog's task is awaited before any error or report is
            // shown.
            progress.Finish();
            await shown;
        }
        if (error is not null)
        {
            await ShowErrorAsync(Texts.Media.FilesNotImported, error);
            return;
        }
        // A cancelled import, or one with no duplicates and no failures, needs no report.
        if (result is null || result.Duplicates.Count == 0 && result.Failed.Count == 0) return;
        var lines = new List<string> { Texts.Media.FilesImported(result.Added.Count) };
        // Only file names are listed, without their folders.
        var duplicates = string.Join(", ", result.Duplicates.Select(d => Path.GetFileName(d.Path)));
        if (result.Duplicates.Count == 1) lines.Add(Texts.Media.DuplicateFile(duplicates));
        else if (result.Duplicates.Count > 1) lines.Add(Texts.Media.DuplicateFiles(result.Duplicates.Count, duplicates));
        if (result.Failed.Count > 0)
            lines.Add(Texts.Media.CouldNotBeRead(result.Failed.Count,
                string.Join(", ", result.Failed.Select(f => $"{Path.GetFileName(f.Path)} ({f.Reason})"))));
        // Reports the number added, plus the duplicates and the unreadable files with their
        // reasons, one per line.
        await ShowErrorAsync(Texts.Media.ImportFinished, string.Join(Environment.NewLine, lines));
    }

    // --- editing, linking, deleting -----------------------------------------------------------

    [RelayCommand(CanExecute = nameof(HasSelection))]
    private async Task Edit()
    {
        // A single item gets its full edit dialog; several share one batch dialog.
        var ids = SelectedIds;
        if (ids.Count == 1)
        {
            MediaRecord? record;
            try { record = await _database.ReadMediaItemAsync(ids[0]); }
            catch (Exception e) when (e is InvalidOperationException or IOException)
            {
                await ShowErrorAsync(Texts.Media.ItemNotOpened, e.Message);
                return;
            }
            // The item is gone, so there is nothing to edit.
            if (record is null) return;
            // Place lists, formatting and completion are loaded only when place preferences were
            // given.
            var dialog = new MediaDialogViewModel(record, null, _dates.Formatter, _dates.NormalizesTypedDates,
                _places is null ? null : await PlacePreferences.PlacesAsync(),
                _places is null ? null : await _places.FormatterAsync(),
                _places?.DefaultCountry, _places?.CompleterAsync())
            {
                Title = Texts.Media.EditItemTitle,
                ConfirmText = Texts.Common.Save
            };
            if (!await _showDialog(dialog)) return;
            var input = dialog.ToInput();
            // The history phrase falls back to the first file's name when the title is blank.
            await RunAsync(Texts.Media.ItemNotSaved, () => _database.UpdateMediaAsync(record.Id, input,
                Texts.MediaHistory.ChangedItem(MediaText.Title(input.Title, record.Files.FirstOrDefault()?.FileName) ?? "")));
            return;
        }
        var batch = new MediaBatchDialogViewModel(ids.Count, null, _dates.Formatter, _dates.NormalizesTypedDates)
        {
            Title = Texts.Media.EditItemsTitle(ids.Count),
            ConfirmText = Texts.Common.Save
        };
        if (!await _showDialog(batch)) return;
        var changes = batch.ToInput();
        await RunAsync(Texts.Media.ItemsNotSaved,
            () => _database.UpdateMediaManyAsync(ids, changes, Texts.MediaHistory.ChangedItems(ids.Count)));
    }

    [RelayCommand(CanExecute = nameof(HasSelection))]
    private async Task Link()
    {
        var ids = SelectedIds;
        if (ids.Count == 0) return;
        // The first selected title names a single item in the dialog title and the history phrase.
        var title = Selected[0].Title ?? "";
        var dialog = new MediaLinkDialogViewModel(_database, _onUiThread, ids.Count, _dates.Formatter, ids)
        {
            Title = ids.Count == 1 ? Texts.Media.LinkItemTitle(title) : Texts.Media.LinkItemsTitle(ids.Count),
            ConfirmText = Texts.Media.Link
        };
        // Cancelling, or confirming with no targets, links nothing.
        if (!await _showDialog(dialog) || dialog.Targets.Count == 0) return;
        var phrase = ids.Count == 1
            ? Texts.MediaHistory.LinkedItemTo(title, dialog.TargetText)
            : Texts.MediaHistory.LinkedItemsTo(ids.Count, dialog.TargetText);
        await RunAsync(Texts.Media.MediaNotLinked, () => _database.LinkMediaAsync(ids, dialog.Targets, phrase));
    }

    [RelayCommand(CanExecute = nameof(HasSelection))]
    private async Task Delete()
    {
        // Snapshot, so later selection changes cannot alter what the dialog described and what is
        // deleted.
        var selected = Selected;
        if (selected.Count == 0) return;
        var titles = selected.Select(t => t.Title ?? "").ToList();
        // Either the one title or a count phrase, used in both messages.
        var items = selected.Count == 1 ? (object)titles[0] : Texts.MediaHistory.ItemsCount(selected.Count);
        // The link total chooses the warning that the links go too.
        var links = selected.Sum(t => t.Entry.Links);
        var confirm = new MessageDialogViewModel
        {
            Title = selected.Count == 1 ? Texts.Media.DeleteItemTitle : Texts.Media.DeleteItemsTitle,
            Message = links == 0 ? Texts.Media.DeleteItemsMessage(items) : Texts.Media.DeleteItemsWithLinks(items, links),
            ConfirmText = Texts.Common.Delete,
            IsDestructive = true,
            IsUndoable = true
        };
        if (!await _showDialog(confirm)) return;
        await RunAsync(selected.Count == 1 ? Texts.Media.ItemNotDeleted : Texts.Media.ItemsNotDeleted,
            () => _database.DeleteMediaAsync([.. selected.Select(t => t.Id)], MediaText.Deleted(titles)));
    }

    /// <summary>Shows the selection in a tone of its own, or in its own colours again.</summary>
    [RelayCommand]
    private Task SetTone(PictureTone tone)
    {
        var ids = SelectedIds;
        if (ids.Count == 0) return Task.CompletedTask;
        // A single item is named by its title; several by a count.
        var items = ids.Count == 1 ? (object)(Selected[0].Title ?? "") : Texts.MediaHistory.ItemsCount(ids.Count);
        // Gray and sepia each have their own phrase; any other tone reads as returning to the
        // items' own colours.
        var phrase = tone switch
        {
            PictureTone.Gray => Texts.MediaHistory.ShowedGray(items),
            PictureTone.Sepia => Texts.MediaHistory.ShowedSepia(items),
            _ => ids.Count == 1 ? Texts.MediaHistory.ShowedOwnColour(items) : Texts.MediaHistory.ShowedOwnColours(items),
        };
        return RunAsync(Texts.Media.ToneNotSet, () => _database.SetMediaToneAsync(ids, tone, phrase));
    }

    /// <summary>Runs one change; a refusal is shown under the given title. The page reads again on the change it makes.</summary>
    private async Task RunAsync(string failed, Func<Task> change)
    {
        // No reload here; the page refreshes through the DataChanged handler once the service
        // reports the change.
        try
        {
            await change();
        }
        catch (Exception e) when (e is InvalidOperationException or IOException or NotSupportedException)
        {
            await ShowErrorAsync(failed, e.Message);
        }
    }

    /// <summary>
    /// The dialog's result is awaited but not looked at.
    /// </summary>
    private Task ShowErrorAsync(string title, string message) =>
        _showDialog(new MessageDialogViewModel { Title = title, Message = message, CancelText = "" });
}
