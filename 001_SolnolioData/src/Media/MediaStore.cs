using System.Globalization;
using System.Security.Cryptography;
using Solnolio.Data.Library;

namespace Solnolio.Data.Media;

/// <summary>
/// A tree's own media files, each kept once under the SHA-256 of its bytes in lower-case hex:
/// <c>ab/ab12….jpg</c> under <see cref="Folder"/>, in folders named for the hash's first two
/// digits, with the extension of the name it came in under. The small copies that lists of
/// pictures show are kept apart, under <c>thumbnails</c>.
/// </summary>
public sealed class MediaStore(string folder)
{
    /// <summary>The folder the files are kept in.</summary>
    public string Folder { get; } = folder;

    /// <summary>The store of the tree at <paramref name="databasePath"/>, in its media folder.</summary>
    public static MediaStore For(string databasePath) => new(DatabaseLibrary.MediaFolder(databasePath));

    /// <summary>Every file the store holds: its hash, where it is and its length.</summary>
    public IReadOnlyList<(string Hash, string Path, long Size)> ListStored()
    {
        var stored = new List<(string Hash, string Path, long Size)>();
        if (!Directory.Exists(Folder)) return stored;
        foreach (var bucket in Directory.EnumerateDirectories(Folder))
        {
            var prefix = Path.GetFileName(bucket);
            foreach (var file in Directory.EnumerateFiles(bucket))
            {
                // Part files and anything else not named for its hash are no stored file.
                var hash = Path.GetFileNameWithoutExtension(file);
                if (DatabaseBackups.IsHash(hash) && hash.StartsWith(prefix, StringComparison.Ordinal))
                    stored.Add((hash, file, new FileInfo(file).Length));
            }
        }
        return stored;
    }

    /// <summary>Where the bytes of <paramref name="hash"/> are, or null when the store does not hold them.</summary>
    public string? Find(string hash, string fileName)
    {
        hash = hash.ToLowerInvariant();
        if (!DatabaseBackups.IsHash(hash)) return null;
        var path = PathOf(hash, fileName);
        if (File.Exists(path)) return path;
        // The same bytes may have come in first under a name with another extension.
        var bucket = Path.GetDirectoryName(path)!;
        return Directory.Exists(bucket)
            ? Directory.EnumerateFiles(bucket, hash + "*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == hash)
            : null;
    }

    /// <summary>The stored bytes of <paramref name="hash"/> to read, or null when the store does not hold them.</summary>
    public Stream? OpenRead(string hash, string fileName)
        => Find(hash, fileName) is { } path ? File.OpenRead(path) : null;

    /// <summary>
    /// Takes in a copy that should hold the bytes of <paramref name="hash"/>. Returns false,
    /// keeping nothing, when its bytes have another hash.
    /// </summary>
    public bool AddCopy(Stream stream, string hash, string fileName, CancellationToken cancellationToken = default)
        => DatabaseBackups.IsHash(hash) && (Find(hash, fileName) is not null || Write(stream, fileName, hash, cancellationToken) is not null);

    /// <summary>Copies the file at <paramref name="path"/> into the store; returns its hash.</summary>
    public string Add(string path, CancellationToken cancellationToken = default)
    {
        using var stream = File.OpenRead(path);
        return Add(stream, path, cancellationToken);
    }

    /// <summary>Copies the bytes of <paramref name="stream"/> into the store as a file named <paramref name="fileName"/>; returns their hash.</summary>
    internal string Add(Stream stream, string fileName, CancellationToken cancellationToken = default)
        => Write(stream, fileName, null, cancellationToken)!;

    /// <summary>Deletes the stored files at <paramref name="paths"/>; returns how many went.</summary>
    public int Remove(IEnumerable<string> paths)
    {
        var removed = 0;
        foreach (var path in paths.Where(File.Exists))
        {
            File.Delete(path);
            removed++;
        }
        return removed;
    }

    /// <summary>Where the small copy of <paramref name="hash"/> at <paramref name="size"/> pixels is kept.</summary>
    public string ThumbnailPath(string hash, int size)
        => Path.Combine(Folder, "thumbnails", size.ToString(CultureInfo.InvariantCulture), hash.ToLowerInvariant());

    private string PathOf(string hash, string fileName)
        => Path.Combine(Folder, hash[..2], hash + Path.GetExtension(fileName).ToLowerInvariant());

    /// <summary>
    /// Copies the bytes into a part file, hashing them on the way, then gives the copy its place
    /// unless the store holds those bytes already. With <paramref name="expected"/> given, a copy
    /// of other bytes is dropped and null returned.
    /// </summary>
    private string? Write(Stream stream, string fileName, string? expected, CancellationToken cancellationToken)
    {
        Directory.CreateDirectory(Folder);
        var part = Path.Combine(Folder, Guid.NewGuid().ToString("N") + ".part");
        try
        {
            string hash;
            using (var output = new FileStream(part, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1 << 16))
            using (var sha = IncrementalHash.CreateHash(HashAlgorithmName.SHA256))
            {
                var buffer = new byte[1 << 16];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    sha.AppendData(buffer, 0, read);
                    output.Write(buffer, 0, read);
                }
                hash = Convert.ToHexStringLower(sha.GetHashAndReset());
            }
            if (expected is not null && hash != expected) return null;
            if (Find(hash, fileName) is null)
            {
                var path = PathOf(hash, fileName);
                Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                File.Move(part, path, overwrite: true);
            }
            return hash;
        }
        finally
        {
            if (File.Exists(part)) File.Delete(part);
        }
    }
}
