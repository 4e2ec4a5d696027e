/*
 * Holds the wording for the markers that show how a person relates to the home person, their
 * tooltips and the status bar's legend, all in one TextArea. Each static property passes a fixed
 * index to that area, using Text for plain texts and Format with the caller's values for texts
 * with placeholders. The property index, the key's position and the entry's position line up, so
 * the three lists must change together. The class keeps no state besides the area.
 */
namespace Solnolio.Core.Localization.Texts;

/// <summary>Texts of the app's startup shell: lines of descent, markers and the legend.</summary>
public static class ShellLines
{
	/// <summary>
	/// Created once for the type from the area name, 38 keys and 38 entries in matching order.
	/// Extra strings after an entry's text name its brace placeholders, in the order Format
	/// receives its values.
	/// </summary>
	internal static readonly TextArea _area = new( "ShellLines", [ "FatherSide", "MotherSide", "LineOf", "FatherFather", "FatherMother", "MotherFather", "MotherMother", "FatherFatherFather", "FatherFatherMother", "FatherMotherFather", "FatherMotherMother", "MotherFatherFather", "MotherFatherMother", "MotherMotherFather", "MotherMotherMother", "LineWithName", "LinesAnd", "HomePerson", "TheHomePerson", "AncestorOf", "AncestorOfInLines", "DescendantOf", "BloodRelativeOf", "BloodRelativeOfInLines", "PartnerOf", "MarriedInto", "ThroughChallengedLink", "LinesOf", "LinesOfHomePerson", "OwnFamily", "OwnFamilyDetail", "MarriedIn", "MarriedInDetail", "DirectLine", "DirectLineDetail", "BloodRelative", "BloodRelativeDetail", "LegendNote" ], [
		new TextEntry( "father's side" ) { Note = "One of two family lines, starting at the home person's father. Written in lower case; the app makes the first letter a capital at the start of a label." },
		new TextEntry( "mother's side" ) { Note = "One of two family lines, starting at the home person's mother. Written in lower case; the app makes the first letter a capital at the start of a label." },
		new TextEntry( "{ancestor}'s line", "ancestor" ) { Note = "A family line; ancestor is where it starts, such as father's mother. Written in lower case; the app makes the first letter a capital at the start of a label." },
		new TextEntry( "father's father" ) { Note = "The home person's grandparent a family line starts at. Lower case, as in a sentence." },
		new TextEntry( "father's mother" ) { Note = "The home person's grandparent a family line starts at. Lower case, as in a sentence." },
		new TextEntry( "mother's father" ) { Note = "The home person's grandparent a family line starts at. Lower case, as in a sentence." },
		new TextEntry( "mother's mother" ) { Note = "The home person's grandparent a family line starts at. Lower case, as in a sentence." },
		new TextEntry( "father's father's father" ) { Note = "The home person's great-grandparent a family line starts at. Lower case, as in a sentence." },
		new TextEntry( "father's father's mother" ) { Note = "The home person's great-grandparent a family line starts at. Lower case, as in a sentence." },
		new TextEntry( "father's mother's father" ) { Note = "The home person's great-grandparent a family line starts at. Lower case, as in a sentence." },
		new TextEntry( "father's mother's mother" ) { Note = "The home person's great-grandparent a family line starts at. Lower case, as in a sentence." },
		new TextEntry( "mother's father's father" ) { Note = "The home person's great-grandparent a family line starts at. Lower case, as in a sentence." },
		new TextEntry( "mother's father's mother" ) { Note = "The home person's great-grandparent a family line starts at. Lower case, as in a sentence." },
		new TextEntry( "mother's mother's father" ) { Note = "The home person's great-grandparent a family line starts at. Lower case, as in a sentence." },
		new TextEntry( "mother's mother's mother" ) { Note = "The home person's great-grandparent a family line starts at. Lower case, as in a sentence." },
		new TextEntry( "{line} ({name})", "line","name") { Note = "A family line and the ancestor it starts at, such as Father's mother's line (Maren Olsdatter)." },
		new TextEntry( "{lines} and {last}" , "lines", "last") { Note = "Several family lines: lines is the first ones joined with commas, last the last one." },
		new TextEntry( "The home person" ) { Note = "Tooltip of the home person's own marker." },
		new TextEntry( "the home person" ) { Note = "In a sentence, as the name of the home person when it is not known (Ancestor of the home person)." },
		new TextEntry( "Ancestor of {name}", "name" ) { Note = "Tooltip of a marker; name is the home person's name." },
		new TextEntry( "Ancestor of {name}, {lines}", "name","lines" ) { Note = "Tooltip of a marker; name is the home person's name, lines the family lines (father's mother's line)." },
		new TextEntry( "Descendant of {name}", "name" ) { Note = "Tooltip of a marker; name is the home person's name." },
		new TextEntry( "Blood relative of {name}", "name" ) { Note = "Tooltip of a marker; name is the home person's name." },
		new TextEntry( "Blood relative of {name}, {lines}" , "name","lines") { Note = "Tooltip of a marker; name is the home person's name, lines the family lines." },
		new TextEntry( "Partner of {name}, or of a sibling or descendant", "name" ) { Note = "Tooltip of a marker; name is the home person's name." },
		new TextEntry( "Married into the family, {lines}", "lines" ) { Note = "Tooltip of a marker; lines is the family lines." },
		new TextEntry( "{text} (through a challenged link)", "text" ) { Note = "text is one of the marker tooltips above." },
		new TextEntry( "Lines of {name}", "name" ) { Note = "Heading of the legend; name is the home person's name." },
		new TextEntry( "Lines of the home person" ),
		new TextEntry( "Own family" ) { Note = "Short label in the status bar's legend." },
		new TextEntry( "The home person's own family, in every line: siblings, children and their families" ),
		new TextEntry( "Married in" ) { Note = "Short label in the status bar's legend: a partner married into a family line." },
		new TextEntry( "A partner married into the line of that color" ),
		new TextEntry( "Direct line" ) { Note = "Short label in the status bar's legend." },
		new TextEntry( "The direct line: the home person's ancestors and descendants" ),
		new TextEntry( "Blood relative" ) { Note = "Short label in the status bar's legend." },
		new TextEntry( "Another blood relative: shares an ancestor with the home person" ),
		new TextEntry( "Faded marks rest on a challenged link." ) ] );

	/// <summary>
	/// Plain texts have no placeholder and go through Text. Each index is the key's position, so
	/// FatherSide is 0.
	/// </summary>
	public static string FatherSide => _area.Text( 0 );
	public static string MotherSide => _area.Text( 1 );
	/// <summary>
	/// The one value fills {ancestor}. The grandparent and great-grandparent texts at indexes 3 to
	/// 14 are the starting points the entries describe.
	/// </summary>
	public static string LineOf( object ancestor ) => _area.Format( 2, ancestor );
	/// <summary>
	/// Grandparents sit at 3 to 6 and great-grandparents at 7 to 14, father before mother at each
	/// step. Reading Father as 0 and Mother as 1 gives the offset: MotherFather is 3 + binary 10 =
	/// 5, and MotherFatherMother is 7 + binary 101 = 12.
	/// </summary>
	public static string FatherFather => _area.Text( 3 );
	public static string FatherMother => _area.Text( 4 );
	public static string MotherFather => _area.Text( 5 );
	public static string MotherMother => _area.Text( 6 );
	public static string FatherFatherFather => _area.Text( 7 );
	public static string FatherFatherMother => _area.Text( 8 );
	public static string FatherMotherFather => _area.Text( 9 );
	public static string FatherMotherMother => _area.Text( 10 );
	public static string MotherFatherFather => _area.Text( 11 );
	public static string MotherFatherMother => _area.Text( 12 );
	public static string MotherMotherFather => _area.Text( 13 );
	public static string MotherMotherMother => _area.Text( 14 );
	/// <summary>
	/// Values follow the entry's placeholder order, line then name. Both parameters are object, so
	/// swapped arguments at a call site compile without complaint.
	/// </summary>
	public static string LineWithName( object line, object name ) => _area.Format( 15, line, name );
	/// <summary>
	/// The caller does the comma joining: for lines A, B and C it passes "A, B" as lines and C as
	/// last.
	/// </summary>
	public static string LinesAnd( object lines, object last ) => _area.Format( 16, lines, last );
	/// <summary>
	/// The same words are kept as two entries, capitalised at 17 and lower case at 18, so each
	/// language can word the standalone and in-sentence forms apart.
	/// </summary>
	public static string HomePerson => _area.Text( 17 );
	public static string TheHomePerson => _area.Text( 18 );
	public static string AncestorOf( object name ) => _area.Format( 19, name );
	/// <summary>
	/// Works like AncestorOf, with a second value for {lines}, which can be a LineOf or LinesAnd
	/// result built first.
	/// </summary>
	public static string AncestorOfInLines( object name, object lines ) => _area.Format( 20, name, lines );
	public static string DescendantOf( object name ) => _area.Format( 21, name );
	public static string BloodRelativeOf( object name ) => _area.Format( 22, name );
	public static string BloodRelativeOfInLines( object name, object lines ) => _area.Format( 23, name, lines );
	public static string PartnerOf( object name ) => _area.Format( 24, name );
	public static string MarriedInto( object lines ) => _area.Format( 25, lines );
	/// <summary>
	/// Wraps a finished tooltip string, so it is applied last, as in ThroughChallengedLink(
	/// AncestorOf( name ) ).
	/// </summary>
	public static string ThroughChallengedLink( object text ) => _area.Format( 26, text );
	/// <summary>
	/// LinesOf takes the name for {name}. LinesOfHomePerson at 28 is the fixed heading with no
	/// name.
	/// </summary>
	public static string LinesOf( object name ) => _area.Format( 27, name );
	public static string LinesOfHomePerson => _area.Text( 28 );
	/// <summary>
	/// From 29 to 36 the legend comes in pairs: a short label at the odd index and its longer
	/// detail at the next even one.
	/// </summary>
	public static string OwnFamily => _area.Text( 29 );
	public static string OwnFamilyDetail => _area.Text( 30 );
	public static string MarriedIn => _area.Text( 31 );
	public static string MarriedInDetail => _area.Text( 32 );
	public static string DirectLine => _area.Text( 33 );
	public static string DirectLineDetail => _area.Text( 34 );
	public static string BloodRelative => _area.Text( 35 );
	public static string BloodRelativeDetail => _area.Text( 36 );
	/// <summary>
	/// Index 37 is the last position in both lists. A new text goes after it, at 38, in keys,
	/// entries and here.
	/// </summary>
	public static string LegendNote => _area.Text( 37 );
}
