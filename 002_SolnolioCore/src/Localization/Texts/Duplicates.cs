using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Texts of the possible-duplicates tool. The 41 names and the 41 entries line up by position with
/// the indexes 0 to 40 used below, so adding, removing or reordering one means changing all three
/// together.
/// </summary>
public static class Duplicates
{
    /// <summary>
    /// ShowMarked, Marked and Summary are plural entries and receive a long count as their first
    /// argument, which picks the singular or plural wording; the other formatted texts take objects
    /// and have a single wording. Summary passes count before persons, the same order as its
    /// placeholder names, and the plural entry's names list count first as well.
    /// </summary>
    internal static readonly TextArea _area = new("Duplicates",
        [
            nameof(Heading), nameof(Help), nameof(Comparing), nameof(RefreshTip),
            nameof(ShowMarkedName), nameof(ShowMarked), nameof(Marked), nameof(MergeTip),
            nameof(MergeEllipsis), nameof(NotSameTip), nameof(NotSameName), nameof(NotSame),
            nameof(MaySameTip), nameof(MaySameName), nameof(MaySame), nameof(NoBirthOrDeath),
            nameof(Strong), nameof(Likely), nameof(Possible), nameof(ScoreTip), nameof(Empty),
            nameof(EmptyHidden), nameof(SummaryNone), nameof(Summary), nameof(BornLine),
            nameof(BaptisedLine), nameof(DiedLine), nameof(BuriedLine), nameof(CrematedLine),
            nameof(SameBirthDate), nameof(BirthDatesAgree), nameof(BirthDatesDiffer),
            nameof(SameDeathDate), nameof(DeathDatesAgree), nameof(DeathDatesDiffer),
            nameof(SameBirthPlace), nameof(SameDeathPlace), nameof(SameParent),
            nameof(SamePartner), nameof(CompareSelf), nameof(NotInDatabase)
        ],
        [
            new TextEntry("Possible duplicates")
            {
                // Heading sits at index 0 and shares its wording with Edit.PossibleDuplicates, but
                // each area keeps its own copy, so a translator can word the two differently.
                Note = "The Possible duplicates tool: its heading, and the name of its list for " +
                    "screen readers."
            },
            new TextEntry(
                "Persons who may be the same. Open both to compare; mark them as two to stop the " +
                "suggestion."),
            new TextEntry("Comparing…")
            {
                Note = "While everyone in the tree is compared."
            },
            new TextEntry("Compare everyone again"),
            new TextEntry("Show pairs marked not the same"),
            TextEntry.Plural(
                "Show the {count:N0} pair marked not the same",
                "Show the {count:N0} pairs marked not the same",
                ["count"], null),
            TextEntry.Plural(
                "{count:N0} pair marked not the same",
                "{count:N0} pairs marked not the same",
                ["count"], null),
            new TextEntry("Compare them side by side and merge them into one person"),
            new TextEntry("Merge…")
            {
                Note = "A button that opens the comparison of two persons before merging them."
            },
            new TextEntry("They are two persons: do not suggest them again"),
            new TextEntry("Not the same person"),
            new TextEntry("Not the same")
            {
                Note = "A button: the two persons of a pair are two different persons."
            },
            new TextEntry("Take away the mark, so they are suggested again"),
            new TextEntry("May be the same person"),
            new TextEntry("May be the same")
            {
                Note = "A button that takes away the mark that two persons are not the same."
            },
            new TextEntry("No birth or death recorded"),
            new TextEntry("Strong match"),
            new TextEntry("Likely match"),
            new TextEntry("Possible match"),
            new TextEntry(
                "Score {score}: what agrees counts for, what differs against",
                "score")
            {
                Note = "score is a number, positive or negative."
            },
            new TextEntry("No possible duplicates found."),
            new TextEntry(
                "No possible duplicates found. Pairs marked not the same are hidden."),
            new TextEntry("No possible pairs among {persons:N0} persons",
                "persons"),
            TextEntry.Plural(
                "{count:N0} possible pair among {persons:N0} persons",
                "{count:N0} possible pairs among {persons:N0} persons",
                ["count", "persons"], null),
            new TextEntry("b. {text}", "text")
            {
                Note = "Born; text is a date and a place (\"12 March 1850, Ski\")."
            },
            new TextEntry("bapt. {text}", "text")
            {
                Note = "Baptised; text is a date and a place."
            },
            new TextEntry("d. {text}", "text")
            {
                Note = "Died; text is a date and a place."
            },
            new TextEntry("bur. {text}", "text")
            {
                Note = "Buried; text is a date and a place."
            },
            new TextEntry("crem. {text}", "text")
            {
                Note = "Cremated; text is a date and a place."
            },
            new TextEntry("Same birth date"),
            new TextEntry("Birth dates agree"),
            new TextEntry("Birth dates differ"),
            new TextEntry("Same death date"),
            new TextEntry("Death dates agree"),
            new TextEntry("Death dates differ"),
            new TextEntry("Same birth place"),
            new TextEntry("Same death place"),
            new TextEntry("Same parent: {name}", "name")
            {
                Note = "name is the parent both persons have."
            },
            new TextEntry("Same partner: {name}", "name")
            {
                Note = "name is the partner both persons have."
            },
            new TextEntry("A person cannot be compared with themselves."),
            new TextEntry(
                "This person is not in the database. They may have been deleted.")
        ]);

    /// <summary>Possible duplicates</summary>
    public static string Heading => _area.Text(0);

    /// <summary>Persons who may be the same. Open both to compare; mark them as two to stop
    /// the suggestion.</summary>
    public static string Help => _area.Text(1);

    /// <summary>Comparing…</summary>
    public static string Comparing => _area.Text(2);

    /// <summary>Compare everyone again</summary>
    public static string RefreshTip => _area.Text(3);

    /// <summary>Show pairs marked not the same</summary>
    public static string ShowMarkedName => _area.Text(4);

    /// <summary>Show the {count:N0} pair marked not the same / Show the {count:N0} pairs
    /// marked not the same</summary>
    public static string ShowMarked(long count) => _area.Format(
        5, [count]);

    /// <summary>{count:N0} pair marked not the same / {count:N0} pairs marked not the same</summary>
    public static string Marked(long count) => _area.Format(
        6, [count]);

    /// <summary>Compare them side by side and merge them into one person</summary>
    public static string MergeTip => _area.Text(7);

    /// <summary>Merge…</summary>
    public static string MergeEllipsis => _area.Text(8);

    /// <summary>They are two persons: do not suggest them again</summary>
    public static string NotSameTip => _area.Text(9);

    /// <summary>Not the same person</summary>
    public static string NotSameName => _area.Text(10);

    /// <summary>Not the same</summary>
    public static string NotSame => _area.Text(11);

    /// <summary>Take away the mark, so they are suggested again</summary>
    public static string MaySameTip => _area.Text(12);

    /// <summary>May be the same person</summary>
    public static string MaySameName => _area.Text(13);

    /// <summary>May be the same</summary>
    public static string MaySame => _area.Text(14);

    /// <summary>No birth or death recorded</summary>
    public static string NoBirthOrDeath => _area.Text(15);

    /// <summary>Strong match</summary>
    public static string Strong => _area.Text(16);

    /// <summary>Likely match</summary>
    public static string Likely => _area.Text(17);

    /// <summary>Possible match</summary>
    public static string Possible => _area.Text(18);

    /// <summary>Score {score}: what agrees counts for, what differs against</summary>
    public static string ScoreTip(object score) => _area.Format(19, [score]);

    /// <summary>No possible duplicates found.</summary>
    public static string Empty => _area.Text(20);

    /// <summary>No possible duplicates found. Pairs marked not the same are hidden.</summary>
    public static string EmptyHidden => _area.Text(21);

    /// <summary>No possible pairs among {persons:N0} persons</summary>
    public static string SummaryNone(object persons) => _area.Format(22, [persons]);

    /// <summary>{count:N0} possible pair among {persons:N0} persons / {count:N0} possible
    /// pairs among {persons:N0} persons</summary>
    public static string Summary(long count, object persons) => _area.Format(
        23, [count, persons]);

    /// <summary>b. {text}</summary>
    public static string BornLine(object text) => _area.Format(24, [text]);

    /// <summary>bapt. {text}</summary>
    public static string BaptisedLine(object text) => _area.Format(25, [text]);

    /// <summary>d. {text}</summary>
    public static string DiedLine(object text) => _area.Format(26, [text]);

    /// <summary>bur. {text}</summary>
    public static string BuriedLine(object text) => _area.Format(27, [text]);

    /// <summary>crem. {text}</summary>
    public static string CrematedLine(object text) => _area.Format(28, [text]);

    /// <summary>Same birth date</summary>
    public static string SameBirthDate => _area.Text(29);

    /// <summary>Birth dates agree</summary>
    public static string BirthDatesAgree => _area.Text(30);

    /// <summary>Birth dates differ</summary>
    public static string BirthDatesDiffer => _area.Text(31);

    /// <summary>Same death date</summary>
    public static string SameDeathDate => _area.Text(32);

    /// <summary>Death dates agree</summary>
    public static string DeathDatesAgree => _area.Text(33);

    /// <summary>Death dates differ</summary>
    public static string DeathDatesDiffer => _area.Text(34);

    /// <summary>Same birth place</summary>
    public static string SameBirthPlace => _area.Text(35);

    /// <summary>Same death place</summary>
    public static string SameDeathPlace => _area.Text(36);

    /// <summary>Same parent: {name}</summary>
    public static string SameParent(object name) => _area.Format(37, [name]);

    /// <summary>Same partner: {name}</summary>
    public static string SamePartner(object name) => _area.Format(38, [name]);

    /// <summary>A person cannot be compared with themselves.</summary>
    public static string CompareSelf => _area.Text(39);

    /// <summary>This person is not in the database. They may have been deleted.</summary>
    public static string NotInDatabase => _area.Text(40);
}
