using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.Core.Media;
using Solnolio.Core.Records;
using Solnolio.Data.Changes;
using Solnolio.Data.Records;
using Microsoft.Data.Sqlite;
using StoredFile = Solnolio.Data.Records.MediaEditor.StoredFile;

namespace Solnolio.Data.Media;

/// <summary>
/// Brings files into a tree: each copied into its media store by hash, measured, and recorded
/// as a media item.
/// </summary>
public static class MediaImporter
{
    /// <summary>
    /// Copies the bytes of <paramref name="stream"/> into the store as the file
    /// <paramref name="name"/>, and reads what the copy says of itself: its type, length,
    /// picture size, turn and EXIF.
    /// </summary>
    public static StoredFile? Store(MediaStore store, Stream stream, string name, CancellationToken cancellationToken = default)
        => Describe(store, store.Add(stream, name, cancellationToken), name);

    /// <summary>Copies the file at <paramref name="path"/> into the store, and reads what it says of itself.</summary>
    public static StoredFile? Store(MediaStore store, string path, CancellationToken cancellationToken = default)
        => Describe(store, store.Add(path, cancellationToken), path);

    /// <summary>
    /// Copies the files at <paramref name="paths"/> into the store and records each new one as
    /// a media item, all in one change. A file whose bytes the tree already holds is not added
    /// again but reported as a duplicate of that item; one that cannot be read is reported, not
    /// thrown. The new items and the held ones go into <paramref name="collectionId"/> and are
    /// linked to <paramref name="linkTo"/> where those are given.
    /// </summary>
    public static MediaImportResult Import(SqliteConnection connection, ChangeWriter writer, MediaStore store,
        IReadOnlyList<string> paths, IProgress<double>? progress, CancellationToken cancellationToken,
        Guid? collectionId = null, MediaLinkTarget? linkTo = null)
    {
        var files = new List<(string Path, StoredFile File)>();
        var failed = new List<MediaImportFailure>();
        for (var i = 0; i < paths.Count; i++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            try
            {
                if (Store(store, paths[i], cancellationToken) is { } file) files.Add((paths[i], file));
            }
            catch (Exception x) when (x is IOException or UnauthorizedAccessException)
            {
                failed.Add(new MediaImportFailure(paths[i], x.Message));
            }
            progress?.Report((i + 1) / (double)paths.Count);
        }
        if (files.Count == 0) return new MediaImportResult([], [], failed);

        var known = Held(connection);
        var items = files.Select(f => f.File).DistinctBy(f => f.ContentHash).ToList();
        var fresh = items.Count(f => !known.ContainsKey(f.ContentHash));
        var name = items[0].FileName;
        Phrase description = collectionId is { } collection
            ? items.Count == 1
                ? Texts.MediaHistory.AddedToCollection(name, CollectionName(connection, collection))
                : Texts.MediaHistory.AddedItemsToCollection(items.Count, CollectionName(connection, collection))
            : fresh == 0
                ? items.Count == 1 ? Texts.MediaHistory.LinkedFile(name) : Texts.MediaHistory.LinkedItems(items.Count)
                : fresh == 1 ? Texts.MediaHistory.AddedToMedia(name) : Texts.MediaHistory.AddedItems(fresh);

        var added = new List<Guid>();
        var duplicates = new List<MediaDuplicate>();
        writer.Execute(description, b =>
        {
            foreach (var (path, file) in files)
            {
                if (known.TryGetValue(file.ContentHash, out var existing)) duplicates.Add(new MediaDuplicate(path, existing));
                else
                {
                    known[file.ContentHash] = MediaEditor.Add(b, file);
                    added.Add(known[file.ContentHash]);
                }
            }
            var all = added.Concat(duplicates.Select(d => d.ExistingId)).Distinct().ToList();
            if (collectionId is { } into) MediaEditor.AddToCollection(b, all, into);
            if (linkTo is not null) MediaEditor.Link(b, all, linkTo);
        });
        return new MediaImportResult(added, duplicates, failed);
    }

    private static StoredFile? Describe(MediaStore store, string hash, string name)
    {
        using var copy = store.OpenRead(hash, name) ?? throw new FileNotFoundException(null, name);
        var size = ImageHeader.ReadSize(copy);
        copy.Position = 0;
        var exif = ExifReader.Read(copy);
        size ??= exif?.Size;
        return new StoredFile(hash, Path.GetFileName(name), MediaTypes.MimeType(name) ?? "application/octet-stream",
            copy.Length, size?.Width, size?.Height, exif?.Rotation ?? 0, exif?.ToJson());
    }

    /// <summary>The live media items by the hash of their files.</summary>
    private static Dictionary<string, Guid> Held(SqliteConnection connection)
    {
        var held = new Dictionary<string, Guid>(StringComparer.Ordinal);
        using var command = connection.CreateCommand();
        command.CommandText = """
            SELECT f.content_hash, f.media_id FROM media_file f JOIN media m ON m.id = f.media_id
            WHERE f.deleted_at IS NULL AND m.deleted_at IS NULL;
            """;
        using var reader = command.ExecuteReader();
        while (reader.Read()) held.TryAdd(reader.GetString(0), Ids.FromBytes((byte[])reader[1]));
        return held;
    }

    private static object CollectionName(SqliteConnection connection, Guid collectionId)
    {
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT name FROM collection WHERE id = $id;";
        command.Parameters.AddWithValue("$id", Ids.ToBytes(collectionId));
        return command.ExecuteScalar() as string is { Length: > 0 } collectionName
            ? collectionName
            : Texts.MediaHistory.TheCollection;
    }
}
