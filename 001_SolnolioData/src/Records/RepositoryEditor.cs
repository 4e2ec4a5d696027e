using Solnolio.Core;
using Solnolio.Core.Localization.Texts;
using Solnolio.Core.Records;
using Solnolio.Data.Changes;

namespace Solnolio.Data.Records;

/// <summary>
/// The editor's records for repositories. A repository is the
/// place a source sits; linking one to a source carries the copy's own
/// call number and medium, which differ from repository to repository.
/// </summary>
public static class RepositoryEditor
{
    // RepositoryField → repository column, shared by Add and Update.
    private static readonly Dictionary<RepositoryField, string> RepositoryColumns = new()
    {
        [RepositoryField.Name] = "name",
        [RepositoryField.Type] = "repository_type",
        [RepositoryField.Address] = "address",
        [RepositoryField.Phone] = "phone",
        [RepositoryField.Email] = "email",
        [RepositoryField.Description] = "description",
    };

    /// <summary>
    /// Fields throws on a missing name before anything is inserted. Null Links counts as an empty
    /// list, so Sync still runs and the repository starts with no web links.
    /// </summary>
    public static Guid Add(ChangeBuilder b, RepositoryInput input)
    {
        var id = b.Insert("repository", Fields(input));
        WebLinkEditor.Sync(b, "repository", id, input.Links ?? []);
        b.AddSubject("repository", id);
        return id;
    }

    public static void Update(ChangeBuilder b, Guid repositoryId, RepositoryInput input)
    {
        // Only a live repository can be edited. A deleted one is refused rather than revived by
        // the update.
        RequireRepository(b, repositoryId);
        b.Update("repository", repositoryId, Fields(input));
        WebLinkEditor.Sync(b, "repository", repositoryId, input.Links ?? []);
        b.AddSubject("repository", repositoryId);
    }

    public static void Delete(ChangeBuilder b, Guid repositoryId)
    {
        RequireRepository(b, repositoryId);
        // Each link to a source is removed, but the source itself stays. The source is marked as a
        // subject because its list of repositories changes.
        foreach (var link in b.FindLive("source_repository", "repository_id", repositoryId))
        {
            b.AddSubject("source", Ids.FromBytes((byte[])link["source_id"]!));
            b.Delete("source_repository", link["id"]!);
        }
        b.AddSubject("repository", repositoryId);
        RecordDeletion.DeleteRecord(b, "repository", repositoryId);
    }

    /// <summary>
    /// Folds one repository into the other, the sources it holds included.
    /// A source that held both repositories keeps the anchor's link and
    /// gains whatever call number and medium the anchor lacked; the other
    /// link's own call number and medium go with it, whose repository it
    /// was (the other link stops pointing at anything and disappears).
    /// </summary>
    /// <param name="choice">Which repository survives, Keep serves as the
    /// anchor, and which of the other record's fields pass on to it.</param>
    public static void Merge(ChangeBuilder b, RepositoryMergeChoice choice)
    {
        // Keep and Other being the same would fold a record into itself and then delete it, so
        // this is refused before anything is read.
        if (choice.Keep == choice.Other)
            throw new InvalidOperationException(SourceMessages.MergeSameRepository);
        RequireRepository(b, choice.Keep);
        RequireRepository(b, choice.Other);
        var keep = Ids.ToBytes(choice.Keep);
        var other = Ids.ToBytes(choice.Other);

        // The chosen fields are copied as stored on the other row, without cleaning them again. An
        // empty FromOther leaves the anchor's own fields untouched.
        var otherRow = b.Get("repository", other);
        var updates = choice.FromOther.ToDictionary(
            f => RepositoryColumns[f],
            f => otherRow[RepositoryColumns[f]]);
        if (updates.Count > 0)
            b.Update("repository", keep, updates);

        // The anchor's links are read once, before any are repointed. Each of the other
        // repository's links is compared only against the links the anchor already had.
        var keptLinks = b.FindLive("source_repository", "repository_id", keep);
        foreach (var link in b.FindLive("source_repository", "repository_id", other))
        {
            var sourceId = (byte[])link["source_id"]!;
            b.AddSubject("source", Ids.FromBytes(sourceId));
            // Source ids are compared by content, because two byte arrays with equal bytes are
            // still different objects.
            var twin = keptLinks.FirstOrDefault(
                t => ((byte[])t["source_id"]!).AsSpan().SequenceEqual(sourceId));
            if (twin is not null)
                Combine(b, twin, link);
            else
                b.Update("source_repository", link["id"]!, "repository_id", keep);
        }
        // Remaining references to the other repository move to the anchor before it is deleted, so
        // none are left pointing at a deleted record.
        RecordReferences.Move(b, "repository", other, keep);
        b.AddSubject("repository", choice.Keep);
        b.AddSubject("repository", choice.Other);
        // Deletion comes last, after every link and reference has left the record.
        RecordDeletion.DeleteRecord(b, "repository", other);
    }

    /// <summary>
    /// Two links to the same source meet on one: the kept link keeps its
    /// own call number and medium and takes on whatever it lacked from
    /// the other link; the other link's own call number and medium go
    /// with it, and the other link itself stops pointing anywhere.
    /// </summary>
    internal static void Combine(ChangeBuilder b,
        IReadOnlyDictionary<string, object?> kept, IReadOnlyDictionary<string, object?> other)
    {
        var updates = new Dictionary<string, object?>();
        // A value the kept link already has always wins. Only empty fields are filled.
        if (kept["call_number"] is null && other["call_number"] is not null)
            updates["call_number"] = other["call_number"];
        if (kept["medium"] is null && other["medium"] is not null)
        {
            updates["medium"] = other["medium"];
            updates["medium_phrase"] = other["medium_phrase"];
        }
        if (updates.Count > 0)
            b.Update("source_repository", kept["id"]!, updates);
        // The other link is deleted even when nothing was copied from it.
        b.Delete("source_repository", other["id"]!);
    }

    private static Dictionary<string, object?> Fields(RepositoryInput input) => new()
    {
        ["name"] = EditorText.Clean(input.Name)
            ?? throw new InvalidOperationException(SourceMessages.RepositoryNeedsName),
        ["repository_type"] = EditorText.Clean(input.Type),
        ["address"] = EditorText.Clean(input.Address),
        ["phone"] = EditorText.Clean(input.Phone),
        ["email"] = EditorText.Clean(input.Email),
        ["description"] = EditorText.Clean(input.Description),
    };

    private static void RequireRepository(ChangeBuilder b, Guid repositoryId)
    {
        if (!RecordDeletion.IsLive(b, "repository", repositoryId))
            throw new InvalidOperationException(SourceMessages.RepositoryGone);
    }
}
