/*
 * Supplies the texts of the brick walls list, ancestors with a parent not recorded, through a
 * TextArea named "BrickWalls" whose 22 keys and 22 entries pair by position. Plain texts are read
 * by index with Text, and texts with placeholders go through Format, with the arguments in the
 * order each entry lists them. Some texts nest, as their notes show: two count texts are joined by
 * CountsAnd, and that result is passed as counts to NearestPerson or NearestGeneration.
 */
namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Static holder with no state besides _area.
/// </summary>
public static class BrickWalls
{
	/// <summary>
	/// The two entries made with TextEntry.Plural, at 17 and 18, give a singular and a plural form
	/// for the count; the two forms are the same in English here. GenerationPerson at 10 and
	/// RelationPerson at 16 share the English "The person" but keep separate entries, since their
	/// notes give different uses.
	/// </summary>
	internal static readonly TextArea _area = new TextArea(
		"BrickWalls",
		["Heading", "Help", "HelpScored", "Empty", "RefreshTip", "HomePerson", "IncludeOneName", "IncludeOne", "ScoreTip", "ShowInTreeTip", "GenerationPerson", "Generation", "NoParents", "NoFather", "NoMother", "RelationHome", "RelationPerson", "CountNoParents", "CountOneMissing", "CountsAnd", "NearestPerson", "NearestGeneration"],
		entries: [
			new TextEntry("Brick walls") { Note = "The tool listing where the lines of ancestors end. Its heading, and the name of its list for screen readers." },
			new TextEntry("Ancestors with a father or mother not recorded, nearest first."),
			new TextEntry("Ancestors with a father or mother not recorded, nearest first, with their research score."),
			new TextEntry("Every line goes as far as the ancestors recorded: no one is missing a parent."),
			new TextEntry("Read the ancestors again"),
			new TextEntry("Home person") { Note = "A mark beside the person when they are the home person." },
			new TextEntry("Include ancestors missing one parent"),
			new TextEntry("Include those missing one parent"),
			new TextEntry("Research score: how much of what can be recorded about them is"),
			new TextEntry("Show the family tree around them"),
			new TextEntry("The person") { Note = "In the generation column: the person whose ancestors are listed." },
			new TextEntry("Generation {generation}", ["generation"]),
			new TextEntry("No parents recorded"),
			new TextEntry("No father recorded"),
			new TextEntry("No mother recorded"),
			new TextEntry("The home person") { Note = "What the person is, when they are the home person." },
			new TextEntry("The person") { Note = "What the person is, when they are not the home person." },
			TextEntry.Plural("{count:N0} with no parents recorded", "{count:N0} with no parents recorded", ["count"]),
			TextEntry.Plural("{count:N0} with one parent missing", "{count:N0} with one parent missing", ["count"]),
			new TextEntry("{first} and {second}", ["first", "second"]) { Note = "first and second are counts (\"3 with no parents recorded\")." },
			new TextEntry("{counts}; the nearest is the person themselves.", ["counts"]) { Note = "counts is \"3 with no parents recorded and 1 with one parent missing\"." },
			new TextEntry("{counts}; the nearest is generation {generation}.", ["counts", "generation"]) { Note = "counts is \"3 with no parents recorded and 1 with one parent missing\"." }
		]);

	/// <summary>
	/// Only CountNoParents and CountOneMissing take a long, which is the count fed to the plural
	/// entries; every other argument is object. Traced through the notes:
	/// CountsAnd(CountNoParents(3), CountOneMissing(1)) stands for "3 with no parents recorded and
	/// 1 with one parent missing", and passing that with 2 to NearestGeneration adds "; the nearest
	/// is generation 2."
	/// </summary>
	public static string Heading => _area.Text(0);  public static string Help => _area.Text(1);  public static string HelpScored => _area.Text(2);  public static string Empty => _area.Text(3);  public static string RefreshTip => _area.Text(4);  public static string HomePerson => _area.Text(5);  public static string IncludeOneName => _area.Text(6);  public static string IncludeOne => _area.Text(7);  public static string ScoreTip => _area.Text(8);  public static string ShowInTreeTip => _area.Text(9);  public static string GenerationPerson => _area.Text(10);  public static string Generation(object generation) => _area.Format(11, generation);  public static string NoParents => _area.Text(12);  public static string NoFather => _area.Text(13);  public static string NoMother => _area.Text(14);  public static string RelationHome => _area.Text(15);  public static string RelationPerson => _area.Text(16);  public static string CountNoParents(long count) => _area.Format(17, count);  public static string CountOneMissing(long count) => _area.Format(18, count);  public static string CountsAnd(object first, object second) => _area.Format(19, first, second);  public static string NearestPerson(object counts) => _area.Format(20, counts);  public static string NearestGeneration(object counts, object generation) => _area.Format(21, counts, generation);
}
