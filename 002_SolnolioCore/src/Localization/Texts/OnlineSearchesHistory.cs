/*
 * Builds the tree activity panel's phrases for changes to online searches; each method passes a
 * search name to _area.Phrase along with an index. The keys array and the entries array run in the
 * same order, so one index picks both a method's key and its English default text.
 */
namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Texts of the tree activity panel: what was done to the shared online searches; the
/// name is the search's.
/// </summary>
public static class OnlineSearchesHistory
{
    /// <summary>
    /// Index 0 pairs the key "AddedSearch" with "Added the online search {name}", and name fills
    /// {name}.
    /// </summary>
    public static Phrase AddedSearch(object name) => _area.Phrase(0, name);

    public static Phrase ChangedSearch(object name) => _area.Phrase(1, name);

    public static Phrase DeletedSearch(object name) => _area.Phrase(2, name);

    /// <summary>As it comes with the app again, when the user had changed it.</summary>
    public static Phrase RestoredSearch(object name) => _area.Phrase(3, name);

    public static Phrase HidSearch(object name) => _area.Phrase(4, name);

    public static Phrase ShowedSearch(object name) => _area.Phrase(5, name);

    public static Phrase TookNewAddress(object name) => _area.Phrase(6, name);

    public static Phrase KeptAddress(object name) => _area.Phrase(7, name);

    /// <summary>
    /// To add a phrase, append its key and its entry at the same position in both arrays and give a
    /// new method that index; inserting in the middle would shift every later method's index.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "OnlineSearchesHistory",
        new string[] { "AddedSearch", "ChangedSearch", "DeletedSearch", "RestoredSearch", "HidSearch", "ShowedSearch", "TookNewAddress", "KeptAddress" },
        new TextEntry[]
        {
            new TextEntry("Added the online search {name}", new string[] { "name" }) { Note = "name is the search's name, such as Digitalarkivet." },
            new TextEntry("Changed the online search {name}", new string[] { "name" }),
            new TextEntry("Deleted the online search {name}", new string[] { "name" }),
            new TextEntry("Restored the online search {name} as it comes with Ættir", new string[] { "name" }),
            new TextEntry("Hid the online search {name}", new string[] { "name" }),
            new TextEntry("Showed the online search {name} again", new string[] { "name" }),
            new TextEntry("Took the new address of the online search {name}", new string[] { "name" }),
            new TextEntry("Kept your address of the online search {name}", new string[] { "name" }),
        });
}
