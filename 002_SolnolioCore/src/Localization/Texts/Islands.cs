#pragma warning disable format
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

/// <summary>Texts of Ættir, in British English.</summary>
public static class Islands
{
    /// <summary>
    /// Islands
    ///
    /// The Islands tool: groups of persons not linked to the main tree. Its heading, and the name of its list for screen readers.
    /// </summary>
    public static string Heading => _area.Text(0);

    /// <summary>
    /// "Persons and groups not linked to the main tree." This is the short explanation under the
    /// heading.
    /// </summary>
    public static string Help => _area.Text(1);

    /// <summary>
    /// "Look for islands again". Tooltip of the button that searches the tree afresh.
    /// </summary>
    public static string RefreshTip => _area.Text(2);

    /// <summary>
    /// "Show persons with no relatives". This has no count, unlike ShowOrphans, so it fits where
    /// the number is not yet known.
    /// </summary>
    public static string ShowOrphansName => _area.Text(3);

    /// <remarks>
    /// Show the {count:N0} person with no relatives / Show the {count:N0} persons with no relatives
    /// </remarks>
    public static string ShowOrphans(long count)
        => _area.Format(4, count);

    /// <summary>
    /// "Show the family tree around the first of them". Tooltip on an island's card.
    /// </summary>
    public static string ShowInTreeTip => _area.Text(5);

    /// <summary>
    /// "Delete everyone in it (you can undo this)". Tooltip on an island's card. It promises undo,
    /// so the delete it sits on must be undoable.
    /// </summary>
    public static string DeleteTip => _area.Text(6);

    /// <summary>
    /// {count:N0} person / {count:N0} persons
    ///
    /// The size of an island, as its card's title.
    /// </summary>
    public static string Title(long count)
        => _area.Format(7, count);

    /// <summary><c>Added {date}</c>. <c>Added {from} – {to}</c>.</summary>
    public static string AddedOn(object date)
        => _area.Format(8, date);

    /// <summary><c>Added {date}</c>. <c>Added {from} – {to}</c>.</summary>
    public static string AddedBetween(object from, object to)
        => _area.Format(9, from, to);

    /// <summary>
    /// and {count:N0} more / and {count:N0} more
    ///
    /// Persons of an island not listed on its card.
    /// </summary>
    public static string More(long count)
        => _area.Format(10, count);

    /// <summary><c>b. {year}</c>, born; <c>d. {year}</c>, died.</summary>
    public static string LifeBorn(object year)
        => _area.Format(11, year);

    /// <summary><c>b. {year}</c>, born; <c>d. {year}</c>, died.</summary>
    public static string LifeDied(object year)
        => _area.Format(12, year);

    /// <summary>
    /// "Everyone is connected to the main tree." Shown when there are no islands and no persons
    /// without relatives.
    /// </summary>
    public static string Empty => _area.Text(13);

    /// <summary>
    /// "Every group is connected to the main tree. Persons with no relatives are hidden." This is
    /// the empty text while persons without relatives are filtered out.
    /// </summary>
    public static string EmptyHidden => _area.Text(14);

    /// <summary>
    /// "Delete {name}?" This is the title when the island is a single person.
    /// </summary>
    public static string DeletePersonTitle(object name)
        => _area.Format(15, name);

    /// <summary>
    /// "Delete {count:N0} person?" or the plural form, chosen by count. With N0, 1200 shows as
    /// "1,200".
    /// </summary>
    public static string DeleteIslandTitle(long count)
        => _area.Format(16, count);

    /// <summary>
    /// "This deletes {name}, with their names, events, links and notes. Sources, citations and
    /// media stay." The text states what the delete removes and keeps, so it must change with the
    /// delete's behaviour.
    /// </summary>
    public static string DeletePersonMessage(object name)
        => _area.Format(17, name);

    /// <summary>
    /// The island form of DeletePersonMessage, with singular and plural chosen by count. It lists
    /// the same removed and kept data.
    /// </summary>
    public static string DeleteIslandMessage(long count)
        => _area.Format(18, count);

    /// <summary>
    /// "The tree has no persons yet." Shown before the island counts, which would otherwise read "0
    /// persons".
    /// </summary>
    public static string NoPersons => _area.Text(19);

    /// <summary>
    /// All {count:N0} person is in the main tree (around {name}, the home person). / All {count:N0} persons are in the main tree (around {name}, the home person).
    /// </summary>
    public static string AllInMainHome(long count, object name)
        => _area.Format(20, count, name);

    /// <summary>
    /// All {count:N0} person is in the main tree (the largest group, with {name}). / All {count:N0} persons are in the main tree (the largest group, with {name}).
    /// </summary>
    public static string AllInMainLargest(long count, object name)
        => _area.Format(21, count, name);

    /// <summary>
    /// The main tree (around {name}, the home person) has {main:N0} of {count:N0} person. / The main tree (around {name}, the home person) has {main:N0} of {count:N0} persons.
    /// </summary>
    public static string MainHasHome(object name, object main, long count)
        => _area.Format(22, name, main, count);

    /// <summary>
    /// The main tree (the largest group, with {name}) has {main:N0} of {count:N0} person. / The main tree (the largest group, with {name}) has {main:N0} of {count:N0} persons.
    /// </summary>
    public static string MainHasLargest(object name, object main, long count)
        => _area.Format(23, name, main, count);

    /// <summary>{count:N0} island with {persons:N0} persons / {count:N0} islands with {persons:N0} persons</summary>
    public static string IslandsWith(long count, object persons)
        => _area.Format(24, count, persons);

    /// <summary>{count:N0} person with no relatives / {count:N0} persons with no relatives</summary>
    public static string Orphans(long count)
        => _area.Format(25, count);

    /// <summary>
    /// The three lists are parallel: the number each member passes to Text or Format is a position
    /// in both the key list and the entry list. An entry can only be added at the end, or every
    /// member after it must be renumbered. A key or entry left out shifts every later text onto the
    /// wrong member. For example, dropping "Help" would make RefreshTip, which asks for position 2,
    /// get "Show persons with no relatives". Each entry's placeholder names must match the member's
    /// parameters, in the same order.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "Islands",
        new string[]
        {
            "Heading", "Help", "RefreshTip", "ShowOrphansName", "ShowOrphans", "ShowInTreeTip", "DeleteTip",
            "Title", "AddedOn", "AddedBetween", "More", "LifeBorn", "LifeDied", "Empty", "EmptyHidden",
            "DeletePersonTitle", "DeleteIslandTitle", "DeletePersonMessage", "DeleteIslandMessage", "NoPersons",
            "AllInMainHome", "AllInMainLargest", "MainHasHome", "MainHasLargest", "IslandsWith", "Orphans",
        },
        new TextEntry[]
        {
            new TextEntry("Islands") { Note = "The Islands tool: groups of persons not linked to the main tree. Its heading, and the name of its list for screen readers." },
            new TextEntry("Persons and groups not linked to the main tree."),
            new TextEntry("Look for islands again"),
            new TextEntry("Show persons with no relatives"),
            TextEntry.Plural("Show the {count:N0} person with no relatives", "Show the {count:N0} persons with no relatives", new string[] { "count" }, null),
            new TextEntry("Show the family tree around the first of them"),
            new TextEntry("Delete everyone in it (you can undo this)"),
            TextEntry.Plural("{count:N0} person", "{count:N0} persons", new string[] { "count" }, "The size of an island, as its card's title."),
            new TextEntry("Added {date}", new string[] { "date" }) { Note = "When the island's persons were added to the tree; date is a day (3 Mar 2021)." },
            new TextEntry("Added {from} – {to}", new string[] { "from", "to" }) { Note = "When the island's persons were added to the tree; from and to are days." },
            TextEntry.Plural("and {count:N0} more", "and {count:N0} more", new string[] { "count" }, "Persons of an island not listed on its card."),
            new TextEntry("b. {year}", new string[] { "year" }) { Note = "Born in a year." },
            new TextEntry("d. {year}", new string[] { "year" }) { Note = "Died in a year." },
            new TextEntry("Everyone is connected to the main tree."),
            new TextEntry("Every group is connected to the main tree. Persons with no relatives are hidden."),
            new TextEntry("Delete {name}?", new string[] { "name" }),
            TextEntry.Plural("Delete {count:N0} person?", "Delete {count:N0} persons?", new string[] { "count" }, null),
            new TextEntry("This deletes {name}, with their names, events, links and notes. Sources, citations and media stay.", new string[] { "name" }),
            TextEntry.Plural(
                "This deletes the {count:N0} person of this island, with their names, events, links and notes. Sources, citations and media stay.",
                "This deletes the {count:N0} persons of this island, with their names, events, links and notes. Sources, citations and media stay.",
                new string[] { "count" }, null),
            new TextEntry("The tree has no persons yet."),
            TextEntry.Plural("All {count:N0} person is in the main tree (around {name}, the home person).", "All {count:N0} persons are in the main tree (around {name}, the home person).", new string[] { "count", "name" }, null),
            TextEntry.Plural("All {count:N0} person is in the main tree (the largest group, with {name}).", "All {count:N0} persons are in the main tree (the largest group, with {name}).", new string[] { "count", "name" }, null),
            TextEntry.Plural("The main tree (around {name}, the home person) has {main:N0} of {count:N0} person.", "The main tree (around {name}, the home person) has {main:N0} of {count:N0} persons.", new string[] { "name", "main", "count" }, null),
            TextEntry.Plural("The main tree (the largest group, with {name}) has {main:N0} of {count:N0} person.", "The main tree (the largest group, with {name}) has {main:N0} of {count:N0} persons.", new string[] { "name", "main", "count" }, null),
            TextEntry.Plural("{count:N0} island with {persons:N0} persons", "{count:N0} islands with {persons:N0} persons", new string[] { "count", "persons" }, null),
            TextEntry.Plural("{count:N0} person with no relatives", "{count:N0} persons with no relatives", new string[] { "count" }, null),
        });
}
