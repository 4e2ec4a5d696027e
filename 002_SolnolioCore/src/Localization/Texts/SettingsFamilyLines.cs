/*
 * Holds the English texts of the family-lines card. These cover the sentence that names the home
 * person, the switches for line markers and blood-relative marks, the choice of 2, 4 or 8 lines,
 * and the color words. The texts sit in one TextArea and are read by position. HomeNamed and
 * ColorOf fill a placeholder through Format. Every other property returns a fixed string through
 * Text.
 */
using System.Runtime.CompilerServices;

namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// The family-lines card and its color pickers. HomeNamed carries the name of the chosen home person.
/// </summary>
public static class SettingsFamilyLines
{
    /// <summary>
    /// The key array and the entry array run in the same order, so HomeNamed is key and entry 0 and
    /// Red is 21. The properties below use exactly those numbers.
    /// </summary>
    internal static readonly TextArea _area = new TextArea("SettingsFamilyLines", new[]
    {
        "HomeNamed", "HomeUnnamed", "NoHome", "ShowLines", "ShowLinesHelp", "MarkBlood", "MarkBloodHelp",
        "LineCount", "LineCountHelp", "TwoLines", "FourLines", "EightLines", "ColorsHeading",
        "ColorOf", "Green", "Teal", "Blue", "Purple", "Amber", "Brown", "Rose", "Red"
    }, new TextEntry[]
    {
        new("The markers show how each person is connected to {name}, the home person. Choose another with the house button on a person's page.", "name") { Note = "name is the home person's name." },
        new("The markers show how each person is connected to the home person. Choose another with the house button on a person's page."),
        new("No home person yet: choose one with the house button on a person's page (or mark yourself with This is me)."),
        new("Show lines"),
        new("A dot in the color of the home person's line. A ring: married into the line."),
        new("Mark blood relatives"),
        new("Filled diamond: direct line. Outlined: other blood relatives."),
        new("Number of lines"),
        new("How many lines the home person's ancestry is split into."),
        new("2: the father's and the mother's side"),
        new("4: the grandparents' lines"),
        new("8: the great-grandparents' lines"),
        new("Colors") { Note = "Group heading: the color of each family line." },
        new("Color of {line}", "line") { Note = "Name of a color picker, read by screen readers; line is the name of a family line." },
        new("green") { Note = "A color of a family line." },
        new("teal") { Note = "A color of a family line." },
        new("blue") { Note = "A color of a family line." },
        new("purple") { Note = "A color of a family line." },
        new("amber") { Note = "A color of a family line." },
        new("brown") { Note = "A color of a family line." },
        new("rose") { Note = "A color of a family line." },
        new("red") { Note = "A color of a family line." },
    });

    /// <summary>
    /// Entry 0 carries the {name} placeholder for the home person. HomeUnnamed (1) is the same
    /// sentence without a name. NoHome (2) is the text for when no home person is chosen.
    /// </summary>
    public static string HomeNamed(object name) => _area.Format(0, name);
    public static string HomeUnnamed => _area.Text(1);
    public static string NoHome => _area.Text(2);
    public static string ShowLines => _area.Text(3);
    public static string ShowLinesHelp => _area.Text(4);
    public static string MarkBlood => _area.Text(5);
    public static string MarkBloodHelp => _area.Text(6);
    /// <summary>
    /// LineCount (7) and LineCountHelp (8) head the choice. TwoLines, FourLines and EightLines
    /// (9–11) each begin with their number, so the label shows the count before the words.
    /// </summary>
    public static string LineCount => _area.Text(7);
    public static string LineCountHelp => _area.Text(8);
    public static string TwoLines => _area.Text(9);
    public static string FourLines => _area.Text(10);
    public static string EightLines => _area.Text(11);
    public static string ColorsHeading => _area.Text(12);
    /// <summary>
    /// Entry 13 fills {line} with a family line's name. By its Note, the result names a color
    /// picker for screen readers.
    /// </summary>
    public static string ColorOf(object line) => _area.Format(13, line);
    /// <summary>
    /// The color words are lower case in English. There are eight, from 14 to 21, the same count as
    /// the largest number-of-lines choice.
    /// </summary>
    public static string Green => _area.Text(14);
    public static string Teal => _area.Text(15);
    public static string Blue => _area.Text(16);
    public static string Purple => _area.Text(17);
    public static string Amber => _area.Text(18);
    public static string Brown => _area.Text(19);
    public static string Rose => _area.Text(20);
    public static string Red => _area.Text(21);
}
