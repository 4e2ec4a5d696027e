/*
 * Builds the history lines for tag changes: adding a tag to or removing it from a person, and
 * renaming, recoloring, making, merging and deleting a tag. Unlike the other text classes, each
 * accessor returns a Phrase instead of a finished string. It passes its key's position (0 to 6)
 * and an object array that holds the arguments in the order the entry names its placeholders.
 */
#nullable enable

#pragma warning disable 1591

namespace Solnolio.Core.Localization.Texts;

/// <summary>The words the app shows.</summary>
public static class TagsHistory
{
    /// <summary>
    /// AddedTag and RemovedTag take the tag's name first and the person's name second, matching
    /// "tag", "name" in their entries.
    /// </summary>
    public static Phrase AddedTag(object tag, object name) => _area.Phrase(0, new object[]{tag, name});
    public static Phrase RemovedTag(object tag, object name) => _area.Phrase(1, new object[]{tag, name});
    /// <summary>
    /// RenamedTag takes the old name before the new one, and MergedTag takes the tag merged away
    /// before the tag it went into.
    /// </summary>
    public static Phrase RenamedTag(object before, object after) => _area.Phrase(2, new object[]{before, after});
    public static Phrase ChangedTagColor(object tag) => _area.Phrase(3, new object[]{tag});
    public static Phrase CreatedTag(object tag) => _area.Phrase(4, new object[]{tag});
    public static Phrase MergedTag(object from, object into) => _area.Phrase(5, new object[]{from, into});
    public static Phrase DeletedTag(object tag) => _area.Phrase(6, new object[]{tag});

    /// <summary>
    /// The seven entries follow the accessor order, and their notes say tag names appear as the
    /// user wrote them.
    /// </summary>
    internal static readonly TextArea _area = new TextArea("TagsHistory", new string[]
    {
        "AddedTag", "RemovedTag", "RenamedTag", "ChangedTagColor", "CreatedTag", "MergedTag", "DeletedTag",
    }, new TextEntry[]
    {
        new("Added the tag {tag} to {name}", "tag", "name") { Note = "tag is the tag's name as the user wrote it (Emigrant)." }, new("Removed the tag {tag} from {name}", "tag", "name") { Note = "tag is the tag's name as the user wrote it (Emigrant)." }, new("Renamed the tag {before} to {after}", "before", "after") { Note = "before and after are tag names as the user wrote them." }, new("Changed the color of the tag {tag}", "tag") { Note = "tag is the tag's name as the user wrote it." }, new("Made the tag {tag}", "tag") { Note = "tag is the tag's name as the user wrote it." }, new("Merged the tag {from} into {into}", "from", "into") { Note = "from and into are tag names as the user wrote them." }, new("Deleted the tag {tag}", "tag") { Note = "tag is the tag's name as the user wrote it." } });
}
