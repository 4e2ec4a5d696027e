/*
 * Supplies the texts of a place field. These are the example shown when the field is empty, the
 * headings and screen reader names of its two suggestion lists, and the messages that tell how a
 * typed place will be read or why it is kept as written. Plain texts are properties over
 * _area.Text, and texts that name a place or country are methods over _area.Format. Every index
 * equals its key's position in _area's arrays.
 */
namespace Solnolio.Core.Localization.Texts;

public static class PlaceField
{
    /// <summary>
    /// Indices 0 to 5 are the field's fixed labels. Entries 2 and 4 are stored in capitals in the
    /// text itself; this class applies no casing.
    /// </summary>
    public static string Placeholder { get { return _area.Text(0); } }

    public static string AboutThisPlace { get { return _area.Text(1); } }

    public static string ReadAsHeading { get { return _area.Text(2); } }

    public static string HowToRead { get { return _area.Text(3); } }

    public static string PlacesHeading { get { return _area.Text(4); } }

    public static string Completions { get { return _area.Text(5); } }

    /// <summary>
    /// The argument is what the offered place is called today, shown beside it in the list.
    /// </summary>
    public static string Today(object place)
    {
        return _area.Format(6, place);
    }

    public static string WillBeRemoved { get { return _area.Text(7); } }

    /// <summary>
    /// The argument is the typed place in today's terms, per the entry's note.
    /// </summary>
    public static string ReadAs(object place)
    {
        return _area.Format(8, place);
    }

    public static string InTree(object place)
    {
        return _area.Format(9, place);
    }

    /// <summary>
    /// Entries 10, 13 and 15 report a place kept only as text. KeptInCountry, entry 12, is the case
    /// where a country was read but nothing else matched.
    /// </summary>
    public static string KeptNotLinked { get { return _area.Text(10); } }

    public static string Ambiguous { get { return _area.Text(11); } }

    /// <summary>
    /// country is the country the place is read as being in, which differs from the tree's default
    /// country that CountryAssumed reports.
    /// </summary>
    public static string KeptInCountry(object country)
    {
        return _area.Format(12, country);
    }

    public static string KeptNoMatch { get { return _area.Text(13); } }

    /// <summary>
    /// This is for a stored place not yet linked to a place record; the message says that saving
    /// will link it, read as place.
    /// </summary>
    public static string NotLinkedYet(object place)
    {
        return _area.Format(14, place);
    }

    public static string AsWrittenHint { get { return _area.Text(15); } }

    /// <summary>
    /// Per its note, this follows a sentence on how the place is read. It is for a place with no
    /// written country, when the tree's default country is used instead.
    /// </summary>
    public static string CountryAssumed(object country)
    {
        return _area.Format(16, country);
    }

    internal static readonly TextArea _area = new TextArea("PlaceField", new[]
    {"Placeholder", "AboutThisPlace", "ReadAsHeading", "HowToRead", "PlacesHeading", "Completions", "Today", "WillBeRemoved", "ReadAs", "InTree", "KeptNotLinked", "Ambiguous", "KeptInCountry", "KeptNoMatch", "NotLinkedYet", "AsWrittenHint", "CountryAssumed"}, new[]
    {new TextEntry("Bakker, Ski, Akershus, Norway …") {Note = "An example place shown in an empty place field: a farm, parish, county and country, in Norway."}, new TextEntry("About this place") {Note = "Screen reader name of the mark inside a place field."}, new TextEntry("READ AS") {Note = "Heading, in capitals, over the ways a typed place can be read."}, new TextEntry("How to read the place") {Note = "Screen reader name of the list of ways a typed place can be read."}, new TextEntry("PLACES") {Note = "Heading, in capitals, over the places that complete what is typed."}, new TextEntry("Places that complete what is typed") {Note = "Screen reader name of the list of places offered while a place is typed."}, new TextEntry("today {place}", new[] {"place"}) {Note = "Beside a place offered: what the place is called today, such as today Ski, Akershus, Norway."}, new TextEntry("The place will be removed."), new TextEntry("Read as {place}.", new[] {"place"}) {Note = "How a typed place is read; place is the place in today's terms."}, new TextEntry("The place in the tree: {place}.", new[] {"place"}) {Note = "A place taken from those the tree has already."}, new TextEntry("Kept as written, linked to no reference place."), new TextEntry("This place can be read in more than one way. Choose one (Down arrow), or it is kept as written."), new TextEntry("Kept as written, in {country}: no place of the place packs matches the rest.", new[] {"country"}) {Note = "country is the country the place is read as being in."}, new TextEntry("Kept as written: no country or place of the place packs matches it."), new TextEntry("Not linked yet. Saving links it, read as {place}.", new[] {"place"}) {Note = "A stored place not linked to a place record yet; place is how it is read."}, new TextEntry("as written, not linked") {Note = "Beside a reading of a place that keeps it as text only."}, new TextEntry("The country is not written, so the tree's default country ({country}) is taken.", new[] {"country"}) {Note = "Follows a sentence about how the place is read."}});
}
