namespace Solnolio.Core.Localization.Texts;

/// <summary>Texts used on the families page.</summary>
public static class Families
{
    /// <summary>Heading of the list of families on the family page.</summary>
    public static string Title => _area.Text(0);
    /// <summary>Open the list of families.</summary>
    public static string ShowList => _area.Text(1);
    /// <summary>Close the list of families.</summary>
    public static string CollapseList => _area.Text(2);
    /// <summary>Placeholder of the search box of the list of families.</summary>
    public static string Search => _area.Text(3);
    /// <summary>Screen-reader name of the search box of the list of families.</summary>
    public static string SearchName => _area.Text(4);
    /// <summary>Screen-reader name of the list of families.</summary>
    public static string ListName => _area.Text(5);
    /// <summary>When no family matches.</summary>
    public static string NoMatches => _area.Text(6);
    /// <summary>In the list of families, in place of a partner who is not recorded: “Ole Olsen & unknown”.</summary>
    public static string UnknownPartner => _area.Text(7);
    /// <summary>Above the list of families while searching; count is how many match.</summary>
    public static string Matches(object count) => _area.Format(8, count);
    /// <summary>Above the list of families; count is how many there are.</summary>
    public static string All(object count) => _area.Format(9, count);

    /// <summary>
    /// Each accessor above reads its text by position, so the order of _names and _entries must
    /// match the order of the accessors: entry 8 is Matches and entry 9 is All. Inserting an entry
    /// in the middle shifts every later index, so new texts go at the end, with a name and an
    /// accessor added in the same place. The placeholder names in each entry's array match the
    /// braces in its English text and the parameter names of its method, so {count} is filled from
    /// Matches(count).
    /// </summary>
    internal static readonly TextArea _area = new(
        "Families",
        new[] { "Title", "ShowList", "CollapseList", "Search", "SearchName", "ListName", "NoMatches", "UnknownPartner", "Matches", "All" },
        new[]
        {
            new TextEntry("Families") { Note = "Heading of the list of families on the family page." },
            new TextEntry("Show the list of families"),
            new TextEntry("Collapse the list of families"),
            new TextEntry("Search families…"),
            new TextEntry("Search families") { Note = "Screen-reader name of the search box of the list of families." },
            new TextEntry("Families") { Note = "Screen-reader name of the list of families." },
            new TextEntry("No family matches."),
            new TextEntry("unknown") { Note = "In the list of families, in place of a partner who is not recorded: “Ole Olsen & unknown”." },
            new TextEntry("Matches ({count})", new[] { "count" }) { Note = "Above the list of families while searching; count is how many match." },
            new TextEntry("All families ({count})", new[] { "count" }) { Note = "Above the list of families; count is how many there are." },
        });
}
