/*
 * Gathers the texts used around the map views into a single TextArea named "Maps": one group for
 * the map of a page's events and one for the map on the Places page. Each text is read by a static
 * member through its position. The names, the entries and the indexes hard-coded in the accessors
 * must stay aligned, because position is their only link. Texts without placeholders come from
 * Text, while texts with placeholders come from Format, which takes the values in the order of the
 * entry's parameters list. The two groups mirror each other: a description ladder, an unplaced
 * trio, a show-all button, an empty message and a close button.
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

public static class Maps
{
    /// <summary>
    /// Both arrays hold 29 items, indexes 0 to 28. Indexes 0 to 16 serve the events map and 17 to
    /// 28 the places map.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "Maps",
        ["ShownAt", "TipShownAt", "TipMore", "Description", "DescriptionNone", "DescriptionOneEvent", "DescriptionOnePlace", "DescriptionPlaces", "UnplacedOnly", "Unplaced", "UnplacedAll", "ScrollHint", "ShowEveryEvent", "NoEvents", "CloseList", "OpenStreetMapCredit", "EditEvent", "PlacesDescription", "PlacesDescriptionNone", "PlacesDescriptionOne", "PlacesDescriptionCount", "PlaceUnplacedOnly", "PlacesUnplaced", "PlacesUnplacedAll", "ShowEveryPlace", "NoPlaces", "ClosePlaceList", "GoToPlace", "GoToPlaceTip"],
        entries:
        [
            new TextEntry("Shown at {place}", parameters: ["place"])
            {
                Note = """Under an event on the map whose pin stands for a larger place than the event's own: place is that larger place.""",
            },
            new TextEntry("{event} (shown at {place})", parameters: ["event", "place"])
            {
                Note = """In a pin's tooltip: event is the event's title and details, place the larger place its pin stands for.""",
            },
            TextEntry.Plural(one: "and {count} more", other: "and {count} more", parameters: ["count"], note: """At the end of a pin's tooltip: how many more events the pin holds."""),
            new TextEntry("Map of events")
            {
                Note = """For screen readers: the map of a page's events.""",
            },
            new TextEntry("Map of events: none has a place on the map")
            {
                Note = """For screen readers.""",
            },
            new TextEntry("Map of 1 event")
            {
                Note = """For screen readers.""",
            },
            TextEntry.Plural(one: "Map of {count} events at one place", other: "Map of {count} events at one place", parameters: ["count"], note: """For screen readers; count is at least 2."""),
            TextEntry.Plural(one: "Map of {count} events at {places} places", other: "Map of {count} events at {places} places", parameters: ["count", "places"], note: """For screen readers; count and places are at least 2."""),
            new TextEntry("The event has no place that can be shown on the map.")
            {
                Note = """Under a map of one event.""",
            },
            TextEntry.Plural(one: "{count} event has no place that can be shown on the map.", other: "{count} events have no place that can be shown on the map.", parameters: ["count"]),
            TextEntry.Plural(one: "None of the {count} events has a place that can be shown on the map.", other: "None of the {count} events has a place that can be shown on the map.", parameters: ["count"], note: """count is at least 2."""),
            new TextEntry("Hold {key} and scroll to zoom the map", parameters: ["key"])
            {
                Note = """Shown over a map in a scrolling page; key is the name of a key on the keyboard (Ctrl, Cmd).""",
            },
            new TextEntry("Show every event")
            {
                Note = """A button over the map that zooms out to show every pin.""",
            },
            new TextEntry("No events to show."),
            new TextEntry("Close the list of events")
            {
                Note = """Accessible name of the button closing the list of a pin's events over the map.""",
            },
            new TextEntry("© OpenStreetMap contributors")
            {
                Note = """The credit in the corner of the map drawn from OpenStreetMap's data, which its licence requires. Keep "OpenStreetMap" as it is.""",
            },
            new TextEntry("Edit {event}", parameters: ["event"])
            {
                Note = """Accessible name of an event's title over the map, which opens it for editing.""",
            },
            new TextEntry("Map of places")
            {
                Note = """For screen readers: the map on the Places page, of the selected place and the places within it.""",
            },
            new TextEntry("Map of places: none has coordinates")
            {
                Note = """For screen readers.""",
            },
            new TextEntry("Map of 1 place")
            {
                Note = """For screen readers.""",
            },
            TextEntry.Plural(one: "Map of {count} places", other: "Map of {count} places", parameters: ["count"], note: """For screen readers; count is at least 2."""),
            new TextEntry("The place has no coordinates, and no place it lies within has any.")
            {
                Note = """Under the map on the Places page, when the selected place has no places within it.""",
            },
            TextEntry.Plural(one: "{count} place has no coordinates to show on the map.", other: "{count} places have no coordinates to show on the map.", parameters: ["count"], note: """Under the map on the Places page: of the selected place and the places within it."""),
            TextEntry.Plural(one: "None of the {count} places has coordinates to show on the map.", other: "None of the {count} places has coordinates to show on the map.", parameters: ["count"], note: """count is at least 2."""),
            new TextEntry("Show every place")
            {
                Note = """A button over the map on the Places page that zooms out to show every pin.""",
            },
            new TextEntry("No places to show."),
            new TextEntry("Close the list of places")
            {
                Note = """Accessible name of the button closing the list of a pin's places over the map.""",
            },
            new TextEntry("Go to {place}", parameters: ["place"])
            {
                Note = """Accessible name of a place's name over the map on the Places page, which selects the place in the list.""",
            },
            new TextEntry("Go to the place")
            {
                Note = """Tooltip of a place's name over the map on the Places page, which selects the place in the list.""",
            },
        ]);

    public static string ShownAt(object place)
        => _area.Format(0, place);

    public static string TipShownAt(object @event, object place)
        => _area.Format(1, @event, place);

    /// <summary>
    /// Unlike the living-status counts, {count} here carries no N0 format, so the long is filled in
    /// without group separators requested.
    /// </summary>
    public static string TipMore(long count)
        => _area.Format(2, count);

    /// <summary>
    /// Entries 3 to 7 describe the events map by how many events and places it has. When none is
    /// placed the text is DescriptionNone, for a single event DescriptionOneEvent, and for several
    /// events at one location DescriptionOnePlace. Otherwise it is DescriptionPlaces, so 5 events
    /// at 3 places would be DescriptionPlaces(5, 3).
    /// </summary>
    public static string Description => _area.Text(3);

    public static string DescriptionNone => _area.Text(4);

    public static string DescriptionOneEvent => _area.Text(5);

    public static string DescriptionOnePlace(long count)
        => _area.Format(6, count);

    public static string DescriptionPlaces(long count, object places)
        => _area.Format(7, count, places);

    /// <summary>
    /// Entries 8 to 10 report events without a mappable place. UnplacedOnly takes no count because
    /// it speaks of a single event, Unplaced(2) fits 2 of 5 events lacking a place, and
    /// UnplacedAll(3) fits 3 events none of which can be shown.
    /// </summary>
    public static string UnplacedOnly => _area.Text(8);

    public static string Unplaced(long count)
        => _area.Format(9, count);

    public static string UnplacedAll(long count)
        => _area.Format(10, count);

    /// <summary>
    /// key is object and is filled in as given; the entry itself fixes no list of keys.
    /// </summary>
    public static string ScrollHint(object key)
        => _area.Format(11, key);

    public static string ShowEveryEvent => _area.Text(12);

    public static string NoEvents => _area.Text(13);

    public static string CloseList => _area.Text(14);

    public static string OpenStreetMapCredit => _area.Text(15);

    public static string EditEvent(object @event)
        => _area.Format(16, @event);

    /// <summary>
    /// Entries 17 to 20 are the Places-page counterpart of entries 3 to 7, without the one-location
    /// case, so PlacesDescriptionCount takes only count. For 4 places the call is
    /// PlacesDescriptionCount(4).
    /// </summary>
    public static string PlacesDescription => _area.Text(17);

    public static string PlacesDescriptionNone => _area.Text(18);

    public static string PlacesDescriptionOne => _area.Text(19);

    public static string PlacesDescriptionCount(long count)
        => _area.Format(20, count);

    /// <summary>
    /// Entries 21 to 23 mirror 8 to 10 for places. PlaceUnplacedOnly has no count,
    /// PlacesUnplaced(count) covers some places without coordinates, and PlacesUnplacedAll(count)
    /// covers all of them.
    /// </summary>
    public static string PlaceUnplacedOnly => _area.Text(21);

    public static string PlacesUnplaced(long count)
        => _area.Format(22, count);

    public static string PlacesUnplacedAll(long count)
        => _area.Format(23, count);

    public static string ShowEveryPlace => _area.Text(24);

    public static string NoPlaces => _area.Text(25);

    public static string ClosePlaceList => _area.Text(26);

    /// <summary>
    /// GoToPlace and GoToPlaceTip (entries 27 and 28) describe the same place name over the map.
    /// Only the accessible name carries the place, so the tooltip needs no argument.
    /// </summary>
    public static string GoToPlace(object place)
        => _area.Format(27, place);

    /// <summary>
    /// Last entry, index 28; an entry appended after it would take index 29 in both arrays and need
    /// its own accessor.
    /// </summary>
    public static string GoToPlaceTip => _area.Text(28);
}
