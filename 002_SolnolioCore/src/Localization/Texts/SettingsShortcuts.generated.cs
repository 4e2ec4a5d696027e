/*
 * Gives the Shortcuts part of the Settings page its texts through one TextArea named
 * "SettingsShortcuts". Properties call Text and methods call Format, each with the index that its
 * key and its entry share. Adding or moving a text therefore means changing the member, the key
 * and the entry together.
 */
#pragma warning disable MA0048, CA1707, CA1810, S1067
namespace Solnolio.Core.Localization.Texts;

/// <summary>The texts on Ættir's page Settings in its Shortcuts part.</summary>
public static class SettingsShortcuts
{
    public static string Help => _area.Text(0);
    public static string ResetAll => _area.Text(1);
    public static string NoKey => _area.Text(2);
    public static string AddKey => _area.Text(3);
    public static string PressKeys => _area.Text(4);
    public static string KeysOnPages => _area.Text(5);
    public static string KeysOnPagesHelp => _area.Text(6);
    /// <summary>
    /// key and shortcut go in that order, as named with entry 7. Its note says key is a key such as
    /// Ctrl+T and shortcut is the name of the shortcut that held it.
    /// </summary>
    public static string MovedHere(object key, object shortcut) => _area.Format(7, [key, shortcut]);
    public static string AddKeyFor(object shortcut) => _area.Format(8, [shortcut]);
    public static string DefaultKeysFor(object shortcut) => _area.Format(9, [shortcut]);
    /// <summary>
    /// Entry 10 also names key first and shortcut second, matching the array here; entries 8 and 9
    /// take only the shortcut name.
    /// </summary>
    public static string RemoveKeyFrom(object key, object shortcut) => _area.Format(10, [key, shortcut]);

    /// <summary>
    /// Entry 5 is written in capitals because, as its note says, it matches the other group
    /// headings here.
    /// </summary>
    internal static readonly TextArea _area = new(
        "SettingsShortcuts",
        ["Help", "ResetAll", "NoKey", "AddKey", "PressKeys", "KeysOnPages", "KeysOnPagesHelp", "MovedHere", "AddKeyFor", "DefaultKeysFor", "RemoveKeyFrom"],
        [
            new("Choose Add key and press the keys, or remove a key with its ×. A key belongs to one shortcut: giving it to another moves it there."),
            new("Reset all") { Note = "Gives every shortcut its default keys." },
            new("No key") { Note = "A shortcut that has no key." },
            new("Add key") { Note = "A button; after it, the user presses the keys to add to the shortcut." },
            new("Press keys…") { Note = "The Add key button while it waits for keys." },
            new("KEYS ON PAGES") { Note = "Group heading, in capitals like the other group headings here." },
            new("These keys belong to their page and cannot be changed."),
            new("{key} was moved here from {shortcut}.", ["key", "shortcut"]) { Note = "key is a key such as Ctrl+T; shortcut is the name of the shortcut that had it." },
            new("Add a key for {shortcut}", ["shortcut"]) { Note = "Read by screen readers; shortcut is the name of a shortcut." },
            new("Give {shortcut} its default keys", ["shortcut"]) { Note = "Tooltip; shortcut is the name of a shortcut." },
            new("Remove {key} from {shortcut}", ["key", "shortcut"]) { Note = "Tooltip; key is a key such as Ctrl+T, shortcut is the name of a shortcut." }
        ]);
}
