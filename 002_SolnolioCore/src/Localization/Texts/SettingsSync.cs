/*
 * Supplies the English texts of the sync settings page: turning sync on and off, the status lines,
 * pairing codes, the device list, joining a tree and the list of sync conflicts. Each static
 * property hands a fixed index to the shared TextArea _area, calling Text(i) for plain entries and
 * Format(i, ...) for entries with named placeholders. The index is a position in both the key
 * array and the TextEntry array given to the TextArea constructor, so the properties and both
 * arrays must stay aligned. Nothing is cached here; every read of a property goes to _area again.
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Has no state of its own besides _area. Every member reaches _area only when it is read, so the
/// field initializer has run before any text is fetched, even though _area is declared after the
/// properties.
/// </summary>
public static class SettingsSync
{
	/// <summary>
	/// Index 0 is both the key Intro and the first TextEntry. Lookup is by position, not by name.
	/// Inserting an entry in the arrays without renumbering would make this property and every
	/// later one return the wrong text.
	/// </summary>
	public static string Intro => _area.Text(0);
	/// <summary>
	/// NoTreeHelp is the text the entry note gives for this page when no tree is open. It is a
	/// separate entry from NoTree at 11, which has no property here.
	/// </summary>
	public static string NoTreeHelp => _area.Text(1);
	public static string Unavailable => _area.Text(2);
	public static string TurnOnHeading => _area.Text(3);
	public static string Server => _area.Text(4);
	public static string SetupPassword => _area.Text(5);
	public static string SetupPasswordHelp => _area.Text(6);
	public static string TurnOn => _area.Text(7);
	public static string TurnedOn => _area.Text(8);
	/// <summary>
	/// The index jumps from 8 to 13 because positions 9 to 12 (AlreadyOn, NotOn, NoTree, BadServer)
	/// keep their entries in both arrays without a property in this class. Removing those entries
	/// would shift StatusHeading and everything after it.
	/// </summary>
	public static string StatusHeading => _area.Text(13);
	public static string Synced => _area.Text(14);
	/// <summary>
	/// The entry at 15 is "Synced {time}." with the single name time. The object given is passed on
	/// to Format as that value, and how it is turned into text is decided in _area.Format, not
	/// here.
	/// </summary>
	public static string SyncedAt(object time) => _area.Format(15, time);
	public static string Syncing => _area.Text(16);
	public static string Offline => _area.Text(17);
	public static string Paused => _area.Text(18);
	/// <summary>
	/// PausedRestored (19) and PausedForgotten (20) are the two reasons shown under Paused (18).
	/// Their notes tie the first to MakeThisTheTree (21) and Resume (25), and the second to
	/// SendAgain (24).
	/// </summary>
	public static string PausedRestored => _area.Text(19);
	public static string PausedForgotten => _area.Text(20);
	public static string MakeThisTheTree => _area.Text(21);
	/// <summary>
	/// ReplaceTitle and ReplaceMessage (22, 23) are the confirmation that, per its note, is asked
	/// before a restored backup replaces the tree on the server through MakeThisTheTree.
	/// </summary>
	public static string ReplaceTitle => _area.Text(22);
	public static string ReplaceMessage => _area.Text(23);
	public static string SendAgain => _area.Text(24);
	public static string Resume => _area.Text(25);
	public static string SyncNow => _area.Text(26);
	public static string PairHeading => _area.Text(27);
	public static string PairHelp => _area.Text(28);
	/// <summary>
	/// ScanHelp sits beside the phone pairing QR code, and QrName (30) is that code's screen reader
	/// name rather than visible text.
	/// </summary>
	public static string ScanHelp => _area.Text(29);
	public static string QrName => _area.Text(30);
	public static string PairPhone => _area.Text(31);
	/// <summary>
	/// The note on entry 32 calls time a clock time. By contrast, SyncedAt, SendsChanges and
	/// ReadsOnly describe a date and time. The same {time} name is used in all four.
	/// </summary>
	public static string CodeWorksUntil(object time) => _area.Format(32, time);
	public static string DevicesHeading => _area.Text(33);
	/// <summary>
	/// Wraps a device name as "{name} (this computer)". UnnamedDevice at 35 is the text its note
	/// gives for a device that sent no name.
	/// </summary>
	public static string ThisDevice(object name) => _area.Format(34, name);
	public static string UnnamedDevice => _area.Text(35);
	/// <summary>
	/// SendsChanges (36) and ReadsOnly (37) share the {time} placeholder. Per their notes, they
	/// differ by device kind: one that may change the tree, or a phone that only reads it.
	/// </summary>
	public static string SendsChanges(object time) => _area.Format(36, time);
	public static string ReadsOnly(object time) => _area.Format(37, time);
	public static string Remove => _area.Text(38);
	/// <summary>
	/// RemoveTitle(name) at 39 and RemoveMessage at 40 form the confirmation before a device is
	/// removed. The device name is the only placeholder.
	/// </summary>
	public static string RemoveTitle(object name) => _area.Format(39, name);
	public static string RemoveMessage => _area.Text(40);
	/// <summary>
	/// NotPairedHere is 42 because position 41, CannotRemoveThisDevice, keeps an entry with no
	/// property here.
	/// </summary>
	public static string NotPairedHere => _area.Text(42);
	public static string TurnOff => _area.Text(43);
	public static string TurnOffHelp => _area.Text(44);
	/// <summary>
	/// Entries 45 to 49 form one group: the button, its help line, the confirmation title and
	/// message, and the text shown once the tree was removed from the server.
	/// </summary>
	public static string RemoveFromServer => _area.Text(45);
	public static string RemoveFromServerHelp => _area.Text(46);
	public static string RemoveFromServerTitle => _area.Text(47);
	public static string RemoveFromServerMessage => _area.Text(48);
	public static string RemovedFromServer => _area.Text(49);
	/// <summary>
	/// TurnOffTitle and TurnOffMessage (50, 51) confirm TurnOff at 43. They sit after the
	/// RemoveFromServer group in both arrays, so their indices are not next to the button's.
	/// </summary>
	public static string TurnOffTitle => _area.Text(50);
	public static string TurnOffMessage => _area.Text(51);
	/// <summary>
	/// PairComputerHelp, PairComputer and ComputerCodeHelp (52 to 54) are the computer counterparts
	/// of PairHelp, PairPhone and ScanHelp. Per their notes, a computer's code grants the right to
	/// change the tree, while a phone's code only lets it read.
	/// </summary>
	public static string PairComputerHelp => _area.Text(52);
	public static string PairComputer => _area.Text(53);
	public static string ComputerCodeHelp => _area.Text(54);
	/// <summary>
	/// Entries 55 to 59 make up the join flow: heading, help line, the Code field label, the Join
	/// button and the Joined result.
	/// </summary>
	public static string JoinHeading => _area.Text(55);
	public static string JoinHelp => _area.Text(56);
	public static string Code => _area.Text(57);
	public static string Join => _area.Text(58);
	/// <summary>
	/// Per the entry's note, name here is the joined tree's name, not a device name as in
	/// ThisDevice.
	/// </summary>
	public static string Joined(object name) => _area.Format(59, name);
	public static string AlreadyHere => _area.Text(60);
	/// <summary>
	/// ConflictsHeading is 64 because positions 61 to 63 (AlreadyHereElsewhere, CodeForPhone,
	/// TookNewCopy) keep entries with no property here.
	/// </summary>
	public static string ConflictsHeading => _area.Text(64);
	public static string ConflictsHelp => _area.Text(65);
	/// <summary>
	/// The entry at 66 is the one in this area built with TextEntry.Plural, from "{count} change to
	/// check" and "{count} changes to check". Which form a given count receives is decided inside
	/// _area.Format. count is typed long rather than object.
	/// </summary>
	public static string ConflictCount(long count) => _area.Format(66, count);
	/// <summary>
	/// ConflictKept ("Now: {value}") and ConflictOther ("Other: {value}") label the two sides of a
	/// conflict. The entry notes give EmptyValue (72) for an empty value and OtherRecord (73) for a
	/// record with no name to show.
	/// </summary>
	public static string ConflictKept(object value) => _area.Format(67, value);
	public static string ConflictOther(object value) => _area.Format(68, value);
	/// <summary>
	/// The three arguments are passed in the same order as the entry's names: change, device, time.
	/// The template lays them out as "{change} · {device}, {time}". Per the notes, device is where
	/// the change was made, for which ThisComputer (70) and AnotherDevice (71) supply the texts.
	/// </summary>
	public static string ConflictChange(object change, object device, object time) => _area.Format(69, change, device, time);
	public static string ThisComputer => _area.Text(70);
	public static string AnotherDevice => _area.Text(71);
	public static string EmptyValue => _area.Text(72);
	public static string OtherRecord => _area.Text(73);
	/// <summary>
	/// Keep and UseOther are the two choices for a conflict. Per their notes, Keep leaves the value
	/// the tree has now, and UseOther takes the other device's value.
	/// </summary>
	public static string Keep => _area.Text(74);
	/// <summary>
	/// UseOther is the last property. Positions 76 and 77 (ConflictGone, ConflictLocked) follow it
	/// in both arrays with no property here.
	/// </summary>
	public static string UseOther => _area.Text(75);

	/// <summary>
	/// Built from the area name "SettingsSync", 78 keys and 78 entries in matching order, so entry
	/// i is the text for key i. Each TextEntry holds the English template and, for placeholders, an
	/// array of their names matching the {…} tokens. An optional Note says where the text appears
	/// or what a placeholder holds. Headings are stored already in capitals. The field is internal,
	/// so other code in the assembly can also reach entries through it by index.
	/// </summary>
	internal static readonly TextArea _area = new TextArea("SettingsSync",
		new string[]
		{
			"Intro", "NoTreeHelp", "Unavailable", "TurnOnHeading", "Server", "SetupPassword", "SetupPasswordHelp",
			"TurnOn", "TurnedOn", "AlreadyOn", "NotOn", "NoTree", "BadServer", "StatusHeading", "Synced", "SyncedAt",
			"Syncing", "Offline", "Paused", "PausedRestored", "PausedForgotten", "MakeThisTheTree", "ReplaceTitle",
			"ReplaceMessage", "SendAgain", "Resume", "SyncNow", "PairHeading", "PairHelp", "ScanHelp", "QrName",
			"PairPhone", "CodeWorksUntil", "DevicesHeading", "ThisDevice", "UnnamedDevice", "SendsChanges", "ReadsOnly",
			"Remove", "RemoveTitle", "RemoveMessage", "CannotRemoveThisDevice", "NotPairedHere", "TurnOff", "TurnOffHelp",
			"RemoveFromServer", "RemoveFromServerHelp", "RemoveFromServerTitle", "RemoveFromServerMessage",
			"RemovedFromServer", "TurnOffTitle", "TurnOffMessage", "PairComputerHelp", "PairComputer", "ComputerCodeHelp",
			"JoinHeading", "JoinHelp", "Code", "Join", "Joined", "AlreadyHere", "AlreadyHereElsewhere", "CodeForPhone",
			"TookNewCopy", "ConflictsHeading", "ConflictsHelp", "ConflictCount", "ConflictKept", "ConflictOther",
			"ConflictChange", "ThisComputer", "AnotherDevice", "EmptyValue", "OtherRecord", "Keep", "UseOther",
			"ConflictGone", "ConflictLocked"
		},
		new TextEntry[]
		{
			new TextEntry("Keep this tree on Ættir's server so your other computers and your phone can use it. It still works offline.") { Note = "Settings > Sync and sharing, at the top." },
			new TextEntry("Open a tree to sync it.") { Note = "Settings > Sync and sharing, when no tree is open." },
			new TextEntry("Sync is not available in this version of Ættir.") { Note = "In versions that cannot sync, such as the web version." },
			new TextEntry("TURN ON SYNC") { Note = "Heading in capitals." },
			new TextEntry("Sync server"),
			new TextEntry("Setup password") { Note = "The owner's password for making trees on the sync server." },
			new TextEntry("Needed once, to put the tree on the server. It is not kept.") { Note = "Under the setup password field." },
			new TextEntry("Turn on sync") { Note = "A button: put the open tree on the sync server." },
			new TextEntry("Sync is on. Add your phone or another computer below.") { Note = "After sync was turned on." },
			new TextEntry("This tree is synced already."),
			new TextEntry("This tree is not synced."),
			new TextEntry("Open a tree first."),
			new TextEntry("That is not a server address. It starts with https://.") { Note = "The sync server's address could not be read." },
			new TextEntry("THIS TREE") { Note = "Heading in capitals over how syncing of the open tree stands." },
			new TextEntry("Synced."),
			new TextEntry("Synced {time}.", new string[] { "time" }) { Note = "time is a date and time, such as 22 Nov 2026 14:05." },
			new TextEntry("Syncing…"),
			new TextEntry("The sync server cannot be reached. Changes wait here and are sent when it can be.") { Note = "Syncing, when there is no network." },
			new TextEntry("Syncing is paused.") { Note = "Syncing waits for the user." },
			new TextEntry("This tree was restored from a backup. Going on fetches the changes made after that backup from the server, so they come back here too. Making this the tree removes them from the server and your phone instead.") { Note = "Why syncing is paused." },
			new TextEntry("Deleted records were forgotten here. The tree is sent to the server again, so that the server and your phone forget them too.") { Note = "Why syncing is paused: the tree could not be sent yet (no network)." },
			new TextEntry("Make this the tree") { Note = "A button after restoring a backup of a synced tree: the server's copy is replaced by this one." },
			new TextEntry("Make this copy the tree?"),
			new TextEntry("The tree on the server becomes the tree as it is here. The changes made after this backup are removed from the server and from your phone, and cannot be fetched again.") { Note = "Asked before a restored backup replaces the tree on the sync server." },
			new TextEntry("Send the tree again") { Note = "A button: try again to send the tree to the sync server after deleted records were forgotten." },
			new TextEntry("Go on syncing") { Note = "A button, after syncing was paused." },
			new TextEntry("Sync now") { Note = "A button: send and fetch changes now." },
			new TextEntry("ADD A PHONE OR COMPUTER") { Note = "Heading in capitals." },
			new TextEntry("In Ættir on your phone, pair with a tree and scan the code. The phone can only read.") { Note = "How a phone joins the tree." },
			new TextEntry("Scan this with Ættir on your phone, or type the code below.") { Note = "Beside the QR code for pairing a phone." },
			new TextEntry("QR code for pairing a phone") { Note = "Screen reader name of the QR code." },
			new TextEntry("Show a code for a phone") { Note = "A button: a pairing code for a phone, which only reads the tree." },
			new TextEntry("Works once, until {time}.", new string[] { "time" }) { Note = "Under the pairing code; time is a clock time." },
			new TextEntry("DEVICES") { Note = "Heading in capitals: the devices that sync this tree." },
			new TextEntry("{name} (this computer)", new string[] { "name" }) { Note = "name is the computer's name." },
			new TextEntry("Unnamed device") { Note = "A device that sent no name." },
			new TextEntry("Sends changes · last seen {time}", new string[] { "time" }) { Note = "A device that may change the tree; time is a date and time." },
			new TextEntry("Reads only · last seen {time}", new string[] { "time" }) { Note = "A phone, which only reads the tree; time is a date and time." },
			new TextEntry("Remove") { Note = "A button beside a device: it can no longer sync the tree." },
			new TextEntry("Remove {name}?", new string[] { "name" }) { Note = "name is a device's name." },
			new TextEntry("The device can no longer sync this tree. What it has already stays on it. To sync it again, pair it again.") { Note = "Asked before removing a device." },
			new TextEntry("This computer cannot remove itself. Turn sync off instead."),
			new TextEntry("This tree is synced from another computer, but this computer is not paired with it. It is not synced here.") { Note = "A synced tree brought to a computer that has no key for it." },
			new TextEntry("Stop syncing here") { Note = "A button: this computer stops syncing the tree." },
			new TextEntry("The tree stays on the server and on your other devices.") { Note = "Beside the button that stops syncing." },
			new TextEntry("Remove from the server") { Note = "A button: the tree is deleted from the sync server and stops syncing." },
			new TextEntry("Deletes the tree and its changes from the sync server. Your phone stops following it.") { Note = "Beside the button that removes the tree from the server." },
			new TextEntry("Remove this tree from the sync server?"),
			new TextEntry("The tree and its changes are deleted from the server, and this computer stops syncing it. The tree stays on this computer. Your phone keeps its copy until you remove it there. This cannot be undone; turning sync on again puts the tree on the server as a new one.") { Note = "Asked before removing the tree from the sync server." },
			new TextEntry("The tree was removed from the sync server."),
			new TextEntry("Stop syncing this tree here?"),
			new TextEntry("This computer stops sending and fetching changes. The tree stays here, on the server and on your other devices. Turning sync on again puts it on the server as a new tree, and your phone must be paired again.") { Note = "Asked before sync is turned off." },
			new TextEntry("Show a code to change this tree on another computer too.") { Note = "How another computer joins the tree, with the right to change it." },
			new TextEntry("Show a code for a computer") { Note = "A button: a pairing code for another computer, which can change the tree." },
			new TextEntry("Type this code in Ættir on the other computer, under Settings > Sync and sharing > Join a synced tree.") { Note = "Beside a pairing code for another computer." },
			new TextEntry("JOIN A SYNCED TREE") { Note = "Heading in capitals: this computer joins a tree another computer syncs." },
			new TextEntry("Type the code shown on the other computer under Sync and sharing.") { Note = "Settings > Sync and sharing." },
			new TextEntry("Pairing code") { Note = "A field: the code shown on the other computer." },
			new TextEntry("Join the tree") { Note = "A button: download the synced tree and sync it on this computer." },
			new TextEntry("{name} is on this computer now, and synced.", new string[] { "name" }) { Note = "After joining a synced tree; name is the tree's name." },
			new TextEntry("This computer syncs that tree already, so it was opened.") { Note = "Joining a tree this computer syncs already." },
			new TextEntry("This computer syncs that tree already. Open it from Settings > Databases.") { Note = "Joining a tree this computer syncs already, when it cannot tell which file it is." },
			new TextEntry("That code is for a phone, which only reads the tree. On the other computer, choose Show a code for a computer instead.") { Note = "Joining a tree with a phone's pairing code." },
			new TextEntry("Another device replaced this tree on the sync server, so this computer fetched the new copy. Changes made here that had not been sent yet were kept, and are sent now.") { Note = "After the tree was replaced on the server (another computer forgot deleted records, or made a restored backup the tree)." },
			new TextEntry("CHANGES TO CHECK") { Note = "Heading in capitals: values two devices changed at once." },
			new TextEntry("Changed on two devices at once. The newer change is in the tree; choose which to keep.") { Note = "Settings > Sync and sharing, over the list of sync conflicts." },
			TextEntry.Plural("{count} change to check", "{count} changes to check", new string[] { "count" }, "Sync conflicts waiting for the user."),
			new TextEntry("Now: {value}", new string[] { "value" }) { Note = "The value the tree has now, in a sync conflict." },
			new TextEntry("Other: {value}", new string[] { "value" }) { Note = "The value from the other device's change, in a sync conflict." },
			new TextEntry("{change} · {device}, {time}", new string[] { "change", "device", "time" }) { Note = "Under a value in a sync conflict: change is the change's description (Changed birth date of Nils Berg), device is where it was made, time a date and time." },
			new TextEntry("this computer") { Note = "Where a change was made, in a sync conflict." },
			new TextEntry("another device") { Note = "Where a change was made, in a sync conflict, when the device's name is not known." },
			new TextEntry("(empty)") { Note = "A value in a sync conflict that is empty." },
			new TextEntry("another record") { Note = "A value in a sync conflict that points at a record with no name to show." },
			new TextEntry("Keep") { Note = "A button in a sync conflict: keep the value the tree has now." },
			new TextEntry("Use the other") { Note = "A button in a sync conflict: use the other device's value instead." },
			new TextEntry("That record has been deleted since, so there is nothing to change.") { Note = "Resolving a sync conflict about a record that was deleted." },
			new TextEntry("That record is locked. Unlock it first to change it.") { Note = "Resolving a sync conflict about a locked record." }
		});
}
