/*
 * Holds the texts of the living-status check in one TextArea named "LivingCheck" and exposes each
 * text as a static member that looks it up by position. The name array and the entries list run in
 * parallel, so entry n carries the name at position n, and each accessor hard-codes that n.
 * Adding, removing or reordering an entry therefore means shifting every later index in all three
 * places. Texts without placeholders are read with Text. Texts with placeholders go through
 * Format, whose arguments follow the order of the entry's parameters list.
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

public static class LivingCheck
{
    /// <summary>
    /// Both lists hold 29 items (indexes 0 to 28). Position is the only link between a name such as
    /// "FixAll" and its entry, so the two lists must keep the same length and order.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "LivingCheck",
        ["Heading", "Help", "Empty", "Checking", "FixAllTip", "FixAll", "RefreshTip", "ShowUndecidedName", "ShowUndecided", "ListName", "LockedTip", "Locked", "MarkLivingName", "MarkDeceased", "Deceased", "SetAutomatic", "MarkedLivingButDied", "MarkedLivingButTooOld", "ProbablyDeceasedChild", "ProbablyDeceasedEvent", "MayBeLivingChild", "MayBeLivingEvent", "NothingDated", "FixAllTitle", "FixAllMessage", "FixAllConfirm", "CountDied", "CountTooOld", "CountProbablyDeceased"],
        entries:
        [
            new TextEntry("Living status"),
            new TextEntry("Persons whose living status disagrees with their dates. It decides what is private in exports."),
            new TextEntry("Every living status agrees with what is recorded."),
            new TextEntry("Checking…")
            {
                Note = """While the living status of everyone is checked.""",
            },
            new TextEntry("Give everyone listed the status suggested (you can undo this)"),
            TextEntry.Plural(one: "Fix all {count:N0}", other: "Fix all {count:N0}", parameters: ["count"], note: """A button: give every person listed the status suggested; count is how many."""),
            new TextEntry("Check again"),
            new TextEntry("Show persons nothing dated decides for"),
            TextEntry.Plural(one: "Show the {count:N0} person nothing dated decides for", other: "Show the {count:N0} persons nothing dated decides for", parameters: ["count"]),
            new TextEntry("Persons to check"),
            new TextEntry("A locked person's record cannot be changed"),
            new TextEntry("Locked")
            {
                Note = """A person whose record cannot be changed.""",
            },
            new TextEntry("Mark as living"),
            new TextEntry("Mark as deceased"),
            new TextEntry("Deceased")
            {
                Note = """A button: mark the person as deceased.""",
            },
            new TextEntry("Set to Automatic"),
            new TextEntry("Marked living, but a death or burial is recorded"),
            new TextEntry("Marked living, but born in {year}", parameters: ["year"]),
            new TextEntry("No birth date, but born in {year} at the latest (from their first child's birth)", parameters: ["year"]),
            new TextEntry("No birth date, but born in {year} at the latest (from their earliest recorded event)", parameters: ["year"]),
            new TextEntry("No birth date; born in {year} at the latest (from their first child's birth), so may be living", parameters: ["year"]),
            new TextEntry("No birth date; born in {year} at the latest (from their earliest recorded event), so may be living", parameters: ["year"]),
            new TextEntry("Nothing dated tells whether they may be living"),
            TextEntry.Plural(one: "Fix the living status of {count:N0} person?", other: "Fix the living status of {count:N0} persons?", parameters: ["count"]),
            new TextEntry("Each gets the status suggested in the list: Automatic where what is recorded decides, Deceased where their dates show they must have died."),
            new TextEntry("Fix all"),
            TextEntry.Plural(one: "{count:N0} marked living with a death recorded", other: "{count:N0} marked living with a death recorded", parameters: ["count"]),
            TextEntry.Plural(one: "{count:N0} marked living but born over {years} years ago", other: "{count:N0} marked living but born over {years} years ago", parameters: ["count", "years"], note: """years is the living-person rule's number of years (110)."""),
            TextEntry.Plural(one: "{count:N0} probably deceased", other: "{count:N0} probably deceased", parameters: ["count"]),
        ]);

    /// <summary>
    /// Index 0 is both the first name and the first entry; every accessor below follows the same
    /// pairing.
    /// </summary>
    public static string Heading => _area.Text(0);

    public static string Help => _area.Text(1);

    public static string Empty => _area.Text(2);

    public static string Checking => _area.Text(3);

    public static string FixAllTip => _area.Text(4);

    /// <summary>
    /// Entry 5 is a plural entry with one parameter, count, and the long passed in fills
    /// {count:N0}. N0 is the .NET numeric format for a whole number with group separators, so in
    /// English 1234 reads "Fix all 1,234".
    /// </summary>
    public static string FixAll(long count)
        => _area.Format(5, count);

    public static string RefreshTip => _area.Text(6);

    public static string ShowUndecidedName => _area.Text(7);

    public static string ShowUndecided(long count)
        => _area.Format(8, count);

    public static string ListName => _area.Text(9);

    public static string LockedTip => _area.Text(10);

    public static string Locked => _area.Text(11);

    public static string MarkLivingName => _area.Text(12);

    public static string MarkDeceased => _area.Text(13);

    public static string Deceased => _area.Text(14);

    public static string SetAutomatic => _area.Text(15);

    public static string MarkedLivingButDied => _area.Text(16);

    /// <summary>
    /// year is typed object, so any value can be passed. It fills {year} in entry 17, which has no
    /// format specifier, unlike the N0 counts.
    /// </summary>
    public static string MarkedLivingButTooOld(object year)
        => _area.Format(17, year);

    /// <summary>
    /// Entries 18 to 21 form two pairs that differ only in where the latest birth year came from:
    /// the first child's birth or the earliest recorded event. The ProbablyDeceased pair says the
    /// person is likely dead, and the MayBeLiving pair says they may still be alive.
    /// </summary>
    public static string ProbablyDeceasedChild(object year)
        => _area.Format(18, year);

    public static string ProbablyDeceasedEvent(object year)
        => _area.Format(19, year);

    public static string MayBeLivingChild(object year)
        => _area.Format(20, year);

    public static string MayBeLivingEvent(object year)
        => _area.Format(21, year);

    public static string NothingDated => _area.Text(22);

    /// <summary>
    /// Entry 23 is a plural entry whose one and other forms differ (person against persons). In
    /// English a count of 1 gives "Fix the living status of 1 person?" and 2 gives "…of 2
    /// persons?".
    /// </summary>
    public static string FixAllTitle(long count)
        => _area.Format(23, count);

    public static string FixAllMessage => _area.Text(24);

    public static string FixAllConfirm => _area.Text(25);

    public static string CountDied(long count)
        => _area.Format(26, count);

    /// <summary>
    /// Arguments go in the order of the entry's parameters, count then years. CountTooOld(3, 110)
    /// gives "3 marked living but born over 110 years ago", and years, being object, gets no N0
    /// format.
    /// </summary>
    public static string CountTooOld(long count, object years)
        => _area.Format(27, count, years);

    /// <summary>
    /// Last entry, index 28; a text appended after it would take index 29 in both lists and need a
    /// new accessor.
    /// </summary>
    public static string CountProbablyDeceased(long count)
        => _area.Format(28, count);
}
