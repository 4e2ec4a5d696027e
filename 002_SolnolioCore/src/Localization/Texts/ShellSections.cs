/*
 * Holds the wording for the main menu's sections and for the tools listed on the left, each tool
 * with a short tip, all in one TextArea. Every static property reads a plain text through Text at
 * a fixed index, and none of these texts has placeholders. Each property's index matches the
 * position of its key and its entry, so the key list, the entry list and the properties must be
 * edited in step.
 */
namespace Solnolio.Core.Localization.Texts;

/// <summary>Texts of the app's startup shell: the main menu's sections and the tips under the tools on the left.</summary>
public static class ShellSections
{
	/// <summary>
	/// Created once for the type from 40 keys and 40 entries in matching order. Positions 0 to 7
	/// are menu sections, and 8 to 39 are tools with their tips.
	/// </summary>
	internal static readonly TextArea _area = new( "ShellSections", [ "Person", "Family", "Research", "Tree", "Places", "Sources", "Media", "Statistics", "RelationshipCalculator", "RelationshipCalculatorAbout", "BrickWalls", "BrickWallsAbout", "CensusGrid", "CensusGridAbout", "PedigreeCollapse", "PedigreeCollapseAbout", "DateCalculator", "DateCalculatorAbout", "Duplicates", "DuplicatesAbout", "Islands", "IslandsAbout", "Problems", "ProblemsAbout", "LivingStatus", "LivingStatusAbout", "SurnameVariants", "SurnameVariantsAbout", "UnusedRecords", "UnusedRecordsAbout", "CheckDatabase", "CheckDatabaseAbout", "CleanUpStorage", "CleanUpStorageAbout", "HistoricalEvents", "HistoricalEventsAbout", "OnlineSearches", "OnlineSearchesAbout", "Tags", "TagsAbout" ], [
		new TextEntry( "Person" ) { Note = "A section of the main menu: a person's page." },
		new TextEntry( "Family" ) { Note = "A section of the main menu: a family's page." },
		new TextEntry( "Research" ) { Note = "A section of the main menu: research tasks and suggestions." },
		new TextEntry( "Tree" ) { Note = "A section of the main menu: the family tree chart." },
		new TextEntry( "Places" ) { Note = "A section of the main menu." },
		new TextEntry( "Sources" ) { Note = "A section of the main menu." },
		new TextEntry( "Media" ) { Note = "A section of the main menu: photos, scans and documents." },
		new TextEntry( "Statistics" ) { Note = "A section of the main menu." },
		new TextEntry( "Relationship calculator" ),
		new TextEntry( "Every way two persons are related" ),
		new TextEntry( "Brick walls" ),
		new TextEntry( "Ancestors whose parents are not recorded" ),
		new TextEntry( "Census grid" ),
		new TextEntry( "Which censuses each ancestor is found in" ),
		new TextEntry( "Pedigree collapse" ),
		new TextEntry( "Ancestors met on several lines, and related couples" ),
		new TextEntry( "Date calculator" ),
		new TextEntry( "Birth from an age, church days, Julian dates" ),
		new TextEntry( "Possible duplicates" ),
		new TextEntry( "Persons who may have been entered twice" ),
		new TextEntry( "Islands" ) { Note = "A tool: groups of persons not connected to the main tree." },
		new TextEntry( "Persons not connected to the main tree" ),
		new TextEntry( "Problem finder" ),
		new TextEntry( "Dates, parents and names that look wrong" ),
		new TextEntry( "Living status" ),
		new TextEntry( "Persons whose living status needs a look" ),
		new TextEntry( "Surname variants" ),
		new TextEntry( "Surnames spelled more than one way" ),
		new TextEntry( "Unused records" ),
		new TextEntry( "Sources, citations and media nothing uses" ),
		new TextEntry( "Check database" ),
		new TextEntry( "Is the database file sound, and are the media files all there?" ),
		new TextEntry( "Clean up storage" ),
		new TextEntry( "Media files nothing uses, and space inside the database file" ),
		new TextEntry( "Historical events" ) { Note = "A tool: the user's own historical events." },
		new TextEntry( "Your own local history, shown among the events of those who were there" ),
		new TextEntry( "Online searches" ) { Note = "A tool: searches on genealogy websites, run from a person's page." },
		new TextEntry( "Search genealogy websites for a person: change the searches or add your own" ),
		new TextEntry( "Tags" ) { Note = "A tool: the user's own labels on persons." },
		new TextEntry( "Your own labels on people: rename, recolor, merge or delete them" ) ] );

	/// <summary>
	/// These are the eight main-menu sections, 0 to 7, each a single label with no tip.
	/// </summary>
	public static string Person => _area.Text( 0 );
	public static string Family => _area.Text( 1 );
	public static string Research => _area.Text( 2 );
	public static string Tree => _area.Text( 3 );
	public static string Places => _area.Text( 4 );
	public static string Sources => _area.Text( 5 );
	public static string Media => _area.Text( 6 );
	public static string Statistics => _area.Text( 7 );
	/// <summary>
	/// From 8 on, each tool takes two positions: its name at the even index and its tip, the About
	/// key, at the odd one after it. For example, Islands is 20 and IslandsAbout is 21. A new tool
	/// needs both an even and an odd slot.
	/// </summary>
	public static string RelationshipCalculator => _area.Text( 8 );
	public static string RelationshipCalculatorAbout => _area.Text( 9 );
	public static string BrickWalls => _area.Text( 10 );
	public static string BrickWallsAbout => _area.Text( 11 );
	public static string CensusGrid => _area.Text( 12 );
	public static string CensusGridAbout => _area.Text( 13 );
	public static string PedigreeCollapse => _area.Text( 14 );
	public static string PedigreeCollapseAbout => _area.Text( 15 );
	public static string DateCalculator => _area.Text( 16 );
	public static string DateCalculatorAbout => _area.Text( 17 );
	/// <summary>
	/// Keys do not always repeat their text. Duplicates reads "Possible duplicates", and Problems,
	/// at 22, reads "Problem finder", so search by key when changing these.
	/// </summary>
	public static string Duplicates => _area.Text( 18 );
	public static string DuplicatesAbout => _area.Text( 19 );
	public static string Islands => _area.Text( 20 );
	public static string IslandsAbout => _area.Text( 21 );
	public static string Problems => _area.Text( 22 );
	public static string ProblemsAbout => _area.Text( 23 );
	public static string LivingStatus => _area.Text( 24 );
	public static string LivingStatusAbout => _area.Text( 25 );
	public static string SurnameVariants => _area.Text( 26 );
	public static string SurnameVariantsAbout => _area.Text( 27 );
	public static string UnusedRecords => _area.Text( 28 );
	public static string UnusedRecordsAbout => _area.Text( 29 );
	/// <summary>
	/// CheckDatabaseAbout is worded as a question, unlike the other tips.
	/// </summary>
	public static string CheckDatabase => _area.Text( 30 );
	public static string CheckDatabaseAbout => _area.Text( 31 );
	public static string CleanUpStorage => _area.Text( 32 );
	public static string CleanUpStorageAbout => _area.Text( 33 );
	/// <summary>
	/// Of the tools, only Islands, HistoricalEvents, OnlineSearches and Tags carry a Note. The
	/// others are described by their paired tip alone.
	/// </summary>
	public static string HistoricalEvents => _area.Text( 34 );
	public static string HistoricalEventsAbout => _area.Text( 35 );
	public static string OnlineSearches => _area.Text( 36 );
	public static string OnlineSearchesAbout => _area.Text( 37 );
	public static string Tags => _area.Text( 38 );
	/// <summary>
	/// TagsAbout at 39 is the last position, so a tool added after it takes 40 and 41.
	/// </summary>
	public static string TagsAbout => _area.Text( 39 );
}
