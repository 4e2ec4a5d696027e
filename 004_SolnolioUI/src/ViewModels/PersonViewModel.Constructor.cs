/*
 * Builds the person page by creating its child view models (event images, map, tag picker, linked
 * media, people list, search and the page sections) from a few required services and many optional
 * ones, filling in defaults where an optional one is missing. It connects the people list to the
 * pane so the pane keeps the filter and search text, and it forwards highlight changes to the map.
 * Starting tab, panel visibility and widths come from the pane and the saved settings. After that
 * the constructor builds the rows once and subscribes to the pane. The rest of this part declares
 * the observable state and the empty starting lists that later loading replaces.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.UI.Services;
using Avalonia.Platform;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One person's page: events, sources and relationships, with the people list beside it.
/// </summary>
public partial class PersonViewModel : ViewModelBase, IDisposable, IPagePanels
{
    private System.Collections.Generic.IReadOnlyList<ResearchSuggestionRow> _suggestions
        = System.Array.Empty<ResearchSuggestionRow>();

    /// <summary>
    /// These four lists share one shape, an event row paired with an int named Known, and start as
    /// empty arrays so that reads before a load see no entries rather than null.
    /// </summary>
    private System.Collections.Generic.IReadOnlyList<(PersonEventRow Row, int Known)> _familyEvents
        = System.Array.Empty<(PersonEventRow, int)>();

    private System.Collections.Generic.IReadOnlyList<(PersonEventRow Row, int Known)> _nationalEvents
        = System.Array.Empty<(PersonEventRow, int)>();

    private System.Collections.Generic.IReadOnlyList<(PersonEventRow Row, int Known)> _globalEvents
        = System.Array.Empty<(PersonEventRow, int)>();

    private System.Collections.Generic.IReadOnlyList<(PersonEventRow Row, int Known)> _ownHistory
        = System.Array.Empty<(PersonEventRow, int)>();

    /// <summary>Every panel on the page, in reading order.</summary>
    public IReadOnlyList<PersonSectionViewModel> Sections
    {
        get;
    }

    private readonly PersonText _text = new();
    private bool _stale = true;
    private System.Collections.Generic.IReadOnlyList<PartnerChoice> _partners
        = System.Array.Empty<PartnerChoice>();
    private System.Collections.Generic.IReadOnlyList<PersonEventRow> _ownEvents
        = System.Array.Empty<PersonEventRow>();
    /// <summary>
    /// A set of source ids, so adding the same id twice keeps a single entry.
    /// </summary>
    private readonly System.Collections.Generic.HashSet<Guid> _openSources = new();
    /// <summary>
    /// The order here is the order of the tabs; Overview comes first and the constructor falls back
    /// to it when the pane's saved tab matches none of these.
    /// </summary>
    public IReadOnlyList<TreeChoice<PersonTab>> Tabs { get; } =
    [
        new(PersonTab.Overview, Texts.Person.TabOverview),
        new(PersonTab.Events, Texts.Common.Events),
        new(PersonTab.Sources, Texts.Common.Sources),
        new(PersonTab.Notes, Texts.Common.Notes),
        new(PersonTab.Research, Texts.Person.TabResearch),
        new(PersonTab.Media, Texts.Common.Media),
    ];

    /// <summary>The people list.</summary>
    public PeoplePanelViewModel People
    {
        get;
    }

    /// <summary>
    /// IsTimeline compares the chosen entry's Value against Timeline, so Table is the only other
    /// view.
    /// </summary>
    public IReadOnlyList<EventViewChoice> EventViews { get; } =
    [
        new(PersonEventView.Table, Texts.Person.Table),
        new(PersonEventView.Timeline, Texts.Person.Timeline),
    ];

    public EventMapViewModel Map
    {
        get;
    }

    public PersonSearchViewModel Search
    {
        get;
    }

    /// <summary>
    /// Only pane, database, settings and onUiThread are required. Of the optional dependencies,
    /// most get a default here, while printing, places, showNestedDialog, fileDialogs and
    /// thumbnails are kept even when null. Task actions are left null when no showDialog is given.
    /// </summary>
    public PersonViewModel(
        PaneViewModel pane,
        IDatabaseService database,
        PersonPageSettings settings,
        Action<Action> onUiThread,
        Func<DateOnly>? today = null,
        Func<DialogViewModel, Task<bool>>? showDialog = null,
        DatePreferences? dates = null,
        PersonLayout? layout = null,
        PeopleDirectory? people = null,
        Func<DialogViewModel, Task<bool>>? showNestedDialog = null,
        MediaThumbnails? thumbnails = null,
        Func<IFileDialogs>? fileDialogs = null,
        MapTiles? mapTiles = null,
        PlacePreferences? places = null,
        ResearchPreferences? research = null,
        MediaPageSettings? media = null,
        SheetPrinting? printing = null,
        MediaCopies? copies = null,
        PeopleScores? scores = null)
    {
        _printing = printing;
        // When media is null, the opener is given a fresh MediaPageSettings instead.
        _eventImages = new EventImageOpener(
            media ?? new MediaPageSettings(), pane.OpenMedia, showDialog, database, thumbnails, onUiThread, copies);
        _places = places;
        // Must be set before the people list is built, because the default PeopleScores below
        // receives this same _research instance.
        _research = research ?? new ResearchPreferences(settings);
        // The edit callback casts the map item's row with "as", so a row that is not a
        // PersonEventRow reaches EditEventCommand as null. The map reads its path flag from
        // settings and writes changes back to settings.MapShowsPath.
        Map = new EventMapViewModel(
            database,
            mapTiles,
            onUiThread,
            e => EditEventCommand.Execute(e.Row as PersonEventRow),
            settings.MapShowsPath,
            value => settings.MapShowsPath = value,
            MapItems.Events,
            places);
        // Only changes to Highlighted are copied to the map; other property changes on Highlights
        // are ignored.
        Highlights.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(FactHighlights.Highlighted))
            {
                Map.Highlighted = Highlights.Highlighted;
            }
        };
        TagPicker = new TagPickerViewModel(AddTagAsync, CreateTagAsync, OpenTagPickerAsync);
        Media = new LinkedMediaViewModel(
            database, thumbnails, onUiThread, showDialog, dates, fileDialogs, id => pane.OpenMedia(id));
        _showNestedDialog = showNestedDialog;
        _fileDialogs = fileDialogs;
        _thumbnails = thumbnails;
        // Must be assigned before People, which takes _people as its data source.
        _people = people ?? new PeopleDirectory(database, settings, onUiThread, today);
        People = new PeoplePanelViewModel(
            _people,
            settings,
            onUiThread,
            OpenPerson,
            (text, limit, include, cancellationToken) =>
                database.FindPersonsAsync(text, limit, cancellationToken, include),
            () => database.SearchReady,
            pane.PeopleFilter,
            pane.OpenInNewTab,
            scores ?? new PeopleScores(database, _research, settings, onUiThread, today));
        // Picking a person from the list closes the people overlay.
        People.PersonChosen += (_, _) => IsPeopleOverlayOpen = false;
        People.FilterChanged += (_, _) => pane.PeopleFilter = People.Filter;
        // The pane's saved search text is copied in before the PropertyChanged handler below is
        // attached, so this first copy is not written back to the pane.
        People.SearchText = pane.PeopleSearch;
        People.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(PeoplePanelViewModel.SearchText))
            {
                pane.PeopleSearch = People.SearchText;
            }
        };
        // Date preferences default to ones built on a new DateSettings, and the layout defaults to
        // one read from the page settings.
        _datePreferences = dates ?? new DatePreferences(new DateSettings());
        _layout = layout ?? new PersonLayout(settings);
        AlwaysCompact = _layout.AlwaysCompact;
        SidebarStaysInView = _layout.SidebarStaysInView;
        _collapsed = pane.CollapsedSections;
        // Every section is given this view model, _layout and _collapsed, so those must be
        // assigned first; the list order is the reading order of the panels.
        Sections =
        [
            new(this, _layout, _collapsed, PersonSection.Timeline, Texts.Person.SectionTimeline),
            new(this, _layout, _collapsed, PersonSection.Names, Texts.Person.SectionNames),
            new(this, _layout, _collapsed, PersonSection.Events, Texts.Common.Events),
            new(this, _layout, _collapsed, PersonSection.Sources, Texts.Common.Sources),
            new(this, _layout, _collapsed, PersonSection.Notes, Texts.Common.Notes),
            new(this, _layout, _collapsed, PersonSection.Tasks, Texts.Person.SectionTasks),
            new(this, _layout, _collapsed, PersonSection.Media, Texts.Common.Media),
            new(this, _layout, _collapsed, PersonSection.Map, Texts.Person.SectionMap),
            new(this, _layout, _collapsed, PersonSection.OnlineSearch, Texts.OnlineSearches.Heading),
        ];
        _showDialog = showDialog;
        _tasks = showDialog == null ? null : new ResearchTaskActions(database, onUiThread, showDialog);
        _pane = pane;
        _database = database;
        _settings = settings;
        _onUiThread = onUiThread;
        // The default "today" is taken from the local clock.
        _today = today ?? (() => DateOnly.FromDateTime(DateTime.Now));
        Search = new PersonSearchViewModel(database, onUiThread, OpenPerson);
        // Each side panel's open state comes from the pane, which is also passed the saved setting
        // for that panel.
        ShowRelationships = pane.PanelOpen(PagePanel.Right, settings.ShowRelationships);
        ShowSuggestions = settings.ShowResearchSuggestions;
        // Saved widths are clamped before use, so an out-of-range stored value is not applied as
        // it stands.
        RelationshipsWidth = ClampWidth(settings.RelationshipsWidth);
        ShowPeople = pane.PanelOpen(PagePanel.Left, settings.ShowPeople);
        PeopleWidth = ClampPeopleWidth(settings.PeopleWidth);
        // The pane's remembered tab is used when one of the Tabs entries has that value; otherwise
        // the page opens on Tabs[0], the overview.
        Tab = Tabs.FirstOrDefault(t => t.Value == pane.PersonTab) ?? Tabs[0];
        ShowOthersEventsOnOverview = settings.OverviewShowsOthersEvents;
        // The rows are built once before the pane subscriptions are attached, so the page has
        // content as soon as it is constructed.
        RefreshRows();
        _pane.PropertyChanged += OnPaneChanged;
        _pane.PeopleListRequested += OnPeopleListRequested;
        // Set last, after every panel value above has received its starting value.
        _panelsRead = true;
    }

    /// <summary>Whether a database is open.</summary>
    public bool IsDatabaseOpen => _database.Current != null;

    /// <summary>Whether a record is being shown.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsStart))]
    public partial bool HasRecord { get; private set; }

    /// <summary>Whether the current record is still loading.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsStart))]
    public partial bool IsLoading { get; private set; }

    /// <summary>Why the current record could not be shown, for the overlay.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsStart), nameof(HasNotice))]
    public partial string? Notice { get; private set; }

    /// <summary>Whether the overlay has a sentence to show instead of the spinner.</summary>
    public bool HasNotice => Notice != null;

    /// <summary>Whether the start overlay shows: no record and nothing loading.</summary>
    public bool ShowsStart => !HasRecord && !IsLoading;

    /// <summary>
    /// Whether the open database has no people at all, once the people list has loaded.
    /// </summary>
    public bool IsTreeEmpty =>
        IsDatabaseOpen && !_people.IsLoading && _people.All.Count == 0;

    /// <summary>Whether the start overlay offers the search: an open database with people in it.</summary>
    public bool ShowsStartSearch => IsDatabaseOpen && !IsTreeEmpty;

    /// <summary>Which tab shows.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsOverview))]
    public partial TreeChoice<PersonTab> Tab { get; set; }

    /// <summary>Whether the overview tab shows.</summary>
    public bool IsOverview => Tab.Value == PersonTab.Overview;

    /// <summary>
    /// Get-only and created with the object, so the constructor can subscribe to it before anything
    /// else uses it.
    /// </summary>
    public FactHighlights Highlights { get; } = new();

    /// <summary>
    /// Setting Rows also raises a change for HasNoSections, which reads Rows.Count.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasNoSections))]
    public partial System.Collections.Generic.IReadOnlyList<PersonSectionRow> Rows { get; private set; }
        = System.Array.Empty<PersonSectionRow>();

    /// <summary>Whether there are no rows.</summary>
    public bool HasNoSections => Rows.Count == 0;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsTimeline))]
    public partial EventViewChoice EventView { get; set; }

    public bool IsTimeline => EventView.Value == PersonEventView.Timeline;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(RelationshipsExpanded))]
    public partial bool ShowRelationships { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(RelationshipsExpanded))]
    public partial bool IsNarrow { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(RelationshipsExpanded))]
    public partial bool IsRelationshipsOverlayOpen { get; private set; }

    /// <summary>
    /// On a narrow layout only the overlay state counts; otherwise the saved ShowRelationships flag
    /// does. For example, with IsNarrow true, ShowRelationships true and the overlay closed, this
    /// gives false. All three inputs raise a change for this property.
    /// </summary>
    public bool RelationshipsExpanded => IsNarrow ? IsRelationshipsOverlayOpen : ShowRelationships;

    public bool ShowParents
    {
        get => _settings.RelationsShowParents;
        // These three toggles keep no field of their own: SetProperty writes the value into the
        // settings object through the callback and raises PropertyChanged, but only when the new
        // value differs from the stored one.
        set => SetProperty(_settings.RelationsShowParents, value, _settings, (s, v) => s.RelationsShowParents = v);
    }

    public bool ShowSiblings
    {
        get => _settings.RelationsShowSiblings;
        set => SetProperty(_settings.RelationsShowSiblings, value, _settings, (s, v) => s.RelationsShowSiblings = v);
    }

    public bool ShowPartners
    {
        get => _settings.RelationsShowPartners;
        set => SetProperty(_settings.RelationsShowPartners, value, _settings, (s, v) => s.RelationsShowPartners = v);
    }

    /// <summary>
    /// Changing ShowPeople also raises a change for PeopleExpanded.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(PeopleExpanded))]
    public partial bool ShowPeople { get; set; }

    /// <summary>
    /// Heading text and badge, tag and name lists all start empty, so a page with no record loaded
    /// shows blank values rather than null.
    /// </summary>
    private string _heading = "";
    private string _detail = "";
    private System.Collections.Generic.IReadOnlyList<PersonBadge> _badges = System.Array.Empty<PersonBadge>();
    private System.Collections.Generic.IReadOnlyList<TagChip> _tags = System.Array.Empty<TagChip>();
    private System.Collections.Generic.IReadOnlyList<PersonNameRow> _names
        = System.Array.Empty<PersonNameRow>();

    private System.Collections.Generic.IReadOnlyList<PersonEventRow> _events
        = System.Array.Empty<PersonEventRow>();

    private System.Collections.Generic.IReadOnlyList<LifeTimelineEntry> _lifeTimeline
        = System.Array.Empty<LifeTimelineEntry>();

    private System.Collections.Generic.IReadOnlyList<QuickAction> _quickActions
        = System.Array.Empty<QuickAction>();

    private System.Collections.Generic.IReadOnlyList<PersonSourceGroup> _sources
        = System.Array.Empty<PersonSourceGroup>();

    private System.Collections.Generic.IReadOnlyList<PersonNoteRow> _notes
        = System.Array.Empty<PersonNoteRow>();

    private System.Collections.Generic.IReadOnlyList<PersonTaskRow> _taskRows
        = System.Array.Empty<PersonTaskRow>();

    private System.Collections.Generic.IReadOnlyList<ResearchSuggestionRow> _researchSuggestions
        = System.Array.Empty<ResearchSuggestionRow>();

    private System.Collections.Generic.IReadOnlyList<RelativeRow> _parents
        = System.Array.Empty<RelativeRow>();

    private System.Collections.Generic.IReadOnlyList<RelativeRow> _children
        = System.Array.Empty<RelativeRow>();

    private System.Collections.Generic.IReadOnlyList<UnionRow> _unions
        = System.Array.Empty<UnionRow>();
    /// <summary>
    /// Counts start as PersonCounts.None until a record is loaded.
    /// </summary>
    private PersonCounts _counts = PersonCounts.None;

    /// <summary>
    /// A private property rather than a field, holding the full event list, which starts empty.
    /// </summary>
    private System.Collections.Generic.IReadOnlyList<PersonEventRow> AllEvents {
        get;
        set;
    } = System.Array.Empty<PersonEventRow>();
    private System.Collections.Generic.IReadOnlyList<OverviewEventChoice> _overviewEvents
        = System.Array.Empty<OverviewEventChoice>();
    /// <summary>
    /// The own-history values start as "first" with placeholder texts: the newest label is the
    /// literal "(0)" and the oldest uses the no-events text.
    /// </summary>
    private bool _ownHistoryFirst = true;
    private string _ownHistoryNewest = "(0)";
    private string _ownHistoryOldest = Texts.Person.NoEventsRecorded;
}
