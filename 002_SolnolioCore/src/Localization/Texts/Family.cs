namespace Solnolio.Core.Localization.Texts;

/// <summary>Texts used on the family page.</summary>
public static class Family
{
    /// <summary>Tooltip of a person's name on the family page.</summary>
    public static string OpenThisPerson => _area.Text(0);
    /// <summary>Screen-reader name of a link to a person's page; name is the person's name.</summary>
    public static string OpenNamed(object name) => _area.Format(1, name);
    /// <summary>In place of the name of a partner or parent who is not recorded.</summary>
    public static string NotRecorded => _area.Text(2);
    /// <summary>Tooltip of the Add child definition.</summary>
    public static string AddChildTip => _area.Text(3);
    /// <summary>Label of the Add child definition.</summary>
    public static string AddChild => _area.Text(4);
    /// <summary>Tooltip of the Add task definition.</summary>
    public static string AddTaskTip => _area.Text(5);
    /// <summary>Label of the Add task definition.</summary>
    public static string AddTask => _area.Text(6);
    /// <summary>Tooltip of the Show in tree definition.</summary>
    public static string ShowInTreeTip => _area.Text(7);
    /// <summary>Label of the Show in tree definition.</summary>
    public static string ShowInTree => _area.Text(8);
    /// <summary>Heading in capitals before the partners' other families.</summary>
    public static string RelatedFamiliesHeading => _area.Text(9);
    /// <summary>Screen-reader name of the partners' other families.</summary>
    public static string RelatedFamilies => _area.Text(10);
    /// <summary>Tooltip of the Sort by birth date definition.</summary>
    public static string SortByBirthTip => _area.Text(11);
    /// <summary>Label of the Sort by birth date definition.</summary>
    public static string SortByBirth => _area.Text(12);
    /// <summary>Tooltip of the number of children beside a child's own family.</summary>
    public static string ChildCountTip => _area.Text(13);
    /// <summary>Tooltip of the Move handle.</summary>
    public static string MoveTip => _area.Text(14);
    /// <summary>Screen-reader name of the handle that moves a child in the order; name is the child's name.</summary>
    public static string MoveNamed(object name) => _area.Format(15, name);
    /// <summary>Label of the Move up definition.</summary>
    public static string MoveUp => _area.Text(16);
    /// <summary>Label of the Move down definition.</summary>
    public static string MoveDown => _area.Text(17);
    /// <summary>Screen-reader name of a child's own families; name is the child's name.</summary>
    public static string FamiliesOfNamed(object name) => _area.Format(18, name);
    /// <summary>When a family has no children recorded.</summary>
    public static string NoChildren => _area.Text(19);
    /// <summary>Tooltip of the Event info definition.</summary>
    public static string EventInfoTip => _area.Text(20);
    /// <summary>Label of the Event info definition.</summary>
    public static string EventInfo => _area.Text(21);
    /// <summary>Heading in capitals in the Event info menu.</summary>
    public static string ShowAmongEvents => _area.Text(22);
    /// <summary>Tooltip of the National events choice.</summary>
    public static string NationalEventsTip => _area.Text(23);
    /// <summary>Tooltip of the Global events choice.</summary>
    public static string GlobalEventsTip => _area.Text(24);
    /// <summary>Heading in capitals in the Event info menu.</summary>
    public static string ShowWithEachEvent => _area.Text(25);
    /// <summary>Tooltip of the Images choice.</summary>
    public static string EventImagesTip => _area.Text(26);
    /// <summary>Beside an event that is recorded as not having happened.</summary>
    public static string DidNotHappen => _area.Text(27);
    /// <summary>When a family has no events recorded.</summary>
    public static string NoEvents => _area.Text(28);
    /// <summary>Tooltip of the Add note definition.</summary>
    public static string AddNoteTip => _area.Text(29);
    /// <summary>Screen-reader name of the button that adds a note, and the title of the note dialog.</summary>
    public static string AddNote => _area.Text(30);
    /// <summary>Screen-reader name of a note's title; name is the note's title.</summary>
    public static string EditNamed(object name) => _area.Format(31, name);
    /// <summary>A tag on a note that is also on other records.</summary>
    public static string Shared => _area.Text(32);
    /// <summary>When a family card has no notes.</summary>
    public static string NoNotes => _area.Text(33);
    /// <summary>When there are no notes because the family is not a recorded couple.</summary>
    public static string NoNotesNotCouple => _area.Text(34);
    /// <summary>Heading of the family page when there is no family id.</summary>
    public static string StartHeading => _area.Text(35);
    /// <summary>The family page's start view, when the tree has no persons.</summary>
    public static string StartEmptyHeading => _area.Text(36);
    /// <summary>Title of the card with the family's events.</summary>
    public static string SectionEvents => _area.Text(37);
    /// <summary>Title of the card with the family's events on a map.</summary>
    public static string SectionMap => _area.Text(38);
    /// <summary>Title of the card with the family's notes.</summary>
    public static string SectionNotes => _area.Text(39);
    /// <summary>Title of the card with the family's children.</summary>
    public static string SectionChildren => _area.Text(40);
    /// <summary>Title of the card with the media of the family and of its partners and children.</summary>
    public static string SectionMedia => _area.Text(41);
    /// <summary>Screen-reader name of the button that links items from the media library to the family.</summary>
    public static string LinkMedia => _area.Text(42);
    /// <summary>Tooltip of the Link media button.</summary>
    public static string LinkMediaTip => _area.Text(43);
    /// <summary>Screen-reader name of the button that imports files and links them to the family.</summary>
    public static string ImportMedia => _area.Text(44);
    /// <summary>Tooltip of the Import media button.</summary>
    public static string ImportMediaTip => _area.Text(45);
    /// <summary>When the family is not a recorded couple, in place of the import and link buttons.</summary>
    public static string MediaNotCouple => _area.Text(46);
    /// <summary>Tooltip of the button that opens a minimized card; section is the card's title, such as Children.</summary>
    public static string ExpandSection(object section) => _area.Format(47, section);
    /// <summary>Tooltip of the button that minimizes a card to its header; section is the card's title, such as Children.</summary>
    public static string MinimizeSection(object section) => _area.Format(48, section);
    /// <summary>A choice in the Event info menu; count is how many pictures the family's events have.</summary>
    public static string EventImages(object count) => _area.Format(49, count);
    /// <summary>A choice in the Event info menu: each event's description, under the event; count is how many of the family's events have one.</summary>
    public static string EventDescriptions(object count) => _area.Format(50, count);
    /// <summary>Tooltip of the Description choice: the description written in each event, shown under it.</summary>
    public static string EventDescriptionsTip => _area.Text(51);
    /// <summary>A choice in the Event info menu; count is how many there are.</summary>
    public static string NationalEvents(object count) => _area.Format(52, count);
    /// <summary>A choice in the Event info menu; count is how many there are.</summary>
    public static string GlobalEvents(object count) => _area.Format(53, count);
    /// <summary>The names of a family's two partners together.</summary>
    public static string TwoPartners(object first, object second) => _area.Format(54, first, second);
    /// <summary>Title of Add person; first and second are the parents' names.</summary>
    public static string AddChildOfTwo(object first, object second) => _area.Format(55, first, second);
    /// <summary>Title of Add person; name is the parent's name.</summary>
    public static string AddChildOfOne(object name) => _area.Format(56, name);
    /// <summary>Title of the note dialog; kind is the kind of note in lowercase (note, biography, research note ...).</summary>
    public static string EditNoteTitle(object kind) => _area.Format(57, kind);
    /// <summary>kind is the kind of note in lowercase (note, biography, research note ...).</summary>
    public static string DeleteNoteTitle(object kind) => _area.Format(58, kind);
    /// <summary>kind is the kind of note in lowercase; family is the family's title (“Haugen – Strand”).</summary>
    public static string DeleteSharedNote(object kind, object family) => _area.Format(59, kind, family);
    /// <summary>kind is the kind of note in lowercase; family is the family's title (“Haugen – Strand”).</summary>
    public static string DeleteNote(object kind, object family) => _area.Format(60, kind, family);
    /// <summary>When a note cannot be added.</summary>
    public static string NoteNotAdded => _area.Text(61);
    /// <summary>When a note cannot be saved.</summary>
    public static string NoteNotSaved => _area.Text(62);
    /// <summary>name is a person's name.</summary>
    public static string NoFamilyOfPerson(object name) => _area.Format(63, name);
    /// <summary>When the family record is no longer there.</summary>
    public static string FamilyGone => _area.Text(64);
    /// <summary>The name of a partner who is not recorded.</summary>
    public static string UnknownPartnerName => _area.Text(65);
    /// <summary>Tooltip of a partner's other family; name and partner are persons' names.</summary>
    public static string PartnerFamilyWith(object name, object partner) => _area.Format(66, name, partner);
    /// <summary>Tooltip of a partner's other family; name is a person's name.</summary>
    public static string PartnerFamilyWithUnknown(object name) => _area.Format(67, name);
    /// <summary>Beside a child: the child's family with a partner who is not recorded.</summary>
    public static string UnknownPartner => _area.Text(68);
    /// <summary>child and partner are persons' names.</summary>
    public static string OpenChildFamily(object child, object partner) => _area.Format(69, child, partner);
    /// <summary>child is a person's name.</summary>
    public static string OpenChildFamilyUnknown(object child) => _area.Format(70, child);
    /// <summary>About a note that is also on other records.</summary>
    public static string SharedWith(long count) => _area.Format(71, count);
    /// <summary>Title of a partner's event on the family page, followed by the partner's name as a link: “Birth of Ole Olsen”. type is the event type.</summary>
    public static string EventOfPartner(object type) => _area.Format(72, type);
    /// <summary>Title of a child's event on the family page, followed by the child's name as a link: “Birth of daughter Eva Haugen”. type is the event type; kin is what the child is to the family (daughter, adopted son, foster child).</summary>
    public static string EventOfChild(object type, object kin) => _area.Format(73, type, kin);
    /// <summary>Between two names in an event's title: “Marriage of son Tor Haugen and Anita Ruud”.</summary>
    public static string And => _area.Text(74);
    /// <summary>Under a child not linked by birth to both partners: “Stepchild of Ole Olsen”. link is the kind of link with a capital first letter; name is the partner's name.</summary>
    public static string LinkOfPartner(object link, object name) => _area.Format(75, link, name);
    /// <summary>In place of the link under a child.</summary>
    public static string UncertainLink => _area.Text(76);
    /// <summary>Above a parent's name on the family page, in capitals, when the parents are not recorded as a couple.</summary>
    public static string RoleFather => _area.Text(77);
    /// <summary>Above a parent's name on the family page, in capitals, when the parents are not recorded as a couple.</summary>
    public static string RoleMother => _area.Text(78);
    /// <summary>Above a parent's name on the family page, in capitals, when the parents are not recorded as a couple and the sex is not known.</summary>
    public static string RoleParent => _area.Text(79);
    /// <summary>In place of the name of a person whose name is not known yet.</summary>
    public static string ThisPerson => _area.Text(80);
    /// <summary>A date as the source words it, in quotes; words is that text.</summary>
    public static string QuotedWords(object words) => _area.Format(81, words);
    /// <summary>A partner's role in an engagement, a divorce or an annulment.</summary>
    public static string CoupleRolePartner => _area.Text(82);
    /// <summary>A partner's role in a marriage (or banns, contract, licence, settlement) when both have the same sex or either is not known.</summary>
    public static string CoupleRoleSpouse => _area.Text(83);
    /// <summary>A man's role in a marriage (or banns, contract, licence, settlement).</summary>
    public static string CoupleRoleGroom => _area.Text(84);
    /// <summary>A woman's role in a marriage (or banns, contract, licence, settlement).</summary>
    public static string CoupleRoleBride => _area.Text(85);
    /// <summary>When the order of the children contradicts their birth dates.</summary>
    public static string ChildOrderContradicts => _area.Text(86);
    /// <summary>When the order could not be changed.</summary>
    public static string OrderNotChanged => _area.Text(87);
    /// <summary>When the children could not be sorted.</summary>
    public static string ChildrenNotSorted => _area.Text(88);
    /// <summary>A choice in the Event info menu; count is how many there are.</summary>
    public static string OwnHistoricalEvents(object count) => _area.Format(89, count);
    /// <summary>Tooltip of the Your historical events choice.</summary>
    public static string OwnHistoricalEventsTip => _area.Text(90);
    /// <summary>Title of Add person; first and second are the parents' names.</summary>
    public static string AddSonOfTwo(object first, object second) => _area.Format(91, first, second);
    /// <summary>Title of Add person; name is the parent's name.</summary>
    public static string AddSonOfOne(object name) => _area.Format(92, name);
    /// <summary>Title of Add person; first and second are the parents' names.</summary>
    public static string AddDaughterOfTwo(object first, object second) => _area.Format(93, first, second);
    /// <summary>Title of Add person; name is the parent's name.</summary>
    public static string AddDaughterOfOne(object name) => _area.Format(94, name);

    internal static readonly TextArea _area = new(
        "Family",
        new[] { "OpenThisPerson", "OpenNamed", "NotRecorded", "AddChildTip", "AddChild", "AddTaskTip", "AddTask", "ShowInTreeTip", "ShowInTree", "RelatedFamiliesHeading", "RelatedFamilies", "SortByBirthTip", "SortByBirth", "ChildCountTip", "MoveTip", "MoveNamed", "MoveUp", "MoveDown", "FamiliesOfNamed", "NoChildren", "EventInfoTip", "EventInfo", "ShowAmongEvents", "NationalEventsTip", "GlobalEventsTip", "ShowWithEachEvent", "EventImagesTip", "DidNotHappen", "NoEvents", "AddNoteTip", "AddNote", "EditNamed", "Shared", "NoNotes", "NoNotesNotCouple", "StartHeading", "StartEmptyHeading", "SectionEvents", "SectionMap", "SectionNotes", "SectionChildren", "SectionMedia", "LinkMedia", "LinkMediaTip", "ImportMedia", "ImportMediaTip", "MediaNotCouple", "ExpandSection", "MinimizeSection", "EventImages", "EventDescriptions", "EventDescriptionsTip", "NationalEvents", "GlobalEvents", "TwoPartners", "AddChildOfTwo", "AddChildOfOne", "EditNoteTitle", "DeleteNoteTitle", "DeleteSharedNote", "DeleteNote", "NoteNotAdded", "NoteNotSaved", "NoFamilyOfPerson", "FamilyGone", "UnknownPartnerName", "PartnerFamilyWith", "PartnerFamilyWithUnknown", "UnknownPartner", "OpenChildFamily", "OpenChildFamilyUnknown", "SharedWith", "EventOfPartner", "EventOfChild", "And", "LinkOfPartner", "UncertainLink", "RoleFather", "RoleMother", "RoleParent", "ThisPerson", "QuotedWords", "CoupleRolePartner", "CoupleRoleSpouse", "CoupleRoleGroom", "CoupleRoleBride", "ChildOrderContradicts", "OrderNotChanged", "ChildrenNotSorted", "OwnHistoricalEvents", "OwnHistoricalEventsTip", "AddSonOfTwo", "AddSonOfOne", "AddDaughterOfTwo", "AddDaughterOfOne" },
        new[]
        {
            new TextEntry("Open this person") { Note = "Tooltip of a person's name on the family page." },
            new TextEntry("Open {name}", new[] { "name" }) { Note = "Screen-reader name of a link to a person's page; name is the person's name." },
            new TextEntry("Not recorded") { Note = "In place of the name of a partner or parent who is not recorded." },
            new TextEntry("Add a child of this family"),
            new TextEntry("Add child"),
            new TextEntry("Add a research task about this family, such as a marriage record to find"),
            new TextEntry("Add task") { Note = "Button that adds a research task about the family." },
            new TextEntry("Show this family in the family tree"),
            new TextEntry("Tree") { Note = "Button that shows the family in the family tree." },
            new TextEntry("RELATED FAMILIES") { Note = "Heading in capitals before the partners' other families." },
            new TextEntry("Related families") { Note = "Screen-reader name of the partners' other families." },
            new TextEntry("Take the recorded order away and sort the children by birth date"),
            new TextEntry("Sort by birth date"),
            new TextEntry("Children") { Note = "Tooltip of the number of children beside a child's own family." },
            new TextEntry("Drag to change the order, or click for more"),
            new TextEntry("Move {name}", new[] { "name" }) { Note = "Screen-reader name of the handle that moves a child in the order; name is the child's name." },
            new TextEntry("Move up"),
            new TextEntry("Move down"),
            new TextEntry("Families of {name}", new[] { "name" }) { Note = "Screen-reader name of a child's own families; name is the child's name." },
            new TextEntry("No children recorded."),
            new TextEntry("Show national and global events among this family's events, and the events' images"),
            new TextEntry("Event info") { Note = "Button that opens a menu of what is shown among and with the family's events." },
            new TextEntry("SHOW AMONG THE EVENTS") { Note = "Heading in capitals in the Event info menu." },
            new TextEntry("Big events in the countries the partners lived in at the time, such as the end of the union with Sweden"),
            new TextEntry("Events that touched the whole world during the partners' lives, such as the world wars and the Spanish flu"),
            new TextEntry("SHOW WITH EACH EVENT") { Note = "Heading in capitals in the Event info menu." },
            new TextEntry("Pictures linked to each event or to its source citations. Without this, a small mark says how many an event has."),
            new TextEntry("Recorded as not having happened"),
            new TextEntry("No events recorded."),
            new TextEntry("Add a note to this family"),
            new TextEntry("Add note") { Note = "Screen-reader name of the button that adds a note, and the title of the note dialog." },
            new TextEntry("Edit {name}", new[] { "name" }) { Note = "Screen-reader name of a note's title; name is the note's title." },
            new TextEntry("Shared") { Note = "A tag on a note that is also on other records." },
            new TextEntry("No notes."),
            new TextEntry("Not a recorded couple, so no family notes."),
            new TextEntry("Which family do you want to look at?"),
            new TextEntry("No families in this tree yet") { Note = "The family page's start view, when the tree has no persons." },
            new TextEntry("Family events") { Note = "Title of the card with the family's events." },
            new TextEntry("Map") { Note = "Title of the card with the family's events on a map." },
            new TextEntry("Notes") { Note = "Title of the card with the family's notes." },
            new TextEntry("Children") { Note = "Title of the card with the family's children." },
            new TextEntry("Media") { Note = "Title of the card with the media of the family and of its partners and children." },
            new TextEntry("Link media") { Note = "Screen-reader name of the button that links items from the media library to the family." },
            new TextEntry("Link items from the media library to this family"),
            new TextEntry("Import media") { Note = "Screen-reader name of the button that imports files and links them to the family." },
            new TextEntry("Import photos or documents and link them to this family"),
            new TextEntry("Not a recorded couple, so link media to each parent."),
            new TextEntry("Expand {section}", new[] { "section" }) { Note = "Tooltip of the button that opens a minimized card; section is the card's title, such as Children." },
            new TextEntry("Minimize {section}", new[] { "section" }) { Note = "Tooltip of the button that minimizes a card to its header; section is the card's title, such as Children." },
            new TextEntry("Images ({count})", new[] { "count" }) { Note = "A choice in the Event info menu; count is how many pictures the family's events have." },
            new TextEntry("Description ({count})", new[] { "count" }) { Note = "A choice in the Event info menu: each event's description, under the event; count is how many of the family's events have one." },
            new TextEntry("The description written in each event, shown under it"),
            new TextEntry("National events ({count})", new[] { "count" }) { Note = "A choice in the Event info menu; count is how many there are." },
            new TextEntry("Global events ({count})", new[] { "count" }) { Note = "A choice in the Event info menu; count is how many there are." },
            new TextEntry("{first} and {second}", new[] { "first", "second" }) { Note = "The names of a family's two partners together." },
            new TextEntry("Add child of {first} and {second}", new[] { "first", "second" }) { Note = "Title of Add person; first and second are the parents' names." },
            new TextEntry("Add child of {name}", new[] { "name" }) { Note = "Title of Add person; name is the parent's name." },
            new TextEntry("Edit {kind}", new[] { "kind" }) { Note = "Title of the note dialog; kind is the kind of note in lowercase (note, biography, research note ...)." },
            new TextEntry("Delete {kind}?", new[] { "kind" }) { Note = "kind is the kind of note in lowercase (note, biography, research note ...)." },
            new TextEntry("The {kind} will be removed from the family {family}. The other records it is on keep it.", new[] { "kind", "family" }) { Note = "kind is the kind of note in lowercase; family is the family's title (“Haugen – Strand”)." },
            new TextEntry("The {kind} of the family {family} will be deleted.", new[] { "kind", "family" }) { Note = "kind is the kind of note in lowercase; family is the family's title (“Haugen – Strand”)." },
            new TextEntry("The note could not be added"),
            new TextEntry("The note could not be saved"),
            new TextEntry("{name} has no partner or children recorded.", new[] { "name" }) { Note = "name is a person's name." },
            new TextEntry("This family is not in the database. It may have been deleted."),
            new TextEntry("Unknown") { Note = "The name of a partner who is not recorded." },
            new TextEntry("{name}'s family with {partner}", new[] { "name", "partner" }) { Note = "Tooltip of a partner's other family; name and partner are persons' names." },
            new TextEntry("{name}'s family with an unknown partner", new[] { "name" }) { Note = "Tooltip of a partner's other family; name is a person's name." },
            new TextEntry("Unknown partner") { Note = "Beside a child: the child's family with a partner who is not recorded." },
            new TextEntry("Open the family of {child} and {partner}", new[] { "child", "partner" }) { Note = "child and partner are persons' names." },
            new TextEntry("Open the family of {child} and an unknown partner", new[] { "child" }) { Note = "child is a person's name." },
            TextEntry.Plural("Shared with {count} other record", "Shared with {count} other records", new[] { "count" }, "About a note that is also on other records."),
            new TextEntry("{type} of", new[] { "type" }) { Note = "Title of a partner's event on the family page, followed by the partner's name as a link: “Birth of Ole Olsen”. type is the event type." },
            new TextEntry("{type} of {kin}", new[] { "type", "kin" }) { Note = "Title of a child's event on the family page, followed by the child's name as a link: “Birth of daughter Eva Haugen”. type is the event type; kin is what the child is to the family (daughter, adopted son, foster child)." },
            new TextEntry("and") { Note = "Between two names in an event's title: “Marriage of son Tor Haugen and Anita Ruud”." },
            new TextEntry("{link} of {name}", new[] { "link", "name" }) { Note = "Under a child not linked by birth to both partners: “Stepchild of Ole Olsen”. link is the kind of link with a capital first letter; name is the partner's name." },
            new TextEntry("Uncertain link"),
            new TextEntry("FATHER") { Note = "Above a parent's name on the family page, in capitals, when the parents are not recorded as a couple." },
            new TextEntry("MOTHER") { Note = "Above a parent's name on the family page, in capitals, when the parents are not recorded as a couple." },
            new TextEntry("PARENT") { Note = "Above a parent's name on the family page, in capitals, when the parents are not recorded as a couple and the sex is not known." },
            new TextEntry("This person") { Note = "In place of the name of a person whose name is not known yet." },
            new TextEntry("“{words}”", new[] { "words" }) { Note = "A date as the source words it, in quotes; words is that text." },
            new TextEntry("Partner") { Note = "A partner's role in an engagement, a divorce or an annulment." },
            new TextEntry("Spouse") { Note = "A partner's role in a marriage (or banns, contract, licence, settlement) when both have the same sex or either is not known." },
            new TextEntry("Groom") { Note = "A man's role in a marriage (or banns, contract, licence, settlement)." },
            new TextEntry("Bride") { Note = "A woman's role in a marriage (or banns, contract, licence, settlement)." },
            new TextEntry("The order of the children disagrees with their birth dates."),
            new TextEntry("The order could not be changed"),
            new TextEntry("The children could not be sorted"),
            new TextEntry("Your historical events ({count})", new[] { "count" }) { Note = "A choice in the Event info menu; count is how many there are." },
            new TextEntry("The historical events you have added yourself (Tools > Historical events) that happened where the partners were"),
            new TextEntry("Add son of {first} and {second}", new[] { "first", "second" }) { Note = "Title of Add person; first and second are the parents' names." },
            new TextEntry("Add son of {name}", new[] { "name" }) { Note = "Title of Add person; name is the parent's name." },
            new TextEntry("Add daughter of {first} and {second}", new[] { "first", "second" }) { Note = "Title of Add person; first and second are the parents' names." },
            new TextEntry("Add daughter of {name}", new[] { "name" }) { Note = "Title of Add person; name is the parent's name." },
        });
}
