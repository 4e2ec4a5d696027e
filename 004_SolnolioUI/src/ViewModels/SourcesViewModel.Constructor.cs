/*
 * Holds the state of a page that lists sources, citations, repositories and collections, one at a
 * time, in a view picked from a fixed list of four. The constructor sets up the page from the
 * saved page settings and from the hosting pane, including the remembered selections, panel states
 * and any saved filters. It then subscribes to the pane's changes. Most other properties are
 * computed from the selected view and from the loaded row lists and catalog, so changing
 * SelectedView raises change notifications for the headings and texts that depend on it.
 */
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

public sealed partial class SourcesViewModel : ViewModelBase, IDisposable, IPagePanels, IListPlaces
{
    /// <summary>
    /// Both stale flags start true and the catalog starts as the empty catalog, so Heading and
    /// EmptyText can read counts before anything has been loaded.
    /// </summary>
    private bool _stale = true;
    private SourceCatalog _catalog = SourceCatalog.Empty;
    private bool _citationsStale = true;
    private HashSet<Guid> _persons = [];
    // The views offered, in list order.
    public IReadOnlyList<SourceViewChoice> Views { get; }

    /// <summary>
    /// Every census set listed by CensusSources.All is exposed.
    /// </summary>
    public IReadOnlyList<CensusSet> CensusSets { get; } = CensusSources.All;

    /// <summary>
    /// The four row lists start empty and are replaced as whole lists rather than changed in place.
    /// </summary>
    public IReadOnlyList<SourceRow> SourceRows { get; private set; } = [];

    public IReadOnlyList<RepositoryRow> RepositoryRows { get; private set; } = [];

    public IReadOnlyList<CollectionRow> CollectionRows { get; private set; } = [];

    public IReadOnlyList<CitationRow> CitationRows { get; private set; } = [];

    public SourcesViewModel(PaneViewModel pane, IDatabaseService database, SourcePageSettings settings,
        Action<Action> onUiThread, Func<DialogViewModel, Task<bool>>? showDialog = null,
        DatePreferences? dates = null, PeopleDirectory? people = null, MediaThumbnails? thumbnails = null,
        Func<IFileDialogs>? fileDialogs = null, ShortcutMap? shortcuts = null,
        Func<DialogViewModel, Task<bool>>? showNestedDialog = null)
    {
        // Without a supplied map a default one is built, and its Changed event is subscribed to
        // either way.
        Shortcuts = shortcuts ?? new ShortcutMap(null);
        Shortcuts.Changed += OnShortcutsChanged;
        // Media opened from the details panel is routed back through the pane by id.
        DetailsMedia = new LinkedMediaViewModel(database, thumbnails, onUiThread, showDialog, dates, fileDialogs,
            id => pane.OpenMedia(id));
        _people = people;
        _fileDialogs = fileDialogs;
        _showNestedDialog = showNestedDialog;
        _thumbnails = thumbnails;
        _pane = pane;
        _database = database;
        _settings = settings;
        _onUiThread = onUiThread;
        _showDialog = showDialog;
        // With no date preferences supplied, a set built from default date settings is used.
        _datePreferences = dates ?? new DatePreferences(new DateSettings());
        // One id is taken from the pane for each of the four lists, keyed by the list's name.
        _sourceId = ListIds.SelectedIn(pane, "sources");
        _citationId = ListIds.SelectedIn(pane, "citations");
        _repositoryId = ListIds.SelectedIn(pane, "repositories");
        _collectionId = ListIds.SelectedIn(pane, "collections");
        Views =
        [
            new SourceViewChoice(SourceView.Sources, Texts.Sources.ViewSources),
            new SourceViewChoice(SourceView.Citations, Texts.Sources.ViewCitations),
            new SourceViewChoice(SourceView.Repositories, Texts.Sources.ViewRepositories),
            new SourceViewChoice(SourceView.Collections, Texts.Sources.ViewCollections),
        ];
        // The saved view name is compared case-insensitively with each enum name, so "citations"
        // selects the Citations view. A null, empty or unknown name falls back to Views[0], the
        // sources view.
        SelectedView = Views.FirstOrDefault(v =>
            v.Value.ToString().Equals(settings.View, StringComparison.OrdinalIgnoreCase)) ?? Views[0];
        ShowDetails = pane.PanelOpen(PagePanel.Right, settings.ShowDetails);
        DetailsWidth = ClampDetailsWidth(settings.DetailsWidth);
        ShowFilters = pane.PanelOpen(PagePanel.Left, settings.ShowFilters);
        // TryParse also accepts numeric strings, such as "99", which yield values outside the
        // enum. IsDefined rejects these, and they fall back to the default sort, as unparsable
        // text does.
        Sort = Enum.TryParse(settings.Sort, true, out SourceSort sort) && Enum.IsDefined(sort) ? sort : default;
        SortDescending = settings.SortDescending;
        // Each filter list starts with only its "all" entry, and that entry is selected.
        RepositoryFilters = [AllRepositories];
        RepositoryFilter = AllRepositories;
        CollectionFilters = [AllCollections];
        CollectionFilter = AllCollections;
        if (pane.SourceFilters is { } saved)
        {
            // _applying is true only while the saved search, text, year and person filters are
            // assigned.
            _restore = saved;
            _applying = true;
            SearchText = saved.Search;
            SourceFilterText = saved.SourceText;
            FromYear = saved.FromYear;
            ToYear = saved.ToYear;
            OnlyPersons = saved.OnlyPersons;
            _applying = false;
        }
        // The pane subscription is made only after every property has been set.
        _pane.PropertyChanged += OnPaneChanged;
        WatchBeside(_pane.Beside);
        UpdatePersons();
        // _remembers is raised last, after every property has been assigned in the constructor.
        _remembers = true;
    }

    public bool IsDatabaseOpen => _database.Current is not null;

    /// <summary>
    /// Changing the view re-raises every view-dependent text and flag, and refreshes whether Edit,
    /// Delete and Copy can run.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsSourcesView), nameof(IsRepositoriesView),
        nameof(IsCollectionsView), nameof(IsCitationsView),
        nameof(Heading), nameof(AddText), nameof(SearchPlaceholder),
        nameof(HasFilters), nameof(HasSourceFilters), nameof(EmptyText),
        nameof(YearsLabel), nameof(PersonsText),
        nameof(DetailsHint), nameof(ShowsDetailsHint))]
    [NotifyCanExecuteChangedFor(nameof(EditCommand), nameof(DeleteCommand), nameof(CopyCommand))]
    public partial SourceViewChoice SelectedView { get; set; }

    public bool IsSourcesView => SelectedView.Value == SourceView.Sources;

    public bool IsRepositoriesView => SelectedView.Value == SourceView.Repositories;

    public bool IsCollectionsView => SelectedView.Value == SourceView.Collections;

    public bool IsCitationsView => SelectedView.Value == SourceView.Citations;

    [ObservableProperty]
    public partial bool IsLoading { get; private set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasNotice))]
    public partial string? Notice { get; private set; }

    public bool HasNotice => Notice is not null;

    /// <summary>
    /// Each arm passes the count of the shown rows and a total. For citations, the total falls back
    /// to CitationTotal while _citations is null.
    /// </summary>
    public string Heading => SelectedView.Value switch
    {
        SourceView.Repositories => Count(Texts.Sources.ViewRepositories, RepositoryRows.Count, _catalog.Repositories.Count),
        SourceView.Collections => Count(Texts.Sources.ViewCollections, CollectionRows.Count, _catalog.Collections.Count),
        SourceView.Citations => Count(Texts.Sources.ViewCitations, CitationRows.Count, _citations?.Citations.Count ?? CitationTotal),
        _ => Count(Texts.Sources.ViewSources, SourceRows.Count, _catalog.Sources.Count),
    };

    /// <summary>
    /// Adds the per-source citation counts in the catalog; sources with 3 and 2 citations give 5.
    /// </summary>
    private int CitationTotal => _catalog.Sources.Sum(s => s.Citations);

    public string AddText => SelectedView.Value switch
    {
        SourceView.Repositories => Texts.Sources.AddRepository,
        SourceView.Collections => Texts.Sources.AddCollection,
        SourceView.Citations => Texts.Sources.AddCitation,
        _ => Texts.Sources.AddSource,
    };

    public string SearchPlaceholder => SelectedView.Value switch
    {
        SourceView.Repositories => Texts.Sources.SearchRepositories,
        SourceView.Collections => Texts.Sources.SearchCollections,
        SourceView.Citations => Texts.Sources.SearchCitations,
        _ => Texts.Sources.SearchSources,
    };

    public string DetailsHint => SelectedView.Value switch
    {
        SourceView.Repositories => Texts.Sources.SelectRepository,
        SourceView.Collections => Texts.Sources.SelectCollection,
        SourceView.Citations => Texts.Sources.SelectCitation,
        _ => Texts.Sources.SelectSource,
    };

    /// <summary>
    /// Arm order matters. An empty catalog gives the "none yet" text, and any other empty list
    /// gives NothingMatches. In the citations view, an empty string is returned while _citations is
    /// null, and the "none yet" text only when the loaded set has no citations.
    /// </summary>
    public string EmptyText => SelectedView.Value switch
    {
        SourceView.Repositories when _catalog.Repositories.Count == 0 => Texts.Sources.NoRepositoriesYet,
        SourceView.Collections when _catalog.Collections.Count == 0 => Texts.Sources.NoCollectionsYet,
        SourceView.Sources when _catalog.Sources.Count == 0 => Texts.Sources.NoSourcesYet,
        SourceView.Citations when _citations is null => "",
        SourceView.Citations when _citations?.Citations.Count == 0 => Texts.Sources.NoCitationsYet,
        _ => Texts.Sources.NothingMatches,
    };

    /// <summary>
    /// Checks only the row list of the current view, so a filtered-out list counts as empty even
    /// when the catalog has entries.
    /// </summary>
    public bool IsEmpty => SelectedView.Value switch
    {
        SourceView.Repositories => RepositoryRows.Count == 0,
        SourceView.Collections => CollectionRows.Count == 0,
        SourceView.Citations => CitationRows.Count == 0,
        _ => SourceRows.Count == 0,
    };

    /// <summary>
    /// A change of citation, repository or collection refreshes only Edit and Delete. A change of
    /// source also refreshes Copy.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(EditCommand), nameof(DeleteCommand))]
    [NotifyPropertyChangedFor(nameof(ShowsDetailsHint))]
    public partial CitationRow? SelectedCitation { get; set; }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(EditCommand), nameof(DeleteCommand), nameof(CopyCommand))]
    [NotifyPropertyChangedFor(nameof(ShowsDetailsHint))]
    public partial SourceRow? SelectedSource { get; set; }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(EditCommand), nameof(DeleteCommand))]
    [NotifyPropertyChangedFor(nameof(ShowsDetailsHint))]
    public partial RepositoryRow? SelectedRepository { get; set; }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(EditCommand), nameof(DeleteCommand))]
    [NotifyPropertyChangedFor(nameof(ShowsDetailsHint))]
    public partial CollectionRow? SelectedCollection { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DetailsShown), nameof(ShowsDetailsHint))]
    public partial ViewModelBase? Details { get; private set; }

    public LinkedMediaViewModel DetailsMedia { get; }

    /// <summary>
    /// True only when no details are shown and nothing is selected in the current view. A selection
    /// in another view does not hide the hint.
    /// </summary>
    public bool ShowsDetailsHint => Details is null && SelectedView.Value switch
    {
        SourceView.Repositories => SelectedRepository is null,
        SourceView.Collections => SelectedCollection is null,
        SourceView.Citations => SelectedCitation is null,
        _ => SelectedSource is null,
    };

    [ObservableProperty]
    public partial IReadOnlyList<SourceTypeFilter> TypeFilters { get; private set; } = [];

    [ObservableProperty]
    public partial IReadOnlyList<SourceFilterChoice> SourceFilters { get; private set; } = [];
}
