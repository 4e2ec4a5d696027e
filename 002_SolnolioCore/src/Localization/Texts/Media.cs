/*
 * Serves the wording of the Media page and its dialogs through one static class of read-only
 * accessors. Each accessor makes a one-line call into the single TextArea held in _area. Fixed
 * wording is read with Text and a number. Wording with blanks is read with Format, the same kind
 * of number, and an array of values. The number is the position of the accessor's name in the key
 * list and of its English entry in the entry list, so the accessors, keys and entries must stay in
 * the same order. Appending a new string at the end of both lists leaves every existing number
 * unchanged.
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// The text shown on the Media page, and in the dialogs reached from it — importing media,
/// linking it to a person, an event, a source or a citation; showing the collections it is
/// grouped into.
/// </summary>
public static class Media
{
    /// <summary>
    /// Entry 0, the first key in _area. The values go in the same order as the entry's names, shown
    /// then count, so ShowingOf(12, 40) lines up 12 with {shown} and 40 with {count}. Neither
    /// placeholder has a format suffix. The object parameters accept either numbers or text the
    /// caller has already formatted.
    /// </summary>
    public static string ShowingOf(object shown, object count) => _area.Format(0, [shown, count]);
    /// <summary>
    /// Entry 1. The entry's note says record is a person's name or a source's title, so callers
    /// pass display text, not a record object.
    /// </summary>
    public static string LinkMediaTo(object record) => _area.Format(1, [record]);
    /// <summary>
    /// Entry 2 is the label of the button that commits the chosen links. It is unrelated to the
    /// record-link labels at entries 28 to 34.
    /// </summary>
    public static string Link => _area.Text(2);
    /// <summary>
    /// Entries 3 and 4, read by the next two accessors, are fixed failure messages with no blanks,
    /// so they go through Text and take no arguments.
    /// </summary>
    public static string MediaNotLinked => _area.Text(3);
    public static string MediaNotUnlinked => _area.Text(4);
    public static string ImportingMedia => _area.Text(5);
    /// <summary>
    /// Entry 6, the import progress text when files are copied on behalf of a person or source.
    /// Entries 60 to 63 cover a single file or several paths, with or without a collection.
    /// </summary>
    public static string CopyingFilesFor(object record) => _area.Format(6, [record]);
    public static string ImportFinished => _area.Text(7);
    public static string FilesNotImported => _area.Text(8);
    /// <summary>
    /// This is the first of the accessors whose entry is built with TextEntry.Plural, which carries
    /// a singular and a plural wording. Like the others of that kind, it takes its count as long
    /// rather than object. Both wordings here keep {count}, so for 1 and for 5 the number itself
    /// appears.
    /// </summary>
    public static string FileCount(long count) => _area.Format(9, [count]);
    /// <summary>
    /// Entries 10 to 18, apart from 11 and 16, are the captions in a media item's details panel.
    /// The file kind, size, pixel size, file count, date added and position sit beside them.
    /// </summary>
    public static string FieldFile => _area.Text(10);
    /// <summary>
    /// Entry 11 is shown instead of a file name when the item's file is not in the media folder.
    /// </summary>
    public static string NoFileInFolder => _area.Text(11);
    public static string FieldKind => _area.Text(12);
    public static string FieldSize => _area.Text(13);
    public static string FieldPixels => _area.Text(14);
    public static string FieldFiles => _area.Text(15);
    /// <summary>
    /// Entry 16. Its note limits count to 2 or more, which is why it is a plain entry read with
    /// Format, not a Plural one, and why count is object.
    /// </summary>
    public static string FilesFirstShown(object count) => _area.Format(16, [count]);
    public static string FieldAdded => _area.Text(17);
    public static string FieldPosition => _area.Text(18);
    public static string LinkedTo => _area.Text(19);
    /// <summary>
    /// Entry 20, a Plural entry. Both wordings format count with N0, so a selection of 1234 items
    /// is written with group separators for the current number format. A count of 1 picks the
    /// singular wording.
    /// </summary>
    public static string ItemsSelected(long count) => _area.Format(20, [count]);
    public static string NoneHasFile => _area.Text(21);
    /// <summary>
    /// Entry 22, a Plural entry with two values in the order size, count. The plural form is chosen
    /// by count, not size. The note expects size as finished text such as 2.4 MB, which is the kind
    /// of text SizeMegabytes and its neighbours produce.
    /// </summary>
    public static string SizeInFiles(object size, long count) => _area.Format(22, [size, count]);
    public static string Untitled => _area.Text(23);
    /// <summary>
    /// Entry 24, the smallest size unit. It is a Plural entry taking a whole number of bytes as
    /// long, so 1 gives the byte wording and 512 the bytes wording.
    /// </summary>
    public static string SizeBytes(long count) => _area.Format(24, [count]);
    /// <summary>
    /// Entry 25. The 0.# suffix allows at most one decimal and drops a trailing zero, so a size of
    /// 1.5 shows as 1.5 KB and 2.0 as 2 KB. The caller divides the byte count down to the unit
    /// before calling. Which unit to use is the caller's choice.
    /// </summary>
    public static string SizeKilobytes(object size) => _area.Format(25, [size]);
    public static string SizeMegabytes(object size) => _area.Format(26, [size]);
    /// <summary>
    /// Entry 27 is the only size entry with two decimals (0.##), so 1.234 shows as 1.23 GB and 1.5
    /// as 1.5 GB. The kilobyte and megabyte entries keep one decimal.
    /// </summary>
    public static string SizeGigabytes(object size) => _area.Format(27, [size]);
    /// <summary>
    /// Entries 28 to 30 name what a media item is linked to when no richer description applies.
    /// They cover a person's main picture, another kind of record, and a record that no longer
    /// exists.
    /// </summary>
    public static string LinkMainPicture => _area.Text(28);
    public static string LinkRecord => _area.Text(29);
    public static string LinkDeleted => _area.Text(30);
    /// <summary>
    /// Entry 31 describes a link to an event with the people in it. Its order is type, persons,
    /// year, as in Christening of a name, then the year. Entry 32, the next accessor, drops persons
    /// for an event of no one.
    /// </summary>
    public static string LinkEventOfYear(object type, object persons, object year) => _area.Format(31, [type, persons, year]);
    public static string LinkEventYear(object type, object year) => _area.Format(32, [type, year]);
    /// <summary>
    /// Entries 33 and 34 describe a link to a citation. Entry 34 adds page between title and year,
    /// so callers choose one or the other by whether a page is known.
    /// </summary>
    public static string LinkCitationYear(object title, object year) => _area.Format(33, [title, year]);
    public static string LinkCitationPageYear(object title, object page, object year) => _area.Format(34, [title, page, year]);
    /// <summary>
    /// Entries 35 to 37 label the three tile sizes. Entries 38 and 39, after them, label the two
    /// grid orders.
    /// </summary>
    public static string TileSmall => _area.Text(35);
    public static string TileMedium => _area.Text(36);
    public static string TileLarge => _area.Text(37);
    public static string SortRecentlyAdded => _area.Text(38);
    public static string SortFileName => _area.Text(39);
    /// <summary>
    /// Entry 40 is the page heading. Entry 41, the next accessor, is used when a filter hides some
    /// items and takes shown before count. Both format their counts with N0. The note says list is
    /// Media or a collection's name.
    /// </summary>
    public static string Heading(object list, object count) => _area.Format(40, [list, count]);
    public static string HeadingFiltered(object list, object shown, object count) => _area.Format(41, [list, shown, count]);
    public static string NoMediaYet => _area.Text(42);
    /// <summary>
    /// Entry 43, the empty-state text of a collection, with the collection's name as the only
    /// value. Entry 42 is the empty-state text when there is no media at all.
    /// </summary>
    public static string CollectionEmpty(object collection) => _area.Format(43, [collection]);
    /// <summary>
    /// Entry 44 is a dialog title naming the item. Entry 45 is the fixed label of the button in it,
    /// and entry 46 the message when setting the picture fails.
    /// </summary>
    public static string UseAsPictureTitle(object item) => _area.Format(44, [item]);
    public static string UseAsPicture => _area.Text(45);
    public static string PictureNotSet => _area.Text(46);
    /// <summary>
    /// Entry 47 names the collection being left. Entry 48 is the same action without a name.
    /// </summary>
    public static string RemoveFromNamed(object collection) => _area.Format(47, [collection]);
    public static string RemoveFromCollection => _area.Text(48);
    /// <summary>
    /// Entry 49 is the first entry of the collection list and stands for every media item.
    /// </summary>
    public static string AllMedia => _area.Text(49);
    public static string NewCollection => _area.Text(50);
    /// <summary>
    /// Entry 51, a button label that both makes a collection and fills it. Its count is formatted
    /// with N0, while the plain Create at entry 52 takes no value.
    /// </summary>
    public static string CreateAndAdd(object count) => _area.Format(51, [count]);
    public static string Create => _area.Text(52);
    /// <summary>
    /// Entry 53, sample text inside the new-collection name box. Its note tells translators that a
    /// local example may replace the one given.
    /// </summary>
    public static string CollectionNamePlaceholder => _area.Text(53);
    /// <summary>
    /// Entry 54 announces a collection's deletion with no count. Entry 55, the next accessor, is a
    /// Plural entry that also says the items stay. Its singular wording writes the item without a
    /// number, so a count of 1 leaves no digit in the text.
    /// </summary>
    public static string DeleteCollectionMessage(object collection) => _area.Format(54, [collection]);
    public static string DeleteCollectionWithItems(object collection, long count) => _area.Format(55, [collection, count]);
    public static string ItemsNotAdded => _area.Text(56);
    public static string ItemsNotRemoved => _area.Text(57);
    /// <summary>
    /// Entry 58 titles the link dialog for one item by its name. Entry 59, the next accessor,
    /// titles it for several and notes count as 2 or more.
    /// </summary>
    public static string LinkItemTitle(object item) => _area.Format(58, [item]);
    public static string LinkItemsTitle(object count) => _area.Format(59, [count]);
    /// <summary>
    /// Entries 60 to 63 are the four progress texts for copying into the media folder. They cover
    /// one named file or a count of files and folders, each with or without a collection, so the
    /// caller picks by how many paths were dropped and whether a collection is the target.
    /// </summary>
    public static string CopyingFile(object file) => _area.Format(60, [file]);
    public static string CopyingFileFor(object file, object collection) => _area.Format(61, [file, collection]);
    public static string CopyingPaths(object count) => _area.Format(62, [count]);
    public static string CopyingPathsFor(object count, object collection) => _area.Format(63, [count, collection]);
    /// <summary>
    /// Entry 64, a Plural entry. The singular wording writes the 1 itself instead of using {count},
    /// so it reads the same whatever formatting count would have had.
    /// </summary>
    public static string FilesImported(long count) => _area.Format(64, [count]);
    /// <summary>
    /// Entry 65 reports one duplicate by name and says it is selected. Entry 66, the next accessor,
    /// reports several by count and up to three names, with count first in the argument array.
    /// </summary>
    public static string DuplicateFile(object names) => _area.Format(65, [names]);
    public static string DuplicateFiles(object count, object names) => _area.Format(66, [count, names]);
    /// <summary>
    /// Entry 67. Its note says files is a ready-made list of up to three file names, each with its
    /// reason. The caller builds that list; this accessor only places it after the count.
    /// </summary>
    public static string CouldNotBeRead(object count, object files) => _area.Format(67, [count, files]);
    /// <summary>
    /// Entry 68, a button label for several selected items. Entry 135 is the matching menu item
    /// with an ellipsis.
    /// </summary>
    public static string EditTogether(object count) => _area.Format(68, [count]);
    public static string ItemNotOpened => _area.Text(69);
    public static string EditItemTitle => _area.Text(70);
    public static string ItemNotSaved => _area.Text(71);
    /// <summary>
    /// Entry 72 titles the editor for several items. Entry 70 is the single-item title without a
    /// count.
    /// </summary>
    public static string EditItemsTitle(object count) => _area.Format(72, [count]);
    public static string ItemsNotSaved => _area.Text(73);
    /// <summary>
    /// Entries 74 and 75 are failure messages for the picture adjustments offered by the Adjust
    /// menu at entry 130.
    /// </summary>
    public static string LevelsNotSet => _area.Text(74);
    public static string ToneNotSet => _area.Text(75);
    /// <summary>
    /// Entry 76 writes a number of items as a phrase. The notes of entries 77 and 78 name such a
    /// phrase as one possible value of their items placeholder.
    /// </summary>
    public static string ItemsCount(object count) => _area.Format(76, [count]);
    public static string DeleteItemsMessage(object items) => _area.Format(77, [items]);
    /// <summary>
    /// Entry 78, a Plural entry whose plural is chosen by count, the number of links, not by how
    /// many items are deleted. Items may already be a phrase such as 3 media items while count is
    /// 1.
    /// </summary>
    public static string DeleteItemsWithLinks(object items, long count) => _area.Format(78, [items, count]);
    public static string DeleteItemTitle => _area.Text(79);
    public static string DeleteItemsTitle => _area.Text(80);
    public static string ItemNotDeleted => _area.Text(81);
    public static string ItemsNotDeleted => _area.Text(82);
    /// <summary>
    /// Entries 83 and 84 are spoken labels for screen readers, naming the item by its title or file
    /// name.
    /// </summary>
    public static string OpenOnMediaPage(object item) => _area.Format(83, [item]);
    public static string UnlinkNamed(object item) => _area.Format(84, [item]);
    /// <summary>
    /// Entry 85 is a caption over a picture reached only through a citation of the person's events.
    /// </summary>
    public static string FromCitation => _area.Text(85);
    public static string UnlinkTip => _area.Text(86);
    public static string NoMediaLinked => _area.Text(87);
    /// <summary>
    /// Entries 88 and 89 are the two states of one toggle, so the caller swaps between them as the
    /// search panel opens and closes.
    /// </summary>
    public static string ShowSearchAndFilters => _area.Text(88);
    public static string CollapseSearchAndFilters => _area.Text(89);
    /// <summary>
    /// Entry 90 describes the search: every word must match somewhere in the title, description,
    /// place or file name.
    /// </summary>
    public static string SearchTip => _area.Text(90);
    /// <summary>
    /// Entries 91 and 92 are screen-reader labels for showing or editing a named collection.
    /// </summary>
    public static string ShowNamed(object collection) => _area.Format(91, [collection]);
    public static string EditNamed(object collection) => _area.Format(92, [collection]);
    public static string EditCollectionTip => _area.Text(93);
    public static string KindsOfMedia => _area.Text(94);
    /// <summary>
    /// Entry 95 labels the filter. Entry 96, after it, is its longer tooltip.
    /// </summary>
    public static string OnlyUnlinked => _area.Text(95);
    public static string OnlyUnlinkedTip => _area.Text(96);
    public static string Order => _area.Text(97);
    public static string Thumbnails => _area.Text(98);
    public static string ThumbnailSize => _area.Text(99);
    public static string ImportTip => _area.Text(100);
    /// <summary>
    /// Entry 101 names the Enter key in brackets. Its note tells translators to keep the key name
    /// as it is, and entry 105 carries the same instruction for Delete.
    /// </summary>
    public static string EditTip => _area.Text(101);
    public static string AddToCollection => _area.Text(102);
    public static string AddToCollectionTip => _area.Text(103);
    public static string RemoveFromCollectionTip => _area.Text(104);
    public static string DeleteTip => _area.Text(105);
    public static string DeleteSelected => _area.Text(106);
    /// <summary>
    /// Entry 107 is the accessible name of the grid of tiles, for screen readers.
    /// </summary>
    public static string MediaGrid => _area.Text(107);
    public static string DropToImport => _area.Text(108);
    /// <summary>
    /// Entry 109 fills the details panel when nothing is selected.
    /// </summary>
    public static string SelectItem => _area.Text(109);
    public static string OpenLargeTip => _area.Text(110);
    public static string EditItemTip => _area.Text(111);
    public static string EditTheItem => _area.Text(112);
    public static string LinkTip => _area.Text(113);
    public static string LinkToRecord => _area.Text(114);
    public static string OpenPersonTip => _area.Text(115);
    /// <summary>
    /// Entry 116 is a screen-reader label whose record value is what the item is linked to, such as
    /// a person's name.
    /// </summary>
    public static string OpenNamed(object record) => _area.Format(116, [record]);
    public static string RemoveLinkTip => _area.Text(117);
    /// <summary>
    /// Entry 118 is the spoken counterpart of the tooltip at entry 117.
    /// </summary>
    public static string UnlinkFromNamed(object record) => _area.Format(118, [record]);
    public static string NotLinkedYet => _area.Text(119);
    public static string InCollections => _area.Text(120);
    public static string ShowCollectionTip => _area.Text(121);
    /// <summary>
    /// Entry 122 is a tooltip telling the user that the map opens in the browser. Entry 123 is the
    /// matching button text.
    /// </summary>
    public static string PositionTip => _area.Text(122);
    public static string ShowPosition => _area.Text(123);
    public static string EditThemTip => _area.Text(124);
    public static string EditThem => _area.Text(125);
    public static string LinkThemTip => _area.Text(126);
    public static string LinkThem => _area.Text(127);
    public static string AddThemToCollection => _area.Text(128);
    /// <summary>
    /// Entry 129 explains the Adjust menu and says the files themselves are never changed by it.
    /// </summary>
    public static string AdjustTip => _area.Text(129);
    public static string Adjust => _area.Text(130);
    public static string DeleteThem => _area.Text(131);
    public static string NewCollectionEllipsis => _area.Text(132);
    /// <summary>
    /// Entry 133 is the Adjust menu choice that returns pictures to normal brightness and contrast.
    /// </summary>
    public static string NormalLevels => _area.Text(133);
    public static string Open => _area.Text(134);
    /// <summary>
    /// Entry 135 is the menu form of EditTogether, with an ellipsis and the same N0 count.
    /// </summary>
    public static string EditTogetherEllipsis(object count) => _area.Format(135, [count]);
    public static string EditEllipsis => _area.Text(136);
    public static string LinkToEllipsis => _area.Text(137);
    /// <summary>
    /// Entry 138 is a menu item that copies the selected items as shown, for pasting into another
    /// app.
    /// </summary>
    public static string Copy => _area.Text(138);
    public static string OpenInPlayer => _area.Text(139);
    public static string PlayerNotOpened => _area.Text(140);
    /// <summary>
    /// Entry 141, reported when no app opened a recording. Its values are the file's name, then the
    /// path of the saved copy.
    /// </summary>
    public static string NoPlayer(object name, object path) => _area.Format(141, [name, path]);
    /// <summary>
    /// Entry 142 is the last entry. Its accessor is the last in the list, and RecordingMissing is
    /// the last key in _area.
    /// </summary>
    public static string RecordingMissing => _area.Text(142);

    /// <summary>
    /// Holds the area name, then the 143 keys, then the English entries in the same order. The
    /// accessors above refer to it by number only, so inserting or removing an item in one list
    /// without the other two shifts every later accessor onto the wrong text.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "Media",
        [
            "ShowingOf", "LinkMediaTo", "Link", "MediaNotLinked", "MediaNotUnlinked", "ImportingMedia",
            "CopyingFilesFor", "ImportFinished", "FilesNotImported", "FileCount", "FieldFile", "NoFileInFolder",
            "FieldKind", "FieldSize", "FieldPixels", "FieldFiles", "FilesFirstShown", "FieldAdded",
            "FieldPosition", "LinkedTo", "ItemsSelected", "NoneHasFile", "SizeInFiles", "Untitled",
            "SizeBytes", "SizeKilobytes", "SizeMegabytes", "SizeGigabytes", "LinkMainPicture", "LinkRecord",
            "LinkDeleted", "LinkEventOfYear", "LinkEventYear", "LinkCitationYear", "LinkCitationPageYear", "TileSmall",
            "TileMedium", "TileLarge", "SortRecentlyAdded", "SortFileName", "Heading", "HeadingFiltered",
            "NoMediaYet", "CollectionEmpty", "UseAsPictureTitle", "UseAsPicture", "PictureNotSet", "RemoveFromNamed",
            "RemoveFromCollection", "AllMedia", "NewCollection", "CreateAndAdd", "Create", "CollectionNamePlaceholder",
            "DeleteCollectionMessage", "DeleteCollectionWithItems", "ItemsNotAdded", "ItemsNotRemoved", "LinkItemTitle", "LinkItemsTitle",
            "CopyingFile", "CopyingFileFor", "CopyingPaths", "CopyingPathsFor", "FilesImported", "DuplicateFile",
            "DuplicateFiles", "CouldNotBeRead", "EditTogether", "ItemNotOpened", "EditItemTitle", "ItemNotSaved",
            "EditItemsTitle", "ItemsNotSaved", "LevelsNotSet", "ToneNotSet", "ItemsCount", "DeleteItemsMessage",
            "DeleteItemsWithLinks", "DeleteItemTitle", "DeleteItemsTitle", "ItemNotDeleted", "ItemsNotDeleted", "OpenOnMediaPage",
            "UnlinkNamed", "FromCitation", "UnlinkTip", "NoMediaLinked", "ShowSearchAndFilters", "CollapseSearchAndFilters",
            "SearchTip", "ShowNamed", "EditNamed", "EditCollectionTip", "KindsOfMedia", "OnlyUnlinked",
            "OnlyUnlinkedTip", "Order", "Thumbnails", "ThumbnailSize", "ImportTip", "EditTip",
            "AddToCollection", "AddToCollectionTip", "RemoveFromCollectionTip", "DeleteTip", "DeleteSelected", "MediaGrid",
            "DropToImport", "SelectItem", "OpenLargeTip", "EditItemTip", "EditTheItem", "LinkTip",
            "LinkToRecord", "OpenPersonTip", "OpenNamed", "RemoveLinkTip", "UnlinkFromNamed", "NotLinkedYet",
            "InCollections", "ShowCollectionTip", "PositionTip", "ShowPosition", "EditThemTip", "EditThem",
            "LinkThemTip", "LinkThem", "AddThemToCollection", "AdjustTip", "Adjust", "DeleteThem",
            "NewCollectionEllipsis", "NormalLevels", "Open", "EditTogetherEllipsis", "EditEllipsis", "LinkToEllipsis",
            "Copy", "OpenInPlayer", "PlayerNotOpened", "NoPlayer", "RecordingMissing",
        ],
        [
            new TextEntry("Showing {shown} of {count}.", ["shown", "count"]) { Note = "Under a strip of media items, when not all are shown." },
            new TextEntry("Link media to {record}", ["record"]) { Note = "A dialog's title; record is a person's name or a source's title." },
            new TextEntry("Link") { Note = "A button that links the chosen media items." },
            new TextEntry("The media could not be linked"),
            new TextEntry("The media could not be unlinked"),
            new TextEntry("Importing media"),
            new TextEntry("Copying the files into the media folder, for {record}…", ["record"]) { Note = "record is a person's name or a source's title." },
            new TextEntry("Import finished"),
            new TextEntry("The files could not be imported"),
            TextEntry.Plural("{count} file", "{count} files", ["count"], "On a media tile: how many files the item has."),
            new TextEntry("File") { Note = "A media item's detail: the file's name." },
            new TextEntry("No file in the media folder"),
            new TextEntry("Kind") { Note = "A media item's detail: the kind of file (JPEG image, PDF document)." },
            new TextEntry("Size") { Note = "A media item's detail: the file's size." },
            new TextEntry("Pixels") { Note = "A media item's detail: the picture's width × height." },
            new TextEntry("Files") { Note = "A media item's detail: how many files it has." },
            new TextEntry("{count} (the first is shown)", ["count"]) { Note = "count is how many files an item has, 2 or more." },
            new TextEntry("Added") { Note = "A media item's detail: when it was added." },
            new TextEntry("Position") { Note = "A media item's detail: where the picture was taken (from EXIF), as latitude and longitude." },
            new TextEntry("Linked to") { Note = "Heading in a media item's details: the records it is linked to." },
            TextEntry.Plural("{count:N0} item selected", "{count:N0} items selected", ["count"], null),
            new TextEntry("None of them has a file."),
            TextEntry.Plural("{size} in {count:N0} file", "{size} in {count:N0} files", ["size", "count"], "size is a size such as 2.4 MB."),
            new TextEntry("Untitled") { Note = "A media item with neither a title nor a file." },
            TextEntry.Plural("{count} byte", "{count} bytes", ["count"], null),
            new TextEntry("{size:0.#} KB", ["size"]),
            new TextEntry("{size:0.#} MB", ["size"]),
            new TextEntry("{size:0.##} GB", ["size"]),
            new TextEntry("Person, main picture") { Note = "What a media item is linked to: a person, as their main picture." },
            new TextEntry("Record") { Note = "What a media item is linked to, when it is another kind of record." },
            new TextEntry("(deleted)") { Note = "What a media item is linked to, when that record has been deleted." },
            new TextEntry("{type} of {persons}, {year}", ["type", "persons", "year"]) { Note = "A media item's link to an event: type is an event type (Christening), persons a name or names." },
            new TextEntry("{type}, {year}", ["type", "year"]) { Note = "A media item's link to an event of no one: type is an event type." },
            new TextEntry("{title} ({year})", ["title", "year"]) { Note = "A media item's link to a citation: title is its source's title, year the record's year." },
            new TextEntry("{title}, {page} ({year})", ["title", "page", "year"]) { Note = "A media item's link to a citation: title is its source's title, page where in it, year the record's year." },
            new TextEntry("Small") { Note = "A size of the tiles on the Media page." },
            new TextEntry("Medium") { Note = "A size of the tiles on the Media page." },
            new TextEntry("Large") { Note = "A size of the tiles on the Media page." },
            new TextEntry("Recently added") { Note = "An order of the Media page's grid." },
            new TextEntry("File name") { Note = "An order of the Media page's grid." },
            new TextEntry("{list} ({count:N0})", ["list", "count"]) { Note = "The Media page's heading: list is Media or a collection's name." },
            new TextEntry("{list} ({shown:N0} of {count:N0})", ["list", "shown", "count"]) { Note = "The Media page's heading when filtered: list is Media or a collection's name." },
            new TextEntry("No media yet. Import photos, scans and documents with Import, or drop files and folders here."),
            new TextEntry("{collection} is empty. Drag items onto it in the list of collections, or drop files here to import them into it.", ["collection"]) { Note = "collection is a collection's name." },
            new TextEntry("Use {item} as a picture", ["item"]) { Note = "A dialog's title; item is a media item's title or file name." },
            new TextEntry("Use as picture") { Note = "A button: make the photo a person's picture." },
            new TextEntry("The picture could not be set"),
            new TextEntry("Remove from {collection}", ["collection"]) { Note = "A menu item; collection is a collection's name." },
            new TextEntry("Remove from collection"),
            new TextEntry("All media") { Note = "The first entry in the list of collections: every media item." },
            new TextEntry("New collection"),
            new TextEntry("Create and add {count:N0}", ["count"]) { Note = "A button: make the collection and put the selected items in it; count is how many." },
            new TextEntry("Create") { Note = "A button: make the collection." },
            new TextEntry("Such as Confirmations, or Haugen farm") { Note = "Haugen is a made-up farm; any local example will do." },
            new TextEntry("{collection} will be deleted.", ["collection"]) { Note = "collection is a collection's name." },
            TextEntry.Plural("{collection} will be deleted. Its item stays in the media.", "{collection} will be deleted. Its {count:N0} items stay in the media.", ["collection", "count"], "collection is a collection's name."),
            new TextEntry("The items could not be added to the collection"),
            new TextEntry("The items could not be removed from the collection"),
            new TextEntry("Link {item}", ["item"]) { Note = "A dialog's title; item is a media item's title or file name." },
            new TextEntry("Link {count:N0} media items", ["count"]) { Note = "A dialog's title; count is 2 or more." },
            new TextEntry("Copying {file} into the media folder…", ["file"]) { Note = "file is a file's name." },
            new TextEntry("Copying {file} into the media folder, for {collection}…", ["file", "collection"]) { Note = "file is a file's name, collection a collection's name." },
            new TextEntry("Copying {count} files and folders into the media folder…", ["count"]) { Note = "count is 2 or more." },
            new TextEntry("Copying {count} files and folders into the media folder, for {collection}…", ["count", "collection"]) { Note = "count is 2 or more; collection is a collection's name." },
            TextEntry.Plural("1 file was imported.", "{count:N0} files were imported.", ["count"], null),
            new TextEntry("{names} is already in the media, so it was not added again. It is selected.", ["names"]) { Note = "names is a file's name." },
            new TextEntry("{count:N0} files are already in the media, so they were not added again ({names}).", ["count", "names"]) { Note = "count is 2 or more; names is up to three files' names." },
            new TextEntry("{count:N0} could not be read: {files}", ["count", "files"]) { Note = "count is how many files; files is up to three files' names, each with the reason." },
            new TextEntry("Edit {count:N0} together", ["count"]) { Note = "A button with several media items selected; count is 2 or more." },
            new TextEntry("The media item could not be opened"),
            new TextEntry("Edit media item"),
            new TextEntry("The media item could not be saved"),
            new TextEntry("Edit {count:N0} media items", ["count"]) { Note = "count is 2 or more." },
            new TextEntry("The media items could not be saved"),
            new TextEntry("The brightness and contrast could not be set"),
            new TextEntry("The tone could not be set"),
            new TextEntry("{count:N0} media items", ["count"]) { Note = "Several media items, in a sentence; count is 2 or more." },
            new TextEntry("{items} will be deleted.", ["items"]) { Note = "items is a media item's title, or a number of media items (3 media items)." },
            TextEntry.Plural("{items} will be deleted, with its link to a person or other record. The records themselves stay.", "{items} will be deleted, with {count:N0} links to persons and other records. The records themselves stay.", ["items", "count"], "items is a media item's title, or a number of media items (3 media items); count is the number of links."),
            new TextEntry("Delete media item?"),
            new TextEntry("Delete media items?"),
            new TextEntry("The media item could not be deleted"),
            new TextEntry("The media items could not be deleted"),
            new TextEntry("Open {item} on the Media page", ["item"]) { Note = "For screen readers; item is a media item's title or file name." },
            new TextEntry("Unlink {item}", ["item"]) { Note = "For screen readers; item is a media item's title or file name." },
            new TextEntry("From citation") { Note = "Over a picture reached only through a citation of the person's events." },
            new TextEntry("Remove the link (the item stays in the media)"),
            new TextEntry("No media linked yet."),
            new TextEntry("Show the search and filters"),
            new TextEntry("Collapse the search and filters"),
            new TextEntry("Matches every word in the title, description, place or file name"),
            new TextEntry("Show {collection}", ["collection"]) { Note = "For screen readers; collection is a collection's name." },
            new TextEntry("Edit {collection}", ["collection"]) { Note = "For screen readers; collection is a collection's name." },
            new TextEntry("Rename or delete the collection"),
            new TextEntry("Kinds of media"),
            new TextEntry("Not linked to anything") { Note = "A filter: items not linked to any record." },
            new TextEntry("Only items not yet linked to a person, event, source or other record"),
            new TextEntry("Order") { Note = "The order the grid of media is sorted in." },
            new TextEntry("Thumbnails") { Note = "Label of the choice of the size of the tiles." },
            new TextEntry("Thumbnail size"),
            new TextEntry("Copy photos, scans and documents into the media (you can also drop files and folders on the grid)"),
            new TextEntry("Change the selected item's title, date, place and description, or set them on several at once (Enter)") { Note = "Enter is the key; keep it as it is." },
            new TextEntry("Add to collection"),
            new TextEntry("Put the selected items in a collection (or drag them onto one in the list)"),
            new TextEntry("Take the selected items out of this collection. They stay in the media."),
            new TextEntry("Delete the selected items (Delete)") { Note = "Delete in brackets is the key; keep it as it is." },
            new TextEntry("Delete the selected items"),
            new TextEntry("Media grid") { Note = "For screen readers: the grid of media tiles." },
            new TextEntry("Drop to import"),
            new TextEntry("Select an item to see its details."),
            new TextEntry("Open large (double-click a tile, or Enter)") { Note = "Enter is the key; keep it as it is." },
            new TextEntry("Edit the title, date, place and description"),
            new TextEntry("Edit the media item"),
            new TextEntry("Link to a person, an event, a source or a citation"),
            new TextEntry("Link to a record"),
            new TextEntry("Open this person's page"),
            new TextEntry("Open {record}", ["record"]) { Note = "For screen readers; record is what a media item is linked to (a person's name)." },
            new TextEntry("Remove this link (the item and the record stay)"),
            new TextEntry("Unlink from {record}", ["record"]) { Note = "For screen readers; record is what a media item is linked to." },
            new TextEntry("Not linked to anything yet."),
            new TextEntry("In collections"),
            new TextEntry("Show this collection"),
            new TextEntry("Show where the picture was taken on a map (opens the browser)"),
            new TextEntry("Show the position on a map"),
            new TextEntry("Set the date, place or description of all of them"),
            new TextEntry("Edit them together…"),
            new TextEntry("Link all of them to a person, an event, a source or a citation"),
            new TextEntry("Link them to…"),
            new TextEntry("Add them to a collection"),
            new TextEntry("Show all of them in black-and-white or sepia so they look alike, or with auto contrast so faded prints are clearer. The files are never changed."),
            new TextEntry("Adjust") { Note = "A menu of how pictures are shown: tones, auto contrast." },
            new TextEntry("Delete them…"),
            new TextEntry("New collection…"),
            new TextEntry("Normal brightness and contrast"),
            new TextEntry("Open") { Note = "A menu item: open the media item large." },
            new TextEntry("Edit {count:N0} together…", ["count"]) { Note = "A menu item with several media items selected; count is 2 or more." },
            new TextEntry("Edit…"),
            new TextEntry("Link to…"),
            new TextEntry("Copy") { Note = "A menu item: copy the selected media items as shown, to paste them into another app." },
            new TextEntry("Open in player") { Note = "A menu item and a button: play a video or sound recording in the computer's own player." },
            new TextEntry("The recording could not be opened"),
            new TextEntry("No app on this computer opened {name}. A copy is saved as {path}.", ["name", "path"]) { Note = "name is the file's name; path is where the copy is." },
            new TextEntry("The file of this recording is not in the media folder."),
        ]);
}
