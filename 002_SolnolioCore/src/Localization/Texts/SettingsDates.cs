/*
 * Holds the English labels and help texts of the Dates card in a TextArea. Each property returns
 * one entry by its position, from 0 for Normalize to 7 for MonthFirst.
 */
using System.Runtime.CompilerServices;

namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// The Dates card and its format choices.
/// </summary>
public static class SettingsDates
{
    /// <summary>
    /// The eight keys and eight entries match by position, the same way the properties number them.
    /// </summary>
    internal static readonly TextArea _area = new TextArea("SettingsDates", new[]
    {
        "Normalize", "NormalizeHelp", "Format", "FormatHelp", "Numeric", "NumericHelp", "DayFirst",
        "MonthFirst"
    }, new TextEntry[]
    {
        new("Normalize dates"),
        new("Rewrite typed dates in the format below. What you typed is kept."),
        new("Date format"),
        new("How dates are shown."),
        new("Numeric dates") { Note = "Dates written in numbers only, such as 03/04/1892." },
        new("Whether 03/04/1892 is read day first or month first."),
        new("Day first (22/06/1892)") { Note = "A choice for numeric dates; the example is 22 June 1892." },
        new("Month first (06/22/1892)") { Note = "A choice for numeric dates; the example is 22 June 1892." },
    });

    public static string Normalize => _area.Text(0);
    public static string NormalizeHelp => _area.Text(1);
    public static string Format => _area.Text(2);
    public static string FormatHelp => _area.Text(3);
    public static string Numeric => _area.Text(4);
    public static string NumericHelp => _area.Text(5);
    /// <summary>
    /// Both choices show the same date, 22 June 1892, in opposite orders. For the NumericHelp
    /// example 03/04/1892, day first reads it as 3 April and month first as 4 March.
    /// </summary>
    public static string DayFirst => _area.Text(6);
    public static string MonthFirst => _area.Text(7);
}
