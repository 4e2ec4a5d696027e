/*
 * Builds the phrases that describe media actions in the history, such as linking, unlinking,
 * deleting, collection changes and tone edits. Each method hands an index and its arguments to
 * Phrase on the shared TextArea and returns the resulting Phrase rather than a string. Most
 * sentences come in pairs, one naming a single item by title or file name and one taking a count
 * of two or more, and the caller picks between them. TheCollection and ItemsCount build phrases
 * that their notes describe as filling the collection or items slot of another sentence.
 */
namespace Solnolio.Core.Localization.Texts;

public static class MediaHistory
{
    /// <summary>
    /// Unlike the paired sentences below, this is one Plural entry that takes both record and
    /// count, so the same method serves one item and many.
    /// </summary>
    public static Phrase LinkedMediaTo(object record, long count)
        => _area.Phrase(0, [record, count]);

    public static Phrase UnlinkedFrom(object item, object record)
        => _area.Phrase(1, [item, record]);

    /// <summary>
    /// DeletedMediaItem names one item; DeletedMediaItems takes a count whose note requires 2 or
    /// more, so a single deletion goes through the first.
    /// </summary>
    public static Phrase DeletedMediaItem(object item)
        => _area.Phrase(2, [item]);

    public static Phrase DeletedMediaItems(object count)
        => _area.Phrase(3, [count]);

    public static Phrase AddedToCollection(object file, object collection)
        => _area.Phrase(4, [file, collection]);

    /// <summary>
    /// The entry writes the count as {count:N0}, the .NET whole-number format with group
    /// separators, while DeletedMediaItems, AddedItems and LinkedItems use a plain {count}.
    /// </summary>
    public static Phrase AddedItemsToCollection(object count, object collection)
        => _area.Phrase(5, [count, collection]);

    /// <summary>
    /// Takes no arguments, so it passes an empty array; it is meant as the collection value of
    /// AddedItemsToCollection and similar sentences when no name is at hand.
    /// </summary>
    public static Phrase TheCollection
        => _area.Phrase(6, []);

    public static Phrase EditedPicture(object item)
        => _area.Phrase(7, [item]);

    public static Phrase SetPictureOf(object person)
        => _area.Phrase(8, [person]);

    public static Phrase AddedCollection(object collection)
        => _area.Phrase(9, [collection]);

    public static Phrase ChangedCollection(object collection)
        => _area.Phrase(10, [collection]);

    public static Phrase DeletedCollection(object collection)
        => _area.Phrase(11, [collection]);

    public static Phrase RemovedFrom(object item, object collection)
        => _area.Phrase(12, [item, collection]);

    public static Phrase RemovedItemsFrom(object count, object collection)
        => _area.Phrase(13, [count, collection]);

    /// <summary>
    /// LinkedItemTo names one item, LinkedItemsTo takes a count of two or more; in both, records is
    /// a single value that already holds the joined names, such as those built by
    /// MediaDialogs.TargetsAnd and TargetsAndOthers.
    /// </summary>
    public static Phrase LinkedItemTo(object item, object records)
        => _area.Phrase(14, [item, records]);

    public static Phrase LinkedItemsTo(object count, object records)
        => _area.Phrase(15, [count, records]);

    public static Phrase ChangedItem(object item)
        => _area.Phrase(16, [item]);

    public static Phrase ChangedItems(object count)
        => _area.Phrase(17, [count]);

    /// <summary>
    /// Gives the {items} value for the tone sentences that follow when several items change; for
    /// one item the caller passes its title instead.
    /// </summary>
    public static Phrase ItemsCount(object count)
        => _area.Phrase(18, [count]);

    /// <summary>
    /// AutoContrastFor, NormalLevelsFor, ShowedGray and ShowedSepia each serve one item or many
    /// through a single entry, because their English wording is the same either way.
    /// </summary>
    public static Phrase AutoContrastFor(object items)
        => _area.Phrase(19, [items]);

    public static Phrase NormalLevelsFor(object items)
        => _area.Phrase(20, [items]);

    public static Phrase ShowedGray(object items)
        => _area.Phrase(21, [items]);

    public static Phrase ShowedSepia(object items)
        => _area.Phrase(22, [items]);

    /// <summary>
    /// ShowedOwnColour takes one title and ShowedOwnColours a number of items such as an ItemsCount
    /// phrase, because the default wording needs "its" or "their".
    /// </summary>
    public static Phrase ShowedOwnColour(object items)
        => _area.Phrase(23, [items]);

    public static Phrase ShowedOwnColours(object items)
        => _area.Phrase(24, [items]);

    /// <summary>
    /// AddedToMedia is for a newly added file and LinkedFile for one already in the media being
    /// linked to a record; AddedItems and LinkedItems are their counterparts for two or more.
    /// </summary>
    public static Phrase AddedToMedia(object file)
        => _area.Phrase(25, [file]);

    public static Phrase AddedItems(object count)
        => _area.Phrase(26, [count]);

    public static Phrase LinkedFile(object file)
        => _area.Phrase(27, [file]);

    public static Phrase LinkedItems(object count)
        => _area.Phrase(28, [count]);

    /// <summary>
    /// Keys and entries share one order with the indices above, from LinkedMediaTo at 0 to
    /// LinkedItems at 28; the first entry is the only Plural one in this area.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "MediaHistory",
        [
            "LinkedMediaTo", "UnlinkedFrom", "DeletedMediaItem", "DeletedMediaItems", "AddedToCollection",
            "AddedItemsToCollection", "TheCollection", "EditedPicture", "SetPictureOf", "AddedCollection",
            "ChangedCollection", "DeletedCollection", "RemovedFrom", "RemovedItemsFrom", "LinkedItemTo",
            "LinkedItemsTo", "ChangedItem", "ChangedItems", "ItemsCount", "AutoContrastFor", "NormalLevelsFor",
            "ShowedGray", "ShowedSepia", "ShowedOwnColour", "ShowedOwnColours", "AddedToMedia", "AddedItems",
            "LinkedFile", "LinkedItems",
        ],
        [
            TextEntry.Plural("Linked a media item to {record}", "Linked {count} media items to {record}", ["record", "count"], "record is a person's name or a source's title."),
            new TextEntry("Unlinked {item} from {record}", ["item", "record"]) { Note = "item is a media item's title or file name; record a person's name or a source's title." },
            new TextEntry("Deleted media item {item}", ["item"]) { Note = "item is the media item's title or file name." },
            new TextEntry("Deleted {count} media items", ["count"]) { Note = "count is 2 or more." },
            new TextEntry("Added {file} to {collection}", ["file", "collection"]) { Note = "file is a media item's title or a file's name, collection a collection's name." },
            new TextEntry("Added {count:N0} media items to {collection}", ["count", "collection"]) { Note = "count is 2 or more; collection is a collection's name." },
            new TextEntry("the collection") { Note = "A collection without a name at hand, in a sentence: Added 3 media items to the collection." },
            new TextEntry("Edited the picture {item}", ["item"]) { Note = "How a picture is shown was changed (turned, cropped, toned); item is its title or file name." },
            new TextEntry("Set the picture of {person}", ["person"]) { Note = "person is a person's name." },
            new TextEntry("Added collection {collection}", ["collection"]) { Note = "A collection of media." },
            new TextEntry("Changed collection {collection}", ["collection"]) { Note = "A collection of media." },
            new TextEntry("Deleted collection {collection}", ["collection"]) { Note = "A collection of media." },
            new TextEntry("Removed {item} from {collection}", ["item", "collection"]) { Note = "item is a media item's title or file name, collection a collection's name." },
            new TextEntry("Removed {count:N0} media items from {collection}", ["count", "collection"]) { Note = "count is 2 or more." },
            new TextEntry("Linked {item} to {records}", ["item", "records"]) { Note = "item is a media item's title or file name; records the persons, events or sources it was linked to." },
            new TextEntry("Linked {count:N0} media items to {records}", ["count", "records"]) { Note = "count is 2 or more; records the persons, events or sources they were linked to." },
            new TextEntry("Changed media item {item}", ["item"]) { Note = "item is a media item's title or file name." },
            new TextEntry("Changed {count:N0} media items", ["count"]) { Note = "count is 2 or more." },
            new TextEntry("{count:N0} media items", ["count"]) { Note = "Several media items, in a sentence below; count is 2 or more." },
            new TextEntry("Auto contrast for {items}", ["items"]) { Note = "items is a media item's title, or a number of media items." },
            new TextEntry("Normal brightness and contrast for {items}", ["items"]) { Note = "items is a media item's title, or a number of media items." },
            new TextEntry("Showed {items} in black-and-white", ["items"]) { Note = "items is a media item's title, or a number of media items." },
            new TextEntry("Showed {items} in sepia", ["items"]) { Note = "items is a media item's title, or a number of media items." },
            new TextEntry("Showed {items} in its own colours", ["items"]) { Note = "items is one media item's title." },
            new TextEntry("Showed {items} in their own colours", ["items"]) { Note = "items is a number of media items (3 media items)." },
            new TextEntry("Added {file} to the media", ["file"]) { Note = "file is a file's name." },
            new TextEntry("Added {count} media items", ["count"]) { Note = "count is 2 or more." },
            new TextEntry("Linked {file}", ["file"]) { Note = "file is a file's name, already in the media, linked to a record." },
            new TextEntry("Linked {count} media items", ["count"]) { Note = "count is 2 or more." },
        ]);
}
