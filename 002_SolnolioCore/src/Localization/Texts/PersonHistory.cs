/*
 * Supplies the sentences of a person's change history as Phrase values. Each static method hands a
 * fixed index and its arguments to the shared TextArea, whose entries hold the English default
 * text, the placeholder names and a note on what each placeholder holds. The index in each method
 * is the position of that sentence's key in the key array and of its entry in the entry array, so
 * the three lists must stay in step.
 */
namespace Solnolio.Core.Localization.Texts;

public static class PersonHistory
{
    /// <summary>
    /// Index 0 is the first key, RemovedPicture; the single argument goes to the entry's only
    /// placeholder, name.
    /// </summary>
    public static Phrase RemovedPicture(object name)
    {
        return _area.Phrase(0, [name]);
    }

    public static Phrase SetPicture(object name)
    {
        return _area.Phrase(1, [name]);
    }

    public static Phrase DeletedPerson(object name)
    {
        return _area.Phrase(2, [name]);
    }

    public static Phrase MarkedPrivate(object name)
    {
        return _area.Phrase(3, [name]);
    }

    public static Phrase MarkedNotPrivate(object name)
    {
        return _area.Phrase(4, [name]);
    }

    public static Phrase LockedPerson(object name)
    {
        return _area.Phrase(5, [name]);
    }

    public static Phrase UnlockedPerson(object name)
    {
        return _area.Phrase(6, [name]);
    }

    /// <summary>
    /// The arguments are passed as kind, then name, the same order as the placeholder names listed
    /// for entry 7; keep that order when calling or changing the method.
    /// </summary>
    public static Phrase AddedName(object kind, object name)
    {
        return _area.Phrase(7, [kind, name]);
    }

    /// <summary>
    /// Entry 8 has the same default text as entry 11, ChangedNote, but its note says kind is a kind
    /// of name, so a language may word the two differently.
    /// </summary>
    public static Phrase ChangedName(object kind, object name)
    {
        return _area.Phrase(8, [kind, name]);
    }

    public static Phrase DeletedName(object kind, object name)
    {
        return _area.Phrase(9, [kind, name]);
    }

    /// <summary>
    /// Its default text says "to" where the name and note sentences around it say "of".
    /// </summary>
    public static Phrase AddedNote(object kind, object name)
    {
        return _area.Phrase(10, [kind, name]);
    }

    /// <summary>
    /// Entry 11 is a separate entry from ChangedName because its note describes kind as a kind of
    /// note, not a kind of name.
    /// </summary>
    public static Phrase ChangedNote(object kind, object name)
    {
        return _area.Phrase(11, [kind, name]);
    }

    public static Phrase DeletedNote(object kind, object name)
    {
        return _area.Phrase(12, [kind, name]);
    }

    /// <summary>
    /// In the event sentences the first argument is named what, and the entry notes ask for an
    /// event in lower case.
    /// </summary>
    public static Phrase AddedEvent(object what, object name)
    {
        return _area.Phrase(13, [what, name]);
    }

    public static Phrase ChangedEvent(object what, object name)
    {
        return _area.Phrase(14, [what, name]);
    }

    public static Phrase DeletedEvent(object what, object name)
    {
        return _area.Phrase(15, [what, name]);
    }

    /// <summary>
    /// Entry 16 is the last one; its default text adds "the" before the event, unlike the Added,
    /// Changed and Deleted event sentences.
    /// </summary>
    public static Phrase CitedEvent(object what, object name)
    {
        return _area.Phrase(16, [what, name]);
    }

    /// <summary>
    /// Keys and entries are matched by position. Adding an entry anywhere but at the end shifts
    /// every later index, and each method's number must then be changed to match.
    /// </summary>
    internal static readonly TextArea _area = new TextArea("PersonHistory", new[]
    {"RemovedPicture", "SetPicture", "DeletedPerson", "MarkedPrivate", "MarkedNotPrivate", "LockedPerson", "UnlockedPerson", "AddedName", "ChangedName", "DeletedName", "AddedNote", "ChangedNote", "DeletedNote", "AddedEvent", "ChangedEvent", "DeletedEvent", "CitedEvent"}, new[]
    {new TextEntry("Removed the picture of {name}", new[] {"name"}), new TextEntry("Set the picture of {name}", new[] {"name"}), new TextEntry("Deleted {name}", new[] {"name"}), new TextEntry("Marked {name} as private", new[] {"name"}), new TextEntry("Marked {name} as not private", new[] {"name"}), new TextEntry("Locked {name}", new[] {"name"}), new TextEntry("Unlocked {name}", new[] {"name"}), new TextEntry("Added {kind} of {name}", new[] {"kind", "name"}) {Note = "kind is a kind of name in lower case (birth name)."}, new TextEntry("Changed {kind} of {name}", new[] {"kind", "name"}) {Note = "kind is a kind of name in lower case (birth name)."}, new TextEntry("Deleted {kind} of {name}", new[] {"kind", "name"}) {Note = "kind is a kind of name in lower case (birth name)."}, new TextEntry("Added {kind} to {name}", new[] {"kind", "name"}) {Note = "kind is a kind of note in lower case (research note)."}, new TextEntry("Changed {kind} of {name}", new[] {"kind", "name"}) {Note = "kind is a kind of note in lower case (research note)."}, new TextEntry("Deleted {kind} of {name}", new[] {"kind", "name"}) {Note = "kind is a kind of note in lower case (research note)."}, new TextEntry("Added {what} of {name}", new[] {"what", "name"}) {Note = "what is an event in lower case (baptism)."}, new TextEntry("Changed {what} of {name}", new[] {"what", "name"}) {Note = "what is an event in lower case (baptism)."}, new TextEntry("Deleted {what} of {name}", new[] {"what", "name"}) {Note = "what is an event in lower case (baptism)."}, new TextEntry("Cited the {what} of {name}", new[] {"what", "name"}) {Note = "what is an event in lower case (baptism)."}});
}
