/*
 * Holds one history text, UsedOther, for a sync conflict settled with another device's value; it
 * has no public accessor and is reached through the internal _area.
 */
#nullable enable

#pragma warning disable 1591

namespace Solnolio.Core.Localization.Texts;

/// <summary>The words the app shows.</summary>
public static class SyncHistory
{
    /// <summary>
    /// {change} receives that device's change as text, per the entry's note.
    /// </summary>
    internal static readonly TextArea _area = new TextArea("SyncHistory", new string[]
    {
        "UsedOther",
    }, new TextEntry[]
    {
        new("Used the other device's value: {change}", "change") { Note = "A sync conflict resolved by using the value another device set; change is that device's change (Changed birth date of Ole Olsen)." },
    });
}
