namespace Solnolio.Core.Localization.Texts;

/// <summary>Texts of the recent changes entries a family page wrote, stored in the database.</summary>
public static class FamilyHistory
{
    /// <summary>The names of a family's two partners together, in a change's description.</summary>
    public static Phrase TwoPartners(object first, object second) => _area.Phrase(0, first, second);
    /// <summary>family is the parents' names (“Ole Olsen and Kari Hansen”).</summary>
    public static Phrase ChangedChildOrder(object family) => _area.Phrase(1, family);
    /// <summary>family is the parents' names (“Ole Olsen and Kari Hansen”).</summary>
    public static Phrase SortedChildren(object family) => _area.Phrase(2, family);
    /// <summary>kind is the kind of note in lowercase; family is the family's title (“Haugen – Strand”).</summary>
    public static Phrase AddedNote(object kind, object family) => _area.Phrase(3, kind, family);
    /// <summary>kind is the kind of note in lowercase; family is the family's title (“Haugen – Strand”).</summary>
    public static Phrase ChangedNote(object kind, object family) => _area.Phrase(4, kind, family);
    /// <summary>kind is the kind of note in lowercase; family is the family's title (“Haugen – Strand”).</summary>
    public static Phrase DeletedNote(object kind, object family) => _area.Phrase(5, kind, family);

    /// <summary>
    /// These texts are written into stored change descriptions as Phrase values rather than plain
    /// strings, and the names and indexes line up in the same way as in the other areas. Entries
    /// that have already been saved may refer to these texts by position or name, so reordering,
    /// renaming or removing an entry could change how older changes read. New entries belong at the
    /// end. TwoPartners repeats Family.TwoPartners but is kept as its own entry, so the family's
    /// name in a saved description is built from this area.
    /// </summary>
    internal static readonly TextArea _area = new(
        "FamilyHistory",
        new[] { "TwoPartners", "ChangedChildOrder", "SortedChildren", "AddedNote", "ChangedNote", "DeletedNote" },
        new[]
        {
            new TextEntry("{first} and {second}", new[] { "first", "second" }) { Note = "The names of a family's two partners together, in a change's description." },
            new TextEntry("Changed the order of the children of {family}", new[] { "family" }) { Note = "family is the parents' names (“Ole Olsen and Kari Hansen”)." },
            new TextEntry("Sorted the children of {family} by birth date", new[] { "family" }) { Note = "family is the parents' names (“Ole Olsen and Kari Hansen”)." },
            new TextEntry("Added {kind} to the family {family}", new[] { "kind", "family" }) { Note = "kind is the kind of note in lowercase; family is the family's title (“Haugen – Strand”)." },
            new TextEntry("Changed {kind} of the family {family}", new[] { "kind", "family" }) { Note = "kind is the kind of note in lowercase; family is the family's title (“Haugen – Strand”)." },
            new TextEntry("Deleted {kind} of the family {family}", new[] { "kind", "family" }) { Note = "kind is the kind of note in lowercase; family is the family's title (“Haugen – Strand”)." },
        });
}
