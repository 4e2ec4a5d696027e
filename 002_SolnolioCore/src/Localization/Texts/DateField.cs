using System.Runtime.CompilerServices;
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

// ------------------------------------------------------------------
// DateField: the date field — how one reads, from what it is typed,
// through its screen reader name.
// ------------------------------------------------------------------
public static class DateField
{
    // ------------------------------------------------------------------
    // TYPING: What the field shows, and how the text typed in it is read.
    // ------------------------------------------------------------------

    // Shown: example dates shown in an empty date field; they should be ones the app reads as dates in this language.
    public static string Placeholder => _area.Text(0);
    // Shown: screen reader name of the date given beside a source's words that are not a date.
    public static string EstimateLabel => _area.Text(1);
    // Shown: an example date in the field for the date a source's words stand for.
    public static string EstimatePlaceholder => _area.Text(2);
    // Shown: screen reader name of the mark inside a date field.
    public static string AboutThisDate => _area.Text(3);
    // Shown: the list of ways the typed date can be read.
    public static string ReadAsHeading => _area.Text(4);
    // Shown: screen reader name of the list of ways a typed date can be read.
    public static string HowToRead => _area.Text(5);
    // Shown: the heading over the date given beside a source's words that are not a date.
    public static string StandsForHeading => _area.Text(6);
    // Shown: what the date the words stand for is used for.
    public static string StandsForHelp => _area.Text(7);
    // Shown: why the typed date reads nothing.
    public static string NotReadAsDate => _area.Text(8);
    // Shown: the words stand for a date, and they are sorted by it instead.
    public static string WordsWithEstimate(object date) => _area.Format(9, [date]);
    // Shown: the words are not a date: they are kept, and a date they stand for is asked for.
    public static string WordsWithoutEstimate => _area.Text(10);
    // Shown: the date will be removed.
    public static string WillBeRemoved => _area.Text(11);
    /// <summary>
    /// Shown: the text as the user typed it, which is kept as the date as written.
    /// </summary>
    public static string TypedAs(object typed) => _area.Format(12, [typed]);
    /// <summary>
    /// Shown: the single way a typed date is read. The date is given as the app shows it.
    /// </summary>
    public static string ReadAs(object date) => _area.Format(13, [date]);
    /// <summary>
    /// Shown: a date such as 13.04.1820, read day first because there is no 13th month, so the
    /// month-first reading is not a date.
    /// </summary>
    public static string ReadAsDayFirst(object date) => _area.Format(14, [date]);
    /// <summary>
    /// Shown: a date such as 04/13/1820, read month first because the day-first reading is not a
    /// date.
    /// </summary>
    public static string ReadAsMonthFirst(object date) => _area.Format(15, [date]);
    /// <summary>
    /// Shown: a date typed with a question mark, such as 1820?, which is read as approximate.
    /// </summary>
    public static string ReadAsApproximate(object date) => _area.Format(16, [date]);
    /// <summary>
    /// Shown: one reading of an ambiguous date. The hint is the DayFirst or MonthFirst text, in
    /// lower case, and it goes inside the brackets.
    /// </summary>
    public static string ReadAsWithHint(object date, object hint) => _area.Format(17, [date, hint]);
    // Shown: the typed date can be read in more than one way.
    public static string Ambiguous => _area.Text(18);
    /// <summary>
    /// Shown: follows a sentence about how the date is read. The phrase is the date as the source
    /// wrote it, shown in quotation marks.
    /// </summary>
    public static string ReplacesPhrase(object phrase) => _area.Format(19, [phrase]);
    // Shown: how a date such as 03.04.1820 is read: the day comes first.
    public static string DayFirst => _area.Text(20);
    // Shown: how a date such as 03.04.1820 is read: the month comes first.
    public static string MonthFirst => _area.Text(21);

    /// <summary>
    /// Each property reads its text by position, so the names here and the 22 entries below,
    /// numbered 0 to 21, must stay in the same order as the numbers used above. The names given to
    /// a Format entry must match the arguments, in the order they are passed.
    /// </summary>
    internal static readonly TextArea _area = new("DateField",
        ["Placeholder", "EstimateLabel", "EstimatePlaceholder", "AboutThisDate", "ReadAsHeading", "HowToRead", "StandsForHeading", "StandsForHelp", "NotReadAsDate", "WordsWithEstimate", "WordsWithoutEstimate", "WillBeRemoved", "TypedAs", "ReadAs", "ReadAsDayFirst", "ReadAsMonthFirst", "ReadAsApproximate", "ReadAsWithHint", "Ambiguous", "ReplacesPhrase", "DayFirst", "MonthFirst"],
        [
            new("12 March 1820, abt. 1820 …") { Note = "Example dates shown in an empty date field; they should be ones the app reads as dates in this language." },
            new("Date the words stand for") { Note = "Screen reader name of the date given beside a source's words that are not a date." },
            new("12 March 1820, abt. 1874 …") { Note = "Example dates shown in the empty field for the date a source's words stand for." },
            new("About this date") { Note = "Screen reader name of the mark inside a date field." },
            new("READ AS") { Note = "Heading, in capitals, over the ways a typed date can be read." },
            new("How to read the date") { Note = "Screen reader name of the list of ways a typed date can be read." },
            new("DATE IT STANDS FOR") { Note = "Heading, in capitals, over the date given beside a source's words that are not a date." },
            new("Used for sorting and ages; an estimate is fine."),
            new("Not read as a date: kept as written."),
            new("Not a date: kept as written in the source. Sorted, and ages worked out, by {date}.", ["date"]) { Note = "date is the date the source's words stand for." },
            new("Not a date: kept as written in the source. To sort it and work out ages, give the date it stands for (an estimate is fine): click the mark in the field, or press Down."),
            new("The date will be removed."),
            new("Typed as \"{typed}\", which is kept as the date as written.", ["typed"]) { Note = "typed is the date as the user typed it." },
            new("Read as {date}.", ["date"]) { Note = "How a typed date is read; date is the date as the app shows it." },
            new("Read as {date} (day first, since the month-first reading is not a date).", ["date"]) { Note = "A date such as 13.04.1820, which reads only one way." },
            new("Read as {date} (month first, since the day-first reading is not a date).", ["date"]) { Note = "A date such as 04/13/1820, which reads only one way." },
            new("Read as {date} (the question mark is read as approximate).", ["date"]) { Note = "A date typed with a question mark, such as 1820?." },
            new("Read as {date} ({hint}).", ["date", "hint"]) { Note = "hint is day first or month first." },
            new("This can be read in more than one way. Choose one (Down arrow), or it is kept as typed."),
            new("It replaces the date as written in the source (\"{phrase}\").", ["phrase"]) { Note = "Follows a sentence about how the date is read; phrase is the date as the source wrote it." },
            new("day first") { Note = "Beside a reading of a date such as 03.04.1820: the day comes first." },
            new("month first") { Note = "Beside a reading of a date such as 03.04.1820: the month comes first." },
        ]);
}
