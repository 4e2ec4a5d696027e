/*
 * Supplies the user-facing texts of the appearance settings through one TextArea named
 * "Appearance", built once from a list of keys and a matching list of entries. Each entry holds
 * the English text. Some carry a Note for translators, and those with placeholders list the
 * placeholder names. Every public member reads one entry by its index: plain texts through Text,
 * texts with placeholders through Format, with the arguments passed in the order the entry lists
 * them. The index, the key's position and the entry's position must agree, so an entry is added,
 * removed or moved in all three places together.
 */
namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Static holder with no state besides _area, so its members are read without an instance.
/// </summary>
public static class Appearance
{
	/// <summary>
	/// Built once, when the class is first used. The key list and the entries list both have 73
	/// items, at positions 0 to 72, and position i of one belongs with position i of the other. So
	/// ThemeSystem at 1 pairs with the entry "System", and Dimming at 19 pairs with the entry
	/// "Background", though key and text differ. Entries that share English text, like "Normal" at
	/// 17 and 23, stay separate so each can be translated for its own slider. The seven shortcut
	/// entries, 35 to 41, cover each of the 2³ − 1 non-empty combinations of up, down and reset.
	/// </summary>
	internal static readonly TextArea _area = new TextArea(
		"Appearance",
		["Theme", "ThemeSystem", "ThemeLight", "ThemeDark", "Colors", "Fjord", "FjordDescription", "Lichen", "LichenDescription", "Graphite", "GraphiteDescription", "Parchment", "ParchmentDescription", "Contrast", "ContrastHelp", "ContrastSofter", "ContrastStronger", "ContrastNormal", "ContrastReset", "Dimming", "DimmingHelp", "DimmingClear", "DimmingMuted", "DimmingNormal", "DimmingReset", "Corners", "CornersSoft", "CornersSquare", "CornersRound", "Depth", "DepthHelp", "DepthShadows", "DepthLines", "DisplayScale", "ScaleHelp", "ScaleKeysAll", "ScaleKeysUpReset", "ScaleKeysDownReset", "ScaleKeysUpDown", "ScaleKeysUp", "ScaleKeysDown", "ScaleKeysReset", "Smaller", "Larger", "Reset", "BackTo100", "TextHeading", "TextFont", "HeadingFont", "InterDescription", "NotoSansDescription", "SourceSansDescription", "PlexSansDescription", "AtkinsonDescription", "SourceSerifDescription", "NewsreaderDescription", "NotoSerifDescription", "SameAsText", "SameAsTextDescription", "PreviewSentence", "PersonPageHeading", "AlwaysCompact", "AlwaysCompactHelp", "AlwaysCompactName", "SidebarStaysInView", "SidebarStaysInViewHelp", "SidebarStaysInViewName", "ShowAge", "ShowAgeHelp", "ShowAgeName", "MotionHeading", "ReduceMotion", "ReduceMotionHelp"],
		entries: [
			new TextEntry("Theme") { Note = "Settings > Appearance: light, dark or as the computer." },
			new TextEntry("System") { Note = "A theme: follows the computer's light or dark setting." },
			new TextEntry("Light") { Note = "A theme." },
			new TextEntry("Dark") { Note = "A theme." },
			new TextEntry("Colors") { Note = "Settings > Appearance: the set of colors the app is drawn in." },
			new TextEntry("Fjord") { Note = "Name of a set of colors (cool slate greys)." },
			new TextEntry("Cool slate greys with a slate-blue accent."),
			new TextEntry("Lichen") { Note = "Name of a set of colors (grey-green birch tones)." },
			new TextEntry("Grey-green birch tones with a lichen-green accent."),
			new TextEntry("Graphite") { Note = "Name of a set of colors (neutral greys)." },
			new TextEntry("Neutral greys with a heather accent."),
			new TextEntry("Parchment") { Note = "Name of a set of colors (warm cream and sand tones, like old paper)." },
			new TextEntry("Warm cream and sand tones with a copper accent."),
			new TextEntry("Contrast") { Note = "Settings > Appearance: how far apart the colors of text, lines and backgrounds are." },
			new TextEntry("Makes text, lines and backgrounds stand further apart, or softens them. Text always stays easy to read."),
			new TextEntry("Softer") { Note = "Label at the left end of the contrast slider." },
			new TextEntry("Stronger") { Note = "Label at the right end of the contrast slider." },
			new TextEntry("Normal") { Note = "The contrast as the set of colors has it, shown beside the contrast slider." },
			new TextEntry("Back to normal contrast") { Note = "Tooltip of the button setting the contrast back to normal." },
			new TextEntry("Background") { Note = "Settings > Appearance: a slider that dims the white of light themes and lifts the black of dark themes." },
			new TextEntry("Dims the white of light themes and lifts the black of dark themes. Text always stays easy to read."),
			new TextEntry("Clear") { Note = "Label at the left end of the background slider: the colors as the set of colors has them." },
			new TextEntry("Muted") { Note = "Label at the right end of the background slider: white dimmed to grey, black lifted to grey." },
			new TextEntry("Normal") { Note = "The background as the set of colors has it, shown beside the background slider." },
			new TextEntry("Back to the normal background") { Note = "Tooltip of the button setting the background slider back to normal." },
			new TextEntry("Corners") { Note = "Settings > Appearance: how rounded the corners of cards and buttons are." },
			new TextEntry("Soft") { Note = "Corners: slightly rounded." },
			new TextEntry("Square") { Note = "Corners: not rounded." },
			new TextEntry("Round") { Note = "Corners: much rounded." },
			new TextEntry("Depth") { Note = "Settings > Appearance: shadows or flat lines." },
			new TextEntry("Shadows lift cards off the page; Lines keeps everything flat with fine outlines.") { Note = "Shadows and Lines are the two choices." },
			new TextEntry("Shadows") { Note = "Depth: cards cast shadows." },
			new TextEntry("Lines") { Note = "Depth: flat, with outlines." },
			new TextEntry("Display scale"),
			new TextEntry("Makes everything in Ættir larger or smaller, on top of your system's scaling."),
			new TextEntry("{up} and {down} change it anywhere in the app; {reset} goes back to 100 %.", ["up", "down", "reset"]) { Note = "up, down and reset are keyboard shortcuts, such as Ctrl+Plus. It is the display scale." },
			new TextEntry("{up} makes it larger anywhere in the app; {reset} goes back to 100 %.", ["up", "reset"]) { Note = "up and reset are keyboard shortcuts. It is the display scale." },
			new TextEntry("{down} makes it smaller anywhere in the app; {reset} goes back to 100 %.", ["down", "reset"]) { Note = "down and reset are keyboard shortcuts. It is the display scale." },
			new TextEntry("{up} and {down} change it anywhere in the app.", ["up", "down"]) { Note = "up and down are keyboard shortcuts. It is the display scale." },
			new TextEntry("{up} makes it larger anywhere in the app.", ["up"]) { Note = "up is a keyboard shortcut. It is the display scale." },
			new TextEntry("{down} makes it smaller anywhere in the app.", ["down"]) { Note = "down is a keyboard shortcut. It is the display scale." },
			new TextEntry("{reset} goes back to 100 % anywhere in the app.", ["reset"]) { Note = "reset is a keyboard shortcut. It is the display scale." },
			new TextEntry("Smaller") { Note = "A button making the display scale smaller." },
			new TextEntry("Larger") { Note = "A button making the display scale larger." },
			new TextEntry("Reset") { Note = "A button setting the display scale back to 100 %." },
			new TextEntry("Back to 100 %") { Note = "Tooltip of the button setting the display scale back to 100 %." },
			new TextEntry("Text") { Note = "Group heading in Settings > Appearance: the fonts." },
			new TextEntry("Text font"),
			new TextEntry("Heading font"),
			new TextEntry("Clear and compact, made for screens.") { Note = "About the font Inter." },
			new TextEntry("Covers nearly every script, including Greek and Cyrillic.") { Note = "About the font Noto Sans." },
			new TextEntry("Open and friendly, slightly narrower.") { Note = "About the font Source Sans 3." },
			new TextEntry("Crisp and technical.") { Note = "About the font IBM Plex Sans." },
			new TextEntry("Designed to stay readable for low vision.") { Note = "About the font Atkinson Hyperlegible Next." },
			new TextEntry("A calm book serif.") { Note = "About the font Source Serif 4." },
			new TextEntry("A warmer, more traditional serif.") { Note = "About the font Newsreader." },
			new TextEntry("A sturdy serif that matches Noto Sans.") { Note = "About the font Noto Serif." },
			new TextEntry("Same as text") { Note = "A choice of heading font: the text font." },
			new TextEntry("Headings use the text font."),
			new TextEntry("Born 12 Mar 1847 at Flåm, Aurland. Baptised 4 Apr 1847 in Vangen church.") { Note = "A sample sentence showing the chosen fonts, under the sample name Anna Olsdatter. Keep the Norwegian place names." },
			new TextEntry("Person page") { Note = "Group heading in Settings > Appearance." },
			new TextEntry("Always compact"),
			new TextEntry("Puts the picture, score and quick actions in the header instead of a column."),
			new TextEntry("Always compact person page") { Note = "Name of the switch, read by screen readers." },
			new TextEntry("Keep sidebar in view"),
			new TextEntry("The picture, score and quick actions stay in place while the page scrolls."),
			new TextEntry("Keep the person page's sidebar in view") { Note = "Name of the switch, read by screen readers." },
			new TextEntry("Show age"),
			new TextEntry("Age at death, or age today, under the name."),
			new TextEntry("Show age on the person page") { Note = "Name of the switch, read by screen readers." },
			new TextEntry("Motion") { Note = "Group heading in Settings > Appearance: animations." },
			new TextEntry("Reduce motion"),
			new TextEntry("Turns off sliding, fading and other animations.")
		]);

	/// <summary>
	/// Each member is expression-bodied, so it calls _area again on every read instead of keeping a
	/// string. The plain members pass only an index to Text. The ScaleKeys members pass their
	/// arguments to Format in the same order as the names in their entry: ScaleKeysDownReset(down,
	/// reset) goes to index 37, whose entry lists down, then reset. Nothing the compiler checks
	/// ties an index to its key or entry, so moving an entry without renumbering here would
	/// silently pair a member with another text.
	/// </summary>
	public static string Theme => _area.Text(0);  public static string ThemeSystem => _area.Text(1);  public static string ThemeLight => _area.Text(2);  public static string ThemeDark => _area.Text(3);  public static string Colors => _area.Text(4);  public static string Fjord => _area.Text(5);  public static string FjordDescription => _area.Text(6);  public static string Lichen => _area.Text(7);  public static string LichenDescription => _area.Text(8);  public static string Graphite => _area.Text(9);  public static string GraphiteDescription => _area.Text(10);  public static string Parchment => _area.Text(11);  public static string ParchmentDescription => _area.Text(12);  public static string Contrast => _area.Text(13);  public static string ContrastHelp => _area.Text(14);  public static string ContrastSofter => _area.Text(15);  public static string ContrastStronger => _area.Text(16);  public static string ContrastNormal => _area.Text(17);  public static string ContrastReset => _area.Text(18);  public static string Dimming => _area.Text(19);  public static string DimmingHelp => _area.Text(20);  public static string DimmingClear => _area.Text(21);  public static string DimmingMuted => _area.Text(22);  public static string DimmingNormal => _area.Text(23);  public static string DimmingReset => _area.Text(24);  public static string Corners => _area.Text(25);  public static string CornersSoft => _area.Text(26);  public static string CornersSquare => _area.Text(27);  public static string CornersRound => _area.Text(28);  public static string Depth => _area.Text(29);  public static string DepthHelp => _area.Text(30);  public static string DepthShadows => _area.Text(31);  public static string DepthLines => _area.Text(32);  public static string DisplayScale => _area.Text(33);  public static string ScaleHelp => _area.Text(34);  public static string ScaleKeysAll(object up, object down, object reset) => _area.Format(35, up, down, reset);  public static string ScaleKeysUpReset(object up, object reset) => _area.Format(36, up, reset);  public static string ScaleKeysDownReset(object down, object reset) => _area.Format(37, down, reset);  public static string ScaleKeysUpDown(object up, object down) => _area.Format(38, up, down);  public static string ScaleKeysUp(object up) => _area.Format(39, up);  public static string ScaleKeysDown(object down) => _area.Format(40, down);  public static string ScaleKeysReset(object reset) => _area.Format(41, reset);  public static string Smaller => _area.Text(42);  public static string Larger => _area.Text(43);  public static string Reset => _area.Text(44);  public static string BackTo100 => _area.Text(45);  public static string TextHeading => _area.Text(46);  public static string TextFont => _area.Text(47);  public static string HeadingFont => _area.Text(48);  public static string InterDescription => _area.Text(49);  public static string NotoSansDescription => _area.Text(50);  public static string SourceSansDescription => _area.Text(51);  public static string PlexSansDescription => _area.Text(52);  public static string AtkinsonDescription => _area.Text(53);  public static string SourceSerifDescription => _area.Text(54);  public static string NewsreaderDescription => _area.Text(55);  public static string NotoSerifDescription => _area.Text(56);  public static string SameAsText => _area.Text(57);  public static string SameAsTextDescription => _area.Text(58);  public static string PreviewSentence => _area.Text(59);  public static string PersonPageHeading => _area.Text(60);  public static string AlwaysCompact => _area.Text(61);  public static string AlwaysCompactHelp => _area.Text(62);  public static string AlwaysCompactName => _area.Text(63);  public static string SidebarStaysInView => _area.Text(64);  public static string SidebarStaysInViewHelp => _area.Text(65);  public static string SidebarStaysInViewName => _area.Text(66);  public static string ShowAge => _area.Text(67);  public static string ShowAgeHelp => _area.Text(68);  public static string ShowAgeName => _area.Text(69);  public static string MotionHeading => _area.Text(70);  public static string ReduceMotion => _area.Text(71);  public static string ReduceMotionHelp => _area.Text(72);
}
