/*
 * View model for one family page. It holds the two partner cards, the related families, the event
 * rows and five collapsible sections, and it also owns a family list, a map and linked media. The
 * constructor fills in defaults for any optional services that are not supplied. It passes the
 * UI-thread callback on to each helper it builds and sets the event toggles and panel layout from
 * the saved page settings. Event rows are kept in four separate lists by source, and each row
 * carries a sort key and a group number.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Localization.Texts;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.Graph;
using Solnolio.UI.Services;
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One family unit on screen: the couple, the events around the union, and
/// the children from this union.
/// </summary>
public sealed partial class FamilyViewModel : ViewModelBase, IDisposable, IPagePanels
{
    private readonly PaneViewModel _pane;
    private readonly IDatabaseService _database;
    private readonly FamilyPageSettings _settings;
    /// <summary>
    /// Runs an action through the caller's dispatcher. The image opener, map, media, list and any
    /// default directories all receive this same callback.
    /// </summary>
    private readonly Action<Action> _onUiThread;
    private readonly MediaThumbnails? _thumbnails;
    /// <summary>
    /// Supplies the current date. When none is injected, it uses the local date from DateTime.Now.
    /// </summary>
    private readonly Func<DateOnly> _today;
    private readonly Func<DialogViewModel, Task<bool>>? _showDialog;
    private readonly EventImageOpener _eventImages;
    private readonly DatePreferences _datePreferences;
    private readonly PeopleDirectory _people;
    private readonly Func<DialogViewModel, Task<bool>>? _showNestedDialog;
    private readonly Func<IFileDialogs>? _fileDialogs;
    private readonly CollapsedSections _collapsed;
    private CancellationTokenSource? _load;
    private CancellationTokenSource? _changeDelay;
    private Task<IReadOnlyList<EventTypeRecord>>? _eventTypes;
    private readonly PersonText _text = new();
    private bool _attached;
    private int _version;
    private FamilyUnit? _family;
    private FamilyRecord? _record;
    private readonly PlacePreferences? _places;
    /// <summary>
    /// Set only as the last step of the constructor. It is still false while ShowList, the event
    /// toggles and ListWidth are assigned from settings.
    /// </summary>
    private readonly bool _panelsRead;
    private readonly SheetPrinting? _printing;

    /// <summary>
    /// ShowsStart is derived from both HasRecord and IsLoading, so each of them raises a change
    /// notification for it.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsStart))]
    public partial bool HasRecord { get; private set; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsStart))]
    public partial bool IsLoading { get; private set; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasNotice))]
    public partial string? Notice { get; private set; }

    public bool HasNotice => Notice is not null;

    /// <summary>True when no family is shown and none is loading.</summary>
    public bool ShowsStart => !HasRecord && !IsLoading;

    [ObservableProperty]
    public partial FamilyKey? Key { get; private set; }

    [ObservableProperty]
    public partial string Title { get; private set; } = "";

    [ObservableProperty]
    public partial string? Detail { get; private set; }

    [ObservableProperty]
    public partial FamilyPartnerCard? Partner1 { get; private set; }

    [ObservableProperty]
    public partial FamilyPartnerCard? Partner2 { get; private set; }

    [ObservableProperty]
    public partial IReadOnlyList<FamilyLink> RelatedFamilies { get; private set; } = Array.Empty<FamilyLink>();

    [ObservableProperty]
    public partial IReadOnlyList<FamilyEventRow> Events { get; private set; } = Array.Empty<FamilyEventRow>();

    /// <summary>
    /// Unlike most properties here, the four event toggles are publicly settable, and each one also
    /// notifies ShowsEventInfo.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsEventInfo))]
    public partial bool ShowNationalEvents { get; set; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsEventInfo))]
    public partial bool ShowGlobalEvents { get; set; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsEventInfo))]
    public partial bool ShowOwnHistoricalEvents { get; set; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsEventInfo))]
    public partial bool ShowEventImages { get; set; }

    /// <summary>
    /// Rows are held per source: own events, national, global and own historical. Each row is
    /// paired with an integer sort key and a group number.
    /// </summary>
    private IReadOnlyList<(FamilyEventRow Row, int Sort, int Group)> _ownEvents = [];
    private IReadOnlyList<(FamilyEventRow Row, int Sort, int Group)> _nationalEvents = [];
    private IReadOnlyList<(FamilyEventRow Row, int Sort, int Group)> _globalEvents = [];
    private IReadOnlyList<(FamilyEventRow Row, int Sort, int Group)> _ownHistory = [];

    public FamilyListViewModel List { get; }

    public FamilySectionViewModel EventsSection { get; }
    public FamilySectionViewModel MapSection { get; }
    public FamilySectionViewModel NotesSection { get; }
    public FamilySectionViewModel ChildrenSection { get; }
    public FamilySectionViewModel MediaSection { get; }
    public LinkedMediaViewModel Media { get; }

    /// <summary>
    /// Both values read the database service directly rather than being stored, so a change is only
    /// seen when NotifyDatabaseState raises their notifications.
    /// </summary>
    public bool IsDatabaseOpen => _database.Current is not null;
    /// <summary>
    /// A null Graph makes this false even with a database open. For example, PersonCount 0 gives
    /// true, and PersonCount 3 gives false.
    /// </summary>
    public bool IsTreeEmpty => IsDatabaseOpen && _database.Graph is { PersonCount: 0 };

    private void NotifyDatabaseState()
    {
        OnPropertyChanged(nameof(IsDatabaseOpen));
        OnPropertyChanged(nameof(IsTreeEmpty));
    }

    public FamilyViewModel(
        PaneViewModel pane,
        IDatabaseService database,
        FamilyPageSettings settings,
        Action<Action> onUiThread,
        Func<DialogViewModel, Task<bool>>? showDialog = null,
        DatePreferences? dates = null,
        PeopleDirectory? people = null,
        FamilyDirectory? families = null,
        Func<DateOnly>? today = null,
        MediaThumbnails? thumbnails = null,
        MapTiles? mapTiles = null,
        PlacePreferences? places = null,
        MediaPageSettings? media = null,
        Func<IFileDialogs>? fileDialogs = null,
        Func<DialogViewModel, Task<bool>>? showNestedDialog = null,
        SheetPrinting? printing = null,
        MediaCopies? copies = null)
    {
        _printing = printing;
        _showNestedDialog = showNestedDialog;
        _fileDialogs = fileDialogs;
        // Built from the constructor parameters rather than the fields, because _database is not
        // assigned until later. Missing media settings fall back to a fresh MediaPageSettings.
        _eventImages = new EventImageOpener(
            media ?? new MediaPageSettings(), pane.OpenMedia, showDialog, database, thumbnails,
            onUiThread, copies: copies);
        _places = places;
        Map = new EventMapViewModel(
            database, mapTiles, onUiThread, items: MapItems.Events, places: places);
        _thumbnails = thumbnails;
        _pane = pane;
        // All five sections share the pane's CollapsedSections object, so they read and write
        // collapsed state through the pane.
        _collapsed = pane.CollapsedSections;
        // Each section pairs a FamilySection value with its heading text.
        EventsSection = new FamilySectionViewModel(_collapsed, FamilySection.Events, Family.SectionEvents);
        MapSection = new FamilySectionViewModel(_collapsed, FamilySection.Map, Family.SectionMap);
        NotesSection = new FamilySectionViewModel(_collapsed, FamilySection.Notes, Family.SectionNotes);
        ChildrenSection = new FamilySectionViewModel(_collapsed, FamilySection.Children, Family.SectionChildren);
        MediaSection = new FamilySectionViewModel(_collapsed, FamilySection.Media, Family.SectionMedia);
        Media = new LinkedMediaViewModel(
            database, thumbnails, onUiThread, showDialog, dates, fileDialogs,
            open: pane.OpenMedia);
        _database = database;
        _settings = settings;
        _onUiThread = onUiThread;
        _showDialog = showDialog;
        _today = today ?? (() => DateOnly.FromDateTime(DateTime.Now));
        _datePreferences = dates ?? new DatePreferences(new DateSettings());
        // This must be assigned before List is built, because the default FamilyDirectory below is
        // created with _people.
        _people = people ?? new PeopleDirectory(database, new PersonPageSettings(), onUiThread);
        List = new FamilyListViewModel(
            families ?? new FamilyDirectory(database, _people, onUiThread),
            onUiThread,
            entry => Open(entry.Key, focus: Focus(entry)));
        // Any chosen family also closes the list overlay.
        List.FamilyChosen += (_, _) => IsListOverlayOpen = false;
        // Asks the pane whether the left panel is open, passing the saved ShowFamilies value.
        ShowList = pane.PanelOpen(PagePanel.Left, settings.ShowFamilies);
        ShowNationalEvents = settings.ShowNationalEvents;
        ShowGlobalEvents = settings.ShowGlobalEvents;
        ShowOwnHistoricalEvents = settings.ShowOwnHistoricalEvents;
        ShowEventImages = settings.ShowEventImages;
        ShowEventDescriptions = settings.ShowEventDescriptions;
        // The saved width goes through ClampListWidth before it is used.
        ListWidth = ClampListWidth(settings.FamiliesWidth);
        // Subscribes to the pane's PropertyChanged so this view model hears pane changes for its
        // whole lifetime.
        _pane.PropertyChanged += OnPaneChanged;
        _panelsRead = true;
    }

    private bool _stale = true;
}
