/*
 * Supplies the words shared across the program, such as button captions, field names and record
 * kinds. Each static property passes the position of its key to Text on the shared _area. _area
 * pairs the key list with default English entries by position. Notes on some entries tell
 * look-alike words apart, such as a choice in a list versus running text.
 */
namespace Solnolio.Core.Localization.Texts;

/// <summary>Words used all over the program (buttons…)</summary>
public static class Common
{
    /// <summary>
    /// Indices count every key in _area, including those no property here reads, so each property's
    /// number is its key's position. Removing or inserting any key shifts every later index.
    /// </summary>
    public static string Ok => _area.Text(0);
    public static string Cancel => _area.Text(1);
    public static string Save => _area.Text(2);
    public static string Close => _area.Text(3);
    public static string Done => _area.Text(4);
    public static string Add => _area.Text(5);
    public static string Edit => _area.Text(6);
    /// <summary>
    /// The ellipsis forms are separate entries from Edit and Delete. Their notes mark them for a
    /// command that opens the selected item's editor or asks before deleting.
    /// </summary>
    public static string EditEllipsis => _area.Text(7);
    public static string Change => _area.Text(8);
    public static string Delete => _area.Text(9);
    public static string DeleteEllipsis => _area.Text(10);
    public static string Remove => _area.Text(11);
    public static string Merge => _area.Text(12);
    public static string Import => _area.Text(13);
    public static string Export => _area.Text(14);
    public static string Refresh => _area.Text(15);
    /// <summary>
    /// Skip is 17 because "Retry", defaulting to "Try again", holds 16. Likewise Next is 19 after
    /// "Back" at 18, and None is 22 after "Yes" and "No".
    /// </summary>
    public static string Skip => _area.Text(17);
    public static string Next => _area.Text(19);
    /// <summary>
    /// None means nothing chosen, as a choice in a list, while All is a filter showing everything.
    /// </summary>
    public static string None => _area.Text(22);
    public static string All => _area.Text(23);
    /// <summary>
    /// Unknown is the capitalised choice, as for sex or status. UnknownLower is the lower-case form
    /// for running text or table cells, so translators get both.
    /// </summary>
    public static string Unknown => _area.Text(24);
    public static string UnknownLower => _area.Text(25);
    /// <summary>
    /// Reading is shown while data is read from the database; its default text ends with an
    /// ellipsis.
    /// </summary>
    public static string Reading => _area.Text(26);
    public static string Name => _area.Text(27);
    public static string Type => _area.Text(28);
    public static string Description => _area.Text(29);
    public static string Title => _area.Text(30);
    public static string Status => _area.Text(31);
    public static string Priority => _area.Text(32);
    public static string Date => _area.Text(33);
    public static string Year => _area.Text(34);
    public static string Place => _area.Text(35);
    public static string Places => _area.Text(36);
    public static string Address => _area.Text(37);
    public static string Note => _area.Text(38);
    public static string Notes => _area.Text(39);
    public static string Person => _area.Text(40);
    public static string Persons => _area.Text(41);
    public static string Family => _area.Text(42);
    public static string Event => _area.Text(43);
    public static string Events => _area.Text(44);
    public static string Source => _area.Text(45);
    public static string Sources => _area.Text(46);
    public static string Citation => _area.Text(47);
    public static string Citations => _area.Text(48);
    public static string Repository => _area.Text(49);
    public static string Collections => _area.Text(50);
    public static string Media => _area.Text(51);
    public static string Tree => _area.Text(52);
    public static string Sex => _area.Text(53);
    public static string Male => _area.Text(54);
    public static string Female => _area.Text(55);
    /// <summary>
    /// The key differs from the default text "Other", whose note pins it to a sex other than male
    /// or female.
    /// </summary>
    public static string OtherSex => _area.Text(56);
    public static string Living => _area.Text(57);
    public static string Language => _area.Text(58);
    public static string Latitude => _area.Text(59);
    public static string Longitude => _area.Text(60);
    public static string GivenNames => _area.Text(61);
    public static string Surname => _area.Text(62);
    public static string Details => _area.Text(63);
    public static string Links => _area.Text(64);
    public static string Filters => _area.Text(65);
    public static string ShowFilters => _area.Text(66);
    public static string CollapseFilters => _area.Text(67);
    public static string ClearAllFilters => _area.Text(68);
    public static string ClearAll => _area.Text(69);
    public static string ShowDetails => _area.Text(70);
    public static string CollapseDetails => _area.Text(71);
    public static string OpenPerson => _area.Text(72);
    public static string ShowInTree => _area.Text(73);
    public static string ZoomIn => _area.Text(74);
    public static string ZoomOut => _area.Text(75);
    public static string RemoveLink => _area.Text(76);
    public static string KindOfLink => _area.Text(77);
    /// <summary>
    /// The default text is a hint rather than a label: drag to resize, double-click for the default
    /// width.
    /// </summary>
    public static string ResizeColumn => _area.Text(78);
    /// <summary>
    /// Choose's note says it is a button opening a picker, such as a folder or file. NoName shows
    /// as "(no name)" for a person without a name.
    /// </summary>
    public static string Choose => _area.Text(79);
    public static string NoName => _area.Text(80);
    public static string NoDatabaseOpen => _area.Text(81);

    /// <summary>
    /// This runs once, before the class is first used, from the area name "Common", the keys and
    /// the default English entries. Every key keeps its slot whether or not a property reads it, so
    /// both lists must stay the same length and order. No entry here has placeholders, and Note
    /// appears only where the bare word needs context.
    /// </summary>
    internal static readonly TextArea _area = new("Common", ["Ok", "Cancel", "Save", "Close", "Done", "Add", "Edit", "EditEllipsis", "Change", "Delete", "DeleteEllipsis", "Remove", "Merge", "Import", "Export", "Refresh", "Retry", "Skip", "Back", "Next", "Yes", "No", "None", "All", "Unknown", "UnknownLower", "Reading", "Name", "Type", "Description", "Title", "Status", "Priority", "Date", "Year", "Place", "Places", "Address", "Note", "Notes", "Person", "Persons", "Family", "Event", "Events", "Source", "Sources", "Citation", "Citations", "Repository", "Collections", "Media", "Tree", "Sex", "Male", "Female", "OtherSex", "Living", "Language", "Latitude", "Longitude", "GivenNames", "Surname", "Details", "Links", "Filters", "ShowFilters", "CollapseFilters", "ClearAllFilters", "ClearAll", "ShowDetails", "CollapseDetails", "OpenPerson", "ShowInTree", "ZoomIn", "ZoomOut", "RemoveLink", "KindOfLink", "ResizeColumn", "Choose", "NoName", "NoDatabaseOpen"],
        [new("OK"), new("Cancel"), new("Save"), new("Close"), new("Done"), new("Add"), new("Edit"),
            new("Edit…") { Note = "A menu command that opens the selected item's editor." },
            new("Change"), new("Delete"),
            new("Delete…") { Note = "A command that asks before deleting." },
            new("Remove"), new("Merge"), new("Import"), new("Export"), new("Refresh"), new("Try again"),
            new("Skip"), new("Back"), new("Next"), new("Yes"), new("No"),
            new("None") { Note = "Nothing chosen, as a choice in a list." },
            new("All") { Note = "A filter showing everything." },
            new("Unknown") { Note = "A value that is not known, as a choice (sex, status)." },
            new("unknown") { Note = "In running text or a table cell, where a value is not known." },
            new("Reading…") { Note = "While data is read from the database." },
            new("Name"), new("Type"), new("Description"), new("Title"), new("Status"), new("Priority"),
            new("Date"), new("Year"), new("Place"), new("Places"), new("Address"),
            new("Note"), new("Notes"),
            new("Person"), new("Persons"), new("Family"), new("Event"), new("Events"),
            new("Source"), new("Sources"), new("Citation"), new("Citations"), new("Repository"),
            new("Collections"), new("Media"), new("Tree"),
            new("Sex"), new("Male"), new("Female"),
            new("Other") { Note = "A sex other than male or female." },
            new("Living"), new("Language"), new("Latitude"), new("Longitude"),
            new("Given names"), new("Surname"), new("Details"), new("Links"), new("Filters"),
            new("Show the filters"), new("Collapse the filters"), new("Clear all filters"), new("Clear all"),
            new("Show the details"), new("Collapse the details"), new("Open the person"), new("Show in tree"),
            new("Zoom in"), new("Zoom out"), new("Remove the link"), new("Kind of link"),
            new("Drag to resize. Double-click for the default width."),
            new("Choose…") { Note = "A button that opens a picker (a folder, a file)." },
            new("(no name)") { Note = "A person without a name." }, new("No database open.")]);
}
