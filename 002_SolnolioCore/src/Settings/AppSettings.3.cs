/*
 * Holds the application's stored preferences as plain mutable classes. AppSettings is the root and
 * holds one instance of each settings section; each section is created with new(), so a freshly
 * constructed object has no null sections. The Saved* classes describe layout, filter and view
 * state as nested data, and most of their members are nullable. The only logic is
 * RecordRecentDatabase, which edits the recent-database list in place. SettingsJsonContext
 * registers AppSettings with the System.Text.Json source generator, which writes indented JSON
 * with camelCase names, so LastOpenedDatabase is stored as lastOpenedDatabase.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Solnolio.Core.Settings;

/// <summary>
/// Application settings stored outside the database.
/// Serialized to settings.json in the platform's LocalApplicationData/Solnolio folder.
/// </summary>
public class AppSettings
{
    /// <summary>
    /// Nullable with no initializer, so it stays null on a new object and when the stored JSON has
    /// no such property.
    /// </summary>
    public string? LastOpenedDatabase { get; set; }
    /// <summary>
    /// Starts as an empty list so RecordRecentDatabase can call RemoveAll and Insert on a new
    /// object. RecordRecentDatabase keeps it newest first with one entry per path. When JSON is
    /// read, a stored array replaces this list rather than adding to it.
    /// </summary>
    public List<RecentDatabase> RecentDatabases { get; set; } = [];
    /// <summary>
    /// Every section property is initialized with new(). When the JSON has no entry for a section,
    /// System.Text.Json leaves this default instance in place, with its own field defaults. This is
    /// why older settings files still load with usable values.
    /// </summary>
    public TreeSettings Tree { get; set; } = new();
    public CharacterSettings Character { get; set; } = new();
    public MapSettings Map { get; set; } = new();
    public KinshipSettings Kinship { get; set; } = new();
    public PlaceSettings Place { get; set; } = new();
    public WindowSettings Window { get; set; } = new();
    public DateSettings Date { get; set; } = new();
    public PrintSettings Print { get; set; } = new();
    public DatabaseSettings Database { get; set; } = new();
    public WorkspaceSettings Workspace { get; set; } = new();
    /// <summary>
    /// Uses the same PlaceSettings type as Place but is a separate instance, so the two can hold
    /// different values. Each is serialized under its own property name.
    /// </summary>
    public PlaceSettings PlaceList { get; set; } = new();
    public ResearchPageSettings ResearchPage { get; set; } = new();
    public PlacePageSettings PlacePage { get; set; } = new();
    public PersonPageSettings PersonPage { get; set; } = new();
    public FamilyPageSettings FamilyPage { get; set; } = new();
    public SourcePageSettings SourcePage { get; set; } = new();
    public MediaPageSettings MediaPage { get; set; } = new();
    public AppearanceSettings Appearance { get; set; } = new();
    public PrivacySettings Privacy { get; set; } = new();
    public UpdateSettings Updates { get; set; } = new();

    /// <summary>
    /// Inserts or updates a recent database entry, keeping the list unique and
    /// sorted by most recently opened.
    /// </summary>
    public void RecordRecentDatabase(string filePath, string? description)
    {
        // Drops every existing entry whose path matches, ignoring case in an ordinal comparison.
        // For example, "C:\Data\Tree.db" and "c:\data\TREE.DB" count as the same file. Removing
        // before inserting is what keeps each path listed only once.
        RecentDatabases.RemoveAll(r =>
            string.Equals(r.FilePath, filePath, System.StringComparison.OrdinalIgnoreCase));

        // Inserting at index 0 makes the newest entry first. For a list [A, B, C], recording B
        // removes B to give [A, C], then inserts it to give [B, A, C]. The new entry's Description
        // replaces the old one, even when it is null. The method never trims the list, so each new
        // distinct path adds one entry.
        RecentDatabases.Insert(0, new RecentDatabase
        {
            FilePath = filePath,
            Description = description,
            LastOpenedUtc = System.DateTime.UtcNow,
        });
    }
}

/// <summary>
/// Settings specific to the tree visualization pane.
/// </summary>
public class TreeSettings
{
    /// <summary>
    /// Integer members without an initializer start at 0. Members with an initializer keep that
    /// value unless the JSON supplies one.
    /// </summary>
    public int GenerationsAncestors { get; set; }
    public int GenerationsDescendants { get; set; }
    public int LineSpacing { get; set; }
    public int IndividualSpacing { get; set; }
    public int StemLength { get; set; }
    public int LineColor { get; set; }
    /// <summary>
    /// The default list has 26 values: four of 1.0, ten of 0.5 and twelve of 0.2. A stored list of
    /// any length replaces this list as a whole when JSON is read.
    /// </summary>
    public List<double> HorizontalSegments { get; set; }
        = [1.0, 1.0, 1.0, 1.0, 0.5, 0.5, 0.5, 0.5, 0.5, 0.5, 0.5, 0.5, 0.5, 0.5,
           0.2, 0.2, 0.2, 0.2, 0.2, 0.2, 0.2, 0.2, 0.2, 0.2, 0.2, 0.2];
    /// <summary>
    /// This list, RightTerminalOffset and VerticalIntoTerminal each default to two values. As with
    /// HorizontalSegments, stored lists replace them rather than merging with them.
    /// </summary>
    public List<double> VerticalSegments { get; set; } = [0.1, 0.9];
    public List<double> RightTerminalOffset { get; set; } = [2.0, 2.0];
    public List<double> VerticalIntoTerminal { get; set; } = [0.1, 0.9];
    /// <summary>
    /// ShowMore, ShowProgressBar, DescendantsOnHover, HideExtraAncestorsOfDescendants, ShowHints,
    /// ShowIncompleteBackground and ShowNameAboveLine default to true. The other flags in this
    /// class default to false.
    /// </summary>
    public bool ShowMore { get; set; } = true;
    public int MoreGap { get; set; } = 2;
    public bool HideAncestorsOfAncestors { get; set; }
    public bool ShowProcreationDate { get; set; }
    public bool ShowSpecialIcons { get; set; }
    public bool ShowProgressBar { get; set; } = true;
    public int ProgressFormat { get; set; } = 1;
    public bool DescendantsOnHover { get; set; } = true;
    /// <summary>
    /// Both hover delays default to 200, while their matching enable flags differ.
    /// DescendantsOnHover starts true and ShowExtraAncestorInfoOnHover starts false.
    /// </summary>
    public int DescendantsOnHoverDelay { get; set; } = 200;
    public bool ShowExtraAncestorInfoOnHover { get; set; }
    public int ExtraAncestorInfoOnHoverDelay { get; set; } = 200;
    public bool AlternatingColors { get; set; }
    public bool HideExtraAncestorsOfDescendants { get; set; } = true;
    public bool ShowHints { get; set; } = true;
    public bool ShowIncompleteBackground { get; set; } = true;
    public bool ShowNameAboveLine { get; set; } = true;
    public int BoundaryStroke { get; set; }
    public int BoundaryDotLength { get; set; }
    public int BoundaryDotGap { get; set; }
    public bool LimitThickBoundariesToKnownGenerations { get; set; }
    public int FamilyOutlineBlur { get; set; }
    public int NameColorFatherChild { get; set; }
    public int NameColorSpouse { get; set; }
    public int Terminal1Gap { get; set; }
    public int Terminal1Round { get; set; }
    public int Terminal1AdditionalUpperLeft { get; set; }
    public int Terminal1AdditionalUpperRight { get; set; }
    public int Terminal1AdditionalLowerLeft { get; set; }
    public int Terminal1AdditionalLowerRight { get; set; }
    public int Terminal2Curvature { get; set; }
    public int Terminal2RightUpperGap { get; set; }
    public int Terminal2LeftUpperGap { get; set; }
    public int Terminal2RightLowerGap { get; set; }
    public int Terminal2LeftLowerGap { get; set; }
    /// <summary>
    /// Both minimum pixel sizes default to 7, the same value PlaceSettings uses for
    /// MinPlacePixelSize.
    /// </summary>
    public int MinNamePixelSize { get; set; } = 7;
    public int MinDatePixelSize { get; set; } = 7;
}

/// <summary>
/// Settings specific to the character size and name display.
/// Pixel sizes use 0 to represent "Adaptive" (proportional to screen DPI).
/// </summary>
public class CharacterSettings
{
    /// <summary>
    /// The Tree and Normal groups each have three size/colour pairs for names and three for dates.
    /// Sizes start at 0, which the class summary defines as Adaptive, and colours start as
    /// "#000000" strings in #RRGGBB form.
    /// </summary>
    public int TreeNameCharacter1 { get; set; }
    public int TreeNameCharacter2 { get; set; }
    public int TreeNameCharacter3 { get; set; }
    public string TreeNameColor1 { get; set; } = "#000000";
    public string TreeNameColor2 { get; set; } = "#000000";
    public string TreeNameColor3 { get; set; } = "#000000";
    public int TreeDateCharacter1 { get; set; }
    public int TreeDateCharacter2 { get; set; }
    public int TreeDateCharacter3 { get; set; }
    public string TreeDateColor1 { get; set; } = "#000000";
    public string TreeDateColor2 { get; set; } = "#000000";
    public string TreeDateColor3 { get; set; } = "#000000";
    public int NormalNameCharacter1 { get; set; }
    public int NormalNameCharacter2 { get; set; }
    public int NormalNameCharacter3 { get; set; }
    public string NormalNameColor1 { get; set; } = "#000000";
    public string NormalNameColor2 { get; set; } = "#000000";
    public string NormalNameColor3 { get; set; } = "#000000";
    public int NormalDateCharacter1 { get; set; }
    public int NormalDateCharacter2 { get; set; }
    public int NormalDateCharacter3 { get; set; }
    public string NormalDateColor1 { get; set; } = "#000000";
    public string NormalDateColor2 { get; set; } = "#000000";
    public string NormalDateColor3 { get; set; } = "#000000";
    /// <summary>
    /// A flag with two integers that default to 0. This class has no code that reads them.
    /// </summary>
    public bool UseDifferentCharactersForSearch { get; set; }
    public int EveryXthEditedForCloudSave { get; set; }
    public int AutosaveCloudStopAfterXSeconds { get; set; }
}

/// <summary>
/// Settings specific to the map window.
/// </summary>
public class MapSettings
{
    /// <summary>
    /// ShowPlaceNames and ShowActualLines default to true. The remaining flag and every numeric
    /// member start at zero.
    /// </summary>
    public bool ShowPlaceNames { get; set; } = true;
    public int PlacePixelSize { get; set; }
    public int IndividualPixelSize { get; set; }
    public int FatherPixelSize { get; set; }
    public int SpousePixelSize { get; set; }
    /// <summary>
    /// Stored as an unsigned 64-bit integer rather than a path or string, so JSON holds a plain
    /// number here.
    /// </summary>
    public ulong BackgroundImage { get; set; }
    public bool ShowActualLines { get; set; } = true;
    public int SpreadOfCoords { get; set; }
    public int NumberOfGroups { get; set; }
    public bool IndividualShareLinkToBackgroundImage { get; set; }
    public int LineSpacing { get; set; }
}

/// <summary>
/// Settings specific to kinship color and levels.
/// </summary>
public class KinshipSettings
{
    /// <summary>
    /// Six integers, all defaulting to 0. No colour strings are used in this section, unlike
    /// CharacterSettings and AppearanceSettings.
    /// </summary>
    public int CousinLevel { get; set; }
    public int Relationship { get; set; }
    public int Proband { get; set; }
    public int Male { get; set; }
    public int Female { get; set; }
    public int Unspecified { get; set; }
}

/// <summary>
/// Settings specific to the place tree/list pane.
/// </summary>
public class PlaceSettings
{
    /// <summary>
    /// Shared by AppSettings.Place and AppSettings.PlaceList. Changing a default here changes it
    /// for both.
    /// </summary>
    public int Place { get; set; }
    public int Marker { get; set; }
    public int LineSpacing { get; set; }
    public int NameGap { get; set; }
    public int CountGap { get; set; }
    public int MinPlacePixelSize { get; set; } = 7;
}

/// <summary>
/// Settings specific to the main window. Manual saves are controlled by Save on Exit unless Save All is selected.
/// </summary>
public class WindowSettings
{
    /// <summary>
    /// Defaults to true, so a new settings object has Save on Exit enabled.
    /// </summary>
    public bool SaveOnExit { get; set; } = true;
}

/// <summary>
/// Saved main-window pane layout helpers.
/// </summary>
public class SavedPane
{
    /// <summary>
    /// Because Content is required, code that creates a SavedPane must set it, and deserializing a
    /// pane without it fails. Orientation is a free string defaulting to "Vertical" rather than an
    /// enum, so any text round-trips unchanged.
    /// </summary>
    public required string Content { get; set; }
    public string Orientation { get; set; } = "Vertical";
    public bool Pinned { get; set; }
    public bool IsSelected { get; set; }
    public bool IsSelectedTab { get; set; }
}

/// <summary>
/// Pairs an integer Id with its panes. The list starts empty, so a new tab can have panes added
/// without a null check.
/// </summary>
public class SavedTab
{
    public int Id { get; set; }
    public List<SavedPane> Panes { get; set; } = [];
}

/// <summary>
/// Wraps a list of tabs that starts empty.
/// </summary>
public class SavedPanels
{
    public List<SavedTab> Tabs { get; set; } = [];
}

/// <summary>
/// Weight defaults to 1.0, so a pane created without a stored weight has the same weight as every
/// other default pane.
/// </summary>
public class SplitTemplatePane
{
    public double Weight { get; set; } = 1.0;
}

/// <summary>
/// Holds an ordered list of panes that starts empty.
/// </summary>
public class SplitTemplate
{
    public List<SplitTemplatePane> Panes { get; set; } = [];
}

/// <summary>
/// PreserveBackupDatabases defaults to true. UseBackupCodeWhenPossible and
/// MediaRequireSharedCollectionContext default to false.
/// </summary>
public class PrivacySettings
{
    public bool PreserveBackupDatabases { get; set; } = true;
    public bool UseBackupCodeWhenPossible { get; set; }
    public int BackupCode { get; set; }
    /// <summary>
    /// When true, encoded media with no tag row inside any non-hidden media-collection person is omitted from the Media tab (and the lightbox gallery). Default off.
    /// </summary>
    public bool MediaRequireSharedCollectionContext { get; set; }
}

/// <summary>
/// Holds many of TreeSettings' field names, but with different types and defaults. The first six
/// numeric members are double here instead of int, and the flags and options are nullable so a
/// missing value reads back as null. The list members have no defaults and start null. It also has
/// UnknownDateFormatting, which TreeSettings lacks, and lacks ShowProcreationDate and the minimum
/// pixel sizes.
/// </summary>
public class SavedTreeState
{
    public List<Guid?>? Selections { get; set; }
    public List<Guid>? Roots { get; set; }
    public List<Guid>? Expanded { get; set; }
    public double GenerationsAncestors { get; set; }
    public double GenerationsDescendants { get; set; }
    public double LineSpacing { get; set; }
    public double IndividualSpacing { get; set; }
    public double StemLength { get; set; }
    public double LineColor { get; set; }
    public List<double>? HorizontalSegments { get; set; }
    public List<double>? VerticalSegments { get; set; }
    public List<double>? RightTerminalOffset { get; set; }
    public List<double>? VerticalIntoTerminal { get; set; }
    public bool? ShowMore { get; set; }
    public int? MoreGap { get; set; }
    public bool? HideAncestorsOfAncestors { get; set; }
    public int? UnknownDateFormatting { get; set; }
    public bool? ShowSpecialIcons { get; set; }
    public bool? ShowProgressBar { get; set; }
    public int? ProgressFormat { get; set; }
    public bool? DescendantsOnHover { get; set; }
    public int? DescendantsOnHoverDelay { get; set; }
    public bool? ShowExtraAncestorInfoOnHover { get; set; }
    public int? ExtraAncestorInfoOnHoverDelay { get; set; }
    public bool? AlternatingColors { get; set; }
    public bool? HideExtraAncestorsOfDescendants { get; set; }
    public bool? ShowHints { get; set; }
    public bool? ShowIncompleteBackground { get; set; }
    public bool? ShowNameAboveLine { get; set; }
    public int? BoundaryStroke { get; set; }
    public int? BoundaryDotLength { get; set; }
    public int? BoundaryDotGap { get; set; }
    public bool? LimitThickBoundariesToKnownGenerations { get; set; }
    public int? FamilyOutlineBlur { get; set; }
    public int? NameColorFatherChild { get; set; }
    public int? NameColorSpouse { get; set; }
    public int? Terminal1Gap { get; set; }
    public int? Terminal1Round { get; set; }
    public int? Terminal1AdditionalUpperLeft { get; set; }
    public int? Terminal1AdditionalUpperRight { get; set; }
    public int? Terminal1AdditionalLowerLeft { get; set; }
    public int? Terminal1AdditionalLowerRight { get; set; }
    public int? Terminal2Curvature { get; set; }
    public int? Terminal2RightUpperGap { get; set; }
    public int? Terminal2LeftUpperGap { get; set; }
    public int? Terminal2RightLowerGap { get; set; }
    public int? Terminal2LeftLowerGap { get; set; }
}

/// <summary>
/// Every member is nullable, so an empty JSON object restores a view with all values null.
/// </summary>
public class SavedTreeView
{
    /// <summary>
    /// Elements are nullable Guids, so a stored selection list can contain null entries; Roots and
    /// Expanded cannot.
    /// </summary>
    public List<Guid?>? Selections { get; set; }
    public List<Guid>? Roots { get; set; }
    public List<SavedParentLine>? ParentLines { get; set; }
    public Guid? Focus { get; set; }
    public Guid? AncestorMarker { get; set; }
    public Guid? WeightedParent { get; set; }
    public List<Guid>? Expanded { get; set; }
    public int? CenterTarget { get; set; }
    public bool? IndividualVisible { get; set; }
    public int? IndividualSelected { get; set; }
    public double? ViewportWidth { get; set; }
    public double? ScrollOffsetX { get; set; }
}

/// <summary>
/// Every flag defaults to true, so a new filter has all categories enabled. OrphanPaths is a single
/// nullable string rather than a list.
/// </summary>
public class SavedMediaFilters
{
    public bool Documents { get; set; } = true;
    public bool Images { get; set; } = true;
    public bool Audio { get; set; } = true;
    public bool Video { get; set; } = true;
    public bool Web { get; set; } = true;
    public bool Active { get; set; } = true;
    public bool Empty { get; set; } = true;
    public bool Missing { get; set; } = true;
    public bool Removed { get; set; } = true;
    public bool Moved { get; set; } = true;
    public bool Duplicated { get; set; } = true;
    public bool Incomplete { get; set; } = true;
    public string? OrphanPaths { get; set; }
    public bool ShowAll { get; set; } = true;
}

/// <summary>
/// All four flags default to true.
/// </summary>
public class SavedPlaceFilters
{
    public bool ShowAll { get; set; } = true;
    public bool Latitude { get; set; } = true;
    public bool Longitude { get; set; } = true;
    public bool Note { get; set; } = true;
}

/// <summary>
/// Every flag defaults to true except Clear, which defaults to false.
/// </summary>
public class SavedResearchFilters
{
    public bool Started { get; set; } = true;
    public bool Unsure { get; set; } = true;
    public bool Reached { get; set; } = true;
    public bool NotThere { get; set; } = true;
    public bool Completed { get; set; } = true;
    public bool Unknown { get; set; } = true;
    public bool Conflicts { get; set; } = true;
    public bool Soft { get; set; } = true;
    public bool Unconfirmed { get; set; } = true;
    public bool Certain { get; set; } = true;
    public bool ShowAll { get; set; } = true;
    public bool Clear { get; set; }
}

/// <summary>
/// Approved, Identified and Retrieved default to true. The two suggestion limits default to false.
/// </summary>
public class SavedSourceFilters
{
    public bool Approved { get; set; } = true;
    public bool Identified { get; set; } = true;
    public bool Retrieved { get; set; } = true;
    public bool SuggestionLimitedToTreeGender { get; set; }
    public bool SuggestionLimitedToTreeYear { get; set; }
    /// <summary>
    /// Optional Gedcom source category filter. Null or empty means "all".
    /// Stored as the raw tag string(s); OR semantics when multiple are present.
    /// </summary>
    public List<string>? Categories { get; set; }
}

/// <summary>
/// The three flags default to false, and Note and NameTarget start null.
/// </summary>
public class SavedPlaceTree
{
    public bool Root { get; set; }
    public bool ExpandedForwards { get; set; }
    public bool ExpandedBackwards { get; set; }
    public string? Note { get; set; }
    public Guid? NameTarget { get; set; }
}

/// <summary>
/// Both lists start null, so a new filter holds neither inclusions nor exclusions until a list is
/// assigned.
/// </summary>
public class SavedPeopleFilter
{
    public List<Guid>? Include { get; set; }
    public List<Guid>? Exclude { get; set; }
}

/// <summary>
/// Child is a non-nullable Guid, while the list of parents may be null.
/// </summary>
public class SavedPartnerChoice
{
    public Guid Child { get; set; }
    public List<Guid>? Parents { get; set; }
}

/// <summary>
/// Name and every list start null; Main defaults to false.
/// </summary>
public class SavedPeopleList
{
    public string? Name { get; set; }
    public bool Main { get; set; }
    public List<Guid>? Roots { get; set; }
    public List<Guid>? Expanded { get; set; }
    public List<Guid>? Exclude { get; set; }
    public List<SavedPartnerChoice>? PartnerChoices { get; set; }
}

/// <summary>
/// Child always holds a Guid, while Parent may be null.
/// </summary>
public class SavedParentLine
{
    public Guid Child { get; set; }
    public Guid? Parent { get; set; }
}

/// <summary>
/// Holds name parts as nullable strings with no defaults.
/// </summary>
public class SavedName
{
    public string? Givens { get; set; }
    public string? Surnames { get; set; }
}

/// <summary>
/// Nests SavedTreeView entries and SavedName entries. Both lists, along with Title, start null.
/// </summary>
public class SavedBranch
{
    public List<SavedTreeView>? Lines { get; set; }
    public string? Title { get; set; }
    public bool AdditionalExpander { get; set; }
    public List<SavedName>? Names { get; set; }
}

/// <summary>
/// StandardPlace is a nullable integer, while Label and Type are free strings.
/// </summary>
public class SavedPlace
{
    public string? Label { get; set; }
    public int? StandardPlace { get; set; }
    public string? Type { get; set; }
}

/// <summary>
/// ID is the only non-nullable member. Images, Videos and Audios hold nullable Guids, so null
/// elements are allowed inside those lists.
/// </summary>
public class SavedListPlace
{
    public int ID { get; set; }
    public int? Parent { get; set; }
    public string? Type { get; set; }
    public string? Label { get; set; }
    public int? StandardPlace { get; set; }
    public List<SavedPlace>? Places { get; set; }
    public string? Note { get; set; }
    public List<SavedPlace>? Aliases { get; set; }
    public int? StandardPlace1 { get; set; }
    public int? StandardPlace2 { get; set; }
    public int? StandardPlace3 { get; set; }
    public int? StandardParent { get; set; }
    public string? StandardName { get; set; }
    public double? Latitude { get; set; }
    public double? Longitude { get; set; }
    public List<Guid?>? Images { get; set; }
    public List<Guid?>? Videos { get; set; }
    public List<Guid?>? Audios { get; set; }
}

/// <summary>
/// All three values are nullable doubles, so an absent camera property reads back as null.
/// </summary>
public class SavedCamera
{
    public double? Offset { get; set; }
    public double? Angle { get; set; }
    public double? Horizon { get; set; }
}

/// <summary>
/// Holds two nullable strings; FamilyPageSettings stores these in its Current list.
/// </summary>
public class SavedFamily
{
    public string? Type { get; set; }
    public string? Label { get; set; }
}

/// <summary>
/// Selected is the only non-nullable member; everything else may be null.
/// </summary>
public class SavedWorkspace
{
    public int Selected { get; set; }
    public List<SavedPane>? Panes { get; set; }
    public List<SavedTab>? Tabs { get; set; }
    public List<int>? RandomNumbers { get; set; }
    public List<int>? RandomBitplanes { get; set; }
    public double? SplitterLocation { get; set; }
    public double? SplitterLocation1 { get; set; }
    public double? SplitterLocation2 { get; set; }
    public double? SplitterLocation3 { get; set; }
    public int? BranchIndex { get; set; }
    public int? Level { get; set; }
    public List<Guid>? Selections { get; set; }
    public List<Guid>? Expanded { get; set; }
    /// <summary>
    /// When present, this TreeSettings carries its own field defaults for any values the JSON
    /// omits. When absent, it stays null.
    /// </summary>
    public TreeSettings? Tree { get; set; }
    public double? Width { get; set; }
    public double? Height { get; set; }
    public double? X { get; set; }
    public double? Y { get; set; }
    public bool? Editing { get; set; }
    public bool? ShowMap { get; set; }
    public bool? ShowList { get; set; }
    public bool? ShowTutorial { get; set; }
    public bool? Enable { get; set; }
    public bool? Show { get; set; }
    public bool? ShowControls { get; set; }
    public bool? ShowPlaces { get; set; }
    public bool? MapMarkers { get; set; }
    public string? SelectedTree { get; set; }
    public string? SelectedPlace { get; set; }
    public List<SavedBranch>? Branches { get; set; }
    public SavedCamera? Camera { get; set; }
    public int? GroupLight { get; set; }
    public int? GroupMedium1 { get; set; }
    public int? GroupMedium2 { get; set; }
    public int? GroupDark { get; set; }
    public bool? GroupMarker { get; set; }
    public bool? ShowUnloadedLines { get; set; }
    public bool? ShowUnknownLines { get; set; }
    public bool? ShowMinorLines { get; set; }
    public bool? ShowMajorLines { get; set; }
    public bool? FilterSelectedPersonToLocation { get; set; }
    public bool? ShowWarnWhenCoordinatesAreUnknown { get; set; }
    public bool? HideTreesExceptSelectedPersonTree { get; set; }
    public bool? ShowOptions { get; set; }
    public List<SavedListPlace>? ListPlaces { get; set; }
    public string? HeaderView { get; set; }
    public string? HeaderEdit { get; set; }
    public double? MultiplierLight { get; set; }
    public double? MultiplierMediumOffset { get; set; }
    public double? MultiplierMediumScarceness { get; set; }
    public double? MultiplierDark { get; set; }
    public int? SelectedPlacePageOption { get; set; }
    public string? SnapshotViewOption { get; set; }
    public string? SnapshotViewBackground { get; set; }
    public double? ListMultiplierLight { get; set; }
    public double? ListMultiplierMediumOffset { get; set; }
    public double? ListMultiplierMediumScarceness { get; set; }
    public double? ListMultiplierDark { get; set; }
    public int? LastTabId { get; set; }
    public int? RightPaneId { get; set; }
    public int? SplitMode { get; set; }
    public int? SelectedTemplateIndex { get; set; }
    public int? MainTabId { get; set; }
    public List<string>? MediaHistory { get; set; }
    public int? MediaCurrentIndex { get; set; }
}

public class ResearchPageSettings
{
    public TreeSettings Tree { get; set; } = new();
    /// <summary>
    /// Defaults to -1, which is outside the range of any list index.
    /// </summary>
    public int CurrentIndex { get; set; } = -1;
    public SavedResearchFilters Filters { get; set; } = new();
    /// <summary>When true, the research grid renders the tree column.</summary>
    public bool ShowTree { get; set; } = false;
    /// <summary>
    /// Workspace tag names that the recently-changed filter chips are scoped
    /// to, in the user's preferred order. Defaults to `["Research"]`.
    /// </summary>
    public List<string> RecentlyChangedWorkspaceTagNames { get; set; } = ["Research"];
}

public class PlacePageSettings
{
    /// <summary>
    /// Each page settings class that has a Tree property holds its own TreeSettings instance,
    /// separate from AppSettings.Tree.
    /// </summary>
    public TreeSettings Tree { get; set; } = new();
    /// <summary>
    /// Both selection ids are nullable and start null. Tab defaults to true, and DescendantNames to
    /// false.
    /// </summary>
    public int? SelectionId { get; set; }
    public int? RawSelectionId { get; set; }
    public bool Tab { get; set; } = true;
    public bool DescendantNames { get; set; }
    public SavedPlaceFilters Filters { get; set; } = new();
}

public class PersonPageSettings
{
    public TreeSettings Tree { get; set; } = new();
    /// <summary>
    /// Arrays rather than lists; both start null.
    /// </summary>
    public int[]? SelectedPersonIds { get; set; }
    public int[]? PinnedPersonIds { get; set; }
}

public class FamilyPageSettings
{
    public string? Selected { get; set; }
    /// <summary>
    /// Reuses the SavedPlace type for the family template, so it carries Label, StandardPlace and
    /// Type.
    /// </summary>
    public SavedPlace? Template { get; set; }
    public List<SavedFamily>? Current { get; set; }
}

public class SourcePageSettings
{
    /// <summary>
    /// The filters start as a new SavedSourceFilters with its defaults. StatusMessage and
    /// SearchText start null.
    /// </summary>
    public SavedSourceFilters Filters { get; set; } = new();
    public string? StatusMessage { get; set; }
    public string? SearchText { get; set; }
}

public class MediaPageSettings
{
    /// <summary>
    /// Starts with every media filter flag enabled, using SavedMediaFilters' defaults.
    /// </summary>
    public SavedMediaFilters Filters { get; set; } = new();
}

public class AppearanceSettings
{
    /// <summary>
    /// Spacing, padding and font-size members start at zero unless the JSON supplies values.
    /// </summary>
    public int VerticalSpacing { get; set; }
    public int HorizontalSpacing { get; set; }
    public int CellPadding { get; set; }
    public double ItemMargin { get; set; }
    public double ItemPadding { get; set; }
    public int BaseUnit { get; set; }
    public int NameFontSize { get; set; }
    public int DateFontSize { get; set; }
    public int NoteFontSize { get; set; }
    public int ActiveNoteFontSize { get; set; }
    public string NoteColor { get; set; } = "";
    public bool UseLocalizedDate { get; set; }

    // Bar chart settings
    public string AncestorSegmentColor { get; set; } = "#7b3294";
    /// <summary>
    /// Colour defaults are #RRGGBB strings. Each colour has a separate integer alpha that defaults
    /// to 100.
    /// </summary>
    public string DescendantSegmentColor { get; set; } = "#008837";
    public int AncestorSegmentAlpha { get; set; } = 100;
    public int DescendantSegmentAlpha { get; set; } = 100;
    public double MarkerSize { get; set; }
    /// <summary>
    /// SmallMarkerScale defaults to 0.5, while MarkerSize starts at 0. MarkerShape is a free string
    /// defaulting to "diamond".
    /// </summary>
    public double SmallMarkerScale { get; set; } = 0.5;
    public string MarkerShape { get; set; } = "diamond";

    // Media story settings
    public int StorySelectionPersons { get; set; }
    /// <summary>
    /// Like StorySelectionPersons, these story counts default to 0.
    /// </summary>
    public int StorySelectionEvents { get; set; }
    public int StorySelectionMedia { get; set; }

    // Sound settings
    public bool EditWave { get; set; }

    // Inheritance bar chart settings
    public string MaternalAncestorSegmentColor { get; set; } = "#e66101";
    /// <summary>
    /// Each inheritance group (maternal, paternal, both, neither) has an ancestor and a descendant
    /// colour with matching alphas of 100.
    /// </summary>
    public string MaternalDescendantSegmentColor { get; set; } = "#5e3c99";
    public int MaternalAncestorSegmentAlpha { get; set; } = 100;
    public int MaternalDescendantSegmentAlpha { get; set; } = 100;
    public string PaternalAncestorSegmentColor { get; set; } = "#fdb863";
    public string PaternalDescendantSegmentColor { get; set; } = "#a6dba0";
    public int PaternalAncestorSegmentAlpha { get; set; } = 100;
    public int PaternalDescendantSegmentAlpha { get; set; } = 100;
    public string BothAncestorSegmentColor { get; set; } = "#b8b8b8";
    public string BothDescendantSegmentColor { get; set; } = "#555555";
    public int BothAncestorSegmentAlpha { get; set; } = 100;
    public int BothDescendantSegmentAlpha { get; set; } = 100;
    /// <summary>
    /// The neither group uses "#FF0000" for both ancestor and descendant, unlike the other groups,
    /// which have two distinct colours.
    /// </summary>
    public string NeitherAncestorSegmentColor { get; set; } = "#FF0000";
    public string NeitherDescendantSegmentColor { get; set; } = "#FF0000";
    public int NeitherAncestorSegmentAlpha { get; set; } = 100;
    public int NeitherDescendantSegmentAlpha { get; set; } = 100;
}

/// <summary>
/// Settings specific to date year bucket display.
/// </summary>
public class DateSettings
{
    /// <summary>
    /// Both integers default to 0, and the flag defaults to false.
    /// </summary>
    public int NumberOfYearsInBuckets { get; set; }
    public int WriteGedcomDateAs { get; set; }
    public bool UseLocalizedDateFormats { get; set; }
}

/// <summary>
/// Settings specific to print layout.
/// </summary>
public class PrintSettings
{
    /// <summary>
    /// Page size and offsets are doubles starting at 0. MarginColor defaults to "#ffffff".
    /// </summary>
    public double PageHeight { get; set; }
    public double PageWidth { get; set; }
    public double TopOffset { get; set; }
    public double BottomOffset { get; set; }
    public double LeftOffset { get; set; }
    public double RightOffset { get; set; }
    public string MarginColor { get; set; } = "#ffffff";
    public int PrintSpacing { get; set; }
}

/// <summary>
/// Settings specific to database open behavior.
/// </summary>
public class DatabaseSettings
{
    /// <summary>
    /// All three reset flags default to false.
    /// </summary>
    public bool ResetFilters { get; set; }
    public bool ResetDataViews { get; set; }
    public bool ResetTree { get; set; }
}

/// <summary>
/// Settings specific to workspace behavior.
/// </summary>
public class WorkspaceSettings
{
    /// <summary>
    /// Defaults to false.
    /// </summary>
    public bool HideFlags { get; set; }
}

public class UpdateSettings
{
    /// <summary>
    /// Branch is a plain string defaulting to "main".
    /// </summary>
    public string Branch { get; set; } = "main";
    /// <summary>
    /// Null until a value is assigned, since it has no initializer.
    /// </summary>
    public DateTime? LastChecked { get; set; }
    public string? AvailableUpdateCommit { get; set; }
    public string? AvailableUpdateSummary { get; set; }

    /// <summary>
    /// JSON lines of core error/warning logs collected in the past 30 days but
    /// not yet sent with a bug report. Cleared after a (successful or not)
    /// submission attempt so we don't re-send the same logs. Capped to keep
    /// settings.json small.
    /// </summary>
    public List<string>? UnsentLogs { get; set; }
}

/// <summary>
/// A recently opened database entry, displayed on the startup screen.
/// </summary>
public class RecentDatabase
{
    /// <summary>
    /// Required, so a RecentDatabase cannot be created without a path. RecordRecentDatabase matches
    /// this value ignoring case.
    /// </summary>
    public required string FilePath { get; set; }
    public string? Description { get; set; }
    /// <summary>
    /// RecordRecentDatabase fills this from DateTime.UtcNow, so it holds a UTC time.
    /// </summary>
    public DateTime LastOpenedUtc { get; set; }
}

/// <summary>
/// Source-generated JSON context for settings.
/// </summary>
[JsonSourceGenerationOptions(
    WriteIndented = true,
    PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase)]
[JsonSerializable(typeof(AppSettings))]
internal sealed partial class SettingsJsonContext : JsonSerializerContext;
