using System.Text.Json.Serialization;

namespace Solnolio.Core.Settings;

/// <summary>The whole settings document. Every property has a default, so a file that doesn't say something means the default.</summary>
public sealed class AppSettings
{
    /// <summary>
    /// The settings document's format number. Properties not in a file keep the defaults set here.
    /// </summary>
    public int Version { get; set; } = 1;

    /// <summary>Last used UI language.</summary>
    public string Language { get; set; } = "";
    /// <summary>Optional external .i18n.* file written by the UI language editor.</summary>
    public string? LanguageFile { get; set; }

    public AppearanceSettings Appearance { get; set; } = new();

    /// <summary>The last window's position and size.</summary>
    public WindowSettings? Window { get; set; }

    public WorkspaceSettings Workspaces { get; set; } = new();

    public DatabaseSettings Databases { get; set; } = new();

    /// <summary>The tree page's view.</summary>
    public TreeSettings Tree { get; set; } = new();

    public PersonPageSettings Person { get; set; } = new();

    /// <summary>Date handling.</summary>
    public DateSettings Dates { get; set; } = new();

    public SourcePageSettings Sources { get; set; } = new();

    public ResearchPageSettings Research { get; set; } = new();

    public FamilyPageSettings Family { get; set; } = new();

    /// <summary>The media page's layout and view.</summary>
    public MediaPageSettings Media { get; set; } = new();

    public MapSettings Maps { get; set; } = new();

    public PlaceSettings Places { get; set; } = new();

    public PlacePageSettings PlacePage { get; set; } = new();

    /// <summary>The kinship page's view.</summary>
    public KinshipSettings Kinship { get; set; } = new();

    public CharacterSettings Characters { get; set; } = new();

    public PrintSettings Printing { get; set; } = new();

    /// <summary>App-wide privacy options.</summary>
    public PrivacySettings Privacy { get; set; } = new();

    /// <summary>User shortcuts; empty means defaults.</summary>
    public Dictionary<string, List<string>> Shortcuts { get; set; } = new();

    public UpdateSettings Updates { get; set; } = new();
}

public sealed class UpdateSettings
{
    /// <summary>UTC ticks of the last successful check.</summary>
    public long LastChecked { get; set; }
    public bool CheckAtStart { get; set; } = true;
    /// <summary>The release manifest's address; empty means none is set and no check can be made.</summary>
    public string ManifestUrl { get; set; } = "";
}

/// <summary>Printing a sheet.</summary>
public sealed class PrintSettings
{
    /// <summary>The chosen paper size's name, or "" for the first one given.</summary>
    public string Paper { get; set; } = "";
}

/// <summary>What sharing hides, app-wide. Sharing asks each time, with these as the default.</summary>
public sealed class PrivacySettings
{
    /// <summary>What becomes of living people: hidden, name-only, or shown.</summary>
    public string LivingNames { get; set; } = "hidden";
    public bool ProtectSheets { get; set; }
    public bool ProtectGedcom { get; set; } = true;
    public bool ProtectWebsite { get; set; } = true;
}

/// <summary>Characters typed recently, where there are no fonts to list.</summary>
public sealed class CharacterSettings
{
    public List<string> Recent { get; set; } = [];

    /// <summary>Put a character at the front, keeping the list to a line or two.</summary>
    public void Remember(string character)
    {
        if (string.IsNullOrEmpty(character)) return;
        Recent.Remove(character);
        Recent.Insert(0, character);
        // Keeps the 32 most recent and drops from the end.
        if (Recent.Count > 32) Recent.RemoveRange(32, Recent.Count - 32);
    }
}

/// <summary>Blood relationship lines between the person being viewed and everyone in sight.</summary>
public sealed class KinshipSettings
{
    public bool ShowLines { get; set; } = true;
    public bool ShowBlood { get; set; } = true;
    /// <summary>How many lines to show.</summary>
    public int LineCount { get; set; } = 4;

    /// <summary>The colours in order, one per line shown. Empty or short lists fill from the defaults.</summary>
    public List<string> LineColors { get; set; } = [];

    /// <summary>
    /// The only ids ColorOfSlot and SetColor accept, in default slot order. Eight entries match the
    /// eight slots SlotOf spreads lines over.
    /// </summary>
    public static IReadOnlyList<string> ColorIds { get; } = ["green", "teal", "blue", "purple", "amber", "brown", "rose", "red"];
    /// <summary>
    /// The same list as ColorIds, so by default slot n takes the nth colour id.
    /// </summary>
    public static IReadOnlyList<string> DefaultColors { get; } = ColorIds;

    /// <summary>Two, four or eight lines.</summary>
    public int Lines => LineCount <= 2 ? 2 : LineCount <= 4 ? 4 : 8;

    /// <summary>Which of the eight colour slots a line of a given count uses.</summary>
    public static int SlotOf(int line, int lineCount) => line * (8 / lineCount);

    /// <summary>
    /// The line index is mapped through Lines rather than LineCount, so a saved count of 3 uses the
    /// four-line slots 0, 2, 4, 6.
    /// </summary>
    public string ColorOf(int line) => ColorOfSlot(SlotOf(line, Lines));

    /// <summary>
    /// A slot past the end of LineColors, or holding an id not in ColorIds, falls back to the
    /// default for that slot. A hand-edited or short list therefore never yields an unknown colour.
    /// The modulo keeps a slot past 7 inside DefaultColors.
    /// </summary>
    public string ColorOfSlot(int slot) =>
        slot < LineColors.Count && ColorIds.Contains(LineColors[slot])
            ? LineColors[slot] : DefaultColors[slot % DefaultColors.Count];

    /// <summary>
    /// Unknown ids are ignored, so LineColors only ever gains ids from ColorIds.
    /// </summary>
    public void SetColor(int line, string colorId)
    {
        if (!ColorIds.Contains(colorId)) return;
        while (LineColors.Count < 8) LineColors.Add(DefaultColors[LineColors.Count]);
        LineColors[SlotOf(line, Lines)] = colorId;
    }
}

/// <summary>The place page's filters, sizes and place trees.</summary>
public sealed class PlacePageSettings
{
    public bool ShowFilters { get; set; } = true;
    public bool ShowDetails { get; set; } = true;
    public double DetailsWidth { get; set; } = 380;
    public List<SavedPlaceTree> Trees { get; set; } = [];

    /// <summary>
    /// Always returns an entry, creating and storing one for a folder not seen before, so callers
    /// can change it in place. Keys are the Guid's "D" form, so entries saved under another form
    /// are not found.
    /// </summary>
    public SavedPlaceTree TreeOf(Guid treeId)
    {
        var key = treeId.ToString("D");
        var found = Trees.FirstOrDefault(t => t.TreeId == key);
        if (found is not null) return found;
        found = new SavedPlaceTree { TreeId = key };
        Trees.Add(found);
        // Keeps at most 50 folders and drops the oldest-added from the front. The entry just added
        // is last, so it always survives.
        if (Trees.Count > 50) Trees.RemoveRange(0, Trees.Count - 50);
        return found;
    }
}

/// <summary>One data folder's place tree.</summary>
public sealed class SavedPlaceTree
{
    public string TreeId { get; set; } = "";
    /// <summary>Only the places that differ from the default.</summary>
    public List<Guid> Toggled { get; set; } = [];
    public bool Collapsed { get; set; }
}

/// <summary>Which name forms to show for places, and in what order.</summary>
public sealed class PlaceSettings
{
    /// <summary>The first line: tome, own, modern or historical.</summary>
    public string Form { get; set; } = "modern";
    /// <summary>Against a chosen language on each place: anyway, tome, own, modern or historical.</summary>
    public string Language { get; set; } = "own";
    /// <summary>For places with no name in the first line: own, modern or historical.</summary>
    public string Fallback { get; set; } = "modern";
    /// <summary>A second line: nothing, tome, own, modern or historical.</summary>
    public string SecondLine { get; set; } = "historical";
    /// <summary>The geocoding server asked for a place's coordinates (its /search).</summary>
    public string LookupUrl { get; set; } = "https://nominatim.openstreetmap.org";
}

/// <summary>The map page's base layer and sources.</summary>
public sealed class MapSettings
{
    /// <summary>Raster tiles, {z}/{x}/{y} in the URL, for layers without their own renderer (satellite, terrain…).</summary>
    public string TileUrl { get; set; } = "";
    public string TileAttribution { get; set; } = "© OpenStreetMap contributors";

    /// <summary>Mapbox vector tiles, rendered here so labels follow the selected name language.</summary>
    public string VectorTileUrl { get; set; } = "";
    /// <summary>The site whose /maps.json offers maps to keep on the device; empty means the built-in one.</summary>
    public string DownloadUrl { get; set; } = "";
    /// <summary>On-disk tile cache size.</summary>
    public int TileCacheMegabytes { get; set; } = 500;
}

/// <summary>The media page's view and layout.</summary>
public sealed class MediaPageSettings
{
    public bool ShowFilters { get; set; } = true;
    public bool ShowDetails { get; set; } = true;
    public double DetailsWidth { get; set; } = 340;
    public string TileSize { get; set; } = "medium";
    public string Sort { get; set; } = "added";
    public string PersonPictureLook { get; set; } = "none";
    public bool EventImagesInViewer { get; set; }
    /// <summary>For a person with no picture of their own yet: initials, silhouette or nothing.</summary>
    public string NoPicture { get; set; } = "initials";
    public bool InitialsBySex { get; set; } = true;
}

/// <summary>The family page's layout and whose events it shows, each independent, as on the person page.</summary>
public sealed class FamilyPageSettings
{
    public bool ShowFamilies { get; set; } = true;
    public bool ShowNationalEvents { get; set; }
    public bool ShowGlobalEvents { get; set; }
    public double FamiliesWidth { get; set; } = 280;
    public bool ShowOwnHistoricalEvents { get; set; } = true;
    public bool ShowEventImages { get; set; }
    public bool ShowEventDescriptions { get; set; }
}

/// <summary>The sources page's list, sizes and sort.</summary>
public sealed class SourcePageSettings
{
    /// <summary>sources or repositories.</summary>
    public string View { get; set; } = "sources";
    public bool ShowFilters { get; set; } = true;
    public bool ShowDetails { get; set; } = true;
    public double DetailsHeight { get; set; } = 300;
    public double DetailsWidth { get; set; } = 360;
    /// <summary>added, title or assertions.</summary>
    public string Sort { get; set; } = "title";
    public bool SortDescending { get; set; }
}

/// <summary>The questions page's view, filters and sorting, saved like the other list pages.</summary>
public sealed class ResearchPageSettings
{
    public bool ShowFilters { get; set; } = true;
    public bool ShowDetails { get; set; } = true;
    public double DetailsWidth { get; set; } = 360;
    /// <summary>updated, question or findings.</summary>
    public string Sort { get; set; } = "updated";
    public bool SortDescending { get; set; } = true;
    /// <summary>list or topics.</summary>
    public string View { get; set; } = "list";
}

/// <summary>The person page's view and filters, kept across restarts.</summary>
public sealed class PersonPageSettings
{
    public bool ShowRelationships { get; set; } = true;
    public double RelationshipsWidth { get; set; } = 300;
    public bool RelationsShowParents { get; set; } = true;
    public bool RelationsShowSiblings { get; set; } = true;
    public bool RelationsShowPartners { get; set; } = true;
    public bool HeaderShowsAge { get; set; } = true;
    public bool GuessSexFromName { get; set; } = true;
    public bool SuggestSurnames { get; set; } = true;
    public string EventView { get; set; } = "table";
    /// <summary>Research suggestions, which events may be wrong.</summary>
    public bool ShowResearchSuggestions { get; set; } = true;
    public bool FieldResearchTasks { get; set; } = true;
    public bool UseResearchScore { get; set; } = true;
    /// <summary>Whose events the overview shows; each group independently.</summary>
    public bool ShowFamilyEvents { get; set; } = true;
    public bool ShowNationalEvents { get; set; } = true;
    public bool ShowGlobalEvents { get; set; } = true;
    public bool ShowOwnHistoricalEvents { get; set; } = true;
    /// <summary>What the overview's rows show; empty means the default (dates, name, place).</summary>
    public List<List<string>> OverviewRows { get; set; } = [];
    public bool OverviewShowsEventImages { get; set; } = true;

    /// <summary>How the overview's own panes share its width; empty means the default.</summary>
    public List<double> OverviewSplits { get; set; } = [];

    /// <summary>Person sheet sections the user has hidden.</summary>
    public List<string> HiddenSections { get; set; } = [];
    public bool ShowPeople { get; set; } = true;
    public Dictionary<string, List<string>> OnlineSearchLeftOut { get; set; } = new();
    public string? LastOnlineSearch { get; set; }
    public bool AlwaysCompact { get; set; }
    public bool SidebarStaysInView { get; set; }

    /// <summary>timeline or rows: how evidenced roles show in the overview's event list.</summary>
    public string? OverviewEventView { get; set; }
    /// <summary>
    /// A missing value in the file stays null, so the default is applied here on read and not
    /// written back.
    /// </summary>
    public string OverviewEventViewOrDefault() => OverviewEventView ?? "timeline";
    public bool SuggestResearch { get; set; }
    public bool PeopleListShowsScore { get; set; }
    public bool OverviewShowsFamilyEvents { get; set; }
    public bool OverviewShowsNationalEvents { get; set; }
    public bool OverviewShowsGlobalEvents { get; set; }
    public bool OverviewShowsOwnHistoricalEvents { get; set; }
    public bool ShowEventImages { get; set; }
    public bool ShowEventDescriptions { get; set; }
    public bool OverviewShowsEventDescriptions { get; set; }
    /// <summary>
    /// Null here means no saved choice, which is kept apart from an empty list.
    /// </summary>
    public List<string>? OverviewEventTypes { get; set; }
    public bool OverviewShowsOthersEvents { get; set; }
    public bool MapShowsPath { get; set; }
    public bool ShowRecent { get; set; }
    public double PeopleWidth { get; set; } = 260;

    public bool ShowPinned { get; set; } = true;
    public bool ShowAllPeople { get; set; } = true;
    /// <summary>Each data folder keeps its own lists and heroes.</summary>
    public List<SavedPeopleList> PeopleLists { get; set; } = [];

    /// <summary>
    /// Works like PlacePageSettings.TreeOf: finds or creates the folder's entry by the Guid's "D"
    /// form, and caps the list at 50 by dropping the oldest-added.
    /// </summary>
    public SavedPeopleList PeopleListOf(Guid treeId)
    {
        var key = treeId.ToString("D");
        var found = PeopleLists.FirstOrDefault(l => l.TreeId == key);
        if (found is not null) return found;
        found = new SavedPeopleList { TreeId = key };
        PeopleLists.Add(found);
        if (PeopleLists.Count > 50) PeopleLists.RemoveRange(0, PeopleLists.Count - 50);
        return found;
    }
}

/// <summary>One data folder's pinned and recent lists, in order, and who the heroes are.</summary>
public sealed class SavedPeopleList
{
    public string TreeId { get; set; } = "";
    public List<Guid> Pinned { get; set; } = [];
    public List<Guid> Recent { get; set; } = [];
    /// <summary>
    /// Null when no person has been chosen for this folder.
    /// </summary>
    public Guid? Me { get; set; }
    public Guid? Home { get; set; }
}

/// <summary>Date handling.</summary>
public sealed class DateSettings
{
    /// <summary>Normalise common date expressions; the original text is kept. On by default.</summary>
    public bool Normalize { get; set; } = true;
    /// <summary>How dates read: long, short or iso.</summary>
    public string Format { get; set; } = "short";
    /// <summary>Which number comes first in numeric dates shown and entered: day-first or month-first.</summary>
    public string NumericOrder { get; set; } = "day-first";
}

/// <summary>The tree page's view and which way it's rooted, kept across restarts.</summary>
public sealed class TreeSettings
{
    public string Direction { get; set; } = "both";
    public int Ancestors { get; set; } = 2;
    public int Descendants { get; set; } = 2;
    public bool ShowPartners { get; set; } = true;
    public bool ShowSiblings { get; set; }
    public string Partners { get; set; } = "all";
    public bool ShowChildrenOfHiddenPartners { get; set; } = true;
    /// <summary>A partner's other children.</summary>
    public bool ShowPartnersOtherChildren { get; set; }
    /// <summary>The parents' other marriages, or theirs with other partners.</summary>
    public bool ShowParentsOtherPartners { get; set; }
    public bool ShowMissingParents { get; set; }
    public bool ShowDates { get; set; } = true;

    /// <summary>birth or adoptive, per person to whom they're both.</summary>
    public List<SavedParentLine> ParentLines { get; set; } = [];
    public bool ShowPictures { get; set; } = true;
    public string PictureSize { get; set; } = "large";
    /// <summary>Per parent, which partner the children and other partners follow; none in the list means the most recent.</summary>
    public List<SavedPartnerChoice> PartnerChoices { get; set; } = [];
    /// <summary>
    /// Removing first keeps at most one entry per person. A null line only clears it, leaving that
    /// person on the default.
    /// </summary>
    public void SetParentLine(Guid personId, string? line)
    {
        ParentLines.RemoveAll(p => p.PersonId == personId);
        if (line is not null)
        {
            ParentLines.Add(new SavedParentLine { PersonId = personId, Line = line });
            // Caps the list at 1000 and drops the oldest entries first. The entry just added is
            // last, so it survives.
            if (ParentLines.Count > 1000) ParentLines.RemoveRange(0, ParentLines.Count - 1000);
        }
    }

    /// <summary>
    /// Any earlier choice for the person is removed first. A null partner with all false only
    /// clears it, so the person falls back to the most recent partner. With all true, an entry with
    /// a null PartnerId is stored.
    /// </summary>
    public void SetPartnerChoice(Guid personId, Guid? partnerId, bool all = false)
    {
        PartnerChoices.RemoveAll(p => p.PersonId == personId);
        if (partnerId is not null || all)
        {
            PartnerChoices.Add(new SavedPartnerChoice { PersonId = personId, PartnerId = partnerId });
            // Same cap as ParentLines: 1000 entries, oldest dropped first.
            if (PartnerChoices.Count > 1000) PartnerChoices.RemoveRange(0, PartnerChoices.Count - 1000);
        }
    }

    public string Spacing { get; set; } = "compact";
    /// <summary>compact, wide, vertical or horizontal.</summary>
    public string Cards { get; set; } = "horizontal";
    public string Orientation { get; set; } = "vertical";
    public string View { get; set; } = "chart";              // chart | fan
    public int FanAngle { get; set; } = 240;
    public bool ShowOptions { get; set; } = true;
}

/// <summary>One parent person and the line their chain follows.</summary>
public sealed class SavedParentLine
{
    public Guid PersonId { get; set; }
    /// <summary>birth or adoptive.</summary>
    public string Line { get; set; } = "birth";
}

/// <summary>Which partner one person's chain follows; a null partner means none shown.</summary>
public sealed class SavedPartnerChoice
{
    public Guid PersonId { get; set; }
    public Guid? PartnerId { get; set; }
}

public sealed class AppearanceSettings
{
    public string Theme { get; set; } = "system";

    /// <summary>
    /// The JSON key is "style", not "Colors". Renaming the property leaves saved files readable,
    /// but changing this name would make existing files lose the setting and fall back to the
    /// default.
    /// </summary>
    [JsonPropertyName("style")]
    public string Colors { get; set; } = "fjord";
    public string Corners { get; set; } = "soft";
    public string Depth { get; set; } = "shadows";
    public string TextFont { get; set; } = "inter";
    public string HeadingFont { get; set; } = "source-serif-4";

    /// <summary>The name as the window and header mark it: the Icelandic spelling (ash), a plain Latin one (plain), or a runic one (rune).</summary>
    public string AppName { get; set; } = "ash";

    public double Scale { get; set; } = 1;
    public int Contrast { get; set; }
    public int Dimming { get; set; }
    public bool ReduceMotion { get; set; }
}

/// <summary>The name as the window and header mark it. Unknown ids fall back to the default; <see cref="Next"/> cycles them.</summary>
public static class AppNameStyles
{
    private static readonly string[] Order = ["ash", "plain", "rune"];
    /// <summary>
    /// Null, empty or unknown ids all become "ash", so Text and Next never see an id outside Order.
    /// </summary>
    public static string Known(string? id) => Order.Contains(id) ? id! : "ash";
    /// <summary>
    /// Cycles ash, plain, rune and back to ash. An unknown id counts as ash, so its next is plain.
    /// </summary>
    public static string Next(string? id) => Order[(Array.IndexOf(Order, Known(id)) + 1) % Order.Length];
    /// <summary>
    /// Any id Known does not map to plain or rune shows the default spelling.
    /// </summary>
    public static string Text(string? id) => Known(id) switch
    {
        "plain" => "Solnolio",
        "rune" => "\u16cf\u16a8\u16b1\u16be\u16b1",
        _ => "\u00c6ttir",
    };
}

public sealed class WindowSettings
{
    public int X { get; set; }
    public int Y { get; set; }
    public double Width { get; set; }
    public double Height { get; set; }
    public bool Maximized { get; set; }

    /// <summary>The window's scale, applied before the window is laid out so the first arrangement uses it instead of resizing after.</summary>
    public double Scaling { get; set; } = 1;
}
