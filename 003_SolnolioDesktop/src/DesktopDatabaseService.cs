/*
 * Acts as the interface's one way into the open genealogy database: it holds at most one
 * DatabaseSession and passes reads and changes to it off the screen thread. Opening, closing,
 * switching, restoring and changes to the tree's records all wait on one semaphore, so they run
 * one at a time. Reads copy the current session to a local and run without waiting on it. SQLite
 * failures are rethrown as InvalidOperationException with a readable message. Screens learn of a
 * new or closed database through CurrentChanged, of committed rows through DataChanged, and of
 * undo and redo texts through UndoStateChanged. Samples, backups and the deleted-database library
 * are handled here as well.
 */
using Solnolio.Core;
using Solnolio.Core.Changes;
using Solnolio.Core.Dates;
using Solnolio.Core.Gedcom;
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
using Solnolio.Data.Changes;
using Solnolio.Data.Gedcom;
using Solnolio.Data.Library;
using Solnolio.Data.Media;
using Solnolio.Data.Records;
using Solnolio.Data.Samples;
using Solnolio.Data.Website;

using Solnolio.Desktop.Website;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.UI;
using Solnolio.UI.Services;

using Microsoft.Data.Sqlite;

namespace Solnolio.Desktop;

/// <summary>
/// Opens genealogy databases for the interface: every open, close and switch runs off the
/// screen thread, and the screen hears about the change through `CurrentChanged`.
///
/// A genealogy database is a normal file anywhere on disk, chosen by the user; this is where
/// the interface creates, opens, switches between and restores them.
/// </summary>
public sealed class DesktopDatabaseService : IDatabaseService
{
    /// <summary>
    /// Supplies the default folder and builds paths for new databases. It also keeps deleted
    /// databases, so ListDeleted, RestoreAsync and DeleteForeverAsync can find them again.
    /// </summary>
    private readonly DatabaseLibrary _library;
    /// <summary>
    /// This device's safety copies, kept in the backups folder from AppPaths. The optional second
    /// folder gets its own DatabaseBackups, made anew by SecondPlace each time it is needed.
    /// </summary>
    private readonly DatabaseBackups _backups;
    /// <summary>
    /// Loaded or created once, at construction, and passed to every create and open call in this
    /// class. All sessions opened here therefore share one device identity.
    /// </summary>
    private readonly Guid _deviceId;
    /// <summary>
    /// The one open session, or null. It is only assigned inside the gate, by SwitchToAsync and
    /// CloseCurrent. Reads copy it to a local before checking it, so a switch during a read cannot
    /// make it null between the check and the use.
    /// </summary>
    private DatabaseSession? _session;
    /// <summary>
    /// Starts with one slot and allows at most one, so only one holder runs at a time. A
    /// SemaphoreSlim is used because the holder awaits while holding it, and a lock statement
    /// cannot contain an await. It is not reentrant: code holding it must not call back into a
    /// gated method.
    /// </summary>
    private readonly SemaphoreSlim _gate = new(1, 1);

    /// <summary>
    /// Builds its helpers from AppPaths. No database is opened here, so Current starts null until
    /// one of the create or open methods succeeds.
    /// </summary>
    public DesktopDatabaseService(AppPaths paths)
    {
        _library = new DatabaseLibrary(paths);
        _backups = new DatabaseBackups(paths.BackupsFolder);
        _deviceId = DeviceIdentity.LoadOrCreate(paths.Root);
    }

    public bool IsAvailable => true;
    public string DefaultFolder => _library.DefaultFolder;
    /// <summary>
    /// Set together with _session inside the gate and cleared in CloseCurrent. RenameAsync and
    /// RevertAsync rebuild it, so a changed tree name shows.
    /// </summary>
    public OpenDatabaseInfo? Current { get; private set; }

    /// <summary>
    /// Raised only after the gate has been released, in every method that raises it. Handlers can
    /// therefore call back into this service without waiting on a semaphore their own caller holds.
    /// </summary>
    public event EventHandler? CurrentChanged;

    /// <summary>Rows of the current database changed, so screens showing them should reload.
    /// `Everything` means the interface should reload all it holds, person summaries and
    /// lists included.</summary>
    public event EventHandler<DataChangedEventArgs>? DataChanged;

    /// <summary>
    /// The path is built inside the callback, so it is worked out after SwitchToAsync has closed
    /// the previous database.
    /// </summary>
    public Task<OpenDatabaseInfo> CreateAsync(string name, string folder, CancellationToken cancellationToken = default) =>
        SwitchToAsync(() => DatabaseSession.CreateAsync(
            _library.NewDatabasePath(name, folder), name, _deviceId, ComputerName.Get(), cancellationToken));

    /// <summary>
    /// Also used by the sample methods when their file already exists, and by RestoreBackupAsync to
    /// reopen a restored file by its path.
    /// </summary>
    public Task<OpenDatabaseInfo> OpenAsync(string path, CancellationToken cancellationToken = default) =>
        SwitchToAsync(() => DatabaseSession.OpenAsync(path, _deviceId, ComputerName.Get(), cancellationToken));

    /// <summary>Opens the small sample tree, creating it the first time - so the interface
    /// can be used before any real tree has been brought in. Deleting it later just starts
    /// it fresh again.</summary>
    public Task<OpenDatabaseInfo> OpenSampleAsync(CancellationToken cancellationToken = default)
    {
        // The sample sits in the default folder under a fixed name, so later calls find it again
        // by this path.
        var path = SamplePath("Sample family");
        // An existing sample file is opened as it is. The sample is built again from the built-in
        // GEDCOM document only when the file is missing.
        if (File.Exists(path)) return OpenAsync(path, cancellationToken);
        // CreateFromGedcomAsync returns the session paired with an import report; only the session
        // is kept here. Unlike ImportGedcomAsync, no progress and no GEDCOM file path are passed.
        return SwitchToAsync(async () => (await DatabaseSession.CreateFromGedcomAsync(
            path, "Sample family", _deviceId, SampleFamily.Document(),
            Texts.DatabaseHistory.CreatedSample, null, cancellationToken, null, ComputerName.Get())).Item1);
    }

    /// <summary>The large sample is kept once it has been built; deleting the database
    /// simply means building it again.</summary>
    public bool HasLargeSample => File.Exists(SamplePath("Large sample family"));

    /// <summary>
    /// Unlike the small sample, this one reports progress and can be cancelled while it is built.
    /// </summary>
    public Task<OpenDatabaseInfo> OpenLargeSampleAsync(IProgress<double>? progress, CancellationToken cancellationToken)
    {
        // The same fixed path that HasLargeSample checks, so once the file is built it is only
        // opened.
        var path = SamplePath("Large sample family");
        if (File.Exists(path)) return OpenAsync(path, cancellationToken);

        // The build runs inside SwitchToAsync, so the previous database is already closed while
        // the document is generated and imported. A cancel or failure therefore leaves nothing
        // open, and CurrentChanged still fires if something was open before.
        return SwitchToAsync(async () =>
        {
            // Generating the document runs on the thread pool, away from the screen thread.
            // Task.Run's token only keeps the work from starting; it does not stop it once it is
            // running.
            var document = await Task.Run(() => LargeSampleFamily.Document(100000), cancellationToken);
            return (await DatabaseSession.CreateFromGedcomAsync(
                path, "Large sample family", _deviceId, document,
                Texts.DatabaseHistory.CreatedLargeSample, progress, cancellationToken, null, ComputerName.Get())).Item1;
        });
    }

    /// <summary>Where a sample is kept - the default folder.</summary>
    private string SamplePath(string name) => Path.Combine(_library.DefaultFolder, DatabaseLibrary.SafeFileName(name) + ".solnolio");

    /// <summary>Brings a GEDCOM file into a tree of its own; the file itself is only read.</summary>
    public async Task<GedcomImportSummary> ImportGedcomAsync(
        string gedcomPath, string name, string folder, IProgress<double>? progress, CancellationToken cancellationToken)
    {
        // Filled in from inside the switch, because SwitchToAsync itself only returns the open
        // database's info and not the import report.
        GedcomImportReport? report = null;
        await SwitchToAsync(async () =>
        {
            // Reading the GEDCOM file happens after the old database has been closed. A file that
            // cannot be read leaves no database open.
            var document = await Task.Run(() => GedcomReader.Read(gedcomPath), cancellationToken);
            // The history entry names only the GEDCOM file's name, not its folder. The full path
            // is passed separately, at the end, with the computer name.
            var (session, imported) = await DatabaseSession.CreateFromGedcomAsync(
                _library.NewDatabasePath(name, folder), name, _deviceId, document,
                Texts.GedcomHistory.Imported(Path.GetFileName(gedcomPath)), progress, cancellationToken, gedcomPath, ComputerName.Get());
            report = imported;
            return session;
        });

        // Reached only when the switch finished without throwing, and then the callback has set
        // report.
        var r = report!;
        // KeptAsExtra holds counts under keys; the summary receives only their total.
        return new GedcomImportSummary(
            r.Persons, r.Families, r.Events, r.Places, r.Sources, r.Citations, r.Notes, r.Media,
            r.DatesReadLeniently, r.DatesKeptAsText, r.KeptAsExtra.Values.Sum(), r.Warnings, r.Duration,
            r.PlacesLinked, r.PlacesToReview, r.DefaultCountry, r.MediaFiles, r.MediaFilesMissing,
            r.NotesFromHtml, r.CitationsFromHtml);
    }

    public async Task<TreePackageOpenSummary> OpenTreePackageAsync(
        string packagePath, string name, string folder, IProgress<double>? progress, CancellationToken cancellationToken)
    {
        // Trimmed once, so the empty check and the comparison below see the same text. A blank
        // name keeps whatever name the session opened with.
        name = name.Trim();
        // Read before the switch, because the switch closes the current session and _session is
        // already null when the callback below runs.
        var openTree = _session?.TreeId;
        TreePackageOpened? opened = null;
        string? openedName = null;
        await SwitchToAsync(async () =>
        {
            // The callback answers yes for a tree id that matches the tree open before this call,
            // or that already has a backup folder on this device.
            var (session, result) = await DatabaseSession.CreateFromPackageAsync(
                packagePath, _library.NewDatabasePath(name, folder), _deviceId,
                id => id == openTree || Directory.Exists(_backups.FolderOf(id)),
                progress, cancellationToken);
            // Renamed only when a name was given and it differs from the name the package brought.
            if (name.Length > 0 && session.Name != name)
            {
                // CancellationToken.None keeps a cancel at this stage from skipping the rename
                // once the package is in place.
                await Task.Run(() => session.Rename(name), CancellationToken.None);
            }

            opened = result;
            openedName = session.Name;
            return session;
        });

        // openedName is read after any rename, so the summary shows the tree's final name.
        return new TreePackageOpenSummary(openedName!, opened!.MediaFiles, opened.MadeOwnTree, opened.DamagedFiles);
    }

    public async Task<TreePackageSummary> ExportTreePackageAsync(
        string path, IProgress<double>? progress, CancellationToken cancellationToken)
    {
        // RequireSession throws at once when nothing is open, where the reads instead return an
        // empty answer.
        var session = RequireSession();
        // Runs outside the gate, against the session captured above, with the app version passed
        // along.
        var written = await Translate(() => Task.Run(
            () => session.ExportTreePackage(path, Credits.AppVersion, progress, cancellationToken), cancellationToken));
        return new TreePackageSummary(written.Path, written.MediaFiles, written.Size);
    }

    public async Task<WebsiteExportResult> ExportWebsiteAsync(
        WebsiteOptions options, string parentFolder, DateFormatter dates,
        IProgress<double>? progress, CancellationToken cancellationToken)
    {
        // Fails at once with the no-database message when nothing is open.
        var session = RequireSession();

        // The pages' visible words are those of this desktop's settings, and the pictures are
        // cut small here, where the media decoder is.
        var words = new DesktopWebsiteWords(dates);
        var pictures = new DesktopWebsitePictures(App.MediaDecoder);

        // The session builds the site on the thread pool, using the words and pictures helpers
        // prepared above.
        return await Translate(() => Task.Run(
            () => session.ExportWebsite(
                options, parentFolder, words, pictures, Credits.AppVersion, progress, cancellationToken),
            cancellationToken));
    }

    public async Task CloseAsync()
    {
        // Waits behind any switch or change in progress, so a close never cuts one short.
        await _gate.WaitAsync();
        try { CloseCurrent(); }
        finally { _gate.Release(); }
        // Raised even when nothing was open, after the gate is free.
        CurrentChanged?.Invoke(this, EventArgs.Empty);
    }

    public async Task RenameAsync(string name)
    {
        await RunAsync(() =>
        {
            // With nothing open the rename does nothing, but CurrentChanged below is still raised.
            if (_session is null) return;
            _session.Rename(name);
            // Rebuilt from the session, so the new name reaches Current before the screens are
            // told.
            Current = Info(_session);
        });
        CurrentChanged?.Invoke(this, EventArgs.Empty);
    }

    public async Task<DatabaseCounts?> ReadCountsAsync()
    {
        // The local copy keeps a close during the read from making the session null between the
        // check and the call. No gate is taken, so counts can be read while a change runs.
        var session = _session;
        if (session is null) return null;
        // ReadStats runs on the thread pool. The five counts are copied into the interface's own
        // type.
        var stats = await Task.Run(session.ReadStats);
        return new DatabaseCounts(stats.Persons, stats.Families, stats.Events, stats.Sources, stats.Places);
    }

    public async Task<TreeStatistics?> ReadStatisticsAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return null;
        // The current time is taken once, when the call is made, and given to the statistics with
        // the token.
        return await Translate(() => Task.Run(() => session.ReadStatistics(DateTimeOffset.Now, cancellationToken), cancellationToken));
    }

    public async Task DeleteAsync(string path, string name)
    {
        // Set inside the gated work and read in finally, so the screens hear of the close even if
        // moving the file throws afterwards.
        var wasOpen = false;
        try
        {
            await RunAsync(() =>
            {
                // Compared with SamePath, so a relative or differently cased path to the open file
                // still closes it first.
                if (_session is not null && SamePath(_session.Path, path))
                {
                    // The session is disposed and Current cleared before the file is moved away.
                    CloseCurrent();
                    wasOpen = true;
                }
                // The file goes among the deleted databases under the given name, where
                // ListDeleted and RestoreAsync later find it.
                _library.MoveToDeleted(path, name);
            });
        }
        finally
        {
            if (wasOpen) CurrentChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Null when nothing is open; read without the gate.
    /// </summary>
    public FamilyGraph? Graph => _session?.Graph;

    public async Task<TreeDetails> ReadTreeDetailsAsync(
        TreeDetailsRequest request, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return TreeDetails.Empty;
        // The pattern for the reads below: a local copy of the session, an empty answer when none
        // is open, the query on the thread pool, and SQLite failures rethrown by Translate with a
        // readable message.
        return await Translate(() => Task.Run(() => session.ReadTreeDetails(request, cancellationToken), cancellationToken));
    }

    /// <summary>Detail lines for everyone in the tree, in one round trip.</summary>
    public async Task<TreeDetails> ReadAllPersonsAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return TreeDetails.Empty;
        // All persons come back in one call, not one call per person.
        return await Translate(() => Task.Run(() => session.ReadAllPersons(cancellationToken), cancellationToken));
    }

    /// <summary>What a set of changed rows add up to for the person lists.</summary>
    public async Task<PersonListChanges> ReadChangedPersonsAsync(IReadOnlyCollection<ChangedRow> rows, CancellationToken cancellationToken = default)
    {
        var session = _session;
        // An empty set of rows is answered at once, without a query, with no ids and empty
        // details.
        if (session is null || rows.Count == 0) return new PersonListChanges([], TreeDetails.Empty);
        var (ids, details) = await Translate(() => Task.Run(
            () => session.ReadChangedPersons(rows.Select(row => (row.Table, row.Id)), cancellationToken), cancellationToken));
        return new PersonListChanges(ids, details);
    }

    /// <summary>
    /// Hooked to each session's Committed event in SwitchToAsync, so it runs on whatever thread
    /// committed the transaction.
    /// </summary>
    private static DataChangedEventArgs Changed(CommittedTransaction transaction)
    {
        // A large transaction, or one that changes who counts as living, is taken as needing
        // everything rather than a narrow list of rows.
        if (transaction.IsLarge || LivingRules.Changes(transaction))
            return DataChangedEventArgs.Everything;

        // Distinct uses ChangedRow's equality, so a row touched several times in one transaction
        // is listed once.
        return new DataChangedEventArgs(
            [.. ChangedPersons.Rows(transaction).Select(row => new ChangedRow(row.Table, row.Id)).Distinct()]);
    }

    /// <summary>One line of detail per couple, for the family list.</summary>
    public async Task<TreeDetails> ReadAllCouplesAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return TreeDetails.Empty;
        // Couples come back as detail lines, like persons in ReadAllPersonsAsync.
        return await Translate(() => Task.Run(() => session.ReadAllCouples(cancellationToken), cancellationToken));
    }

    public async Task<FamilyRecord?> ReadFamilyAsync(Guid coupleId, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return null;
        return await Translate(() => Task.Run(() => session.ReadFamily(coupleId, cancellationToken), cancellationToken));
    }

    public async Task<IReadOnlyList<CoupleEventRecord>> ReadCoupleEventsAsync(
        IReadOnlyCollection<Guid> couples, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        return await Translate(() => Task.Run(() => session.ReadCoupleEvents(couples, cancellationToken), cancellationToken));
    }

    /// <summary>
    /// Couple notes go through the general note methods with the owner kind "couple". Source notes
    /// and research task notes pass their own kinds to the same methods.
    /// </summary>
    public Task AddCoupleNoteAsync(Guid coupleId, NoteInput input, Phrase description) =>
        RunAsync(() => RequireSession().AddNote("couple", coupleId, input, description));

    public Task UpdateCoupleNoteAsync(Guid coupleId, Guid noteId, NoteInput input, Phrase description) =>
        RunAsync(() => RequireSession().UpdateNote("couple", coupleId, noteId, input, description));

    public Task DeleteCoupleNoteAsync(Guid coupleId, Guid noteId, Phrase description) =>
        RunAsync(() => RequireSession().DeleteNote("couple", coupleId, noteId, description));

    /// <summary>
    /// When nothing is open this is an already completed task, so awaiting it finishes at once.
    /// </summary>
    public Task SearchReady => _session?.SearchReady ?? Task.CompletedTask;

    public async Task<IReadOnlyList<Guid>> FindPersonsAsync(string text, int limit, CancellationToken cancellationToken = default,
        Func<Guid, bool>? include = null)
    {
        var session = _session;
        if (session is null) return [];
        // The optional include filter is passed to the session unchanged, along with the text and
        // the limit.
        return await Translate(() => Task.Run(() => session.FindPersons(text, limit, cancellationToken, include), cancellationToken));
    }

    public async Task<PersonRecord?> ReadPersonAsync(Guid personId, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return null;
        return await Translate(() => Task.Run(() => session.ReadPerson(personId, cancellationToken), cancellationToken));
    }

    public async Task<IReadOnlyList<EventTypeRecord>> ReadEventTypesAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        return await Translate(() => Task.Run(session.ReadEventTypes, cancellationToken));
    }

    public async Task<IReadOnlyDictionary<string, int>> ReadEventTypeUsesAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return new Dictionary<string, int>();
        return await Translate(() => Task.Run(session.ReadEventTypeUses, cancellationToken));
    }

    public async Task<IReadOnlyList<VitalEventRecord>> ReadVitalEventsAsync(IReadOnlyCollection<Guid> persons, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        return await Translate(() => Task.Run(() => session.ReadVitalEvents(persons, cancellationToken), cancellationToken));
    }

    public async Task<IReadOnlyDictionary<Guid, EventLocation>> ReadEventLocationsAsync(IReadOnlyCollection<Guid> events, CancellationToken cancellationToken = default)
    {
        var session = _session;
        // An empty set of event ids is answered without a query.
        if (session is null || events.Count == 0) return new Dictionary<Guid, EventLocation>();
        return await Translate(() => Task.Run(() => session.ReadEventLocations(events, cancellationToken), cancellationToken));
    }

    // The display style has to reach PlaceDisplay as well as being broadcast to the screens,
    // so a place shows the same wherever it is named.
    public void SetPlaceStyle(PlaceStyle style)
    {
        // Setting the style it already has raises nothing.
        if (PlaceDisplay.Style == style) return;
        // PlaceDisplay.Style is static and is set even when no database is open, so a tree opened
        // later already uses it.
        PlaceDisplay.Style = style;
        // Only an open tree is told to reload, and then with Everything, since any line that names
        // a place can change.
        if (_session is not null) DataChanged?.Invoke(this, DataChangedEventArgs.Everything);
    }

    public async Task<IReadOnlyList<PlaceRecord>> ReadPlacesAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        return await Translate(() => Task.Run(() => session.ReadPlaces(cancellationToken), cancellationToken));
    }

    public async Task<PlaceEvents> ReadPlaceEventsAsync(IReadOnlyCollection<Guid> placeIds, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null || placeIds.Count == 0) return PlaceEvents.Empty;
        return await Translate(() => Task.Run(() => session.ReadPlaceEvents(placeIds, cancellationToken), cancellationToken));
    }

    public async Task<Guid> LinkPlaceAsync(Guid placeId, PackRef reference, Phrase description)
    {
        // RunAsync takes only an Action, so the session's answer is passed out through this
        // captured variable. If the gated work throws, the exception reaches the caller and
        // nothing is returned.
        var id = placeId;
        await RunAsync(() => id = RequireSession().LinkPlace(placeId, reference, description));
        return id;
    }

    public async Task<PlaceListImportResult> AddPlaceListAsync(PlaceListFile list, Phrase description)
    {
        // Replaced by the session's result inside the gated work. The same capture pattern serves
        // every change method here that returns a value.
        var result = new PlaceListImportResult(0, 0);
        await RunAsync(() => result = RequireSession().AddPlaceList(list, description));
        return result;
    }

    public Task MovePlaceUnderAsync(Guid placeId, PackRef parent, Phrase description) =>
        RunAsync(() => RequireSession().MovePlaceUnder(placeId, parent, description));

    public Task UnlinkPlaceAsync(Guid placeId, Phrase description) =>
        RunAsync(() => RequireSession().UnlinkPlace(placeId, description));

    public Task MergePlacesAsync(Guid keepId, IReadOnlyCollection<Guid> otherIds, Phrase description) =>
        RunAsync(() => RequireSession().MergePlaces(keepId, otherIds, description));

    public Task UpdatePlaceAsync(Guid placeId, PlaceInput input, Phrase description) =>
        RunAsync(() => RequireSession().UpdatePlace(placeId, input, description));

    public Task DeletePlaceAsync(Guid placeId, Phrase description) =>
        RunAsync(() => RequireSession().DeletePlace(placeId, description));

    public Task AddPlaceNameAsync(Guid placeId, PlaceNameInput input, Phrase description) =>
        RunAsync(() => RequireSession().AddPlaceName(placeId, input, description));

    public Task UpdatePlaceNameAsync(Guid nameId, PlaceNameInput input, Phrase description) =>
        RunAsync(() => RequireSession().UpdatePlaceName(nameId, input, description));

    public Task DeletePlaceNameAsync(Guid nameId, Phrase description) =>
        RunAsync(() => RequireSession().DeletePlaceName(nameId, description));

    public Task AddPlaceParentAsync(Guid placeId, Guid parentId, DateColumns period, Phrase description) =>
        RunAsync(() => RequireSession().AddPlaceParent(placeId, parentId, period, description));

    /// <summary>
    /// untilKey and the chosen pack reference are passed to the session unchanged.
    /// </summary>
    public Task ChoosePlaceLineAsync(Guid placeId, PackRef chosen, int untilKey, Phrase description) =>
        RunAsync(() => RequireSession().ChoosePlaceLine(placeId, chosen, untilKey, description));

    public Task DeletePlaceParentAsync(Guid rowId, Phrase description) =>
        RunAsync(() => RequireSession().DeletePlaceParent(rowId, description));

    public async Task<GedcomExportResult> ExportGedcomAsync(
        GedcomExportOptions options, string path, IProgress<double>? progress, CancellationToken cancellationToken)
    {
        // Needs an open tree and, like the other exports, runs outside the gate.
        var session = RequireSession();
        return await Translate(() => Task.Run(() => session.ExportGedcom(options, path, Credits.AppVersion, progress, cancellationToken), cancellationToken));
    }

    public async Task<TreeInfo?> ReadTreeInfoAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return null;
        return await Translate(() => Task.Run(session.ReadTreeInfo, cancellationToken));
    }

    public Task SaveTreeInfoAsync(TreeInfo info, Phrase description) =>
        RunAsync(() => RequireSession().SaveTreeInfo(info, description));

    public async Task<string?> ReadDefaultCountryAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return null;
        return await Translate(() => Task.Run(session.ReadDefaultCountry, cancellationToken));
    }

    public Task SetDefaultCountryAsync(string? country, Phrase description) =>
        RunAsync(() => RequireSession().SetDefaultCountry(country, description));

    public async Task<LivingRule> ReadLivingRuleAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        // With no tree open, the default rule is returned, so callers always get a rule.
        if (session is null) return LivingRule.Default;
        return await Translate(() => Task.Run(session.ReadLivingRule, cancellationToken));
    }

    public Task SetLivingRuleAsync(LivingRule rule, Phrase description) =>
        RunAsync(() => RequireSession().SetLivingRule(rule, description));

    public async Task<IReadOnlyList<RoleTypeRecord>> ReadRolesAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        return await Translate(() => Task.Run(session.ReadRoles, cancellationToken));
    }

    public async Task<IReadOnlyList<EventParticipantRecord>> ReadEventParticipantsAsync(
        Guid eventId, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        // The token only keeps the work from starting; ReadEventParticipants itself is not given
        // it.
        return await Translate(() => Task.Run(() => session.ReadEventParticipants(eventId), cancellationToken));
    }

    public async Task<Guid> AddPersonAsync(PersonInput input, Phrase description)
    {
        // Replaced by the id the session's AddPerson returns, once the gated work has run.
        var id = Guid.Empty;
        await RunAsync(() => id = RequireSession().AddPerson(input, description));
        return id;
    }

    public Task UpdatePersonAsync(Guid personId, PersonUpdate update, Phrase description) =>
        RunAsync(() => RequireSession().UpdatePerson(personId, update, description));

    public Task DeletePersonAsync(Guid personId, Phrase description) =>
        RunAsync(() => RequireSession().DeletePerson(personId, description));

    public async Task<ResearchTaskCatalog> ReadResearchTasksAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return ResearchTaskCatalog.Empty;
        return await Translate(() => Task.Run(() => session.ReadResearchTasks(cancellationToken), cancellationToken));
    }

    public async Task<ResearchTaskCatalog> ReadResearchTaskAsync(Guid taskId, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return ResearchTaskCatalog.Empty;
        // A single task still comes back as a catalog; Empty when nothing is open.
        return await Translate(() => Task.Run(() => session.ReadResearchTask(taskId, cancellationToken), cancellationToken));
    }

    public async Task<IReadOnlyList<ResearchFacts>> ReadResearchFactsAsync(IReadOnlyCollection<Guid> persons, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        return await Translate(() => Task.Run(() => session.ReadResearchFacts(persons, cancellationToken), cancellationToken));
    }

    public async Task<Guid> AddResearchGapTaskAsync(Guid personId, string goalKey, ResearchTaskInput input, Phrase description)
    {
        var id = Guid.Empty;
        // The goal key and the person are passed with the task input, so the new task is tied to
        // that person's gap.
        await RunAsync(() => id = RequireSession().AddResearchGapTask(personId, goalKey, input, description));
        return id;
    }

    public async Task<Guid> AddResearchTaskAsync(ResearchTaskInput input, Phrase description)
    {
        var id = Guid.Empty;
        await RunAsync(() => id = RequireSession().AddResearchTask(input, description));
        return id;
    }

    public Task UpdateResearchTaskAsync(Guid taskId, ResearchTaskInput input, Phrase description) =>
        RunAsync(() => RequireSession().UpdateResearchTask(taskId, input, description));

    public Task SetResearchTaskStatusAsync(Guid taskId, string status, Phrase description) =>
        RunAsync(() => RequireSession().SetResearchTaskStatus(taskId, status, description));

    public Task DeleteResearchTaskAsync(Guid taskId, Phrase description) =>
        RunAsync(() => RequireSession().DeleteResearchTask(taskId, description));

    public async Task<DuplicateReport> ReadDuplicatesAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return DuplicateReport.Empty;
        return await Translate(() => Task.Run(() => session.ReadDuplicates(cancellationToken), cancellationToken));
    }

    public async Task<DatabaseCheckReport> CheckDatabaseAsync(bool checkMediaContent,
        IProgress<double>? progress = null, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return DatabaseCheckReport.Empty;
        // Whether media file contents are checked is left to the caller. Progress is reported from
        // the thread pool.
        return await Translate(() => Task.Run(() => session.CheckDatabase(checkMediaContent, progress, cancellationToken), cancellationToken));
    }

    public async Task<IReadOnlyList<UnusedRecord>> ReadUnusedAsync(
        CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        return await Translate(() => Task.Run(() => session.ReadUnused(cancellationToken), cancellationToken));
    }

    public Task DeleteUnusedAsync(IReadOnlyList<UnusedRecord> records, Phrase description) =>
        RunAsync(() => RequireSession().DeleteUnused(records, description));

    public async Task<IReadOnlyList<SurnameGroup>> ReadSurnameVariantsAsync(
        CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        return await Translate(() => Task.Run(() => session.ReadSurnameVariants(cancellationToken), cancellationToken));
    }

    public async Task<StorageReport> ReadStorageAsync(
        CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return StorageReport.Empty;
        return await Translate(() => Task.Run(() => session.ReadStorage(cancellationToken), cancellationToken));
    }

    public async Task<int> RemoveMediaFilesAsync(
        IReadOnlyList<string> paths, bool includeOfDeletedItems)
    {
        var removed = 0;
        // includeOfDeletedItems is passed to the session, which decides which of the given paths
        // it removes and returns the count.
        await RunAsync(() => removed = RequireSession()
            .RemoveMediaFiles(paths, includeOfDeletedItems));
        return removed;
    }

    /// <summary>
    /// Runs in the gate like a change, so no other change or switch overlaps the compaction.
    /// </summary>
    public Task CompactAsync() =>
        RunAsync(() => RequireSession().Compact());

    public async Task<IReadOnlyList<Problem>> ReadProblemsAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        return await Translate(() => Task.Run(() => session.ReadProblems(cancellationToken), cancellationToken));
    }

    public async Task<IReadOnlyList<LivingFinding>> ReadLivingCheckAsync(int today, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        return await Translate(() => Task.Run(() => session.ReadLivingCheck(today, cancellationToken), cancellationToken));
    }

    public Task SetLivingAsync(IReadOnlyDictionary<Guid, bool?> living, Phrase description) =>
        RunAsync(() => RequireSession().SetLiving(living, description));

    public Task SetPrivateAsync(Guid personId, bool isPrivate, Phrase description) =>
        RunAsync(() => RequireSession().SetPrivate(personId, isPrivate, description));

    public Task SetLockedAsync(Guid personId, bool locked, Phrase description) =>
        RunAsync(() => RequireSession().SetLocked(personId, locked, description));

    /// <summary>
    /// The backup is awaited before the repair is queued. With onlyIfDue false it is made
    /// regardless of the interval. If nothing is open, BackUpAsync returns null and RequireSession
    /// then throws.
    /// </summary>
    public async Task<int> RepairDatabaseAsync(Phrase description, int keepBackups)
    {
        // A safety copy first, so there is a way back to the database as it was before the repair.
        await BackUpAsync(onlyIfDue: false, keepBackups);
        var repaired = 0;
        // The number the session reports as repaired is passed out through the captured variable.
        await RunAsync(() => repaired = RequireSession().RepairDatabase(description));
        return repaired;
    }

    public async Task<int> LocateMediaFilesAsync(string folder, IProgress<double>? progress = null,
        CancellationToken cancellationToken = default)
    {
        // Searching a folder may take long, so it runs off the screen thread.
        var found = 0;
        // Holds the gate for the whole search, so switches and other changes wait until it ends.
        await RunAsync(() => found = RequireSession().LocateMediaFiles(folder, progress, cancellationToken));
        return found;
    }

    public async Task<IReadOnlyList<DeletedChange>> ReadDeletionsAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        return await Translate(() => Task.Run(() => session.ReadDeletions(cancellationToken), cancellationToken));
    }

    public async Task<ForgetResult> ForgetAsync(IReadOnlyCollection<Guid> deletions, Phrase description)
    {
        // Replaced by the session's result inside the gate. If the forget throws, the exception
        // reaches the caller instead.
        var result = new ForgetResult(0, 0);
        await RunAsync(() =>
        {
            // Taken inside the gate, so the session told below is the one whose rows are
            // forgotten.
            var session = RequireSession();

            // Windows are told first, so none is left replaying undo entries for rows that
            // are about to be gone.
            Rewinding?.Invoke(session, SyncPause.Forgotten);
            // Runs after the Rewinding handlers have returned.
            result = session.Forget(deletions, description);
        });
        // Raised with whichever session is open once the gate is free. When none is open, it is
        // not raised.
        if (_session is { } current) Forgotten?.Invoke(current);
        // Everything is sent after every forget, even when no tree is open any more.
        DataChanged?.Invoke(this, DataChangedEventArgs.Everything);
        return result;
    }

    /// <summary>Removes the safety copies that are older than the given time - from this
    /// device's folder and, with it, from the second place as well - and returns how many.</summary>
    public async Task<int> DeleteBackupsBeforeAsync(DateTimeOffset before)
    {
        var session = _session;
        // With nothing open there is no tree id to list backups for, so nothing is deleted.
        if (session is null) return 0;
        // The local folder comes first, then the second folder, but only if it is set and exists
        // right now.
        var places = new List<DatabaseBackups> { _backups };
        if (SecondPlace() is { } second) places.Add(second);

        // File deletion runs on the thread pool. An IO failure on one file ends the loop and
        // propagates, and the files already deleted stay deleted.
        return await Translate(() => Task.Run(() =>
        {
            var removed = 0;
            foreach (var place in places)
            {
                // Only copies made strictly before the given time are deleted; a copy made exactly
                // at that time stays.
                foreach (var backup in place.List(session.TreeId).Where(backup => backup.MadeAt < before))
                {
                    File.Delete(backup.Path);
                    removed++;
                }
            }
            // The total counts deletions from both folders together.
            return removed;
        }));
    }

    public Task FixProblemsAsync(IReadOnlyList<ProblemFix> fixes, Phrase description) =>
        RunAsync(() => RequireSession().FixProblems(fixes, description));

    public async Task<IslandReport> ReadIslandsAsync(Guid? home, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return IslandReport.Empty;
        return await Translate(() => Task.Run(() => session.ReadIslands(home, cancellationToken), cancellationToken));
    }

    public Task DeletePersonsAsync(IReadOnlyCollection<Guid> personIds, Phrase description) =>
        RunAsync(() => RequireSession().DeletePersons(personIds, description));

    public Task MarkNotSameAsync(Guid personId, Guid otherId, Phrase description) =>
        RunAsync(() => RequireSession().MarkNotSame(personId, otherId, description));

    public Task ClearNotSameAsync(Guid personId, Guid otherId, Phrase description) =>
        RunAsync(() => RequireSession().ClearNotSame(personId, otherId, description));

    public async Task<PersonMergeFacts?> ReadMergeAsync(Guid firstId, Guid secondId, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return null;
        return await Translate(() => Task.Run(() => session.ReadMerge(firstId, secondId, cancellationToken), cancellationToken));
    }

    public Task MergePersonsAsync(PersonMergeChoices choices, Phrase description) =>
        RunAsync(() => RequireSession().MergePersons(choices, description));

    public async Task<SourceCatalog> ReadSourcesAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return SourceCatalog.Empty;
        return await Translate(() => Task.Run(() => session.ReadSources(cancellationToken), cancellationToken));
    }

    public async Task<IReadOnlyList<SourceCoverageEntry>> ReadSourceCoverageAsync(
        CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        return await Translate(() => Task.Run(() => session.ReadSourceCoverage(cancellationToken), cancellationToken));
    }

    public async Task<SourceRecord?> ReadSourceAsync(Guid sourceId, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return null;
        return await Translate(() => Task.Run(() => session.ReadSource(sourceId, cancellationToken), cancellationToken));
    }

    public async Task<Guid> AddSourceAsync(SourceInput input, Phrase description)
    {
        var id = Guid.Empty;
        await RunAsync(() => id = RequireSession().AddSource(input, description));
        return id;
    }

    public Task UpdateSourceAsync(Guid sourceId, SourceInput input, Phrase description) =>
        RunAsync(() => RequireSession().UpdateSource(sourceId, input, description));

    public async Task<Guid> CopySourceAsync(Guid sourceId, Phrase description)
    {
        var id = Guid.Empty;
        await RunAsync(() => id = RequireSession().CopySource(sourceId, description));
        return id;
    }

    public Task DeleteSourceAsync(Guid sourceId, Phrase description) =>
        RunAsync(() => RequireSession().DeleteSource(sourceId, description));

    public async Task<SourceExportResult> ExportSourcesAsync(
        IReadOnlyCollection<Guid> sourceIds, IReadOnlyCollection<Guid> collectionIds, string path,
        CancellationToken cancellationToken = default)
    {
        var session = RequireSession();
        return await Translate(() => Task.Run(
            () => session.ExportSources(sourceIds, collectionIds, path, cancellationToken), cancellationToken));
    }

    /// <summary>
    /// The session reads the file from this path inside the gate. The other overload takes a
    /// SourceTransferFile that has already been read.
    /// </summary>
    public async Task<SourceImportResult> ImportSourcesAsync(string path, Phrase description)
    {
        var result = new SourceImportResult(0, 0, 0, [], []);
        await RunAsync(() => result = RequireSession().ImportSources(path, description));
        return result;
    }

    public async Task<SourceImportResult> ImportSourcesAsync(SourceTransferFile file, Phrase description)
    {
        var result = new SourceImportResult(0, 0, 0, [], []);
        await RunAsync(() => result = RequireSession().ImportSources(file, description));
        return result;
    }

    /// <summary>
    /// Adding a task note has its own session method, while updating and deleting a task note use
    /// the general note methods with the kind "research_task".
    /// </summary>
    public Task AddTaskNoteAsync(Guid taskId, NoteInput input, Phrase description) =>
        RunAsync(() => RequireSession().AddTaskNote(taskId, input, description));

    public Task UpdateTaskNoteAsync(Guid taskId, Guid noteId, NoteInput input, Phrase description) =>
        RunAsync(() => RequireSession().UpdateNote("research_task", taskId, noteId, input, description));

    public Task DeleteTaskNoteAsync(Guid taskId, Guid noteId, Phrase description) =>
        RunAsync(() => RequireSession().DeleteNote("research_task", taskId, noteId, description));

    public Task CopyNoteToTaskAsync(Guid noteId, Guid taskId, Phrase description) =>
        RunAsync(() => RequireSession().CopyNoteToTask(noteId, taskId, description));

    public Task AddSourceNoteAsync(Guid sourceId, NoteInput input, Phrase description) =>
        RunAsync(() => RequireSession().AddNote("source", sourceId, input, description));

    public Task UpdateSourceNoteAsync(Guid sourceId, Guid noteId, NoteInput input, Phrase description) =>
        RunAsync(() => RequireSession().UpdateNote("source", sourceId, noteId, input, description));

    public Task DeleteSourceNoteAsync(Guid sourceId, Guid noteId, Phrase description) =>
        RunAsync(() => RequireSession().DeleteNote("source", sourceId, noteId, description));

    public async Task<Guid> AddRepositoryAsync(RepositoryInput input, Phrase description)
    {
        var id = Guid.Empty;
        await RunAsync(() => id = RequireSession().AddRepository(input, description));
        return id;
    }

    public Task UpdateRepositoryAsync(Guid repositoryId, RepositoryInput input, Phrase description) =>
        RunAsync(() => RequireSession().UpdateRepository(repositoryId, input, description));

    public Task DeleteRepositoryAsync(Guid repositoryId, Phrase description) =>
        RunAsync(() => RequireSession().DeleteRepository(repositoryId, description));

    public async Task<Guid> AddCollectionAsync(CollectionInput input, Phrase description)
    {
        var id = Guid.Empty;
        await RunAsync(() => id = RequireSession().AddCollection(input, description));
        return id;
    }

    public Task UpdateCollectionAsync(Guid collectionId, CollectionInput input, Phrase description) =>
        RunAsync(() => RequireSession().UpdateCollection(collectionId, input, description));

    public Task DeleteCollectionAsync(Guid collectionId, Phrase description) =>
        RunAsync(() => RequireSession().DeleteCollection(collectionId, description));

    public async Task<IReadOnlyList<FactCitationRecord>> ReadFactCitationsAsync(
        string entityType, Guid entityId, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        return await Translate(() => Task.Run(() => session.ReadFactCitations(entityType, entityId, cancellationToken), cancellationToken));
    }

    public async Task<CitationCatalog> ReadCitationsAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return CitationCatalog.Empty;
        return await Translate(() => Task.Run(() => session.ReadCitations(cancellationToken), cancellationToken));
    }

    public async Task<IReadOnlyList<CitationRecord>> ReadSourceCitationsAsync(
        Guid sourceId, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        return await Translate(() => Task.Run(
            () => session.ReadSourceCitations(sourceId, cancellationToken), cancellationToken));
    }

    public async Task<CitationRecord?> ReadCitationAsync(Guid citationId, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return null;
        return await Translate(() => Task.Run(() => session.ReadCitation(citationId, cancellationToken), cancellationToken));
    }

    public async Task<Guid> AddCitationAsync(CitationInput input, Phrase description)
    {
        var id = Guid.Empty;
        await RunAsync(() => id = RequireSession().AddCitation(input, description));
        return id;
    }

    public Task UpdateCitationAsync(Guid citationId, CitationInput input, Phrase description) =>
        RunAsync(() => RequireSession().UpdateCitation(citationId, input, description));

    public Task DeleteCitationAsync(Guid citationId, Phrase description) =>
        RunAsync(() => RequireSession().DeleteCitation(citationId, description));

    /// <summary>
    /// Two overloads: a list of merges applied together, or a single CitationMergeChoice.
    /// </summary>
    public Task MergeCitationsAsync(IReadOnlyList<CitationMerge> merges, Phrase description) =>
        RunAsync(() => RequireSession().MergeCitations(merges, description));

    public Task MergeCitationsAsync(CitationMergeChoice choice, Phrase description) =>
        RunAsync(() => RequireSession().MergeCitations(choice, description));

    public Task MergeSourcesAsync(SourceMergeChoice choice, Phrase description) =>
        RunAsync(() => RequireSession().MergeSources(choice, description));

    public Task MergeRepositoriesAsync(RepositoryMergeChoice choice, Phrase description) =>
        RunAsync(() => RequireSession().MergeRepositories(choice, description));

    public Task CiteAsync(string entityType, Guid entityId, FactCitationInput input, Phrase description) =>
        RunAsync(() => RequireSession().Cite(entityType, entityId, input, description));

    /// <summary>
    /// Person notes use the session's overloads without an owner kind.
    /// </summary>
    public Task AddNoteAsync(Guid personId, NoteInput input, Phrase description) =>
        RunAsync(() => RequireSession().AddNote(personId, input, description));

    public Task UpdateNoteAsync(Guid personId, Guid noteId, NoteInput input, Phrase description) =>
        RunAsync(() => RequireSession().UpdateNote(personId, noteId, input, description));

    public Task DeleteNoteAsync(Guid personId, Guid noteId, Phrase description) =>
        RunAsync(() => RequireSession().DeleteNote(personId, noteId, description));

    public Task AddNameAsync(Guid personId, NameInput input, Phrase description) =>
        RunAsync(() => RequireSession().AddName(personId, input, description));

    public Task UpdateNameAsync(Guid nameId, NameInput input, Phrase description) =>
        RunAsync(() => RequireSession().UpdateName(nameId, input, description));

    public Task DeleteNameAsync(Guid nameId, Phrase description) =>
        RunAsync(() => RequireSession().DeleteName(nameId, description));

    public async Task<IReadOnlyList<OwnHistoricalEvent>> ReadHistoricalEventsAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        return await Translate(() => Task.Run(() => session.ReadHistoricalEvents(cancellationToken), cancellationToken));
    }

    public Task AddHistoricalEventAsync(OwnHistoricalEventInput input, Phrase description) =>
        RunAsync(() => RequireSession().AddHistoricalEvent(input, description));

    public Task UpdateHistoricalEventAsync(Guid id, OwnHistoricalEventInput input, Phrase description) =>
        RunAsync(() => RequireSession().UpdateHistoricalEvent(id, input, description));

    public Task DeleteHistoricalEventAsync(Guid id, Phrase description) =>
        RunAsync(() => RequireSession().DeleteHistoricalEvent(id, description));

    public async Task<IReadOnlyList<OnlineSearch>> ReadOnlineSearchesAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        // With no tree open, the built-in list is merged with no searches of the tree's own, so a
        // full list still comes back.
        if (session is null) return OnlineSearchRules.Merge(OnlineSearchList.All, Array.Empty<OwnOnlineSearch>());
        return await Translate(() => Task.Run(() => session.ReadOnlineSearches(cancellationToken), cancellationToken));
    }

    public Task SaveOnlineSearchAsync(OnlineSearch? existing, OnlineSearchInput input, Phrase description) =>
        RunAsync(() => RequireSession().SaveOnlineSearch(existing, input, description));

    public Task SetOnlineSearchHiddenAsync(OnlineSearch search, bool hidden, Phrase description) =>
        RunAsync(() => RequireSession().SetOnlineSearchHidden(search, hidden, description));

    public Task FollowShippedOnlineSearchAsync(Guid id, bool takeShipped, Phrase description) =>
        RunAsync(() => RequireSession().FollowShippedOnlineSearch(id, takeShipped, description));

    public Task DeleteOnlineSearchAsync(Guid id, Phrase description) =>
        RunAsync(() => RequireSession().DeleteOnlineSearch(id, description));

    public async Task<IReadOnlyList<TagRecord>> ReadTagsAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        return await Translate(() => Task.Run(() => session.ReadTags(cancellationToken), cancellationToken));
    }

    public Task AddTagAsync(string entityType, Guid entityId, Guid tagId, Phrase description) =>
        RunAsync(() => RequireSession().AddTag(entityType, entityId, tagId, description));

    public Task AddNewTagAsync(string entityType, Guid entityId, string name, string color, Phrase description) =>
        RunAsync(() => RequireSession().AddNewTag(entityType, entityId, name, color, description));

    public Task RemoveTagAsync(string entityType, Guid entityId, Guid tagId, Phrase description) =>
        RunAsync(() => RequireSession().RemoveTag(entityType, entityId, tagId, description));

    public Task UpdateTagAsync(Guid tagId, string name, string color, Phrase description) =>
        RunAsync(() => RequireSession().UpdateTag(tagId, name, color, description));

    public async Task<IReadOnlyList<TagUse>> ReadTagUsesAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return [];
        return await Translate(() => Task.Run(() => session.ReadTagUses(cancellationToken), cancellationToken));
    }

    public Task CreateTagAsync(string name, string color, Phrase description) =>
        RunAsync(() => RequireSession().CreateTag(name, color, description));

    public Task MergeTagsAsync(Guid fromId, Guid intoId, Phrase description) =>
        RunAsync(() => RequireSession().MergeTags(fromId, intoId, description));

    public Task DeleteTagAsync(Guid tagId, Phrase description) =>
        RunAsync(() => RequireSession().DeleteTag(tagId, description));

    public Task AddEventAsync(Guid personId, EventInput input, Phrase description) =>
        RunAsync(() => RequireSession().AddEvent(personId, input, description));

    public Task UpdateEventAsync(Guid personId, Guid eventId, EventInput input, Phrase description) =>
        RunAsync(() => RequireSession().UpdateEvent(personId, eventId, input, description));

    public Task DeleteEventAsync(Guid personId, Guid eventId, Phrase description) =>
        RunAsync(() => RequireSession().DeleteEvent(personId, eventId, description));

    public async Task<MediaCatalog> ReadMediaAsync(CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return MediaCatalog.Empty;
        return await Translate(() => Task.Run(() => session.ReadMedia(cancellationToken), cancellationToken));
    }

    public async Task<MediaRecord?> ReadMediaItemAsync(Guid mediaId, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return null;
        return await Translate(() => Task.Run(() => session.ReadMediaItem(mediaId, cancellationToken), cancellationToken));
    }

    public async Task<MediaImportResult> ImportMediaAsync(
        IReadOnlyList<string> paths, IProgress<double>? progress, CancellationToken cancellationToken,
        Guid? collectionId = null, MediaLinkTarget? linkTo = null)
    {
        var result = MediaImportResult.Empty;
        // Holds the gate for the whole import, so no switch can close the session while files are
        // still being added.
        await RunAsync(() => result = RequireSession().ImportMedia(paths, progress, cancellationToken, collectionId, linkTo));
        return result;
    }

    public async Task<LinkedMediaList> ReadLinkedMediaAsync(
        IReadOnlyList<MediaLinkTarget> records, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return LinkedMediaList.Empty;
        return await Translate(() => Task.Run(() => session.ReadLinkedMedia(records, cancellationToken), cancellationToken));
    }

    public async Task<IReadOnlyList<EventImage>> ReadEventImagesAsync(
        IReadOnlyList<Guid> eventIds, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null || eventIds.Count == 0) return [];
        return await Translate(() => Task.Run(() => session.ReadEventImages(eventIds, cancellationToken), cancellationToken));
    }

    public Task LinkMediaAsync(IReadOnlyCollection<Guid> mediaIds, IReadOnlyCollection<MediaLinkTarget> targets, Phrase description) =>
        RunAsync(() => RequireSession().LinkMedia(mediaIds, targets, description));

    public Task UnlinkMediaAsync(Guid linkId, Phrase description) =>
        RunAsync(() => RequireSession().UnlinkMedia(linkId, description));

    public Task SetMediaDisplayAsync(MediaDisplayInput input, Phrase description) =>
        RunAsync(() => RequireSession().SetMediaDisplay(input, description));

    public Task SetMediaLevelsAsync(IReadOnlyCollection<MediaLevelsInput> files, Phrase description) =>
        RunAsync(() => RequireSession().SetMediaLevels(files, description));

    public Task SetMediaToneAsync(IReadOnlyCollection<Guid> mediaIds, PictureTone tone, Phrase description) =>
        RunAsync(() => RequireSession().SetMediaTone(mediaIds, tone, description));

    public Task SetPersonPictureAsync(Guid mediaId, Guid personId, MediaCrop? region, Phrase description) =>
        RunAsync(() => RequireSession().SetPersonPicture(mediaId, personId, region, description));

    public Task ClearPersonPictureAsync(Guid personId, Phrase description) =>
        RunAsync(() => RequireSession().ClearPersonPicture(personId, description));

    public Task SetChildOrderAsync(IReadOnlyList<Guid> parents, IReadOnlyList<Guid> children, Phrase description) =>
        RunAsync(() => RequireSession().SetChildOrder(parents, children, description));

    public Task ClearChildOrderAsync(IReadOnlyList<Guid> parents, IReadOnlyList<Guid> children, Phrase description) =>
        RunAsync(() => RequireSession().ClearChildOrder(parents, children, description));

    public async Task<ParentLinkRecord?> ReadParentLinkAsync(Guid parentId, Guid childId, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return null;
        return await Translate(() => Task.Run(() => session.ReadParentLink(parentId, childId, cancellationToken), cancellationToken));
    }

    public Task LinkRelativesAsync(RelativesLink link, Phrase description) =>
        RunAsync(() => RequireSession().LinkRelatives(link, description));

    public Task ChangeParentLinkAsync(Guid linkId, ParentLinkChange change, Phrase description) =>
        RunAsync(() => RequireSession().ChangeParentLink(linkId, change, description));

    public Task RemoveParentLinkAsync(Guid linkId, IReadOnlyCollection<Guid> couples, Phrase description) =>
        RunAsync(() => RequireSession().RemoveParentLink(linkId, couples, description));

    public async Task<CoupleRecord?> ReadCoupleAsync(Guid coupleId, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return null;
        return await Translate(() => Task.Run(() => session.ReadCouple(coupleId, cancellationToken), cancellationToken));
    }

    public Task ChangeCoupleAsync(Guid coupleId, CoupleChange change, Phrase description) =>
        RunAsync(() => RequireSession().ChangeCouple(coupleId, change, description));

    public Task RemoveCoupleAsync(Guid coupleId, Phrase description) =>
        RunAsync(() => RequireSession().RemoveCouple(coupleId, description));

    public Task UpdateMediaManyAsync(IReadOnlyCollection<Guid> mediaIds, MediaBatchInput input, Phrase description) =>
        RunAsync(() => RequireSession().UpdateMediaMany(mediaIds, input, description));

    public async Task<Guid> AddMediaCollectionAsync(CollectionInput input, Phrase description)
    {
        var id = Guid.Empty;
        await RunAsync(() => id = RequireSession().AddMediaCollection(input, description));
        return id;
    }

    public Task SetMediaInCollectionAsync(
        IReadOnlyCollection<Guid> mediaIds, Guid collectionId, bool add, Phrase description) =>
        RunAsync(() => RequireSession().SetMediaInCollection(mediaIds, collectionId, add, description));

    public Task UpdateMediaAsync(Guid mediaId, MediaInput input, Phrase description) =>
        RunAsync(() => RequireSession().UpdateMedia(mediaId, input, description));

    public Task DeleteMediaAsync(IReadOnlyCollection<Guid> mediaIds, Phrase description) =>
        RunAsync(() => RequireSession().DeleteMedia(mediaIds, description));

    /// <summary>Opens the original file, streaming.</summary>
    public Task<Stream?> OpenMediaFileAsync(
        string contentHash, string fileName, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return Task.FromResult<Stream?>(null);
        return Task.Run<Stream?>(() =>
        {
            // Found by content hash and file name; null when the file is not there.
            var path = session.MediaFiles.Find(contentHash, fileName);
            // Opened for shared reading with a 64 KiB buffer and asynchronous IO. The caller owns
            // the stream and must dispose it.
            return path is null ? null : new FileStream(
                path, FileMode.Open, FileAccess.Read, FileShare.Read, 65536, FileOptions.Asynchronous);
        }, cancellationToken);
    }

    /// <summary>Reads a stored thumbnail of the given size, or none when there is none yet.</summary>
    public Task<byte[]?> ReadThumbnailAsync(
        string contentHash, int size, CancellationToken cancellationToken = default)
    {
        var session = _session;
        if (session is null) return Task.FromResult<byte[]?>(null);
        // The path is worked out before the task starts, against the session captured here.
        var path = session.MediaFiles.ThumbnailPath(contentHash, size);
        // A missing file means there is no thumbnail of that size yet, and the answer is null.
        return Task.Run(async () => File.Exists(path) ? await File.ReadAllBytesAsync(path, cancellationToken) : null,
            cancellationToken);
    }

    public Task SaveThumbnailAsync(string contentHash, int size, byte[] image)
    {
        var session = _session;
        if (session is null) return Task.CompletedTask;
        // The path is worked out now, against the session open at the call.
        var path = session.MediaFiles.ThumbnailPath(contentHash, size);
        return Task.Run(async () =>
        {
            // Written to a file of its own and then moved into place, so a reader never sees
            // a half-written picture.
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            // A fresh name for each write, so two saves of the same thumbnail at once never share
            // a temporary file.
            var temp = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            await File.WriteAllBytesAsync(temp, image);
            // overwrite: true replaces an existing thumbnail, so the last move to finish wins.
            File.Move(temp, path, overwrite: true);
        });
    }

    /// <summary>
    /// Holds both texts as one immutable value, so an undo text is never paired with a redo text
    /// from a different state.
    /// </summary>
    private sealed record UndoSnapshot(string? Undo, string? Redo)
    {
        /// <summary>
        /// Used when no database is open; both texts then read null.
        /// </summary>
        public static UndoSnapshot None { get; } = new(null, null);
    }

    /// <summary>
    /// Replaced as a whole, never changed in place. Volatile makes each new snapshot visible to
    /// reads on other threads.
    /// </summary>
    private volatile UndoSnapshot _undoState = UndoSnapshot.None;

    public string? UndoDescription => _undoState.Undo;
    public string? RedoDescription => _undoState.Redo;

    public event EventHandler? UndoStateChanged;

    /// <summary>
    /// An empty undo stack gives null, which RevertAsync reports as Nothing. force is passed to the
    /// undo manager unchanged.
    /// </summary>
    public Task<UndoOutcome> UndoAsync(bool force = false) =>
        RevertAsync(undo => undo.CanUndo ? undo.Undo(force) : null);

    public Task<UndoOutcome> RedoAsync(bool force = false) =>
        RevertAsync(undo => undo.CanRedo ? undo.Redo(force) : null);

    private async Task<UndoOutcome> RevertAsync(Func<UndoManager, RevertResult?> revert)
    {
        // Stays Nothing when no database is open or there was nothing to revert.
        var outcome = UndoOutcome.Nothing;
        var renamed = false;
        await RunAsync(() =>
        {
            if (_session is null) return;
            // Runs inside the gate and on the thread pool, so it cannot overlap a change or a
            // switch.
            var result = revert(_session.Undo);
            // Applied gives Done; otherwise the outcome carries how many conflicts blocked it.
            if (result is not null)
                outcome = result.Applied ? UndoOutcome.Done : new UndoOutcome(false, result.Conflicts.Count);
            // An undone or redone rename changes the tree's name, which Current shows.
            var info = Info(_session);
            // Compared with Current as it was before the revert, so CurrentChanged fires only when
            // the info differs.
            renamed = info != Current;
            Current = info;
        });
        if (renamed) CurrentChanged?.Invoke(this, EventArgs.Empty);
        return outcome;
    }

    /// <summary>
    /// Called on the session's StateChanged, once right after an open, and with null when a session
    /// closes, which clears both texts.
    /// </summary>
    private void OnUndoChanged(UndoManager? undo)
    {
        // The texts are made into strings now, so readers get plain strings and never the
        // manager's own objects.
        _undoState = undo is null
            ? UndoSnapshot.None
            : new UndoSnapshot(undo.UndoDescription?.ToString(), undo.RedoDescription?.ToString());
        // Raised on the thread that changed the undo state, which may be the thread pool rather
        // than the screen thread.
        UndoStateChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// For changes and exports: reads return an empty answer when nothing is open, but these throw
    /// with the no-database message.
    /// </summary>
    private DatabaseSession RequireSession() =>
        _session ?? throw new InvalidOperationException(Texts.Databases.NoneOpen);

    /// <summary>
    /// The library's folder becomes the Id of each entry; ToLibrary hands it back in that same
    /// position.
    /// </summary>
    public IReadOnlyList<DeletedDatabaseInfo> ListDeleted() =>
        _library.ListDeleted().Select(d => new DeletedDatabaseInfo(d.Folder, d.OriginalPath, d.Name, d.DeletedAt)).ToList();

    public async Task<string> RestoreAsync(DeletedDatabaseInfo deleted)
    {
        // Filled with the path the library restored the database to. The restored database is not
        // opened.
        var path = "";
        await RunAsync(() => path = _library.Restore(ToLibrary(deleted)));
        return path;
    }

    public Task DeleteForeverAsync(DeletedDatabaseInfo deleted) =>
        RunAsync(() => _library.DeleteForever(ToLibrary(deleted)));

    /// <summary>A second folder that safety copies are copied to as well, or none. It is
    /// checked on every listing and copying rather than once, so a drive that has been
    /// unplugged leaves the listing without it instead of failing.</summary>
    public string? SecondBackupFolder { get; set; }

    public IReadOnlyList<DatabaseBackupInfo> ListBackups()
    {
        // No open tree means no tree id, so there are no backups to list.
        if (_session is not { } session) return [];
        // Errors while listing the local folder are not caught; only the second folder's IO and
        // access failures are.
        var here = _backups.List(session.TreeId).Select(ToInfo).ToList();
        if (SecondPlace() is not { } second) return here;

        // File names, not full paths, tell which copies both folders hold, ignoring case. A copy
        // found in both is listed once, as the local copy.
        var names = here.Select(backup => Path.GetFileName(backup.Path)).ToHashSet(StringComparer.OrdinalIgnoreCase);
        IEnumerable<DatabaseBackup> there;
        // A folder that disappears or cannot be read between the check and the listing leaves only
        // the local copies.
        try { there = second.List(session.TreeId); }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException) { there = []; }

        var found = new List<DatabaseBackupInfo>(here);
        // Copies found only in the second folder are marked InSecondPlace.
        found.AddRange(there.Where(backup => !names.Contains(Path.GetFileName(backup.Path)))
            .Select(backup => ToInfo(backup) with { InSecondPlace = true }));
        // Both folders merged, newest copy first.
        return [.. found.OrderByDescending(backup => backup.MadeAt)];
    }

    /// <summary>This device's backup folder for the open tree, for opening; none until the
    /// tree is open and its folder exists.</summary>
    public string? BackupsFolder =>
        _session is { } session && Directory.Exists(_backups.FolderOf(session.TreeId)) ? _backups.FolderOf(session.TreeId) : null;

    /// <summary>
    /// A new DatabaseBackups is built on each call; nothing about the second folder is kept between
    /// calls.
    /// </summary>
    private DatabaseBackups? SecondPlace() =>
        !string.IsNullOrWhiteSpace(SecondBackupFolder) && Directory.Exists(SecondBackupFolder)
            ? new DatabaseBackups(SecondBackupFolder)
            : null;

    /// <summary>Makes a safety copy - only when one is due, or whenever asked. A failed second
    /// copy is not a failed backup: the safety copy already exists and says what went wrong.</summary>
    public async Task<DatabaseBackupInfo?> BackUpAsync(bool onlyIfDue, int keep)
    {
        var session = _session;
        // && binds tighter than ||, so this reads: nothing open, or only-if-due and not yet due.
        // Whether one is due is judged from UTC now and the one-day BackupInterval.
        if (session is null || onlyIfDue && !_backups.IsDue(session.TreeId, DateTimeOffset.UtcNow, BackupInterval))
            return null;

        // The session makes the copy into this device's folder with the keep count. No gate is
        // taken.
        var backup = await Translate(() => session.BackUpAsync(_backups, keep));
        // With no second folder set, the local copy is the whole result.
        if (string.IsNullOrWhiteSpace(SecondBackupFolder))
            return ToInfo(backup);

        try
        {
            // A folder that is set but missing right now throws DirectoryNotFoundException, an
            // IOException, so it lands in the catch below like any other copy failure.
            var second = SecondPlace()
                ?? throw new DirectoryNotFoundException(Texts.Databases.SecondPlaceMissing(SecondBackupFolder));

            // CopyIn gets the backup, the tree id, the database's media store and the keep count,
            // and runs on the thread pool.
            await Task.Run(() => second.CopyIn(backup, session.TreeId, MediaStore.For(session.Path), keep));
            return ToInfo(backup);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            // The local backup still counts as made; CopyProblem carries the exception's message.
            return ToInfo(backup) with { CopyProblem = e.Message };
        }
    }

    /// <summary>How long the current database is left alone before the safety copy is taken
    /// again.</summary>
    private static readonly TimeSpan BackupInterval = TimeSpan.FromDays(1);

    /// <summary>Puts a backup back in place of the open database, keeping a copy of the live
    /// file first, and returns how many media files are still missing afterwards.</summary>
    public async Task<int> RestoreBackupAsync(DatabaseBackupInfo backup, int keep)
    {
        // The path is kept because the session is closed during the restore, and the file is
        // reopened by this path afterwards.
        var path = _session?.Path ?? throw new InvalidOperationException(Texts.Databases.NoneOpen);
        // The backups' media folder of this tree; after the restore it brings back media files
        // that the restored database refers to.
        string? copies = null;
        // Stays 0 when no media are recovered.
        var missing = 0;

        // The gate is taken here directly, because the live copy, the close and the restore must
        // run in one turn.
        await _gate.WaitAsync();
        try
        {
            // Checked again inside the gate, since a close could have happened while this call was
            // waiting.
            var session = RequireSession();
            copies = _backups.MediaFolderOf(session.TreeId);
            // The interface's info rebuilt as the backup library's own type.
            var chosen = new DatabaseBackup(backup.Path, backup.MadeAt, backup.Size, backup.BeforeRestore);

            // The live file is copied aside first, so that it too can be put back.
            await Translate(() => Task.Run(() =>
            {
                // Made before anything closes, with the keep count, the true flag and the chosen
                // backup's path.
                _backups.Create(session.Database, DateTimeOffset.UtcNow, keep, true, chosen.Path);
                // Closed before the file is overwritten and while the gate is held, so no change
                // can reach the old session once the restore begins.
                CloseCurrent();
                DatabaseBackups.Restore(chosen, path);
            }));
        }
        finally
        {
            _gate.Release();
        }

        // Reopened through OpenAsync, which takes the gate again. Between the release and the
        // reopen, Current is null, and one CurrentChanged is raised once the reopen finishes.
        await OpenAsync(path);
        var restored = RequireSession();
        if (copies is not null)
            await Translate(() => Task.Run(() => missing = restored.RecoverMedia(copies).Item2));
        return missing;
    }

    /// <summary>
    /// InSecondPlace and CopyProblem are filled in by callers with a with expression.
    /// </summary>
    private static DatabaseBackupInfo ToInfo(DatabaseBackup backup) =>
        new(backup.Path, backup.MadeAt, backup.Size, backup.BeforeRestore);

    /// <summary>Only ever one at a time: a second switch has to wait for the first to finish,
    /// and only one of them may end up open.</summary>
    private async Task<OpenDatabaseInfo> SwitchToAsync(Func<Task<DatabaseSession>> open)
    {
        // Decides whether CurrentChanged fires in finally. It is true when something was open
        // before, since that session is closed even if the new open fails, and it is set again
        // once the new session is open.
        var changed = false;
        DatabaseSession? opened = null;
        await _gate.WaitAsync();
        OpenDatabaseInfo info;
        try
        {
            changed = _session is not null;
            // The old session is closed, off the screen thread, before the new one is opened.
            await Task.Run(CloseCurrent);
            // If the open fails, no database is left open; the previous one is not reopened.
            var session = await Translate(open);

            // The handlers are attached before the session is published, so commits and undo
            // changes from this point on are all reported.
            session.Writer.Committed += (_, transaction) => DataChanged?.Invoke(this, Changed(transaction));
            session.Undo.StateChanged += (_, _) => OnUndoChanged(session.Undo);
            _session = session;
            Current = info = Info(session);
            // Called once by hand, so the new session's undo texts are reported before its first
            // change.
            OnUndoChanged(session.Undo);
            changed = true;
            opened = session;
        }
        finally
        {
            _gate.Release();
            if (changed) CurrentChanged?.Invoke(this, EventArgs.Empty);
        }

        // Told outside the gate, once the switch itself is finished.
        if (opened is not null) SessionOpened?.Invoke(opened);
        // Reached only when the try finished, so info has always been assigned here.
        return info;
    }

    /// <summary>
    /// Expects the gate to be held; each caller in this class holds it when it calls.
    /// </summary>
    private void CloseCurrent()
    {
        var closed = _session;
        // Noted before _session is cleared, so the undo texts are cleared only when something was
        // actually closed.
        var hadSearchState = closed is not null;
        // Cleared before SessionClosing is raised, so anything its handlers call finds no database
        // open.
        _session = null;
        Current = null;
        // Before the session is disposed, so whoever holds it can let go of it first.
        if (closed is not null) SessionClosing?.Invoke(closed);
        closed?.Dispose();
        if (hadSearchState) OnUndoChanged(null);
    }

    /// <summary>Runs a change one at a time, off the screen thread.</summary>
    private async Task RunAsync(Action action)
    {
        await _gate.WaitAsync();
        try
        {
            // Translate wraps the whole task, so a SqliteException thrown by the action reaches
            // the caller as InvalidOperationException with a message from DescribeSqlite.
            await Translate(() => Task.Run(action));
        }
        finally
        {
            _gate.Release();
        }
    }

    /// <summary>Raised before deleted rows are forgotten for good, so windows can stand down.</summary>
    public event Action<DatabaseSession, SyncPause>? Rewinding;

    /// <summary>Raised once a session has been opened and the switch is finished.</summary>
    public event Action<DatabaseSession>? SessionOpened;

    /// <summary>Raised before a session is closed, so whoever holds it can drop the
    /// reference.</summary>
    public event Action<DatabaseSession>? SessionClosing;

    /// <summary>Raised after deleted rows have been forgotten for good.</summary>
    public event Action<DatabaseSession>? Forgotten;

    /// <summary>
    /// Only SqliteException is converted. Cancellations and other failures pass through unchanged,
    /// and the original exception stays as InnerException.
    /// </summary>
    private static async Task Translate(Func<Task> action)
    {
        try { await action(); }
        catch (SqliteException ex) { throw new InvalidOperationException(DescribeSqlite(ex), ex); }
    }

    private static async Task<T> Translate<T>(Func<Task<T>> action)
    {
        try { return await action(); }
        catch (SqliteException ex) { throw new InvalidOperationException(DescribeSqlite(ex), ex); }
    }

    /// <summary>
    /// Error codes are matched as numbers: 5 and 6 give the in-use message, 8 read-only, 11 and 26
    /// damaged, 14 cannot-open. Any other code keeps SQLite's own message.
    /// </summary>
    internal static string DescribeSqlite(SqliteException ex) => ex.SqliteErrorCode switch
    {
        5 or 6 => Texts.Databases.InUse,
        8 => Texts.Databases.ReadOnly,
        11 or 26 => Texts.Databases.Damaged,
        14 => Texts.Databases.CannotOpen,
        _ => ex.Message,
    };

    /// <summary>
    /// Path, name and tree id. RevertAsync compares a fresh one with Current to tell whether the
    /// revert changed what Current shows.
    /// </summary>
    private static OpenDatabaseInfo Info(DatabaseSession session) =>
        new(session.Path, session.Name, session.TreeId);

    /// <summary>
    /// Id goes back in the library's folder position, where ListDeleted put it.
    /// </summary>
    private static DeletedDatabase ToLibrary(DeletedDatabaseInfo deleted) =>
        new(deleted.Id, deleted.OriginalPath, deleted.Name, deleted.DeletedAt);

    /// <summary>
    /// Both paths are made absolute first, so "trees/a.solnolio" and its full form count as the same
    /// file. Case is ignored, so "A.solnolio" and "a.solnolio" also match.
    /// </summary>
    internal static bool SamePath(string a, string b) =>
        string.Equals(Path.GetFullPath(a), Path.GetFullPath(b), StringComparison.OrdinalIgnoreCase);
}
