/*
 * Supplies the texts shown on the person page, built as one TextArea called "Person" from two
 * parallel lists: the keys, and the entries with their English wording, placeholder names and
 * optional notes. The static members below are thin wrappers that hand that area a position. Plain
 * texts go through Text; texts with placeholders go through Format, with their arguments in the
 * order of the entry's placeholder list. The position is the only link between a member, its key
 * and its entry, so all three must stay in the same order. Here both lists hold 314 items and the
 * members use positions 0 through 313. No member keeps state of its own; each read goes back to
 * the shared area.
 */
namespace Solnolio.Core.Localization.Texts
{
    using System;
    using Solnolio.Core.Localization;

    /// <summary>User-facing texts of the person page.</summary>
    public static class Person
    {
        /// <summary>
        /// Built once by the static field initializer, before any member of the class reads it, and
        /// shared by all of them. The first list holds the keys and the second the entries, matched
        /// by position: key 0 "TabOverview" pairs with entry 0 "Overview", and key 313
        /// "AddSisterOf" with entry 313 "Add sister of {name}". Inserting an item in one list
        /// shifts every later pairing and every later index used below. So a new text goes at the
        /// end of both lists, with a new member using the next index, 314. Entries made with
        /// TextEntry.Plural carry a singular and a plural wording instead of one.
        /// </summary>
        internal static readonly TextArea _area = new TextArea("Person", [
            "TabOverview",
            "TabResearch",
            "SectionTimeline",
            "SectionNames",
            "SectionTasks",
            "SectionMap",
            "ExpandSection",
            "MinimizeSection",
            "MoveSection",
            "SectionHandleTip",
            "MoveUp",
            "MoveDown",
            "PlaceBesideAbove",
            "SwapSides",
            "MakeEqualWidth",
            "Hide",
            "PartOfRecord",
            "Layout",
            "LayoutTip",
            "LayoutHelp",
            "ResetLayout",
            "ResetLayoutTip",
            "AllSectionsHidden",
            "ShowOnOverviewHeading",
            "StartHeading",
            "StartEmptyHeading",
            "AddFirstPerson",
            "NotInDatabase",
            "Unnamed",
            "TheHomePerson",
            "Born",
            "BornOn",
            "BaptizedOn",
            "Died",
            "DiedOn",
            "BuriedOn",
            "AgeAtDeath",
            "AgeAtDeathAbout",
            "AgeAtDeathInfant",
            "AgeToday",
            "AgeTodayAbout",
            "AgeTodayInfant",
            "PrivateBadge",
            "PrivateTip",
            "LockedBadge",
            "LockedTip",
            "Protection",
            "PrivateOption",
            "PrivateHelp",
            "LockedOption",
            "LockedHelp",
            "LivingMarkedTip",
            "LivingTreatedTip",
            "You",
            "YouTip",
            "HomePerson",
            "HomePersonTip",
            "HomeTipChosen",
            "HomeTipYou",
            "MakeHomeTip",
            "ThisIsMe",
            "MeTip",
            "MeTipYou",
            "PinTip",
            "Pinned",
            "KinOf",
            "PartnerOf",
            "PartnerOfKin",
            "PartnerOfKinNamed",
            "KinOfPartner",
            "KinOfPartnerNamed",
            "InLawOf",
            "NoKnownRelationship",
            "KinLines",
            "KinChallenged",
            "KinMore",
            "ListAnd",
            "EditPersonTip",
            "ShowInTreeTip",
            "AddRelative",
            "AddRelativeTip",
            "PictureTip",
            "PictureOf",
            "ChoosePicture",
            "ChoosePictureTitle",
            "ChoosePictureTip",
            "MarkSquareAgain",
            "RemovePicture",
            "UseAsPicture",
            "PictureNotRemoved",
            "PictureNotSet",
            "NoPictureTitle",
            "NoPictureMessage",
            "ResearchScore",
            "QuickActions",
            "Locked",
            "TwoBirthParentsRecorded",
            "BirthFatherRecorded",
            "BirthMotherRecorded",
            "AddFather",
            "AddFatherTip",
            "AddMother",
            "AddMotherTip",
            "AddPartner",
            "AddPartnerTip",
            "AddChildWith",
            "AddChildWithTip",
            "AddChildOtherParentUnknown",
            "AddChild",
            "AddChildTip",
            "AddSibling",
            "AddSiblingTip",
            "LinkToSomeone",
            "LinkToSomeoneTip",
            "AddFatherOf",
            "AddMotherOf",
            "AddPartnerOf",
            "AddSiblingOf",
            "AddChildOf",
            "AddChildOfBoth",
            "LinkPersonTitle",
            "LinkPersonIntro",
            "OtherParentOfChild",
            "OtherParentOfChildren",
            "OtherParentIntro",
            "AddOtherParentOfChild",
            "AddOtherParentOfChildren",
            "PersonalSourceNotMade",
            "EditPersonTitle",
            "PersonNotSaved",
            "DeletePersonTitle",
            "DeletePersonMessage",
            "PersonNotDeleted",
            "EditTitle",
            "DeleteTitle",
            "AddNameTitle",
            "AddNameTip",
            "EditNameNamed",
            "Preferred",
            "PreferredTip",
            "NoNames",
            "AsRecorded",
            "Variant",
            "NameNotOpened",
            "NameNotAdded",
            "NameNotSaved",
            "NameNotDeleted",
            "DeleteNameMessage",
            "AddEventTitle",
            "AddEventTip",
            "EditEventNamed",
            "EventInfo",
            "EventInfoTip",
            "ShowAmongEventsHeading",
            "ShowWithEachEventHeading",
            "FamilyEventsCount",
            "FamilyEventsTip",
            "NationalEventsCount",
            "NationalEventsTip",
            "GlobalEventsCount",
            "GlobalEventsTip",
            "EventImagesCount",
            "EventImagesTip",
            "EventDescriptionsCount",
            "EventDescriptionsTip",
            "Filter",
            "OverviewFilterTip",
            "OthersEvents",
            "OthersEventsTip",
            "OverviewFilterHelp",
            "ShowAllTypes",
            "ShowAllTypesTip",
            "DefaultTypes",
            "DefaultTypesTip",
            "OtherEvents",
            "OtherFacts",
            "Table",
            "Timeline",
            "TableOrTimeline",
            "EventCountOf",
            "NoEventsRecorded",
            "NoEventsOfChosenTypes",
            "MoreEventsOnTab",
            "OpenEventsTabTip",
            "NoDatedEvents",
            "DidNotHappen",
            "OthersWith",
            "WithOthers",
            "LeadOf",
            "LeadTo",
            "LeadFrom",
            "LeadWith",
            "LeadAnd",
            "RecordedAge",
            "EventOfPerson",
            "EventOfRelative",
            "WithPartner",
            "WithUnknownPartner",
            "Quoted",
            "EventNotOpened",
            "EventNotAdded",
            "EventNotSaved",
            "EventNotDeleted",
            "DeleteEventMessage",
            "CiteTitle",
            "CiteEventTip",
            "ShowCitationsTip",
            "NoSource",
            "CitedCount",
            "Images",
            "OpenImageNamed",
            "ImageFromCitation",
            "ImageFromCitationPage",
            "UnknownSource",
            "EventImagesMark",
            "NothingCited",
            "EditCitationTip",
            "EditCitationOf",
            "EditCitationNamed",
            "ToggleCitationsTip",
            "ToggleCitationsOf",
            "OpenCitationLinkOf",
            "OpenCitationLinkNamed",
            "OpenWebLink",
            "OpenOneOfWebLinks",
            "WebLinkMenuItem",
            "NoPageOrDate",
            "CitationCount",
            "FactCount",
            "SourceCitationsTip",
            "CitationFactsTip",
            "Supports",
            "Partnership",
            "Parents",
            "CitationNotAdded",
            "CitationNotOpened",
            "CitationMissing",
            "AddNoteTitle",
            "AddNoteTip",
            "EditNoteNamed",
            "Shared",
            "NoNotes",
            "SharedWithRecords",
            "NoteForTasks",
            "NoteNotAdded",
            "NoteNotSaved",
            "NoteNotDeleted",
            "DeleteNoteMessage",
            "RemoveSharedNoteMessage",
            "AddResearchTask",
            "AddTaskTip",
            "OpenTaskTip",
            "OpenTaskNamed",
            "LooksResolved",
            "LooksResolvedTip",
            "LooksResolvedNamed",
            "NoTasks",
            "SuggestionCount",
            "SuggestionsTip",
            "ToggleSuggestions",
            "TaskButton",
            "AddSuggestionTip",
            "AddSuggestionNamed",
            "DismissTip",
            "DismissNamed",
            "LinkMedia",
            "LinkMediaTip",
            "LinkButton",
            "ImportMedia",
            "ImportMediaTip",
            "Path",
            "PathName",
            "PathTip",
            "Relationships",
            "ShowRelationships",
            "ShowRelationshipsTip",
            "CollapseRelationships",
            "ParentsHeading",
            "SiblingsHeading",
            "PartnersAndChildrenHeading",
            "NoParents",
            "NoSiblings",
            "NoPartners",
            "OpenThisPerson",
            "OpenPersonNamed",
            "EditLinkTip",
            "EditLinkTo",
            "ReorderChildTip",
            "MoveChild",
            "SortByBirthDate",
            "LinkOtherParent",
            "LinkOtherParentEllipsis",
            "LinkOtherParentTip",
            "NotRecordedAsCouple",
            "OtherParentNotRecorded",
            "PartnerUnknown",
            "AdoptiveSibling",
            "HalfSibling",
            "FullOrHalfUnknown",
            "ChallengedLink",
            "OwnHistoricalEventsCount",
            "OwnHistoricalEventsTip",
            "Son",
            "Daughter",
            "ChildOfUnknownSex",
            "Brother",
            "Sister",
            "SiblingOfUnknownSex",
            "AddSonOf",
            "AddDaughterOf",
            "AddSonOfBoth",
            "AddDaughterOfBoth",
            "AddBrotherOf",
            "AddSisterOf"
        ],
        [
            new("Overview")
                { Note = "A tab of the person page: a summary of everything about the person." },
            new("Research")
                { Note = "A tab of the person page: research tasks about the person." },
            new("Life timeline")
                { Note = "A section of the person page: the person's major events on a line." },
            new("Names")
                { Note = "A section of the person page: the person's names." },
            new("Research tasks"),
            new("Map")
                { Note = "A section of the person page: the person's events on a map." },
            new("Expand {section}", ["section"])
                { Note = "The button that opens a minimized section; section is its title (Events)." },
            new("Minimize {section}", ["section"])
                { Note = "The button that folds a section to its header; section is its title (Events)." },
            new("Move {section} or hide it", ["section"])
                { Note = "A section's handle, for screen readers; section is its title." },
            new("Drag to move, or click for more"),
            new("Move up"),
            new("Move down"),
            new("Place beside the section above"),
            new("Swap sides"),
            new("Make equal width"),
            new("Hide") { Note = "Hides a section of the overview." },
            new("Part of the record")
                { Note = "The tabs of the person page, for screen readers." },
            new("Layout")
                { Note = "A button: which sections the overview shows, and where." },
            new("Choose what the overview shows"),
            new("Drag a section by its handle to move it."),
            new("Reset layout"),
            new("Show only names, events and the map, one below the other"),
            new("Every section is hidden. Choose what to show from Layout."),
            new("SHOW ON THE OVERVIEW")
                { Note = "A heading in a menu, in capitals as the other menu headings." },
            new("Who do you want to look at?"),
            new("No one in this tree yet")
                { Note = "The person page's and the family tree's start view, when the tree has no persons." },
            new("Add the first person")
                { Note = "A button on the person, family and family tree pages' start view, when the tree has no persons." },
            new("This person is not in the database. They may have been deleted."),
            new("(unnamed)")
                { Note = "A person with no name, in research tasks." },
            new("the home person")
                { Note = "In \"No known relationship to the home person\", when the home person's name cannot be read." },
            new("Born")
                { Note = "Under the name: where the person was born, when the date is not known." },
            new("Born {date}", ["date"])
                { Note = "Under the name; date is a date or a year (Born 12 May 1847)." },
            new("Baptized {date}", ["date"])
                { Note = "Under the name, when the baptism stands in for an unknown birth." },
            new("Died")
                { Note = "Under the name: where the person died, when the date is not known." },
            new("Died {date}", ["date"])
                { Note = "Under the name; date is a date or a year." },
            new("Buried {date}", ["date"])
                { Note = "Under the name, when the burial stands in for an unknown death." },
            new("Age at death: {age}", ["age"])
                { Note = "Under the name, after the death; age is a number of years." },
            new("Age at death: about {age}", ["age"])
                { Note = "Under the name, after the death, when the dates allow more than one age." },
            new("Age at death: under a year")
                { Note = "Under the name, after the death, for a child who died before their first birthday." },
            new("Age today: {age}", ["age"])
                { Note = "Under the name of a living person; age is a number of years." },
            new("Age today: about {age}", ["age"])
                { Note = "Under the name of a living person, when the birth date allows more than one age." },
            new("Age today: under a year")
                { Note = "Under the name of a living person not yet a year old." },
            new("Private")
                { Note = "A label beside the name of a person marked private." },
            new("Marked as private: GEDCOM exports write only the name, sex and family links, as for a living person."),
            new("Locked")
                { Note = "A label beside the name of a person marked locked (not to be edited)." },
            new("Locked: nothing about this person can be changed until they are unlocked."),
            new("Privacy and locking")
                { Note = "The header button (a padlock) that opens the menu to mark a person private or lock them." },
            new("Private")
                { Note = "A check box in the privacy and locking menu." },
            new("Exports show only the name, sex and family links."),
            new("Locked")
                { Note = "A check box in the privacy and locking menu." },
            new("Nothing can be changed until unlocked."),
            new("Marked as living. Data on living persons is personal data under GDPR."),
            new("No death recorded and born less than {years} years ago, so treated as living. Data on living persons is personal data under GDPR.", ["years"])
                { Note = "years is the living-person rule's number of years (110)." },
            new("You")
                { Note = "A label beside the name of the person the user marked as themself." },
            new("You marked this person as yourself (This is me)"),
            new("Home person"),
            new("The home person: lines and blood relatives are marked from here"),
            new("The home person: lines and blood relatives are marked from here. Click to go back to yourself."),
            new("The home person (you): lines and blood relatives are marked from here"),
            new("Make this the home person: lines and blood relatives are marked from here"),
            new("This is me"),
            new("This is me: mark yourself, to cite your own knowledge quickly"),
            new("This is you. Click if it is not."),
            new("Pin to the top of the list of people"),
            new("Pinned")
                { Note = "The star button that pins a person to the list of people, for screen readers." },
            new("{kin} of {home}", ["kin", "home"])
                { Note = "Under the name: what the person is to the home person. kin is a relationship (second cousin once removed), home the home person's name." },
            new("Partner of {home}", ["home"])
                { Note = "Under the name; home is the home person's name." },
            new("Partner of {home}'s {kin}", ["home", "kin"])
                { Note = "Under the name; kin is a relationship (first cousin)." },
            new("Partner of {home}'s {kin} {name}", ["home", "kin", "name"])
                { Note = "Under the name; kin is a relationship (first cousin), name that relative's name." },
            new("{kin} of {home}'s partner", ["kin", "home"])
                { Note = "Under the name: a relative of the home person's partner. kin is what the person is to that partner (father), home the home person's name." },
            new("{kin} of {home}'s partner {name}", ["kin", "home", "name"])
                { Note = "Under the name: a relative of the home person's partner. kin is what the person is to that partner (father), name the partner's name." },
            new("{kin} of {home}, through {name}", ["kin", "home", "name"])
                { Note = "Under the name: an in-law of the home person. kin is the in-law word (father-in-law), name the partner or relative it goes through." },
            new("No known relationship to {home}", ["home"])
                { Note = "Under the name; home is the home person's name." },
            TextEntry.Plural("{kin} ({count} line)", "{kin} ({count} lines)",
                ["kin", "count"],
                "A relationship found through more than one line of descent (pedigree collapse)."),
            new("{kin} (through a challenged link)", ["kin"])
                { Note = "A relationship found through a parent/child link someone doubts." },
            new("more")
                { Note = "The last in a list of relationships when there are more than are shown." },
            new("{list} and {last}", ["list", "last"])
                { Note = "The end of a list: list is the items before the last, separated by commas." },
            new("Change sex or living status, or delete this person"),
            new("Show this person in the family tree"),
            new("Add a relative"),
            new("Add a relative of this person"),
            new("Picture")
                { Note = "The person's picture, a button that opens its menu." },
            new("Picture of {name}", ["name"])
                { Note = "A dialog's title and the picture button's name for screen readers." },
            new("Choose picture…"),
            new("Choose a picture of {name}", ["name"]),
            new("Choose a photo of the person from the media library and mark their face in it."),
            new("Mark the square again…")
                { Note = "Choose again the part of the photo that shows the person." },
            new("Remove picture"),
            new("Use as picture"),
            new("The picture could not be removed"),
            new("The picture could not be set"),
            new("This item has no picture"),
            new("Only a photo or a scan the app can show can be a person's picture."),
            new("Research score"),
            new("Quick actions"),
            new("This person is locked."),
            new("Two birth parents are already recorded."),
            new("A birth father is already recorded."),
            new("A birth mother is already recorded."),
            new("Add father"),
            new("Add a new person as this person's father"),
            new("Add mother"),
            new("Add a new person as this person's mother"),
            new("Add partner"),
            new("Add a new person as this person's partner"),
            new("Add child with {name}", ["name"])
                { Note = "name is a partner's or co-parent's name." },
            new("Add a new person as a child of this person and {name}", ["name"]),
            new("Add child, other parent unknown"),
            new("Add child"),
            new("Add a new person as this person's child"),
            new("Add sibling"),
            new("Add a new person as this person's full sibling, sharing their parents"),
            new("Link to someone in the tree"),
            new("Link a parent, child, partner or sibling who is already in the tree to this person"),
            new("Add father of {name}", ["name"])
                { Note = "The title of Add person." },
            new("Add mother of {name}", ["name"])
                { Note = "The title of Add person." },
            new("Add partner of {name}", ["name"])
                { Note = "The title of Add person." },
            new("Add sibling of {name}", ["name"])
                { Note = "The title of Add person." },
            new("Add child of {name}", ["name"])
                { Note = "The title of Add person." },
            new("Add child of {name} and {other}", ["name", "other"])
                { Note = "The title of Add person; name and other are the two parents." },
            new("Link {name} to someone in the tree", ["name"]),
            new("Find each relative in the tree, then choose how they are related."),
            new("Other parent of {child}", ["child"])
                { Note = "A dialog's title; child is the child's name." },
            new("Other parent of {name}'s children", ["name"])
                { Note = "A dialog's title; name is the person's name." },
            new("Choose who in the tree is the other parent, with {name}.", ["name"]),
            new("Add other parent of {child}", ["child"])
                { Note = "The title of Add person." },
            new("Add other parent of {name}'s children", ["name"])
                { Note = "The title of Add person." },
            new("Your personal knowledge source could not be made"),
            new("Edit {name}", ["name"])
                { Note = "The title of the Edit person dialog." },
            new("The person could not be saved"),
            new("Delete {name}?", ["name"]),
            new("{name} will be deleted with their names, their own events, and their links to parents, partners and children. Events, couples and notes shared with others stay for them.", ["name"]),
            new("The person could not be deleted"),
            new("Edit {what}", ["what"])
                { Note = "A dialog's title; what is a kind of name, note or event in lower case (birth name, research note, baptism)." },
            new("Delete {what}?", ["what"])
                { Note = "A dialog's title; what is a kind of name, note or event in lower case." },
            new("Add name"),
            new("Add a name to this person"),
            new("Edit name {name}", ["name"])
                { Note = "For screen readers." },
            new("Preferred")
                { Note = "A label on the name shown for the person." },
            new("The name shown for this person"),
            new("No names recorded."),
            new("As recorded")
                { Note = "A name's form: written as in the source." },
            new("Variant")
                { Note = "A name's form: a variant spelling." },
            new("The name could not be opened"),
            new("The name could not be added"),
            new("The name could not be saved"),
            new("The name could not be deleted"),
            new("The {kind} {name} of {person} will be deleted.", ["kind", "name", "person"])
                { Note = "kind is a kind of name in lower case (birth name), name the name, person the person's name." },
            new("Add event"),
            new("Add an event or fact to this person"),
            new("Edit {event}", ["event"])
                { Note = "For screen readers; event is the event's title (Birth)." },
            new("Event info")
                { Note = "A menu over the events: family, national and global events, and the events' images." },
            new("Show family, national and global events among this person's events, and the events' images"),
            new("SHOW AMONG THE EVENTS")
                { Note = "A heading in a menu, in capitals as the other menu headings." },
            new("SHOW WITH EACH EVENT")
                { Note = "A heading in a menu, in capitals as the other menu headings." },
            new("Family events ({count})", ["count"])
                { Note = "A choice in the Event info menu: relatives' births and deaths." },
            new("The births and deaths of parents, partners, children and siblings during this person's life"),
            new("National events ({count})", ["count"])
                { Note = "A choice in the Event info menu: big events in the person's country." },
            new("Big events in the country this person lived in at the time, such as the end of the union with Sweden"),
            new("Global events ({count})", ["count"])
                { Note = "A choice in the Event info menu: events that touched the whole world." },
            new("Events that touched the whole world during this person's life, such as the world wars and the Spanish flu"),
            new("Images ({count})", ["count"])
                { Note = "A choice in the Event info menu: each event's pictures." },
            new("Pictures linked to each event or to its source citations. Without this, a small mark says how many an event has."),
            new("Description ({count})", ["count"])
                { Note = "A choice in the Event info menu: each event's description, under the event; count is how many of the events have one." },
            new("The description written in each event, shown under it"),
            new("Filter")
                { Note = "A button: which kinds of events the overview shows." },
            new("Choose which events the overview shows"),
            new("Others' events this person took part in"),
            new("Events of others where this person had a role, such as godparent or witness"),
            new("Applies to every person."),
            new("Show all types"),
            new("Show every type of this person's events"),
            new("Default types"),
            new("Births, baptisms, confirmations, engagements, marriages, divorces, censuses, migrations, deaths and burials"),
            new("Other events")
                { Note = "A choice in the overview's filter: every custom event." },
            new("Other facts")
                { Note = "A choice in the overview's filter: every custom fact." },
            new("Table")
                { Note = "The events shown as a table." },
            new("Timeline")
                { Note = "The events shown as a timeline." },
            new("Table or timeline"),
            new("({shown} of {count})", ["shown", "count"])
                { Note = "Beside the events card's title, when the overview shows only some of the events." },
            new("No events recorded."),
            new("No events of the types chosen for the overview."),
            TextEntry.Plural("{count} more event on the Events tab", "{count} more events on the Events tab",
                ["count"]),
            new("Open the Events tab, which lists every event"),
            new("No dated events yet."),
            new("Recorded as not having happened"),
            new("with")
                { Note = "Before the names of others taking part in an event (with Per Olsen and Kari Vik)." },
            TextEntry.Plural("with {count} other", "with {count} others",
                ["count"],
                "Others taking part in an event, when they are more than two."),
            new("of")
                { Note = "Between an event and whose event it is (Baptism of Per Olsen), the name is a link." },
            new("to")
                { Note = "Between a marriage or engagement and the partner (Marriage to Kari Vik), the name is a link." },
            new("from")
                { Note = "Between a divorce or annulment and the partner (Divorce from Kari Vik), the name is a link." },
            new("with")
                { Note = "Between a couple's other events and the partner (Residence with Kari Vik), the name is a link." },
            new("and")
                { Note = "Between two names in an event (Per Olsen and Kari Vik), each a link." },
            new("recorded age {age}", ["age"])
                { Note = "The age written in the source, as it is written." },
            new("{type} of {name}", ["type", "name"])
                { Note = "A research task's link to an event; type is the event type (Birth), name the person's name." },
            new("{type} of {kin}", ["type", "kin"])
                { Note = "A relative's event among the person's (Birth of daughter); kin is the relationship, followed by the relative's name as a link." },
            new("with {name}", ["name"])
                { Note = "A partner choice in the event editor, for a couple's event." },
            new("with an unknown partner")
                { Note = "A partner choice in the event editor, for a couple's event." },
            new("“{words}”", ["words"])
                { Note = "A source's words for a date, in quotation marks." },
            new("The event could not be opened"),
            new("The event could not be added"),
            new("The event could not be saved"),
            new("The event could not be deleted"),
            new("The {what} of {name} will be deleted.", ["what", "name"])
                { Note = "what is the event in lower case (baptism), name the person's name." },
            new("Cite the {what}", ["what"])
                { Note = "A dialog's title; what is the event in lower case (baptism)." },
            new("Cite a source for this event"),
            new("Show the citations in the event editor"),
            new("No source")
                { Note = "Beside a fact nothing is cited for." },
            TextEntry.Plural("{count} cited", "{count} cited",
                ["count"],
                "Beside a fact: how many citations support it."),
            new("Images")
                { Note = "An event's pictures, for screen readers." },
            new("Open {title}", ["title"])
                { Note = "A picture under an event; title is the picture's title." },
            new("{title}\nFrom a source citation: {source}", ["title", "source"])
                { Note = "A picture's tooltip; source is the source's title." },
            new("{title}\nFrom a source citation: {source}, {page}", ["title", "source", "page"])
                { Note = "A picture's tooltip; source is the source's title, page where in it." },
            new("(unknown source)"),
            TextEntry.Plural("{count} image linked to this event or its citations. Turn on Images in Event info to show them.", "{count} images linked to this event or its citations. Turn on Images in Event info to show them.",
                ["count"]),
            new("Nothing about this person is cited yet."),
            new("Edit the citation"),
            new("Edit citation of {source}", ["source"])
                { Note = "For screen readers; source is the source's title." },
            new("Edit citation {citation}", ["citation"])
                { Note = "For screen readers; citation is its page and date." },
            new("Show or hide the citations"),
            new("Show or hide the citations of {source}", ["source"])
                { Note = "For screen readers." },
            new("Open the web link of the citation of {source}", ["source"])
                { Note = "For screen readers." },
            new("Open the web link of citation {citation}", ["citation"])
                { Note = "For screen readers." },
            new("Open {kind}: {url}", ["kind", "url"])
                { Note = "kind is the kind of web link in lower case (image, record)." },
            TextEntry.Plural("Open one of {count} web link", "Open one of {count} web links",
                ["count"]),
            new("{kind}: {link}", ["kind", "link"])
                { Note = "A web link in a menu; kind is its kind (Image), link its label." },
            new("No page or date")
                { Note = "A citation with neither a page nor a date." },
            TextEntry.Plural("{count} citation", "{count} citations",
                ["count"]),
            TextEntry.Plural("{count} fact", "{count} facts",
                ["count"],
                "How many of the person's facts a citation supports."),
            new("How many citations of this source back the person's facts"),
            new("How many of this person's facts the citation supports"),
            new("Supports {facts}", ["facts"])
                { Note = "facts lists the facts a citation supports (Birth, Death)." },
            new("Partnership")
                { Note = "A fact a citation supports: the couple." },
            new("Parents")
                { Note = "A fact a citation supports: the link to the parents." },
            new("The citation could not be added"),
            new("The citation could not be opened"),
            new("This citation is not in the database. It may have been deleted."),
            new("Add note"),
            new("Add a note to this person"),
            new("Edit {note}", ["note"])
                { Note = "For screen readers; note is the note's title (Research note)." },
            new("Shared")
                { Note = "A label on a note other records have too." },
            new("No notes."),
            TextEntry.Plural("Shared with {count} other record", "Shared with {count} other records",
                ["count"]),
            new("For: {tasks}", ["tasks"])
                { Note = "Under a note: the research tasks it is linked to." },
            new("The note could not be added"),
            new("The note could not be saved"),
            new("The note could not be deleted"),
            new("The {kind} of {name} will be deleted.", ["kind", "name"])
                { Note = "kind is the kind of note in lower case (research note)." },
            new("The {kind} will be removed from {name}. The other records it is on keep it.", ["kind", "name"]),
            new("Add research task"),
            new("Add a research task about this person"),
            new("Open the task"),
            new("Open task {task}", ["task"])
                { Note = "For screen readers." },
            new("Looks resolved · Close")
                { Note = "A button on a task whose question looks answered: closes it." },
            new("What this task was to find is recorded now. Mark the task done."),
            new("Looks resolved: mark {task} done", ["task"])
                { Note = "For screen readers." },
            new("No research tasks."),
            TextEntry.Plural("{count} suggestion", "{count} suggestions",
                ["count"],
                "Research suggestions: what is not recorded about the person yet."),
            new("What is not recorded about the person yet: facts, relatives and sources"),
            new("Show or hide {suggestions}", ["suggestions"])
                { Note = "For screen readers; suggestions is the count (3 suggestions)." },
            new("Task")
                { Note = "A button that makes a research suggestion a task." },
            new("Add the task: {task}", ["task"]),
            new("Add the task {task}", ["task"])
                { Note = "For screen readers." },
            new("Dismiss: not to be researched (kept as a cancelled task; delete that task to bring it back)"),
            new("Dismiss {suggestion}", ["suggestion"])
                { Note = "For screen readers." },
            new("Link media"),
            new("Link items from the media library to this person"),
            new("Link")
                { Note = "A button: link items from the media library." },
            new("Import media"),
            new("Import photos or documents and link them to this person"),
            new("Path")
                { Note = "A button on the map: join the person's events with a line." },
            new("Show the path of the life"),
            new("Join this person's own dated events with a line, in date order"),
            new("Relationships"),
            new("Show relationships"),
            new("Show parents, siblings, partners and children"),
            new("Collapse relationships"),
            new("PARENTS · {count}", ["count"])
                { Note = "A heading in capitals; count is how many." },
            new("SIBLINGS · {count}", ["count"])
                { Note = "A heading in capitals; count is how many." },
            new("PARTNERS & CHILDREN")
                { Note = "A heading in capitals." },
            new("No parents recorded."),
            new("No siblings recorded."),
            new("No partners or children recorded."),
            new("Open this person"),
            new("Open {name}", ["name"])
                { Note = "For screen readers; name is a person's name." },
            new("Edit the link: its kind, status and evidence"),
            new("Edit the link to {name}", ["name"])
                { Note = "For screen readers; the link between the person and a parent or child." },
            new("Drag to change the order, or click for more"),
            new("Move {name}", ["name"])
                { Note = "For screen readers; name is a child's name, moved in the order of children." },
            new("Sort by birth date"),
            new("Link other parent"),
            new("Link other parent…"),
            new("Choose the children's other parent from the tree, or add them"),
            new("Not recorded as a couple"),
            new("Other parent not recorded"),
            new("Partner unknown"),
            new("Adoptive sibling"),
            new("Half sibling"),
            new("Full or half not known")
                { Note = "A sibling: whether they share both parents or one is not known." },
            new("Challenged link"),
            new("Your historical events ({count})", ["count"])
                { Note = "A choice in the Event info menu: the historical events the user added (Tools > Historical events)." },
            new("The historical events you have added yourself (Tools > Historical events) that happened where this person was"),
            new("Son")
                { Note = "In the menu of Add child: adds a son." },
            new("Daughter")
                { Note = "In the menu of Add child: adds a daughter." },
            new("Child of unknown sex")
                { Note = "In the menu of Add child: adds a child whose sex is not known." },
            new("Brother")
                { Note = "In the menu of Add sibling: adds a brother." },
            new("Sister")
                { Note = "In the menu of Add sibling: adds a sister." },
            new("Sibling of unknown sex")
                { Note = "In the menu of Add sibling: adds a sibling whose sex is not known." },
            new("Add son of {name}", ["name"])
                { Note = "The title of Add person." },
            new("Add daughter of {name}", ["name"])
                { Note = "The title of Add person." },
            new("Add son of {name} and {other}", ["name", "other"])
                { Note = "The title of Add person; name and other are the two parents." },
            new("Add daughter of {name} and {other}", ["name", "other"])
                { Note = "The title of Add person; name and other are the two parents." },
            new("Add brother of {name}", ["name"])
                { Note = "The title of Add person." },
            new("Add sister of {name}", ["name"])
                { Note = "The title of Add person." }
        ]);

        /// <summary>
        /// Each member repeats the key found at its index, which lets a reader check the pairing by
        /// eye. Here index 0 is key "TabOverview" and entry "Overview". A member whose name differs
        /// from the key at its index would read another text without any error at the call.
        /// Properties are expression-bodied, so every read calls the area again rather than
        /// returning a stored string.
        /// </summary>
        public static string TabOverview => _area.Text(0);
        public static string TabResearch => _area.Text(1);
        /// <summary>
        /// Index 2 reads "Life timeline", not the bare word "Timeline". That word is entry 177,
        /// read by the member Timeline, and its note ties it to the events shown as a timeline
        /// rather than to this section.
        /// </summary>
        public static string SectionTimeline => _area.Text(2);
        public static string SectionNames => _area.Text(3);
        public static string SectionTasks => _area.Text(4);
        public static string SectionMap => _area.Text(5);
        /// <summary>
        /// Format gets the position followed by the arguments in the order of the entry's
        /// placeholder names. Entry 6 is "Expand {section}" with the list ["section"], so
        /// ExpandSection takes one value for its one placeholder, a section title such as Events.
        /// MinimizeSection and MoveSection also name only section, so the same title value fits all
        /// three.
        /// </summary>
        public static string ExpandSection(object section) => _area.Format(6, section);
        public static string MinimizeSection(object section) => _area.Format(7, section);
        public static string MoveSection(object section) => _area.Format(8, section);
        /// <summary>
        /// Entry 9 is the visible tip of a section's handle. MoveSection at index 8 gives that same
        /// handle its screen-reader name, so the two describe one control from two sides.
        /// </summary>
        public static string SectionHandleTip => _area.Text(9);
        public static string MoveUp => _area.Text(10);
        public static string MoveDown => _area.Text(11);
        public static string PlaceBesideAbove => _area.Text(12);
        public static string SwapSides => _area.Text(13);
        public static string MakeEqualWidth => _area.Text(14);
        /// <summary>
        /// Entry 15, "Hide", carries a note limiting it to hiding a section of the overview. A bare
        /// word at its own key can be reworded without touching other texts that happen to read the
        /// same.
        /// </summary>
        public static string Hide => _area.Text(15);
        public static string PartOfRecord => _area.Text(16);
        /// <summary>
        /// Layout reads entry 17, the button's label. LayoutTip (18) and LayoutHelp (19) are
        /// separate entries, so the label, the tip and the help line can each change on their own.
        /// </summary>
        public static string Layout => _area.Text(17);
        public static string LayoutTip => _area.Text(18);
        public static string LayoutHelp => _area.Text(19);
        /// <summary>
        /// ResetLayout (20) is the action's label. ResetLayoutTip (21) states in words what a reset
        /// leaves on the overview: names, events and the map, one below the other. Nothing here
        /// ties that sentence to the code that resets, so the two are kept in step by hand.
        /// </summary>
        public static string ResetLayout => _area.Text(20);
        public static string ResetLayoutTip => _area.Text(21);
        public static string AllSectionsHidden => _area.Text(22);
        /// <summary>
        /// Entry 23 is written in capitals in the wording itself, as are 153 and 154 and the
        /// relationship headings 277 to 279. The member passes only the index, so any change of
        /// case has to be made in the entry text.
        /// </summary>
        public static string ShowOnOverviewHeading => _area.Text(23);
        public static string StartHeading => _area.Text(24);
        /// <summary>
        /// Entries 25 and 26 serve the start view when the tree has no persons. The note on 26 says
        /// the same button also appears on the family and family tree pages, so rewording it there
        /// changes every place that reads AddFirstPerson.
        /// </summary>
        public static string StartEmptyHeading => _area.Text(25);
        public static string AddFirstPerson => _area.Text(26);
        /// <summary>
        /// Entry 27 and entry 236 (CitationMissing) share one shape of sentence, one for a person
        /// and one for a citation. They are separate entries, so each can be reworded alone.
        /// </summary>
        public static string NotInDatabase => _area.Text(27);
        public static string Unnamed => _area.Text(28);
        /// <summary>
        /// Entry 29 is lower case with an article so that it reads well in the middle of a
        /// sentence. Its note places it in "No known relationship to …" when the home person's name
        /// cannot be read. A caller would pass TheHomePerson as the home value of
        /// NoKnownRelationship (72) in that case.
        /// </summary>
        public static string TheHomePerson => _area.Text(29);
        /// <summary>
        /// Born (30) has no placeholder and is read with Text, while BornOn (31) carries {date} and
        /// goes through Format. Died and DiedOn at 33 and 34 follow the same split: the bare word
        /// when only the place is known, the template when there is a date or year.
        /// </summary>
        public static string Born => _area.Text(30);
        public static string BornOn(object date) => _area.Format(31, date);
        /// <summary>
        /// BaptizedOn (32) and BuriedOn (35) take the same single date value as BornOn and DiedOn.
        /// Their notes say they appear when the baptism or burial stands in for an unknown birth or
        /// death, so the caller picks between the pair.
        /// </summary>
        public static string BaptizedOn(object date) => _area.Format(32, date);
        public static string Died => _area.Text(33);
        public static string DiedOn(object date) => _area.Format(34, date);
        public static string BuriedOn(object date) => _area.Format(35, date);
        /// <summary>
        /// Each age comes in three entries: an exact age, an "about" age, and an under-a-year
        /// wording with no placeholder. AgeAtDeath(5) passes 5 for {age} at entry 36,
        /// AgeAtDeathAbout uses 37, and AgeAtDeathInfant at 38 takes no argument. The caller
        /// decides which of the three applies, since no member here looks at dates.
        /// </summary>
        public static string AgeAtDeath(object age) => _area.Format(36, age);
        public static string AgeAtDeathAbout(object age) => _area.Format(37, age);
        public static string AgeAtDeathInfant => _area.Text(38);
        /// <summary>
        /// AgeToday, AgeTodayAbout and AgeTodayInfant repeat the death pattern at indexes 39 to 41
        /// for a living person. The first two take the age value and the last reads a fixed text.
        /// </summary>
        public static string AgeToday(object age) => _area.Format(39, age);
        public static string AgeTodayAbout(object age) => _area.Format(40, age);
        public static string AgeTodayInfant => _area.Text(41);
        /// <summary>
        /// Entries 42 and 47 both read "Private", and entries 44 and 49 both read "Locked". Each
        /// still has its own key and note: the badges beside the name on one side, the check boxes
        /// in the privacy and locking menu on the other. Rewording one leaves its twin as it was.
        /// </summary>
        public static string PrivateBadge => _area.Text(42);
        public static string PrivateTip => _area.Text(43);
        /// <summary>
        /// LockedBadge reads entry 44, the single word "Locked". The member named just Locked reads
        /// entry 95, the sentence "This person is locked.". Reaching for Locked where a badge is
        /// meant therefore shows a full sentence.
        /// </summary>
        public static string LockedBadge => _area.Text(44);
        public static string LockedTip => _area.Text(45);
        /// <summary>
        /// Protection reads entry 46, "Privacy and locking", the padlock button that opens the
        /// menu. Its key says nothing of the wording, so this member is found by what it is for
        /// rather than by its text.
        /// </summary>
        public static string Protection => _area.Text(46);
        public static string PrivateOption => _area.Text(47);
        public static string PrivateHelp => _area.Text(48);
        public static string LockedOption => _area.Text(49);
        public static string LockedHelp => _area.Text(50);
        /// <summary>
        /// Two tips explain why a person counts as living. Entry 51 is for a person marked living.
        /// Entry 52 is for one treated as living by a rule, and it takes the rule's number of
        /// years. LivingTreatedTip(110) passes 110 for {years}; the number comes from the caller
        /// and is not fixed here.
        /// </summary>
        public static string LivingMarkedTip => _area.Text(51);
        public static string LivingTreatedTip(object years) => _area.Format(52, years);
        /// <summary>
        /// You (53) is the badge beside the name, and YouTip (54) explains it by quoting the This
        /// is me choice. That choice's own label is ThisIsMe at 60, so rewording one may call for
        /// rewording the other.
        /// </summary>
        public static string You => _area.Text(53);
        public static string YouTip => _area.Text(54);
        public static string HomePerson => _area.Text(55);
        /// <summary>
        /// Four home-person tips sit at 56 to 59 and differ only by case, going by their wording.
        /// The first is the plain tip, the second adds a way back to yourself, the third is for
        /// when the home person is you, and the fourth offers to make this person home. The member
        /// names do not say which is which, so read the entry before choosing one.
        /// </summary>
        public static string HomePersonTip => _area.Text(56);
        public static string HomeTipChosen => _area.Text(57);
        public static string HomeTipYou => _area.Text(58);
        public static string MakeHomeTip => _area.Text(59);
        /// <summary>
        /// ThisIsMe (60) is the button's label. MeTip (61) invites marking yourself, and MeTipYou
        /// (62) is worded for a person already marked as you.
        /// </summary>
        public static string ThisIsMe => _area.Text(60);
        public static string MeTip => _area.Text(61);
        public static string MeTipYou => _area.Text(62);
        /// <summary>
        /// PinTip (63) is the pin action's tip, and Pinned (64) is the star button's screen-reader
        /// name.
        /// </summary>
        public static string PinTip => _area.Text(63);
        public static string Pinned => _area.Text(64);
        /// <summary>
        /// Entry 65 is "{kin} of {home}" with the names kin then home, and KinOf takes kin then
        /// home, so the arguments line up with the names. For a second cousin once removed, the
        /// caller passes that relationship first and the home person's name second.
        /// </summary>
        public static string KinOf(object kin, object home) => _area.Format(65, kin, home);
        public static string PartnerOf(object home) => _area.Format(66, home);
        /// <summary>
        /// Entries 67 and 68 list home before kin, matching their wording "Partner of {home}'s
        /// {kin}". PartnerOfKin and PartnerOfKinNamed take them in that order too, the reverse of
        /// KinOf. Swapping the two at a call would put the relationship where the name goes.
        /// </summary>
        public static string PartnerOfKin(object home, object kin) => _area.Format(67, home, kin);
        public static string PartnerOfKinNamed(object home, object kin, object name) => _area.Format(68, home, kin, name);
        /// <summary>
        /// Entries 69 and 70 go back to kin first, where kin is what the person is to the home
        /// person's partner. The Named form adds the partner's name as a third value, name.
        /// </summary>
        public static string KinOfPartner(object kin, object home) => _area.Format(69, kin, home);
        public static string KinOfPartnerNamed(object kin, object home, object name) => _area.Format(70, kin, home, name);
        /// <summary>
        /// InLawOf (71) takes the in-law word as kin, the home person's name as home, and the
        /// partner or relative the tie goes through as name, in that order.
        /// </summary>
        public static string InLawOf(object kin, object home, object name) => _area.Format(71, kin, home, name);
        public static string NoKnownRelationship(object home) => _area.Format(72, home);
        /// <summary>
        /// Entry 73 is plural. kin fills the relationship and count, a long, is the number of lines
        /// of descent. KinLines with first cousin and 2 passes 2 to an entry whose two forms read
        /// "line" and "lines". It is the only plural entry here whose member takes a value besides
        /// count.
        /// </summary>
        public static string KinLines(object kin, long count) => _area.Format(73, kin, count);
        /// <summary>
        /// KinChallenged (74) wraps a relationship found through a doubted parent/child link.
        /// KinMore (75) is the lone word "more" that closes a shortened list of relationships.
        /// </summary>
        public static string KinChallenged(object kin) => _area.Format(74, kin);
        public static string KinMore => _area.Text(75);
        /// <summary>
        /// Entry 76 joins only the last item. list is the earlier items already joined by commas,
        /// and last is the final one. With parent, cousin and aunt, a caller passes "parent,
        /// cousin" as list and "aunt" as last.
        /// </summary>
        public static string ListAnd(object list, object last) => _area.Format(76, list, last);
        public static string EditPersonTip => _area.Text(77);
        public static string ShowInTreeTip => _area.Text(78);
        public static string AddRelative => _area.Text(79);
        public static string AddRelativeTip => _area.Text(80);
        /// <summary>
        /// PictureTip (81) is the picture button's label. PictureOf (82) fills in the person's name
        /// and, per its note, serves as both a dialog title and that button's screen-reader name.
        /// </summary>
        public static string PictureTip => _area.Text(81);
        public static string PictureOf(object name) => _area.Format(82, name);
        /// <summary>
        /// Entry 83 ends with the single ellipsis character (…), not three full stops, as do
        /// entries 86 and 291. Keep that character when editing, or these labels will differ from
        /// each other.
        /// </summary>
        public static string ChoosePicture => _area.Text(83);
        public static string ChoosePictureTitle(object name) => _area.Format(84, name);
        public static string ChoosePictureTip => _area.Text(85);
        public static string MarkSquareAgain => _area.Text(86);
        public static string RemovePicture => _area.Text(87);
        public static string UseAsPicture => _area.Text(88);
        /// <summary>
        /// PictureNotRemoved and PictureNotSet are the failure messages for the two picture
        /// changes. The shape "The … could not be …" recurs for names (143 to 146), events (199 to
        /// 202), citations (234, 235), notes (244 to 246) and the person (129, 132).
        /// </summary>
        public static string PictureNotRemoved => _area.Text(89);
        public static string PictureNotSet => _area.Text(90);
        /// <summary>
        /// NoPictureTitle (91) and NoPictureMessage (92) go together as a title and its message.
        /// The message states which media can become a person's picture.
        /// </summary>
        public static string NoPictureTitle => _area.Text(91);
        public static string NoPictureMessage => _area.Text(92);
        public static string ResearchScore => _area.Text(93);
        public static string QuickActions => _area.Text(94);
        /// <summary>
        /// Locked reads entry 95, the sentence about a locked person. That entry is followed by
        /// three sentences, 96 to 98, about birth parents already recorded. By their wording and
        /// place just before the add actions, they read as reasons an add is not offered.
        /// </summary>
        public static string Locked => _area.Text(95);
        public static string TwoBirthParentsRecorded => _area.Text(96);
        public static string BirthFatherRecorded => _area.Text(97);
        public static string BirthMotherRecorded => _area.Text(98);
        /// <summary>
        /// Each add action has a label and a tip at neighbouring indexes: AddFather 99 and 100,
        /// AddMother 101 and 102, AddPartner 103 and 104, AddChild 108 and 109, AddSibling 110 and
        /// 111. Adding a new action this way still means appending at 314 and beyond, not placing
        /// it beside its kin.
        /// </summary>
        public static string AddFather => _area.Text(99);
        public static string AddFatherTip => _area.Text(100);
        public static string AddMother => _area.Text(101);
        public static string AddMotherTip => _area.Text(102);
        public static string AddPartner => _area.Text(103);
        public static string AddPartnerTip => _area.Text(104);
        /// <summary>
        /// AddChildWith (105) and AddChildWithTip (106) both take the partner's or co-parent's name
        /// as their single value. AddChildOtherParentUnknown (107) covers the child with no known
        /// second parent and takes nothing.
        /// </summary>
        public static string AddChildWith(object name) => _area.Format(105, name);
        public static string AddChildWithTip(object name) => _area.Format(106, name);
        public static string AddChildOtherParentUnknown => _area.Text(107);
        public static string AddChild => _area.Text(108);
        public static string AddChildTip => _area.Text(109);
        public static string AddSibling => _area.Text(110);
        public static string AddSiblingTip => _area.Text(111);
        public static string LinkToSomeone => _area.Text(112);
        public static string LinkToSomeoneTip => _area.Text(113);
        /// <summary>
        /// Indexes 114 to 119 are the titles of Add person, each taking the person's name.
        /// AddChildOfBoth at 119 takes both parents as name and other. The son, daughter, brother
        /// and sister forms of these titles sit at 308 to 313, so index order does not follow
        /// topic.
        /// </summary>
        public static string AddFatherOf(object name) => _area.Format(114, name);
        public static string AddMotherOf(object name) => _area.Format(115, name);
        public static string AddPartnerOf(object name) => _area.Format(116, name);
        public static string AddSiblingOf(object name) => _area.Format(117, name);
        public static string AddChildOf(object name) => _area.Format(118, name);
        public static string AddChildOfBoth(object name, object other) => _area.Format(119, name, other);
        /// <summary>
        /// LinkPersonTitle (120) takes the person's name. LinkPersonIntro (121) is its fixed
        /// explanatory line.
        /// </summary>
        public static string LinkPersonTitle(object name) => _area.Format(120, name);
        public static string LinkPersonIntro => _area.Text(121);
        /// <summary>
        /// The other parent comes in two cases. One child is named by child (122, 125). Several
        /// children are named through their parent, name (123, 126). The parameter names differ as
        /// the placeholder names do, so a value meant for one case does not fit the other's
        /// wording.
        /// </summary>
        public static string OtherParentOfChild(object child) => _area.Format(122, child);
        public static string OtherParentOfChildren(object name) => _area.Format(123, name);
        /// <summary>
        /// OtherParentIntro (124) takes the name of the known parent, the one the chosen person
        /// will be paired with.
        /// </summary>
        public static string OtherParentIntro(object name) => _area.Format(124, name);
        public static string AddOtherParentOfChild(object child) => _area.Format(125, child);
        public static string AddOtherParentOfChildren(object name) => _area.Format(126, name);
        public static string PersonalSourceNotMade => _area.Text(127);
        /// <summary>
        /// Entry 128 "Edit {name}" reads much like entry 133 "Edit {what}", entry 150 "Edit
        /// {event}" and entry 239 "Edit {note}". They are separate entries with separate
        /// placeholder names and notes, so pick the member whose placeholder names the value being
        /// passed.
        /// </summary>
        public static string EditPersonTitle(object name) => _area.Format(128, name);
        public static string PersonNotSaved => _area.Text(129);
        public static string DeletePersonTitle(object name) => _area.Format(130, name);
        /// <summary>
        /// Entry 131 tells the user what deleting a person removes and what stays for others. The
        /// class only returns the sentence, so its claims about shared events, couples and notes
        /// must be kept true to the code that deletes.
        /// </summary>
        public static string DeletePersonMessage(object name) => _area.Format(131, name);
        public static string PersonNotDeleted => _area.Text(132);
        /// <summary>
        /// EditTitle (133) and DeleteTitle (134) take what, a kind of name, note or event. Their
        /// notes ask for it in lower case, such as birth name, and the member passes the value on
        /// unchanged.
        /// </summary>
        public static string EditTitle(object what) => _area.Format(133, what);
        public static string DeleteTitle(object what) => _area.Format(134, what);
        public static string AddNameTitle => _area.Text(135);
        public static string AddNameTip => _area.Text(136);
        /// <summary>
        /// EditNameNamed (137) is the screen-reader name of a name's edit control and takes that
        /// name. The neighbouring Preferred (138) and PreferredTip (139) are the label and tip for
        /// the name shown for the person.
        /// </summary>
        public static string EditNameNamed(object name) => _area.Format(137, name);
        public static string Preferred => _area.Text(138);
        public static string PreferredTip => _area.Text(139);
        public static string NoNames => _area.Text(140);
        /// <summary>
        /// AsRecorded (141) and Variant (142) label a name's form, by their notes. They take no
        /// value.
        /// </summary>
        public static string AsRecorded => _area.Text(141);
        public static string Variant => _area.Text(142);
        public static string NameNotOpened => _area.Text(143);
        public static string NameNotAdded => _area.Text(144);
        public static string NameNotSaved => _area.Text(145);
        public static string NameNotDeleted => _area.Text(146);
        /// <summary>
        /// Entry 147 takes three values in its placeholder order: kind, name, person. For a birth
        /// name, the caller passes "birth name", then the name itself, then the person's name.
        /// </summary>
        public static string DeleteNameMessage(object kind, object name, object person) => _area.Format(147, kind, name, person);
        public static string AddEventTitle => _area.Text(148);
        public static string AddEventTip => _area.Text(149);
        public static string EditEventNamed(object @event) => _area.Format(150, @event);
        /// <summary>
        /// The Event info menu is built from EventInfo (151) and its tip (152), the headings 153
        /// and 154, and count/tip pairs 155 to 164 for family, national and global events, images
        /// and descriptions. The matching choice for the user's own historical events is
        /// OwnHistoricalEventsCount at 300.
        /// </summary>
        public static string EventInfo => _area.Text(151);
        public static string EventInfoTip => _area.Text(152);
        public static string ShowAmongEventsHeading => _area.Text(153);
        public static string ShowWithEachEventHeading => _area.Text(154);
        /// <summary>
        /// These menu counts take object, not long, and their entries are plain templates, not
        /// plural ones. The number sits in brackets, as in Family events (3), so the wording is the
        /// same for one as for many. Only members whose entries come from TextEntry.Plural take a
        /// long count.
        /// </summary>
        public static string FamilyEventsCount(object count) => _area.Format(155, count);
        public static string FamilyEventsTip => _area.Text(156);
        public static string NationalEventsCount(object count) => _area.Format(157, count);
        public static string NationalEventsTip => _area.Text(158);
        public static string GlobalEventsCount(object count) => _area.Format(159, count);
        public static string GlobalEventsTip => _area.Text(160);
        public static string EventImagesCount(object count) => _area.Format(161, count);
        public static string EventImagesTip => _area.Text(162);
        /// <summary>
        /// EventDescriptionsCount (163) counts the events that have a description, per its note,
        /// which is the number to pass as count.
        /// </summary>
        public static string EventDescriptionsCount(object count) => _area.Format(163, count);
        public static string EventDescriptionsTip => _area.Text(164);
        /// <summary>
        /// The overview filter is built from Filter (165) and its tip (166), the others' events
        /// choice (167, 168), and the line at 169. OverviewFilterHelp's wording states that the
        /// filter applies to every person, not to the one open.
        /// </summary>
        public static string Filter => _area.Text(165);
        public static string OverviewFilterTip => _area.Text(166);
        public static string OthersEvents => _area.Text(167);
        public static string OthersEventsTip => _area.Text(168);
        public static string OverviewFilterHelp => _area.Text(169);
        public static string ShowAllTypes => _area.Text(170);
        public static string ShowAllTypesTip => _area.Text(171);
        /// <summary>
        /// DefaultTypesTip (173) lists ten event types in words. Nothing here ties that list to any
        /// set of types used in code, so the sentence must be updated by hand when the default
        /// types change.
        /// </summary>
        public static string DefaultTypes => _area.Text(172);
        public static string DefaultTypesTip => _area.Text(173);
        /// <summary>
        /// OtherEvents (174) and OtherFacts (175) name the filter's catch-alls for custom events
        /// and custom facts.
        /// </summary>
        public static string OtherEvents => _area.Text(174);
        public static string OtherFacts => _area.Text(175);
        /// <summary>
        /// Table (176) and Timeline (177) name the two ways of showing events, and TableOrTimeline
        /// (178) names the choice between them.
        /// </summary>
        public static string Table => _area.Text(176);
        public static string Timeline => _area.Text(177);
        public static string TableOrTimeline => _area.Text(178);
        /// <summary>
        /// Entry 179 takes shown then count, and the brackets are part of the wording. With 8 of 20
        /// events shown, EventCountOf(8, 20) passes 8 for {shown} and 20 for {count}.
        /// </summary>
        public static string EventCountOf(object shown, object count) => _area.Format(179, shown, count);
        public static string NoEventsRecorded => _area.Text(180);
        public static string NoEventsOfChosenTypes => _area.Text(181);
        /// <summary>
        /// This is a plural entry, so count is a long. With 20 events of which 8 are shown, a
        /// caller pointing to the rest passes 12. The entry carries the forms "event" and "events".
        /// </summary>
        public static string MoreEventsOnTab(long count) => _area.Format(182, count);
        public static string OpenEventsTabTip => _area.Text(183);
        public static string NoDatedEvents => _area.Text(184);
        /// <summary>
        /// DidNotHappen (185) marks an event recorded as not having happened. It takes no value.
        /// </summary>
        public static string DidNotHappen => _area.Text(185);
        /// <summary>
        /// Entries 186 and 191 are the same word, "with", under different keys. Entry 186 leads the
        /// names of others in an event, and entry 191 joins a couple's event to the partner.
        /// WithOthers (187) is the plural wording, whose note gives it for more than two others.
        /// </summary>
        public static string OthersWith => _area.Text(186);
        public static string WithOthers(long count) => _area.Format(187, count);
        /// <summary>
        /// Indexes 188 to 192 are single joining words with no placeholders: of, to, from, with and
        /// and. Their notes say a name follows as a link, so the caller places the name beside the
        /// word rather than into it.
        /// </summary>
        public static string LeadOf => _area.Text(188);
        public static string LeadTo => _area.Text(189);
        public static string LeadFrom => _area.Text(190);
        public static string LeadWith => _area.Text(191);
        public static string LeadAnd => _area.Text(192);
        /// <summary>
        /// RecordedAge (193) takes the age as the source wrote it, per its note. Pass it as written
        /// rather than as a computed number.
        /// </summary>
        public static string RecordedAge(object age) => _area.Format(193, age);
        /// <summary>
        /// Entries 194 and 195 share the wording "{type} of …", but the second value differs.
        /// EventOfPerson takes a person's name for a research task's event link. EventOfRelative
        /// takes kin, with the relative's name following as a link.
        /// </summary>
        public static string EventOfPerson(object type, object name) => _area.Format(194, type, name);
        public static string EventOfRelative(object type, object kin) => _area.Format(195, type, kin);
        /// <summary>
        /// WithPartner (196) and WithUnknownPartner (197) are the partner choices of a couple's
        /// event in the event editor.
        /// </summary>
        public static string WithPartner(object name) => _area.Format(196, name);
        public static string WithUnknownPartner => _area.Text(197);
        /// <summary>
        /// Entry 198 holds its own curly quotation marks around {words}. Words passed in already
        /// quoted would show two pairs of marks.
        /// </summary>
        public static string Quoted(object words) => _area.Format(198, words);
        public static string EventNotOpened => _area.Text(199);
        public static string EventNotAdded => _area.Text(200);
        public static string EventNotSaved => _area.Text(201);
        public static string EventNotDeleted => _area.Text(202);
        /// <summary>
        /// DeleteEventMessage (203) takes the event in lower case, such as baptism, then the
        /// person's name. CiteTitle (204) takes the same lower-case event.
        /// </summary>
        public static string DeleteEventMessage(object what, object name) => _area.Format(203, what, name);
        public static string CiteTitle(object what) => _area.Format(204, what);
        public static string CiteEventTip => _area.Text(205);
        public static string ShowCitationsTip => _area.Text(206);
        /// <summary>
        /// NoSource (207) covers a fact with nothing cited. CitedCount (208) is plural with the
        /// same English wording, "{count} cited", in both forms. It is still a plural entry and
        /// takes a long.
        /// </summary>
        public static string NoSource => _area.Text(207);
        public static string CitedCount(long count) => _area.Format(208, count);
        public static string Images => _area.Text(209);
        public static string OpenImageNamed(object title) => _area.Format(210, title);
        /// <summary>
        /// Entries 211 and 212 contain \n, so the tooltip breaks onto a new line after the title.
        /// The page form takes page after source, in that order.
        /// </summary>
        public static string ImageFromCitation(object title, object source) => _area.Format(211, title, source);
        public static string ImageFromCitationPage(object title, object source, object page) => _area.Format(212, title, source, page);
        /// <summary>
        /// UnknownSource (213) is written in brackets, like Unnamed (28). It takes no value.
        /// </summary>
        public static string UnknownSource => _area.Text(213);
        /// <summary>
        /// This plural entry names the Images choice of the Event info menu by its English wording.
        /// If the wording of EventImagesCount changes, this sentence still says Images until it is
        /// edited too.
        /// </summary>
        public static string EventImagesMark(long count) => _area.Format(214, count);
        public static string NothingCited => _area.Text(215);
        public static string EditCitationTip => _area.Text(216);
        /// <summary>
        /// The Of forms take a source's title, and the Named forms take a citation described by its
        /// page and date, per their notes. The same split holds for OpenCitationLinkOf and
        /// OpenCitationLinkNamed at 221 and 222.
        /// </summary>
        public static string EditCitationOf(object source) => _area.Format(217, source);
        public static string EditCitationNamed(object citation) => _area.Format(218, citation);
        public static string ToggleCitationsTip => _area.Text(219);
        public static string ToggleCitationsOf(object source) => _area.Format(220, source);
        public static string OpenCitationLinkOf(object source) => _area.Format(221, source);
        public static string OpenCitationLinkNamed(object citation) => _area.Format(222, citation);
        /// <summary>
        /// OpenWebLink takes kind then url, with kind in lower case per its note. WebLinkMenuItem
        /// (225) takes kind and link, with kind capitalised as in Image. The same kind may
        /// therefore need to be passed in two spellings.
        /// </summary>
        public static string OpenWebLink(object kind, object url) => _area.Format(223, kind, url);
        /// <summary>
        /// OpenOneOfWebLinks (224) is plural and takes a long. By its wording it serves a citation
        /// with more than one web link.
        /// </summary>
        public static string OpenOneOfWebLinks(long count) => _area.Format(224, count);
        public static string WebLinkMenuItem(object kind, object link) => _area.Format(225, kind, link);
        public static string NoPageOrDate => _area.Text(226);
        /// <summary>
        /// CitationCount (227) and FactCount (228) are both plural and take a long. Their tips,
        /// SourceCitationsTip (229) and CitationFactsTip (230), say what each number counts.
        /// </summary>
        public static string CitationCount(long count) => _area.Format(227, count);
        public static string FactCount(long count) => _area.Format(228, count);
        public static string SourceCitationsTip => _area.Text(229);
        public static string CitationFactsTip => _area.Text(230);
        /// <summary>
        /// facts is one value, already joined, such as Birth, Death. Partnership (232) and Parents
        /// (233) are fact names that can appear in that list.
        /// </summary>
        public static string Supports(object facts) => _area.Format(231, facts);
        public static string Partnership => _area.Text(232);
        /// <summary>
        /// Parents here is a supported fact's name. The relationship heading with a count is
        /// ParentsHeading at 277, under a different key.
        /// </summary>
        public static string Parents => _area.Text(233);
        public static string CitationNotAdded => _area.Text(234);
        public static string CitationNotOpened => _area.Text(235);
        public static string CitationMissing => _area.Text(236);
        public static string AddNoteTitle => _area.Text(237);
        public static string AddNoteTip => _area.Text(238);
        public static string EditNoteNamed(object note) => _area.Format(239, note);
        public static string Shared => _area.Text(240);
        public static string NoNotes => _area.Text(241);
        /// <summary>
        /// count is the number of other records, so a note on this person and on two others passes
        /// 2. Shared (240) is the plain label for the same state.
        /// </summary>
        public static string SharedWithRecords(long count) => _area.Format(242, count);
        /// <summary>
        /// tasks is one value already listing the research tasks the note is linked to.
        /// </summary>
        public static string NoteForTasks(object tasks) => _area.Format(243, tasks);
        public static string NoteNotAdded => _area.Text(244);
        public static string NoteNotSaved => _area.Text(245);
        public static string NoteNotDeleted => _area.Text(246);
        /// <summary>
        /// There are two messages for the same delete action. Entry 247 deletes the note. Entry 248
        /// removes a shared note from this person while other records keep it. Both take kind then
        /// name, so the caller chooses by whether the note is shared.
        /// </summary>
        public static string DeleteNoteMessage(object kind, object name) => _area.Format(247, kind, name);
        public static string RemoveSharedNoteMessage(object kind, object name) => _area.Format(248, kind, name);
        public static string AddResearchTask => _area.Text(249);
        public static string AddTaskTip => _area.Text(250);
        public static string OpenTaskTip => _area.Text(251);
        public static string OpenTaskNamed(object task) => _area.Format(252, task);
        /// <summary>
        /// Entry 253 joins two parts with a middle dot (·). LooksResolvedTip (254) explains it, and
        /// LooksResolvedNamed (255) is its screen-reader name, taking the task.
        /// </summary>
        public static string LooksResolved => _area.Text(253);
        public static string LooksResolvedTip => _area.Text(254);
        public static string LooksResolvedNamed(object task) => _area.Format(255, task);
        public static string NoTasks => _area.Text(256);
        /// <summary>
        /// SuggestionCount is plural and takes a long. ToggleSuggestions (259) takes suggestions as
        /// object, and its note gives the count text, such as 3 suggestions, as the value. A caller
        /// can therefore pass the result of SuggestionCount(3) into it.
        /// </summary>
        public static string SuggestionCount(long count) => _area.Format(257, count);
        public static string SuggestionsTip => _area.Text(258);
        public static string ToggleSuggestions(object suggestions) => _area.Format(259, suggestions);
        public static string TaskButton => _area.Text(260);
        /// <summary>
        /// AddSuggestionTip (261) and AddSuggestionNamed (262) differ only by the colon after
        /// "task". The first is the visible tip and the second, per its note, is for screen
        /// readers; both take the task.
        /// </summary>
        public static string AddSuggestionTip(object task) => _area.Format(261, task);
        public static string AddSuggestionNamed(object task) => _area.Format(262, task);
        /// <summary>
        /// DismissTip's wording says a dismissed suggestion is kept as a cancelled task and returns
        /// when that task is deleted. The sentence must stay true to the code that handles
        /// dismissal.
        /// </summary>
        public static string DismissTip => _area.Text(263);
        public static string DismissNamed(object suggestion) => _area.Format(264, suggestion);
        /// <summary>
        /// LinkMedia (265) and LinkButton (267) are two labels for linking media: the full phrase
        /// and the bare word "Link". LinkMediaTip (266) is their tip.
        /// </summary>
        public static string LinkMedia => _area.Text(265);
        public static string LinkMediaTip => _area.Text(266);
        public static string LinkButton => _area.Text(267);
        public static string ImportMedia => _area.Text(268);
        public static string ImportMediaTip => _area.Text(269);
        /// <summary>
        /// Path reads entry 270, the map button's bare label. PathName (271) is "Show the path of
        /// the life", and PathTip (272) explains the line through dated events in date order.
        /// </summary>
        public static string Path => _area.Text(270);
        public static string PathName => _area.Text(271);
        public static string PathTip => _area.Text(272);
        public static string Relationships => _area.Text(273);
        public static string ShowRelationships => _area.Text(274);
        public static string ShowRelationshipsTip => _area.Text(275);
        public static string CollapseRelationships => _area.Text(276);
        /// <summary>
        /// count is object and follows a middle dot in a capitalised heading. SiblingsHeading (278)
        /// works the same way, while PartnersAndChildrenHeading (279) takes no count.
        /// </summary>
        public static string ParentsHeading(object count) => _area.Format(277, count);
        public static string SiblingsHeading(object count) => _area.Format(278, count);
        public static string PartnersAndChildrenHeading => _area.Text(279);
        /// <summary>
        /// NoParents, NoSiblings and NoPartners (280 to 282) are the empty texts for the three
        /// relationship groups, one for each heading above.
        /// </summary>
        public static string NoParents => _area.Text(280);
        public static string NoSiblings => _area.Text(281);
        public static string NoPartners => _area.Text(282);
        /// <summary>
        /// OpenThisPerson (283) is the visible tip. OpenPersonNamed (284) is the screen-reader name
        /// and takes a person's name.
        /// </summary>
        public static string OpenThisPerson => _area.Text(283);
        public static string OpenPersonNamed(object name) => _area.Format(284, name);
        public static string EditLinkTip => _area.Text(285);
        public static string EditLinkTo(object name) => _area.Format(286, name);
        /// <summary>
        /// ReorderChildTip (287) is the child handle's tip. MoveChild (288) is its screen-reader
        /// name and takes the child's name.
        /// </summary>
        public static string ReorderChildTip => _area.Text(287);
        public static string MoveChild(object name) => _area.Format(288, name);
        public static string SortByBirthDate => _area.Text(289);
        /// <summary>
        /// LinkOtherParent (290) and LinkOtherParentEllipsis (291) differ only by the ellipsis at
        /// the end. They are separate keys, so each keeps its own form wherever it is shown.
        /// </summary>
        public static string LinkOtherParent => _area.Text(290);
        public static string LinkOtherParentEllipsis => _area.Text(291);
        public static string LinkOtherParentTip => _area.Text(292);
        /// <summary>
        /// NotRecordedAsCouple, OtherParentNotRecorded and PartnerUnknown (293 to 295) are status
        /// labels with no values. The sibling labels follow at 296 to 298.
        /// </summary>
        public static string NotRecordedAsCouple => _area.Text(293);
        public static string OtherParentNotRecorded => _area.Text(294);
        public static string PartnerUnknown => _area.Text(295);
        public static string AdoptiveSibling => _area.Text(296);
        public static string HalfSibling => _area.Text(297);
        public static string FullOrHalfUnknown => _area.Text(298);
        /// <summary>
        /// ChallengedLink (299) labels a doubted link on its own. KinChallenged (74) wraps a
        /// relationship found through such a link.
        /// </summary>
        public static string ChallengedLink => _area.Text(299);
        /// <summary>
        /// By its note this belongs with the Event info choices at 155 to 164, but it sits at 300.
        /// Only its position has to match its key and entry, not its topic.
        /// </summary>
        public static string OwnHistoricalEventsCount(object count) => _area.Format(300, count);
        public static string OwnHistoricalEventsTip => _area.Text(301);
        /// <summary>
        /// Indexes 302 to 307 are the choices in the Add child and Add sibling menus, per their
        /// notes. The Add person titles they lead to follow at 308 to 313.
        /// </summary>
        public static string Son => _area.Text(302);
        public static string Daughter => _area.Text(303);
        public static string ChildOfUnknownSex => _area.Text(304);
        public static string Brother => _area.Text(305);
        public static string Sister => _area.Text(306);
        public static string SiblingOfUnknownSex => _area.Text(307);
        /// <summary>
        /// Each sex-specific title at 308 to 313 has a neutral counterpart. AddSonOf and
        /// AddDaughterOf sit beside AddChildOf (118), the Both forms beside AddChildOfBoth (119),
        /// and AddBrotherOf and AddSisterOf beside AddSiblingOf (117).
        /// </summary>
        public static string AddSonOf(object name) => _area.Format(308, name);
        public static string AddDaughterOf(object name) => _area.Format(309, name);
        /// <summary>
        /// AddSonOfBoth and AddDaughterOfBoth take name and other, the two parents, in that order,
        /// as AddChildOfBoth does.
        /// </summary>
        public static string AddSonOfBoth(object name, object other) => _area.Format(310, name, other);
        public static string AddDaughterOfBoth(object name, object other) => _area.Format(311, name, other);
        public static string AddBrotherOf(object name) => _area.Format(312, name);
        /// <summary>
        /// This is the last index, 313, matching the last key "AddSisterOf" and the last entry. A
        /// new text goes after it, at 314 in both lists, with a member that passes 314.
        /// </summary>
        public static string AddSisterOf(object name) => _area.Format(313, name);
    }
}
