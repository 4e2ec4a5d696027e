/*
 * Supplies the texts of the census grid, which sets each ancestor against the censuses they should
 * be in, through a TextArea named "CensusGrid" whose 11 keys and 11 entries pair by position.
 * Heading, Help, NoCensus and Generations read plain texts; the rest pass a census title, or the
 * found and missing counts, to Format.
 */
namespace Solnolio.Core.Localization.Texts;

public static class CensusGrid
{
	/// <summary>
	/// The four status texts at 7 to 10 are found with a source, found with no source cited, not
	/// found yet, and not expected. ShippedTip and EventsTip at 5 and 6 are two tooltips for a
	/// census title: one points to the census import, the other to census events.
	/// </summary>
	internal static readonly TextArea _area = new TextArea(
		"CensusGrid",
		["Heading", "Help", "NoCensus", "Generations", "Summary", "ShippedTip", "EventsTip", "FoundCited", "Found", "Missing", "NotExpected"],
		entries: [
			new TextEntry("Census grid"),
			new TextEntry("Each ancestor against the censuses they should be in: found, missing or not expected."),
			new TextEntry("No census to show: the tree has no census source, none of these persons has a census event with a place, and none of them is placed and dated well enough to be expected in a census Ættir knows."),
			new TextEntry("Generations") { Note = "How many generations of ancestors the grid shows." },
			new TextEntry("{found:N0} found · {missing:N0} missing", ["found", "missing"]),
			new TextEntry("{title}. Not in this tree: add it from Sources > Import > Census sources.", ["title"]) { Note = "title is a census's title." },
			new TextEntry("{title}, from the census events. No census source in this tree covers it.", ["title"]) { Note = "title is a census's title." },
			new TextEntry("Found in {title}, with a source", ["title"]) { Note = "title is a census's title." },
			new TextEntry("Found in {title}, no source cited yet", ["title"]),
			new TextEntry("Not found yet in {title}", ["title"]),
			new TextEntry("Not expected in {title}", ["title"])
		]);

	/// <summary>
	/// Summary takes found, then missing, the order its entry lists them, and both placeholders
	/// carry the N0 format in the text. Every other member with an argument takes just the census
	/// title.
	/// </summary>
	public static string Heading => _area.Text(0);  public static string Help => _area.Text(1);  public static string NoCensus => _area.Text(2);  public static string Generations => _area.Text(3);  public static string Summary(object found, object missing) => _area.Format(4, found, missing);  public static string ShippedTip(object title) => _area.Format(5, title);  public static string EventsTip(object title) => _area.Format(6, title);  public static string FoundCited(object title) => _area.Format(7, title);  public static string Found(object title) => _area.Format(8, title);  public static string Missing(object title) => _area.Format(9, title);  public static string NotExpected(object title) => _area.Format(10, title);
}
