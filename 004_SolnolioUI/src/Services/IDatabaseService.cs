using Solnolio.Core.Gedcom;
using Solnolio.Core.Dates;
using Solnolio.Core.History;
using Solnolio.Core.Localization;
using Solnolio.Core.Media;
using Solnolio.Core.Names;
using Solnolio.Core.OnlineSearches;
using Solnolio.Core.Places;
using Solnolio.Core.Places.Packs;
using Solnolio.Core.Records;
using Solnolio.Core.Statistics;
using Solnolio.Core.Website;
using Solnolio.Graph;
using Solnolio.Graph.Layout;

namespace Solnolio.UI.Services;

/// <summary>
/// Opens, creates and renames the family tree.
/// </summary>
public interface IDatabaseService
{
    /// <summary>Whether there is a tree to open.</summary>
    bool IsAvailable { get; }

    /// <summary>
    /// Where a new tree is suggested to live: the user's documents folder.
    /// It is a suggestion, chosen folder, since a tree is a plain file the
    /// user owns (note 09).
    /// </summary>
    string DefaultFolder { get; }

    /// <summary>The open tree, or null before one is open.</summary>
    OpenDatabaseInfo? Current { get; }

    /// <summary>Raised when the open tree changes, opening, closing or renaming.</summary>
    event EventHandler? CurrentChanged;

    /// <summary>
    /// Raised after this window changes the tree, with what it edited.
    /// Open windows pull what they show again; the tree behind them grows and
    /// shrinks on its own, and is handed to every new window already up to
    /// date (DataView, note 01).
    /// </summary>
    event EventHandler<DataChangedEventArgs>? DataChanged;

    /// <summary>Creates a named tree in a folder and opens it.</summary>
    Task<OpenDatabaseInfo> CreateAsync(string name, string folder, CancellationToken cancellationToken = default);

    /// <summary>Opens an existing tree file.</summary>
    Task<OpenDatabaseInfo> OpenAsync(string path, CancellationToken cancellationToken = default);

    /// <summary>Opens the bundled sample tree, for a first look at the program.</summary>
    Task<OpenDatabaseInfo> OpenSampleAsync(CancellationToken cancellationToken = default);

    /// <summary>Whether the large sample has been downloaded; only then does offering it make sense.</summary>
    bool HasLargeSample { get; }

    /// <summary>Opens the large sample, downloading it first the first time; a long way more people than the sample stand in it.</summary>
    Task<OpenDatabaseInfo> OpenLargeSampleAsync(IProgress<double> progress, CancellationToken cancellationToken);

    /// <summary>
    /// Imports a GEDCOM file into a new tree, so an existing tree can be
    /// brought in and then opened (note 13 of SPECIFICATION gives it that
    /// role). Imports in one transaction, so a failed import leaves no
    /// tree behind.
    /// </summary>
    Task<GedcomImportSummary> ImportGedcomAsync(string gedcomPath, string name, string folder,
        IProgress<double> progress, CancellationToken cancellationToken);

    /// <summary>
    /// Writes the open tree out as a GEDCOM file, for a researcher to take
    /// elsewhere. The tree itself is unchanged (note 14).
    /// </summary>
    Task<GedcomExportResult> ExportGedcomAsync(GedcomExportOptions options, string path,
        IProgress<double> progress, CancellationToken cancellationToken);

    /// <summary>
    /// Writes what this user has added, their own pictures and files, into a
    /// zip file, so it can be put back later (note 14). Nothing else is
    /// changed.
    /// </summary>
    Task<TreePackageSummary> ExportTreePackageAsync(string path,
        IProgress<double> progress, CancellationToken cancellationToken);

    /// <summary>
    /// Makes a website from the tree in a chosen folder (note 16). The tree
    /// itself is unchanged, and a site that has a website of its own is left
    /// in what the owner wrote about it.
    /// </summary>
    Task<WebsiteExportResult> ExportWebsiteAsync(WebsiteOptions options, string parentFolder,
        DateFormatter dates, IProgress<double> progress, CancellationToken cancellationToken);

    /// <summary>
    /// Puts back stored pictures and files from a package this user made
    /// with <see cref="ExportTreePackageAsync"/>.
    /// </summary>
    Task<TreePackageOpenSummary> OpenTreePackageAsync(string packagePath, string name, string folder,
        IProgress<double> progress, CancellationToken cancellationToken);

    /// <summary>
    /// Tree-wide values beyond names and dates: gender, the privacy switch,
    /// lock flags and the like (note 05 germ of TREE INFO).
    /// </summary>
    Task<TreeInfo> ReadTreeInfoAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Writes the tree-wide values back, undoable under <paramref name="description"/>.
    /// </summary>
    Task SaveTreeInfoAsync(TreeInfo info, Phrase description);

    /// <summary>Closes the open tree, so it can be moved, copied or deleted.</summary>
    Task CloseAsync();

    /// <summary>
    /// Renames the open tree. Its file information is rewritten with the
    /// eleven-column layout of note 09.
    /// </summary>
    Task RenameAsync(string name);

    /// <summary>A count of the rows in the open tree.</summary>
    Task<DatabaseCounts> ReadCountsAsync();

    /// <summary>
    /// How much the open tree holds, by kind of item and over time, with the
    /// bars for the charts and the one-number summaries (notes 18, 43.11).
    /// </summary>
    Task<TreeStatistics> ReadStatisticsAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// The family graph of the open tree, the person-and-couple model the
    /// layout and the analyses work from (note 05).
    /// </summary>
    FamilyGraph Graph { get; }

    /// <summary>
    /// The couples and persons the tree requests describe, read from the database
    /// and tidied (note 05, NON-TREE MODE and REFERENCE TIES).
    /// </summary>
    Task<TreeDetails> ReadTreeDetailsAsync(TreeDetailsRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Every person in the tree, each holding the couples that it has with
    /// other persons in it, with everything a list shows of them (note 06,
    /// TREEPERSONS).
    /// </summary>
    Task<TreeDetails> ReadAllPersonsAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Names, times and columns of the rows changed in a batch -
    /// everything the list shows about one of them -
    /// plus the persons the change could have moved in the list (note 06,
    /// JSFUNCTION 61): the persons in the changed name rows and the one a
    /// living-change deleted (its name if it has one, otherwise its letter -
    /// a name's own lock has none). The UI removes the saved edit by row and
    /// hands these over to a small pass beside the save; nothing else is
    /// computed or sent. Stored pictures come under the same name as the
    /// changed name, a primary one as Primary, a renamed file one as New.
    /// Another user's rows are not sent, since they could not be undone.
    /// </summary>
    Task<PersonListChanges> ReadChangedPersonsAsync(IReadOnlyCollection<ChangedRow> rows,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Every couple in the tree, each of the two persons that it has the
    /// couple with, one of which is the focus (note 34, COUPLE VIEW).
    /// </summary>
    Task<TreeDetails> ReadAllCouplesAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// A family in full, its two persons with their names and own events, its
    /// children and its family events (note 30).
    /// </summary>
    Task<FamilyRecord?> ReadFamilyAsync(Guid coupleId, CancellationToken cancellationToken = default);

    /// <summary>
    /// The information boxes of more than one couple, all in one read, for the
    /// occupants and the children of the boxes in view (note 32).
    /// </summary>
    Task<IReadOnlyList<CoupleEventRecord>> ReadCoupleEventsAsync(IReadOnlyCollection<Guid> couples,
        CancellationToken cancellationToken = default);

    /// <summary>Puts a note on a family, undoable (note 41).</summary>
    Task AddCoupleNoteAsync(Guid coupleId, NoteInput input, Phrase description);

    /// <summary>Changes a note on a family, undoable (note 41).</summary>
    Task UpdateCoupleNoteAsync(Guid coupleId, Guid noteId, NoteInput input, Phrase description);

    /// <summary>Takes a note off a family, undoable (note 41).</summary>
    Task DeleteCoupleNoteAsync(Guid coupleId, Guid noteId, Phrase description);

    /// <summary>
    /// The persons a text matches, best first, no more than asked. <paramref name="include"/>
    /// decides which persons count before that cut, so a search whose window matches are
    /// hidden asks the unhidden ones, instead of filling the window with hidden ones and
    /// missing the rest (the search window, note 05).
    /// </summary>
    Task<IReadOnlyList<Guid>> FindPersonsAsync(string text, int limit,
        CancellationToken cancellationToken = default, Func<Guid, bool>? include = null);

    /// <summary>One person in full, or null when the tree has no such person.</summary>
    Task<PersonRecord?> ReadPersonAsync(Guid personId, CancellationToken cancellationToken = default);

    /// <summary>
    /// The kinds of event a tree uses, each with its name in words for every
    /// language saved and its fields, whatever the setting (note 03).
    /// </summary>
    Task<IReadOnlyList<EventTypeRecord>> ReadEventTypesAsync(CancellationToken cancellationToken = default);

    /// <summary>How many timeline items use each event type, by its shipped key or its row id.</summary>
    Task<IReadOnlyDictionary<string, int>> ReadEventTypeUsesAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// The events of a set of persons, each with its type, its values and
    /// its date, for a timeline, in no order (note 11).
    /// </summary>
    Task<IReadOnlyList<VitalEventRecord>> ReadVitalEventsAsync(IReadOnlyCollection<Guid> persons,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The place of each of a set of events that has one, each with its row
    /// id, its text and, where it has one, its mappable place (note 42). An
    /// event with no place is not among them, and not with an empty place.
    /// </summary>
    Task<IReadOnlyDictionary<Guid, EventLocation>> ReadEventLocationsAsync(
        IReadOnlyCollection<Guid> events, CancellationToken cancellationToken = default);

    /// <summary>
    /// Chooses how place names read, fitted to how the event-view already lays
    /// a place out. Until this is called a translation reads as alike as its own
    /// wording allows, which never refers to a person by a name he would not
    /// choose himself (note 42).
    /// </summary>
    void SetPlaceStyle(PlaceStyle style);

    /// <summary>
    /// Every filed place the database holds, ordered by what it falls under
    /// (note 42).
    /// </summary>
    Task<IReadOnlyList<PlaceRecord>> ReadPlacesAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// How the given places are used, each with the events that use it, a
    /// number that includes the ones narrower than it, and whether it is an
    /// event's only place (note 42).
    /// </summary>
    Task<PlaceEvents> ReadPlaceEventsAsync(IReadOnlyCollection<Guid> placeIds,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Fixes where a place name-set falls under, to one somebody's list has
    /// placed otherwise than the first list placed it, and files the lists
    /// under their own lists themselves, so the tree is found under them. The
    /// geographic way of going along where places say what they fall under is
    /// too slow to work from a number in, so this is remembered instead,
    /// undoable like any other change (note 05).
    /// </summary>
    Task<Guid> LinkPlaceAsync(Guid placeId, PackRef reference, Phrase description);

    /// <summary>
    /// Files a complete place list posted in (PLACE UPLOAD, note 11), nesting
    /// its regions and files under its country, its place names under their
    /// places, its statuses with their places and its events with their license.
    /// What the database holds is matched in full: a place already known to it
    /// and a file are used again rather than repeated, a nesting that disagrees
    /// with what it holds fixes, as under a global editor, and a row that does
    /// not fit is dropped with a count, and its news still files where it holds
    /// (JSFUNCTION 56). Undoable as one change.
    /// </summary>
    Task<PlaceListImportResult> AddPlaceListAsync(PlaceListFile list, Phrase description);

    /// <summary>
    /// Files a place as something under something another list's place says
    /// it falls under, for a list's place whose wording names a country or a
    /// region (note 43.5): one the named region has filed as a region is one
    /// under that region, and one named a country without filing its regions
    /// is a region of that country. <paramref name="parent"/> is the
    /// containing list's own place reference; undoable like any other change.
    /// </summary>
    Task MovePlaceUnderAsync(Guid placeId, PackRef parent, Phrase description);

    /// <summary>
    /// Drops a place's pack link, as a global editor does on the wire
    /// (SETMAPPING, JSFUNCTION 12): its names stay, still named by their own
    /// wording, and keep the events that used them. Undoable like any other
    /// change.
    /// </summary>
    Task UnlinkPlaceAsync(Guid placeId, Phrase description);

    /// <summary>
    /// Merges one place into another: the events, names and duplicates of
    /// the others are taken on by the keeper, the others are dropped, and
    /// a remembered choice of words between them resets, as JSFUNCTION 46
    /// does as it moves them. A permanent change.
    /// </summary>
    Task MergePlacesAsync(Guid keepId, IReadOnlyCollection<Guid> otherIds, Phrase description);

    /// <summary>
    /// Sets the details a place is shown with (the edit place dialog, note 42).
    /// <paramref name="input"/>'s <see cref="PlaceInput.Kind" /> is <see cref="PlaceKind.None"/>
    /// to take back what was said of it, or the kind of the place - a parish
    /// <em>or</em> a country.
    /// </summary>
    Task UpdatePlaceAsync(Guid placeId, PlaceInput input, Phrase description);

    /// <summary>Shows an event at a place other than the one it gives, from the event-view.</summary>
    Task AddPlaceNameAsync(Guid placeId, PlaceNameInput input, Phrase description);

    /// <summary>Changes what a name for a place says about it.</summary>
    Task UpdatePlaceNameAsync(Guid nameId, PlaceNameInput input, Phrase description);

    /// <summary>Takes a name a place carries away.</summary>
    Task DeletePlaceNameAsync(Guid nameId, Phrase description);

    /// <summary>Says another name a place was known by for a period, a period of its own taking over the rest.</summary>
    Task AddPlaceParentAsync(Guid placeId, Guid parentId, DateColumns period, Phrase description);

    /// <summary>
    /// Puts away what the automatic corrections above <paramref name="chosen"/>
    /// and its names rest on, so the chosen filing is the one its names rest
    /// on alone (the choose place dialog, note 42). <paramref name="untilKey"/>
    /// cuts the corrections kept off at; every other correction stays, named by
    /// its own wording. What is put away is remembered and restored if it is
    /// chosen again, so an account of China in the course of Canada stays that
    /// account until the filing itself changes.
    /// </summary>
    Task ChoosePlaceLineAsync(Guid placeId, PackRef chosen, int untilKey, Phrase description);

    /// <summary>Takes one of those back, the parent that called it up.</summary>
    Task DeletePlaceParentAsync(Guid rowId, Phrase description);

    /// <summary>
    /// Takes a place away, its listed chain and names and its links to events.
    /// </summary>
    Task DeletePlaceAsync(Guid placeId, Phrase description);

    /// <summary>
    /// The country an event whose place states none stands in, the last saved
    /// (the choose place dialog, note 42): the default is the only country the
    /// tree's data provides, and a country stated where a place is stated
    /// records interest.
    /// </summary>
    Task<string> ReadDefaultCountryAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Changes the country an event without one of its own stands in,
    /// undoable as a change of the choose place dialog.
    /// </summary>
    Task SetDefaultCountryAsync(string country, Phrase description);

    /// <summary>
    /// When a living person counts as no longer living, when the tree says
    /// so, and what the tree holds of one still thought living (note 02).
    /// </summary>
    Task<LivingRule> ReadLivingRuleAsync(CancellationToken cancellationToken = default);

    /// <summary>Writes a tree's rule for which of its persons are living down, undoable.</summary>
    Task SetLivingRuleAsync(LivingRule rule, Phrase description);

    /// <summary>The roles of an event between two persons, each with its key (note 07).</summary>
    Task<IReadOnlyList<RoleTypeRecord>> ReadRolesAsync(CancellationToken cancellationToken = default);

    /// <summary>Who is in an event, all but the two ends of an association being people.</summary>
    Task<IReadOnlyList<EventParticipantRecord>> ReadEventParticipantsAsync(Guid eventId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Adds a person no other name yet, note 04: the record name carries the
    /// person's letter, the name list is not touched here and arrives on its
    /// own edit, and a new person of a tree with a protected start year is
    /// locked on the spot. Returns the new person's row. Undoable as one
    /// change.
    /// </summary>
    Task<Guid> AddPersonAsync(PersonInput input, Phrase description);

    /// <summary>
    /// Writes a gender and the rule saying when a living person counts as
    /// no longer living (note 02). Undoable as one change.
    /// </summary>
    Task UpdatePersonAsync(Guid personId, PersonUpdate update, Phrase description);

    /// <summary>
    /// Takes a person away with what hangs off their row: their name
    /// list and birth dates with their children, their events, their
    /// notes, their sources and any family they were a spouse in with
    /// its events, referring and stored pictures, links to pictures,
    /// its timeline items, log entries, and what will find them again. A
    /// permanent change. Another family's rows and pictures stay, a parent's
    /// block of children number reverts to what it used to be.
    /// </summary>
    Task DeletePersonAsync(Guid personId, Phrase description);

    /// <summary>
    /// Takes a batch of persons away as one change, as many as the tree
    /// has however many a whole name chain runs over, rather than a
    /// change and a refresh per person.
    /// </summary>
    Task DeletePersonsAsync(IReadOnlyCollection<Guid> personIds, Phrase description);

    /// <summary>
    /// Puts a note on a person's record, with its own date, its own
    /// language, its own type and its own citation (note 04): a native
    /// script reference resolves to its internal one here, and the two
    /// names of a transliterated pair meeting at one note tie at once.
    /// A new note is asked before on its own, this is its edit.
    /// </summary>
    Task AddNoteAsync(Guid personId, NoteInput input, Phrase description);

    /// <summary>
    /// Alters a note. Changed names are what the note's author is, that only.
    /// </summary>
    Task UpdateNoteAsync(Guid personId, Guid noteId, NoteInput input, Phrase description);

    /// <summary>
    /// Takes a note away with the rows that keep it, and where a note's
    /// deletion would leave a name's end without one, that end as well.
    /// </summary>
    Task DeleteNoteAsync(Guid personId, Guid noteId, Phrase description);

    /// <summary>
    /// What the archive needs more of, in the person's own notes and names,
    /// every task the tree holds, its subject already known (RESEARCH, notes
    /// 04 and 08).
    /// </summary>
    Task<ResearchTaskCatalog> ReadResearchTasksAsync(CancellationToken cancellationToken = default);

    /// <summary>One task in full, what its person holds of it (note 44).</summary>
    Task<ResearchTaskCatalog> ReadResearchTaskAsync(Guid taskId, CancellationToken cancellationToken = default);

    /// <summary>
    /// What a set of persons is still owed of by their places and their
    /// informants, what of the existing tasks among them have been missed,
    /// and what informants their persons and places hold (note 43.4.4): one
    /// answer for the list of persons, whose marks those who hold none of
    /// their persons let alone (note 08, RESEARCH PANEL).
    /// </summary>
    Task<IReadOnlyList<ResearchFacts>> ReadResearchFactsAsync(
        IReadOnlyCollection<Guid> persons, CancellationToken cancellationToken = default);

    /// <summary>
    /// Plans a record a person's record still owes, and the task that will
    /// do it with the goal asking for it (note 43.4.4): the record is not
    /// entered, its date and type are chosen at the finding, not now.
    /// </summary>
    Task<Guid> AddResearchGapTaskAsync(Guid personId, string goalKey,
        ResearchTaskInput input, Phrase description);

    /// <summary>
    /// Makes a task, asks a person's goals what they need and opens a
    /// vault-notes file for each, writing what the tree holds about that
    /// person into it (note 08, NEW RESEARCH TASK). Returns the task's row.
    /// </summary>
    Task<Guid> AddResearchTaskAsync(ResearchTaskInput input, Phrase description);

    /// <summary>
    /// Changes a task. The lists are set as given: the dialog asks each
    /// present goal what isn't present and vice versa (note 08).
    /// </summary>
    Task UpdateResearchTaskAsync(Guid taskId, ResearchTaskInput input, Phrase description);

    /// <summary>Changes only a task's progress (note 08).</summary>
    Task SetResearchTaskStatusAsync(Guid taskId, string status, Phrase description);

    /// <summary>
    /// Takes a task away with the notes that refer to it, each card one
    /// action (note 08). A permanent change.
    /// </summary>
    Task DeleteResearchTaskAsync(Guid taskId, Phrase description);

    /// <summary>Puts a note on a research task (note 46): none when asked of the editor.</summary>
    Task AddTaskNoteAsync(Guid taskId, NoteInput input, Phrase description);

    /// <summary>Changes a note on a research task, its words and language, undoable (note 46).</summary>
    Task UpdateTaskNoteAsync(Guid taskId, Guid noteId, NoteInput input, Phrase description);

    /// <summary>Takes a note off a research task, undoable (note 46).</summary>
    Task DeleteTaskNoteAsync(Guid taskId, Guid noteId, Phrase description);

    /// <summary>
    /// Copies a person's note into another task, keeping its own task too, the copy undoable (note 46).
    /// A native script note may become a transliteration note and back (note 46).
    /// </summary>
    Task CopyNoteToTaskAsync(Guid noteId, Guid taskId, Phrase description);

    /// <summary>
    /// The groups of persons that look like duplicates of one another,
    /// each group with scores for its reasons and the blockers safety
    /// the pair holds (note 20, note 56).
    /// </summary>
    Task<DuplicateReport> ReadDuplicatesAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Checks the open tree's database, with the stored media content too when
    /// <paramref name="checkMediaContent"/> is set, and reports what it finds.
    /// </summary>
    Task<DatabaseCheckReport> CheckDatabaseAsync(bool checkMediaContent, IProgress<double>? progress = null,
        CancellationToken cancellationToken = default);

    /// <summary>What the archive holds that nothing uses any longer, several to a kind, every kind one as long as nothing decides otherwise (note 21).</summary>
    Task<IReadOnlyList<UnusedRecord>> ReadUnusedAsync(CancellationToken cancellationToken = default);

    /// <summary>Takes away what those words named, together with what hangs off only that.</summary>
    Task DeleteUnusedAsync(IReadOnlyList<UnusedRecord> records, Phrase description);

    /// <summary>The surnames a tree holds, grouped by what sounds like one another (note 15).</summary>
    Task<IReadOnlyList<SurnameGroup>> ReadSurnameVariantsAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// What the tree's media take up, every file under the content address
    /// it is kept under, once for all the places that show it (note 27).
    /// </summary>
    Task<StorageReport> ReadStorageAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes stored media content away by file path, for the analysis panel's
    /// list of unused files: one row of the list is every place that names
    /// the one file (note 27). Only content no item of the tree refers to any
    /// longer is taken, a file back again afterwards measured anew, its count
    /// how many were taken away.
    /// </summary>
    Task<int> RemoveMediaFilesAsync(IReadOnlyList<string> paths, bool includeOfDeletedItems);

    /// <summary>
    /// Takes back what the database holds freed but not returned to the
    /// operating system, what the analysis panel counts as wasted space.
    /// </summary>
    Task CompactAsync();

    /// <summary>
    /// The things about the tree that the program resolved rather than the
    /// data giving, each telling whether it is corrected in the database or
    /// only while reading (note 29). Empty for a tree left as it was read in.
    /// </summary>
    Task<IReadOnlyList<Problem>> ReadProblemsAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// What the living check finds, on the given <paramref name="today"/>,
    /// in the tree's own way of counting the years (note 02): living persons
    /// with no estimated death, and living persons who are after the tree's
    /// age limit for a living person - one finding, a person and everything
    /// wrong in that person. <paramref name="today"/> is the current calendar
    /// date counted as a simple year number (one calendar day as one).
    /// </summary>
    Task<IReadOnlyList<LivingFinding>> ReadLivingCheckAsync(int today,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Repairs what <see cref="ReadProblemsAsync"/> lists as corrected in
    /// the database: every row the program has put right is divided with a
    /// new number and left with its old one, every gap between numbers is
    /// closed up, and every number reference pointing at a row that no
    /// longer has its number is followed to the row that now has it. All
    /// kept under its old number and a number nothing refers to, what is
    /// followed, no catalogue changed (note 28.8). Only where the tree is
    /// logged in;
    /// one change in the activity log, confirmed by the
    /// database repair level; a backup of the open tree is made before
    /// anything is changed. Returns the count of problems repaired.
    /// </summary>
    Task<int> RepairDatabaseAsync(Phrase description, int keepBackups);

    /// <summary>
    /// Finds the stored picture files that have no row, the dangling links of <see cref="ReadProblemsAsync"/>,
    /// in <paramref name="folder"/> (up to 25 levels, every file whose content is kept in
    /// the tree; the ctree folders skipped), so the files come back into the media view
    /// named by what the database keeps for them (the database finds its files level). Needs no login of its
    /// own, the rows are made where the user's work is being logged, or not at all when
    /// nothing was found. Returns how many files were found again.
    /// </summary>
    Task<int> LocateMediaFilesAsync(string folder, IProgress<double>? progress = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Writes whether each of the given persons counts as living,
    /// <c>null</c> back as the original rule, undoable as one change (note 02).
    /// </summary>
    Task SetLivingAsync(IReadOnlyDictionary<Guid, bool?> living, Phrase description);

    /// <summary>Marks a person private or not, undoable as one change.</summary>
    Task SetPrivateAsync(Guid personId, bool isPrivate, Phrase description);

    /// <summary>Locks or unlocks a person, undoable as one change (note 14; the switch over a changed name writes the same value again).</summary>
    Task SetLockedAsync(Guid personId, bool locked, Phrase description);

    /// <summary>What this tree has taken away where there was a name to write it down with, newest first.</summary>
    Task<IReadOnlyList<DeletedChange>> ReadDeletionsAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes from the tree, and every log the tree holds, everything every one of those still holds of what it
    /// has taken away. The backups stay, other files besides are kept. Notes 14
    /// and 36.
    /// </summary>
    Task<ForgetResult> ForgetAsync(IReadOnlyCollection<Guid> deletions, Phrase description);

    /// <summary>
    /// Takes away the backup file of the open tree that was made before <paramref name="before"/>, and is not the
    /// oldest backup file kept. Notes 14 and 36.
    /// </summary>
    Task<int> DeleteBackupsBeforeAsync(DateTimeOffset before);

    /// <summary>
    /// Fixes what <see cref="ReadProblemsAsync"/> lists as corrected only
    /// while reading, in the database itself, going through the edit log as
    /// one change. Only where the tree is logged in with a level
    /// that allows changing the database and its structures (note 29).
    /// </summary>
    Task FixProblemsAsync(IReadOnlyList<ProblemFix> fixes, Phrase description);

    /// <summary>
    /// The disconnected groups of persons and families in the tree (note 30).
    /// Empty when the tree is joined up.
    /// </summary>
    Task<IslandReport?> ReadIslandsAsync(Guid? home, CancellationToken cancellationToken = default);

    /// <summary>Asks not to be asked whether two persons are the same person, undoable as a change.</summary>
    Task MarkNotSameAsync(Guid personId, Guid otherId, Phrase description);

    /// <summary>Puts asking about the two of them back, undoable as a change.</summary>
    Task ClearNotSameAsync(Guid personId, Guid otherId, Phrase description);

    /// <summary>The differences between two persons, each a choice, for ADJUST (note 20).</summary>
    Task<PersonMergeFacts> ReadMergeAsync(Guid firstId, Guid secondId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Joins two persons into one, one of them taken away and everything
    /// that referred to it repointed to the other.
    /// </summary>
    Task MergePersonsAsync(PersonMergeChoices choices, Phrase description);

    /// <summary>The sources and collections a tree holds, their contents and their states (notes 14 and 59).</summary>
    Task<SourceCatalog> ReadSourcesAsync(CancellationToken cancellationToken = default);

    /// <summary>How much of the tree each source shows a person or a pair of persons, its dates, its time share of the timeline and what holds no source at all (SOURCE COVERAGE, note 05).</summary>
    Task<IReadOnlyList<SourceCoverageEntry>> ReadSourceCoverageAsync(CancellationToken cancellationToken = default);

    /// <summary>One source, its entries, its contents and its every state.</summary>
    Task<SourceRecord?> ReadSourceAsync(Guid sourceId, CancellationToken cancellationToken = default);

    /// <summary>Adds a source, undoable, returning its row id.</summary>
    Task<Guid> AddSourceAsync(SourceInput input, Phrase description);

    /// <summary>Changes a source's entries, no state kept (touch and mark as no change are their own steps, note 14).</summary>
    Task UpdateSourceAsync(Guid sourceId, SourceInput input, Phrase description);

    /// <summary>
    /// Copies a source into a new one of its own, with every state of it but
    /// the last, a state the source held by itself of a change to one of its
    /// contents copies to, pointing at the new entry; the copy replaces it
    /// (COPYING A SOURCE, note 14). The original stays as it is. Undoable as
    /// one change (undo removes the copy and removes what it changed).
    /// </summary>
    Task<Guid> CopySourceAsync(Guid sourceId, Phrase description);

    /// <summary>
    /// Takes a source away with its entries, its contents and its states,
    /// its user, its citations and every mention of it and of them; what
    /// held only by what is taken away is taken in turn, a citation's
    /// place, first layer first (note 04), and the tasks whose notes it
    /// names follow it.
    /// </summary>
    Task DeleteSourceAsync(Guid sourceId, Phrase description);

    /// <summary>Exports the chosen sources and collections into a file under this version's rules (GEDCOM 5.5.5 and 7.0, FamilySearch GedcomX, JSON).</summary>
    Task<SourceExportResult> ExportSourcesAsync(IReadOnlyCollection<Guid> sourceIds,
        IReadOnlyCollection<Guid> collectionIds, string path, CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes a file of sources in and adds them to the open tree as one undoable change,
    /// the formats and the matching laid in Solnolio.Core.Records.SourceTransfer. The
    /// user is not asked.
    /// </summary>
    Task<SourceImportResult> ImportSourcesAsync(string path, Phrase description);

    /// <summary>
    /// Takes an already-read file of sources in and adds it, as
    /// <see cref="ImportSourcesAsync(string, Phrase)"/>, so what a preview showed is what lands here
    /// without the file being read twice.
    /// </summary>
    Task<SourceImportResult> ImportSourcesAsync(SourceTransferFile file, Phrase description);

    /// <summary>Puts a note on a source (note 59), undoable.</summary>
    Task AddSourceNoteAsync(Guid sourceId, NoteInput input, Phrase description);

    /// <summary>Changes a note on a source (note 59), undoable.</summary>
    Task UpdateSourceNoteAsync(Guid sourceId, Guid noteId, NoteInput input, Phrase description);

    /// <summary>Takes a note off a source (note 59), undoable.</summary>
    Task DeleteSourceNoteAsync(Guid sourceId, Guid noteId, Phrase description);

    /// <summary>Adds a repository, undoable, returning its row id (note 59).</summary>
    Task<Guid> AddRepositoryAsync(RepositoryInput input, Phrase description);

    /// <summary>Changes a repository, undoable (note 59).</summary>
    Task UpdateRepositoryAsync(Guid repositoryId, RepositoryInput input, Phrase description);

    /// <summary>Takes a repository away, undoable (note 59).</summary>
    Task DeleteRepositoryAsync(Guid repositoryId, Phrase description);

    /// <summary>Adds a collection, undoable, returning its row id (note 59).</summary>
    Task<Guid> AddCollectionAsync(CollectionInput input, Phrase description);

    /// <summary>Changes a collection, undoable (note 59).</summary>
    Task UpdateCollectionAsync(Guid collectionId, CollectionInput input, Phrase description);

    /// <summary>Takes a collection away, undoable (note 59).</summary>
    Task DeleteCollectionAsync(Guid collectionId, Phrase description);

    /// <summary>All the citations of one fact, each with its quality, place, text and the states that hold it (note 05, SOURCE PLAN).</summary>
    Task<IReadOnlyList<FactCitationRecord>> ReadFactCitationsAsync(string entityType, Guid entityId,
        CancellationToken cancellationToken = default);

    /// <summary>Every citation of the tree, one row each, for the citation list (note 59).</summary>
    Task<CitationCatalog> ReadCitationsAsync(CancellationToken cancellationToken = default);

    /// <summary>The citations of one source, each with its states and where it holds (note 59).</summary>
    Task<IReadOnlyList<CitationRecord>> ReadSourceCitationsAsync(Guid sourceId, CancellationToken cancellationToken = default);

    /// <summary>One citation, in both of its translations, for editing and for a mention to point at (note 59).</summary>
    Task<CitationRecord?> ReadCitationAsync(Guid citationId, CancellationToken cancellationToken = default);

    /// <summary>Adds a citation of a source with its states, undoable, returning its row id (note 59).</summary>
    Task<Guid> AddCitationAsync(CitationInput input, Phrase description);

    /// <summary>Changes a citation's quality, percentage, words and states, undoable (note 59).</summary>
    Task UpdateCitationAsync(Guid citationId, CitationInput input, Phrase description);

    /// <summary>Takes a citation away with its states and the notes of the facts that held it, undoable (note 59).</summary>
    Task DeleteCitationAsync(Guid citationId, Phrase description);

    /// <summary>
    /// Joins citations of one source into its first, each group's other citation merged in and deleted with
    /// its copies, the copies already of hers kept once,
    /// undoable (note 59).
    /// </summary>
    Task MergeCitationsAsync(IReadOnlyList<CitationMerge> merges, Phrase description);

    /// <summary>Joins citations of one source into one by the picks asked into the choice window (the citation finder, note 59): two with the initial details asked of them, three with the source asked of the 2-column, then one step each.</summary>
    Task MergeCitationsAsync(CitationMergeChoice choice, Phrase description);

    /// <summary>Joins two sources into the one, the other taken away, with its entries, its states and the know lists, filling what only the other has; undoable (the sources finder, note 59).</summary>
    Task MergeSourcesAsync(SourceMergeChoice choice, Phrase description);

    /// <summary>Joins two repositories into the one, the other taken away, with the sources of the other named of that one; undoable (the repositories finder, note 59).</summary>
    Task MergeRepositoriesAsync(RepositoryMergeChoice choice, Phrase description);

    /// <summary>Adds another citation to a fact the tree holds already (the confirmation window, note 59).</summary>
    Task CiteAsync(string entityType, Guid entityId, FactCitationInput input, Phrase description);

    /// <summary>Adds another name a person is known by (NAME DIALOG, note 09).</summary>
    Task AddNameAsync(Guid personId, NameInput input, Phrase description);

    /// <summary>Changes the day, the name and the picture of one of a person's names (NAME DIALOG).</summary>
    Task UpdateNameAsync(Guid nameId, NameInput input, Phrase description);

    /// <summary>Takes one of a person's names away, undoable (NAME DIALOG).</summary>
    Task DeleteNameAsync(Guid nameId, Phrase description);

    /// <summary>Adds another event to a person, most likely not living (note 02).</summary>
    Task AddEventAsync(Guid personId, EventInput input, Phrase description);

    /// <summary>The historical events of the tree's own list, each with the names of it (EVENTS WINDOW).</summary>
    Task<IReadOnlyList<OwnHistoricalEvent>> ReadHistoricalEventsAsync(CancellationToken cancellationToken = default);

    /// <summary>Adds a historical event to the tree's own list, undoable.</summary>
    Task AddHistoricalEventAsync(OwnHistoricalEventInput input, Phrase description);

    /// <summary>Changes a historical event of the tree's own list, undoable.</summary>
    Task UpdateHistoricalEventAsync(Guid id, OwnHistoricalEventInput input, Phrase description);

    /// <summary>Deletes a historical event of the tree's own list, its entries with it, undoable.</summary>
    Task DeleteHistoricalEventAsync(Guid id, Phrase description);

    /// <summary>
    /// The online searches, both the tree's own and the shipped catalogue's,
    /// with what this installation has changed either way (note 43.9.6).
    /// </summary>
    Task<IReadOnlyList<OnlineSearch>> ReadOnlineSearchesAsync(CancellationToken cancellationToken = default);

    /// <summary>Adds one of the tree's own online searches or changes it, undoable (note 43.9.6).</summary>
    Task SaveOnlineSearchAsync(OnlineSearch? existing, OnlineSearchInput input, Phrase description);

    /// <summary>Hides the tree's own online search from the pickers and the lists, undoable (note 43.9.6).</summary>
    Task SetOnlineSearchHiddenAsync(OnlineSearch search, bool hidden, Phrase description);

    /// <summary>
    /// Takes the shipped catalogue's search as it comes, or restores its own without
    /// its next change, undoable (note 43.9.6).
    /// </summary>
    Task FollowShippedOnlineSearchAsync(Guid id, bool takeShipped, Phrase description);

    /// <summary>Deletes the tree's own online search, undoable (note 43.9.6).</summary>
    Task DeleteOnlineSearchAsync(Guid id, Phrase description);

    /// <summary>Every tag of the tree, with its color and its words for every language saved (note 43.6.3).</summary>
    Task<IReadOnlyList<TagRecord>> ReadTagsAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Puts a tag that the tree already has on a person, a family, a source or an
    /// event, undoable (note 43.6.3): a dialog of categories offers it as a known
    /// item, so there is no blank tag off this path.
    /// </summary>
    Task AddTagAsync(string entityType, Guid entityId, Guid tagId, Phrase description);

    /// <summary>Makes a tag and puts it on in one step, undoable, a brand new tag at the end of the list (note 43.6.3).</summary>
    Task AddNewTagAsync(string entityType, Guid entityId, string name, string color, Phrase description);

    /// <summary>Takes a tag off an entity, undoable, and drops a tag left with nothing at all on it (note 43.6.3).</summary>
    Task RemoveTagAsync(string entityType, Guid entityId, Guid tagId, Phrase description);

    /// <summary>Writes a tag's color and words back, the text rebuilt on the same wording, undoable on each (note 43.6.3).</summary>
    Task UpdateTagAsync(Guid tagId, string name, string color, Phrase description);

    /// <summary>Every tag use and tag mention of the tree, for the per-entity marks and the usage window (note 43.6.3).</summary>
    Task<IReadOnlyList<TagUse>> ReadTagUsesAsync(CancellationToken cancellationToken = default);

    /// <summary>Makes a new tag with its words and its color, undoable (note 43.6.3).</summary>
    Task CreateTagAsync(string name, string color, Phrase description);

    /// <summary>Gives every entity that has one tag its mention of the other, merges the words into the tag kept, and takes the other away, undoable (note 43.6.3).</summary>
    Task MergeTagsAsync(Guid fromId, Guid intoId, Phrase description);

    /// <summary>Takes a tag away, its uses in entities with it, undoable (note 43.6.3).</summary>
    Task DeleteTagAsync(Guid tagId, Phrase description);

    /// <summary>Fills in what another event of a person was missing, what differs stays (note 36).</summary>
    Task UpdateEventAsync(Guid personId, Guid eventId, EventInput input, Phrase description);

    /// <summary>Takes one of a person's events away with its links to its persons (note 36).</summary>
    Task DeleteEventAsync(Guid personId, Guid eventId, Phrase description);

    /// <summary>All the items of the stored pictures, no media stream read (note 27).</summary>
    Task<MediaCatalog> ReadMediaAsync(CancellationToken cancellationToken = default);

    /// <summary>One item in full, the references and persons it has, for editing or starting a window from.</summary>
    Task<MediaRecord?> ReadMediaItemAsync(Guid mediaId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Puts pictures and documents into the tree, each as the first of its own
    /// kind among them, a file whose hash is any of the tree's already or was
    /// looked at before still asked of the user, the media list's own dialog
    /// (JSFUNCTION 76). A kind the user did not ask is not put in, when one of
    /// the files is that kind. One undoable change. When <paramref name="linkTo"/> names where
    /// the files come to show, every file put in, whatever kind it is, comes
    /// to show there and nowhere else, in the one transaction (note 31).
    /// </summary>
    Task<MediaImportResult> ImportMediaAsync(IReadOnlyList<string> paths, IProgress<double> progress,
        CancellationToken cancellationToken, Guid? collectionId = default, MediaLinkTarget? linkTo = null);

    /// <summary>Where files came to show, listed rather than asked, the media list's own view of them (note 31).</summary>
    Task<LinkedMediaList> ReadLinkedMediaAsync(IReadOnlyList<MediaLinkTarget> records,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The pictures chosen to show of a set of events, each with its own link and its file's
    /// name, the event list's screenshots and the map's and the media view's markers (note 11, note 31). An event with
    /// none is not among them.
    /// </summary>
    Task<IReadOnlyList<EventImage>> ReadEventImagesAsync(IReadOnlyList<Guid> eventIds,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Shows stored pictures where the given events and citations come to show, each of
    /// which turns one of them into a picture of the event (note 31). A repeat of the
    /// same event and picture is refused by the database, the way adding a note twice is.
    /// Undoable as one change. Refuses on an editing level below that of notes on records,
    /// without writing.
    /// </summary>
    Task LinkMediaAsync(IReadOnlyCollection<Guid> mediaIds, IReadOnlyCollection<MediaLinkTarget> targets, Phrase description);

    /// <summary>Stops a picture of a record showing where it records (note 31): another way in to the same link changes nothing.</summary>
    Task UnlinkMediaAsync(Guid linkId, Phrase description);

    /// <summary>
    /// Writes the display setting of pictures the stored picture's own records
    /// show, by what it records: the whole file (<see cref="MediaLinkTarget.NoCrop"/>) or
    /// one of its pieces, a cut the showing cuts to; one of the file's own
    /// pieces, cut yet, is half an oval (note 10, note 12). Undoable.
    /// </summary>
    Task SetMediaDisplayAsync(MediaDisplayInput input, Phrase description);

    /// <summary>
    /// Sets how a group of the tree's pictures shows colour (note 31): a display setting of
    /// what they show, not of the file, in plain words like a rotation, some
    /// by the same wording.
    /// </summary>
    Task SetMediaToneAsync(IReadOnlyCollection<Guid> mediaIds, PictureTone tone, Phrase description);

    /// <summary>
    /// Sets how a group of the tree's pictures show their brightness and their contrast, each over its own
    /// range by its own rule (note 31), stored with the file.
    /// </summary>
    Task SetMediaLevelsAsync(IReadOnlyCollection<MediaLevelsInput> files, Phrase description);

    /// <summary>
    /// Makes the record's picture be what the link makes it (note 10, note 31);
    /// its own is put back afterwards. Undoable.
    /// </summary>
    Task SetPersonPictureAsync(Guid mediaId, Guid personId, MediaCrop? region, Phrase description);

    /// <summary>
    /// Puts back a record's own picture as it came in, the picture one of
    /// its files shows as it came in (note 29, note 31). Undoable.
    /// </summary>
    Task ClearPersonPictureAsync(Guid personId, Phrase description);

    /// <summary>
    /// Shows children of a family in the order of a list, correcting each one's numbers
    /// (note 31): each name to have the first of its own birth number.
    /// </summary>
    Task SetChildOrderAsync(IReadOnlyList<Guid> parents, IReadOnlyList<Guid> children, Phrase description);

    /// <summary>Puts the children of a family back in the order the file names gave, putting back their own corrected numbers.</summary>
    Task ClearChildOrderAsync(IReadOnlyList<Guid> parents, IReadOnlyList<Guid> children, Phrase description);

    /// <summary>
    /// How a spouse is a child of another person, this person when the ones
    /// being looked at are stepmother and stepfather, the other when they
    /// are persons it is a child of (note 30, CHANGE RELATIVES). Null where
    /// a child is not one of those two.
    /// </summary>
    Task<ParentLinkRecord?> ReadParentLinkAsync(Guid parentId, Guid childId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Learns one person each is a parent of of another, writing one parent-link
    /// row per pair, whose child corrects in the files of both parents
    /// (note 30, CHANGE RELATIVES). Undoable as one change.
    /// </summary>
    Task LinkRelativesAsync(RelativesLink link, Phrase description);

    /// <summary>
    /// Changes how a stepmother, a stepfather or an adoptive parent is a
    /// child of a person, keeping the persons and the order of the list
    /// (note 30). Undoable as one change.
    /// </summary>
    Task ChangeParentLinkAsync(Guid linkId, ParentLinkChange change, Phrase description);

    /// <summary>Takes a parent of a family away, with the numbers his or her children corrected as if away too (note 30). Undoable as one change.</summary>
    Task RemoveParentLinkAsync(Guid linkId, IReadOnlyCollection<Guid> couples, Phrase description);

    /// <summary>A family in full - a fiction the whole summary does not have - for adding or editing a couple (note 30, CHANGE VIEW).</summary>
    Task<CoupleRecord?> ReadCoupleAsync(Guid coupleId, CancellationToken cancellationToken = default);

    /// <summary>Makes or unmakes a marriage between two persons or ends one of theirs, undoable as one change (note 30).</summary>
    Task ChangeCoupleAsync(Guid coupleId, CoupleChange change, Phrase description);

    /// <summary>Makes a couple come apart, its two parents left to be parents separately (note 30). Undoable as one change.</summary>
    Task RemoveCoupleAsync(Guid coupleId, Phrase description);

    /// <summary>
    /// Changes a group of the tree's pictures the same way, what each was going to show
    /// the picture dialog keeps without it, a dialog's preference and not the file's (note 31).
    /// </summary>
    Task UpdateMediaManyAsync(IReadOnlyCollection<Guid> mediaIds, MediaBatchInput input, Phrase description);

    /// <summary>Makes a group of pictures, and shows them, in one change, undoable; the dialog action of a group of finds (note 31).</summary>
    Task<Guid> AddMediaCollectionAsync(CollectionInput input, Phrase description);

    /// <summary>Shows a group of the tree's pictures, and no others (note 31), in one change, undoable.</summary>
    Task SetMediaInCollectionAsync(IReadOnlyCollection<Guid> mediaIds, Guid collectionId, bool add,
        Phrase description);

    /// <summary>Changes what a picture shows, never its file (the image dialog's Change, note 31).</summary>
    Task UpdateMediaAsync(Guid mediaId, MediaInput input, Phrase description);

    /// <summary>Makes a group of pictures, all their records too, go away in one change, undoable.</summary>
    Task DeleteMediaAsync(IReadOnlyCollection<Guid> mediaIds, Phrase description);

    /// <summary>
    /// Reads one stored picture file, its stored bytes when the tree keeps them,
    /// or the file it links to when it does not, for a window to show it. Null
    /// when the tree holds nothing by that name any more (note 31).
    /// </summary>
    Task<System.IO.Stream?> OpenMediaFileAsync(string contentHash, string fileName, CancellationToken cancellationToken = default);

    /// <summary>
    /// The small copy of a picture file the program keeps so a list of pictures
    /// opens without reading every picture at full size, the #size offered
    /// (note 10). Null when there is no copy of that size: the grid makes one
    /// and saves it (<see cref="SaveThumbnailAsync"/>), which is why parts like
    /// JPEG marker scans are not here.
    /// </summary>
    Task<byte[]?> ReadThumbnailAsync(string contentHash, int size, CancellationToken cancellationToken = default);

    /// <summary>Puts a copy of a picture away by its content and size (note 10).</summary>
    Task SaveThumbnailAsync(string contentHash, int size, byte[] image);

    /// <summary>What the next Undo changes, in the program's language, null with nothing to undo (note 14).</summary>
    string? UndoDescription { get; }

    /// <summary>What the next Redo changes, null with nothing to redo.</summary>
    string? RedoDescription { get; }

    /// <summary>Raised when what the next Undo or Redo changes becomes something else.</summary>
    event EventHandler? UndoStateChanged;

    /// <summary>
    /// Undoes the last change the user made, a log entry at a time, through
    /// the effecting link. A change that has no such link - another user's,
    /// or one brought in with the tree from elsewhere - cannot be undone
    /// without this, and <see cref="UndoOutcome.NeedsForce"/> asks before
    /// doing it. Undone on its own (note 14).
    /// </summary>
    Task<UndoOutcome> UndoAsync(bool force = false);

    /// <summary>Puts a change that was undone back, in the same way (note 14).</summary>
    Task<UndoOutcome> RedoAsync(bool force = false);

    /// <summary>
    /// Removes a tree from its file, no longer in the ordinary places, kept
    /// away for a week (note 09).
    /// </summary>
    Task DeleteAsync(string path, string name);

    /// <summary>What has been removed and not yet been deleted as well, with their dates (note 09).</summary>
    IReadOnlyList<DeletedDatabaseInfo> ListDeleted();

    /// <summary>Brings a removed tree back to where it was, lending its name again if it has one, and opens it (note 09).</summary>
    Task<string> RestoreAsync(DeletedDatabaseInfo deleted);

    /// <summary>Removes a tree from where it was put away for good (note 09).</summary>
    Task DeleteForeverAsync(DeletedDatabaseInfo deleted);

    /// <summary>
    /// The only other folder a backup may be copied to beside Backups, cleared
    /// with an empty value (note 36). Every file taken away names it and
    /// Backups itself.
    /// </summary>
    public string? SecondBackupFolder { set; }

    /// <summary>
    /// Every backup of the open tree, the one made by shutting down and each
    /// made right after the tree changed (note 36), newest first.
    /// </summary>
    IReadOnlyList<DatabaseBackupInfo> ListBackups();

    /// <summary>
    /// The folder of the open tree where its backups are kept. The tree has one
    /// even before any are made there.
    /// </summary>
    string? BackupsFolder { get; }

    /// <summary>
    /// Makes a backup of the open tree now, into the tree's own backup folder
    /// and any copy of it is enabled (note 36). With
    /// <paramref name="onlyIfDue"/> the tiered schedule decides instead, and
    /// nothing is made unless it is due.
    /// </summary>
    Task<DatabaseBackupInfo?> BackUpAsync(bool onlyIfDue, int keep);

    /// <summary>
    /// Puts the chosen backup of the open tree back over the tree's own place
    /// once the tree is closed, after saving the tree's current form there so
    /// nothing springs that could get lost, and takes the tree's backups older
    /// than this kept count away (note 36).
    /// </summary>
    Task<int> RestoreBackupAsync(DatabaseBackupInfo backup, int keep);

    /// <summary>
    /// Finished once the archive has been read through for the finder panels
    /// and the name attribution, the title strip's searching notice (note 08).
    /// Completes at once with nothing being read, which is why the window waits
    /// for it rather than asking whether a search runs.
    /// </summary>
    Task SearchReady => Task.CompletedTask;
}
