/*
 * Holds the English phrases that describe edits to places (moves, names, parents, links, merges
 * and deletions) and hands each out as a Phrase through one static method. Each method passes a
 * fixed number and its arguments to the shared _area. The two lists in _area, member names and
 * entries, follow the same order as those numbers, so MovedUnder's 0 picks the first name and the
 * first entry. Arguments go in the order of the placeholder names that entry lists.
 */
namespace Solnolio.Core.Localization.Texts;

public static class PlacesHistory
{
    /// <summary>
    /// The arguments follow the placeholder names listed with entry 0: place first, then
    /// municipality.
    /// </summary>
    public static Phrase MovedUnder(object place, object municipality) => _area.Phrase(0, place, municipality);

    /// <summary>
    /// Three arguments fill entry 1, with year going into the "until {year}" part. The entry's note
    /// makes parent a place from before a merger.
    /// </summary>
    public static Phrase ChoseLine(object place, object parent, object year) => _area.Phrase(1, place, parent, year);

    public static Phrase AddedName(object name, object place) => _area.Phrase(2, name, place);

    public static Phrase ChangedName(object name, object place) => _area.Phrase(3, name, place);

    public static Phrase TookAwayName(object name, object place) => _area.Phrase(4, name, place);

    public static Phrase AddedParent(object place, object parent) => _area.Phrase(5, place, parent);

    public static Phrase TookAwayParent(object place, object parent) => _area.Phrase(6, place, parent);

    public static Phrase Linked(object place, object reference) => _area.Phrase(7, place, reference);

    public static Phrase Unlinked(object place) => _area.Phrase(8, place);

    public static Phrase Merged(object place, object other) => _area.Phrase(9, place, other);

    public static Phrase Changed(object place) => _area.Phrase(10, place);

    public static Phrase Deleted(object place) => _area.Phrase(11, place);

    /// <summary>
    /// AddedChurches holds the last position, 12. A new phrase goes after it as 13, with a matching
    /// nameof added at the end of the name list.
    /// </summary>
    public static Phrase AddedChurches(object country) => _area.Phrase(12, country);

    /// <summary>
    /// Built once, when the class is first used. Both lists hold thirteen items in the same order
    /// as the numbers the methods pass, so inserting one in the middle shifts every later number.
    /// </summary>
    internal static readonly TextArea _area = new(
        nameof(PlacesHistory),
        [
            nameof(MovedUnder), nameof(ChoseLine), nameof(AddedName), nameof(ChangedName),
            nameof(TookAwayName), nameof(AddedParent), nameof(TookAwayParent), nameof(Linked),
            nameof(Unlinked), nameof(Merged), nameof(Changed), nameof(Deleted), nameof(AddedChurches)
        ],
        [
            new("Moved the place {place} under {municipality}", "place", "municipality")
            {
                // Each Note is set with an object initializer after the constructor and explains
                // what a placeholder stands for. Entries without a note take only the text and its
                // names.
                Note = "municipality is the place its coordinates lie in."
            },
            new("Recorded that {place} was in {parent} until {year}", "place", "parent", "year")
            {
                Note = "parent is a place it lay within before a merger."
            },
            new("Added the name {name} to the place {place}", "name", "place"),
            new("Changed the name {name} of the place {place}", "name", "place"),
            new("Took away the name {name} of the place {place}", "name", "place"),
            new("Recorded that {place} lay in {parent}", "place", "parent")
            {
                Note = "parent is a place it lay within in a period."
            },
            new("Took away that {place} lay in {parent}", "place", "parent"),
            new("Linked the place {place} to {reference}", "place", "reference")
            {
                Note = "reference is the reference place of the place packs."
            },
            new("Unlinked the place {place} from its reference place", "place"),
            new("Merged the place {place} into {other}", "place", "other"),
            new("Changed the place {place}", "place"),
            new("Deleted the place {place}", "place"),
            new("Added the churches of {country}", "country")
            {
                Note = "country is a country's name."
            }
        ]);
}
