/*
 * Holds every sentence and word that GEDCOM import and export show the user, gathered in one text
 * area. A static field builds that area from a list of 84 names and a parallel list of 84 entries,
 * with each entry at the same position as its name. Each public member reads one entry by its
 * position. Fixed words go through Text, and sentences with placeholders go through Format, which
 * gets its values in the same order as the entry lists its placeholder names. Entries made with
 * TextEntry.Plural carry a singular and a plural wording and take a count as their first value.
 * The members cover the import dialog, its progress and summary, reports on unreadable lines and
 * dangling pointers, names written for records a file leaves unnamed, and the export dialog,
 * summary and list of what was left out.
 */
namespace Solnolio.Core.Localization.Texts;

/// <summary>Everything about reading and writing GEDCOM files that is said to the user.</summary>
public static class Gedcom
{
    /// <summary>
    /// The first list names each entry and the second holds the entries in the same order, so the
    /// name at position 25, DuplicateChildLink, belongs to the sentence about a child linked twice
    /// to the same parent. Both lists run from position 0 to 83, and every member below hard-codes
    /// its position. Adding or removing an entry anywhere but the end therefore shifts every later
    /// position, and the change must be matched in both lists and in each member after it. The
    /// historical event and online search words sit at 82 and 83, after the export entries.
    /// </summary>
    internal static readonly TextArea _area = new("Gedcom", [
        "ImportTitle", "ImportNameLabel", "ImportHelp", "Importing", "ImportingFile", "ImportFailed",
        "ImportNotOpened", "ImportFinished", "ImportSummary", "DatesReadLeniently", "DatesKeptAsText",
        "NotesFromHtml", "CitationsFromHtml", "DetailsKept", "MediaFilesCopied", "MediaFilesNotFound",
        "Problems", "NotGedzip", "LineUnreadable", "LineLevel", "WrongEncoding", "MissingRepository",
        "MissingRecord", "MissingTag", "MissingTask", "DuplicateChildLink", "MissingSource", "MissingNote",
        "MissingMedia", "MissingPerson", "UnknownSubmitter", "UnnamedRepository", "UntitledSource",
        "UntitledResearchTask", "UnnamedCollection", "UnnamedTag", "ExportTitle", "Export",
        "SaveSubmitterFailed", "Exporting", "WritingFile", "ExportFailed", "ExportFinished", "Version",
        "VersionName", "Version7Tip", "Version551Tip", "Version7Help", "Version551Help", "ProtectLiving",
        "ProtectLivingHelp", "ProtectNothingHelp", "PlacesHelp", "IncludeMedia", "MediaInArchive",
        "MediaInFolder", "MediaNamedOnly", "SubmitterHeading", "SubmitterHelp", "SubmitterName",
        "SubmitterEmailLabel", "SubmitterEmail", "ExportSummary", "LivingProtected",
        "LivingProtectedUnsure", "PrivateLeftOut", "MediaFiles", "MediaFilesMissing", "LeftOut",
        "LeftOutNotHappened", "LeftOutSexX", "LeftOutRolesAsAssociations", "LeftOutPlaceRecords",
        "LeftOutLinkCitations", "LeftOutKeptPointers", "LeftOutCaptions", "LeftOutPhraseLost",
        "LeftOutOldIds", "LeftOutOtherTags", "LeftOutTaskDetails", "LeftOutPrivacyMarks",
        "LeftOutParticipantAges", "UntitledHistoricalEvent", "UntitledOnlineSearch",
    ], [

        // The dialog that starts a bring-in and names the new database.
        // A GEDCOM file is the standard way genealogy programs pass a tree.
        new("Import GEDCOM"),
        new("Name of the new database"),
        new("{file} is imported into a new database. Your other databases are not changed.", ["file"])
            { Note = "file is the GEDCOM file's name." },

        // The progress dialog, and what it says when it all works.
        new("Importing") { Note = "Title of the progress dialog while a GEDCOM file is imported." },
        new("Importing {file}…", ["file"]),
        new("Could not import {file}", ["file"]),
        new("The imported database did not open."),
        new("Import finished"),
        new("Imported {persons}, {families}, {events}, {places}, {sources} with {citations}, " +
            "{notes} and {media} in {seconds:0.0} seconds.",
            ["persons", "families", "events", "places", "sources", "citations", "notes", "media", "seconds"])
            { Note = "Each value is a count with its word, such as 5 persons or 1 family." },

        // What an import had to change, so the user knows what to look at afterwards.
        TextEntry.Plural(
            "{count:N0} date was not written the standard GEDCOM way but could be read with certainty.",
            "{count:N0} dates were not written the standard GEDCOM way but could be read with certainty.",
            ["count"], null),
        TextEntry.Plural(
            "{count:N0} date could not be read, or could be read more than one way, and was kept " +
            "exactly as written.",
            "{count:N0} dates could not be read, or could be read more than one way, and were kept " +
            "exactly as written.",
            ["count"], null),
        TextEntry.Plural(
            "{count:N0} note was written as web page markup (HTML) and was turned into plain text, " +
            "without its formatting.",
            "{count:N0} notes were written as web page markup (HTML) and were turned into plain text, " +
            "without their formatting.",
            ["count"], null),
        TextEntry.Plural(
            "{count:N0} citation's text was written as web page markup (HTML) and was turned into " +
            "plain text, without its formatting.",
            "{count:N0} citations' texts were written as web page markup (HTML) and were turned into " +
            "plain text, without their formatting.",
            ["count"], null),
        TextEntry.Plural(
            "{count:N0} detail Ættir has no field for yet (mostly program-specific ids) was kept with " +
            "its record, so nothing is lost.",
            "{count:N0} details Ættir has no field for yet (mostly program-specific ids) were kept with " +
            "their records, so nothing is lost.",
            ["count"], null),
        TextEntry.Plural(
            "{count:N0} media file was copied into the database.",
            "{count:N0} media files were copied into the database.",
            ["count"], "Files that came with the GEDCOM file, in its GEDZIP archive or beside it."),
        TextEntry.Plural(
            "{count:N0} media file the GEDCOM file names was not found, so its item has no picture or document yet.",
            "{count:N0} media files the GEDCOM file names were not found, so their items have no picture or document yet.",
            ["count"], null),
        TextEntry.Plural(
            "{count:N0} problem in the file: {problems}",
            "{count:N0} problems in the file: {problems}",
            ["count", "problems"], "problems is the first few problems, each a sentence."),

        // What is reported when the file cannot be read at all.
        new("This archive has no gedcom.ged, so it is not a GEDZIP file."),

        // What is said about one line of the file that could not be read as a line,
        // or that caused more than one line to be read as one.
        new("Line {line}: could not be read and was skipped.", ["line"])
            { Note = "line is a line number in the GEDCOM file." },
        new("Line {line}: level {level} follows level {previous}; read as level {readAs}.",
            ["line", "level", "previous", "readAs"])
            { Note = "Levels are the numbers that start each line of a GEDCOM file." },
        new("The file says it is {declared}, but contains characters that are not; it was read as Windows-1252.",
            ["declared"])
            { Note = "declared is a character encoding, such as UTF-8." },

        // Links to a record that is not in the file.
        new("Line {line}: {tag} points to a repository that is not in the file.", ["line", "tag"])
            { Note = "tag is a GEDCOM tag, such as REPO." },
        new("Line {line}: {tag} points to a record that is not in the file.", ["line", "tag"])
            { Note = "tag is a GEDCOM tag." },
        new("Line {line}: {tag} points to a tag that is not in the file.", ["line", "tag"])
            { Note = "The first tag is a GEDCOM tag; the second is a label put on records (an Ættir tag)." },
        new("Line {line}: {tag} points to a research task that is not in the file.", ["line", "tag"])
            { Note = "tag is a GEDCOM tag." },
        new("Line {line}: {tag} links a child to the same parent a second time; the link was kept once.",
            ["line", "tag"])
            { Note = "tag is a GEDCOM tag, such as CHIL." },
        new("Line {line}: {tag} points to a source that is not in the file.", ["line", "tag"])
            { Note = "tag is a GEDCOM tag, such as SOUR." },
        new("Line {line}: {tag} points to a note that is not in the file.", ["line", "tag"])
            { Note = "tag is a GEDCOM tag, such as NOTE." },
        new("Line {line}: {tag} points to a media record that is not in the file.", ["line", "tag"])
            { Note = "tag is a GEDCOM tag, such as OBJE." },
        new("Line {line}: {tag} points to a person that is not in the file.", ["line", "tag"])
            { Note = "tag is a GEDCOM tag, such as HUSB." },
        new("Unknown submitter")
            { Note = "Written into the tree as the name of a submitter the file names no one for." },
        new("Unnamed repository")
            { Note = "Written into the tree as the name of a repository the file gives no name." },
        new("Untitled source")
            { Note = "Written into the tree as the title of a source the file gives no title." },
        new("Research task")
            { Note = "Written into the tree as the title of a research task the file gives no title." },
        new("Collection")
            { Note = "Written into the tree as the name of a collection of sources or media the file gives no name." },
        new("Tag")
            { Note = "Written into the tree as the name of a tag (a label put on records) the file gives no name." },

        // The dialog that starts a writing, the file name, what the writing writes, and
        // what it left out.
        new("Export GEDCOM"),
        new("Export…")
            { Note = "Button: asks where to write the GEDCOM file." },
        new("Could not save the submitter"),
        new("Exporting")
            { Note = "Title of the progress dialog while a GEDCOM file is written." },
        new("Writing {file}…", ["file"]),
        new("Could not export {file}", ["file"]),
        new("Export finished"),
        new("Version")
            { Note = "The GEDCOM version a file is written in." },
        new("GEDCOM version"),
        new("The current version: everything Ættir keeps fits in it"),
        new("The older version most programs and websites still read"),
        new("Holds everything Ættir keeps."),
        new("Read by nearly every program. The summary says what it cannot hold."),
        new("Protect living persons and private records"),
        new("Living persons, and persons marked private, are written with their names and family " +
            "links only. Records marked private are left out."),
        new("Everything is written, living persons too. Only for moving your own tree."),
        new("How places are written in the file."),
        new("Include the photos and documents"),
        new("Written as one GEDZIP file (.gdz) with the photos and documents inside."),
        new("The photos and documents are copied to a folder beside the file."),
        new("Media are named in the file, without the photos and documents themselves."),
        new("SUBMITTER")
            { Note = "A heading in capitals: the person who compiled the tree (GEDCOM SUBM)." },
        new("Who compiled the tree."),
        new("Submitter's name") { Note = "For screen readers." },
        new("Email (optional)"),
        new("Submitter's email") { Note = "For screen readers." },

        // What a writing says when it all works.
        new("Wrote {persons}, {families}, {events}, {sources}, {notes} and {media} to {file} in " +
            "{seconds:0.0} seconds.",
            ["persons", "families", "events", "sources", "notes", "media", "file", "seconds"])
            { Note = "Each value but file and seconds is a count with its word, such as 5 persons or 1 family." },
        TextEntry.Plural(
            "{count:N0} living or private person was written with their name and family links " +
            "only.",
            "{count:N0} living or private persons were written with their names and family links only.",
            ["count"], null),
        TextEntry.Plural(
            "{count:N0} living or private person was written with their name and family links only; " +
            "{unsure:N0} of them because nothing dated tells whether they may be living " +
            "(Tools > Living status can settle them).",
            "{count:N0} living or private persons were written with their names and family links only; " +
            "{unsure:N0} of them because nothing dated tells whether they may be living " +
            "(Tools > Living status can settle them).",
            ["count", "unsure"], "unsure is how many of them may or may not be living."),
        TextEntry.Plural(
            "{count:N0} record marked private was left out.",
            "{count:N0} records marked private were left out.",
            ["count"], null),
        TextEntry.Plural(
            "{count:N0} media file went with it.",
            "{count:N0} media files went with it.",
            ["count"], null),
        TextEntry.Plural(
            "{count:N0} could not be found in the media folder (Tools > Check database).",
            "{count:N0} could not be found in the media folder (Tools > Check database).",
            ["count"], "Follows the sentence about media files that went with the export."),
        new("Not written, because the file has no place for them: {list}.", ["list"])
            { Note = "list is the things left out, each a count with what it is, separated by semicolons." },
        TextEntry.Plural(
            "{count:N0} event marked as not having happened (GEDCOM 5.5.1 cannot say so)",
            "{count:N0} events marked as not having happened (GEDCOM 5.5.1 cannot say so)",
            ["count"], null),
        TextEntry.Plural(
            "{count:N0} person of sex X written as U (GEDCOM 5.5.1 has only M, F and U)",
            "{count:N0} persons of sex X written as U (GEDCOM 5.5.1 has only M, F and U)",
            ["count"], "X, M, F and U are GEDCOM's codes for sex."),
        TextEntry.Plural(
            "{count:N0} other taking part in an event written as an association of the person (GEDCOM 5.5.1)",
            "{count:N0} others taking part in events written as associations of the person (GEDCOM 5.5.1)",
            ["count"], "Persons with a role in someone's event (witnesses, godparents)."),
        TextEntry.Plural(
            "{count:N0} note or media item on a place (GEDCOM has no place records)",
            "{count:N0} notes and media on places (GEDCOM has no place records)",
            ["count"], null),
        TextEntry.Plural(
            "{count:N0} citation of a link between a parent and a child (GEDCOM has no place for it)",
            "{count:N0} citations of links between parents and children (GEDCOM has no place for them)",
            ["count"], null),
        TextEntry.Plural(
            "{count:N0} kept line from an imported file that points to its records (GEDCOM 5.5.1 cannot point to nothing)",
            "{count:N0} kept lines from an imported file that point to its records (GEDCOM 5.5.1 cannot point to nothing)",
            ["count"], null),
        TextEntry.Plural(
            "{count:N0} caption of a media link (GEDCOM 5.5.1)",
            "{count:N0} captions of media links (GEDCOM 5.5.1)",
            ["count"], null),
        TextEntry.Plural(
            "{count:N0} date's words as written, beside a date range or estimate (GEDCOM 5.5.1)",
            "{count:N0} dates' words as written, beside a date range or estimate (GEDCOM 5.5.1)",
            ["count"], "A date's text as the user wrote it, kept beside the date as read."),
        TextEntry.Plural(
            "{count:N0} RIN or AFN number from another program (GEDCOM 7 has no place for it)",
            "{count:N0} RIN and AFN numbers from other programs (GEDCOM 7 has no place for them)",
            ["count"], "RIN and AFN are GEDCOM tags for record numbers."),
        TextEntry.Plural(
            "{count:N0} tag on a place, note, citation or research task",
            "{count:N0} tags on places, notes, citations and research tasks",
            ["count"], "Tags are labels put on records."),
        TextEntry.Plural(
            "{count:N0} research task's links to places, citations and parent links, completion date and settling citations",
            "{count:N0} research tasks' links to places, citations and parent links, completion dates and settling citations",
            ["count"], null),
        TextEntry.Plural(
            "{count:N0} privacy mark on a name, note, source or citation (GEDCOM has none)",
            "{count:N0} privacy marks on names, notes, sources and citations (GEDCOM has none)",
            ["count"], null),
        TextEntry.Plural(
            "{count:N0} age of another taking part in an event",
            "{count:N0} ages of others taking part in events",
            ["count"], null),
        new("Historical event")
            { Note = "Written into the tree as the title of a historical event the file gives no title." },
        new("Online search")
            { Note = "Written into the tree as the name of an online search the file gives no name." },
    ]);

    // Words said on their own.
    public static string ImportTitle => _area.Text(0);
    /// <summary>
    /// Position 2 is not read here because ImportHelp fills in a file name, so it is read through
    /// Format further down.
    /// </summary>
    public static string ImportNameLabel => _area.Text(1);
    /// <summary>
    /// Position 3 is the bare progress title. Position 4 holds the same word with the file name and
    /// appears among the formatted members.
    /// </summary>
    public static string Importing => _area.Text(3);
    /// <summary>
    /// The wording at 6 presumes the database was imported but could not be opened, which is not
    /// the same as ImportFailed at 5, which names the file.
    /// </summary>
    public static string ImportNotOpened => _area.Text(6);
    /// <summary>
    /// Positions 8 to 16 all carry values, so the fixed words resume at 17 on the next line.
    /// </summary>
    public static string ImportFinished => _area.Text(7);
    /// <summary>
    /// Position 17 is the only fixed sentence among the reports on reading the file: a GEDZIP
    /// archive without a gedcom.ged inside it.
    /// </summary>
    public static string NotGedzip => _area.Text(17);
    /// <summary>
    /// Positions 30 to 35 are not messages. Their notes say they are written into the tree itself
    /// as names or titles for records the file leaves unnamed, so changing them changes what later
    /// imports store.
    /// </summary>
    public static string UnknownSubmitter => _area.Text(30);
    public static string UnnamedRepository => _area.Text(31);
    public static string UntitledSource => _area.Text(32);
    /// <summary>
    /// The words at 33, 34 and 35 are plain nouns (Research task, Collection, Tag) without any
    /// untitled or unnamed wording, whatever the member names suggest.
    /// </summary>
    public static string UntitledResearchTask => _area.Text(33);
    public static string UnnamedCollection => _area.Text(34);
    public static string UnnamedTag => _area.Text(35);
    /// <summary>
    /// 82 and 83 belong with 30 to 35 in meaning but sit at the very end of the entries, so their
    /// positions jump past the whole export block.
    /// </summary>
    public static string UntitledHistoricalEvent => _area.Text(82);
    public static string UntitledOnlineSearch => _area.Text(83);
    /// <summary>
    /// The export side begins at 36. Positions 40 and 41 are skipped here because WritingFile and
    /// ExportFailed fill in a file name.
    /// </summary>
    public static string ExportTitle => _area.Text(36);
    public static string Export => _area.Text(37);
    public static string SaveSubmitterFailed => _area.Text(38);
    /// <summary>
    /// 39 is the bare progress title for export, paired with WritingFile at 40, which names the
    /// file.
    /// </summary>
    public static string Exporting => _area.Text(39);
    public static string ExportFinished => _area.Text(42);
    /// <summary>
    /// 43 is the short label and 44 the longer GEDCOM version label. The Tip entries at 45 and 46
    /// and the Help entries at 47 and 48 each describe version 7 first and 5.5.1 second.
    /// </summary>
    public static string Version => _area.Text(43);
    public static string VersionName => _area.Text(44);
    public static string Version7Tip => _area.Text(45);
    public static string Version551Tip => _area.Text(46);
    public static string Version7Help => _area.Text(47);
    public static string Version551Help => _area.Text(48);
    /// <summary>
    /// 49 is the option itself. 50 describes what is written with it on: living and private persons
    /// reduced to names and family links, and private records left out. 51 describes writing
    /// everything with it off.
    /// </summary>
    public static string ProtectLiving => _area.Text(49);
    public static string ProtectLivingHelp => _area.Text(50);
    public static string ProtectNothingHelp => _area.Text(51);
    public static string PlacesHelp => _area.Text(52);
    /// <summary>
    /// 53 is the media option, and 54, 55 and 56 are its three outcomes: one .gdz archive with the
    /// files inside, a folder beside the file, or media only named in the file.
    /// </summary>
    public static string IncludeMedia => _area.Text(53);
    public static string MediaInArchive => _area.Text(54);
    public static string MediaInFolder => _area.Text(55);
    public static string MediaNamedOnly => _area.Text(56);
    /// <summary>
    /// The entry at 57 is already in capitals, so the member returns it that way and callers need
    /// not change its case.
    /// </summary>
    public static string SubmitterHeading => _area.Text(57);
    public static string SubmitterHelp => _area.Text(58);
    /// <summary>
    /// By their notes, 59 and 61 are the names screen readers give the submitter's two fields,
    /// while 60 is the visible label of the email field.
    /// </summary>
    public static string SubmitterName => _area.Text(59);
    public static string SubmitterEmailLabel => _area.Text(60);
    public static string SubmitterEmail => _area.Text(61);

    // Words said with values put in.
    public static string ImportHelp(object file) => _area.Format(2, file);
    public static string ImportingFile(object file) => _area.Format(4, file);
    public static string ImportFailed(object file) => _area.Format(5, file);
    /// <summary>
    /// Nine values, persons through seconds, in the entry's own order; keep that order when adding
    /// one. The note says each count comes with its word, such as 5 persons, not a bare 5. seconds
    /// uses the 0.0 format, so 3.456 shows as 3.5.
    /// </summary>
    public static string ImportSummary(object persons, object families, object events, object places,
        object sources, object citations, object notes, object media, object seconds) =>
        _area.Format(8, persons, families, events, places, sources, citations,
            notes, media, seconds);
    /// <summary>
    /// From 9 to 15 each member takes a long count for a Plural entry with one placeholder.
    /// {count:N0} uses the N0 number format: group separators and no decimals, so 12345 reads
    /// 12,345 in an English culture.
    /// </summary>
    public static string DatesReadLeniently(long count) => _area.Format(9, count);
    public static string DatesKeptAsText(long count) => _area.Format(10, count);
    public static string NotesFromHtml(long count) => _area.Format(11, count);
    public static string CitationsFromHtml(long count) => _area.Format(12, count);
    public static string DetailsKept(long count) => _area.Format(13, count);
    /// <summary>
    /// 14 counts files brought in with the GEDCOM file, and 15 counts files the file names but that
    /// were not found.
    /// </summary>
    public static string MediaFilesCopied(long count) => _area.Format(14, count);
    public static string MediaFilesNotFound(long count) => _area.Format(15, count);
    /// <summary>
    /// count and problems are separate values. count is the total, while problems is, by its note,
    /// only the first few problem sentences, so a count of 40 can sit beside three listed
    /// sentences.
    /// </summary>
    public static string Problems(long count, object problems) => _area.Format(16, count, problems);
    /// <summary>
    /// line is a line number of the GEDCOM file, used the same way by every line report from 18 to
    /// 29.
    /// </summary>
    public static string LineUnreadable(object line) => _area.Format(18, line);
    public static string LineLevel(object line, object level, object previous, object readAs) =>
        _area.Format(19, line, level, previous, readAs);
    /// <summary>
    /// declared is the encoding the file claims, such as UTF-8. The sentence itself fixes
    /// Windows-1252 as the encoding the file was read in.
    /// </summary>
    public static string WrongEncoding(object declared) => _area.Format(20, declared);
    /// <summary>
    /// 21 to 29 all take a line and a tag. Every one except 25 says a pointer leads to a record the
    /// file does not hold, while 25 reports a child linked twice to one parent, with the link kept
    /// once.
    /// </summary>
    public static string MissingRepository(object line, object tag) => _area.Format(21, line, tag);
    public static string MissingRecord(object line, object tag) => _area.Format(22, line, tag);
    /// <summary>
    /// In 23 the placeholder is the GEDCOM tag on the line. The word tag at the sentence's end
    /// means a label put on records, so the same word carries two meanings.
    /// </summary>
    public static string MissingTag(object line, object tag) => _area.Format(23, line, tag);
    public static string MissingTask(object line, object tag) => _area.Format(24, line, tag);
    public static string DuplicateChildLink(object line, object tag) => _area.Format(25, line, tag);
    public static string MissingSource(object line, object tag) => _area.Format(26, line, tag);
    public static string MissingNote(object line, object tag) => _area.Format(27, line, tag);
    public static string MissingMedia(object line, object tag) => _area.Format(28, line, tag);
    public static string MissingPerson(object line, object tag) => _area.Format(29, line, tag);
    /// <summary>
    /// Position 67 is an export entry, the sentence that follows MediaFiles at 66, though this
    /// member sits among the import ones. Its singular and plural read alike, and its count has no
    /// noun of its own.
    /// </summary>
    public static string MediaFilesMissing(long count) => _area.Format(67, count);

    public static string WritingFile(object file) => _area.Format(40, file);
    /// <summary>
    /// 41 is the export failure, paired with 40 just above, both naming the file.
    /// </summary>
    public static string ExportFailed(object file) => _area.Format(41, file);
    /// <summary>
    /// Eight values in the entry's order. Unlike ImportSummary it has no places or citations and
    /// adds file, and only file and seconds are not counts with their word.
    /// </summary>
    public static string ExportSummary(object persons, object families, object events, object sources,
        object notes, object media, object file, object seconds) =>
        _area.Format(62, persons, families, events, sources, notes, media, file, seconds);
    public static string LivingProtected(long count) => _area.Format(63, count);
    /// <summary>
    /// 64 extends 63 with unsure, the part of count whose living status is unknown. With count 10
    /// and unsure 4 it reads: 10 living or private persons were written … ; 4 of them because
    /// nothing dated tells whether they may be living. unsure is also formatted N0, so it should be
    /// a number.
    /// </summary>
    public static string LivingProtectedUnsure(long count, object unsure) =>
        _area.Format(64, count, unsure);
    /// <summary>
    /// 65 counts records left out entirely, unlike 63 and 64, whose persons are still written in
    /// reduced form.
    /// </summary>
    public static string PrivateLeftOut(long count) => _area.Format(65, count);
    /// <summary>
    /// The it in the sentence at 66 is the export, and 67 follows it with the count not found in
    /// the media folder.
    /// </summary>
    public static string MediaFiles(long count) => _area.Format(66, count);
    /// <summary>
    /// By its note, list is the things left out, each a count with what it is, separated by
    /// semicolons. The members from 69 to 81 return lowercase fragments without a final stop that
    /// fit as such items.
    /// </summary>
    public static string LeftOut(object list) => _area.Format(68, list);
    /// <summary>
    /// 69, 70, 71, 74, 75 and 76 name GEDCOM 5.5.1 as unable to hold the thing. 77 names GEDCOM 7,
    /// and 72, 73 and 80 say GEDCOM has no place at all. 78, 79 and 81 name no version.
    /// </summary>
    public static string LeftOutNotHappened(long count) => _area.Format(69, count);
    /// <summary>
    /// X, M, F and U are GEDCOM's codes for sex, and 5.5.1 has no X, so those persons were written
    /// as U.
    /// </summary>
    public static string LeftOutSexX(long count) => _area.Format(70, count);
    /// <summary>
    /// Persons with a role in someone else's event, such as witnesses, were written as associations
    /// of the person, not left out.
    /// </summary>
    public static string LeftOutRolesAsAssociations(long count) => _area.Format(71, count);
    public static string LeftOutPlaceRecords(long count) => _area.Format(72, count);
    public static string LeftOutLinkCitations(long count) => _area.Format(73, count);
    /// <summary>
    /// Counts kept lines from an imported file whose pointers lead to records, which 5.5.1 cannot
    /// express.
    /// </summary>
    public static string LeftOutKeptPointers(long count) => _area.Format(74, count);
    public static string LeftOutCaptions(long count) => _area.Format(75, count);
    /// <summary>
    /// Counts a date's words as the user wrote them, kept beside a date range or estimate, which
    /// 5.5.1 drops.
    /// </summary>
    public static string LeftOutPhraseLost(long count) => _area.Format(76, count);
    /// <summary>
    /// The only fragment naming GEDCOM 7, since its RIN and AFN record numbers have no place in
    /// that version.
    /// </summary>
    public static string LeftOutOldIds(long count) => _area.Format(77, count);
    public static string LeftOutOtherTags(long count) => _area.Format(78, count);
    public static string LeftOutTaskDetails(long count) => _area.Format(79, count);
    public static string LeftOutPrivacyMarks(long count) => _area.Format(80, count);
    /// <summary>
    /// 81 is the last entry that takes a value. Only the untitled-record words at 82 and 83 come
    /// after it.
    /// </summary>
    public static string LeftOutParticipantAges(long count) => _area.Format(81, count);
}
