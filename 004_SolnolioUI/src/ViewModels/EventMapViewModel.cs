using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Maps;
using Solnolio.Core.Places;
using Solnolio.Core.Places.Packs;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

public sealed partial class EventMapViewModel : ViewModelBase
{
    private readonly Action<Action> _onUiThread;
    private readonly Action<bool>? _savePath;
    private readonly Action<MapEvent>? _open;
    private readonly MapItems _items;
    private readonly PlacePreferences? _places;
    private readonly IDatabaseService _database;
    private readonly Dictionary<Guid, EventLocation> _locations = [];
    private int _generation;
    private bool _attached;
    private bool _pending;
    private IReadOnlyList<MapEvent> _events = [];
    private readonly bool _pathChosen;
    private bool _showPath;

    public EventMapViewModel(
        IDatabaseService database,
        MapTiles tiles,
        Action<Action> onUiThread,
        Action<MapEvent>? open = null,
        bool? showPath = null,
        Action<bool>? savePath = null,
        MapItems items = MapItems.Events,
        PlacePreferences? places = null)
    {
        _items = items;
        _places = places;
        Description = items == MapItems.Places ? Texts.Maps.PlacesDescription : Texts.Maps.Description;
        _database = database;
        Tiles = tiles;
        _onUiThread = onUiThread;
        _open = open;
        _pathChosen = showPath is not null;
        _showPath = showPath ?? false;
        _savePath = savePath;
    }

    /// <summary>Where the pins are.</summary>
    public MapTiles Tiles { get; }

    /// <summary>The credit the chosen sheet requires, for as long as the sheet is usable.</summary>
    public string? Attribution => Tiles?.CurrentAttribution;

    /// <summary>
    /// Whitespace-only credit counts as none.
    /// </summary>
    public bool HasAttribution => !string.IsNullOrWhiteSpace(Attribution);

    [ObservableProperty]
    public partial IReadOnlyList<MapPin> Pins { get; private set; } = [];

    /// <summary>The events on the path, joined in the order they are listed; empty unless the path is shown.</summary>
    [ObservableProperty]
    public partial IReadOnlyList<WorldPoint> Path { get; private set; } = [];

    /// <summary>
    /// The division's outline, when a pack is open. Each polygon carries its rings, an exterior
    /// one and then a set per hole, so a hole reads as empty rather than as more outline.
    /// </summary>
    [ObservableProperty]
    public partial IReadOnlyList<IReadOnlyList<WorldPoint>> Area { get; private set; } = [];

    /// <summary>The chosen division's own rectangle, so a play map frames that country rather than all of them.</summary>
    [ObservableProperty]
    public partial WorldRect? HomeArea { get; private set; }

    /// <summary>
    /// Rings of all polygons are flattened into one list and projected to world points, exterior
    /// and hole rings alike.
    /// </summary>
    public void SetArea(DivisionArea? area) => Area = area is null
        ? []
        : area.Polygons.SelectMany(p => p).Select(r => (IReadOnlyList<WorldPoint>)r.Select(WebMercator.ToWorld).ToList()).ToList();

    /// <summary>
    /// Whether the journey itself is drawn, or only the events along it. Each screen decides
    /// its own, from the kind of thing the map is of and which filters are set; the row
    /// is where the way out of a too busy map is kept.
    /// </summary>
    public bool ShowPath
    {
        get => _showPath;
        set
        {
            // SetProperty returns false for an unchanged value, so a repeat set neither saves nor
            // rebuilds.
            if (!SetProperty(ref _showPath, value)) return;
            _savePath?.Invoke(value);
            Build();
        }
    }

    /// <summary>
    /// Which pins are lit at once: the ones nobody chose but everybody can see from the table
    /// beside. It is a set, not a value, because what several screens know here is a
    /// row rather than an event — a place shared by two plays has one pin and two answers.
    /// </summary>
    [ObservableProperty]
    public partial IReadOnlySet<Guid> Highlighted { get; set; } = new HashSet<Guid>();

    /// <summary>Says how many items have no place, or null when every one has.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasUnplaced))]
    public partial string? UnplacedText { get; private set; }

    public bool HasUnplaced => UnplacedText is not null;

    /// <summary>
    /// True while the list behind this map is genuinely empty, as distinct from nothing having
    /// a place. Screens use it to say why the map has no pins; an event without a location is
    /// separate data, not the same statement. The value must not depend on resets, or
    /// the two notifications race and the screen promises items the same notification empties.
    /// </summary>
    [ObservableProperty]
    public partial bool IsEmpty { get; private set; } = true;

    /// <summary>Pins chosen by the last click.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasChosen))]
    public partial IReadOnlyList<MapPin> Chosen { get; private set; } = [];

    public bool HasChosen => Chosen.Count > 0;

    [ObservableProperty]
    public partial string? Description { get; private set; }

    /// <summary>Said when the map has nothing of its kind to draw, in the terms the screen shows.</summary>
    public string EmptyText => _items == MapItems.Places ? Texts.Maps.NoPlaces : Texts.Maps.NoEvents;

    /// <summary>The row's control for the same, which the maps' own controls carry too.</summary>
    public string FitText => _items == MapItems.Places ? Texts.Maps.ShowEveryPlace : Texts.Maps.ShowEveryEvent;

    /// <summary>The name of the control that closes the list of chosen pins.</summary>
    public string CloseListText => _items == MapItems.Places ? Texts.Maps.ClosePlaceList : Texts.Maps.CloseList;

    public void SetEvents(IReadOnlyList<MapEvent> events)
    {
        _events = events;
        IsEmpty = events.Count == 0;
        // Old choices may name pins that no longer exist. The count check avoids a change
        // notification when nothing was chosen.
        if (Chosen.Count > 0) Chosen = [];
        Refresh();
    }

    /// <summary>
    /// What the map shows under the map's own name: where each thing happened, read rather
    /// than led. Filtering fetches again and comes here again; the view of the world
    /// is one amendment, not the criterion, so an event without a place is dropped rather
    /// than joined along the events that have one.
    /// </summary>
    public void SetPlaces(IReadOnlyList<(MapEvent Event, EventLocation Location)> places)
    {
        // The bump makes any read started before this call ignore its answer, since these places
        // replace whatever it would bring.
        _generation++;
        _locations.Clear();
        foreach (var (ev, location) in places) _locations[ev.EventId] = location;
        SetEvents(places.Select(p => p.Event).ToList());
    }

    /// <summary>
    /// Forgets every place read and what they were read from. For the screen whose events can
    /// change without the map coming back to it: a play means something else once someone has
    /// answered, while the data it came from still locates it.
    /// </summary>
    public void Invalidate()
    {
        // Same bump as SetPlaces. Refresh then reads every current event again if attached, or
        // marks the read pending.
        _generation++;
        _locations.Clear();
        Refresh();
    }

    public void Attach()
    {
        _attached = true;
        // What fits a play map is the position rather than the place, and restorable:
        // the default goes back, and the one that was unknown stops being closed.
        if (_places is not null)
        {
            _places.PropertyChanged += OnPlacesChanged;
            HomeArea = CountryExtents.Find(_places.DefaultCountry);
        }

        // Set at construction, when the service had not been asked yet. Says so even
        // while the tiles are already down, because they may come back under the same key.
        OnPropertyChanged(nameof(Attribution));
        OnPropertyChanged(nameof(HasAttribution));
        // Catches up on a read that Refresh put off while detached.
        if (_pending) Refresh();
    }

    public void Detach()
    {
        _attached = false;
        // Unsubscribing keeps the preferences from updating HomeArea while detached. Attach
        // subscribes again and re-reads the country.
        if (_places is not null) _places.PropertyChanged -= OnPlacesChanged;
    }

    private void OnPlacesChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(PlacePreferences.DefaultCountry))
            HomeArea = CountryExtents.Find(_places?.DefaultCountry);
    }

    /// <summary>Lights the table row's event, rather than any pin's. Null lights nothing.</summary>
    public void HoverRow(Guid? eventId) => Highlighted = eventId.HasValue ? new HashSet<Guid> { eventId.Value } : [];

    [RelayCommand]
    private void Activate(IReadOnlyList<MapPin>? pins)
    {
        if (pins is null || pins.Count == 0) return;
        // One pin takes what it is of. `open` is the screen's own navigation; asked again here
        // it would have to agree the pin and the command were still the same thing.
        if (pins is [{ CanOpen: true } single] && _open is not null)
        {
            Chosen = [];
            _open(single.Event);
            return;
        }

        Chosen = pins;
    }

    [RelayCommand]
    private void Open(MapPin? pin)
    {
        if (pin is not { CanOpen: true } || _open is null) return;
        Chosen = [];
        _open(pin.Event);
    }

    [RelayCommand]
    private void CloseChosen() => Chosen = [];

    private void Refresh()
    {
        // Distinct keeps an id that is listed twice from being asked for twice.
        var missing = _events.Select(e => e.EventId).Where(id => !_locations.ContainsKey(id)).Distinct().ToList();
        // A places map never reads locations itself, since SetPlaces supplies them, so it builds
        // from what it has. Unplaced ones are only counted.
        if (missing.Count == 0 || _items == MapItems.Places) { _pending = false; Build(); return; }
        // While detached, the read waits; Attach runs it.
        if (!_attached) { _pending = true; return; }
        _pending = false;
        // Each read takes a new generation, so a later Refresh, SetPlaces or Invalidate makes any
        // read still in flight discard its result.
        var generation = ++_generation;
        _ = ReadAsync(missing, generation);
    }

    private async Task ReadAsync(List<Guid> events, int generation)
    {
        IReadOnlyDictionary<Guid, EventLocation> found;
        try { found = await _database.ReadEventLocationsAsync(events).ConfigureAwait(false); }
        catch (Exception ex) when (ex is IOException or InvalidOperationException) { return; }
        // The read continues off the UI thread; the dictionary and the bound properties are
        // touched only inside this callback.
        _onUiThread(() =>
        {
            // Results from a superseded generation are dropped, so a slow read can never overwrite
            // places set or cleared after it started.
            if (generation != _generation) return;
            // Every asked id gets an entry, found or not, so it no longer counts as missing and is
            // not asked for again until the places are cleared.
            foreach (var id in events) _locations[id] = found.GetValueOrDefault(id);
            Build();
        });
    }

    private void Build()
    {
        var pins = new List<MapPin>();
        var unplaced = 0;
        foreach (var ev in _events)
        {
            if (_locations.GetValueOrDefault(ev.EventId) is { } location) pins.Add(new MapPin(ev, WebMercator.ToWorld(location.Point), location));
            else unplaced++;
        }

        Pins = pins;
        Path = ShowPath ? PathOf(pins) : [];

        if (_items == MapItems.Places)
        {
            // Places may share things like country-level polygons loosely, but exact duplicates
            // are a content bug rather than something the map should fuse into a total.
            UnplacedText = unplaced switch
            {
                0 => null,
                1 when pins.Count == 0 => Texts.Maps.PlaceUnplacedOnly,
                > 1 and var count when pins.Count == 0 => Texts.Maps.PlacesUnplacedAll(count),
                var count => Texts.Maps.PlacesUnplaced(count)
            };
            Description = pins.Count switch
            {
                0 => Texts.Maps.PlacesDescriptionNone,
                1 => Texts.Maps.PlacesDescriptionOne,
                var count => Texts.Maps.PlacesDescriptionCount(count)
            };
            return;
        }

        // Events are "together" when they happen at the same spot, and their shared total
        // says so: many things at one place, but only one place. A journey's
        // stages sit at a few country centroids, so without this its number would overstate.
        UnplacedText = unplaced switch
        {
            0 => null,
            1 when pins.Count == 0 => Texts.Maps.UnplacedOnly,
            > 1 and var count when pins.Count == 0 => Texts.Maps.UnplacedAll(count),
            var count => Texts.Maps.Unplaced(count)
        };

        // Counts distinct spots, for example five pins at two points gives DescriptionPlaces(5,
        // 2), and five at one point gives DescriptionOnePlace(5).
        var places = pins.Select(p => p.Point).Distinct().Count();
        Description = pins.Count switch
        {
            0 => Texts.Maps.DescriptionNone,
            1 => Texts.Maps.DescriptionOneEvent,
            var count => places == 1
                ? Texts.Maps.DescriptionOnePlace(count)
                : Texts.Maps.DescriptionPlaces(count, places)
        };
    }

    private static List<WorldPoint> PathOf(List<MapPin> pins)
    {
        var points = new List<WorldPoint>();
        // Only events flagged OnPath join the line, in pin order, which follows the order of the
        // events given.
        foreach (var pin in pins.Where(p => p.Event.OnPath))
        {
            // Shown in the order the table lists them, which for travel is end to end.
            if (points.Count == 0 || points[^1] != pin.Point) points.Add(pin.Point);
        }
        // A line needs two ends; with fewer nothing is drawn.
        return points.Count >= 2 ? points : [];
    }
}
