using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Texts of the add-person dialog and of person editing. The accessors use indexes 0 to 35, which
/// must stay aligned with the 36 names and the 36 entries in the same order.
/// </summary>
public static class Edit
{
    /// <summary>
    /// MayBeInTreeOne and MayBeInTreeMany are two plain entries rather than one plural entry, so
    /// the caller picks the text by count: MayBeInTreeOne for exactly one person and
    /// MayBeInTreeMany for more. WorkedOutLiving and WorkedOutDeceased take the same years value,
    /// so both sentences state the same limit, such as 100. PersonGone repeats
    /// Duplicates.NotInDatabase word for word yet is a separate entry.
    /// </summary>
    internal static readonly TextArea _area = new("Edit",
        [
            nameof(PersonGone), nameof(PersonLocked), nameof(NewPersonFamilyEvents),
            nameof(RemoveName), nameof(OpenInstead), nameof(UseInstead), nameof(EventTypeOf),
            nameof(AddPersonTitle), nameof(NotAdded), nameof(LinkTitle), nameof(LinkInsteadIntro),
            nameof(LivingAutomatic), nameof(LivingDeceased), nameof(WorkedOutLiving),
            nameof(WorkedOutDeathRecorded), nameof(WorkedOutDeceased), nameof(ShortDatePlaceholder),
            nameof(MayBeInTreeOne), nameof(MayBeInTreeMany), nameof(NameHeading),
            nameof(EventsHeading), nameof(RelationshipsHeading), nameof(PossibleDuplicates),
            nameof(OpenInsteadTip), nameof(Open), nameof(UseInsteadTip), nameof(UseThisPerson),
            nameof(RemoveEvent), nameof(DescriptorPlaceholder), nameof(AddEventName),
            nameof(AddEventTip), nameof(AddEvent), nameof(SaveAndAddAnother),
            nameof(SaveAndAddAnotherTip), nameof(DeletePerson), nameof(SexGuessed)
        ],
        [
            new TextEntry(
                "This person is not in the database. They may have been deleted."),
            new TextEntry(
                "This person is locked. Unlock them to change or delete them."),
            new TextEntry(
                "A new person's family events are added with their partner, after the person."),
            new TextEntry("Remove {name}", "name")
            {
                Note = "Screen reader name of a button that removes a person or an event (name) from a list in an editor."
            },
            new TextEntry("Open {name} instead", "name")
            {
                Note = "Screen reader name of a button that opens a person already in the tree instead of adding a new one."
            },
            new TextEntry("Use {name} instead", "name")
            {
                Note = "Screen reader name of a button that links the relationships chosen to a person already in the tree."
            },
            new TextEntry("{name}: type", "name")
            {
                Note = "Screen reader name of an event row's choice of type; name is the event type chosen, or Event."
            },
            new TextEntry("Add person")
            {
                Note = "Title of the dialog that adds a person."
            },
            new TextEntry("The person could not be added"),
            new TextEntry("Link {name}", "name")
            {
                Note = "Title of the dialog that links relationships to a person already in the tree."
            },
            new TextEntry(
                "The relationships chosen for the new person are linked to this person instead."),
            new TextEntry("Automatic")
            {
                Note = "Choice of whether a person is living: worked out from the dates."
            },
            new TextEntry("Deceased")
            {
                Note = "Choice of whether a person is living."
            },
            new TextEntry(
                "Worked out from the dates: living (no death recorded, born less than {years} years ago).",
                "years")
            {
                Note = "years is the number of years of the living-person rule, such as 100."
            },
            new TextEntry(
                "Worked out from the dates: deceased (a death is recorded)."),
            new TextEntry(
                "Worked out from the dates: deceased (born more than {years} years ago).",
                "years")
            {
                Note = "years is the number of years of the living-person rule, such as 100."
            },
            new TextEntry("12 Mar 1820")
            {
                Note = "An example date shown in a narrow empty date field."
            },
            new TextEntry(
                "This person may already be in the tree:")
            {
                Note = "Over the one person already in the tree who may be the one being added."
            },
            new TextEntry(
                "These persons may already be in the tree:")
            {
                Note = "Over the persons already in the tree who may be the one being added."
            },
            new TextEntry("NAME")
            {
                Note = "Heading, in capitals, in the dialog that adds a person."
            },
            new TextEntry("EVENTS")
            {
                Note = "Heading, in capitals, in the dialog that adds a person."
            },
            new TextEntry("RELATIONSHIPS")
            {
                Note = "Heading, in capitals, in the dialog that adds a person."
            },
            new TextEntry("Possible duplicates")
            {
                Note = "Screen reader name of the persons who may already be in the tree."
            },
            new TextEntry(
                "Open this person instead of adding a new one"),
            new TextEntry("Open")
            {
                Note = "Beside a person who may already be in the tree: the click opens them."
            },
            new TextEntry(
                "Link the relationships chosen below to this person instead of adding a new one"),
            new TextEntry("Use this person"),
            new TextEntry("Remove this event"),
            new TextEntry("Says what the event or fact was"),
            new TextEntry("Add another event to the new person")
            {
                Note = "Screen reader name of the Add event button."
            },
            new TextEntry(
                "Add another of the person's events or facts, such as a baptism, occupation or residence"),
            new TextEntry("Add event"),
            new TextEntry("Save and add another"),
            new TextEntry(
                "Adds this person and opens the dialog again for the next one"),
            new TextEntry("Delete person…")
            {
                Note = "A button that asks before deleting a person."
            },
            new TextEntry("Guessed from the first name.")
            {
                Note = "Under the sex in Add person, when the sex was filled in from the first given name and not chosen by the user."
            }
        ]);

    /// <summary>This person is not in the database. They may have been deleted.</summary>
    public static string PersonGone => _area.Text(0);

    /// <summary>This person is locked. Unlock them to change or delete them.</summary>
    public static string PersonLocked => _area.Text(1);

    /// <summary>A new person's family events are added with their partner, after the
    /// person.</summary>
    public static string NewPersonFamilyEvents => _area.Text(2);

    /// <summary>Remove {name}</summary>
    public static string RemoveName(object name) => _area.Format(3, [name]);

    /// <summary>Open {name} instead</summary>
    public static string OpenInstead(object name) => _area.Format(4, [name]);

    /// <summary>Use {name} instead</summary>
    public static string UseInstead(object name) => _area.Format(5, [name]);

    /// <summary>{name}: type</summary>
    public static string EventTypeOf(object name) => _area.Format(6, [name]);

    /// <summary>Add person</summary>
    public static string AddPersonTitle => _area.Text(7);

    /// <summary>The person could not be added</summary>
    public static string NotAdded => _area.Text(8);

    /// <summary>Link {name}</summary>
    public static string LinkTitle(object name) => _area.Format(9, [name]);

    /// <summary>The relationships chosen for the new person are linked to this person
    /// instead.</summary>
    public static string LinkInsteadIntro => _area.Text(10);

    /// <summary>Automatic</summary>
    public static string LivingAutomatic => _area.Text(11);

    /// <summary>Deceased</summary>
    public static string LivingDeceased => _area.Text(12);

    /// <summary>Worked out from the dates: living (no death recorded, born less than {years}
    /// years ago).</summary>
    public static string WorkedOutLiving(object years) => _area.Format(
        13, [years]);

    /// <summary>Worked out from the dates: deceased (a death is recorded).</summary>
    public static string WorkedOutDeathRecorded => _area.Text(14);

    /// <summary>Worked out from the dates: deceased (born more than {years} years ago).</summary>
    public static string WorkedOutDeceased(object years) => _area.Format(
        15, [years]);

    /// <summary>12 Mar 1820</summary>
    public static string ShortDatePlaceholder => _area.Text(16);

    /// <summary>This person may already be in the tree:</summary>
    public static string MayBeInTreeOne => _area.Text(17);

    /// <summary>These persons may already be in the tree:</summary>
    public static string MayBeInTreeMany => _area.Text(18);

    /// <summary>NAME</summary>
    public static string NameHeading => _area.Text(19);

    /// <summary>EVENTS</summary>
    public static string EventsHeading => _area.Text(20);

    /// <summary>RELATIONSHIPS</summary>
    public static string RelationshipsHeading => _area.Text(21);

    /// <summary>Possible duplicates</summary>
    public static string PossibleDuplicates => _area.Text(22);

    /// <summary>Open this person instead of adding a new one</summary>
    public static string OpenInsteadTip => _area.Text(23);

    /// <summary>Open</summary>
    public static string Open => _area.Text(24);

    /// <summary>Link the relationships chosen below to this person instead of adding a new
    /// one</summary>
    public static string UseInsteadTip => _area.Text(25);

    /// <summary>Use this person</summary>
    public static string UseThisPerson => _area.Text(26);

    /// <summary>Remove this event</summary>
    public static string RemoveEvent => _area.Text(27);

    /// <summary>Says what the event or fact was</summary>
    public static string DescriptorPlaceholder => _area.Text(28);

    /// <summary>Add another event to the new person</summary>
    public static string AddEventName => _area.Text(29);

    /// <summary>Add another of the person's events or facts, such as a baptism, occupation or
    /// residence</summary>
    public static string AddEventTip => _area.Text(30);

    /// <summary>Add event</summary>
    public static string AddEvent => _area.Text(31);

    /// <summary>Save and add another</summary>
    public static string SaveAndAddAnother => _area.Text(32);

    /// <summary>Adds this person and opens the dialog again for the next one</summary>
    public static string SaveAndAddAnotherTip => _area.Text(33);

    /// <summary>Delete person…</summary>
    public static string DeletePerson => _area.Text(34);

    /// <summary>Guessed from the first name.</summary>
    public static string SexGuessed => _area.Text(35);
}
