namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Texts of the people panel (the pinned, recent and listed persons, and the filter by tags) and
/// of the name search that picks a person.
/// </summary>
public static class People
{
    public static string NoMatches => _area.Text(0);
    public static string NoMatchesFiltered => _area.Text(1);
    /// <summary>
    /// count fills {count}, which N0 shows with digit grouping.
    /// </summary>
    public static string PinnedHeading(long count) => _area.Format(2, count);
    public static string RecentHeading(long count) => _area.Format(3, count);
    public static string PreparingSearch => _area.Text(4);
    /// <summary>
    /// A plural entry, so the form used depends on count.
    /// </summary>
    public static string MatchesHeading(long count) => _area.Format(5, count);
    /// <summary>count is how many persons the filter lets through, total how many the tree has.</summary>
    public static string FilteredHeading(long count, long total) => _area.Format(6, count, total);
    /// <summary>
    /// A plural entry: singular and plural differ inside the parentheses.
    /// </summary>
    public static string AllHeading(long count) => _area.Format(7, count);
    public static string ShowLines => _area.Text(8);
    public static string ShowScores => _area.Text(9);
    public static string TreeHasNoTags => _area.Text(10);
    public static string NoTagFound => _area.Text(11);
    /// <summary>
    /// shown is how many tag chips are listed, total how many exist.
    /// </summary>
    public static string MoreTags(long shown, long total) => _area.Format(12, shown, total);
    /// <summary>
    /// Formats a negated filter condition; name is a tag's name.
    /// </summary>
    public static string NotChip(object name) => _area.Format(13, name);
    public static string LeaveOut => _area.Text(14);
    public static string LeaveOutTip(object name) => _area.Format(15, name);
    /// <summary>
    /// condition is the chip text itself: a tag's name, or NotChip's text.
    /// </summary>
    public static string RemoveFromFilter(object condition) => _area.Format(16, condition);
    /// <summary>
    /// The three Relation texts are a person's relationship to the home person in a word, beside
    /// their name in a list; kin is a relationship (cousin).
    /// </summary>
    public static string RelationPartnerOfKin(object kin) => _area.Format(17, kin);
    /// <summary>
    /// The Note says the first letter is made a capital where it is shown.
    /// </summary>
    public static string RelationKinOfPartner(object kin) => _area.Format(18, kin);
    /// <summary>
    /// May be combined with RelationPartnerOfKin, per its Note.
    /// </summary>
    public static string RelationChallenged(object kin) => _area.Format(19, kin);
    public static string TypeAName => _area.Text(20);
    /// <summary>
    /// name is the typed search text, shown inside quotes.
    /// </summary>
    public static string AddAsNew(object name) => _area.Format(21, name);
    public static string NoOneFound => _area.Text(22);
    /// <summary>
    /// count is how many results are shown, not how many matched.
    /// </summary>
    public static string ShowingFirst(long count) => _area.Format(23, count);
    public static string FindByName => _area.Text(24);
    public static string MatchingPersons => _area.Text(25);

    /// <summary>
    /// Key n, entry n and the number the property above passes go together; new texts are added
    /// at the end.
    /// </summary>
    internal static readonly TextArea _area = new("People",
        [
            "NoMatches", "NoMatchesFiltered", "PinnedHeading", "RecentHeading", "PreparingSearch", "MatchesHeading",
            "FilteredHeading", "AllHeading", "ShowLines", "ShowScores", "TreeHasNoTags", "NoTagFound", "MoreTags",
            "NotChip", "LeaveOut", "LeaveOutTip", "RemoveFromFilter", "RelationPartnerOfKin", "RelationKinOfPartner",
            "RelationChallenged", "TypeAName", "AddAsNew", "NoOneFound", "ShowingFirst", "FindByName", "MatchingPersons",
        ],
        new("No one matches the search."),
        new("No one matches the search and the filter."),
        new("Pinned ({count:N0})", ["count"]) { Note = "Heading of the persons pinned to the people panel; count is how many." },
        new("Recent ({count:N0})", ["count"]) { Note = "Heading of the persons opened lately; count is how many." },
        new("Preparing the search…") { Note = "Heading of the list while the name search gets ready." },
        TextEntry.Plural("{count:N0} match", "{count:N0} matches", ["count"], "Heading of the persons a name search found."),
        new("{count:N0} of {total:N0} persons", ["count", "total"]) { Note = "Heading of the persons the filter lets through." },
        TextEntry.Plural("Everyone ({count:N0} person)", "Everyone ({count:N0} persons)", ["count"], "Heading of the list of every person in the tree."),
        new("Show the family lines instead of the research scores"),
        new("Show the research scores instead of the family lines"),
        new("This tree has no tags yet.") { Note = "In the filter by tags." },
        new("No tag by that name.") { Note = "In the filter by tags, when the search finds no tag." },
        new("{shown:N0} of {total:N0} tags shown. Search to find the others.", ["shown", "total"]) { Note = "In the filter by tags." },
        new("Not {name}", ["name"]) { Note = "A condition of the filter: persons without the tag name." },
        new("Not") { Note = "A short toggle beside a tag in the filter: leaves out the persons with the tag." },
        new("Leave out persons tagged {name}", ["name"]),
        new("Take {condition} out of the filter", ["condition"]) { Note = "condition is a tag's name, or Not and a tag's name." },
        new("{kin}'s partner", ["kin"]) { Note = "The partner of the home person's relative (cousin's partner)." },
        new("partner's {kin}", ["kin"]) { Note = "A relative of the home person's partner (partner's father); the first letter is made a capital." },
        new("possible {kin}", ["kin"]) { Note = "A relationship found through a parent and child link someone doubts; it may come before \"'s partner\"." },
        new("Type a name") { Note = "Placeholder of the box that searches persons by name." },
        new("Add “{name}” as a new person", ["name"]) { Note = "name is what was typed in the search." },
        new("No one by that name."),
        new("Showing the first {count:N0}. Type more of the name to find others.", ["count"]),
        new("Find a person by name") { Note = "Screen reader name of the box that searches persons by name." },
        new("Matching persons") { Note = "Screen reader name of the list of persons a name search found." });
}
