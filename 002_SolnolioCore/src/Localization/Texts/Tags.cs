/*
 * Supplies the texts for tagging persons and for the Tags tool: adding, creating, renaming,
 * recoloring, merging and deleting tags, plus the error messages when a change fails. Each
 * accessor passes its key's position (0 to 45) to the shared TextArea, using Text for fixed
 * wording and Format where a name or a count is filled in. The accessors, the 46 names and the 46
 * entries must keep the same order. Most entries carry a Note saying which button, tooltip or
 * heading shows them.
 */
#nullable enable

#pragma warning disable 1591

namespace Solnolio.Core.Localization.Texts;

/// <summary>The words the app shows.</summary>
public static class Tags
{
    /// <summary>
    /// AddTag and FindOrCreate belong to the box opened from the + chip: the chip's tooltip and the
    /// placeholder of its search box.
    /// </summary>
    public static string AddTag => _area.Text(0);
    public static string FindOrCreate => _area.Text(1);
    /// <summary>
    /// Create fills {name} with what the user typed, set inside typographic quotes. NoTags and
    /// AllAdded are the box's hints when no tag exists yet and when the person already has every
    /// tag.
    /// </summary>
    public static string Create(object name) => _area.Format(2, name);
    public static string NoTags => _area.Text(3);
    public static string AllAdded => _area.Text(4);
    public static string TagTip => _area.Text(5);
    /// <summary>
    /// Shared is a hint in a tag chip's menu: renaming or recoloring a tag changes it on everyone
    /// who has it.
    /// </summary>
    public static string Shared => _area.Text(6);
    public static string Color => _area.Text(7);
    /// <summary>
    /// NoColor at 8 is the first choice in the row of colors, followed by the nine colors Red to
    /// Gray at 9 to 17. Each color name is its own key, so a translation can word each one
    /// separately.
    /// </summary>
    public static string NoColor => _area.Text(8);
    public static string Red => _area.Text(9);
    public static string Orange => _area.Text(10);
    public static string Yellow => _area.Text(11);
    public static string Green => _area.Text(12);
    public static string Teal => _area.Text(13);
    public static string Blue => _area.Text(14);
    public static string Purple => _area.Text(15);
    public static string Pink => _area.Text(16);
    public static string Gray => _area.Text(17);
    /// <summary>
    /// Rename ends with an ellipsis because it opens a box for the new name; RenameTitle is that
    /// box's title.
    /// </summary>
    public static string Rename => _area.Text(18);
    public static string RenameTitle => _area.Text(19);
    /// <summary>
    /// RemoveFrom takes the person's name, not the tag's, per its note.
    /// </summary>
    public static string RemoveFrom(object name) => _area.Format(20, name);
    public static string NeedsName => _area.Text(21);
    /// <summary>
    /// NameTaken is shown when a rename would give a tag the name of another tag; name is that
    /// other name. NeedsName at 21 covers an empty name.
    /// </summary>
    public static string NameTaken(object name) => _area.Format(22, name);
    /// <summary>
    /// TagGone and RecordLocked explain why a change could not go through. NotAdded, NotRemoved and
    /// NotChanged at 25 to 27 are the shorter headings for a failed add, remove or change.
    /// </summary>
    public static string TagGone => _area.Text(23);
    public static string RecordLocked => _area.Text(24);
    public static string NotAdded => _area.Text(25);
    public static string NotRemoved => _area.Text(26);
    public static string NotChanged => _area.Text(27);
    /// <summary>
    /// NewTag and NewTagTitle both read "New tag" in English, but they are separate keys, one for
    /// the button and one for the dialog title, so a translation can word them differently.
    /// </summary>
    public static string NewTag => _area.Text(28);
    public static string NewTagTitle => _area.Text(29);
    public static string Empty => _area.Text(30);
    public static string List => _area.Text(31);
    /// <summary>
    /// Persons and Others split a tag's use in the Tags tool into persons and all other records,
    /// each a plural pair formatted with N0. Unused at 34 is the label for a tag no record has.
    /// </summary>
    public static string Persons(long count) => _area.Format(32, count);
    public static string Others(long count) => _area.Format(33, count);
    public static string Unused => _area.Text(34);
    public static string MergeInto => _area.Text(35);
    public static string NoOtherTags => _area.Text(36);
    public static string Merge => _area.Text(37);
    /// <summary>
    /// MergeTitle and MergeMessage both take from before into; the message names {from} twice
    /// because everyone with that tag gets {into} instead and {from} is then deleted.
    /// </summary>
    public static string MergeTitle(object from, object into) => _area.Format(38, from, into);
    public static string MergeMessage(object from, object into) => _area.Format(39, from, into);
    /// <summary>
    /// DeleteTitle takes the tag's name, and DeleteMessage takes how many records have it, as a
    /// plural pair. DeleteUnusedMessage is a separate fixed text for a tag no record has.
    /// </summary>
    public static string DeleteTitle(object name) => _area.Format(40, name);
    public static string DeleteMessage(long count) => _area.Format(41, count);
    public static string DeleteUnusedMessage => _area.Text(42);
    /// <summary>
    /// ShowEveryone is the button on the person page and ShowPersons the one in the Tags tool; both
    /// filter the list of people by the tag, and ShowPersonsTip is the longer description of that
    /// action.
    /// </summary>
    public static string ShowEveryone => _area.Text(43);
    public static string ShowPersons => _area.Text(44);
    public static string ShowPersonsTip => _area.Text(45);

    /// <summary>
    /// 46 names and 46 entries, in the order of the accessor numbers above.
    /// </summary>
    internal static readonly TextArea _area = new TextArea("Tags", new string[]
    {
        "AddTag", "FindOrCreate", "Create", "NoTags", "AllAdded", "TagTip", "Shared", "Color", "NoColor", "Red", "Orange", "Yellow", "Green", "Teal", "Blue", "Purple", "Pink", "Gray", "Rename", "RenameTitle", "RemoveFrom", "NeedsName", "NameTaken", "TagGone", "RecordLocked", "NotAdded", "NotRemoved", "NotChanged", "NewTag", "NewTagTitle", "Empty", "List", "Persons", "Others", "Unused", "MergeInto", "NoOtherTags", "Merge", "MergeTitle", "MergeMessage", "DeleteTitle", "DeleteMessage", "DeleteUnusedMessage", "ShowEveryone", "ShowPersons", "ShowPersonsTip",
    }, new TextEntry[]
    {
        new("Add tag") { Note = "Tooltip of the + chip after a person's tags, which opens a box to find or create a tag." }, new("Find or create a tag") { Note = "Placeholder of the search box in the Add tag box." }, new("Create tag “{name}”", "name") { Note = "Button in the Add tag box; name is what the user typed." }, new("No tags yet. Type a name to create one."), new("This person has every tag. Type a name to create a new one."), new("Tag. Click to change it or remove it.") { Note = "Tooltip of a tag chip beside the person's name." }, new("The name and color change on everyone with this tag.") { Note = "Hint in the menu of a tag chip, above Rename and the colors." }, new("Color") { Note = "Heading of the row of colors in a tag's menu." }, new("No color") { Note = "The first choice in the row of tag colors." }, new("Red") { Note = "A tag color." }, new("Orange") { Note = "A tag color." }, new("Yellow") { Note = "A tag color." }, new("Green") { Note = "A tag color." }, new("Teal") { Note = "A tag color." }, new("Blue") { Note = "A tag color." }, new("Purple") { Note = "A tag color." }, new("Pink") { Note = "A tag color." }, new("Gray") { Note = "A tag color." }, new("Rename…") { Note = "Button in a tag's menu; opens a box for the new name." }, new("Rename tag"), new("Remove from {name}", "name") { Note = "Button in a tag's menu; name is the person's name." }, new("A tag needs a name."), new("There is already a tag called “{name}”.", "name") { Note = "Shown when a tag is renamed to the name of another tag." }, new("This tag is not in the database. It may have been deleted."), new("This record is locked. Unlock it to change its tags."), new("The tag could not be added"), new("The tag could not be removed"), new("The tag could not be changed"), new("New tag") { Note = "Button in the Tags tool." }, new("New tag") { Note = "Title of the dialog that makes a tag in the Tags tool." }, new("No tags yet."), new("Tags") { Note = "Accessible name of the list in the Tags tool." }, TextEntry.Plural("{count:N0} person", "{count:N0} persons", new []{"count"}, "How many persons have a tag, in the Tags tool."), TextEntry.Plural("{count:N0} other record", "{count:N0} other records", new []{"count"}, "How many records other than persons (events, sources ...) have a tag."), new("Not used") { Note = "A tag no record has, in the Tags tool." }, new("Merge into") { Note = "Button in the Tags tool; opens a list of the other tags." }, new("There is no other tag to merge into."), new("Merge") { Note = "Confirm button of merging two tags." }, new("Merge “{from}” into “{into}”?", "from", "into") { Note = "from and into are tag names." }, new("Everyone with the tag {from} gets {into} instead, and {from} is deleted.", "from", "into") { Note = "from and into are tag names." }, new("Delete the tag “{name}”?", "name") { Note = "name is a tag name." }, TextEntry.Plural("It is taken off the {count:N0} record that has it.", "It is taken off the {count:N0} records that have it.", new []{"count"}), new("No record has it."), new("Show everyone with this tag") { Note = "Button in a tag's menu on the person page: filters the list of people by the tag." }, new("Show persons") { Note = "Button in the Tags tool: opens the person page with the list of people filtered by the tag." }, new("Show the persons with this tag in the list of people") });
}
