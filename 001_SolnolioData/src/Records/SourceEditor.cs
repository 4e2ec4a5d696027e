/*
 * Stages the creation, editing, copying, merging and deletion of source records on a
 * ChangeBuilder. Each public method first checks that the records involved are live. It then
 * writes the source row and its child rows (repository holdings, coverage events, web links,
 * collection memberships, notes) and calls AddSubject for every record it touches. Add and Update
 * share Fields, SyncCoverage, SyncCollections and WebLinkEditor.Sync. Copy and Merge work on raw
 * column dictionaries returned by the builder. Every rejected input throws
 * InvalidOperationException with a localized message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Records;
using Solnolio.Data.Changes;
using SourceMessages = Solnolio.Core.Localization.Texts.SourceMessages;

namespace Solnolio.Data.Records;

public static class SourceEditor
{
    /// <summary>
    /// Fields runs before the first insert, so a blank title or an unknown classification throws
    /// before any row is staged. A repository holding is created only when the input names one, and
    /// it starts at sort_order 0.
    /// </summary>
    public static Guid Add(ChangeBuilder b, SourceInput input)
    {
        var source = b.Insert("source", Fields(input));
        var repository = input.Repository;
        if (repository is not null)
        {
            // The repository must be live before a holding can point at it.
            RequireRepository(b, repository.RepositoryId);
            b.Insert("source_repository", new Dictionary<string, object?>()
            {
                ["source_id"] = source,
                ["repository_id"] = repository.RepositoryId,
                ["call_number"] = EditorText.Clean(repository.CallNumber),
                ["sort_order"] = 0L
            });
        }

        // The source is new, so it has no existing rows and the sync calls only insert. Null lists
        // are treated as empty.
        SyncCoverage(b, source, input.Coverage ?? []);
        WebLinkEditor.Sync(b, "source", source, input.Links ?? []);
        // Collections turns the typed names into ids and may create new source collections on the
        // way.
        SyncCollections(b, source, Collections(b, input));
        // A note is created only on Add, and only when the cleaned text is non-null. Update never
        // touches notes.
        var note = EditorText.Clean(input.Note);
        if (note is not null)
            NoteEditor.Add(b, "source", source, new NoteInput("general", note));
        b.AddSubject("source", source);
        return source;
    }

    /// <summary>
    /// Fields returns all eight columns, so Update overwrites every one of them instead of patching
    /// only the ones the input changed.
    /// </summary>
    public static void Update(ChangeBuilder b, Guid sourceId, SourceInput input)
    {
        RequireSource(b, sourceId);
        b.Update("source", sourceId, Fields(input));
        // Only the first holding by sort order is synced. Any further holdings are left as they
        // are.
        SyncRepository(b, sourceId, input.Repository);
        // A null coverage list becomes empty, which deletes every existing coverage row.
        SyncCoverage(b, sourceId, input.Coverage ?? []);
        WebLinkEditor.Sync(b, "source", sourceId, input.Links ?? []);
        SyncCollections(b, sourceId, Collections(b, input));
        b.AddSubject("source", sourceId);
    }

    /// <summary>
    /// Duplicates the source with a unique title, then copies its holdings, coverage, links,
    /// collection memberships and live notes so that each points at the new id.
    /// </summary>
    public static Guid Copy(ChangeBuilder b, Guid sourceId)
    {
        RequireSource(b, sourceId);
        var row = b.Get("source", sourceId);
        // TitleFor receives a predicate that reports whether a live source already uses a
        // candidate title.
        var values = CopyValues(row, ("title", SourceCopies.TitleFor((string)row["title"], title => b.FindLive("source", "title", title).Count > 0)));
        var copy = b.Insert("source", values);
        foreach (var holding in b.FindLive("source_repository", "source_id", sourceId))
            b.Insert("source_repository", CopyValues(holding, ("source_id", copy)));
        foreach (var coverage in b.FindLive("source_event", "source_id", sourceId))
            b.Insert("source_event", CopyValues(coverage, ("source_id", copy)));
        foreach (var link in b.FindLive("web_link", ("entity_type", "source"), ("entity_id", sourceId)))
            b.Insert("web_link", CopyValues(link, ("entity_id", copy)));
        // The copy is appended at the end of each collection the original belongs to. For example,
        // if the members have orders 0, 1 and 4, the copy gets 5. The original is itself a member,
        // so Max always has at least one row.
        foreach (var item in b.FindLive("collection_item", ("entity_type", "source"), ("entity_id", sourceId)))
        {
            var collection = (byte[])item["collection_id"];
            var members = b.FindLive("collection_item", "collection_id", collection);
            b.Insert("collection_item", CopyValues(item, ("entity_id", copy), ("sort_order", members.Max(o => (long)o["sort_order"]) + 1)));
            b.AddSubject("collection", Solnolio.Core.Ids.FromBytes(collection));
        }

        // Notes are copied deeply: each live note gets a new note row and a new note_ref to it, so
        // editing one source's note leaves the other's unchanged. References to missing or deleted
        // notes are skipped.
        foreach (var link in b.FindLive("note_ref", ("entity_type", "source"), ("entity_id", sourceId)))
        {
            var note = b.Get("note", link["note_id"]);
            if (note is null || note["deleted_at"] is not null)
                continue;
            var noteId = b.Insert("note", CopyValues(note));
            b.Insert("note_ref", CopyValues(link, ("note_id", noteId), ("entity_id", copy)));
        }
        b.AddSubject("source", copy);
        return copy;
    }

    /// <summary>
    /// Keep survives and Other is deleted. The fields listed in FromOther take Other's values;
    /// every other column keeps Keep's value.
    /// </summary>
    public static void Merge(ChangeBuilder b, SourceMergeChoice choice)
    {
        if (choice.Keep == choice.Other)
            throw new InvalidOperationException(SourceMessages.MergeSameSource);
        RequireSource(b, choice.Keep);
        RequireSource(b, choice.Other);
        var keep = Solnolio.Core.Ids.ToBytes(choice.Keep);
        var other = Solnolio.Core.Ids.ToBytes(choice.Other);
        var otherRow = b.Get("source", other);
        // Each chosen field is mapped to its column and read from Other's row. An empty FromOther
        // leaves Keep's row untouched.
        var changes = choice.FromOther.ToDictionary(f => SourceColumns[f], f => otherRow[SourceColumns[f]]);
        if (changes.Count > 0)
            b.Update("source", keep, changes);
        foreach (var citation in b.FindLive("citation", "source_id", other))
        {
            b.Update("citation", citation["id"], "source_id", keep);
            b.AddSubject("citation", Solnolio.Core.Ids.FromBytes((byte[])citation["id"]));
        }

        // Other's holdings are appended after Keep's. If Keep has orders 0 and 2, Other's holdings
        // become 3, 4 and so on; if Keep has none, they start at 0.
        var holdings = b.FindLive("source_repository", "source_id", keep);
        var repositoryOrder = holdings.Count == 0 ? 0L : holdings.Max(h => (long)h["sort_order"]) + 1;
        // Processing in sort order keeps Other's holdings in their relative order.
        foreach (var holding in b.FindLive("source_repository", "source_id", other).OrderBy(h => (long)h["sort_order"]))
        {
            // Repository ids are compared as Guids. A holding at a repository Keep already has is
            // passed to RepositoryEditor.Combine instead of being moved.
            var duplicate = holdings.FirstOrDefault(h => Solnolio.Core.Ids.FromBytes((byte[])h["repository_id"]) ==
                Solnolio.Core.Ids.FromBytes((byte[])holding["repository_id"]));
            if (duplicate is not null)
                RepositoryEditor.Combine(b, duplicate, holding);
            else
                b.Update("source_repository", holding["id"], new Dictionary<string, object?> { ["source_id"] = keep, ["sort_order"] = repositoryOrder++ });
        }

        var coverage = b.FindLive("source_event", "source_id", keep);
        foreach (var row in b.FindLive("source_event", "source_id", other))
        {
            // Coverage identical to a row Keep already has is deleted rather than moved, so no
            // duplicates remain.
            if (coverage.Any(c => SameCoverage(c, row)))
                b.Delete("source_event", row["id"]);
            else
                b.Update("source_event", row["id"], "source_id", keep);
        }

        var collections = b.FindLive("collection_item", ("entity_type", "source"), ("entity_id", keep));
        foreach (var item in b.FindLive("collection_item", ("entity_type", "source"), ("entity_id", other)))
        {
            // The collection is marked changed whether the membership is moved or dropped.
            b.AddSubject("collection", Solnolio.Core.Ids.FromBytes((byte[])item["collection_id"]));
            // Byte arrays are compared by content, because array equality compares references.
            if (collections.Any(c => ((byte[])c["collection_id"]).AsSpan().SequenceEqual((byte[])item["collection_id"])))
                b.Delete("collection_item", item["id"]);
            else
                b.Update("collection_item", item["id"], "entity_id", keep);
        }

        // Remaining references to Other are moved before Other is deleted.
        RecordReferences.Move(b, "source", other, keep);
        b.AddSubject("source", choice.Keep);
        b.AddSubject("source", choice.Other);
        RecordDeletion.DeleteRecord(b, "source", other);
    }

    /// <summary>
    /// Two coverage rows match when every column of a, except identity, owner, order and timestamp
    /// columns, equals the same column in b. Binary values are compared byte by byte. A column
    /// missing from b is read as null. Only a's keys are checked.
    /// </summary>
    static bool SameCoverage(IReadOnlyDictionary<string, object?> a, IReadOnlyDictionary<string, object?> b) =>
        a.Keys.Where(k => k is not ("id" or "source_id" or "sort_order" or "created_at" or "updated_at" or "deleted_at"))
            .All(k => a[k] is byte[] left && b.GetValueOrDefault(k) is byte[] right
                ? left.AsSpan().SequenceEqual(right)
                : Equals(a[k], b.GetValueOrDefault(k)));

    /// <summary>
    /// Drops id and timestamp columns so that Insert assigns fresh ones, then applies the
    /// overrides. For example, CopyValues(holding, ("source_id", copy)) keeps the repository and
    /// call number but points the row at the copy.
    /// </summary>
    static Dictionary<string, object?> CopyValues(IReadOnlyDictionary<string, object?> row, params (string Column, object? Value)[] changes)
    {
        var values = row.Where(c => c.Key is not ("id" or "created_at" or "updated_at" or "deleted_at"))
            .ToDictionary(c => c.Key, c => c.Value);
        foreach (var (column, value) in changes)
            values[column] = value;
        return values;
    }

    /// <summary>
    /// Maps merge field choices to columns. Type maps to source_type, not to a column of the same
    /// name.
    /// </summary>
    static readonly Dictionary<Solnolio.Core.Records.SourceField, string> SourceColumns = new()
    {
        [Solnolio.Core.Records.SourceField.Title] = "title", [Solnolio.Core.Records.SourceField.Abbreviation] = "abbreviation",
        [Solnolio.Core.Records.SourceField.Author] = "author", [Solnolio.Core.Records.SourceField.Publication] = "publication",
        [Solnolio.Core.Records.SourceField.Publisher] = "publisher", [Solnolio.Core.Records.SourceField.Type] = "source_type",
        [Solnolio.Core.Records.SourceField.Classification] = "classification", [Solnolio.Core.Records.SourceField.Agency] = "agency"
    };

    /// <summary>
    /// Explicitly chosen ids come first in their given order. Each typed name is then cleaned
    /// (blank names are skipped) and matched case-insensitively against live collections of type
    /// source. A name with no match creates a new collection. Ids already in the list are not added
    /// again.
    /// </summary>
    static List<Guid> Collections(ChangeBuilder b, SourceInput input)
    {
        var result = (input.Collections ?? []).ToList();
        foreach (var raw in input.CollectionNames ?? [])
        {
            var name = EditorText.Clean(raw);
            if (name is null)
                continue;
            var existing = b.FindLive("collection", "collection_type", "source")
                .FirstOrDefault(c => string.Equals(c["name"] as string, name, StringComparison.OrdinalIgnoreCase));
            var id = existing is not null ? Solnolio.Core.Ids.FromBytes((byte[])existing["id"]) : CollectionEditor.Add(b, new CollectionInput(name), "source");
            if (!result.Contains(id))
                result.Add(id);
        }
        return result;
    }

    /// <summary>
    /// Deletion is refused if any citation of this source is used as a person's persona citation.
    /// Otherwise each citation's references are removed, with their owners marked changed, and then
    /// the citations, holdings, coverage and memberships are deleted before the source itself.
    /// </summary>
    public static void Delete(ChangeBuilder b, Guid sourceId)
    {
        RequireSource(b, sourceId);
        foreach (var citation in b.FindLive("citation", "source_id", sourceId))
        {
            var id = (byte[])citation["id"];
            if (b.FindLive("person", "persona_citation_id", id).Count > 0)
                throw new InvalidOperationException(SourceMessages.PersonasOnSource);
            foreach (var reference in b.FindLive("citation_ref", "citation_id", id))
            {
                b.AddSubject((string)reference["entity_type"], Solnolio.Core.Ids.FromBytes((byte[])reference["entity_id"]));
                b.Delete("citation_ref", reference["id"]);
            }
            RecordDeletion.DeleteRecord(b, "citation", id);
        }
        foreach (var row in b.FindLive("source_repository", "source_id", sourceId))
            b.Delete("source_repository", row["id"]);
        foreach (var row in b.FindLive("source_event", "source_id", sourceId))
            b.Delete("source_event", row["id"]);
        foreach (var item in b.FindLive("collection_item", ("entity_type", "source"), ("entity_id", sourceId)))
            b.Delete("collection_item", item["id"]);
        b.AddSubject("source", sourceId);
        RecordDeletion.DeleteRecord(b, "source", sourceId);
    }

    /// <summary>
    /// The title is required after cleaning. Classification may be null or one of
    /// SourceClassifications.All, and it is stored without cleaning. The other text fields are
    /// cleaned.
    /// </summary>
    static Dictionary<string, object?> Fields(SourceInput input)
    {
        var title = EditorText.Clean(input.Title) ?? throw new InvalidOperationException(SourceMessages.SourceNeedsTitle);
        var classification = input.Classification;
        if (classification is not null && !SourceClassifications.All.Contains(classification))
            throw new InvalidOperationException(SourceMessages.NoClassification(classification));
        return new Dictionary<string, object?>
        {
            ["title"] = title,
            ["abbreviation"] = EditorText.Clean(input.Abbreviation),
            ["author"] = EditorText.Clean(input.Author),
            ["publication"] = EditorText.Clean(input.Publication),
            ["publisher"] = EditorText.Clean(input.Publisher),
            ["source_type"] = EditorText.Clean(input.Type),
            ["classification"] = input.Classification,
            ["agency"] = EditorText.Clean(input.Agency)
        };
    }

    /// <summary>
    /// Works only on the primary holding: the lowest sort_order, with ties broken by created_at.
    /// Null input deletes just that holding. If there is no holding, one is inserted. Otherwise its
    /// repository and call number are overwritten.
    /// </summary>
    static void SyncRepository(ChangeBuilder b, Guid sourceId, SourceRepositoryInput? input)
    {
        var row = b.FindLive("source_repository", "source_id", sourceId)
            .OrderBy(h => (long)h["sort_order"]).ThenBy(h => (long)h["created_at"]).FirstOrDefault();
        if (input is null)
        {
            if (row is not null)
                b.Delete("source_repository", row["id"]);
            return;
        }
        RequireRepository(b, input.RepositoryId);
        var call = EditorText.Clean(input.CallNumber);
        if (row is null)
        {
            b.Insert("source_repository", new Dictionary<string, object?>()
            {
                ["source_id"] = sourceId,
                ["repository_id"] = input.RepositoryId,
                ["call_number"] = call,
                ["sort_order"] = 0L
            });
            return;
        }
        var changes = new Dictionary<string, object?>
        {
            ["repository_id"] = input.RepositoryId,
            ["call_number"] = call
        };
        // Medium and medium phrase are reset to null when the repository changes. Updating the
        // same repository keeps them.
        if (Solnolio.Core.Ids.FromBytes((byte[])row["repository_id"]) != input.RepositoryId)
        {
            changes["medium"] = null;
            changes["medium_phrase"] = null;
        }
        b.Update("source_repository", row["id"], changes);
    }

    /// <summary>
    /// Reconciles coverage with the input list. Rows with an Id update existing rows, and an Id
    /// that is not a live row of this source throws. Rows without an Id are inserted only when they
    /// carry event types, a place or a non-empty date. Existing rows not named in the input are
    /// deleted. Sort order is renumbered from 0 in input order: with existing A and B and input [B,
    /// new], B becomes 0, the new row 1, and A is deleted. Blank new rows use no number.
    /// </summary>
    static void SyncCoverage(ChangeBuilder b, Guid sourceId, IReadOnlyList<SourceCoverageInput> rows)
    {
        var existing = b.FindLive("source_event", "source_id", sourceId)
            .ToDictionary(row => Solnolio.Core.Ids.FromBytes((byte[])row["id"]));
        var kept = new HashSet<Guid>();
        long order = 0;
        foreach (var input in rows)
        {
            var types = SourceEventTypes.Format(input.EventTypes);
            var place = EditorText.Clean(input.Place);
            if (input.Id is { } id)
            {
                if (!existing.TryGetValue(id, out var row))
                    throw new InvalidOperationException(SourceMessages.CoverageGone);
                var changes = new Dictionary<string, object?> { ["event_types"] = types, ["sort_order"] = order++ };
                // place_id is cleared only when the recorded text actually changes.
                if (place != row["place_recorded"] as string)
                {
                    changes["place_recorded"] = place;
                    changes["place_id"] = null; // a retyped name no longer names that place.
                }
                b.Update("source_event", id, changes);
                // A null date leaves the stored date unchanged.
                if (input.Date is { } date)
                    b.SetDate("source_event", id, date);
                kept.Add(id);
            }
            else if (types is not null || place is not null || input.Date is { IsEmpty: false })
            {
                // A row kept because of its types or place, with no date, stores the empty date
                // columns.
                var date = input.Date ?? Solnolio.Core.Dates.DateColumns.Empty;
                b.Insert("source_event", new Dictionary<string, object?>()
                {
                    ["source_id"] = sourceId,
                    ["event_types"] = types,
                    ["date_value"] = date.Value,
                    ["date_phrase"] = date.Phrase,
                    ["date_kind"] = date.Kind,
                    ["date_precision"] = date.Precision,
                    ["date_sort"] = date.Sort,
                    ["date_min"] = date.Min,
                    ["date_max"] = date.Max,
                    ["place_recorded"] = place,
                    ["sort_order"] = order++
                });
            }
        }
        foreach (var id in existing.Keys.Where(id => !kept.Contains(id)))
            b.Delete("source_event", id);
    }

    /// <summary>
    /// The first loop deletes unwanted memberships and removes each kept id from wanted, so wanted
    /// then holds only new ids. New memberships are appended after the collection's highest
    /// sort_order. Removing an id after inserting it means an id repeated in the input is inserted
    /// once.
    /// </summary>
    static void SyncCollections(ChangeBuilder b, Guid sourceId, IReadOnlyList<Guid> collections)
    {
        var wanted = collections.ToHashSet();
        foreach (var row in b.FindLive("collection_item", ("entity_type", "source"), ("entity_id", sourceId)))
        {
            var id = Solnolio.Core.Ids.FromBytes((byte[])row["collection_id"]);
            if (!wanted.Remove(id))
            {
                b.Delete("collection_item", row["id"]);
                b.AddSubject("collection", id);
            }
        }
        foreach (var id in collections.Where(wanted.Contains))
        {
            var collection = b.Get("collection", id);
            // The target collection must be live and hold sources.
            if (collection is null || collection["deleted_at"] is not null || collection["collection_type"] as string != "source")
                throw new InvalidOperationException(SourceMessages.CollectionGone);
            var existing = b.FindLive("collection_item", "collection_id", id);
            b.Insert("collection_item", new Dictionary<string, object?>()
            {
                ["collection_id"] = id,
                ["entity_type"] = "source",
                ["entity_id"] = sourceId,
                ["sort_order"] = existing.Count == 0 ? 0L : existing.Max(o => (long)o["sort_order"]) + 1
            });
            b.AddSubject("collection", id);
            wanted.Remove(id);
        }
    }

    /// <summary>
    /// Throws unless the source row exists and is live.
    /// </summary>
    internal static void RequireSource(ChangeBuilder b, Guid sourceId)
    {
        if (!RecordDeletion.IsLive(b, "source", sourceId))
            throw new InvalidOperationException(SourceMessages.SourceGone);
    }

    /// <summary>
    /// Throws unless the repository row exists and is live.
    /// </summary>
    static void RequireRepository(ChangeBuilder b, Guid repositoryId)
    {
        if (!RecordDeletion.IsLive(b, "repository", repositoryId))
            throw new InvalidOperationException(SourceMessages.RepositoryGone);
    }
}
