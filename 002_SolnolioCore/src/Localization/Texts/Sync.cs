/*
 * Holds the messages shown when syncing a tree stops or fails: an unreachable or failing server, a
 * device the server no longer knows or that may only read, wrong pairing codes, a tree removed or
 * replaced, and data too large. The names and entries arrays each hold 13 items in matching order.
 */
#nullable enable

#pragma warning disable 1591


namespace Solnolio.Core.Localization.Texts;

/// <summary>The words the app shows.</summary>
public static class Sync
{
    /// <summary>
    /// NeedsUpdate is the only accessor here, at index 0. Its text asks the user to update the app
    /// because another device's changes come from a newer version.
    /// </summary>
    public static string NeedsUpdate => _area.Text(0);

    /// <summary>
    /// The twelve keys after NeedsUpdate have entries but no accessor in this class; _area is
    /// internal, so code in the same assembly can reach them by position. Unreachable takes the
    /// network's own message as {reason}, and ServerProblem takes the HTTP status number as
    /// {status}.
    /// </summary>
    internal static readonly TextArea _area = new TextArea("Sync", new string[]
    {
        "NeedsUpdate", "Unreachable", "NotKnown", "ReadOnly", "WrongSetupPassword", "WrongCode", "TooManyCodes", "TreeRemoved", "NotFound", "TooLarge", "Replaced", "ServerProblem", "Behind",
    }, new TextEntry[]
    {
        new("This tree has changes from a newer version of Ættir. Update Ættir to go on syncing it.") { Note = "Sync stopped: another device uses a newer version whose changes this one cannot read." }, new("The sync server could not be reached: {reason}", "reason") { Note = "reason is the network's own message (often English)." }, new("The sync server no longer knows this device. Pair it with the tree again.") { Note = "The device's access was revoked, or the tree was removed from the server." }, new("This device may only read the tree, not send changes.") { Note = "A phone paired read-only tried to send changes." }, new("The setup password is wrong.") { Note = "The owner's password for making trees on the sync server." }, new("That pairing code is wrong, used or expired. Ask for a new one on the other device.") { Note = "Pairing a device with a tree." }, new("Too many wrong pairing codes were tried. Wait a minute and try again.") { Note = "Pairing a device with a tree." }, new("This tree was removed from the sync server on the computer.") { Note = "The computer stopped syncing the tree and removed it from the server." }, new("The sync server does not have that.") { Note = "A tree, snapshot or device the server does not know." }, new("That is too large for the sync server.") { Note = "A change or snapshot larger than the server takes." }, new("The tree on the sync server was replaced by a newer copy.") { Note = "After a purge, or after a restored backup was made the tree, the server forgot its old changes." }, new("The sync server had a problem (code {status}). Try again later.", "status") { Note = "status is the HTTP status number." }, new("Another device sent changes at the same time. Try again.") { Note = "Replacing the tree on the sync server kept meeting new changes from another device." } });
}
