/*
 * Supplies the texts of the media dialogs as static members that look up entries of one shared
 * TextArea by position. Plain labels are properties that call Text with an index. Texts with
 * placeholders are methods that pass their arguments to Format as an array, in the same order as
 * the placeholder names declared on that entry. The TextArea, built once in _area, holds the area
 * name, the list of keys and the English default entries, some with notes. The number each member
 * passes must equal the position of its key and of its entry in those two lists.
 */
namespace Solnolio.Core.Localization.Texts;

public static class MediaDialogs
{
    /// <summary>
    /// Index 0 is the first key and the first entry, and each later member takes the next number,
    /// so an entry inserted anywhere but at the end shifts every accessor after it.
    /// </summary>
    public static string WithoutTitleTip
        => _area.Text(0);

    public static string ExifDateTip
        => _area.Text(1);

    public static string DescriptionPlaceholder
        => _area.Text(2);

    public static string TitlePlaceholder
        => _area.Text(3);

    public static string PlacePlaceholder
        => _area.Text(4);

    /// <summary>
    /// The single date value fills {date}; the default text puts it in parentheses after the words
    /// "Use the date taken".
    /// </summary>
    public static string UseDateTaken(object date)
        => _area.Format(5, [date]);

    public static string LinkTo
        => _area.Text(6);

    public static string RecordsToLinkTo
        => _area.Text(7);

    public static string TakeOutOfList
        => _area.Text(8);

    /// <summary>
    /// Values are matched to the entry's declared names by position in the array, here the one name
    /// record, so the value shown is whatever string the record object formats to.
    /// </summary>
    public static string RemoveNamed(object record)
        => _area.Format(9, [record]);

    public static string NothingChosen
        => _area.Text(10);

    public static string AddLabel
        => _area.Text(11);

    public static string KindToAdd
        => _area.Text(12);

    public static string AnotherPerson
        => _area.Text(13);

    public static string AnotherSource
        => _area.Text(14);

    public static string FindSourcePlaceholder
        => _area.Text(15);

    public static string FindSource
        => _area.Text(16);

    public static string NoCitations
        => _area.Text(17);

    public static string PersonSquare
        => _area.Text(18);

    public static string SearchMediaPlaceholder
        => _area.Text(19);

    public static string SearchMedia
        => _area.Text(20);

    public static string MediaToChoose
        => _area.Text(21);

    public static string BatchPlacePlaceholder
        => _area.Text(22);

    public static string BatchDescriptionPlaceholder
        => _area.Text(23);

    public static string TypeAName
        => _area.Text(24);

    /// <summary>
    /// list must already hold two or more records joined with commas; with list "A, B" and last "C"
    /// the default gives "A, B and C".
    /// </summary>
    public static string TargetsAnd(object list, object last)
        => _area.Format(25, [list, last]);

    /// <summary>
    /// For longer sets: list is two records joined by a comma and count is how many are left over,
    /// so "A, B" with 3 gives "A, B and 3 others".
    /// </summary>
    public static string TargetsAndOthers(object list, object count)
        => _area.Format(26, [list, count]);

    public static string NoEvents
        => _area.Text(27);

    /// <summary>
    /// Three shapes of one event line: EventWith has no date slot and EventDate no partner slot.
    /// EventWithDate takes all three, so type Marriage, partner P and date D give "Marriage with P,
    /// D".
    /// </summary>
    public static string EventWith(object type, object partner)
        => _area.Format(28, [type, partner]);

    public static string EventWithDate(object type, object partner, object date)
        => _area.Format(29, [type, partner, date]);

    public static string EventDate(object type, object date)
        => _area.Format(30, [type, date]);

    public static string NoSourcesYet
        => _area.Text(31);

    public static string NoSourceMatches
        => _area.Text(32);

    public static string NoPage
        => _area.Text(33);

    public static string ClickItemsToLink
        => _area.Text(34);

    public static string ClickItemToChoose
        => _area.Text(35);

    /// <summary>
    /// count is a long, and entry 36 is built with TextEntry.Plural from a one-item form and a
    /// {count} form, unlike BatchHelp, which uses one plain entry.
    /// </summary>
    public static string ItemsChosen(long count)
        => _area.Format(36, [count]);

    public static string NothingMoreToLink
        => _area.Text(37);

    public static string NothingMatches
        => _area.Text(38);

    public static string LinkedToName(object name)
        => _area.Format(39, [name]);

    public static string OtherMedia
        => _area.Text(40);

    /// <summary>
    /// The note on entry 41 requires count to be 2 or more, since the sentence says "all {count}
    /// items".
    /// </summary>
    public static string BatchHelp(object count)
        => _area.Format(41, [count]);

    public static string DragSquareOnto(object name)
        => _area.Format(42, [name]);

    public static string FindPersonInPhoto
        => _area.Text(43);

    public static string WhoseEvent
        => _area.Text(44);

    /// <summary>
    /// Also a Plural entry: the one-item form names no number, and only the other form puts count
    /// into the heading.
    /// </summary>
    public static string AlreadyLinkedTo(long count)
        => _area.Format(45, [count]);

    public static string AllEventTypes
        => _area.Text(46);

    public static string EventTypeFilter
        => _area.Text(47);

    /// <summary>
    /// The single table every accessor reads: the first argument names the area, the second lists
    /// the keys in index order and the third gives each key's English default in the same order,
    /// with a Note saying where the text appears or what its arguments hold.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "MediaDialogs",
        [
            "WithoutTitleTip", "ExifDateTip", "DescriptionPlaceholder", "TitlePlaceholder", "PlacePlaceholder",
            "UseDateTaken", "LinkTo", "RecordsToLinkTo", "TakeOutOfList", "RemoveNamed", "NothingChosen",
            "AddLabel", "KindToAdd", "AnotherPerson", "AnotherSource", "FindSourcePlaceholder", "FindSource",
            "NoCitations", "PersonSquare", "SearchMediaPlaceholder", "SearchMedia", "MediaToChoose",
            "BatchPlacePlaceholder", "BatchDescriptionPlaceholder", "TypeAName", "TargetsAnd", "TargetsAndOthers",
            "NoEvents", "EventWith", "EventWithDate", "EventDate", "NoSourcesYet", "NoSourceMatches", "NoPage",
            "ClickItemsToLink", "ClickItemToChoose", "ItemsChosen", "NothingMoreToLink", "NothingMatches",
            "LinkedToName", "OtherMedia", "BatchHelp", "DragSquareOnto", "FindPersonInPhoto", "WhoseEvent",
            "AlreadyLinkedTo", "AllEventTypes", "EventTypeFilter",
        ],
        [
            new TextEntry("Without a title, the file's name is shown"),
            new TextEntry("When the camera or scanner made the file. For a scan of an old photo this is the day of the scan, not when the photo was taken."),
            new TextEntry("Who is in the picture, what the document says, where it came from"),
            new TextEntry("Such as Confirmation in Testvik church") { Note = "Testvik is a made-up place; any local example will do." },
            new TextEntry("Where it was taken or made"),
            new TextEntry("Use the date taken ({date})", ["date"]) { Note = "A link that uses the date in a picture's file as the item's date; date is that date." },
            new TextEntry("Link to") { Note = "Label of the list of records media items will be linked to." },
            new TextEntry("Records to link to"),
            new TextEntry("Take it out of the list"),
            new TextEntry("Remove {record}", ["record"]) { Note = "For screen readers; record is a person's name, an event or a source." },
            new TextEntry("Nothing chosen yet."),
            new TextEntry("Add") { Note = "Label of the choice of what kind of record to add to the list (person, event, source, citation)." },
            new TextEntry("Kind of record to add"),
            new TextEntry("Another person"),
            new TextEntry("Another source"),
            new TextEntry("Type part of a source's title"),
            new TextEntry("Find a source"),
            new TextEntry("This source has no citations yet."),
            new TextEntry("The person's square: drag it or its corners; arrow keys move it, Shift and arrows resize it"),
            new TextEntry("Search media…"),
            new TextEntry("Search media"),
            new TextEntry("Media to choose from"),
            new TextEntry("Where they were taken or made"),
            new TextEntry("Such as Scans from the regional archive, May 2019"),
            new TextEntry("Type a name"),
            new TextEntry("{list} and {last}", ["list", "last"]) { Note = "Records media is linked to, in the history: list is two or more joined with commas." },
            new TextEntry("{list} and {count} others", ["list", "count"]) { Note = "Records media is linked to, in the history: list is two joined with a comma; count is 2 or more." },
            new TextEntry("No events are recorded for this person."),
            new TextEntry("{type} with {partner}", ["type", "partner"]) { Note = "An event in a list: type is an event type (Marriage), partner a name." },
            new TextEntry("{type} with {partner}, {date}", ["type", "partner", "date"]) { Note = "An event in a list: type is an event type (Marriage), partner a name." },
            new TextEntry("{type}, {date}", ["type", "date"]) { Note = "An event in a list: type is an event type (Birth)." },
            new TextEntry("There are no sources yet. Add them in the Sources section."),
            new TextEntry("No source matches."),
            new TextEntry("(no page)") { Note = "A citation without a page (where in the source)." },
            new TextEntry("Click the items to link."),
            new TextEntry("Click the one to use.") { Note = "Under the media picker when only one item can be chosen (a person's picture)." },
            TextEntry.Plural("1 item chosen.", "{count} items chosen.", ["count"], null),
            new TextEntry("There is nothing more in the media library to link. Import files first."),
            new TextEntry("Nothing matches."),
            new TextEntry("Linked to {name}", ["name"]) { Note = "Heading over the pictures already linked to a person (or their events), first in the list when choosing their picture; name is the person's name." },
            new TextEntry("Other media") { Note = "Heading over the rest of the media library, below the pictures already linked to the person." },
            new TextEntry("What you fill in is set on all {count} items. Fields left empty are not changed.", ["count"]) { Note = "count is 2 or more." },
            new TextEntry("Drag the square onto {name}, and resize it by its corners. The arrow keys move it; with Shift they resize it.", ["name"]) { Note = "name is a person's name." },
            new TextEntry("Find the person in the photo."),
            new TextEntry("Whose event? Type a name") { Note = "Placeholder of the name search when linking media to an event: the person is found first, then their events." },
            TextEntry.Plural("Already linked to the item", "Already linked to the {count} items", ["count"], "Heading over the persons the media items are already linked to, offered first when linking them to an event."),
            new TextEntry("All events") { Note = "The first choice in the filter of a person's events by type." },
            new TextEntry("Type of event") { Note = "Name of the filter of a person's events by type, for screen readers." },
        ]);
}
