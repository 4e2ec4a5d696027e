using System.Threading.Tasks;
using System.IO;
using System.Runtime.InteropServices;
using Solnolio.Core;
using Solnolio.Core.Gedcom;
using Solnolio.Core.History;
using Solnolio.Core.Names;
using Solnolio.Core.Places;
using Solnolio.Core.Media;
using Solnolio.Core.OnlineSearches;
using Solnolio.Core.Records;
using Solnolio.Core.Website;
using Solnolio.Data.Changes;
using Solnolio.Data.Gedcom;
using Solnolio.Data.Media;
using Solnolio.Data.Records;
using Solnolio.Data.Relationships;
using Solnolio.Data.Search;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.Core.Localization;

namespace Solnolio.Data.Library;

/// <summary>
/// An open tree: its database, the copy of it held in memory while it is open,
/// and the writer that every change goes through.
/// </summary>
public sealed class DatabaseSession : System.IDisposable
{
    private readonly FamilyGraphUpdater _graph;
    private readonly PersonSearchUpdater _search;
    private readonly Lock _typeUsesLock = new();
    private IReadOnlyDictionary<string, int>? _typeUses;
    private long _typeUsesVersion;
    private DatabaseSession(FamilyDatabase database, ChangeWriter writer, UndoManager undo,
        FamilyGraphUpdater graph, Solnolio.Core.Places.Gazetteer places)
    {
        Database = database;
        Writer = writer;
        Undo = undo;
        _graph = graph;
        Places = places;
        _search = PersonSearchUpdater.Start(database, writer);
        // Any committed change that touches an event row drops the cached counts of event-type
        // uses and bumps their version. A read of those counts that is still running when this
        // happens then knows not to store its result (see ReadEventTypeUses).
        Writer.Committed += (_, committed) =>
        {
            if (committed.Changes.Any(c => c.EntityType == "event"))
                lock (_typeUsesLock) { _typeUses = null; _typeUsesVersion++; }
        };
    }

    /// <summary>The built-in gazetteer the tree's places are linked against.</summary>
    public Solnolio.Core.Places.Gazetteer Places { get; }

    /// <summary>The file this open copy is of.</summary>
    public FamilyDatabase Database { get; }

    /// <summary>The only way anything is ever changed (see <see cref="ChangeWriter"/>).</summary>
    public ChangeWriter Writer { get; }

    /// <summary>Undo and redo (see <see cref="UndoManager"/>).</summary>
    public UndoManager Undo { get; }

    /// <summary>The people and how they link; kept up to date as changes are committed.</summary>
    public global::Solnolio.Graph.FamilyGraph Graph => _graph.Graph;

    /// <summary>The tree's file.</summary>
    public string Path => Database.Path;

    /// <summary>The tree's own identity.</summary>
    public Guid TreeId => Database.TreeId;

    /// <summary>The tree's name, as the tree itself keeps it.</summary>
    public string Name => ReadName() ?? System.IO.Path.GetFileNameWithoutExtension(Path);

    /// <summary>Opens one of the program's trees and starts keeping a living copy of it.</summary>
    public static async Task<DatabaseSession> OpenAsync(string path, Guid deviceId,
        string? deviceName = null, CancellationToken cancellationToken = default)
    {
        (FamilyDatabase database, ChangeWriter writer) = await Task.Run(() =>
        {
            // Opening the file and building the writer are blocking calls, so they run on a pool
            // thread to keep the caller's thread free.
            var database = FamilyDatabase.Open(path);
            return (database, new ChangeWriter(database, deviceId,
                deviceName: deviceName ?? Environment.MachineName, platform: "windows"));
        }, cancellationToken).ConfigureAwait(false);
        // Everything after the writer exists is guarded, so a failure while loading the graph or
        // gazetteer still disposes the writer before the exception goes on.
        try
        {
            // The built-in gazetteer starts loading before the graph is built, so the two run at
            // once. It is awaited only after the graph is ready.
            Task<Solnolio.Core.Places.Gazetteer> places = Solnolio.Core.Places.Gazetteer.BuiltInAsync();
            var graph = await FamilyGraphUpdater.StartAsync(database, writer, cancellationToken).ConfigureAwait(false);
            Solnolio.Core.Places.Gazetteer built = await places.ConfigureAwait(false);
            // The first gazetteer loaded in the process becomes the one shown for place display.
            // Later sessions keep that one rather than replacing it.
            Solnolio.Data.Records.PlaceDisplay.Places ??= built;
            return new DatabaseSession(database, writer, new UndoManager(writer), graph, built);
        }
        catch
        {
            // Only the writer is disposed here; the database it was given is not closed
            // separately.
            writer.Dispose();
            throw;
        }
    }

    /// <summary>Creates a new, empty tree file and opens it.</summary>
    public static async Task<DatabaseSession> CreateAsync(string path, string name, Guid deviceId,
        string? deviceName = null, CancellationToken cancellationToken = default)
    {
        // This refuses to open an existing file as if it were new, so an existing tree is never
        // given a second "created" entry or a new name.
        if (File.Exists(path))
            throw new IOException(Texts.Databases.FileExists(path));
        DatabaseSession session = await OpenAsync(path, deviceId, deviceName, cancellationToken).ConfigureAwait(false);
        // The name is stored as a System change, so it goes through the same recorded change log
        // as every user edit.
        session.Writer.Execute(Texts.History.CreatedDatabase(name), builder =>
            builder.InsertWithKey("db_info", "name", new Dictionary<string, object?> { ["value"] = name.Trim() }),
            TxnKind.System);
        return session;
    }

    /// <summary>
    /// Creates a new tree file that is the contents of a GEDCOM file, and opens
    /// it (<see cref="GedcomImporter.Import"/>). The import runs on a background
    /// thread; media the GEDCOM file refers to are copied into the tree's media
    /// folder first when <paramref name="gedcomPath"/> is given.
    /// </summary>
    public static async Task<(DatabaseSession Session, GedcomImportReport Report)> CreateFromGedcomAsync(
        string path, string name, Guid deviceId, GedcomDocument document, Phrase description,
        IProgress<double>? progress = null, CancellationToken cancellationToken = default,
        string? gedcomPath = null, string? deviceName = null)
    {
        // The existence check comes before anything is written. The cleanup in the catch below
        // deletes the file at this path, so it must never be someone else's existing tree.
        if (File.Exists(path))
            throw new IOException(Texts.Databases.FileExists(path));
        var places = await Solnolio.Core.Places.Gazetteer.BuiltInAsync().ConfigureAwait(false);
        string mediaFolder = DatabaseLibrary.MediaFolder(path);
        // This notes whether the media folder existed before the import. On failure only a folder
        // this import created is deleted, so media already there are never removed.
        bool newFolder = !Directory.Exists(mediaFolder);
        GedcomImportReport report;
        try
        {
            report = await Task.Run(() =>
            {
                var database = FamilyDatabase.Open(path);
                // This writer belongs to the import alone and is disposed when the import ends.
                // The session opened afterwards gets a writer of its own.
                using var writer = new ChangeWriter(database, deviceId,
                    deviceName: deviceName ?? Environment.MachineName, platform: "windows");
                writer.Execute(Texts.History.CreatedDatabase(name), builder =>
                    builder.InsertWithKey("db_info", "name", new Dictionary<string, object?> { ["value"] = name.Trim() }),
                    TxnKind.System);
                // Media copying is given the first half of the progress range, from 0 to 0.5, but
                // only when a GEDCOM path is known to resolve relative media paths against.
                GedcomMediaFiles? media = gedcomPath is null ? null
                    : GedcomMediaFiles.CopyIn(document, gedcomPath, new MediaStore(mediaFolder),
                        Part(progress, 0, 0.5), cancellationToken);
                // Reading takes the second half of the range only when copying actually found or
                // missed any file. Otherwise the import reports across the whole 0 to 1 range, so
                // the bar does not sit at 0.5 with nothing done.
                IProgress<double>? reading = media is not null && (media.Found > 0 || media.Missing > 0)
                    ? Part(progress, 0.5, 1) : progress;
                return GedcomImporter.Import(document, writer, description, reading, cancellationToken, places, media);
            }, cancellationToken).ConfigureAwait(false);
        }
        catch
        {
            // A failed import is a half-built tree or none at all: remove the
            // file, the pool connections keeping a deleted file alive, and
            // whatever this import put in the tree's own media folder.
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            // The WAL and shared-memory side files go too. Otherwise a later tree created at the
            // same path could pick up a stale log.
            foreach (string file in new[] { path, path + "-wal", path + "-shm" }.Where(File.Exists))
                File.Delete(file);
            if (newFolder && Directory.Exists(mediaFolder))
                Directory.Delete(mediaFolder, recursive: true);
            throw;
        }
        // The import wrote through its own writer; the tree is now opened again
        // for editing.
        DatabaseSession session = await OpenAsync(path, deviceId, deviceName, cancellationToken: cancellationToken).ConfigureAwait(false);
        return (session, report);
    }

    /// <summary>
    /// A progress that reports into the <paramref name="from"/>–<paramref name="to"/>
    /// part of a whole 0–1 range, or none if there is no whole one.
    /// </summary>
    private static IProgress<double>? Part(IProgress<double>? whole, double from, double to) =>
        whole is null ? null : new PartProgress(whole, from, to);

    /// <summary>
    /// Unpacks a tree and its media, written by <see cref="ExportTreePackage"/>,
    /// into a new file and opens it.
    /// </summary>
    public static async Task<(DatabaseSession Session, TreePackageOpened Result)> CreateFromPackageAsync(
        string packagePath, string path, Guid deviceId, Func<Guid, bool> isTaken,
        IProgress<double>? progress = null, CancellationToken cancellationToken = default)
    {
        TreePackageOpened result = await Task.Run(
            () => TreePackage.Extract(packagePath, path, isTaken, progress, cancellationToken), cancellationToken).ConfigureAwait(false);
        // Extraction has already written the file and media by this point, so a failure to open
        // must undo both.
        try
        {
            return (await OpenAsync(path, deviceId, cancellationToken: cancellationToken)
                .ConfigureAwait(false), result);
        }
        catch
        {
            // A file that will not open is no success: remove the file and
            // whatever its media folder holds (TreePackage.Extract).
            TreePackage.Remove(path, DatabaseLibrary.MediaFolder(path));
            throw;
        }
    }

#region Package
    /// <summary>
    /// This tree and its media as one file (<see cref="TreePackage"/>).
    /// </summary>
    public TreePackageWritten ExportTreePackage(string path, string programVersion,
        IProgress<double>? progress = null, CancellationToken cancellationToken = default) =>
        TreePackage.Write(Database, Name, MediaFiles, path, DateTimeOffset.UtcNow,
            programVersion, progress, cancellationToken);
#endregion

#region Website
    /// <summary>Writes the tree out as a website (<see cref="Solnolio.Data.Website.WebsiteExporter"/>).</summary>
    public WebsiteExportResult ExportWebsite(WebsiteOptions options, string parentFolder,
        Solnolio.Data.Website.IWebsiteWords words, Solnolio.Data.Website.IWebsitePictures pictures,
        string programVersion, IProgress<double>? progress = null,
        CancellationToken cancellationToken = default) =>
        Solnolio.Data.Website.WebsiteExporter.Export(Database, Graph, MediaFiles, options, parentFolder,
            words, pictures, DateTimeOffset.Now, programVersion, progress, cancellationToken);
    #endregion

#region General
    /// <summary>Changes the name the tree itself keeps of itself.</summary>
    public void Rename(string name)
    {
        // The name is trimmed before comparing, so "Smith " and "Smith" count as the same name and
        // no empty change is recorded.
        name = name.Trim();
        // An empty name, or one equal to the current name, records nothing. The current name falls
        // back to the file name when none is stored, so renaming to the file name is also a no-op.
        if (name.Length == 0 || name == Name)
            return;
        Writer.Execute(Texts.DatabaseHistory.Renamed(name), builder =>
        {
            // The db_info name row may be missing, for instance in a tree that never had one, so
            // it is inserted or updated as needed.
            if (builder.Get("db_info", "name") is null)
                builder.InsertWithKey("db_info", "name", new Dictionary<string, object?> { ["value"] = name });
            else
                builder.Update("db_info", "name", "value", name);
        });
    }

    /// <summary>Counts of what the tree holds (see <see cref="DatabaseStats"/>).</summary>
    public DatabaseStats ReadStats()
    {
        using SqliteConnection connection = Database.OpenConnection();
        // Only live rows count. Soft-deleted rows (deleted_at set) stay in the tables until
        // forgotten, and organizations are left out of the person count.
        return new DatabaseStats(
            Count(connection, "SELECT count(*) FROM person WHERE kind = 'person' AND deleted_at IS NULL;"),
            Count(connection, "SELECT count(*) FROM couple WHERE deleted_at IS NULL;"),
            Count(connection, "SELECT count(*) FROM event WHERE deleted_at IS NULL;"),
            Count(connection, "SELECT count(*) FROM source WHERE deleted_at IS NULL;"),
            Count(connection, "SELECT count(*) FROM place WHERE deleted_at IS NULL;"));
    }
    #endregion

    #region Statistics
    /// <summary>
    /// The numbers shown by the Statistics page, computed from the database
    /// (<see cref="StatisticsReader.Read"/>).
    /// </summary>
    public Solnolio.Core.Statistics.TreeStatistics ReadStatistics(DateTimeOffset now,
        CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return StatisticsReader.Read(connection, Graph, Path, now, cancellationToken);
    }
    #endregion

    #region Tree
    /// <summary>The people and how they link, gathered the way the tree view draws them (<see cref="TreeDetailsReader"/>).</summary>
    public TreeDetails ReadTreeDetails(TreeDetailsRequest request,
        CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return TreeDetailsReader.Read(connection, Graph, request, cancellationToken);
    }
    #endregion

    #region People
    /// <summary>One person, as the program's working copy of them (<see cref="PersonRecordReader"/>).</summary>
    public PersonRecord? ReadPerson(Guid personId, CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return PersonRecordReader.Read(connection, personId, cancellationToken);
    }

    /// <summary>
    /// The kinds of event there are (<see cref="EventEditor.ReadTypes"/>).
    /// </summary>
    public IReadOnlyList<EventTypeRecord> ReadEventTypes()
    {
        using SqliteConnection connection = Database.OpenConnection();
        return EventEditor.ReadTypes(connection);
    }

    /// <summary>How many uses this tree has of each kind of event, keyed by type (<see cref="EventEditor.ReadTypeUses"/>).</summary>
    public IReadOnlyDictionary<string, int> ReadEventTypeUses()
    {
        long version;
        // The version is taken under the lock before the database is read. If a commit touching
        // events lands while the query runs, the version moves on and the stale counts are
        // returned to this caller but never cached.
        lock (_typeUsesLock) { if (_typeUses is { } cached) return cached; version = _typeUsesVersion; }
        IReadOnlyDictionary<string, int> counts;
        // The query runs outside the lock, so a slow count never blocks the commit handler that
        // clears the cache.
        using (SqliteConnection connection = Database.OpenConnection())
            counts = EventEditor.ReadTypeUses(connection);
        // The counts are cached only when no event commit came in between. Otherwise the next call
        // queries again and picks up the newer numbers.
        lock (_typeUsesLock) { if (version == _typeUsesVersion) _typeUses = counts; }
        return counts;
    }

    /// <summary>
    /// The vital events of the given people (<see cref="VitalEventReader.Read"/>).
    /// </summary>
    public IReadOnlyList<VitalEventRecord> ReadVitalEvents(
        IReadOnlyCollection<Guid> persons, CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return VitalEventReader.Read(connection, persons, cancellationToken);
    }

    /// <summary>Where each of these events happened, where one is linked to a place (<see cref="EventLocationReader.Read"/>).</summary>
    public IReadOnlyDictionary<Guid, EventLocation> ReadEventLocations(
        IReadOnlyCollection<Guid> events, CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return EventLocationReader.Read(connection, events, cancellationToken);
    }

    /// <summary>The kinds of role a person can have in an event (<see cref="EventEditor.ReadRoles"/>).</summary>
    public IReadOnlyList<RoleTypeRecord> ReadRoles()
    {
        using SqliteConnection connection = Database.OpenConnection();
        return EventEditor.ReadRoles(connection);
    }

    /// <summary>Who an event is about (<see cref="EventEditor.ReadParticipants"/>).</summary>
    public IReadOnlyList<EventParticipantRecord> ReadEventParticipants(Guid eventId)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return EventEditor.ReadParticipants(connection, eventId);
    }

    /// <summary>
    /// Adds a name to a person (<see cref="NameEditor.Add"/>).
    /// </summary>
    public Guid AddName(Guid personId, NameInput input, Phrase description)
    {
        // The id is set inside the change callback. It stays Guid.Empty only if the callback never
        // runs.
        Guid id = Guid.Empty;
        Writer.Execute(description, builder => id = NameEditor.Add(builder, personId, input));
        return id;
    }

    /// <summary>Changes a name of a person (<see cref="NameEditor.Update"/>).</summary>
    public void UpdateName(Guid nameId, NameInput input, Phrase description) =>
        Writer.Execute(description, builder => NameEditor.Update(builder, nameId, input));

    /// <summary>Removes a name (<see cref="NameEditor.Delete"/>).</summary>
    public void DeleteName(Guid nameId, Phrase description) =>
        Writer.Execute(description, builder => NameEditor.Delete(builder, nameId));
    #endregion

    #region Own
    /// <summary>
    /// The events the user has written down themself
    /// (<see cref="HistoricalEventEditor.Read"/>).
    /// </summary>
    public IReadOnlyList<OwnHistoricalEvent> ReadHistoricalEvents(
        CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return HistoricalEventEditor.Read(connection, cancellationToken);
    }

    /// <summary>
    /// Adds an event the user has written down themself
    /// (<see cref="HistoricalEventEditor.Add"/>).
    /// </summary>
    public Guid AddHistoricalEvent(OwnHistoricalEventInput input, Phrase description)
    {
        // Places are passed in so the editor can link the event's place against the gazetteer.
        Guid id = Guid.Empty;
        Writer.Execute(description,
            builder => id = HistoricalEventEditor.Add(builder, input, Places));
        return id;
    }

    /// <summary>Changes an event the user has written down themself (<see cref="HistoricalEventEditor.Update"/>).</summary>
    public void UpdateHistoricalEvent(Guid id, OwnHistoricalEventInput input,
        Phrase description) =>
        Writer.Execute(description,
            builder => HistoricalEventEditor.Update(builder, id, input, Places));

    /// <summary>Removes an event the user has written down themself (<see cref="HistoricalEventEditor.Delete"/>).</summary>
    public void DeleteHistoricalEvent(Guid id, Phrase description) =>
        Writer.Execute(description,
            builder => HistoricalEventEditor.Delete(builder, id));
    #endregion

    #region OnlineSearches
    /// <summary>
    /// The tree's online searches (<see cref="OnlineSearchEditor.ReadAll"/>).
    /// </summary>
    public IReadOnlyList<OnlineSearch> ReadOnlineSearches(CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return OnlineSearchEditor.ReadAll(connection, cancellationToken);
    }

    /// <summary>Saves a search, adding it or changing an existing one (<see cref="OnlineSearchEditor.Save"/>).</summary>
    public void SaveOnlineSearch(OnlineSearch? existing, OnlineSearchInput input,
        Phrase description) =>
        Writer.Execute(description, builder => OnlineSearchEditor.Save(builder, existing, input));

    /// <summary>Hides or reveals a search (<see cref="OnlineSearchEditor.SetHidden"/>).</summary>
    public void SetOnlineSearchHidden(OnlineSearch search, bool hidden,
        Phrase description) =>
        Writer.Execute(description, builder => OnlineSearchEditor.SetHidden(builder, search, hidden));

    /// <summary>Sets whether a shipped search follows the program's version of it (<see cref="OnlineSearchEditor.FollowShipped"/>).</summary>
    public void FollowShippedOnlineSearch(Guid id, bool takeShipped, Phrase description) =>
        Writer.Execute(description, builder => OnlineSearchEditor.FollowShipped(builder, id, takeShipped));

    /// <summary>Deletes a search (<see cref="OnlineSearchEditor.Delete"/>).</summary>
    public void DeleteOnlineSearch(Guid id, Phrase description) =>
        Writer.Execute(description, builder => OnlineSearchEditor.Delete(builder, id));
    #endregion

    #region Tags
    /// <summary>
    /// The tree's tags (<see cref="TagEditor.Read"/>).
    /// </summary>
    public IReadOnlyList<TagRecord> ReadTags(CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return TagEditor.Read(connection, cancellationToken);
    }

    /// <summary>Attaches an existing tag to a thing (<see cref="TagEditor.Attach"/>).</summary>
    public void AddTag(string entityType, Guid entityId, Guid tagId, Phrase description) =>
        Writer.Execute(description,
            builder => TagEditor.Attach(builder, entityType, entityId, tagId));

    /// <summary>Adds a new tag and attaches it to the thing (<see cref="TagEditor.AttachNew"/>).</summary>
    public Guid AddNewTag(string entityType, Guid entityId, string name, string? color,
        Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description,
            builder => id = TagEditor.AttachNew(builder, entityType, entityId, name, color));
        return id;
    }

    /// <summary>Detaches a tag from a thing (<see cref="TagEditor.Detach"/>).</summary>
    public void RemoveTag(string entityType, Guid entityId, Guid tagId, Phrase description) =>
        Writer.Execute(description,
            builder => TagEditor.Detach(builder, entityType, entityId, tagId));

    /// <summary>Changes a tag's name and colour (<see cref="TagEditor.Update"/>).</summary>
    public void UpdateTag(Guid tagId, string name, string? color, Phrase description) =>
        Writer.Execute(description,
            builder => TagEditor.Update(builder, tagId, name, color));

    /// <summary>Where the tags are used (<see cref="TagEditor.ReadUses"/>).</summary>
    public IReadOnlyList<TagUse> ReadTagUses(CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return TagEditor.ReadUses(connection, cancellationToken);
    }

    /// <summary>Adds a new tag without attaching it to anything (<see cref="TagEditor.Add"/>).</summary>
    public Guid CreateTag(string name, string? color, Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description, builder => id = TagEditor.Add(builder, name, color));
        return id;
    }

    /// <summary>Merges one tag into another (<see cref="TagEditor.Merge"/>).</summary>
    public void MergeTags(Guid fromId, Guid intoId, Phrase description) =>
        Writer.Execute(description, builder => TagEditor.Merge(builder, fromId, intoId));

    /// <summary>Deletes a tag (<see cref="TagEditor.Delete"/>).</summary>
    public void DeleteTag(Guid tagId, Phrase description) =>
        Writer.Execute(description, builder => TagEditor.Delete(builder, tagId));
    #endregion

    #region General
    /// <summary>Records an event that happened to a person (<see cref="EventEditor.Add"/>).</summary>
    public Guid AddEvent(Guid personId, EventInput input, Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description, builder => id = EventEditor.Add(builder, personId, input, Places));
        return id;
    }

    /// <summary>Changes an event of a person (<see cref="EventEditor.Update"/>).</summary>
    public void UpdateEvent(Guid personId, Guid eventId, EventInput input,
        Phrase description) =>
        Writer.Execute(description, builder => EventEditor.Update(builder, personId, eventId, input, Places));

    /// <summary>Removes an event (<see cref="EventEditor.Delete"/>).</summary>
    public void DeleteEvent(Guid personId, Guid eventId, Phrase description) =>
        Writer.Execute(description, builder => EventEditor.Delete(builder, personId, eventId));
    #endregion

    #region Records
    /// <summary>Adds a person who is not yet linked to anyone (<see cref="PersonEditor.Add"/>).</summary>
    public Guid AddPerson(PersonInput input, Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description, builder => id = PersonEditor.Add(builder, input, Places));
        return id;
    }

    /// <summary>Changes what a person is (<see cref="PersonEditor.Update"/>).</summary>
    public void UpdatePerson(Guid personId, PersonUpdate update, Phrase description) =>
        Writer.Execute(description, builder => PersonEditor.Update(builder, personId, update));

    /// <summary>Deletes a person, or an organization, and goes with every link (<see cref="PersonEditor.Delete"/>).</summary>
    public void DeletePerson(Guid personId, Phrase description) =>
        Writer.Execute(description, builder => PersonEditor.Delete(builder, personId));

    /// <summary>Deletes several people in one go, and goes with every link each has (<see cref="PersonEditor.Delete"/>).</summary>
    public void DeletePersons(IReadOnlyCollection<Guid> personIds, Phrase description) =>
        Writer.Execute(description, builder =>
        {
            // All deletions go into one change, so one undo brings back every person in the batch.
            foreach (Guid id in personIds)
                PersonEditor.Delete(builder, id);
        });
    #endregion

    #region Notes
    public Guid AddNote(Guid personId, NoteInput input, Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description, builder => id = NoteEditor.Add(builder, "person", personId, input));
        return id;
    }

    public void UpdateNote(Guid personId, Guid noteId, NoteInput input, Phrase description) =>
        Writer.Execute(description, builder => NoteEditor.Update(builder, "person", personId, noteId, input));

    public void DeleteNote(Guid personId, Guid noteId, Phrase description) =>
        Writer.Execute(description, builder => NoteEditor.Delete(builder, "person", personId, noteId));

    /// <summary>A note on anything notes are kept on (<see cref="NoteEditor.Add"/>).</summary>
    public Guid AddNote(string entityType, Guid entityId, NoteInput input, Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description, builder => id = NoteEditor.Add(builder, entityType, entityId, input));
        return id;
    }

    public void UpdateNote(string entityType, Guid entityId, Guid noteId, NoteInput input, Phrase description) =>
        Writer.Execute(description, builder => NoteEditor.Update(builder, entityType, entityId, noteId, input));

    public void DeleteNote(string entityType, Guid entityId, Guid noteId, Phrase description) =>
        Writer.Execute(description, builder => NoteEditor.Delete(builder, entityType, entityId, noteId));
    #endregion

    #region Tasks
    /// <summary>A note on a research task (<see cref="NoteEditor.AddForTask"/>).</summary>
    public Guid AddTaskNote(Guid taskId, NoteInput input, Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description, builder => id = NoteEditor.AddForTask(builder, taskId, input));
        return id;
    }

    /// <summary>Another note with the same content, on a research task (<see cref="NoteEditor.CopyToTask"/>).</summary>
    public Guid CopyNoteToTask(Guid noteId, Guid taskId, Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description, builder => id = NoteEditor.CopyToTask(builder, noteId, taskId));
        return id;
    }
    #endregion

    #region Tasks
    /// <summary>
    /// The research tasks (<see cref="ResearchTaskReader.ReadAll"/>).
    /// </summary>
    public ResearchTaskCatalog ReadResearchTasks(CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return ResearchTaskReader.ReadAll(connection, cancellationToken);
    }

    /// <summary>
    /// One research task (<see cref="ResearchTaskReader.ReadOne"/>),
    /// <see langword="null"/> if it is not there.
    /// </summary>
    public ResearchTaskCatalog? ReadResearchTask(Guid taskId, CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return ResearchTaskReader.ReadOne(connection, taskId, cancellationToken);
    }

    /// <summary>
    /// What is known of each of the given people for research
    /// (<see cref="ResearchFactsReader.Read"/>).
    /// </summary>
    public IReadOnlyList<ResearchFacts> ReadResearchFacts(IReadOnlyCollection<Guid> persons, CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return ResearchFactsReader.Read(connection, Graph, persons, cancellationToken);
    }

    /// <summary>
    /// A task for a person about a missing goal (<see cref="ResearchTaskEditor.AddForGap"/>).
    /// </summary>
    public Guid AddResearchGapTask(Guid personId, string goalKey, ResearchTaskInput input, Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description, builder => id =
            ResearchTaskEditor.AddForGap(builder, personId, goalKey, input));
        return id;
    }

    /// <summary>
    /// A task of its own (<see cref="ResearchTaskEditor.Add"/>).
    /// </summary>
    public Guid AddResearchTask(ResearchTaskInput input, Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description, builder => id = ResearchTaskEditor.Add(builder, input));
        return id;
    }

    /// <summary>
    /// Changes a task (<see cref="ResearchTaskEditor.Update"/>).
    /// </summary>
    public void UpdateResearchTask(Guid taskId, ResearchTaskInput input, Phrase description) =>
        Writer.Execute(description, builder => ResearchTaskEditor.Update(builder, taskId, input));

    /// <summary>Sets a task's status (<see cref="ResearchTaskEditor.SetStatus"/>).</summary>
    public void SetResearchTaskStatus(Guid taskId, string status, Phrase description) =>
        Writer.Execute(description, builder => ResearchTaskEditor.SetStatus(builder, taskId, status));

    /// <summary>Deletes a task, as one change (<see cref="ResearchTaskEditor.Delete"/>).</summary>
    public void DeleteResearchTask(Guid taskId, Phrase description) =>
        Writer.Execute(description, builder => ResearchTaskEditor.Delete(builder, taskId));
    #endregion

    #region Records
    /// <summary>
    /// Possible duplicates in the tree (<see cref="DuplicateReader.Read"/>).
    /// </summary>
    public DuplicateReport ReadDuplicates(CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return DuplicateReader.Read(connection, Graph, cancellationToken);
    }
    #endregion

    #region General
    /// <summary>
    /// The database's own condition (<see cref="DatabaseChecker.Run"/>), with
    /// the tree's media folder — so that the media files in the database can be
    /// checked against the ones on disk.
    /// </summary>
    public DatabaseCheckReport CheckDatabase(bool checkMediaContent,
        IProgress<double>? progress = null, CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return DatabaseChecker.Run(connection, MediaStore.For(Path), checkMediaContent, progress,
            cancellationToken);
    }

    /// <summary>
    /// Repairs what the database check can repair (<see cref="DatabaseRepair"/>),
    /// as one entry in the history, then adds media files missing from the
    /// registry. Returns how many things were done.
    /// </summary>
    public int RepairDatabase(Phrase description)
    {
        DatabaseRepairPlan plan;
        using (SqliteConnection connection = Database.OpenConnection())
            plan = DatabaseRepair.Plan(connection);
        // An empty plan records no history entry. The registry pass still runs either way.
        if (plan.Count > 0)
            Writer.Execute(description, builder => DatabaseRepair.Apply(builder, plan));
        using SqliteConnection connection2 = Database.OpenConnection();
        // Missing media files are added to the registry outside the change writer, so that part is
        // not in the undo history. The count returned adds both parts.
        return plan.Count + DatabaseRepair.AddMissingToRegistry(connection2);
    }

    /// <summary>Looks for the tree's media files in a folder (<see cref="DatabaseRepair.LocateMediaFiles"/>).</summary>
    public int LocateMediaFiles(string folder, IProgress<double>? progress = null, CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return DatabaseRepair.LocateMediaFiles(connection, MediaStore.For(Path), folder, progress, cancellationToken);
    }

    /// <summary>
    /// Records that nothing uses (<see cref="UnusedReader.Read"/>).
    /// </summary>
    public IReadOnlyList<UnusedRecord> ReadUnused(CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return UnusedReader.Read(connection, cancellationToken);
    }

    /// <summary>Removes what <see cref="ReadUnused"/> found, one change (<see cref="UnusedReader.Delete"/>).</summary>
    public void DeleteUnused(IReadOnlyList<UnusedRecord> records, Phrase description) =>
        Writer.Execute(description,
            builder => UnusedReader.Delete(builder, records));

    /// <summary>The surnames of live people that are several spellings of one another (<see cref="SurnameVariants"/>).</summary>
    public IReadOnlyList<SurnameGroup> ReadSurnameVariants(CancellationToken cancellationToken = default)
    {
        // The surnames are read first and the connection is closed before grouping, so the
        // grouping, which can take time, holds no database resources.
        List<(Guid Person, string Surname)> names;
        using (SqliteConnection connection = Database.OpenConnection())
        using (SqliteTransaction transaction = connection.BeginTransaction(deferred: true))
        {
            names = new List<(Guid, string)>();
            TreeDetailsReader.Query(connection, transaction, cancellationToken,
                "SELECT n.person_id, n.surname FROM person_name n\n" +
                "JOIN person p ON p.id = n.person_id AND p.kind = 'person' AND p.deleted_at IS NULL\n" +
                "WHERE n.deleted_at IS NULL AND n.surname IS NOT NULL;",
                r => names.Add((Ids.FromBytes((byte[])r.GetValue(0)), r.GetString(1))));
            transaction.Commit();
        }
        return SurnameVariants.Group(names, cancellationToken);
    }
    #endregion

    #region Cleanup
    /// <summary>The tree's files on disk (<see cref="StorageCleanup.Read"/>).</summary>
    public StorageReport ReadStorage(CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return StorageCleanup.Read(connection, MediaStore.For(Path), Path, cancellationToken);
    }

    /// <summary>Removes media files (<see cref="StorageCleanup.Remove"/>).</summary>
    public int RemoveMediaFiles(IReadOnlyList<string> paths, bool includeOfDeletedItems)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return StorageCleanup.Remove(connection, MediaStore.For(Path), paths, includeOfDeletedItems);
    }

    /// <summary>Copies media back from a copy folder (<see cref="DatabaseBackups.RecoverMedia"/>).</summary>
    public (int Copied, int Missing) RecoverMedia(string copyFolder, CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return DatabaseBackups.RecoverMedia(connection, MediaStore.For(Path), copyFolder, cancellationToken);
    }

    /// <summary>Reclaims what deleted rows took (<see cref="StorageCleanup.Compact"/>).</summary>
    public void Compact()
    {
        using SqliteConnection connection = Database.OpenConnection();
        StorageCleanup.Compact(connection);
    }

    #region Deletions
    /// <summary>
    /// The deletions that are still recorded, to be forgotten
    /// (<see cref="ChangeWriter.ReadDeletions"/>).
    /// </summary>
    public IReadOnlyList<DeletedChange> ReadDeletions(CancellationToken cancellationToken = default)
        => Writer.ReadDeletions(cancellationToken);

    /// <summary>
    /// Forgets them for good (<see cref="ChangeWriter.Forget"/>). The undo
    /// history is cleared too, then the file is compacted and its log written
    /// out.
    /// </summary>
    public ForgetResult Forget(IReadOnlyCollection<Guid> deletions, Phrase description)
    {
        // Forgotten deletions cannot be brought back, so undo entries that might refer to them are
        // cleared straight afterwards.
        ForgetResult result = Writer.Forget(deletions, description,
            Texts.ToolsHistory.RemovedPerson, Texts.ToolsHistory.RemovedRecord);
        Undo.Clear();
        using (SqliteConnection connection = Database.OpenConnection())
        {
            // Compacting reclaims the space the forgotten rows took. The truncating checkpoint
            // then folds the WAL into the main file and empties it, so the removed data is left in
            // neither file.
            StorageCleanup.Compact(connection);
            using SqliteCommand command = connection.CreateCommand();
            command.CommandText = "PRAGMA wal_checkpoint(TRUNCATE);";
            command.ExecuteNonQuery();
            return result;
        }
    }
    #endregion

    #region Records
    /// <summary>
    /// What in the tree needs looking at (<see cref="ProblemReader.Read"/>).
    /// </summary>
    public IReadOnlyList<Problem> ReadProblems(CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return ProblemReader.Read(connection, Graph, cancellationToken);
    }

    /// <summary>
    /// The living check against <paramref name="today"/>
    /// (<see cref="LivingCheckReader.Read"/>).
    /// </summary>
    public IReadOnlyList<LivingFinding> ReadLivingCheck(int today,
        CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return LivingCheckReader.Read(connection, Graph, today, cancellationToken);
    }

    /// <summary>
    /// Marks the given people living or not, in one change, and nobody else
    /// (<see cref="PersonEditor.SetLiving"/>).
    /// </summary>
    public void SetLiving(IReadOnlyDictionary<Guid, bool?> living, Phrase description) =>
        Writer.Execute(description, builder =>
        {
            foreach ((Guid person, bool? isLiving) in living)
                PersonEditor.SetLiving(builder, person, isLiving);
        });

    /// <summary>
    /// Marks a person private or not (<see cref="PersonEditor.SetPrivate"/>).
    /// </summary>
    public void SetPrivate(Guid personId, bool isPrivate, Phrase description) =>
        Writer.Execute(description,
            builder => PersonEditor.SetPrivate(builder, personId, isPrivate));

    /// <summary>
    /// Locks or unlocks a person (<see cref="PersonEditor.SetLocked"/>).
    /// </summary>
    public void SetLocked(Guid personId, bool locked, Phrase description) =>
        Writer.Execute(description,
            builder => PersonEditor.SetLocked(builder, personId, locked));

    /// <summary>Fixes what <see cref="ReadProblems"/> found, one change (<see cref="ProblemFixer.Apply"/>).</summary>
    public void FixProblems(IReadOnlyList<ProblemFix> fixes, Phrase description) =>
        Writer.Execute(description,
            builder => ProblemFixer.Apply(builder, fixes));
    #endregion

    #region Tree
    /// <summary>
    /// The tree's separate parts (<see cref="IslandReader.Read"/>), with the
    /// person they are judged from.
    /// </summary>
    public IslandReport ReadIslands(Guid? home, CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return IslandReader.Read(connection, Graph, home, cancellationToken);
    }
    #endregion

    #region Records
    /// <summary>Records that two people are not the same (<see cref="DuplicateEditor.MarkNotSame"/>).</summary>
    public void MarkNotSame(Guid personId, Guid otherId, Phrase description) =>
        Writer.Execute(description, builder => DuplicateEditor.MarkNotSame(builder, personId, otherId));

    /// <summary>Forgets that they were not the same (<see cref="DuplicateEditor.ClearNotSame"/>).</summary>
    public void ClearNotSame(Guid personId, Guid otherId, Phrase description) =>
        Writer.Execute(description, builder => DuplicateEditor.ClearNotSame(builder, personId, otherId));

    /// <summary>
    /// What the comparison shows of two people (<see cref="PersonMergeReader.Read"/>).
    /// </summary>
    public PersonMergeFacts ReadMerge(Guid firstId, Guid secondId,
        CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return PersonMergeReader.Read(connection, Graph, firstId, secondId, cancellationToken);
    }

    /// <summary>
    /// Merges two people as the user chose (<see cref="PersonMerger.Merge"/>).
    /// </summary>
    public void MergePersons(PersonMergeChoices choices, Phrase description) =>
        Writer.Execute(description, builder => PersonMerger.Merge(builder, choices));
    #endregion
    #endregion

    #region Records
    /// <summary>Every source (<see cref="SourceReader.ReadAll"/>).</summary>
    public SourceCatalog ReadSources(CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return SourceReader.ReadAll(connection, cancellationToken);
    }

    /// <summary>
    /// What each source covers (<see cref="SourceCoverageReader.Read"/>).
    /// </summary>
    public IReadOnlyList<SourceCoverageEntry> ReadSourceCoverage(CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return SourceCoverageReader.Read(connection, cancellationToken);
    }

    /// <summary>A source's own record (<see cref="SourceReader.Read"/>).</summary>
    public SourceRecord? ReadSource(Guid sourceId,
        CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return SourceReader.Read(connection, sourceId, cancellationToken);
    }

    /// <summary>
    /// Writes chosen sources and collections to a file and says what it took
    /// (<see cref="SourceExporter"/>).
    /// </summary>
    public SourceExportResult ExportSources(
        IReadOnlyCollection<Guid> sourceIds, IReadOnlyCollection<Guid> collectionIds,
        string path, CancellationToken cancellationToken = default)
    {
        (SourceTransferFile file, SourceExportResult result) = read();
        // The file is written to a temporary name and then moved into place. If writing fails, an
        // existing file at the path keeps its old contents rather than being left half-written.
        string temporary = path + ".tmp";
        try
        {
            using (FileStream stream = File.Create(temporary))
                file.Write(stream);
            File.Move(temporary, path, overwrite: true);
        }
        finally
        {
            // After a successful move this finds nothing to delete. After a failure it removes the
            // partial temporary file.
            if (File.Exists(temporary)) File.Delete(temporary);
        }
        return result;

        (SourceTransferFile file, SourceExportResult result) read()
        {
            using SqliteConnection connection = Database.OpenConnection();
            return SourceExporter.Read(connection, sourceIds, collectionIds,
                cancellationToken);
        }
    }

    /// <summary>
    /// Adds what a file holds to this tree (<see cref="SourceImporter"/>).
    /// </summary>
    public SourceImportResult ImportSources(string path, Phrase description)
    {
        SourceTransferFile file;
        using (FileStream stream = File.OpenRead(path))
            file = SourceTransferFile.Read(stream);
        return ImportSources(file, description);
    }

    /// <summary>Adds what an already read transfer file holds to this tree (<see cref="SourceImporter"/>).</summary>
    public SourceImportResult ImportSources(SourceTransferFile file, Phrase description)
    {
        // The zero result is only a placeholder; the callback replaces it.
        SourceImportResult result = new(0, 0, 0, Array.Empty<string>(), Array.Empty<string>());
        Writer.Execute(description, builder => result = SourceImporter.Import(builder, file));
        return result;
    }

    /// <summary>Adds a source (<see cref="SourceEditor.Add"/>).</summary>
    public Guid AddSource(SourceInput input, Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description, builder => id = SourceEditor.Add(builder, input));
        return id;
    }

    /// <summary>Changes a source (<see cref="SourceEditor.Update"/>).</summary>
    public void UpdateSource(Guid sourceId, SourceInput input, Phrase description) =>
        Writer.Execute(description, builder => SourceEditor.Update(builder, sourceId, input));

    /// <summary>A copy of a source (<see cref="SourceEditor.Copy"/>).</summary>
    public Guid CopySource(Guid sourceId, Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description, builder => id = SourceEditor.Copy(builder, sourceId));
        return id;
    }

    /// <summary>Deletes a source (<see cref="SourceEditor.Delete"/>).</summary>
    public void DeleteSource(Guid sourceId, Phrase description) =>
        Writer.Execute(description, builder => SourceEditor.Delete(builder, sourceId));

    /// <summary>Adds a repository (<see cref="RepositoryEditor.Add"/>).</summary>
    public Guid AddRepository(RepositoryInput input, Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description, builder => id = RepositoryEditor.Add(builder, input));
        return id;
    }

    /// <summary>Changes a repository (<see cref="RepositoryEditor.Update"/>).</summary>
    public void UpdateRepository(Guid repositoryId, RepositoryInput input,
        Phrase description) =>
        Writer.Execute(description,
            builder => RepositoryEditor.Update(builder, repositoryId, input));

    /// <summary>Deletes a repository (<see cref="RepositoryEditor.Delete"/>).</summary>
    public void DeleteRepository(Guid repositoryId, Phrase description) =>
        Writer.Execute(description, builder => RepositoryEditor.Delete(builder, repositoryId));

    /// <summary>Adds a collection of sources (<see cref="CollectionEditor.Add"/>).</summary>
    public Guid AddCollection(CollectionInput input, Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description, builder => id = CollectionEditor.Add(builder, input, "source"));
        return id;
    }

    /// <summary>Changes a collection (<see cref="CollectionEditor.Update"/>).</summary>
    public void UpdateCollection(Guid collectionId, CollectionInput input,
        Phrase description) =>
        Writer.Execute(description,
            builder => CollectionEditor.Update(builder, collectionId, input));

    /// <summary>Deletes a collection (<see cref="CollectionEditor.Delete"/>).</summary>
    public void DeleteCollection(Guid collectionId, Phrase description) =>
        Writer.Execute(description,
            builder => CollectionEditor.Delete(builder, collectionId));

    /// <summary>The citations of a fact (<see cref="CitationReader.ReadOf"/>).</summary>
    public IReadOnlyList<FactCitationRecord> ReadFactCitations(
        string entityType, Guid entityId, CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return CitationReader.ReadOf(connection, entityType, entityId, cancellationToken);
    }

    /// <summary>
    /// Every citation in the database (<see cref="CitationReader.ReadAll"/>).
    /// </summary>
    public CitationCatalog ReadCitations(CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return CitationReader.ReadAll(connection, cancellationToken);
    }

    /// <summary>Every citation of a source (<see cref="CitationReader.ReadOfSource"/>).</summary>
    public IReadOnlyList<CitationRecord> ReadSourceCitations(Guid sourceId,
        CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return CitationReader.ReadOfSource(connection, sourceId, cancellationToken);
    }

    /// <summary>One citation's own record (<see cref="CitationReader.Read"/>).</summary>
    public CitationRecord? ReadCitation(Guid citationId,
        CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return CitationReader.Read(connection, citationId, cancellationToken);
    }

    /// <summary>
    /// Adds a citation (<see cref="CitationEditor.Add"/>).
    /// </summary>
    public Guid AddCitation(CitationInput input, Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description, builder => id = CitationEditor.Add(builder, input));
        return id;
    }

    /// <summary>Changes a citation (<see cref="CitationEditor.Update"/>).</summary>
    public void UpdateCitation(Guid citationId, CitationInput input, Phrase description) =>
        Writer.Execute(description, builder => CitationEditor.Update(builder, citationId, input));

    /// <summary>Deletes a citation (<see cref="CitationEditor.Delete"/>).</summary>
    public void DeleteCitation(Guid citationId, Phrase description) =>
        Writer.Execute(description, builder => CitationEditor.Delete(builder, citationId));

    /// <summary>
    /// Merges citations, one merge after another, in one change
    /// (<see cref="CitationEditor.Merge"/>).
    /// </summary>
    public void MergeCitations(
        IReadOnlyList<CitationMerge> merges, Phrase description) =>
        Writer.Execute(description, builder =>
        {
            foreach (CitationMerge merge in merges)
                CitationEditor.Merge(builder, merge);
        });

    #region MergeSource
    /// <summary>Folds two sources together, keeping one of them (<see cref="SourceEditor.Merge"/>).</summary>
    public void MergeSources(
        SourceMergeChoice choice, Phrase description) =>
        Writer.Execute(description,
            builder => SourceEditor.Merge(builder, choice));

    /// <summary>Folds two repositories together, keeping one of them (<see cref="RepositoryEditor.Merge"/>).</summary>
    public void MergeRepositories(
        RepositoryMergeChoice choice, Phrase description) =>
        Writer.Execute(description,
            builder => RepositoryEditor.Merge(builder, choice));

    /// <summary>
    /// Folds two citations together as chosen (<see cref="CitationEditor.Merge"/>).
    /// </summary>
    public void MergeCitations(
        CitationMergeChoice choice, Phrase description) =>
        Writer.Execute(description,
            builder => CitationEditor.Merge(builder, choice));

    /// <summary>Adds a citation to a fact (<see cref="CitationEditor.Cite"/>).</summary>
    public Guid Cite(string entityType, Guid entityId, FactCitationInput input,
        Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description, builder => id = CitationEditor.Cite(builder, entityType, entityId, input));
        return id;
    }
    #endregion
    #endregion

    #region Tree
    /// <summary>Every person, gathered the way the tree view draws them (<see cref="TreeDetailsReader.ReadAllPersons"/>).</summary>
    public TreeDetails ReadAllPersons(CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return TreeDetailsReader.ReadAllPersons(connection, cancellationToken);
    }

    /// <summary>
    /// The people the given changed rows concern (<see cref="ChangedPersons.Of"/>),
    /// with their details for the lists (<see cref="TreeDetailsReader.ReadListPersons"/>).
    /// </summary>
    public (IReadOnlyCollection<Guid> Changed, TreeDetails Details) ReadChangedPersons(
        IEnumerable<(string EntityType, Guid EntityId)> rows,
        CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        HashSet<Guid> changed = ChangedPersons.Of(connection, rows, places: false, cancellationToken);
        return (changed, TreeDetailsReader.ReadListPersons(connection, changed, cancellationToken));
    }

    /// <summary>Every couple, as the tree view draws them (<see cref="TreeDetailsReader.ReadAllCouples"/>).</summary>
    public TreeDetails ReadAllCouples(CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return TreeDetailsReader.ReadAllCouples(connection, cancellationToken);
    }

    /// <summary>
    /// A couple's family record (<see cref="FamilyRecordReader.Read"/>).
    /// </summary>
    public FamilyRecord? ReadFamily(Guid coupleId, CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return FamilyRecordReader.Read(connection, coupleId, cancellationToken);
    }

    /// <summary>
    /// The events recorded for the given couples
    /// (<see cref="FamilyRecordReader.ReadEvents"/>).
    /// </summary>
    public IReadOnlyList<CoupleEventRecord> ReadCoupleEvents(
        IReadOnlyCollection<Guid> couples, CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return FamilyRecordReader.ReadEvents(connection, couples, cancellationToken);
    }
    #endregion

    #region Media
    /// <summary>This tree's own pictures and other files, in the tree's own media folder.</summary>
    public MediaStore MediaFiles => _mediaFiles ??= MediaStore.For(Path);
    MediaStore? _mediaFiles;

    /// <summary>Every medium and its collections (<see cref="MediaReader.ReadAll"/>).</summary>
    public MediaCatalog ReadMedia(CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return MediaReader.ReadAll(connection, cancellationToken);
    }

    /// <summary>One medium, the full detail (<see cref="MediaReader.Read"/>).</summary>
    public MediaRecord? ReadMediaItem(Guid mediaId, CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return MediaReader.Read(connection, mediaId, cancellationToken);
    }

    /// <summary>
    /// Copies chosen files into the tree's own media folder and adds them as
    /// media (<see cref="MediaImporter.Import"/>).
    /// </summary>
    public MediaImportResult ImportMedia(
        IReadOnlyList<string> paths, IProgress<double>? progress = null,
        CancellationToken cancellationToken = default, Guid? collectionId = null,
        MediaLinkTarget? linkTo = null)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return MediaImporter.Import(connection, Writer, MediaFiles, paths, progress, cancellationToken,
            collectionId, linkTo);
    }

    /// <summary>
    /// The media linked to each of the given records
    /// (<see cref="MediaReader.ReadLinked"/>).
    /// </summary>
    public LinkedMediaList ReadLinkedMedia(
        IReadOnlyList<MediaLinkTarget> records, CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return MediaReader.ReadLinked(connection, records, cancellationToken);
    }

    /// <summary>
    /// The pictures of the given events
    /// (<see cref="MediaReader.ReadEventImages"/>).
    /// </summary>
    public IReadOnlyList<EventImage> ReadEventImages(
        IReadOnlyList<Guid> eventIds, CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return MediaReader.ReadEventImages(connection, eventIds, cancellationToken);
    }

    /// <summary>
    /// Links the same media to the same records in one change
    /// (<see cref="MediaEditor.Link"/>).
    /// </summary>
    public void LinkMedia(
        IReadOnlyCollection<Guid> mediaIds, IReadOnlyCollection<MediaLinkTarget> targets,
        Phrase description) =>
        Writer.Execute(description,
            builder => MediaEditor.Link(builder, mediaIds, targets));

    /// <summary>The gallery's settings (<see cref="MediaEditor.SetDisplay"/>).</summary>
    public void SetMediaDisplay(MediaDisplayInput input, Phrase description) =>
        Writer.Execute(description, builder => MediaEditor.SetDisplay(builder, input));

    /// <summary>
    /// Changes the levels of the given files in one change (<see cref="MediaEditor.SetLevels"/>).
    /// </summary>
    public void SetMediaLevels(
        IReadOnlyCollection<MediaLevelsInput> files, Phrase description) =>
        Writer.Execute(description,
            builder => MediaEditor.SetLevels(builder, files));

    /// <summary>Sets the tone of the given pictures (<see cref="MediaEditor.SetTone"/>).</summary>
    public void SetMediaTone(
        IReadOnlyCollection<Guid> mediaIds, PictureTone tone, Phrase description) =>
        Writer.Execute(description,
            builder => MediaEditor.SetTone(builder, mediaIds, tone));

    /// <summary>Manual ordering of the given children, through their parents (<see cref="RelationshipEditor.SetChildOrder"/>).</summary>
    public void SetChildOrder(IReadOnlyList<Guid> parents, IReadOnlyList<Guid> children,
        Phrase description) =>
        Writer.Execute(description,
            builder => RelationshipEditor.SetChildOrder(builder, parents, children));

    /// <summary>
    /// The link between a parent and a child (<see cref="ParentLinkReader.Read"/>),
    /// with the loose couples it has — <see langword="null"/> if there is no link.
    /// </summary>
    public ParentLinkRecord? ReadParentLink(Guid parentId, Guid childId,
        CancellationToken cancellationToken = default)
    {
        ParentLinkRecord? link;
        using (SqliteConnection connection = Database.OpenConnection())
            link = ParentLinkReader.Read(connection, parentId, childId, cancellationToken);
        // There is no link, so there is no point asking the writer about loose couples.
        if (link is null)
            return null;
        // Loose couples are found through the writer's builder, so they reflect what the change
        // log currently holds.
        IReadOnlyList<LooseCouple> families = Writer.Inspect(builder =>
            RelationshipEditor.LooseCouplesOf(builder, link.Id));
        if (families.Count == 0)
            return link;
        // Names are copied into a new dictionary so that the names the reader returned are not
        // changed. Partners of loose couples are added or overwritten by person id.
        var names = new Dictionary<Guid, NameParts>(link.Names);
        using (SqliteConnection connection = Database.OpenConnection())
        using (SqliteTransaction transaction = connection.BeginTransaction(deferred: true))
        {
            foreach ((Guid person, NameParts parts) in TreeDetailsReader.ReadNames(
                connection, transaction, families.Select(c => c.PartnerId).ToList(), cancellationToken))
                names[person] = parts;
        }
        return link with { LooseCouples = families, Names = names };
    }

    /// <summary>
    /// Changes one link (<see cref="RelationshipEditor.ChangeLink"/>).
    /// </summary>
    public void ChangeParentLink(Guid linkId, ParentLinkChange change, Phrase description) =>
        Writer.Execute(description,
            builder => RelationshipEditor.ChangeLink(builder, linkId, change));

    /// <summary>One couple (<see cref="CoupleReader.Read"/>).</summary>
    public CoupleRecord? ReadCouple(Guid coupleId, CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return CoupleReader.Read(connection, coupleId, cancellationToken);
    }

    /// <summary>Changes a couple (<see cref="RelationshipEditor.ChangeCouple"/>).</summary>
    public void ChangeCouple(Guid coupleId, CoupleChange change, Phrase description) =>
        Writer.Execute(description,
            builder => RelationshipEditor.ChangeCouple(builder, coupleId, change));

    /// <summary>Removes a couple (<see cref="RelationshipEditor.RemoveCouple"/>).</summary>
    public void RemoveCouple(Guid coupleId, Phrase description) =>
        Writer.Execute(description, builder => RelationshipEditor.RemoveCouple(builder, coupleId));

    /// <summary>Links relatives (<see cref="RelationshipEditor.Link"/>).</summary>
    public void LinkRelatives(RelativesLink link, Phrase description) =>
        Writer.Execute(description, builder => RelationshipEditor.Link(builder, link));

    /// <summary>Takes one link away, as <see cref="RelationshipEditor.RemoveLink"/> does.</summary>
    public void RemoveParentLink(Guid linkId, IReadOnlyCollection<Guid> couples,
        Phrase description) =>
        Writer.Execute(description,
            builder => RelationshipEditor.RemoveLink(builder, linkId, couples));

    /// <summary>Clears manual orders the given children have through their parents (<see cref="RelationshipEditor.ClearChildOrder"/>).</summary>
    public void ClearChildOrder(IReadOnlyList<Guid> parents, IReadOnlyList<Guid> children,
        Phrase description) =>
        Writer.Execute(description,
            builder => RelationshipEditor.ClearChildOrder(builder, parents, children));

    /// <summary>Sets which picture is shown for a person, and which part of it (<see cref="MediaEditor.SetPersonPicture"/>).</summary>
    public void SetPersonPicture(Guid mediaId, Guid personId, MediaCrop? region,
        Phrase description) =>
        Writer.Execute(description,
            builder => MediaEditor.SetPersonPicture(builder, mediaId, personId, region));

    /// <summary>Removes what is shown for a person (<see cref="MediaEditor.ClearPersonPicture"/>).</summary>
    public void ClearPersonPicture(Guid personId, Phrase description) =>
        Writer.Execute(description,
            builder => MediaEditor.ClearPersonPicture(builder, personId));

    /// <summary>Takes a medium away from its record, keeping the medium (<see cref="MediaEditor.Unlink"/>).</summary>
    public void UnlinkMedia(Guid linkId, Phrase description) =>
        Writer.Execute(description,
            builder => MediaEditor.Unlink(builder, linkId));

    /// <summary>
    /// Changes several media files together (<see cref="MediaEditor.UpdateMany"/>).
    /// </summary>
    public void UpdateMediaMany(
        IReadOnlyCollection<Guid> mediaIds, MediaBatchInput input, Phrase description) =>
        Writer.Execute(description,
            builder => MediaEditor.UpdateMany(builder, mediaIds, input));

    /// <summary>A new group of media files (<see cref="CollectionEditor.Add"/>).</summary>
    public Guid AddMediaCollection(CollectionInput input, Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description,
            builder => id = CollectionEditor.Add(builder, input, "media"));
        return id;
    }

    /// <summary>Adds or removes media files from a group (<see cref="MediaEditor.AddToCollection"/>).</summary>
    public void SetMediaInCollection(IReadOnlyCollection<Guid> mediaIds, Guid collectionId,
        bool add, Phrase description) =>
        Writer.Execute(description, builder =>
        {
            if (add)
                MediaEditor.AddToCollection(builder, mediaIds, collectionId);
            else
                MediaEditor.RemoveFromCollection(builder, mediaIds, collectionId);
        });

    /// <summary>Changes a media file (<see cref="MediaEditor.Update"/>).</summary>
    public void UpdateMedia(Guid mediaId, MediaInput input, Phrase description) =>
        Writer.Execute(description,
            builder => MediaEditor.Update(builder, mediaId, input, Places));
    #endregion

    #region Places
    /// <summary>
    /// Every place the tree knows (<see cref="PlaceReader.ReadAll"/>).
    /// </summary>
    public IReadOnlyList<PlaceRecord> ReadPlaces(
        CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        return PlaceReader.ReadAll(connection, cancellationToken);
    }

    /// <summary>
    /// The events at the given places, and how many are not listed
    /// (<see cref="PlaceReader.ReadEvents"/>).
    /// </summary>
    public PlaceEvents ReadPlaceEvents(IReadOnlyCollection<Guid> placeIds,
        CancellationToken cancellationToken = default)
    {
        using SqliteConnection connection = Database.OpenConnection();
        (IReadOnlyList<PlaceEventRecord> events, int unlisted) = PlaceReader.ReadEvents(connection, placeIds,
            cancellationToken);
        return new PlaceEvents(events, unlisted);
    }

    /// <summary>
    /// Links a place to the gazetteer (<see cref="PlaceEditor.Link"/>).
    /// </summary>
    public Guid LinkPlace(Guid placeId, Solnolio.Core.Places.Packs.PackRef reference,
        Phrase description)
    {
        // The id starts as the given place. The editor may return a different one, for instance
        // when linking merges the place into an existing one.
        Guid id = placeId;
        Writer.Execute(description,
            builder => id = PlaceEditor.Link(builder, placeId, reference, Places));
        return id;
    }

    /// <summary>
    /// Moves a place under another (<see cref="PlaceEditor.MoveUnder"/>).
    /// </summary>
    public void MovePlaceUnder(Guid placeId, Solnolio.Core.Places.Packs.PackRef parent,
        Phrase description) =>
        Writer.Execute(description,
            builder => PlaceEditor.MoveUnder(builder, placeId, parent, Places));

    /// <summary>
    /// Adds the places a place list holds, as one change (<see cref="PlaceEditor.AddList"/>).
    /// </summary>
    public PlaceListImportResult AddPlaceList(PlaceListFile list, Phrase description)
    {
        PlaceListImportResult result = new(0, 0);
        Writer.Execute(description, builder => result = PlaceEditor.AddList(builder, list, Places));
        return result;
    }

    /// <summary>Takes a place's link back off (<see cref="PlaceEditor.Unlink"/>).</summary>
    public void UnlinkPlace(Guid placeId, Phrase description) =>
        Writer.Execute(description, builder => PlaceEditor.Unlink(builder, placeId));

    /// <summary>
    /// Merges the other live places into the one kept (<see cref="PlaceEditor.Merge"/>).
    /// </summary>
    public void MergePlaces(Guid keepId, IReadOnlyCollection<Guid> otherIds, Phrase description) =>
        Writer.Execute(description, builder =>
        {
            foreach (Guid other in otherIds.Where(o => o != keepId))
            {
                if (RecordDeletion.IsLive(builder, "place", other))
                    PlaceEditor.Merge(builder, keepId, other);
            }
        });

    public void UpdatePlace(Guid placeId, PlaceInput input, Phrase description) =>
        Writer.Execute(description, builder => PlaceEditor.Update(builder, placeId, input));

    /// <summary>A further name of a place (<see cref="PlaceEditor.AddName"/>).</summary>
    public Guid AddPlaceName(Guid placeId, PlaceNameInput input, Phrase description)
    {
        Guid id = Guid.Empty;
        Writer.Execute(description, builder => id = PlaceEditor.AddName(builder, placeId, input));
        return id;
    }

    /// <summary>Changes a further name of a place (<see cref="PlaceEditor.UpdateName"/>).</summary>
    public void UpdatePlaceName(Guid nameId, PlaceNameInput input, Phrase description) =>
        Writer.Execute(description, builder => PlaceEditor.UpdateName(builder, nameId, input));

    /// <summary>Removes a further name of a place (<see cref="PlaceEditor.DeleteName"/>).</summary>
    public void DeletePlaceName(Guid nameId, Phrase description) =>
        Writer.Execute(description, builder => PlaceEditor.DeleteName(builder, nameId));

    /// <summary>Where a place is within, and for which period (<see cref="PlaceEditor.AddParent"/>).</summary>
    public void AddPlaceParent(Guid placeId, Guid parentId, Solnolio.Core.Dates.DateColumns period,
        Phrase description) =>
        Writer.Execute(description,
            builder => PlaceEditor.AddParent(builder, placeId, parentId, period));

    /// <summary>Chooses a place's line in the gazetteer (<see cref="PlaceEditor.ChooseLine"/>).</summary>
    public void ChoosePlaceLine(Guid placeId, Solnolio.Core.Places.Packs.PackRef chosen, int untilKey,
        Phrase description) =>
        Writer.Execute(description,
            builder => PlaceEditor.ChooseLine(builder, placeId, chosen, untilKey, Places));

    /// <summary>Removes what a place is within (<see cref="PlaceEditor.DeleteParent"/>).</summary>
    public void DeletePlaceParent(Guid rowId, Phrase description) =>
        Writer.Execute(description,
            builder => PlaceEditor.DeleteParent(builder, rowId));

    /// <summary>
    /// Deletes a place (<see cref="PlaceEditor.Delete"/>).
    /// </summary>
    public void DeletePlace(Guid placeId, Phrase description) =>
        Writer.Execute(description, builder => PlaceEditor.Delete(builder, placeId));

    /// <summary>The tree's default country (<see cref="PlaceReader.ReadDefaultCountry"/>).</summary>
    public string? ReadDefaultCountry()
    {
        using SqliteConnection connection = Database.OpenConnection();
        return PlaceReader.ReadDefaultCountry(connection);
    }

    /// <summary>
    /// Changes the tree's default country.
    /// </summary>
    /// <exception cref="InvalidOperationException">
    /// <paramref name="country"/> is not one the program knows.
    /// </exception>
    public void SetDefaultCountry(string? country, Phrase description)
    {
        // A null country clears the default. A country that is set must be one the program knows,
        // and it is checked before any change is recorded.
        if (country is not null && Solnolio.Core.Places.Countries.Find(country) is null)
            throw new InvalidOperationException($"There is no country '{country}'.");
        Writer.Execute(description,
            builder => TreeInfoEditor.SetInfo(builder, "default_country", country));
    }

    /// <summary>
    /// What the tree counts as a living person (<see cref="LivingRules.Read"/>).
    /// </summary>
    public LivingRule ReadLivingRule()
    {
        using SqliteConnection connection = Database.OpenConnection();
        return LivingRules.Read(connection);
    }

    /// <summary>
    /// Changes what counts as a living person. See <see cref="LivingRules.Set"/>.
    /// </summary>
    public void SetLivingRule(LivingRule rule, Phrase description) =>
        Writer.Execute(description, builder => LivingRules.Set(builder, rule));

    /// <summary>The tree's own details (<see cref="TreeInfoEditor.Read"/>).</summary>
    public TreeInfo ReadTreeInfo()
    {
        using SqliteConnection connection = Database.OpenConnection();
        return TreeInfoEditor.Read(connection);
    }

    /// <summary>
    /// Changes the tree's own details (<see cref="TreeInfoEditor.Save"/>).
    /// </summary>
    public void SaveTreeInfo(TreeInfo info, Phrase description) =>
        Writer.Execute(description, builder => TreeInfoEditor.Save(builder, info));
    #endregion

    #region Remove
    /// <summary>
    /// Writes this tree out as a GEDCOM file (<see cref="GedcomExporter"/>).
    /// </summary>
    public GedcomExportResult ExportGedcom(GedcomExportOptions options, string path, string programVersion,
        IProgress<double>? progress = null, CancellationToken cancellationToken = default)
        => GedcomExporter.Export(Database, Graph, MediaFiles, options, path, DateTimeOffset.UtcNow,
            programVersion, progress, cancellationToken);

    /// <summary>
    /// Removes media from the database (<see cref="MediaEditor.Delete"/>).
    /// </summary>
    public void DeleteMedia(
        IReadOnlyCollection<Guid> mediaIds, Phrase description) =>
        Writer.Execute(description,
            builder =>
            {
                foreach (Guid mediaId in mediaIds)
                    MediaEditor.Delete(builder, mediaId);
            });
    #endregion

#region Search
    /// <summary>
    /// When the people search is ready (<see cref="PersonSearchUpdater"/>).
    /// A search begun before this has to wait (<see cref="FindPersons"/> does).
    /// </summary>
    public Task SearchReady => _search.Ready;

    /// <summary>
    /// The people a search text matches (<see cref="PersonSearchIndex.Find"/>).
    /// Waits for the search to be ready first.
    /// </summary>
    public IReadOnlyList<Guid> FindPersons(string text, int limit,
        CancellationToken cancellationToken = default,
        Func<Guid, bool>? include = null)
    {
        // This blocks until the search index is built; a cancellation ends the wait with an
        // exception. Searching before then would miss people.
        _search.Ready.Wait(cancellationToken);
        using SqliteConnection connection = Database.OpenConnection();
        return PersonSearchIndex.Find(connection, text, limit, cancellationToken, include);
    }
    #endregion

#region Backup
    /// <summary>
    /// Makes a copy of the tree on a background thread
    /// (<see cref="DatabaseBackups.Create"/>); <see cref="Dispose"/> waits for it.
    /// </summary>
    public Task<DatabaseBackup> BackUpAsync(DatabaseBackups backups, int keep,
        CancellationToken cancellationToken = default)
    {
        // Only the most recent backup task is remembered for Dispose to wait on. An earlier one
        // that is still running is not waited for.
        Task<DatabaseBackup> task = Task.Run(
            () => backups.Create(Database, DateTimeOffset.UtcNow, keep, false, cancellationToken: cancellationToken),
            cancellationToken);
        _backup = task;
        return task;
    }
    Task? _backup;
    #endregion

#region close
    /// <summary>
    /// Stops keeping the living copy of the tree: waits for a backup still
    /// going, stops the search and the graph, and closes the writer and the
    /// database.
    /// </summary>
    public void Dispose()
    {
        // Waiting comes first so that the backup is not copying a database that is being closed. A
        // failed or cancelled backup must not stop the closing, so its exception is swallowed.
        try { _backup?.Wait(); } catch (AggregateException) { }
        // The search and the graph are stopped before the writer is disposed, because both were
        // started against this writer.
        _search.Dispose();
        _graph.Dispose();
        Undo.Dispose();
        Writer.Dispose();
        Database.Tidy();
        // Pooled connections would otherwise keep the file open after the session ends, which
        // would block moving or deleting it.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
    }
    #endregion

    string? ReadName()
    {
        using SqliteConnection connection = Database.OpenConnection();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "SELECT value FROM db_info WHERE key = $key;";
        command.Parameters.AddWithValue("$key", "name");
        string? value = command.ExecuteScalar() as string;
        // An empty stored name counts as no name, so Name falls back to the file name.
        return value is { Length: > 0 } ? value : null;
    }

    static long Count(SqliteConnection connection, string sql)
    {
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = sql;
        // count(*) comes back from SQLite as a 64-bit integer, hence the long cast. A null result
        // is read as 0.
        return (long)(command.ExecuteScalar() ?? 0L);
    }

    /// <summary>An <see cref="IProgress{T}"/> showing only its own part of a whole one's 0–1 range.</summary>
    private sealed class PartProgress(IProgress<double> whole, double from, double to) : IProgress<double>
    {
        /// <summary>
        /// This maps a part's 0 to 1 into its share of the whole. For example, with from 0.5 and to
        /// 1, a report of 0.4 becomes 0.5 + 0.5 × 0.4 = 0.7.
        /// </summary>
        public void Report(double value) => whole.Report(from + (to - from) * value);
    }
}
