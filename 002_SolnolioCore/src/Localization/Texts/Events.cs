namespace Solnolio.Core.Localization.Texts;

// The event editor: fields, tips, placeholders and make-sense errors.
public static class Events
{
    /// <summary>Stands in for the person's name in the event editor when it is not known.</summary>
    public static string ThisPerson => _area.Text(0);

    /// <summary>Who takes part in an event of this type: one person only.</summary>
    public static string IndividualEvent => _area.Text(1);

    /// <summary>Who takes part in an event of this type: a couple.</summary>
    public static string CoupleEvent => _area.Text(2);

    /// <summary>Who takes part in an event of this type: several people with the main role.</summary>
    public static string SeveralPrincipals => _area.Text(3);

    /// <summary>Who takes part in an event of this type: one person with the main role, and others (witnesses, godparents).</summary>
    public static string OnePrincipal => _area.Text(4);

    /// <summary>Label of an event's value field, when the type has no name for it.</summary>
    public static string Value => _area.Text(5);

    /// <summary>Label of the field that says what kind of event or fact an Event or Fact is (required).</summary>
    public static string WhatKind => _area.Text(6);

    /// <summary>Label of the field that says more exactly what kind of event it is.</summary>
    public static string KindOptional => _area.Text(7);

    /// <summary>Says more exactly what the event was, such as Urnenedsettelse for a burial</summary>
    public static string DescriptorTip => _area.Text(8);

    /// <summary>Coordinates come from a place record. This place is text only, so it has none.</summary>
    public static string CoordinatesTextOnly => _area.Text(9);

    /// <summary>Saving a changed place links the event to the place it is read as, with that place's coordinates.</summary>
    public static string CoordinatesOnSave => _area.Text(10);

    /// <summary>The place record has no coordinates.</summary>
    public static string CoordinatesNone => _area.Text(11);

    /// <summary>From the place record, which every event at the place shares. Look them up to change them, or change them on the Places page.</summary>
    public static string CoordinatesFromPlace => _area.Text(12);

    /// <summary>Looked up on OpenStreetMap. Saving puts them on the place record, so every event at the place has them.</summary>
    public static string CoordinatesLookedUp => _area.Text(13);

    /// <summary>Find the place's coordinates on OpenStreetMap. They are saved on the place record, for every event at the place.</summary>
    public static string LookupCoordinatesTip => _area.Text(14);

    /// <summary>
    /// Placeholder of the free-text field for more about the event: "More about this event".
    /// </summary>
    public static string DescriptionPlaceholder => _area.Text(15);

    /// <summary>Heading of the persons taking part in an event.</summary>
    public static string Participants => _area.Text(16);

    /// <summary>Shown in an empty choice of role for someone taking part in an event.</summary>
    public static string ChooseRole => _area.Text(17);

    /// <summary>Screen reader name of the choice of role of a person taking part.</summary>
    public static string RoleOf(object name) => _area.Format(18, name);

    /// <summary>Placeholder of the field beside someone taking part in a census (or another event with several principals): their position in the household as the source writes it, such as son or servant.</summary>
    public static string Position => _area.Text(19);

    /// <summary>Tooltip of the position field beside someone taking part in a census.</summary>
    public static string PositionTip => _area.Text(20);

    /// <summary>Screen reader name of the position field of a person taking part.</summary>
    public static string PositionOf(object name) => _area.Format(21, name);

    /// <summary>Shown in the event editor of a census whose participants had relationship roles, which became positions; saving writes it.</summary>
    public static string RolesBecamePositions => _area.Text(22);

    /// <summary>An error when a relationship role (father, child) is given in a census or another event of several principals. event is an event type in lower case.</summary>
    public static string NoRelationshipRoles(object @event) => _area.Format(23, @event);

    /// <summary>
    /// Text at index 24: "Remove from the event", which takes a participant off the event.
    /// </summary>
    public static string RemoveFromEvent => _area.Text(24);

    /// <summary>Tooltip of a lock beside the person whose event it is.</summary>
    public static string AlwaysTakesPart => _area.Text(25);

    /// <summary>
    /// Text at index 26: "Choose a recorded partner", for the choice of a family event's partner
    /// from people already in the tree.
    /// </summary>
    public static string ChooseRecordedPartner => _area.Text(26);

    /// <summary>Screen reader name of the choice of partner for a family event.</summary>
    public static string Partner => _area.Text(27);

    /// <summary>Where exactly at the place, such as a grave number.</summary>
    public static string PlaceDetail => _area.Text(28);

    /// <summary>
    /// Placeholder of the place detail field: "Grave number, house, room".
    /// </summary>
    public static string PlaceDetailPlaceholder => _area.Text(29);

    /// <summary>The person's age as recorded at the event.</summary>
    public static string Age => _area.Text(30);

    /// <summary>
    /// Placeholder of the age field. "35 aar" is kept as an example of an age as an old Norwegian
    /// source writes it, and translators are told to keep it.
    /// </summary>
    public static string AgePlaceholder => _area.Text(31);

    /// <summary>The cause of an event, such as the cause of death.</summary>
    public static string Cause => _area.Text(32);

    /// <summary>A source says this did not take place, such as never married. Not for an event found to be wrong.</summary>
    public static string DidNotHappen => _area.Text(33);

    /// <summary>
    /// Tooltip of the did-not-happen mark. This is a source's statement that the event never took
    /// place, not an event found to be wrong.
    /// </summary>
    public static string DidNotHappenTip => _area.Text(34);

    /// <summary>Add a research task about this event, such as a record to find. It is saved on its own.</summary>
    public static string AddTaskTip => _area.Text(35);

    /// <summary>A button that adds a research task.</summary>
    public static string AddTask => _area.Text(36);

    /// <summary>
    /// Error when the chosen partner is the person themselves. name fills {name}.
    /// </summary>
    public static string CannotBeOwnPartner(object name) => _area.Format(37, name);

    /// <summary>
    /// Error when someone added is already a participant. name fills {name}.
    /// </summary>
    public static string AlreadyTakesPart(object name) => _area.Format(38, name);

    /// <summary>type is an event type in lowercase, such as birth.</summary>
    public static string OthersRemoved(object type) => _area.Format(39, type);

    /// <summary>
    /// Says that only the named person can take part in this type of event. name fills {name}.
    /// </summary>
    public static string OnlyTakesPart(object name) => _area.Format(40, name);

    /// <summary>
    /// Help line for an empty choice of partner in a family event.
    /// </summary>
    public static string ChoosePartner => _area.Text(41);

    /// <summary>
    /// Text at index 42: "Search for the partner.", ending with a full stop. It is not the same as
    /// the search box placeholder at 44, which ends in an ellipsis.
    /// </summary>
    public static string SearchPartner => _area.Text(42);

    /// <summary>
    /// Error when a participant has no role yet.
    /// </summary>
    public static string ChooseRoles => _area.Text(43);

    /// <summary>
    /// Placeholder of the partner search box.
    /// </summary>
    public static string SearchPartnerPlaceholder => _area.Text(44);

    /// <summary>
    /// Placeholder of the search box that adds participants.
    /// </summary>
    public static string SearchPeoplePlaceholder => _area.Text(45);

    /// <summary>In place of the name of a family event's partner who is not recorded.</summary>
    public static string PartnerUnknown => _area.Text(46);

    /// <summary>Heading in the menu of event types: the types the tree uses most.</summary>
    public static string MostUsed => _area.Text(47);

    /// <summary>Heading in the menu of event types.</summary>
    public static string FamilyEvents => _area.Text(48);

    /// <summary>Heading in the menu of event types: attributes such as occupation.</summary>
    public static string Facts => _area.Text(49);

    /// <summary>type is a family event type in lowercase, such as marriage.</summary>
    public static string ChooseWhose(object type) => _area.Format(50, type);

    /// <summary>type is an event type, such as Birth.</summary>
    public static string NotFamilyEvent(object type) => _area.Format(51, type);

    /// <summary>
    /// Error when a family event's type is changed to a non-family type.
    /// </summary>
    public static string FamilyStaysFamily => _area.Text(52);

    /// <summary>
    /// Error when a personal event's type is changed to a family type.
    /// </summary>
    public static string PersonalStaysPersonal => _area.Text(53);

    /// <summary>
    /// Error when a family event is moved to a couple other than its own.
    /// </summary>
    public static string CannotMoveToCouple => _area.Text(54);

    /// <summary>
    /// Error when the chosen person is not one of the couple's partners.
    /// </summary>
    public static string NotPartnerInCouple => _area.Text(55);

    /// <summary>
    /// Error when the partner's record no longer exists.
    /// </summary>
    public static string PartnerGone => _area.Text(56);

    /// <summary>type is an event type in lowercase, such as birth.</summary>
    public static string OnlyOneTakesPart(object type) => _area.Format(57, type);

    /// <summary>
    /// Error when a one-principal type has more than one principal. The entry's note gives baptism
    /// as an example of type, in lowercase.
    /// </summary>
    public static string OnlyOnePrincipal(object type) => _area.Format(58, type);

    /// <summary>
    /// Error when a participant is listed twice and already takes part.
    /// </summary>
    public static string ListedTwice => _area.Text(59);

    /// <summary>
    /// Error when a participant's record no longer exists.
    /// </summary>
    public static string ParticipantGone => _area.Text(60);

    /// <summary>
    /// Error when one person has the same role twice.
    /// </summary>
    public static string ListedTwiceSameRole => _area.Text(61);

    /// <summary>
    /// Error when the kind is left empty for a generic type. type is lowercase, such as event or
    /// fact.
    /// </summary>
    public static string SayWhatKind(object type) => _area.Format(62, type);

    /// <summary>
    /// Error when the event being saved no longer exists.
    /// </summary>
    public static string EventGone => _area.Text(63);

    /// <summary>
    /// Error when a shared event is changed from someone who is not its owner.
    /// </summary>
    public static string NotOwnEvent => _area.Text(64);

    /// <summary>
    /// Heading of the media attached to the event.
    /// </summary>
    public static string MediaForEvent => _area.Text(65);

    /// <summary>
    /// Screen reader name of a media item's remove button. item is the item's title or file name.
    /// </summary>
    public static string TakeOffEventNamed(object item) => _area.Format(66, item);

    /// <summary>
    /// Tooltip of the remove button. The media item itself stays, only its link to the event goes.
    /// </summary>
    public static string TakeOffEventTip => _area.Text(67);

    /// <summary>
    /// Tooltip of the import button. It copies the files into the media and links them to the
    /// event.
    /// </summary>
    public static string ImportFilesTip => _area.Text(68);

    /// <summary>Title of the small dialog over the event editor that adds someone not in the tree yet to the event.</summary>
    public static string NewParticipantTitle => _area.Text(69);

    /// <summary>Title of the small dialog over the event editor that adds a family event's partner who is not in the tree yet.</summary>
    public static string NewPartnerTitle => _area.Text(70);

    /// <summary>Beside the name of someone taking part who is not in the tree yet; they are added when the event is saved.</summary>
    public static string NewPersonMark => _area.Text(71);

    /// <summary>Beside the name of someone taking part who is not in the tree yet, with their birth as the source dates it.</summary>
    public static string NewPersonBorn(object date) => _area.Format(72, date);

    /// <summary>Beside the name of someone taking part who is not in the tree yet, with their age as the source writes it.</summary>
    public static string NewPersonAged(object age) => _area.Format(73, age);

    /// <summary>Label of the choice in Add a new person (over the event editor): whether the source gives the birth as a date or an age.</summary>
    public static string Born => _area.Text(74);

    /// <summary>One of the choices under Born in Add a new person: the source gives a year or a full date.</summary>
    public static string BornAsDate => _area.Text(75);

    /// <summary>One of the choices under Born in Add a new person: the source gives the person's age at the event.</summary>
    public static string BornAsAge => _area.Text(76);

    /// <summary>Label of the age field in Add a new person, over the event editor.</summary>
    public static string AgeInSource => _area.Text(77);

    /// <summary>Under the age in Add a new person; born is the calculated birth (cal. 1864), date the event's date.</summary>
    public static string AgeGivesBirth(object born, object date) => _area.Format(78, born, date);

    /// <summary>Under the age in Add a new person, when the event has no date yet.</summary>
    public static string AgeNeedsDate => _area.Text(79);

    /// <summary>Under the age in Add a new person, when what was typed is not read as an age.</summary>
    public static string AgeNotRead => _area.Text(80);

    /// <summary>
    /// Under the age in Add a new person, when the age does not match the event's date.
    /// </summary>
    public static string AgeDoesNotFit => _area.Text(81);

    /// <summary>Label of the birth place field in Add a new person, over the event editor.</summary>
    public static string BirthPlace => _area.Text(82);

    /// <summary>Label of the birth date field in Add a new person, over the event editor.</summary>
    public static string BirthDateShown => _area.Text(83);

    /// <summary>Under the birth date in Add a new person, while no birth date is given.</summary>
    public static string NeedsBirthDate => _area.Text(84);

    /// <summary>Under the birth date in Add a new person, when the birth comes after the event.</summary>
    public static string BirthDateBadStart => _area.Text(85);

    /// <summary>
    /// Keys, defaults and the getters all go by index. The index of a name in the first array must
    /// equal the index of its entry in the second array, and the number the getter passes. Adding a
    /// text in the middle shifts every later index, so each getter after it must change too. Adding
    /// at the end is the safe way.
    /// </summary>
    internal static readonly TextArea _area = new("Events", new[]
    {
        "ThisPerson", "IndividualEvent", "CoupleEvent", "SeveralPrincipals", "OnePrincipal", "Value",
        "WhatKind", "KindOptional", "DescriptorTip",
        "CoordinatesTextOnly", "CoordinatesOnSave", "CoordinatesNone", "CoordinatesFromPlace",
        "CoordinatesLookedUp", "LookupCoordinatesTip",
        "DescriptionPlaceholder",
        "Participants", "ChooseRole", "RoleOf", "Position", "PositionTip", "PositionOf",
        "RolesBecamePositions", "NoRelationshipRoles", "RemoveFromEvent", "AlwaysTakesPart",
        "ChooseRecordedPartner", "Partner",
        "PlaceDetail", "PlaceDetailPlaceholder", "Age", "AgePlaceholder", "Cause",
        "DidNotHappen", "DidNotHappenTip",
        "AddTaskTip", "AddTask", "CannotBeOwnPartner", "AlreadyTakesPart", "OthersRemoved",
        "OnlyTakesPart", "ChoosePartner", "SearchPartner", "ChooseRoles", "SearchPartnerPlaceholder",
        "SearchPeoplePlaceholder", "PartnerUnknown", "MostUsed", "FamilyEvents", "Facts",
        "ChooseWhose", "NotFamilyEvent", "FamilyStaysFamily", "PersonalStaysPersonal",
        "CannotMoveToCouple", "NotPartnerInCouple", "PartnerGone", "OnlyOneTakesPart", "OnlyOnePrincipal",
        "ListedTwice", "ParticipantGone", "ListedTwiceSameRole", "SayWhatKind", "EventGone",
        "NotOwnEvent", "MediaForEvent", "TakeOffEventNamed", "TakeOffEventTip", "ImportFilesTip",
        "NewParticipantTitle", "NewPartnerTitle", "NewPersonMark", "NewPersonBorn", "NewPersonAged",
        "Born", "BornAsDate", "BornAsAge", "AgeInSource", "AgeGivesBirth", "AgeNeedsDate", "AgeNotRead",
        "AgeDoesNotFit", "BirthPlace", "BirthDateShown", "NeedsBirthDate", "BirthDateBadStart"
    }, new TextEntry[]
    {
        new("This person") { Note = "Stands in for the person's name in the event editor when it is not known." },
        new("Individual event") { Note = "Who takes part in an event of this type: one person only." },
        new("Couple event") { Note = "Who takes part in an event of this type: a couple." },
        new("Several principals") { Note = "Who takes part in an event of this type: several people with the main role." },
        new("One principal") { Note = "Who takes part in an event of this type: one person with the main role, and others (witnesses, godparents)." },
        new("Value") { Note = "Label of an event's value field, when the type has no name for it." },

        new("What kind") { Note = "Label of the field that says what kind of event or fact an Event or Fact is (required)." },
        new("Kind (optional)") { Note = "Label of the field that says more exactly what kind of event it is." },
        new("Says more exactly what the event was, such as Urnenedsettelse for a burial")
        {
            Note = "Urnenedsettelse is a Norwegian word (interment of an urn), kept as an example.",
        },

        new("Coordinates come from a place record. This place is text only, so it has none."),
        new("Saving a changed place links the event to the place it is read as, with that place's coordinates."),
        new("The place record has no coordinates."),
        new("From the place record, which every event at the place shares. Look them up to change them, or change them on the Places page."),
        new("Looked up on OpenStreetMap. Saving puts them on the place record, so every event at the place has them."),
        new("Find the place's coordinates on OpenStreetMap. They are saved on the place record, for every event at the place."),
        new("More about this event"),

        new("Participants") { Note = "Heading of the persons taking part in an event." },
        new("Choose a role") { Note = "Shown in an empty choice of role for someone taking part in an event." },
        new("Role of {name}", "name")
        {
            Note = "Screen reader name of the choice of role of a person taking part.",
        },
        new("Position")
        {
            Note = "Placeholder of the field beside someone taking part in a census (or another event with several principals): their position in the household as the source writes it, such as son or servant.",
        },
        new("Position in the household, as the source writes it")
        {
            Note = "Tooltip of the position field beside someone taking part in a census.",
        },
        new("Position of {name}", "name")
        {
            Note = "Screen reader name of the position field of a person taking part.",
        },
        new("Everyone is a principal here: an earlier role such as father or child is now the position. Change it to what the source writes.")
        {
            Note = "Shown in the event editor of a census whose participants had relationship roles, which became positions; saving writes it.",
        },
        new("Everyone in a {event} is a principal: write what the source calls them as their position, not as a role.", "event")
        {
            Note = "An error when a relationship role (father, child) is given in a census or another event of several principals. event is an event type in lower case.",
        },
        new("Remove from the event"),
        new("Always takes part") { Note = "Tooltip of a lock beside the person whose event it is." },
        new("Choose a recorded partner"),
        new("Partner")
        {
            Note = "Screen reader name of the choice of partner for a family event.",
        },
        new("Place detail")
        {
            Note = "Where exactly at the place, such as a grave number.",
        },
        new("Grave number, house, room"),
        new("Age") { Note = "The person's age as recorded at the event." },
        new("As recorded, e.g. 35 aar")
        {
            Note = "35 aar is an age as an old Norwegian source writes it, kept as an example.",
        },
        new("Cause") { Note = "The cause of an event, such as the cause of death." },
        new("Recorded as not having happened"),
        new("A source says this did not take place, such as never married. Not for an event found to be wrong."),
        new("Add a research task about this event, such as a record to find. It is saved on its own."),
        new("Add task…") { Note = "A button that adds a research task." },
        new("{name} cannot be their own partner.", "name"),
        new("{name} already takes part.", "name"),
        new("Only one person takes part in a {type}. The others are removed when you save.", "type")
        {
            Note = "type is an event type in lowercase, such as birth.",
        },
        new("Only {name} takes part in this type of event.", "name"),
        new("Choose a partner, or search for someone else."),
        new("Search for the partner."),
        new("Choose a role for everyone taking part."),
        new("Search for the partner …"),
        new("Search people to add …"),
        new("Partner unknown") { Note = "In place of the name of a family event's partner who is not recorded." },

        new("Most used") { Note = "Heading in the menu of event types: the types the tree uses most." },
        new("Family events") { Note = "Heading in the menu of event types." },
        new("Facts") { Note = "Heading in the menu of event types: attributes such as occupation." },

        new("Choose whose {type} it is.", "type")
        {
            Note = "type is a family event type in lowercase, such as marriage.",
        },
        new("{type} is not a family event.", "type") { Note = "type is an event type, such as Birth." },
        new("A family event can only be changed to another family event."),
        new("A personal event cannot be changed to a family event."),
        new("Moving an event to another couple is not supported."),
        new("The person is not a partner in that couple."),
        new("The partner is not in the database. They may have been deleted."),
        new("Only one person takes part in a {type}.", "type") { Note = "type is an event type in lowercase, such as birth." },
        new("A {type} has only one principal. Give the others another role.", "type")
        {
            Note = "type is an event type in lowercase, such as baptism.",
        },
        new("Someone is listed twice: they already take part in the event."),
        new("Someone taking part is not in the database. They may have been deleted."),
        new("Someone is listed twice with the same role."),
        new("Say what kind of {type} it is.", "type")
        {
            Note = "type is an event type in lowercase, such as event or fact.",
        },
        new("This event is not in the database. It may have been deleted."),
        new("This is not one of the person's own events. Change it from the person whose event it is."),
        new("Media for the event"),
        new("Take {item} off the event", "item")
        {
            Note = "For screen readers; item is a media item's title or file name.",
        },
        new("Take it off the event (it stays in the media)"),
        new("Copy files into the media and add them to the event"),

        new("Add a new person")
        {
            Note = "Title of the small dialog over the event editor that adds someone not in the tree yet to the event.",
        },
        new("Add a new partner")
        {
            Note = "Title of the small dialog over the event editor that adds a family event's partner who is not in the tree yet.",
        },
        new("New")
        {
            Note = "Beside the name of someone taking part who is not in the tree yet; they are added when the event is saved.",
        },
        new("New, b. {date}", "date")
        {
            Note = "Beside the name of someone taking part who is not in the tree yet, with their birth as the source dates it.",
        },
        new("New, age {age}", "age")
        {
            Note = "Beside the name of someone taking part who is not in the tree yet, with their age as the source writes it.",
        },
        new("Born") { Note = "Label of the choice in Add a new person (over the event editor): whether the source gives the birth as a date or an age." },
        new("Date") { Note = "One of the choices under Born in Add a new person: the source gives a year or a full date." },
        new("Age") { Note = "One of the choices under Born in Add a new person: the source gives the person's age at the event." },
        new("Age in the source") { Note = "Label of the age field in Add a new person, over the event editor." },
        new("Born {born}, worked out from the age on {date}.", "born", "date")
        {
            Note = "Under the age in Add a new person; born is the calculated birth (cal. 1864), date the event's date.",
        },
        new("Give the event a date to work out the birth from the age."),
        new("Not read as an age. It is kept on the event as written.")
        {
            Note = "Under the age in Add a new person, when what was typed is not read as an age.",
        },
        new("The age does not fit the event's date."),
        new("Birth place") { Note = "Label of the birth place field in Add a new person, over the event editor." },
        new("Birth date") { Note = "Label of the birth date field in Add a new person, over the event editor." },
        new("Give the birth date as the source gives it (a year is enough), or choose Age."),
        new("The birth date is after the event's date.") { Note = "Under the birth date in Add a new person, when the birth comes after the event." },
    });
}
