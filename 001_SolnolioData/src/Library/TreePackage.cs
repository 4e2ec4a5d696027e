using System.IO.Compression;
using System.Text.Json;
using Solnolio.Core.Localization;
using Solnolio.Core;
using Solnolio.Data.Media;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Library;

/// <summary>
/// The manifest.json within a package, read and written without reflection.
/// </summary>
[System.Text.Json.Serialization.JsonSourceGenerationOptions(PropertyNamingPolicy = System.Text.Json.Serialization.JsonKnownNamingPolicy.CamelCase, WriteIndented = true)]
[System.Text.Json.Serialization.JsonSerializable(typeof(TreePackageManifest))]
internal sealed partial class TreePackageJsonContext : System.Text.Json.Serialization.JsonSerializerContext { }

/// <summary>What <see cref="TreePackage.Write"/> made.</summary>
public sealed record TreePackageWritten(string Path, int MediaFiles, long Size);

/// <summary>What <see cref="TreePackage.Extract"/> set up.</summary>
public sealed record TreePackageOpened(string DatabasePath, Guid TreeId, bool MadeOwnTree, int MediaFiles, int DamagedFiles);

/// <summary>
/// A tree as one file, for taking it somewhere, and for receiving one.
///
/// A <c>.solnolio-tree</c> is a ZIP: the tree database (copied with VACUUM INTO, so
/// it is consistent though the program is running) and every file under its media
/// folder, each as itself. Media are stored without compressing what is already
/// compressed, so the package costs about what the media cost.
///
/// Receiving a tree: <c>manifest.json</c> says what the package is. The tree keeps
/// the id its database holds, unless the library already has a tree with that id.
/// </summary>
public static class TreePackage
{
    /// <summary>Extensions of formats that are already compressed, stored as they are.</summary>
    private static readonly HashSet<string> Compressed = new(StringComparer.OrdinalIgnoreCase)
    {
        ".jpg", ".jpeg", ".png", ".gif", ".webp", ".heic", ".heif", ".avif", ".jxl",
        ".pdf", ".zip", ".gdz", ".7z",
        ".docx", ".xlsx", ".pptx", ".odt", ".ods",
        ".mp3", ".m4a", ".aac", ".ogg", ".opus", ".flac",
        ".mp4", ".m4v", ".mov", ".mkv", ".webm", ".avi",
    };

    // --- writing -------------------------------------------------------

    /// <summary>
    /// Makes the package at <paramref name="path"/> with a progress bar.
    ///
    /// Built at a part name first: a package is the whole tree, and a cancelled or
    /// crashed making of one has to leave nothing where the finished thing belongs.
    /// </summary>
    public static TreePackageWritten Write(
        FamilyDatabase database,
        string name,
        MediaStore media,
        string path,
        DateTimeOffset now,
        string programVersion,
        IProgress<double>? progress = null,
        CancellationToken cancellationToken = default)
    {
        var dir = Directory.CreateTempSubdirectory("solnolio-package-").FullName;
        var part = PartPath(path);
        var madePart = false;
        try
        {
            var db = Path.Combine(dir, "tree.solnolio");
            int migration;
            {
                using var connection = database.OpenConnection();
                using var command = connection.CreateCommand();
                command.CommandText = "VACUUM INTO $path;";
                command.Parameters.AddWithValue("$path", db);
                command.ExecuteNonQuery();
                // Read on the live connection, not the copy, so the manifest records the migration
                // the tree was packed at.
                migration = Migrations.GetVersion(connection);
            }
            cancellationToken.ThrowIfCancellationRequested();
            // The copy goes through the same check as the library's backups, so a
            // broken tree is never packed.
            DatabaseBackups.Check(db);

            var stored = media.ListStored();
            // The total counts the database copy and the media as they lie on disk, so the bar
            // reaches 1 when the last media byte is written; the manifest adds nothing worth
            // measuring.
            var copier = new Copier(new FileInfo(db).Length + stored.Sum(s => s.Size), progress, cancellationToken);
            var manifest = new TreePackageManifest(
                "solnolio-tree", 1, database.TreeId.ToString("D"), name,
                now.ToUnixTimeMilliseconds(), programVersion, migration, stored.Count);

            {
                // 64 KB rather than the default 4: this writes one file at a time, and
                // every write the stream buffer cannot carry is a system call on its own.
                using var output = new FileStream(part, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1 << 16);
                // Set only once CreateNew has succeeded, so the cleanup never deletes a part file
                // another run made.
                madePart = true;
                using var zip = new ZipArchive(output, ZipArchiveMode.Create);

                // The manifest first, then the tree database, both deflated; media
                // already compressed are stored, because deflating them costs time
                // and saves nothing.
                using (var stream = Add(zip, "manifest.json", CompressionLevel.Optimal, now))
                    JsonSerializer.Serialize(stream, manifest, TreePackageJsonContext.Default.TreePackageManifest);

                using (var input = OpenRead(db))
                using (var stream = Add(zip, "tree.solnolio", CompressionLevel.Optimal, now))
                    copier.Copy(input, stream);

                foreach (var file in stored)
                {
                    // ZIP names use forward slashes whatever the platform, so a package made on
                    // Windows unpacks the same elsewhere.
                    var at = $"media/{Path.GetRelativePath(media.Folder, file.Path).Replace('\\', '/')}";
                    var level = Compressed.Contains(Path.GetExtension(file.Path))
                        ? CompressionLevel.NoCompression
                        : CompressionLevel.Optimal;
                    using var input = OpenRead(file.Path);
                    using var stream = Add(zip, at, level, now);
                    copier.Copy(input, stream);
                }
            }

            // The finished package replaces any earlier file at that path in one move; a cancelled
            // or failed making never reaches this line, and the part is deleted in the finally.
            File.Move(part, path, overwrite: true);
            return new TreePackageWritten(path, stored.Count, new FileInfo(path).Length);
        }
        finally
        {
            // After a successful move the part is gone and this does nothing; otherwise it removes
            // the half-written package.
            if (madePart) DeleteIfThere(part);
            Directory.Delete(dir, recursive: true);
        }
    }

    /// <summary>
    /// The GUID makes each part name unique, so two makings or extractions aimed at the same path
    /// never share a part file, and CreateNew never meets a leftover.
    /// </summary>
    private static string PartPath(string path) => $"{path}.{Guid.NewGuid():N}.part";

    // --- extracting ----------------------------------------------------

    /// <summary>
    /// Sets the package at <paramref name="packagePath"/> up as the tree database at
    /// <paramref name="databasePath"/> and its media.
    ///
    /// Throws before writing anything if there is already a file or a folder of that
    /// name. The tree keeps its id unless <paramref name="isTaken"/> says the library
    /// already holds it; then it is given a fresh one.
    ///
    /// On any failure, what was written is taken away again.
    /// </summary>
    public static TreePackageOpened Extract(
        string packagePath,
        string databasePath,
        Func<Guid, bool> isTaken,
        IProgress<double>? progress = null,
        CancellationToken cancellationToken = default)
    {
        var mediaFolder = DatabaseLibrary.MediaFolder(databasePath);
        // Checked before anything is written, so the cleanup can remove the database and media
        // folder without touching a tree that was already there.
        if (File.Exists(databasePath) || Directory.Exists(mediaFolder))
            throw new IOException(Texts.Databases.FileExists(databasePath));

        var file = Path.GetFileName(packagePath);
        var part = PartPath(databasePath);
        var madePart = false;
        var placed = false;
        void CleanUp()
        {
            // Pooled connections would keep the files open.
            SqliteConnection.ClearAllPools();
            // The part may have gained a journal or WAL file while PrepareDatabase had it open, so
            // those go with it.
            if (madePart)
                foreach (var leftover in new[] { part, part + "-journal", part + "-wal", part + "-shm" })
                    DeleteIfThere(leftover);
            // Only after the move has the database reached its final name; before that, deleting
            // databasePath could remove a file this call never made.
            if (placed) Remove(databasePath, mediaFolder);
        }

        try
        {
            using var zip = OpenPackage(packagePath, file);
            // The manifest is only checked here; the tree's id comes from its database, not from
            // the manifest.
            ReadManifest(zip, file);

            // Progress is measured in the uncompressed lengths of the ZIP's members.
            var tree = zip.GetEntry("tree.solnolio")
                ?? throw new InvalidOperationException(Texts.TreePackage.NotAPackage(file));
            // Names ending in a slash are folder entries with an empty Name and nothing to copy,
            // so they are left out.
            var media = zip.Entries.Where(e => e.FullName.StartsWith("media/", StringComparison.Ordinal) && e.Name.Length > 0).ToList();
            // Entry lengths come from the ZIP's headers; a package that lies about them only skews
            // the bar, as the copy stops at the real end of each stream.
            var copier = new Copier(tree.Length + media.Sum(e => e.Length), progress, cancellationToken);

            // The tree database first, checked before the rest of the package is used.
            Guid treeId;
            bool madeOwnTree;
            using (var source = tree.Open())
            using (var output = new FileStream(part, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1 << 16))
            {
                madePart = true;
                copier.Copy(source, output);
            }
            (treeId, madeOwnTree) = PrepareDatabase(part, file, isTaken);

            // Put the database in place; from here on a failure removes it and its
            // media folder.
            File.Move(part, databasePath);
            placed = true;

            // The media next, each file copied into the tree's media store; one the
            // store does not take is counted as damaged.
            var store = new MediaStore(mediaFolder);
            var added = 0;
            var damaged = 0;
            foreach (var entry in media)
            {
                // An entry with no hash is skipped, counted neither as added nor as damaged.
                var hash = ContentHash(entry);
                if (hash is null) continue;
                // Media are read through the counter rather than copied by it, because the store
                // does the copying; progress and cancellation still follow the bytes.
                using var input = copier.Follow(entry.Open());
                if (store.AddCopy(input, hash, entry.Name, cancellationToken)) added++;
                else damaged++;
            }

            return new TreePackageOpened(databasePath, treeId, madeOwnTree, added, damaged);
        }
        catch (InvalidDataException)
        {
            // A ZIP that cannot be read through is no package.
            CleanUp();
            // Both the ZIP reader and a damaged member report InvalidDataException; the caller
            // sees one message for any package that cannot be read.
            throw new InvalidOperationException(Texts.TreePackage.NotAPackage(file));
        }
        catch
        {
            CleanUp();
            throw;
        }
    }

    /// <summary>
    /// The hash a media entry is stored under: its name without the extension, when that is
    /// one (<see cref="MediaStore"/> names its copies so).
    /// </summary>
    private static string? ContentHash(ZipArchiveEntry entry)
    {
        var hash = Path.GetFileNameWithoutExtension(entry.Name);
        return DatabaseBackups.IsHash(hash) ? hash : null;
    }

    /// <summary>Takes the tree database at <paramref name="databasePath"/> and its media folder away.</summary>
    internal static void Remove(string databasePath, string mediaFolder)
    {
        SqliteConnection.ClearAllPools();
        foreach (var file in new[] { databasePath, databasePath + "-journal", databasePath + "-wal", databasePath + "-shm" })
            DeleteIfThere(file);
        if (Directory.Exists(mediaFolder)) Directory.Delete(mediaFolder, recursive: true);
    }

    /// <summary>
    /// Decides the file at <paramref name="path"/> is a tree database, and says what
    /// tree it holds and whether the package's tree has been given a new id.
    ///
    /// If <paramref name="isTaken"/> says the library already has that id, the tree
    /// gets a fresh one. A file that is not a tree database, or one newer than this
    /// program, is an <see cref="InvalidOperationException"/>.
    /// </summary>
    private static (Guid TreeId, bool MadeOwnTree) PrepareDatabase(string path, string file, Func<Guid, bool> isTaken)
    {
        // So what the file contains cannot crash the program before it has been
        // decided to be a tree database at all.
        try { DatabaseBackups.Check(path); }
        catch (Exception e) when (e is SqliteException or InvalidOperationException)
        {
            throw new InvalidOperationException(Texts.TreePackage.NotAPackage(file));
        }

        // No pooling, so closing this connection releases the file before it is moved to its final
        // name.
        var builder = new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadWrite, Pooling = false };
        using var connection = new SqliteConnection(builder.ToString());
        connection.Open();
        // A missing db_info table throws a SqliteException here, which is not turned into
        // NotAPackage; the check above is expected to have rejected such a file.
        if (Scalar(connection, "PRAGMA application_id;") is not long identifier
            || identifier != 1095062612L
            || Scalar(connection, "SELECT value FROM db_info WHERE key = 'tree_id';") is not string id
            || !Guid.TryParse(id, out var treeId))
        {
            throw new InvalidOperationException(Texts.TreePackage.NotAPackage(file));
        }

        var migration = Migrations.GetVersion(connection);
        if (migration > Migrations.LatestVersion)
            throw new InvalidOperationException(Texts.TreePackage.NewerPackage(file));

        // Only a taken id is replaced; otherwise the tree arrives with the id it left with, so the
        // same tree received twice gets a fresh id the second time.
        var madeOwnTree = isTaken(treeId);
        if (madeOwnTree)
        {
            treeId = Ids.New();
            using var command = connection.CreateCommand();
            command.CommandText = "UPDATE db_info SET value = $treeId WHERE key = 'tree_id';";
            command.Parameters.AddWithValue("$treeId", treeId.ToString("D"));
            command.ExecuteNonQuery();
        }

        // The database is its one file and the media folder after this, so the WAL
        // is taken into it: a copy that lost the WAL would lose what the tree was.
        Scalar(connection, "PRAGMA journal_mode = DELETE;");
        return (treeId, madeOwnTree);
    }

    private static ZipArchive OpenPackage(string packagePath, string file)
    {
        if (!File.Exists(packagePath)) throw new FileNotFoundException(Texts.Databases.NotFoundMessage(packagePath), packagePath);
        try { return ZipFile.OpenRead(packagePath); }
        catch (InvalidDataException) { throw new InvalidOperationException(Texts.TreePackage.NotAPackage(file)); }
    }

    /// <summary>
    /// A missing manifest, JSON that does not parse, and a wrong format all give the same
    /// NotAPackage error.
    /// </summary>
    private static TreePackageManifest ReadManifest(ZipArchive zip, string file)
    {
        TreePackageManifest? manifest = null;
        var entry = zip.GetEntry("manifest.json");
        if (entry is not null)
        {
            try
            {
                using var stream = entry.Open();
                manifest = JsonSerializer.Deserialize(stream, TreePackageJsonContext.Default.TreePackageManifest);
            }
            catch (JsonException) { }
        }
        if (manifest is null || manifest.Format != "solnolio-tree")
            throw new InvalidOperationException(Texts.TreePackage.NotAPackage(file));
        // Version 1 is the only layout this reads and the one Write produces; any later number is
        // refused as newer, not as broken.
        if (manifest.Version > 1) throw new InvalidOperationException(Texts.TreePackage.NewerPackage(file));
        return manifest;
    }

    // --- files ---------------------------------------------------------

    private static Stream Add(ZipArchive zip, string name, CompressionLevel level, DateTimeOffset now)
    {
        var entry = zip.CreateEntry(name, level);
        // Every entry carries the same time, the moment the package was made, rather than each
        // file's own time.
        entry.LastWriteTime = now;
        return entry.Open();
    }

    private static FileStream OpenRead(string path) =>
        new(path, FileMode.Open, FileAccess.Read, FileShare.Read, 1 << 16, FileOptions.SequentialScan);

    private static object? Scalar(SqliteConnection connection, string sql)
    {
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        return command.ExecuteScalar();
    }

    private static void DeleteIfThere(string path)
    {
        if (File.Exists(path)) File.Delete(path);
    }

    /// <summary>
    /// Counts bytes, and only reports every half percent: the copy is the hot path,
    /// and a progress bar needs no more than that.
    /// </summary>
    private sealed class Copier(long total, IProgress<double>? progress, CancellationToken cancellationToken)
    {
        private readonly byte[] _buffer = new byte[1 << 16];
        private long _done;
        /// <summary>
        /// Starting below zero makes the first read always report, even one that moves the bar by
        /// less than half a percent.
        /// </summary>
        private double _reported = -1;

        public void Copy(Stream from, Stream to)
        {
            int read;
            while ((read = from.Read(_buffer, 0, _buffer.Length)) > 0)
            {
                // Checked after every 64 KB read, so a cancel takes effect within one buffer.
                cancellationToken.ThrowIfCancellationRequested();
                to.Write(_buffer, 0, read);
                Advance(read);
            }
        }

        public Stream Follow(Stream inner) => new Counted(inner, this);

        private void Advance(long bytes)
        {
            _done += bytes;
            // An empty total counts as finished, so dividing by zero never happens. Example: 3,000
            // of 200,000 bytes is 0.015.
            var now = total <= 0 ? 1 : Math.Min(1, (double)_done / total);
            // Reports only on a step of at least 0.005, about 200 reports for a whole copy, but
            // always reports reaching 1 so the bar ends full.
            if (now - _reported >= 0.005 || now >= 1)
            {
                _reported = now;
                progress?.Report(now);
            }
        }

        private sealed class Counted(Stream inner, Copier copier) : Stream
        {
            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => false;
            /// <summary>
            /// Passed through because the store may ask for it; Position is not, as nothing reading
            /// this stream needs it.
            /// </summary>
            public override long Length => inner.Length;
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

            public override int Read(byte[] buffer, int offset, int count)
            {
                var read = inner.Read(buffer, offset, count);
                copier.Advance(read);
                return read;
            }

            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
            protected override void Dispose(bool disposing)
            {
                // Disposing the counter closes the entry stream, so the using in the media loop
                // releases both.
                if (disposing) inner.Dispose();
                base.Dispose(disposing);
            }
        }
    }
}
