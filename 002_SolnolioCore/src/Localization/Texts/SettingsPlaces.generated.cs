#pragma warning disable MA0048, CA1707, CA1810, S1067
namespace Solnolio.Core.Localization.Texts;

/// <summary>The texts on Ættir's page Settings in its Places part.</summary>
public static class SettingsPlaces
{
    /// <summary>
    /// Each property is expression-bodied, so every read calls _area again and the property itself
    /// keeps nothing. Index 0 here is "ShowAs" in the key list and "Show places as" in the entry
    /// list.
    /// </summary>
    public static string ShowAs => _area.Text(0);
    public static string ShowAsHelp => _area.Text(1);
    public static string Fallback => _area.Text(2);
    public static string FallbackHelp => _area.Text(3);
    public static string SecondLine => _area.Text(4);
    public static string SecondLineHelp => _area.Text(5);
    public static string NamesIn => _area.Text(6);
    public static string DefaultCountry => _area.Text(7);
    public static string DefaultCountryHelp => _area.Text(8);
    public static string FormModern => _area.Text(9);
    public static string FormHistorical => _area.Text(10);
    public static string FormRecorded => _area.Text(11);
    public static string SecondLineNothing => _area.Text(12);
    public static string LabelThen => _area.Text(13);
    public static string LabelRecordedAs => _area.Text(14);
    public static string LabelNow => _area.Text(15);
    public static string LanguageOwn => _area.Text(16);
    /// <summary>
    /// The value goes in a one-element array, matching the single name "example" given with entry
    /// 17. That entry's note says the caller passes Germany's name in the app's language.
    /// </summary>
    public static string LanguageApp(object example) => _area.Format(17, [example]);
    public static string FindCountry => _area.Text(18);
    public static string Countries => _area.Text(19);
    public static string NoCountry => _area.Text(20);
    public static string MapsHeading => _area.Text(21);
    public static string TileServer => _area.Text(22);
    /// <summary>
    /// Entry 23's note says the three values are the codes {z}, {x} and {y} themselves, so a call
    /// looks like TileServerHelp("{z}", "{x}", "{y}"). The array order z, x, y follows the names
    /// listed with that entry.
    /// </summary>
    public static string TileServerHelp(object z, object x, object y) => _area.Format(23, [z, x, y]);
    public static string TileUrlProblem(object z, object x, object y) => _area.Format(24, [z, x, y]);
    public static string MapCredit => _area.Text(25);
    public static string MapCreditHelp => _area.Text(26);
    public static string TileCache => _area.Text(27);
    public static string TileCacheHelp => _area.Text(28);
    /// <summary>
    /// Entry 29 expects a size the caller has already formatted, such as 12.4 MB in its note, and
    /// adds no unit. Entry 30 is the text for when nothing is kept.
    /// </summary>
    public static string TileCacheSize(object size) => _area.Format(29, [size]);
    public static string TileCacheEmpty => _area.Text(30);
    /// <summary>
    /// The unit comes from the entry, MB at index 31 and GB at index 32, so the caller passes only
    /// the number for the {count} placeholder.
    /// </summary>
    public static string TileCacheMegabytes(object count) => _area.Format(31, [count]);
    public static string TileCacheGigabytes(object count) => _area.Format(32, [count]);
    public static string TileCacheLimit => _area.Text(33);
    public static string DeleteTileCache => _area.Text(34);
    public static string MapsOnDeviceHeading => _area.Text(35);
    public static string MapsOnDeviceHelp => _area.Text(36);
    public static string MapsOffline => _area.Text(37);
    public static string MapsLoading => _area.Text(38);
    /// <summary>
    /// MapToDownload, MapOnDevice and MapUpdateAvailable read entries 39 to 41. They take month and
    /// size values already turned into text by the caller, such as November 2026 and 954.9 MB in
    /// entry 39's note.
    /// </summary>
    public static string MapToDownload(object month, object size) => _area.Format(39, [month, size]);
    public static string MapOnDevice(object month, object size) => _area.Format(40, [month, size]);
    /// <summary>
    /// The three values follow the order month, newMonth, size in entry 41's name list. Here size
    /// is the newer map's size, not the size of the map already on the device.
    /// </summary>
    public static string MapUpdateAvailable(object month, object newMonth, object size) => _area.Format(41, [month, newMonth, size]);
    public static string MapDownloading(object done, object size) => _area.Format(42, [done, size]);
    /// <summary>
    /// Entry 43's note says reason already ends with a full stop, because the text starts a new
    /// sentence right after {reason}. A reason without one runs the two sentences together.
    /// </summary>
    public static string MapDownloadFailed(object reason) => _area.Format(43, [reason]);
    public static string MapDeleteFailed(object reason) => _area.Format(44, [reason]);
    public static string MapDownload => _area.Text(45);
    public static string MapUpdate => _area.Text(46);
    public static string PacksHeading => _area.Text(47);
    public static string PacksHelp => _area.Text(48);
    public static string ReadingPacks => _area.Text(49);
    public static string PackVersion(object version) => _area.Format(50, [version]);
    /// <summary>
    /// Entry 51 is built with TextEntry.Plural, which holds a singular text, a plural text, the
    /// name list and the note as its last argument. Unlike the object values elsewhere, count is
    /// typed long here, and both forms write it as {count:N0}.
    /// </summary>
    public static string PackDivisions(long count) => _area.Format(51, [count]);
    /// <summary>
    /// Entry 52 is also a Plural entry, with count first and current second as in its name list.
    /// For example, 120 and 95 describe 120 divisions, 95 of which exist today.
    /// </summary>
    public static string PackDivisionsToday(long count, object current) => _area.Format(52, [count, current]);
    /// <summary>
    /// civil and church are lists the caller has already joined into text; the note gives
    /// "municipality, county" for civil and "parish, deanery" for church.
    /// </summary>
    public static string PackKinds(object civil, object church) => _area.Format(53, [civil, church]);
    public static string PackTodayOnly => _area.Text(54);
    /// <summary>
    /// The example list in entry 55's note, "municipality from 1838, county from 1919", is made of
    /// items in the shape that PackKindFrom below returns, such as PackKindFrom("municipality",
    /// 1838).
    /// </summary>
    public static string PackHistory(object kinds) => _area.Format(55, [kinds]);
    public static string PackKindFrom(object kind, object year) => _area.Format(56, [kind, year]);
    public static string PackBoundaries(object boundaries) => _area.Format(57, [boundaries]);

    /// <summary>
    /// Holds the area's name, 58 keys and 58 entries in matching order, so index i in a member
    /// above refers to key i and entry i. An entry made with new takes its text, then its
    /// placeholder names in the order the Format calls pass their values, and an optional Note. As
    /// a static readonly field it is set once and shared by every member above.
    /// </summary>
    internal static readonly TextArea _area = new(
        "SettingsPlaces",
        ["ShowAs", "ShowAsHelp", "Fallback", "FallbackHelp", "SecondLine", "SecondLineHelp", "NamesIn", "DefaultCountry", "DefaultCountryHelp", "FormModern", "FormHistorical", "FormRecorded", "SecondLineNothing", "LabelThen", "LabelRecordedAs", "LabelNow", "LanguageOwn", "LanguageApp", "FindCountry", "Countries", "NoCountry", "MapsHeading", "TileServer", "TileServerHelp", "TileUrlProblem", "MapCredit", "MapCreditHelp", "TileCache", "TileCacheHelp", "TileCacheSize", "TileCacheEmpty", "TileCacheMegabytes", "TileCacheGigabytes", "TileCacheLimit", "DeleteTileCache", "MapsOnDeviceHeading", "MapsOnDeviceHelp", "MapsOffline", "MapsLoading", "MapToDownload", "MapOnDevice", "MapUpdateAvailable", "MapDownloading", "MapDownloadFailed", "MapDeleteFailed", "MapDownload", "MapUpdate", "PacksHeading", "PacksHelp", "ReadingPacks", "PackVersion", "PackDivisions", "PackDivisionsToday", "PackKinds", "PackTodayOnly", "PackHistory", "PackKindFrom", "PackBoundaries"],
        [
            new("Show places as"),
            new("What was written is always kept."),
            new("When not known for the date") { Note = "What is shown when the place as it was at the event's date is not known." },
            new("When the place as it was is not known."),
            new("Under the place") { Note = "Another form of the place, shown under it." },
            new("Another form, shown under the place when it differs."),
            new("Place names in") { Note = "Followed by a choice of language for place names." },
            new("Default country"),
            new("Places typed without a country are read as places there. Belongs to this tree."),
            new("Today's names") { Note = "A way of showing places: as they are named today." },
            new("As it was at the event's date") { Note = "A way of showing places: the names and divisions of the event's time." },
            new("As written in the record") { Note = "A way of showing places: exactly as typed or imported." },
            new("Nothing") { Note = "Nothing is shown under the place." },
            new("Then:") { Note = "Before the place as it was at the event's date, shown under the place." },
            new("Recorded as:") { Note = "Before the place as it was written in the record, shown under the place." },
            new("Now:") { Note = "Before the place with today's names, shown under the place." },
            new("The place's own language (Deutschland)") { Note = "A choice of language for place names; Deutschland is Germany in German, as an example." },
            new("Ættir's language ({example})", ["example"]) { Note = "A choice of language for place names: the language the app is shown in. example is Germany's name in it." },
            new("Find a country"),
            new("Countries") { Note = "Name of the list of countries, read by screen readers." },
            new("No country has that name."),
            new("Maps") { Note = "Group heading in Settings > Places." },
            new("Map tile server"),
            new("A tile server's address with {z}, {x} and {y}. Leave empty for Ættir's own map.", ["z", "x", "y"]) { Note = "z, x and y are filled with the codes {z}, {x} and {y} that the address must hold; keep them." },
            new("Not a tile address: it must start with https:// and contain {z}, {x} and {y}.", ["z", "x", "y"]) { Note = "z, x and y are filled with the codes {z}, {x} and {y} that the address must hold; keep them." },
            new("Map credit"),
            new("Shown in the corner of the maps while tiles are used. Map data and tiles usually require it, such as © OpenStreetMap contributors."),
            new("Map tiles kept on this device"),
            new("Maps you have seen, kept for offline use. Safe to delete."),
            new("{size} kept now", ["size"]) { Note = "Under the setting for map tiles kept on this device; size is a size such as 12.4 MB." },
            new("None kept now") { Note = "Under the setting for map tiles kept on this device, when none are." },
            new("{count} MB", ["count"]) { Note = "A choice of room for the map tiles kept on this device, in megabytes." },
            new("{count} GB", ["count"]) { Note = "A choice of room for the map tiles kept on this device, in gigabytes." },
            new("Room for map tiles") { Note = "Accessible name of the choice of how much room the map tiles kept on this device may take." },
            new("Delete map tiles") { Note = "A button removing the map tiles kept on this device." },
            new("Maps on this device"),
            new("Download a country's map to use it offline."),
            new("Ættir's map server could not be reached, so only the maps on this device are listed."),
            new("Looking for maps…") { Note = "While the list of maps to download is fetched." },
            new("Map of {month}, {size}", ["month", "size"]) { Note = "A map that can be downloaded: month is when its data is from (November 2026), size its size (954.9 MB)." },
            new("On this device: map of {month}, {size}", ["month", "size"]) { Note = "A downloaded map: month is when its data is from, size its size." },
            new("On this device: map of {month}. A newer one, of {newMonth}, can be downloaded ({size}).", ["month", "newMonth", "size"]) { Note = "month is when the downloaded map's data is from, newMonth the newer one's, size the newer one's size." },
            new("Downloading: {done} of {size}", ["done", "size"]) { Note = "done and size are sizes (120.5 MB of 954.9 MB)." },
            new("The download stopped: {reason} Download again to go on from where it stopped.", ["reason"]) { Note = "reason is the error, ending with a full stop." },
            new("Could not be deleted: {reason}", ["reason"]) { Note = "reason is the error." },
            new("Download") { Note = "A button that downloads a country's map." },
            new("Update") { Note = "A button that downloads the newer map of a country, in place of the one on the device." },
            new("Place packs") { Note = "Group heading: the countries whose divisions are built into the app." },
            new("Countries whose divisions are built in."),
            new("Reading the place packs…"),
            new("Version {version}", ["version"]) { Note = "The version of a place pack, such as 1.2.0." },
            TextEntry.Plural("{count:N0} division", "{count:N0} divisions", ["count"], "Divisions are municipalities, counties, parishes and the like in a place pack."),
            TextEntry.Plural("{count:N0} division, {current:N0} of them today", "{count:N0} divisions, {current:N0} of them today", ["count", "current"], "current is how many of the divisions exist today."),
            new("Civil: {civil} · Church: {church}", ["civil", "church"]) { Note = "civil and church are lists of kinds of divisions, such as municipality, county; parish, deanery." },
            new("Today's divisions only"),
            new("History complete for {kinds}", ["kinds"]) { Note = "kinds is a list such as: municipality from 1838, county from 1919." },
            new("{kind} from {year}", ["kind", "year"]) { Note = "kind is a kind of division (municipality); year is the year its history is complete from." },
            new("Boundaries: {boundaries}", ["boundaries"]) { Note = "boundaries is a list of the boundaries a place pack has." }
        ]);
}
