using System.Globalization;
using Solnolio.Core.Localization;
using Solnolio.Core.Places;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>Everything the place dialog shows, gathered before it opens.</summary>
public sealed partial class PlaceDetails : ViewModelBase
{
    private int _within;

    public PlaceDetails(
        PlaceRecord record,
        string name,
        string today,
        string inTree,
        bool isUncertain,
        string? linked,
        IReadOnlyList<PlaceHistoryRow> history,
        IReadOnlyList<PlaceNameRow> otherNames,
        string? coordinates,
        int within,
        bool needsLink,
        bool sameName)
    {
        // The count of places inside this one is kept private; only the rendered text and its flag
        // are exposed.
        _within = within;
        Record = record;
        Name = name;
        Today = today;
        InTree = inTree;
        IsUncertain = isUncertain;
        Linked = linked;
        History = history;
        OtherNames = otherNames;
        // Parents, the "then" year and events start empty; parents come through init, events
        // arrive later through SetEvents.
        Parents = [];
        _thenYear = "";
        Coordinates = coordinates;
        NeedsLink = needsLink;
        SameName = sameName;
        Events = [];
        _eventsHeading = Texts.Common.Events;
        // Events start as loading, so the section shows a neutral title rather than claiming there
        // are none.
        _isLoadingEvents = true;
    }

    public PlaceRecord Record { get; }
    public Guid Id => Record.Id;
    public string Name { get; }
    public string Today { get; }
    public string InTree { get; }

    /// <summary>
    /// The name as held in the tree shows only when it differs from today's name.
    /// </summary>
    public bool ShowsInTree => InTree != Today;
    public bool IsUncertain { get; }

    /// <summary>What this place is now, when it has been linked to a gazetteer.</summary>
    public string? Linked { get; }

    public bool IsLinked => Linked is not null;

    public IReadOnlyList<PlaceHistoryRow> History { get; }
    /// <summary>
    /// A single row is just the current name, so history counts only with two or more.
    /// </summary>
    public bool HasHistory => History.Count > 1;
    public IReadOnlyList<PlaceNameRow> OtherNames { get; }

    /// <summary>The places this one sits inside, with the container it was read with.</summary>
    public IReadOnlyList<PlaceParentRow> Parents { get; init; }

    public bool HasParents => Parents.Count > 0;

    /// <summary>
    /// Only a named place can have parents: one that arrived with coordinates reads its
    /// container off the map, so there is nothing to choose there.
    /// </summary>
    public bool CanHaveParents => Record.Pack is null;

    /// <summary>The offer "older map?" shows, when there is one to give.</summary>
    public PlaceSuggestion? Suggestion { get; init; }

    public bool HasSuggestion => Suggestion is not null;

    /// <summary>The open question "same place, or two?" shows, when the name is held twice.</summary>
    public PlaceLineChoice? LineChoice { get; init; }

    public bool HasLineChoice => LineChoice is not null;

    /// <summary>
    /// What a name of this place came to be called in a given year: "then" — or nothing,
    /// while the field holds no year, and nothing when the map has no name from that time.
    /// </summary>
    public Func<PlaceRecord, int, string?>? ThenAt { get; init; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ThenText), nameof(HasThen))]
    private string _thenYear;

    public string? ThenText
    {
        get
        {
            // Only a plain positive year up to 9999 asks the map: no sign, no spaces inside, no
            // thousands separator. Anything else, or an empty field, gives null and hides the
            // line.
            if (!int.TryParse(ThenYear.Trim(), NumberStyles.None, CultureInfo.CurrentCulture, out var year) || year <= 0 || year >= 10000)
                return null;
            // With no lookup supplied this stays null as well, whatever year is typed.
            return ThenAt?.Invoke(Record, year);
        }
    }

    public bool HasThen => ThenText is not null;
    public bool HasOtherNames => OtherNames.Count > 0;

    public string? Coordinates { get; }
    public bool HasCoordinates => Coordinates is not null;
    public string? Type => Record.Type;
    public bool HasType => !string.IsNullOrEmpty(Type);
    /// <summary>
    /// Zero gives an empty string rather than a "0 places" sentence.
    /// </summary>
    public string WithinText => _within == 0 ? "" : Texts.Places.PlacesWithin(_within);
    public bool HasWithin => _within > 0;
    public bool NeedsLink { get; }
    public bool SameName { get; }

    public IReadOnlyList<PlaceEventRow> Events { get; private set; }

    /// <summary>The section's title makes no claim until the query has come back.</summary>
    [ObservableProperty] private string _eventsHeading;
    [ObservableProperty] private bool _hasEvents;
    [ObservableProperty] private bool _isLoadingEvents;

    public void SetEvents(IReadOnlyList<PlaceEventRow> events, int total)
    {
        Events = events;
        // Events has a private setter with no generated notification, so the change is raised by
        // hand.
        OnPropertyChanged(nameof(Events));
        HasEvents = events.Count > 0;
        IsLoadingEvents = false;
        // When the query came back capped, the heading says how many of the total are shown, for
        // example "20 of 57".
        EventsHeading = total == events.Count
            ? Texts.Places.EventsHeading(total)
            : Texts.Places.EventsHeadingSome(events.Count, total);
    }
}
