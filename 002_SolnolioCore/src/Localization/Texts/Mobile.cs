/*
 * Declares the texts of the phone app as a single static TextArea named "Mobile", built once from
 * a list of keys and a list of TextEntry values. The class has no members besides this field.
 * Unlike Merge, it has no property for each text, so other code in the assembly can only reach
 * these texts through _area, which is internal. The keys are plain string literals rather than
 * nameof expressions, so the compiler does not tie a key to any member, and renaming one changes
 * only the string.
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

/// <summary>The text of Solnolio for phones: a first test of the application on one.</summary>
public static class Mobile
{
    /// <summary>
    /// Keys and entries pair by position, the same order Merge's indexed accessors rely on. For
    /// example, the third key, "Sample", goes with "Sample family", and the thirteenth key,
    /// "Persons", goes with the thirteenth entry, the plural "{count:N0} person in the tree". A new
    /// text must be inserted at the same place in both lists, or every later key will point at its
    /// neighbour's text. Placeholders are listed by bare name, as ["percent"] for "{percent:P0}";
    /// the part after the colon is a format suffix, not part of the name. Each Note says where the
    /// text appears on the phone, and the plural entry passes null instead.
    /// </summary>
    internal static readonly TextArea _area =
        new("Mobile",
            [
                "StartHeading", "StartIntro", "Sample",
                "LargeSample", "LargeSampleNote", "OpenFile",
                "Making", "Opening", "OpenFailed", "NotADatabase",
                "Search", "NoMatches", "Persons", "HomePerson",
                "MakeHome", "IsHome",
                "Parents", "Partners", "Children", "Siblings",
                "Events", "Tree", "PersonPage", "Fit", "OtherTree",
                "Timings", "TimeOpen", "TimeGraph", "TimeMake",
                "TimeSearch", "TimePerson", "TimeRelation", "TimeTree",
                "PairTree", "PairHelp", "ScanCode", "OrTypeCode",
                "ScanHint", "CameraRefused", "CannotScan",
                "RemoveTree", "KeepTree", "RemoveTreeQuestion",
                "Removing", "RemoveFromPhone", "TreeGone", "PhoneRemoved",
                "About", "AboutIntro", "AndroidXUse", "CameraXUse",
                "ZxingUse", "NotAPairingCode",
                "Code", "Server", "Pair", "Fetching", "SyncedTrees",
                "SyncedAt", "Syncing", "DownloadingNewCopy", "TreeMissing",
                "Offline", "SearchPeople", "SearchHint", "CloseSearch",
                "Recent", "WithPartner", "MediaStaysOnComputer",
                "NoMedia",
            ],
            [
                new TextEntry("Open a tree") { Note = "Heading of the phone app's first page." },
                new TextEntry("A first test of Ættir on a phone. It reads a tree kept on this phone and changes nothing.") { Note = "The phone app's first page." },
                new TextEntry("Sample family") { Note = "A button on the phone: open the small made-up sample family." },
                new TextEntry("Large sample family") { Note = "A button on the phone: open the made-up family of 100,000 persons." },
                new TextEntry("100,000 made-up persons. Made on the phone the first time, which takes a few minutes.") { Note = "Under the large sample family's button on the phone." },
                new TextEntry("Open a database file…") { Note = "A button on the phone: choose an Ættir database (.solnolio) to copy to the phone and open." },
                new TextEntry("Making the tree… {percent:P0}", ["percent"]) { Note = "While the phone makes a sample family; percent is how far it has come." },
                new TextEntry("Opening…") { Note = "While the phone opens a tree." },
                new TextEntry("The tree could not be opened: {message}", ["message"]) { Note = "message is the reason, from the app." },
                new TextEntry("That is not an Ættir database (.solnolio).") { Note = "On the phone, after choosing a file that is not one." },
                new TextEntry("Search for a name") { Note = "Placeholder of the phone's name search." },
                new TextEntry("No one by that name.") { Note = "The phone's name search found no one." },
                TextEntry.Plural("{count:N0} person in the tree", "{count:N0} persons in the tree", ["count"], null),
                new TextEntry("HOME PERSON") { Note = "Heading in capitals on the phone's search page: the person relationships are worked out from." },
                new TextEntry("Make home person") { Note = "A button on a person's page on the phone." },
                new TextEntry("The home person") { Note = "On a person's page on the phone, when they are the home person." },
                new TextEntry("PARENTS") { Note = "Heading in capitals on a person's page on the phone." },
                new TextEntry("PARTNERS") { Note = "Heading in capitals on a person's page on the phone." },
                new TextEntry("CHILDREN") { Note = "Heading in capitals on a person's page on the phone." },
                new TextEntry("SIBLINGS") { Note = "Heading in capitals on a person's page on the phone." },
                new TextEntry("EVENTS") { Note = "Heading in capitals on a person's page on the phone." },
                new TextEntry("Tree") { Note = "A button on a person's page on the phone: show the family tree around them." },
                new TextEntry("Person page") { Note = "A button under the phone's tree: open the chosen person's page." },
                new TextEntry("Fit") { Note = "A button on the phone's tree: show the whole tree." },
                new TextEntry("Another tree") { Note = "A button on the phone: go back to choose another tree." },
                new TextEntry("TIMINGS") { Note = "Heading in capitals: how long each step took on the phone (a test of its speed)." },
                new TextEntry("Opened the database: {ms:N0} ms", ["ms"]) { Note = "A measured time on the phone." },
                new TextEntry("Loaded the relationships: {ms:N0} ms", ["ms"]) { Note = "A measured time on the phone." },
                new TextEntry("Made the sample family: {seconds:N1} s", ["seconds"]) { Note = "A measured time on the phone." },
                new TextEntry("Searched: {ms:N0} ms", ["ms"]) { Note = "A measured time on the phone." },
                new TextEntry("Read the person: {ms:N0} ms", ["ms"]) { Note = "A measured time on the phone." },
                new TextEntry("Found the relationship: {ms:N0} ms", ["ms"]) { Note = "A measured time on the phone." },
                new TextEntry("Made the tree: {ms:N0} ms", ["ms"]) { Note = "A measured time on the phone." },
                new TextEntry("Pair with a tree") { Note = "A button on the phone's first page: follow a tree synced from a computer." },
                new TextEntry("On your computer, open Settings > Sync and sharing in Ættir and choose Show a pairing code. Scan the QR code it shows, or type the code here.") { Note = "On the phone's pairing page." },
                new TextEntry("Scan QR code") { Note = "A button on the phone's pairing page: scan the code shown on the computer with the camera." },
                new TextEntry("Or type the code:") { Note = "On the phone's pairing page, above the field for the code." },
                new TextEntry("Point the camera at the QR code in Settings > Sync and sharing on your computer.") { Note = "On the phone's camera screen while scanning the pairing code." },
                new TextEntry("Ættir needs the camera to scan the code. You can type the code instead.") { Note = "On the phone, when the user said no to the camera." },
                new TextEntry("This phone cannot scan the code. Type it instead.") { Note = "On the phone, when there is no camera to scan with." },
                new TextEntry("Remove") { Note = "A button on the phone: remove a tree followed from a computer from the phone." },
                new TextEntry("Keep it") { Note = "A button on the phone: do not remove the tree after all." },
                new TextEntry("Remove {name} from this phone? The copy here is deleted and the phone stops following it. The tree stays on your computer.", ["name"]) { Note = "Asked on the phone before removing a synced tree; name is the tree's name." },
                new TextEntry("Removing…") { Note = "On the phone while a tree is removed." },
                new TextEntry("Remove from this phone") { Note = "A button on the phone, when the computer removed the tree or the phone." },
                new TextEntry("The computer removed this tree from the sync server. Your copy stays on this phone until you remove it.") { Note = "On the phone, under a synced tree's name." },
                new TextEntry("The computer took this phone off the tree. Your copy stays until you remove it; to follow the tree again, pair again.") { Note = "On the phone, under a synced tree's name." },
                new TextEntry("About Ættir") { Note = "A button on the phone's first page: the version and the licences of what the app includes." },
                new TextEntry("Ættir for phones includes the software, fonts and data below. Each is used under its licence; tap a licence to read it.") { Note = "On the phone's About page." },
                new TextEntry("Android's support libraries") { Note = "What AndroidX is used for, on the phone's About page." },
                new TextEntry("The camera, while scanning the pairing code") { Note = "What CameraX is used for, on the phone's About page." },
                new TextEntry("Reading the pairing QR code, on the phone") { Note = "What ZXing.Net is used for, on the phone's About page." },
                new TextEntry("That QR code is not a pairing code from Ættir. Scan the one in Settings > Sync and sharing on your computer.") { Note = "On the phone, after scanning another QR code." },
                new TextEntry("Pairing code") { Note = "Placeholder of the field for the code shown on the computer." },
                new TextEntry("Sync server") { Note = "The sync server's address, on the phone's pairing page." },
                new TextEntry("Pair") { Note = "A button on the phone's pairing page." },
                new TextEntry("Fetching the tree…") { Note = "While the phone downloads a synced tree." },
                new TextEntry("SYNCED TREES") { Note = "Heading in capitals on the phone's first page: trees followed from a computer." },
                new TextEntry("Synced {time}", ["time"]) { Note = "On the phone, under a synced tree's name; time is a clock time." },
                new TextEntry("Syncing…") { Note = "On the phone, while it fetches changes." },
                new TextEntry("The tree was replaced on the computer. Downloading the new copy…") { Note = "On the phone: after a purge or a restored backup on the computer, the phone fetches the whole tree again." },
                new TextEntry("The tree's file is no longer on this phone. Pair with it again.") { Note = "On the phone, opening a synced tree whose file is gone." },
                new TextEntry("Offline. The tree is shown as it was last synced.") { Note = "On the phone, when the sync server cannot be reached." },
                new TextEntry("Search people") { Note = "The search box at the top of the phone's pages; tapped, it opens the search over the whole screen." },
                new TextEntry("Name, year or place") { Note = "Placeholder of the phone's search field: what a person can be found by." },
                new TextEntry("Close the search") { Note = "The button that closes the phone's search, for screen readers." },
                new TextEntry("RECENT") { Note = "Heading in capitals in the phone's search: the persons whose pages were opened lately." },
                new TextEntry("With {name}", ["name"]) { Note = "Heading of a partner and their children together on a person's page on the phone; name is the partner's name." },
                new TextEntry("The pictures and documents stay on the computer for now. Their titles, and what they are linked to, come with the tree.") { Note = "On the Media tab of a person's page on the phone." },
                new TextEntry("Nothing is linked to this person.") { Note = "On the Media tab of a person's page on the phone, when no media are linked to them or their events." },
            ]);
}
