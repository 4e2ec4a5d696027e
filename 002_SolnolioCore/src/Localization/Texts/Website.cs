/*
 * Gives the website export its user-facing texts: the export dialog's labels and choices, its
 * progress and result messages, and the words printed on the pages of the written site. Every
 * member hands a fixed index to the shared _area, and that index is the text's position in both
 * lists given to the TextArea at the foot of the class. Members without arguments call Text.
 * Members with arguments call Format and pass the values in the same order as the placeholder
 * names listed in the matching TextEntry. The count members use plural entries, which carry a
 * singular and a plural form.
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

// Texts of the static website Ættir can write of a tree.
public static class Website
{
    /// <summary>
    /// Index 0 lines up with the first key, "ExportTitle", and the first entry, "Export website".
    /// Each property below follows the same rule: its number is its position in the key list and in
    /// the entry list, so the two lists and the indexes must change together.
    /// </summary>
    public static string ExportTitle => _area.Text(0);

    public static string ExportHelp => _area.Text(1);

    /// <summary>
    /// The entry's note says this button asks for a folder, which is why its text ends in an
    /// ellipsis, unlike ExportTitle.
    /// </summary>
    public static string Export => _area.Text(2);

    /// <summary>
    /// The note says this value is also the name of the folder the site is written into, which is
    /// how the case behind FolderTaken comes about.
    /// </summary>
    public static string SiteName => _area.Text(3);

    public static string Contents => _area.Text(4);

    public static string WholeTree => _area.Text(5);

    public static string WholeTreeTip => _area.Text(6);

    /// <summary>
    /// This key and SiteAncestors at index 55 both show "Ancestors" in English. They are separate
    /// keys with separate notes, one a choice in the dialog and one a tab on the site, so a
    /// translation can word them differently. Descendants and SiteDescendants are split the same
    /// way.
    /// </summary>
    public static string Ancestors => _area.Text(7);

    public static string AncestorsTip => _area.Text(8);

    public static string Descendants => _area.Text(9);

    public static string DescendantsTip => _area.Text(10);

    public static string Both => _area.Text(11);

    public static string BothTip => _area.Text(12);

    /// <summary>
    /// Labels the person the branch is built around. Its entry's note ties it to the Ancestors,
    /// Descendants and Both choices above.
    /// </summary>
    public static string BranchPerson => _area.Text(13);

    public static string BranchHelp => _area.Text(14);

    /// <summary>
    /// Index 15 is the option's label and 16 explains what it hides. Index 17 describes the result
    /// when nothing is protected.
    /// </summary>
    public static string ProtectLiving => _area.Text(15);

    public static string ProtectLivingHelp => _area.Text(16);

    public static string ProtectNothingHelp => _area.Text(17);

    public static string Exporting => _area.Text(18);

    /// <summary>
    /// Format receives the folder as an object and fills the single {folder} placeholder.
    /// WritingSite, ExportFailed and FolderTaken all use that one name.
    /// </summary>
    public static string WritingSite(object folder) => _area.Format(19, folder);

    public static string ExportFailed(object folder) => _area.Format(20, folder);

    /// <summary>
    /// The entry tells the user to pick another folder or another site name, because the name sets
    /// the folder.
    /// </summary>
    public static string FolderTaken(object folder) => _area.Format(21, folder);

    public static string ExportFinished => _area.Text(22);

    /// <summary>
    /// The four arguments fill {persons}, {media}, {folder} and {size} in that order. The note says
    /// persons and media are counts already joined to their words, so callers can pass the results
    /// of PersonCount and MediaFileCount here. For example, with 1204 persons, 37 media files and
    /// 24 MB, the entry reads "Wrote 1,204 persons and 37 media files to … (24 MB)."
    /// </summary>
    public static string ExportSummary(object persons, object media, object folder, object size)
        => _area.Format(23, persons, media, folder, size);

    /// <summary>
    /// Takes a long and uses a plural entry, with "{count:N0} person" as the singular and
    /// "{count:N0} persons" as the plural. N0 is the standard .NET number format with group
    /// separators and no decimals, matching the note's example "1,204 persons".
    /// </summary>
    public static string PersonCount(long count) => _area.Format(24, count);

    public static string MediaFileCount(long count) => _area.Format(25, count);

    public static string ProtectedCount(long count) => _area.Format(26, count);

    /// <summary>
    /// Its text opens with "Of them,", so it refers back to the number given by ProtectedCount and
    /// reads as a follow-up to that line.
    /// </summary>
    public static string TreatedAsLiving(long count) => _area.Format(27, count);

    /// <summary>
    /// This count and the two after it report what the export left out or could not read, each as a
    /// singular and plural pair keyed on {count}.
    /// </summary>
    public static string PrivateLeftOut(long count) => _area.Format(28, count);

    public static string MediaLeftOut(long count) => _area.Format(29, count);

    public static string MediaMissing(long count) => _area.Format(30, count);

    public static string OpenHint => _area.Text(31);

    /// <summary>
    /// Stands in for the name of a living person on the site. PrivatePerson at 33 does the same for
    /// a person marked private. SiteLivingNote and SitePrivateNote are the longer sentences for the
    /// same two cases.
    /// </summary>
    public static string LivingPerson => _area.Text(32);

    public static string PrivatePerson => _area.Text(33);

    /// <summary>
    /// The note says the cause is the user's own wording, passed through unchanged into {cause}.
    /// </summary>
    public static string Cause(object cause) => _area.Format(34, cause);

    /// <summary>
    /// The date arrives as an object. The note says it is the day the site was made, written out,
    /// and it is printed at the foot of every page.
    /// </summary>
    public static string Made(object date) => _area.Format(35, date);

    /// <summary>
    /// Index 36 is the message asking the reader to turn on JavaScript in the browser.
    /// </summary>
    public static string NeedsScript => _area.Text(36);

    public static string SitePeople => _area.Text(37);

    public static string SitePeopleIntro => _area.Text(38);

    public static string SitePlaces => _area.Text(39);

    public static string SiteSources => _area.Text(40);

    public static string SiteMedia => _area.Text(41);

    /// <summary>
    /// Index 42 is only the screen-reader name of the search box. The visible hint inside the box
    /// is SiteSearchPlaceholder at 43.
    /// </summary>
    public static string SiteSearch => _area.Text(42);

    public static string SiteSearchPlaceholder => _area.Text(43);

    public static string SiteSearchResults => _area.Text(44);

    public static string SiteNoResults => _area.Text(45);

    public static string SiteEvents => _area.Text(46);

    public static string SiteFamily => _area.Text(47);

    public static string SiteParents => _area.Text(48);

    public static string SiteSiblings => _area.Text(49);

    public static string SiteChildren => _area.Text(50);

    /// <summary>
    /// Index 51 is the text shown in place of a partner who is not known, under the Family heading
    /// at 47.
    /// </summary>
    public static string SiteUnknownPartner => _area.Text(51);

    public static string SiteNotes => _area.Text(52);

    public static string SiteOtherNames => _area.Text(53);

    /// <summary>
    /// Index 54 labels the fan chart. The two entries that follow label the ancestor and descendant
    /// tabs, as their notes say.
    /// </summary>
    public static string SiteFanChart => _area.Text(54);

    public static string SiteAncestors => _area.Text(55);

    public static string SiteDescendants => _area.Text(56);

    public static string SiteLivingNote => _area.Text(57);

    public static string SitePrivateNote => _area.Text(58);

    /// <summary>
    /// The note says this link shows the place on OpenStreetMap, so the text stays short: "Map".
    /// </summary>
    public static string SiteShowOnMap => _area.Text(59);

    public static string SiteNoneKnown => _area.Text(60);

    public static string SiteFilter => _area.Text(61);

    /// <summary>
    /// Fills {repository} with the archive or library where a source is held, for example the
    /// National Archives in the note.
    /// </summary>
    public static string SiteKeptAt(object repository) => _area.Format(62, repository);

    /// <summary>
    /// Indexes 63 to 65 name kinds of media. The key SiteKindAudio shows as "Sound" in English.
    /// </summary>
    public static string SiteKindDocument => _area.Text(63);

    public static string SiteKindAudio => _area.Text(64);

    public static string SiteKindVideo => _area.Text(65);

    public static string SiteOpenDocument => _area.Text(66);

    /// <summary>
    /// The note places this heading on the site's front page, above the person the site starts
    /// with, the one picked under BranchPerson.
    /// </summary>
    public static string SiteStartHere => _area.Text(67);

    public static string SiteLoading => _area.Text(68);

    public static string SiteNotFound => _area.Text(69);

    /// <summary>
    /// Index 70 is the last entry, so the list holds 71 texts. A new text goes at the end of both
    /// lists to keep every index above unchanged.
    /// </summary>
    public static string SiteFailed => _area.Text(70);

    /// <summary>
    /// The first list holds the keys and the second the entries, and both must be in the same order
    /// as the indexes used above. Entries with placeholders list their names, and the notes give
    /// translators context. The field is internal, so other code in the same assembly can reach the
    /// area itself and not just its properties.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "Website",
        [
            "ExportTitle", "ExportHelp", "Export", "SiteName", "Contents", "WholeTree",
            "WholeTreeTip", "Ancestors", "AncestorsTip", "Descendants", "DescendantsTip",
            "Both", "BothTip", "BranchPerson", "BranchHelp", "ProtectLiving",
            "ProtectLivingHelp", "ProtectNothingHelp", "Exporting", "WritingSite",
            "ExportFailed", "FolderTaken", "ExportFinished", "ExportSummary", "PersonCount",
            "MediaFileCount", "ProtectedCount", "TreatedAsLiving", "PrivateLeftOut",
            "MediaLeftOut", "MediaMissing", "OpenHint", "LivingPerson", "PrivatePerson",
            "Cause", "Made", "NeedsScript", "SitePeople", "SitePeopleIntro", "SitePlaces",
            "SiteSources", "SiteMedia", "SiteSearch", "SiteSearchPlaceholder", "SiteSearchResults",
            "SiteNoResults", "SiteEvents", "SiteFamily", "SiteParents", "SiteSiblings",
            "SiteChildren", "SiteUnknownPartner", "SiteNotes", "SiteOtherNames",
            "SiteFanChart", "SiteAncestors", "SiteDescendants", "SiteLivingNote",
            "SitePrivateNote", "SiteShowOnMap", "SiteNoneKnown", "SiteFilter",
            "SiteKeptAt", "SiteKindDocument", "SiteKindAudio", "SiteKindVideo",
            "SiteOpenDocument", "SiteStartHere", "SiteLoading", "SiteNotFound", "SiteFailed",
        ],
        [
            new TextEntry("Export website"),
            new TextEntry("A read-only website of the tree that opens in any browser, also offline. Copy the whole folder to share it."),
            new TextEntry("Export…") { Note = "Button: asks for the folder to write the website into." },
            new TextEntry("Name of the site") { Note = "Label of the field for the website's title, also the name of its folder." },
            new TextEntry("Who is on it") { Note = "Heading of the choice between the whole tree and a branch of it." },
            new TextEntry("The whole tree"),
            new TextEntry("Everyone in the tree."),
            new TextEntry("Ancestors") { Note = "Choice: only the chosen person and their ancestors." },
            new TextEntry("The person and their ancestors."),
            new TextEntry("Descendants") { Note = "Choice: only the chosen person and their descendants." },
            new TextEntry("The person, their descendants and the partners of them all."),
            new TextEntry("Both") { Note = "Choice: the chosen person's ancestors and descendants." },
            new TextEntry("The person's ancestors and descendants, with the descendants' partners."),
            new TextEntry("Whose branch") { Note = "Label above the person the branch is taken around." },
            new TextEntry("The site opens on this person."),
            new TextEntry("Protect living persons and private records"),
            new TextEntry("Persons marked private are shown as “Private person”, and living persons as Settings > Privacy names them, with nothing but their place in the family. Records marked private are left out, and so are pictures that only they have."),
            new TextEntry("Everything is on the site, also about living persons. Use this only for a copy for yourself."),
            new TextEntry("Exporting") { Note = "Title of the progress dialog while a website is written." },
            new TextEntry("Writing {folder}…", ["folder"]),
            new TextEntry("Could not export the website to {folder}", ["folder"]),
            new TextEntry("{folder} is already there and is not a website made by Ættir. Choose another folder, or give the site another name.", ["folder"]),
            new TextEntry("Website exported"),
            new TextEntry("Wrote {persons} and {media} to {folder} ({size}).", ["persons", "media", "folder", "size"]) { Note = "persons and media are counts with their words, such as 1,204 persons and 37 media files; size is the folder's size, such as 24 MB." },
            TextEntry.Plural("{count:N0} person", "{count:N0} persons", ["count"]),
            TextEntry.Plural("{count:N0} media file", "{count:N0} media files", ["count"]),
            TextEntry.Plural("{count:N0} living or private person is shown without details.", "{count:N0} living or private persons are shown without details.", ["count"]),
            TextEntry.Plural("Of them, {count:N0} has no dates to tell by and is treated as living.", "Of them, {count:N0} have no dates to tell by and are treated as living.", ["count"]),
            TextEntry.Plural("{count:N0} record marked private was left out.", "{count:N0} records marked private were left out.", ["count"]),
            TextEntry.Plural("{count:N0} media file of a kind a browser cannot show was left out.", "{count:N0} media files of kinds a browser cannot show were left out.", ["count"]),
            TextEntry.Plural("{count:N0} media file could not be found or read.", "{count:N0} media files could not be found or read.", ["count"]),
            new TextEntry("Open index.html in the folder to see the site."),
            new TextEntry("Living person") { Note = "Shown on a family website in place of the name of a living person." },
            new TextEntry("Private person") { Note = "Shown on a family website in place of the name of a person marked private." },
            new TextEntry("Cause: {cause}", ["cause"]) { Note = "Under an event on a family website; cause is what the user wrote, such as tuberculosis." },
            new TextEntry("Made with Ættir on {date}", ["date"]) { Note = "At the foot of every page of a family website; date is the day it was made, written out." },
            new TextEntry("This family website needs JavaScript turned on in the browser."),
            new TextEntry("People") { Note = "On a family website: the menu item and page listing everyone by surname." },
            new TextEntry("Everyone on this site, by surname."),
            new TextEntry("Places") { Note = "On a family website: the menu item and page of places." },
            new TextEntry("Sources") { Note = "On a family website: the menu item and page of sources, and the heading of a person's sources." },
            new TextEntry("Media") { Note = "On a family website: the menu item and page of pictures and other files." },
            new TextEntry("Search") { Note = "On a family website: the search box's name for screen readers." },
            new TextEntry("Name, year or place") { Note = "On a family website: the hint inside the search box." },
            new TextEntry("Search results"),
            new TextEntry("No one was found."),
            new TextEntry("Events") { Note = "On a family website: heading of a person's events." },
            new TextEntry("Family") { Note = "On a family website: heading of a person's parents, siblings, partners and children." },
            new TextEntry("Parents"),
            new TextEntry("Siblings"),
            new TextEntry("Children"),
            new TextEntry("Unknown partner"),
            new TextEntry("Notes"),
            new TextEntry("Other names") { Note = "On a family website: heading of the names a person has besides the one the page shows." },
            new TextEntry("Fan chart"),
            new TextEntry("Ancestors") { Note = "On a family website: the tab of the ancestor chart." },
            new TextEntry("Descendants") { Note = "On a family website: the tab of the list of descendants." },
            new TextEntry("This person may be living. Nothing more is shown about living persons."),
            new TextEntry("Nothing more is shown about this person."),
            new TextEntry("Map") { Note = "On a family website: a link beside a place that shows it on OpenStreetMap." },
            new TextEntry("None known."),
            new TextEntry("Filter") { Note = "On a family website: the hint in the box that narrows a long list." },
            new TextEntry("Kept at {repository}", ["repository"]) { Note = "On a family website, beside a source; repository is the archive or library, such as the National Archives." },
            new TextEntry("Document"),
            new TextEntry("Sound"),
            new TextEntry("Video"),
            new TextEntry("Open the document"),
            new TextEntry("Start here") { Note = "On a family website's front page: heading above the person the site starts with." },
            new TextEntry("Loading…"),
            new TextEntry("This page is not on the site."),
            new TextEntry("Part of the site could not be read. Some of its files may be missing."),
        ]);
}
