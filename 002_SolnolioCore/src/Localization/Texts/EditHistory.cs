/*
 * Builds the sentences and words of the history of changes as Phrase values, each taken from one
 * TextArea by index. Sentence accessors take names and other values as objects. Word accessors
 * (link statuses, kinds of link, couple statuses, kinds of union) take no arguments, so a word's
 * Phrase can be given as the status or kind argument of a sentence. Each index is the shared
 * position of the accessor's name in the name list and of its entry in the entry list, so all
 * three must be changed together.
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

/// <summary>The history of changes: each change worded in English.</summary>
public static class EditHistory
{
    /// <summary>
    /// Index 0 has one placeholder, name, so the argument array holds that one value. Indices 1 to
    /// 3 follow the same pattern and differ only in what changed.
    /// </summary>
    public static Phrase AddedPerson(object name) => _area.Phrase(0, [name]);

    public static Phrase ChangedSex(object name) => _area.Phrase(1, [name]);

    /// <summary>
    /// Covers only the living status; a change of both sex and living status has its own sentence
    /// at index 3.
    /// </summary>
    public static Phrase ChangedLiving(object name) => _area.Phrase(2, [name]);

    public static Phrase ChangedSexAndLiving(object name) => _area.Phrase(3, [name]);

    /// <summary>
    /// Arguments go in the entry's name order, name then of. Following the entry's note, of may be
    /// one name or several joined with and, as Both words them.
    /// </summary>
    public static Phrase LinkedAsFather(object name, object of) => _area.Phrase(4, [name, of]);

    public static Phrase LinkedAsMother(object name, object of) => _area.Phrase(5, [name, of]);

    public static Phrase LinkedAsParent(object name, object of) => _area.Phrase(6, [name, of]);

    public static Phrase LinkedAsChild(object name, object of) => _area.Phrase(7, [name, of]);

    public static Phrase LinkedAsPartner(object name, object of) => _area.Phrase(8, [name, of]);

    public static Phrase LinkedAsSibling(object name, object of) => _area.Phrase(9, [name, of]);

    /// <summary>
    /// count is the first named argument of the plural entry at index 10, whose first form reads
    /// relative and second relatives. person is the one the relatives were linked to.
    /// </summary>
    public static Phrase LinkedRelatives(long count, object person) => _area.Phrase(10, [count, person]);

    /// <summary>
    /// Joins first and second with and. Its note lets first be a list already joined, so three
    /// names read as a list and the last one. The result fits the of argument above and the couple
    /// argument of RemovedLinkAndCouple.
    /// </summary>
    public static Phrase Both(object first, object second) => _area.Phrase(11, [first, second]);

    /// <summary>
    /// status is meant to be one of the link status words at indices 17 to 20, as the entry's note
    /// lists them.
    /// </summary>
    public static Phrase MarkedLink(object parent, object child, object status) => _area.Phrase(12, [parent, child, status]);

    /// <summary>
    /// kind is one of the words at indices 21 to 27. parent and child come first in both the
    /// argument array and the entry's names.
    /// </summary>
    public static Phrase ChangedLinkKind(object parent, object child, object kind) => _area.Phrase(13, [parent, child, kind]);

    public static Phrase ChangedLink(object parent, object child) => _area.Phrase(14, [parent, child]);

    public static Phrase RemovedLink(object parent, object child) => _area.Phrase(15, [parent, child]);

    /// <summary>
    /// Three placeholders, so three arguments. couple names the partners whose couple is taken away
    /// together with the parent link.
    /// </summary>
    public static Phrase RemovedLinkAndCouple(object parent, object child, object couple) => _area.Phrase(16, [parent, child, couple]);

    /// <summary>
    /// A word without arguments, so Phrase is called with the index alone. The link statuses run in
    /// the same order in both lists: not assessed, proven, challenged, disproven.
    /// </summary>
    public static Phrase StatusNotAssessed => _area.Phrase(17);

    public static Phrase StatusProven => _area.Phrase(18);

    public static Phrase StatusChallenged => _area.Phrase(19);

    public static Phrase StatusDisproven => _area.Phrase(20);

    /// <summary>
    /// The kinds of parent and child link run from here to index 27, matching the kind list in the
    /// note of entry 13.
    /// </summary>
    public static Phrase KindBirth => _area.Phrase(21);

    public static Phrase KindAdopted => _area.Phrase(22);

    public static Phrase KindFoster => _area.Phrase(23);

    public static Phrase KindStep => _area.Phrase(24);

    public static Phrase KindGuardian => _area.Phrase(25);

    public static Phrase KindOther => _area.Phrase(26);

    public static Phrase KindSealing => _area.Phrase(27);

    /// <summary>
    /// Indices 28 to 32 are couple sentences whose first two arguments are the partners. status
    /// here takes the couple words at 33 to 35, not the link statuses at 17 to 20.
    /// </summary>
    public static Phrase MarkedCouple(object first, object second, object status) => _area.Phrase(28, [first, second, status]);

    /// <summary>
    /// Pairs with MarkedCouple: that sentence records a chosen status and this one its removal, so
    /// this one has no status argument.
    /// </summary>
    public static Phrase CoupleStatusAutomatic(object first, object second) => _area.Phrase(29, [first, second]);

    /// <summary>
    /// kind takes the union words at indices 36 to 39.
    /// </summary>
    public static Phrase ChangedCoupleKind(object first, object second, object kind) => _area.Phrase(30, [first, second, kind]);

    public static Phrase ChangedCouple(object first, object second) => _area.Phrase(31, [first, second]);

    public static Phrase RemovedCouple(object first, object second) => _area.Phrase(32, [first, second]);

    public static Phrase CoupleTogether => _area.Phrase(33);

    public static Phrase CoupleSeparated => _area.Phrase(34);

    public static Phrase CoupleEnded => _area.Phrase(35);

    public static Phrase UnionMarried => _area.Phrase(36);

    /// <summary>
    /// The accessor is named Partners, but its entry reads registered partnership. Unmarried
    /// partners is UnionUnmarried at index 38.
    /// </summary>
    public static Phrase UnionPartners => _area.Phrase(37);

    public static Phrase UnionUnmarried => _area.Phrase(38);

    /// <summary>
    /// The last index is 39, so the name list and the entry list each hold 40 items. Adding a new
    /// text at index 40 in both lists keeps every existing index valid.
    /// </summary>
    public static Phrase UnionNotRecorded => _area.Phrase(39);

    /// <summary>
    /// Declared after the accessors, yet it is set when the type is first used, before any accessor
    /// body reads it. The accessors are expression bodies that call _area again on each use.
    /// </summary>
    internal static readonly TextArea _area = new("EditHistory",
        [
            nameof(AddedPerson), nameof(ChangedSex), nameof(ChangedLiving), nameof(ChangedSexAndLiving),
            nameof(LinkedAsFather), nameof(LinkedAsMother), nameof(LinkedAsParent), nameof(LinkedAsChild),
            nameof(LinkedAsPartner), nameof(LinkedAsSibling), nameof(LinkedRelatives), nameof(Both),
            nameof(MarkedLink), nameof(ChangedLinkKind), nameof(ChangedLink), nameof(RemovedLink),
            nameof(RemovedLinkAndCouple), nameof(StatusNotAssessed), nameof(StatusProven),
            nameof(StatusChallenged), nameof(StatusDisproven), nameof(KindBirth), nameof(KindAdopted),
            nameof(KindFoster), nameof(KindStep), nameof(KindGuardian), nameof(KindOther),
            nameof(KindSealing), nameof(MarkedCouple), nameof(CoupleStatusAutomatic),
            nameof(ChangedCoupleKind), nameof(ChangedCouple), nameof(RemovedCouple),
            nameof(CoupleTogether), nameof(CoupleSeparated), nameof(CoupleEnded), nameof(UnionMarried),
            nameof(UnionPartners), nameof(UnionUnmarried), nameof(UnionNotRecorded)
        ],
        [
            new TextEntry("Added {name}", "name")
            {
                // Entry 0 lines up with nameof(AddedPerson) and with Phrase(0, [name]). The
                // placeholder name given after the text is the one that the single argument fills.
                Note = "In the history of changes: a person was added."
            },
            new TextEntry("Changed sex of {name}", "name")
            {
                Note = "In the history of changes."
            },
            new TextEntry("Changed living status of {name}", "name")
            {
                Note = "In the history of changes: whether the person is living."
            },
            new TextEntry("Changed sex and living status of {name}", "name")
            {
                Note = "In the history of changes."
            },
            new TextEntry("Linked {name} as father of {of}", "name", "of")
            {
                Note = "In the history of changes; of is a name, or several (Randi Aaser and Per Aaser)."
            },
            new TextEntry("Linked {name} as mother of {of}", "name", "of")
            {
                Note = "In the history of changes; of is a name, or several (Randi Aaser and Per Aaser)."
            },
            new TextEntry("Linked {name} as parent of {of}", "name", "of")
            {
                Note = "In the history of changes; of is a name, or several (Randi Aaser and Per Aaser)."
            },
            new TextEntry("Linked {name} as child of {of}", "name", "of")
            {
                Note = "In the history of changes."
            },
            new TextEntry("Linked {name} as partner of {of}", "name", "of")
            {
                Note = "In the history of changes."
            },
            new TextEntry("Linked {name} as sibling of {of}", "name", "of")
            {
                Note = "In the history of changes."
            },
            TextEntry.Plural(
                "Linked {count} relative to {person}", "Linked {count} relatives to {person}",
                ["count", "person"], "In the history of changes."),
            new TextEntry("{first} and {second}", "first", "second")
            {
                Note = "Two names, or a list of names and the last one, in the history of changes: Ole and Kari; Randi, Per and Anna."
            },
            new TextEntry("Marked {parent} as a parent of {child} as {status}", "parent", "child", "status")
            {
                Note = "In the history of changes; status is proven, challenged, disproven or not assessed."
            },
            new TextEntry("Changed the kind of link of {parent} as a parent of {child} to {kind}", "parent", "child", "kind")
            {
                Note = "In the history of changes; kind is birth, adopted, foster, step, guardian, other or sealing."
            },
            new TextEntry("Changed the link of {parent} as a parent of {child}", "parent", "child")
            {
                Note = "In the history of changes."
            },
            new TextEntry("Removed {parent} as a parent of {child}", "parent", "child")
            {
                Note = "In the history of changes."
            },
            new TextEntry("Removed {parent} as a parent of {child}, and the couple of {couple}", "parent", "child", "couple")
            {
                Note = "In the history of changes; couple is the partners' names, such as Ole and Kari."
            },
            new TextEntry("not assessed")
            {
                Note = "A link's status inside a sentence of the history of changes."
            },
            new TextEntry("proven")
            {
                Note = "A link's status inside a sentence of the history of changes."
            },
            new TextEntry("challenged")
            {
                Note = "A link's status inside a sentence of the history of changes."
            },
            new TextEntry("disproven")
            {
                Note = "A link's status inside a sentence of the history of changes."
            },
            new TextEntry("birth")
            {
                Note = "A kind of parent and child link inside a sentence of the history of changes."
            },
            new TextEntry("adopted")
            {
                Note = "A kind of parent and child link inside a sentence of the history of changes."
            },
            new TextEntry("foster")
            {
                Note = "A kind of parent and child link inside a sentence of the history of changes."
            },
            new TextEntry("step")
            {
                Note = "A kind of parent and child link inside a sentence of the history of changes."
            },
            new TextEntry("guardian")
            {
                Note = "A kind of parent and child link inside a sentence of the history of changes."
            },
            new TextEntry("other")
            {
                Note = "A kind of parent and child link inside a sentence of the history of changes."
            },
            new TextEntry("sealing")
            {
                Note = "A kind of parent and child link inside a sentence of the history of changes (an LDS sealing)."
            },
            new TextEntry("Marked the relationship of {first} and {second} as {status}", "first", "second", "status")
            {
                Note = "In the history of changes; status is together, separated or ended."
            },
            new TextEntry("Let the status of the relationship of {first} and {second} follow the events", "first", "second")
            {
                Note = "In the history of changes: a chosen status was taken away, so it is worked out from the couple's events again."
            },
            new TextEntry("Changed the kind of union of {first} and {second} to {kind}", "first", "second", "kind")
            {
                Note = "In the history of changes; kind is married, registered partnership, unmarried partners or not recorded."
            },
            new TextEntry("Changed the relationship of {first} and {second}", "first", "second")
            {
                Note = "In the history of changes."
            },
            new TextEntry("Removed the couple of {first} and {second}", "first", "second")
            {
                Note = "In the history of changes."
            },
            new TextEntry("together")
            {
                Note = "A couple's status inside a sentence of the history of changes."
            },
            new TextEntry("separated")
            {
                Note = "A couple's status inside a sentence of the history of changes."
            },
            new TextEntry("ended")
            {
                Note = "A couple's status inside a sentence of the history of changes."
            },
            new TextEntry("married")
            {
                Note = "A couple's kind of union inside a sentence of the history of changes."
            },
            new TextEntry("registered partnership")
            {
                Note = "A couple's kind of union inside a sentence of the history of changes."
            },
            new TextEntry("unmarried partners")
            {
                Note = "A couple's kind of union inside a sentence of the history of changes."
            },
            new TextEntry("not recorded")
            {
                Note = "A couple's kind of union inside a sentence of the history of changes."
            }
        ]);
}
