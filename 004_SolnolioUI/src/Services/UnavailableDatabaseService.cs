/*
 * Implements IDatabaseService so the rest of the UI can run where no database can be opened.
 * IsAvailable reports false, and Current and Graph stay null, so no tree is ever open. Queries
 * return an already completed task holding null, an empty collection, a type's Empty value, a
 * default or zero, so screens that read data show nothing instead of failing. Commands that would
 * create, open, import, export or change data throw NotSupportedException carrying the
 * Texts.App.DatabasesUnavailable text. Events take and drop handlers, and apart from the
 * SecondBackupFolder setter no member keeps any value, so members may be called in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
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
using Solnolio.Graph;
using Solnolio.Graph.Layout;

namespace Solnolio.UI.Services;

/// <summary>A database service used on a platform where a database cannot be opened.</summary>
public sealed class UnavailableDatabaseService : IDatabaseService
{
    private string? secondBackupFolder;

    /// <summary>
    /// Expression-bodied, so the text is fetched again each time an exception is built rather than
    /// captured once; every throwing member below passes it as the exception message.
    /// </summary>
    private static string Message => Texts.App.DatabasesUnavailable;

    /// <summary>
    /// False is the flag callers can test before offering database actions. Every command below
    /// throws if it is called anyway, while queries still return empty results.
    /// </summary>
    public bool IsAvailable => false;
    public string DefaultFolder => "";

    /// <summary>
    /// Null here, together with the null Graph, BackupsFolder and undo descriptions, means no tree
    /// is open at any point while this service is in use.
    /// </summary>
    public OpenDatabaseInfo? Current => null;
    /// <summary>
    /// The empty add and remove bodies store no handler, so subscribing keeps no reference to the
    /// subscriber and the event has no delegate to raise; removing a handler that was never kept
    /// does nothing.
    /// </summary>
    public event EventHandler? CurrentChanged { add { } remove { } }
    /// <summary>
    /// Same empty accessors: because no data can change here, no DataChanged notification can ever
    /// reach a subscriber.
    /// </summary>
    public event EventHandler<DataChangedEventArgs>? DataChanged { add { } remove { } }

    /// <summary>
    /// The throw happens synchronously when the method is called, because the expression body
    /// throws before any Task exists. The exception is not stored in a returned task: code that
    /// awaits the call inside a try still catches it, but code that keeps the task to await later
    /// gets the exception at the call itself.
    /// </summary>
    public Task<OpenDatabaseInfo> CreateAsync(string name, string folder, CancellationToken cancellationToken = default)
        => throw new NotSupportedException(Message);
    /// <summary>
    /// Any path, existing or not, gives the same NotSupportedException; the path and the token are
    /// never examined.
    /// </summary>
    public Task<OpenDatabaseInfo> OpenAsync(string path, CancellationToken cancellationToken = default)
        => throw new NotSupportedException(Message);
    /// <summary>
    /// The built-in sample can't be opened either, since opening it would need a database just like
    /// OpenAsync.
    /// </summary>
    public Task<OpenDatabaseInfo> OpenSampleAsync(CancellationToken cancellationToken = default)
        => throw new NotSupportedException(Message);
    /// <summary>
    /// False lets a caller hide the large sample option; OpenLargeSampleAsync still throws if
    /// reached and never reports to progress.
    /// </summary>
    public bool HasLargeSample => false;
    public Task<OpenDatabaseInfo> OpenLargeSampleAsync(IProgress<double>? progress, CancellationToken cancellationToken)
        => throw new NotSupportedException(Message);
    /// <summary>
    /// Import and export members never read the given paths or call progress.Report, so a progress
    /// display bound to them stays at its starting value until the exception surfaces.
    /// </summary>
    public Task<GedcomImportSummary> ImportGedcomAsync(string gedcomPath, string name, string folder, IProgress<double>? progress, CancellationToken cancellationToken)
        => throw new NotSupportedException(Message);
    public Task<GedcomExportResult> ExportGedcomAsync(GedcomExportOptions options, string path, IProgress<double>? progress, CancellationToken cancellationToken)
        => throw new NotSupportedException(Message);
    public Task<TreePackageSummary> ExportTreePackageAsync(string path, IProgress<double>? progress, CancellationToken cancellationToken)
        => throw new NotSupportedException(Message);
    /// <summary>
    /// The options, DateFormatter and folder are not used; the website export fails in the same
    /// synchronous way as the other exports.
    /// </summary>
    public Task<WebsiteExportResult> ExportWebsiteAsync(WebsiteOptions options, string parentFolder, DateFormatter dates, IProgress<double>? progress, CancellationToken cancellationToken)
        => throw new NotSupportedException(Message);
    /// <summary>
    /// Opening a tree package would create a new database from it, so it throws like CreateAsync
    /// regardless of the package path.
    /// </summary>
    public Task<TreePackageOpenSummary> OpenTreePackageAsync(string packagePath, string name, string folder, IProgress<double>? progress, CancellationToken cancellationToken)
        => throw new NotSupportedException(Message);
    /// <summary>
    /// A completed task holding null, not an exception, so callers that read tree info on startup
    /// get "no info" and must handle the null case.
    /// </summary>
    public Task<TreeInfo?> ReadTreeInfoAsync(CancellationToken cancellationToken = default) => Task.FromResult<TreeInfo?>(null);
    /// <summary>
    /// Saving throws even though reading succeeds, so a caller that edits the info it read can't
    /// write it back.
    /// </summary>
    public Task SaveTreeInfoAsync(TreeInfo info, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// Closing succeeds as a no-op because nothing is ever open, which lets close or switch paths
    /// call it without checking IsAvailable first.
    /// </summary>
    public Task CloseAsync() => Task.CompletedTask;
    public Task RenameAsync(string name) => throw new NotSupportedException(Message);
    /// <summary>
    /// Null rather than a zero-filled DatabaseCounts, so a caller can tell "no database" apart from
    /// an empty one; statistics below follow the same rule.
    /// </summary>
    public Task<DatabaseCounts?> ReadCountsAsync() => Task.FromResult<DatabaseCounts?>(null);
    public Task<TreeStatistics?> ReadStatisticsAsync(CancellationToken cancellationToken = default) => Task.FromResult<TreeStatistics?>(null);
    public FamilyGraph? Graph => null;

    /// <summary>
    /// TreeDetails.Empty comes back whatever the request asks for, so any filtering or range in the
    /// request has no effect on the result.
    /// </summary>
    public Task<TreeDetails> ReadTreeDetailsAsync(TreeDetailsRequest request, CancellationToken cancellationToken = default) => Task.FromResult(TreeDetails.Empty);
    public Task<TreeDetails> ReadAllPersonsAsync(CancellationToken cancellationToken = default) => Task.FromResult(TreeDetails.Empty);
    /// <summary>
    /// The rows are ignored. A new PersonListChanges is built on each call from a shared empty Guid
    /// array and TreeDetails.Empty, so neither part carries any person.
    /// </summary>
    public Task<PersonListChanges> ReadChangedPersonsAsync(IReadOnlyCollection<ChangedRow> rows, CancellationToken cancellationToken = default)
        => Task.FromResult(new PersonListChanges(System.Array.Empty<Guid>(), TreeDetails.Empty));
    public Task<TreeDetails> ReadAllCouplesAsync(CancellationToken cancellationToken = default) => Task.FromResult(TreeDetails.Empty);
    /// <summary>
    /// Null for any coupleId, including Guid.Empty, since there are no couples to look up.
    /// </summary>
    public Task<FamilyRecord?> ReadFamilyAsync(Guid coupleId, CancellationToken cancellationToken = default) => Task.FromResult<FamilyRecord?>(null);
    public Task<IReadOnlyList<CoupleEventRecord>> ReadCoupleEventsAsync(IReadOnlyCollection<Guid> couples, CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<CoupleEventRecord>>(Array.Empty<CoupleEventRecord>());
    /// <summary>
    /// Couple note commands throw; the description Phrase passed with each command is never used in
    /// this class.
    /// </summary>
    public Task AddCoupleNoteAsync(Guid coupleId, NoteInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdateCoupleNoteAsync(Guid coupleId, Guid noteId, NoteInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task DeleteCoupleNoteAsync(Guid coupleId, Guid noteId, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// text, limit and include are all ignored. include is never invoked, so a filter with side
    /// effects does not run, and a limit of 0 or below gives the same empty list as a limit of 50.
    /// </summary>
    public Task<IReadOnlyList<Guid>> FindPersonsAsync(string text, int limit, CancellationToken cancellationToken = default, Func<Guid, bool>? include = null)
        => Task.FromResult<IReadOnlyList<Guid>>(Array.Empty<Guid>());
    public Task<PersonRecord?> ReadPersonAsync(Guid personId, CancellationToken cancellationToken = default) => Task.FromResult<PersonRecord?>(null);
    public Task<IReadOnlyList<EventTypeRecord>> ReadEventTypesAsync(CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<EventTypeRecord>>(Array.Empty<EventTypeRecord>());
    /// <summary>
    /// Unlike the list queries, which return Array.Empty's shared instance, this allocates a new
    /// empty Dictionary on each call.
    /// </summary>
    public Task<IReadOnlyDictionary<string, int>> ReadEventTypeUsesAsync(CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyDictionary<string, int>>(new Dictionary<string, int>());
    public Task<IReadOnlyList<VitalEventRecord>> ReadVitalEventsAsync(IReadOnlyCollection<Guid> persons, CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<VitalEventRecord>>(Array.Empty<VitalEventRecord>());

    /// <summary>
    /// No-op: the style is dropped, so a later ReadPlacesAsync is still empty whatever style was
    /// set.
    /// </summary>
    public void SetPlaceStyle(PlaceStyle style) { }
    public Task<IReadOnlyList<PlaceRecord>> ReadPlacesAsync(CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<PlaceRecord>>(Array.Empty<PlaceRecord>());
    /// <summary>
    /// PlaceEvents.Empty is returned for any set of place ids, empty or not.
    /// </summary>
    public Task<PlaceEvents> ReadPlaceEventsAsync(IReadOnlyCollection<Guid> placeIds, CancellationToken cancellationToken = default)
        => Task.FromResult(PlaceEvents.Empty);
    /// <summary>
    /// Throws before any new Guid could be produced, so a caller waiting for the linked place id
    /// never receives one.
    /// </summary>
    public Task<Guid> LinkPlaceAsync(Guid placeId, PackRef reference, Phrase description)
        => throw new NotSupportedException(Message);
    public Task UnlinkPlaceAsync(Guid placeId, Phrase description) => throw new NotSupportedException(Message);
    public Task MovePlaceUnderAsync(Guid placeId, PackRef parent, Phrase description) => throw new NotSupportedException(Message);
    public Task<PlaceListImportResult> AddPlaceListAsync(PlaceListFile list, Phrase description) => throw new NotSupportedException(Message);
    public Task MergePlacesAsync(Guid keepId, IReadOnlyCollection<Guid> otherIds, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdatePlaceAsync(Guid placeId, PlaceInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task DeletePlaceAsync(Guid placeId, Phrase description) => throw new NotSupportedException(Message);
    public Task AddPlaceNameAsync(Guid placeId, PlaceNameInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdatePlaceNameAsync(Guid nameId, PlaceNameInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task DeletePlaceNameAsync(Guid nameId, Phrase description) => throw new NotSupportedException(Message);
    public Task AddPlaceParentAsync(Guid placeId, Guid parentId, DateColumns period, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// The chosen reference and untilKey are not checked; choosing a place line fails like every
    /// other place change.
    /// </summary>
    public Task ChoosePlaceLineAsync(Guid placeId, PackRef chosen, int untilKey, Phrase description) => throw new NotSupportedException(Message);
    public Task DeletePlaceParentAsync(Guid rowId, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// Null for the country; because SetDefaultCountryAsync throws, no default can ever be stored
    /// and this stays null.
    /// </summary>
    public Task<string?> ReadDefaultCountryAsync(CancellationToken cancellationToken = default) => Task.FromResult<string?>(null);
    public Task SetDefaultCountryAsync(string? country, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// LivingRule.Default is returned, so code applying the rule gets a usable value instead of
    /// null; setting any other rule throws.
    /// </summary>
    public Task<LivingRule> ReadLivingRuleAsync(CancellationToken cancellationToken = default) => Task.FromResult(LivingRule.Default);
    public Task SetLivingRuleAsync(LivingRule rule, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// A new empty dictionary per call, as with event type uses, so no event id ever has a
    /// location.
    /// </summary>
    public Task<IReadOnlyDictionary<Guid, EventLocation>> ReadEventLocationsAsync(IReadOnlyCollection<Guid> events, CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyDictionary<Guid, EventLocation>>(new Dictionary<Guid, EventLocation>());
    public Task<IReadOnlyList<RoleTypeRecord>> ReadRolesAsync(CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<RoleTypeRecord>>(Array.Empty<RoleTypeRecord>());
    /// <summary>
    /// Empty for any event id, matching the empty role list above.
    /// </summary>
    public Task<IReadOnlyList<EventParticipantRecord>> ReadEventParticipantsAsync(Guid eventId, CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<EventParticipantRecord>>(Array.Empty<EventParticipantRecord>());
    public Task<IReadOnlyList<ResearchFacts>> ReadResearchFactsAsync(IReadOnlyCollection<Guid> persons, CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<ResearchFacts>>(Array.Empty<ResearchFacts>());
    /// <summary>
    /// Throws before any person id is created; the update and delete commands after it fail the
    /// same way for any id.
    /// </summary>
    public Task<Guid> AddPersonAsync(PersonInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdatePersonAsync(Guid personId, PersonUpdate update, Phrase description) => throw new NotSupportedException(Message);
    public Task DeletePersonAsync(Guid personId, Phrase description) => throw new NotSupportedException(Message);
    public Task DeletePersonsAsync(IReadOnlyCollection<Guid> personIds, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// A whole empty catalog, not null; ReadResearchTaskAsync below returns the same empty catalog
    /// even though it is given a single task id.
    /// </summary>
    public Task<ResearchTaskCatalog> ReadResearchTasksAsync(CancellationToken cancellationToken = default) => Task.FromResult(ResearchTaskCatalog.Empty);
    public Task<ResearchTaskCatalog> ReadResearchTaskAsync(Guid taskId, CancellationToken cancellationToken = default) => Task.FromResult(ResearchTaskCatalog.Empty);
    /// <summary>
    /// Every research task and task note command throws, so the empty catalog above can never gain
    /// entries.
    /// </summary>
    public Task<Guid> AddResearchGapTaskAsync(Guid personId, string goalKey, ResearchTaskInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task<Guid> AddResearchTaskAsync(ResearchTaskInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdateResearchTaskAsync(Guid taskId, ResearchTaskInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task SetResearchTaskStatusAsync(Guid taskId, string status, Phrase description) => throw new NotSupportedException(Message);
    public Task DeleteResearchTaskAsync(Guid taskId, Phrase description) => throw new NotSupportedException(Message);
    public Task AddTaskNoteAsync(Guid taskId, NoteInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdateTaskNoteAsync(Guid taskId, Guid noteId, NoteInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task DeleteTaskNoteAsync(Guid taskId, Guid noteId, Phrase description) => throw new NotSupportedException(Message);
    public Task CopyNoteToTaskAsync(Guid noteId, Guid taskId, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// Duplicate, island, living, problem and storage checks each return an empty result instead of
    /// throwing, so a checks screen can load with nothing found.
    /// </summary>
    public Task<DuplicateReport> ReadDuplicatesAsync(CancellationToken cancellationToken = default) => Task.FromResult(DuplicateReport.Empty);
    /// <summary>
    /// home is ignored, null or not; IslandReport.Empty comes back either way.
    /// </summary>
    public Task<IslandReport> ReadIslandsAsync(Guid? home, CancellationToken cancellationToken = default) => Task.FromResult(IslandReport.Empty);
    /// <summary>
    /// today is ignored; any value, including 0, gives an empty list.
    /// </summary>
    public Task<IReadOnlyList<LivingFinding>> ReadLivingCheckAsync(int today, CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<LivingFinding>>(Array.Empty<LivingFinding>());
    public Task<IReadOnlyList<Problem>> ReadProblemsAsync(CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<Problem>>(Array.Empty<Problem>());
    public Task<StorageReport> ReadStorageAsync(CancellationToken cancellationToken = default) => Task.FromResult(StorageReport.Empty);
    /// <summary>
    /// Throws rather than returning 0, unlike DeleteBackupsBeforeAsync below, so a caller can't
    /// read its result as "nothing removed".
    /// </summary>
    public Task<int> RemoveMediaFilesAsync(IReadOnlyList<string> paths, bool includeOfDeletedItems) => throw new NotSupportedException(Message);
    public Task CompactAsync() => throw new NotSupportedException(Message);
    public Task<IReadOnlyList<SurnameGroup>> ReadSurnameVariantsAsync(CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<SurnameGroup>>(Array.Empty<SurnameGroup>());
    /// <summary>
    /// Returns DatabaseCheckReport.Empty without calling progress or looking at the token, even
    /// when checkMediaContent is true; an already canceled token still gives a completed result.
    /// </summary>
    public Task<DatabaseCheckReport> CheckDatabaseAsync(bool checkMediaContent, IProgress<double>? progress = null, CancellationToken cancellationToken = default)
        => Task.FromResult(DatabaseCheckReport.Empty);
    public Task<IReadOnlyList<UnusedRecord>> ReadUnusedAsync(CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<UnusedRecord>>(Array.Empty<UnusedRecord>());
    public Task DeleteUnusedAsync(IReadOnlyList<UnusedRecord> records, Phrase description) => throw new NotSupportedException(Message);
    public Task SetLivingAsync(IReadOnlyDictionary<Guid, bool?> living, Phrase description) => throw new NotSupportedException(Message);
    public Task SetPrivateAsync(Guid personId, bool isPrivate, Phrase description) => throw new NotSupportedException(Message);
    public Task SetLockedAsync(Guid personId, bool locked, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// Repair throws whatever keepBackups is, including 0 or a negative count.
    /// </summary>
    public Task<int> RepairDatabaseAsync(Phrase description, int keepBackups) => throw new NotSupportedException(Message);
    /// <summary>
    /// Locating media throws before the folder is looked at or progress is reported.
    /// </summary>
    public Task<int> LocateMediaFilesAsync(string folder, IProgress<double>? progress = null, CancellationToken cancellationToken = default) => throw new NotSupportedException(Message);
    public Task FixProblemsAsync(IReadOnlyList<ProblemFix> fixes, Phrase description) => throw new NotSupportedException(Message);
    public Task<IReadOnlyList<DeletedChange>> ReadDeletionsAsync(CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<DeletedChange>>(Array.Empty<DeletedChange>());
    public Task<ForgetResult> ForgetAsync(IReadOnlyCollection<Guid> deletions, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// A completed 0 for any date: with no backups there is nothing to delete, so this cleanup
    /// succeeds with a count instead of throwing.
    /// </summary>
    public Task<int> DeleteBackupsBeforeAsync(DateTimeOffset before) => Task.FromResult(0);
    public Task MarkNotSameAsync(Guid personId, Guid otherId, Phrase description) => throw new NotSupportedException(Message);
    public Task ClearNotSameAsync(Guid personId, Guid otherId, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// Null for any pair of ids, including the same id twice, so a merge screen has no facts to
    /// show; MergePersonsAsync throws.
    /// </summary>
    public Task<PersonMergeFacts?> ReadMergeAsync(Guid firstId, Guid secondId, CancellationToken cancellationToken = default) => Task.FromResult<PersonMergeFacts?>(null);
    public Task MergePersonsAsync(PersonMergeChoices choices, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// SourceCatalog.Empty rather than null, matching the other catalog reads.
    /// </summary>
    public Task<SourceCatalog> ReadSourcesAsync(CancellationToken cancellationToken = default) => Task.FromResult(SourceCatalog.Empty);
    public Task<IReadOnlyList<SourceCoverageEntry>> ReadSourceCoverageAsync(CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<SourceCoverageEntry>>(Array.Empty<SourceCoverageEntry>());
    public Task<SourceRecord?> ReadSourceAsync(Guid sourceId, CancellationToken cancellationToken = default) => Task.FromResult<SourceRecord?>(null);
    public Task<Guid> AddSourceAsync(SourceInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdateSourceAsync(Guid sourceId, SourceInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task<Guid> CopySourceAsync(Guid sourceId, Phrase description) => throw new NotSupportedException(Message);
    public Task DeleteSourceAsync(Guid sourceId, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// Export throws for any selection, even when both id collections are empty.
    /// </summary>
    public Task<SourceExportResult> ExportSourcesAsync(IReadOnlyCollection<Guid> sourceIds, IReadOnlyCollection<Guid> collectionIds,
        string path, CancellationToken cancellationToken = default) => throw new NotSupportedException(Message);
    /// <summary>
    /// Both ImportSourcesAsync overloads throw, whether given a path or an already loaded
    /// SourceTransferFile.
    /// </summary>
    public Task<SourceImportResult> ImportSourcesAsync(string path, Phrase description) => throw new NotSupportedException(Message);
    public Task<SourceImportResult> ImportSourcesAsync(SourceTransferFile file, Phrase description) => throw new NotSupportedException(Message);
    public Task AddSourceNoteAsync(Guid sourceId, NoteInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdateSourceNoteAsync(Guid sourceId, Guid noteId, NoteInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task DeleteSourceNoteAsync(Guid sourceId, Guid noteId, Phrase description) => throw new NotSupportedException(Message);
    public Task<Guid> AddRepositoryAsync(RepositoryInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdateRepositoryAsync(Guid repositoryId, RepositoryInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task DeleteRepositoryAsync(Guid repositoryId, Phrase description) => throw new NotSupportedException(Message);
    public Task<Guid> AddCollectionAsync(CollectionInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdateCollectionAsync(Guid collectionId, CollectionInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task DeleteCollectionAsync(Guid collectionId, Phrase description) => throw new NotSupportedException(Message);

    /// <summary>
    /// entityType and entityId are not checked; any pair gives the shared empty list.
    /// </summary>
    public Task<IReadOnlyList<FactCitationRecord>> ReadFactCitationsAsync(string entityType, Guid entityId, CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<FactCitationRecord>>(Array.Empty<FactCitationRecord>());
    public Task<IReadOnlyList<CitationRecord>> ReadSourceCitationsAsync(Guid sourceId, CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<CitationRecord>>(Array.Empty<CitationRecord>());
    public Task<CitationCatalog> ReadCitationsAsync(CancellationToken cancellationToken = default) => Task.FromResult(CitationCatalog.Empty);
    public Task<CitationRecord?> ReadCitationAsync(Guid citationId, CancellationToken cancellationToken = default) => Task.FromResult<CitationRecord?>(null);
    public Task<Guid> AddCitationAsync(CitationInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdateCitationAsync(Guid citationId, CitationInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task DeleteCitationAsync(Guid citationId, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// Both MergeCitationsAsync overloads throw, whether given a list of merges or a single choice.
    /// </summary>
    public Task MergeCitationsAsync(IReadOnlyList<CitationMerge> merges, Phrase description) => throw new NotSupportedException(Message);
    public Task MergeCitationsAsync(CitationMergeChoice choice, Phrase description) => throw new NotSupportedException(Message);
    public Task MergeSourcesAsync(SourceMergeChoice choice, Phrase description) => throw new NotSupportedException(Message);
    public Task MergeRepositoriesAsync(RepositoryMergeChoice choice, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// Citing throws for any entity type, so no citation link can be added.
    /// </summary>
    public Task CiteAsync(string entityType, Guid entityId, FactCitationInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task AddNoteAsync(Guid personId, NoteInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdateNoteAsync(Guid personId, Guid noteId, NoteInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task DeleteNoteAsync(Guid personId, Guid noteId, Phrase description) => throw new NotSupportedException(Message);
    public Task AddNameAsync(Guid personId, NameInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdateNameAsync(Guid nameId, NameInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task DeleteNameAsync(Guid nameId, Phrase description) => throw new NotSupportedException(Message);
    public Task AddEventAsync(Guid personId, EventInput input, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// Empty list of own historical events; adding, updating and deleting them throw.
    /// </summary>
    public Task<IReadOnlyList<OwnHistoricalEvent>> ReadHistoricalEventsAsync(CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<OwnHistoricalEvent>>(Array.Empty<OwnHistoricalEvent>());
    public Task AddHistoricalEventAsync(OwnHistoricalEventInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdateHistoricalEventAsync(Guid id, OwnHistoricalEventInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task DeleteHistoricalEventAsync(Guid id, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// The only query here that builds non-empty data. It passes the full OnlineSearchList.All to
    /// OnlineSearchRules.Merge together with an empty array of own searches, so whatever Merge
    /// gives for the shipped list alone is offered. The merge runs on the calling thread before
    /// Task.FromResult wraps it.
    /// </summary>
    public Task<IReadOnlyList<OnlineSearch>> ReadOnlineSearchesAsync(CancellationToken cancellationToken = default)
        => Task.FromResult(OnlineSearchRules.Merge(OnlineSearchList.All, Array.Empty<OwnOnlineSearch>()));
    /// <summary>
    /// Saving, hiding, following and deleting online searches all throw, so the list above stays
    /// the shipped list and can't be changed here.
    /// </summary>
    public Task SaveOnlineSearchAsync(OnlineSearch existing, OnlineSearchInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task SetOnlineSearchHiddenAsync(OnlineSearch search, bool hidden, Phrase description) => throw new NotSupportedException(Message);
    public Task FollowShippedOnlineSearchAsync(Guid id, bool takeShipped, Phrase description) => throw new NotSupportedException(Message);
    public Task DeleteOnlineSearchAsync(Guid id, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// No tags exist, and every tag command below throws for any entity type, id, name or color.
    /// </summary>
    public Task<IReadOnlyList<TagRecord>> ReadTagsAsync(CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<TagRecord>>(Array.Empty<TagRecord>());
    public Task AddTagAsync(string entityType, Guid entityId, Guid tagId, Phrase description) => throw new NotSupportedException(Message);
    public Task AddNewTagAsync(string entityType, Guid entityId, string name, string color, Phrase description) => throw new NotSupportedException(Message);
    public Task RemoveTagAsync(string entityType, Guid entityId, Guid tagId, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdateTagAsync(Guid tagId, string name, string color, Phrase description) => throw new NotSupportedException(Message);
    public Task<IReadOnlyList<TagUse>> ReadTagUsesAsync(CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<TagUse>>(Array.Empty<TagUse>());
    public Task CreateTagAsync(string name, string color, Phrase description) => throw new NotSupportedException(Message);
    public Task MergeTagsAsync(Guid fromId, Guid intoId, Phrase description) => throw new NotSupportedException(Message);
    public Task DeleteTagAsync(Guid tagId, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdateEventAsync(Guid personId, Guid eventId, EventInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task DeleteEventAsync(Guid personId, Guid eventId, Phrase description) => throw new NotSupportedException(Message);

    /// <summary>
    /// MediaCatalog.Empty and a null item for any id; every media change below throws.
    /// </summary>
    public Task<MediaCatalog> ReadMediaAsync(CancellationToken cancellationToken = default) => Task.FromResult(MediaCatalog.Empty);
    public Task<MediaRecord?> ReadMediaItemAsync(Guid mediaId, CancellationToken cancellationToken = default) => Task.FromResult<MediaRecord?>(null);
    /// <summary>
    /// progress is not nullable here, yet it is never reported to; the throw happens before either
    /// optional argument is looked at.
    /// </summary>
    public Task<MediaImportResult> ImportMediaAsync(IReadOnlyList<string> paths, IProgress<double> progress, CancellationToken cancellationToken,
        Guid? collectionId = null, MediaLinkTarget? linkTo = null) => throw new NotSupportedException(Message);
    /// <summary>
    /// LinkedMediaList.Empty for any set of targets, so screens showing linked pictures find none.
    /// </summary>
    public Task<LinkedMediaList> ReadLinkedMediaAsync(IReadOnlyList<MediaLinkTarget> records, CancellationToken cancellationToken = default)
        => Task.FromResult(LinkedMediaList.Empty);
    public Task<IReadOnlyList<EventImage>> ReadEventImagesAsync(IReadOnlyList<Guid> eventIds, CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<EventImage>>(Array.Empty<EventImage>());
    public Task LinkMediaAsync(IReadOnlyCollection<Guid> mediaIds, IReadOnlyCollection<MediaLinkTarget> targets, Phrase description)
        => throw new NotSupportedException(Message);
    public Task UnlinkMediaAsync(Guid linkId, Phrase description) => throw new NotSupportedException(Message);
    public Task SetMediaDisplayAsync(MediaDisplayInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task SetMediaToneAsync(IReadOnlyCollection<Guid> mediaIds, PictureTone tone, Phrase description) => throw new NotSupportedException(Message);
    public Task SetMediaLevelsAsync(IReadOnlyCollection<MediaLevelsInput> files, Phrase description) => throw new NotSupportedException(Message);
    public Task SetPersonPictureAsync(Guid mediaId, Guid personId, MediaCrop? region, Phrase description) => throw new NotSupportedException(Message);
    public Task ClearPersonPictureAsync(Guid personId, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// Child order and parent link changes throw whatever lists or ids are given, including empty
    /// lists.
    /// </summary>
    public Task SetChildOrderAsync(IReadOnlyList<Guid> parents, IReadOnlyList<Guid> children, Phrase description) => throw new NotSupportedException(Message);
    public Task ClearChildOrderAsync(IReadOnlyList<Guid> parents, IReadOnlyList<Guid> children, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// Null for any parent and child pair, as with ReadCoupleAsync below.
    /// </summary>
    public Task<ParentLinkRecord?> ReadParentLinkAsync(Guid parentId, Guid childId, CancellationToken cancellationToken = default) => Task.FromResult<ParentLinkRecord?>(null);
    public Task LinkRelativesAsync(RelativesLink link, Phrase description) => throw new NotSupportedException(Message);
    public Task ChangeParentLinkAsync(Guid linkId, ParentLinkChange change, Phrase description) => throw new NotSupportedException(Message);
    public Task RemoveParentLinkAsync(Guid linkId, IReadOnlyCollection<Guid> couples, Phrase description) => throw new NotSupportedException(Message);
    public Task<CoupleRecord?> ReadCoupleAsync(Guid coupleId, CancellationToken cancellationToken = default) => Task.FromResult<CoupleRecord?>(null);
    public Task ChangeCoupleAsync(Guid coupleId, CoupleChange change, Phrase description) => throw new NotSupportedException(Message);
    public Task RemoveCoupleAsync(Guid coupleId, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdateMediaManyAsync(IReadOnlyCollection<Guid> mediaIds, MediaBatchInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task<Guid> AddMediaCollectionAsync(CollectionInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task SetMediaInCollectionAsync(IReadOnlyCollection<Guid> mediaIds, Guid collectionId, bool add, Phrase description) => throw new NotSupportedException(Message);
    public Task UpdateMediaAsync(Guid mediaId, MediaInput input, Phrase description) => throw new NotSupportedException(Message);
    public Task DeleteMediaAsync(IReadOnlyCollection<Guid> mediaIds, Phrase description) => throw new NotSupportedException(Message);
    /// <summary>
    /// A null stream, not an empty one: callers must check for null before reading, and there is
    /// nothing to dispose.
    /// </summary>
    public Task<Stream?> OpenMediaFileAsync(string contentHash, string fileName, CancellationToken cancellationToken = default) => Task.FromResult<Stream?>(null);
    /// <summary>
    /// Null for any content hash and size.
    /// </summary>
    public Task<byte[]?> ReadThumbnailAsync(string contentHash, int size, CancellationToken cancellationToken = default) => Task.FromResult<byte[]?>(null);
    /// <summary>
    /// Completes without storing anything, so a thumbnail saved here is not returned by a later
    /// ReadThumbnailAsync, which stays null.
    /// </summary>
    public Task SaveThumbnailAsync(string contentHash, int size, byte[] image) => Task.CompletedTask;

    /// <summary>
    /// Both descriptions are null because no change is ever recorded, and UndoStateChanged never
    /// fires since its accessors keep no handler.
    /// </summary>
    public string? UndoDescription => null;
    public string? RedoDescription => null;
    public event EventHandler? UndoStateChanged { add { } remove { } }
    /// <summary>
    /// force is ignored; UndoOutcome.Nothing is returned instead of throwing, so undo and redo
    /// commands can run without error.
    /// </summary>
    public Task<UndoOutcome> UndoAsync(bool force = false) => Task.FromResult(UndoOutcome.Nothing);
    public Task<UndoOutcome> RedoAsync(bool force = false) => Task.FromResult(UndoOutcome.Nothing);

    /// <summary>
    /// Deleting a database throws for any path and name.
    /// </summary>
    public Task DeleteAsync(string path, string name) => throw new NotSupportedException(Message);
    /// <summary>
    /// Synchronous and empty, so RestoreAsync and DeleteForeverAsync, which throw, are never
    /// offered an item from this list.
    /// </summary>
    public IReadOnlyList<DeletedDatabaseInfo> ListDeleted() => Array.Empty<DeletedDatabaseInfo>();
    public Task<string> RestoreAsync(DeletedDatabaseInfo deleted) => throw new NotSupportedException(Message);
    public Task DeleteForeverAsync(DeletedDatabaseInfo deleted) => throw new NotSupportedException(Message);

    public string? SecondBackupFolder { set => secondBackupFolder = value; }
    /// <summary>
    /// No backups are listed, and BackupsFolder is null because there is no backup location.
    /// </summary>
    public IReadOnlyList<DatabaseBackupInfo> ListBackups() => Array.Empty<DatabaseBackupInfo>();
    public string? BackupsFolder => null;
    /// <summary>
    /// A completed null for both onlyIfDue values and any keep count, so a scheduled backup reports
    /// none made instead of failing; RestoreBackupAsync throws, and ListBackups never lists a
    /// backup to restore.
    /// </summary>
    public Task<DatabaseBackupInfo?> BackUpAsync(bool onlyIfDue, int keep) => Task.FromResult<DatabaseBackupInfo?>(null);
    public Task<int> RestoreBackupAsync(DatabaseBackupInfo backup, int keep) => throw new NotSupportedException(Message);
}
