/*
 * Tags are read through TreeDetailsReader.Query inside a deferred transaction, and written through
 * a ChangeBuilder that collects the inserts, updates and deletes. Each write method checks its
 * preconditions (live tag, live and unlocked record of an allowed type, #RRGGBB colour) before
 * changing any row. Each record whose tags change is passed to AddSubject. Names go through
 * TagRules.Clean and are compared with TagRules.Same, so Add and Update refuse a name that
 * FindByName already finds on another live tag. Merge and Delete move or remove a tag's tag_ref
 * rows before RecordDeletion marks the tag itself deleted.
 */
using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Data.Changes;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// <summary>
/// Reads and writes the tags of a tree.
/// </summary>
public static class TagEditor
{
    /// <summary>Tags that have not been deleted, by name.</summary>
    public static IReadOnlyList<TagRecord> Read(SqliteConnection connection, CancellationToken cancellationToken = default)
    {
        var result = new List<TagRecord>();
        using var transaction = connection.BeginTransaction(deferred: true);
        TreeDetailsReader.Query(
            connection, transaction, cancellationToken,
            "SELECT id, name, color FROM tag WHERE deleted_at IS NULL ORDER BY name COLLATE NOCASE, id;",
            r => result.Add(new TagRecord(Ids.FromBytes((byte[])r.GetValue(0)), r.GetString(1), TreeDetailsReader.Text(r, 2))));
        transaction.Commit();
        return result;
    }

    /// <summary>
    /// Every live tag with how many live uses it has on people and on other
    /// records.
    /// </summary>
    public static IReadOnlyList<TagUse> ReadUses(SqliteConnection connection,
                                                 CancellationToken cancellationToken = default)
    {
        var result = new List<TagUse>();
        using var transaction = connection.BeginTransaction(deferred: true);
        // The counts are correlated subqueries rather than a join, so a tag with no uses is still
        // listed, with zero and zero. Deleted tag_ref rows are not counted. Every entity type
        // other than 'person' falls into the second count.
        TreeDetailsReader.Query(connection, transaction, cancellationToken, """
            SELECT t.id, t.name, t.color,
                   (SELECT count(*) FROM tag_ref r WHERE r.tag_id = t.id AND r.deleted_at IS NULL AND r.entity_type = 'person'),
                   (SELECT count(*) FROM tag_ref r WHERE r.tag_id = t.id AND r.deleted_at IS NULL AND r.entity_type <> 'person')
            FROM tag t
            WHERE t.deleted_at IS NULL
            ORDER BY t.name COLLATE NOCASE, t.id;
            """,
            r => result.Add(new TagUse(
                new TagRecord(Ids.FromBytes((byte[])r.GetValue(0)), r.GetString(1), TreeDetailsReader.Text(r, 2)),
                r.GetInt32(3), r.GetInt32(4))));
        transaction.Commit();
        return result;
    }

    /// <summary>Creates a tag and returns its id.</summary>
    public static Guid Add(ChangeBuilder b, string name, string color)
    {
        // Cleaning comes first so that the duplicate check and the stored name both use the
        // cleaned form; a name Clean rejects stops here, before any row is written.
        var clean = TagRules.Clean(name) ?? throw new InvalidOperationException(Texts.Tags.NeedsName);
        RequireColor(color);
        if (FindByName(b, clean) is not null) throw new InvalidOperationException(Texts.Tags.NameTaken(clean));
        return b.Insert("tag", new Dictionary<string, object?>
        {
            ["name"] = clean, ["color"] = color,
        });
    }

    /// <summary>
    /// Folds one tag into another. A record carrying both is left with the
    /// one it already had, which is what the primary key would have refused.
    /// </summary>
    public static void Merge(ChangeBuilder b, Guid fromId, Guid intoId)
    {
        // Refused before any lookup, because merging a tag into itself would delete the tag after
        // its refs had been retagged to it.
        if (fromId == intoId) throw new ArgumentException("A tag cannot be merged into itself.", nameof(intoId));
        RequireTag(b, fromId);
        RequireTag(b, intoId);
        foreach (var use in b.FindLive("tag_ref", "tag_id", fromId))
        {
            var entityType = (string)use["entity_type"]!;
            var entityId = (byte[])use["entity_id"]!;
            // If the record already carries the target tag, the old ref is deleted instead of
            // retagged, so the record keeps one ref. For example, a person tagged A and B, with A
            // merged into B, keeps only its B ref.
            var alreadyHas = b.FindLive("tag_ref", ("tag_id", intoId), ("entity_type", entityType), ("entity_id", entityId)).Count > 0;
            if (alreadyHas) b.Delete("tag_ref", use["id"]);
            else b.Update("tag_ref", use["id"], "tag_id", Ids.ToBytes(intoId));
            // Both branches change what the record is tagged with, so the record is a subject
            // either way.
            b.AddSubject(entityType, Ids.FromBytes(entityId));
        }
        // The tag goes only after all its live refs have been moved or removed.
        RecordDeletion.DeleteRecord(b, "tag", fromId);
    }

    /// <summary>Deletes a tag and takes it off everything.</summary>
    public static void Delete(ChangeBuilder b, Guid tagId)
    {
        RequireTag(b, tagId);
        // Refs are deleted one by one so that each tagged record is added as a subject before the
        // tag itself is removed.
        foreach (var use in b.FindLive("tag_ref", "tag_id", tagId))
        {
            b.Delete("tag_ref", use["id"]);
            b.AddSubject((string)use["entity_type"]!, Ids.FromBytes((byte[])use["entity_id"]!));
        }
        RecordDeletion.DeleteRecord(b, "tag", tagId);
    }

    /// <summary>Puts <paramref name="tagId"/> on the record, unless it is already there.</summary>
    public static void Attach(ChangeBuilder b, string entityType, Guid entityId, Guid tagId)
    {
        RequireRecord(b, entityType, entityId);
        RequireTag(b, tagId);
        // Attaching twice is harmless: the method returns before inserting and adds no subject.
        if (b.FindLive("tag_ref", ("tag_id", tagId), ("entity_type", entityType), ("entity_id", entityId)).Count > 0) return;
        b.Insert("tag_ref", new Dictionary<string, object?>
        {
            ["tag_id"] = tagId, ["entity_type"] = entityType, ["entity_id"] = entityId,
        });
        b.AddSubject(entityType, entityId);
    }

    /// <summary>
    /// Puts a tag on a record, creating it first if the name is new.
    /// Returns the id of the tag that was put on.
    /// </summary>
    public static Guid AttachNew(ChangeBuilder b, string entityType, Guid entityId, string name, string color)
    {
        RequireRecord(b, entityType, entityId);
        var clean = TagRules.Clean(name) ?? throw new InvalidOperationException(Texts.Tags.NeedsName);
        RequireColor(color);
        // An existing tag of the same name, in any case, is reused with its own colour, and the
        // given colour is ignored. The colour is still validated above, so a bad colour fails even
        // when the tag exists.
        var tagId = FindByName(b, clean) ?? b.Insert("tag", new Dictionary<string, object?>
        {
            ["name"] = clean, ["color"] = color,
        });
        // Attach checks the record and the tag again, and skips the insert if the record already
        // has the tag.
        Attach(b, entityType, entityId, tagId);
        return tagId;
    }

    /// <summary>Takes a tag off a record.</summary>
    public static void Detach(ChangeBuilder b, string entityType, Guid entityId, Guid tagId)
    {
        RequireRecord(b, entityType, entityId);
        // The tag is not required to be live. If the record has no such ref, nothing is deleted
        // and no subject is added.
        foreach (var use in b.FindLive("tag_ref", ("tag_id", tagId), ("entity_type", entityType), ("entity_id", entityId)))
        {
            b.Delete("tag_ref", use["id"]);
            b.AddSubject(entityType, entityId);
        }
    }

    /// <summary>Renames a tag and sets its colour.</summary>
    public static void Update(ChangeBuilder b, Guid tagId, string? name, string? color)
    {
        RequireTag(b, tagId);
        var clean = TagRules.Clean(name) ?? throw new InvalidOperationException(Texts.Tags.NeedsName);
        RequireColor(color);
        // A match on the tag's own id is allowed, so changing only the colour or the case of the
        // name passes.
        if (FindByName(b, clean) is { } other && other != tagId) throw new InvalidOperationException(Texts.Tags.NameTaken(clean));
        b.Update("tag", tagId, new Dictionary<string, object?> { ["name"] = clean, ["color"] = color });
    }

    /// <summary>A live tag by its name, ignoring case.</summary>
    private static Guid? FindByName(ChangeBuilder b, string name) =>
        b.FindLiveWhereNull("tag", "deleted_at")
            .Where(row => TagRules.Same((string)row["name"]!, name))
            .Select(row => (Guid?)Ids.FromBytes((byte[])row["id"]!))
            .FirstOrDefault();

    /// <summary>
    /// The type is checked against TagRules.EntityTypes before it is used as a table name in b.Get.
    /// A missing or deleted row is refused, and so is a row whose locked column holds 1. A table
    /// without a locked column passes the last check.
    /// </summary>
    private static void RequireRecord(ChangeBuilder b, string entityType, Guid entityId)
    {
        if (!TagRules.EntityTypes.Contains(entityType))
            throw new ArgumentException($"A tag cannot be put on '{entityType}'.", nameof(entityType));
        var row = b.Get(entityType, entityId);
        if (row is null || row["deleted_at"] is not null)
            throw new InvalidOperationException(Texts.Notes.RecordGone);
        if (row.TryGetValue("locked", out var locked) && locked is long l && l == 1)
            throw new InvalidOperationException(Texts.Tags.RecordLocked);
    }

    private static void RequireTag(ChangeBuilder b, Guid tagId)
    {
        // A tag that was never there and one that is marked deleted are refused alike.
        if (!RecordDeletion.IsLive(b, "tag", tagId)) throw new InvalidOperationException(Texts.Tags.TagGone);
    }

    private static void RequireColor(string? color)
    {
        if (!TagRules.IsColor(color)) throw new ArgumentException($"'{color}' is not a color written #RRGGBB.", nameof(color));
    }
}
