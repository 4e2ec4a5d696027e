using Solnolio.Core;
using Solnolio.Core.Localization.Texts;
using Solnolio.Core.Records;
using Solnolio.Data.Changes;

namespace Solnolio.Data.Records;

/// <summary>
/// The editor's records for collections: each kind of
/// collection apart, its name the identity within the kind; deleting a
/// collection removes its memberships but leaves the members in place.
/// </summary>
public static class CollectionEditor
{
    // No insert-or-touch: the editor names the collection itself, and the
    // name is its identity within the kind, so a name taken is a user
    // choice, refused like every other duplicated name here.
    public static Guid Add(ChangeBuilder b, CollectionInput input, string type = "source")
    {
        // Only source and media collections exist. Any other kind is refused before a name is
        // checked.
        if (type is not ("source" or "media"))
            throw new ArgumentException($"There are no collections of '{type}'.", nameof(type));
        var name = RequireName(b, input.Name, type);
        // Only live collections of the same kind count. Sort orders 0, 1 and 4 give the new one 5,
        // and the first collection of a kind gets 0.
        var siblings = b.FindLive("collection", "collection_type", type);
        var id = b.Insert("collection", new Dictionary<string, object?>
        {
            ["collection_type"] = type,
            ["name"] = name,
            ["description"] = EditorText.Clean(input.Description),
            ["sort_order"] = siblings.Count == 0 ? 0 : siblings.Max(o => (long)o["sort_order"]!) + 1,
        });
        b.AddSubject("collection", id);
        return id;
    }

    public static void Update(ChangeBuilder b, Guid collectionId, CollectionInput input)
    {
        // The kind is read from the stored row, so the new name is checked only against
        // collections of the same kind.
        var type = RequireCollection(b, collectionId);
        b.Update("collection", collectionId, new Dictionary<string, object?>
        {
            ["name"] = RequireName(b, input.Name, type, collectionId),
            ["description"] = EditorText.Clean(input.Description),
        });
        b.AddSubject("collection", collectionId);
    }

    public static void Delete(ChangeBuilder b, Guid collectionId)
    {
        RequireCollection(b, collectionId);
        // Memberships go, but their members stay. Each member is marked as a subject because its
        // collections change.
        foreach (var item in b.FindLive("collection_item", "collection_id", collectionId))
        {
            b.AddSubject((string)item["entity_type"]!, Ids.FromBytes((byte[])item["entity_id"]!));
            b.Delete("collection_item", item["id"]!);
        }
        b.AddSubject("collection", collectionId);
        b.Delete("collection", collectionId);
    }

    private static string RequireName(ChangeBuilder b, string name, string type,
        Guid? self = null)
    {
        var cleaned = EditorText.Clean(name)
            ?? throw new InvalidOperationException(SourceMessages.CollectionNeedsName);
        // Names clash regardless of case, so "Letters" and "letters" collide. On update the
        // collection itself is skipped, so keeping its own name passes.
        foreach (var other in b.FindLive("collection", "collection_type", type))
            if (string.Equals(other["name"] as string, cleaned, StringComparison.OrdinalIgnoreCase)
                && Ids.FromBytes((byte[])other["id"]!) != self)
                throw new InvalidOperationException(SourceMessages.CollectionExists(other["name"]!));
        return cleaned;
    }

    /// <summary>The collection's kind; deleted or another kind's count as gone.</summary>
    internal static string RequireCollection(ChangeBuilder b, Guid collectionId, string? type = null)
    {
        var row = b.Get("collection", collectionId);
        // A row with deleted_at set, or of a kind other than the one asked for, counts as gone,
        // the same as a missing row.
        if (row is null || row["deleted_at"] is not null
            || (type is not null && row["collection_type"] as string != type))
            throw new InvalidOperationException(SourceMessages.CollectionGone);
        return (string)row["collection_type"]!;
    }
}
