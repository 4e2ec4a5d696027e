/*
 * Imports a source transfer file through a ChangeBuilder, matching records already present before
 * adding any. Each source is matched to a live source by id, or by title and author, or else
 * inserted with its holdings, coverage, links and notes. The map from file ids to database ids
 * built in that pass is what lets the collections be filled afterwards. Repositories are resolved
 * only when a holding needs one, through a State object that caches lookups and counts inserts.
 */
using Solnolio.Core;
using Solnolio.Core.Records;
using Solnolio.Core.Localization;
using Solnolio.Core.Dates;
using Solnolio.Data.Changes;

namespace Solnolio.Data.Records;

public static class SourceImporter
{
    public static SourceImportResult Import(ChangeBuilder b, SourceTransferFile file)
    {
        var repositories = new Dictionary<Guid, SourceTransferRepository>();
        // When the file repeats a repository id, the first entry wins.
        foreach (var r in file.Repositories) repositories.TryAdd(r.Id, r);
        var state = new State(b, repositories);
        // This maps each file source id to the database id it became, whether matched or inserted,
        // and collections use it to translate their member ids.
        var added = new Dictionary<Guid, Guid>();
        int imported = 0, existing = 0;
        foreach (var source in file.Sources)
        {
            // A repeated source id is skipped, so it is neither written again nor counted twice.
            if (added.ContainsKey(source.Id)) continue;
            // A title that is empty after cleaning stops the whole import with an exception.
            var title = EditorText.Clean(source.Title) ?? throw new InvalidOperationException(Texts.SourceMessages.SourceWithoutTitle);
            var found = state.FindSource(source.Id, title, source.Author);
            // A matched source counts as existing, and none of the file's data for it is written,
            // not even holdings or notes.
            if (found is Guid id) { added[source.Id] = id; existing++; continue; }
            added[source.Id] = AddSource(b, state, source, title); imported++;
        }
        var createdCollections = new List<string>();
        var reusedCollections = new List<string>();
        foreach (var item in file.Collections)
        {
            var name = EditorText.Clean(item.Name);
            if (name is null) continue;
            // An existing source collection with the same name, compared ignoring case, is reused,
            // and its stored name is the one reported.
            var existingCollection = b.FindLive("collection", "collection_type", "source").FirstOrDefault(r => string.Equals(r["name"] as string, name, StringComparison.OrdinalIgnoreCase));
            var id = existingCollection is not null ? Ids.FromBytes((byte[])existingCollection["id"]) : CollectionEditor.Add(b, new CollectionInput(name, item.Description), "source");
            if (existingCollection is not null) reusedCollections.Add((string)existingCollection["name"]); else createdCollections.Add(name);
            var rows = b.FindLive("collection_item", "collection_id", id);
            var members = rows.Select(i => Ids.FromBytes((byte[])i["entity_id"])).ToHashSet();
            // New items go after the current ones. With sort orders 0, 1 and 4 the first new item
            // gets 5, and an empty collection starts at 0.
            long order = rows.Count == 0 ? 0 : rows.Max(i => (long)i["sort_order"]) + 1;
            var changed = false;
            // Members that did not import are skipped, and members.Add returning false keeps a
            // source already in the collection, or listed twice, from being inserted again.
            foreach (var old in item.Sources ?? [])
                if (added.TryGetValue(old, out var sourceId) && members.Add(sourceId))
                {
                    b.Insert("collection_item", new Dictionary<string, object?> { ["collection_id"] = id, ["entity_type"] = "source", ["entity_id"] = sourceId, ["sort_order"] = order++ });
                    b.AddSubject("source", sourceId);
                    changed = true;
                }
            // The collection is marked as a subject only when an item was actually added.
            if (changed) b.AddSubject("collection", id);
        }
        return new SourceImportResult(imported, existing, state.RepositoriesAdded, createdCollections, reusedCollections);
    }

    private static Guid AddSource(ChangeBuilder b, State state, SourceTransferSource source, string title)
    {
        // The classification is kept only when it is in SourceClassifications.All exactly as
        // written, otherwise it becomes null.
        var row = new Dictionary<string, object?>
        {
            ["title"] = title,
            ["abbreviation"] = EditorText.Clean(source.Abbreviation),
            ["author"] = EditorText.Clean(source.Author),
            ["publication"] = EditorText.Clean(source.Publication),
            ["publisher"] = EditorText.Clean(source.Publisher),
            ["source_type"] = EditorText.Clean(source.Type),
            ["classification"] = source.Classification is { } classification && SourceClassifications.All.Contains(classification) ? classification : null,
            ["agency"] = EditorText.Clean(source.Agency)
        };
        KeepId(b, "source", source.Id, row);
        var id = b.Insert("source", row);
        // Registering the key lets a later entry with another id but the same title and author
        // match this source instead of adding a second one.
        state.Added(id, title, source.Author);
        long order = 0;
        foreach (var h in source.Holdings ?? [])
            if (state.Repository(h.Repository) is Guid repository)
            {
                var medium = EditorText.Clean(h.Medium)?.ToUpperInvariant();
                string? phrase = EditorText.Clean(h.MediumPhrase);
                // An unknown medium becomes OTHER, and its cleaned text becomes the phrase unless
                // one exists. For example, Microfilm upper-cases to MICROFILM, which is not in
                // Media, so the medium is OTHER and the phrase is Microfilm.
                if (medium is not null && !Media.Contains(medium)) { phrase ??= EditorText.Clean(h.Medium); medium = "OTHER"; }
                b.Insert("source_repository", new Dictionary<string, object?>
                {
                    ["source_id"] = id, ["repository_id"] = repository, ["call_number"] = EditorText.Clean(h.CallNumber), ["medium"] = medium,
                    ["medium_phrase"] = phrase, ["sort_order"] = order++
                });
            }
        // Each child list restarts at 0, and the order advances only for rows actually inserted.
        order = 0;
        foreach (var c in source.Coverage ?? [])
        {
            var types = SourceEventTypes.Format(c.EventTypes ?? []);
            var place = EditorText.Clean(c.Place);
            var dates = DateColumns.FromGedcom(EditorText.Clean(c.Date), EditorText.Clean(c.DatePhrase));
            // Coverage with no event types, no place and no date is skipped.
            if (types is null && place is null && dates.IsEmpty) continue;
            b.Insert("source_event", new Dictionary<string, object?>
            {
                ["source_id"] = id, ["event_types"] = types, ["date_value"] = dates.Value, ["date_phrase"] = dates.Phrase, ["date_kind"] = dates.Kind,
                ["date_precision"] = dates.Precision, ["date_sort"] = dates.Sort, ["date_min"] = dates.Min, ["date_max"] = dates.Max,
                ["place_recorded"] = place, ["sort_order"] = order++
            });
        }
        WebLinkEditor.Sync(b, "source", id, Links(source.Links));
        order = 0;
        var biography = false;
        foreach (var note in source.Notes ?? [])
        {
            // Note text is only trimmed, not cleaned, and notes left empty are skipped.
            var text = note.Text?.Trim();
            if (string.IsNullOrEmpty(text)) continue;
            var type = note.Type is { } value && NoteTypes.All.Contains(value) ? value : "general";
            // Only the first biography note keeps that type, and any later one is stored as
            // general.
            if (type == "biography") { type = biography ? "general" : type; biography = true; }
            var noteId = b.Insert("note", new Dictionary<string, object?>
            {
                ["note_type"] = type,
                ["format"] = note.Format is "plain" or "markdown" ? note.Format : "plain",
                ["text"] = text,
                ["language"] = EditorText.Clean(note.Language)
            });
            b.Insert("note_ref", new Dictionary<string, object?> { ["note_id"] = noteId, ["entity_type"] = "source", ["entity_id"] = id, ["sort_order"] = order++ });
        }
        b.AddSubject("source", id);
        return id;
    }

    /// <summary>
    /// Links with a blank URL are dropped, and unknown link types become other.
    /// </summary>
    private static List<WebLinkInput> Links(IEnumerable<SourceTransferLink>? links) =>
        (links ?? [])
        .Where(l => !string.IsNullOrWhiteSpace(l.Url))
        .Select(l => new WebLinkInput(null, l.Url, WebLinkTypes.All.Contains(l.Type) ? l.Type : "other", EditorText.Clean(l.Label)))
        .ToList();

    /// <summary>
    /// These are the medium codes a holding may keep, compared after upper-casing.
    /// </summary>
    private static readonly HashSet<string> Media = new() { "AUDIO", "BOOK", "CARD", "ELECTRONIC", "FICHE", "FILM", "MAGAZINE", "MANUSCRIPT", "MAP", "NEWSPAPER", "PHOTO", "TOMBSTONE", "VIDEO", "OTHER" };

    private static void KeepId(ChangeBuilder b, string table, Guid id, Dictionary<string, object?> values)
    {
        // The file id goes into the row only when it is not empty and b.Get finds no row for it,
        // so re-importing the same file can later match by id.
        if (id != Guid.Empty && b.Get(table, id) is null) values["id"] = id;
    }

    /// <summary>
    /// The key upper-cases both parts, trims the title and cleans the author, and joins them with
    /// U+0001. A missing author leaves nothing after the separator, so the title Parish register
    /// gives PARISH REGISTER followed by the separator.
    /// </summary>
    private static string Key(string title, string? author) => title.Trim().ToUpperInvariant() + "\u0001" + EditorText.Clean(author)?.ToUpperInvariant();

    /// <summary>
    /// Lookups shared across one import. Both indexes load lazily on first use and then take each
    /// inserted row, so later entries see earlier inserts.
    /// </summary>
    private sealed class State(ChangeBuilder b, Dictionary<Guid, SourceTransferRepository> inFile)
    {
        private Dictionary<string, Guid>? _sourcesByKey;
        private Dictionary<string, Guid>? _repositoriesByName;
        /// <summary>
        /// Each file repository id's outcome is cached, null included, so a repository is resolved
        /// and inserted at most once.
        /// </summary>
        private readonly Dictionary<Guid, Guid?> _repositories = new();
        public int RepositoriesAdded { get; private set; }

        public Guid? FindSource(Guid id, string title, string? author)
        {
            // A non-empty id that is still live wins over a title match.
            if (id != Guid.Empty && RecordDeletion.IsLive(b, "source", id)) return id;
            return Sources().TryGetValue(Key(title, author), out var found) ? found : null;
        }

        public void Added(Guid id, string title, string? author) => Sources().TryAdd(Key(title, author), id);

        public Guid? Repository(Guid fileId)
        {
            if (_repositories.TryGetValue(fileId, out var cached)) return cached;
            Guid? result = null;
            // A repository missing from the file or without a usable name resolves to null.
            if (inFile.TryGetValue(fileId, out var incoming) && EditorText.Clean(incoming.Name) is { } name)
            {
                // The order is the same live id first, then an existing repository with the same
                // trimmed name ignoring case, otherwise a new row.
                if (fileId != Guid.Empty && RecordDeletion.IsLive(b, "repository", fileId)) result = fileId;
                else if (RepositoriesByName().TryGetValue(name, out var existing)) result = existing;
                else
                {
                    var values = new Dictionary<string, object?>
                    {
                        ["name"] = name, ["repository_type"] = EditorText.Clean(incoming.Type), ["address"] = EditorText.Clean(incoming.Address),
                        ["phone"] = EditorText.Clean(incoming.Phone), ["email"] = EditorText.Clean(incoming.Email), ["description"] = EditorText.Clean(incoming.Description)
                    };
                    KeepId(b, "repository", fileId, values);
                    var id = b.Insert("repository", values);
                    WebLinkEditor.Sync(b, "repository", id, Links(incoming.Links));
                    b.AddSubject("repository", id);
                    // Indexing the new name lets later repositories with that name reuse this one.
                    RepositoriesByName()[name] = id; RepositoriesAdded++; result = id;
                }
            }
            _repositories[fileId] = result;
            return result;
        }

        private Dictionary<string, Guid> Sources()
        {
            if (_sourcesByKey is not null) return _sourcesByKey;
            _sourcesByKey = new Dictionary<string, Guid>();
            // On duplicate keys the first row is kept.
            foreach (var row in b.FindLiveWhereNull("source", "deleted_at"))
                _sourcesByKey.TryAdd(Key((string)row["title"], row["author"] as string), Ids.FromBytes((byte[])row["id"]));
            return _sourcesByKey;
        }

        private Dictionary<string, Guid> RepositoriesByName()
        {
            if (_repositoriesByName is not null) return _repositoriesByName;
            _repositoriesByName = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
            foreach (var row in b.FindLiveWhereNull("repository", "deleted_at"))
                _repositoriesByName.TryAdd(((string)row["name"]).Trim(), Ids.FromBytes((byte[])row["id"]));
            return _repositoriesByName;
        }
    }
}
