/*
 * Supplies the English strings of the problem finder. These cover its heading and states, the
 * groups of problems, one message for each kind of problem with dates, parents, names or census
 * roles, and the texts for fixing one problem or many at once. Members return _area.Text(n) or
 * _area.Format(n, ...), where n is the member's position in both lists of _area, forty-one items
 * each. FixAll and FixAllTitle take a long count and use plural entries with a singular and a
 * plural form; every other member uses a single text.
 */
namespace Solnolio.Core.Localization.Texts;

public static class Problems
{
    public static string Heading => _area.Text(0);

    public static string Help => _area.Text(1);

    /// <summary>
    /// Empty shows when nothing looks wrong, Looking shows while the data is searched, and
    /// RefreshTip is the Look again action.
    /// </summary>
    public static string Empty => _area.Text(2);

    public static string Looking => _area.Text(3);

    public static string RefreshTip => _area.Text(4);

    public static string ListName => _area.Text(5);

    /// <summary>
    /// Dates, Parents, Names and Events at 6 to 9 name the groups of problems; ListName's text is
    /// the plain label Problems.
    /// </summary>
    public static string Dates => _area.Text(6);

    public static string Parents => _area.Text(7);

    public static string Names => _area.Text(8);

    public static string Events => _area.Text(9);

    /// <summary>
    /// Both are words for running text: EventFallback stands for an event type the tree has no name
    /// for, and ParentFallback stands for a parent's name.
    /// </summary>
    public static string EventFallback => _area.Text(10);

    public static string ParentFallback => _area.Text(11);

    public static string DiedBeforeBirth => _area.Text(12);

    public static string EventBeforeBirth(object @event) => _area.Format(13, @event);

    public static string EventAfterDeath(object @event) => _area.Format(14, @event);

    public static string ParentBornAfterChild(object parent) => _area.Format(15, parent);

    /// <summary>
    /// parent and age come in that order. With age 15, the text says the parent was under 15 at the
    /// birth. MotherTooOld takes the same pair for the over-age case.
    /// </summary>
    public static string ParentTooYoung(object parent, object age) => _area.Format(16, parent, age);

    public static string MotherTooOld(object parent, object age) => _area.Format(17, parent, age);

    public static string MotherDiedBeforeBirth(object parent) => _area.Format(18, parent);

    /// <summary>
    /// The gap of more than a year is part of the wording of entry 19.
    /// </summary>
    public static string ParentDiedLongBeforeBirth(object parent) => _area.Format(19, parent);

    /// <summary>
    /// The four name messages at 20 to 23 take the name part as written and quote it. A placeholder
    /// such as NN gives: A placeholder in the name: "NN".
    /// </summary>
    public static string PlaceholderName(object text) => _area.Format(20, text);

    public static string SurnameInCapitals(object text) => _area.Format(21, text);

    public static string GivenNamesInSurname(object text) => _area.Format(22, text);

    public static string ExtraSpaces(object text) => _area.Format(23, text);

    /// <summary>
    /// DateCanBeRead takes the event type first, then the date as it is kept in text.
    /// </summary>
    public static string DateCanBeRead(object @event, object text) => _area.Format(24, @event, text);

    /// <summary>
    /// Takes three values in the order role, event, principal. RelationshipRoleNoPrincipal drops
    /// principal, for an event with none recorded.
    /// </summary>
    public static string RelationshipRole(object role, object @event, object principal) => _area.Format(25, role, @event, principal);

    public static string RelationshipRoleNoPrincipal(object role, object @event) => _area.Format(26, role, @event);

    /// <summary>
    /// Both BecomesPrincipal and PrincipalPosition show the position in the household: the first as
    /// what a fix writes, the second in the check before fixing.
    /// </summary>
    public static string BecomesPrincipal(object text) => _area.Format(27, text);

    public static string PrincipalPosition(object text) => _area.Format(28, text);

    public static string Fix => _area.Text(29);

    public static string FixTip => _area.Text(30);

    public static string Becomes(object text) => _area.Format(31, text);

    /// <summary>
    /// ChooseReading is for a date that reads more than one way, where the meant date has to be
    /// chosen.
    /// </summary>
    public static string ChooseReading => _area.Text(32);

    /// <summary>
    /// count is a long and goes to a plural entry whose two forms read the same in English.
    /// {count:N0} carries N0, the .NET format for a whole number with group separators, so 1234
    /// shows as 1,234 in English.
    /// </summary>
    public static string FixAll(long count) => _area.Format(33, count);

    public static string FixAllTip => _area.Text(34);

    /// <summary>
    /// FixAllTitle's entry has distinct forms, "Fix 1 problem" and "Fix 3 problems", and passes
    /// null where a note would go.
    /// </summary>
    public static string FixAllTitle(long count) => _area.Format(35, count);

    public static string FixAllMessage => _area.Text(36);

    public static string FixAllConfirm => _area.Text(37);

    public static string FixAllList => _area.Text(38);

    /// <summary>
    /// FixChoiceName and FixToName close the list. A new text goes at 41, with its name added last
    /// in the name list.
    /// </summary>
    public static string FixChoiceName => _area.Text(39);

    public static string FixToName => _area.Text(40);

    /// <summary>
    /// Forty-one names and forty-one entries in one order. Plural entries are made by
    /// TextEntry.Plural from a singular form, a plural form, the placeholder names and a note or
    /// null; the rest use new with a text and its names.
    /// </summary>
    internal static readonly TextArea _area = new(
        nameof(Problems),
        [
            nameof(Heading), nameof(Help), nameof(Empty), nameof(Looking), nameof(RefreshTip), nameof(ListName),
            nameof(Dates), nameof(Parents), nameof(Names), nameof(Events),
            nameof(EventFallback), nameof(ParentFallback), nameof(DiedBeforeBirth),
            nameof(EventBeforeBirth), nameof(EventAfterDeath), nameof(ParentBornAfterChild), nameof(ParentTooYoung),
            nameof(MotherTooOld), nameof(MotherDiedBeforeBirth), nameof(ParentDiedLongBeforeBirth),
            nameof(PlaceholderName), nameof(SurnameInCapitals), nameof(GivenNamesInSurname),
            nameof(ExtraSpaces), nameof(DateCanBeRead),
            nameof(RelationshipRole), nameof(RelationshipRoleNoPrincipal), nameof(BecomesPrincipal),
            nameof(PrincipalPosition), nameof(Fix),
            nameof(FixTip), nameof(Becomes), nameof(ChooseReading), nameof(FixAll),
            nameof(FixAllTip), nameof(FixAllTitle), nameof(FixAllMessage), nameof(FixAllConfirm), nameof(FixAllList),
            nameof(FixChoiceName),
            nameof(FixToName)
        ],
        [
            new("Problem finder")
            {
                // Notes give each text its context, such as the group, button or step it belongs
                // to and what each placeholder holds.
                Note = "The tool that lists what looks wrong in the data."
            },
            new("Dates that cannot all be right, unlikely parents' ages, names that look wrong, and relationship roles in a census."),
            new("Nothing looks wrong here."),
            new("Looking…")
            {
                Note = "While the data is searched for problems."
            },
            new("Look again"),
            new("Problems"),
            new("Dates")
            {
                Note = "A group of problems: dates."
            },
            new("Parents")
            {
                Note = "A group of problems: parents."
            },
            new("Names")
            {
                Note = "A group of problems: names."
            },
            new("Events")
            {
                Note = "A group of problems: events."
            },
            new("event")
            {
                Note = "Stands in for an event type the tree has no name for, in running text."
            },
            new("a parent")
            {
                Note = "Stands in for a parent's name, in running text."
            },
            new("Died before they were born"),
            new("The {event} is before the birth", "event")
            {
                Note = "event is an event type in lower case (baptism)."
            },
            new("The {event} is after the death", "event")
            {
                Note = "event is an event type in lower case (baptism)."
            },
            new("Their parent {parent} was born after them", "parent"),
            new("Their parent {parent} was under {age} at the birth", "parent", "age")
            {
                Note = "age is a number of years."
            },
            new("Their mother {parent} was over {age} at the birth", "parent", "age")
            {
                Note = "age is a number of years."
            },
            new("Their mother {parent} died before the birth", "parent"),
            new("Their parent {parent} died more than a year before the birth", "parent"),
            new("A placeholder in the name: \"{text}\"", "text")
            {
                Note = "text is the name part as written (NN)."
            },
            new("Surname in capitals: \"{text}\"", "text"),
            new("No given name, and the surname is \"{text}\": given names in the surname?", "text"),
            new("Extra spaces in the name \"{text}\"", "text"),
            new("The {event}'s date \"{text}\" is kept as text but reads as a date now", "event", "text")
            {
                Note = "event is an event type in lower case; text is the date as written."
            },
            new("\"{role}\" in the {event} of {principal}, where everyone is a principal", "role", "event", "principal")
            {
                Note = "A relationship role (Father, Child) in a census or another event of several principals. role is the role; event is an event type in lower case; principal is a person's name."
            },
            new("\"{role}\" in a {event}, where everyone is a principal", "role", "event")
            {
                Note = "As the text before, for an event with no principal recorded."
            },
            new("Becomes a principal, position \"{text}\"", "text")
            {
                Note = "What a fix writes: the person becomes a principal of a census, with their position in the household (text) as written."
            },
            new("Principal, position \"{text}\"", "text")
            {
                Note = "In the check before fixing: what a relationship role in a census becomes. text is the position in the household."
            },
            new("Fix")
            {
                Note = "A button on a problem: make the change shown (it can be undone)."
            },
            new("Make this change (you can undo it)"),
            new("Becomes \"{text}\"", "text")
            {
                Note = "What a fix writes: a surname, a name or a date."
            },
            new("Reads more than one way: choose the date it means"),
            TextEntry.Plural("Fix {count:N0}…", "Fix {count:N0}…", new[] { "count" }, "A button: check and fix the surnames in capitals, extra spaces, dates kept as text and relationship roles in a census listed; count is how many."),
            new("Fix the surnames in capitals, extra spaces, dates kept as text and relationship roles in a census listed, after checking each change"),
            TextEntry.Plural("Fix {count:N0} problem", "Fix {count:N0} problems", new[] { "count" }, null),
            new("Each change is shown before it is made. Untick any you want to leave as it is, and correct a surname where normal case gets it wrong (MacDonald, de la Cruz). Everything ticked is one step you can undo."),
            new("Fix the ticked")
            {
                Note = "A button: make the changes that are ticked."
            },
            new("Changes to make"),
            new("Make this change"),
            new("New spelling of the surname")
        ]);
}
