using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Solnolio.Core.Localization;
using Microsoft.Data.Sqlite;
using Solnolio.Data.Media;

namespace Solnolio.Data.Library;

/// <summary>One snapshot of a family: its file, the moment it was taken, its size,
/// and whether it was taken just before a restore.</summary>
public sealed record DatabaseBackup(string Path, DateTimeOffset MadeAt, long Size, bool BeforeRestore);

/// <summary>
/// The automatic replicas of a family database. One folder per family,
/// under the folder it is given, a snapshot named for the moment it was
/// taken; the oldest are pruned once there are more than wanted. Knows
/// nothing about the app: it is given the folder to look in, so a test can
/// point it at a temp dir, and the family's media folder sits beside the
/// snapshots so a restored replica is complete.
/// </summary>
public sealed partial class DatabaseBackups(string folder)
{
    private string box = folder;

    /// <summary>Where the backups of one family live: a folder of its own
    /// under the given one, named for the family, so removing that folder
    /// removes them all.</summary>
    public string FolderOf(Guid treeId)
        => Path.Combine(box, treeId.ToString("D"));

    /// <summary>The snapshots of a family, newest first; a file that is
    /// not one of ours -- a half-finished copy, a zip put there by hand --
    /// is ignored rather than counted.</summary>
    public IReadOnlyList<DatabaseBackup> List(Guid treeId)
    {
        var now = FolderOf(treeId);
        if (!Directory.Exists(now))
        {
            return [];
        }
        var found = new List<DatabaseBackup>();
        foreach (var file in Directory.GetFiles(now, "*.solnolio"))
        {
            var name = Path.GetFileNameWithoutExtension(file);
            var restore = name.EndsWith(" before restore", StringComparison.Ordinal);
            if (restore)
            {
                // Only the timestamp is left to parse, so a snapshot taken before a restore sorts
                // and prunes with the others by its moment alone.
                name = name[..^" before restore".Length];
            }
            // A name that does not parse exactly, such as "20240101-120000-000 (2)", is skipped,
            // so a stray file can never push a real snapshot out when pruning.
            if (DateTimeOffset.TryParseExact(name, "yyyyMMdd-HHmmss-fff", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var time))
            {
                found.Add(new DatabaseBackup(file, time, new FileInfo(file).Length, restore));
            }
        }
        return [.. found.OrderByDescending(b => b.MadeAt)];
    }

    /// <summary>Whether the family is overdue a snapshot: it has none at
    /// all, or the newest is old enough, or is in the future (a clock
    /// moved onto, not past the interval, would otherwise forbid it
    /// forever).</summary>
    public bool IsDue(Guid treeId, DateTimeOffset now, TimeSpan interval)
    {
        var list = List(treeId);
        if (list is null || list.Count < 1)
        {
            return true;
        }
        var latest = list[0];
        // The second test lets a snapshot be taken once the clock has gone back behind the newest;
        // without it the difference stays negative and none would be due until the clock caught
        // up.
        return now - latest.MadeAt >= interval || latest.MadeAt > now;
    }

    /// <summary>Snapshots the family <paramref name="database"/>: into a
    /// file next to the others, then deletes whatever is more than
    /// <paramref name="keep"/> back, newest kept. A snapshot that cannot
    /// be taken removes itself -- a replica that is not there is nothing,
    /// and one that is there but short is a trap.</summary>
    public DatabaseBackup Create(FamilyDatabase database, DateTimeOffset now, int keep,
        bool beforeRestore = false, string? spare = null, CancellationToken cancellationToken = default)
    {
        var where = FolderOf(database.TreeId);
        Directory.CreateDirectory(where);
        // Sweep the leavings of one that was taken down by the machine:
        // nothing else will ever name them.
        foreach (var stray in Directory.GetFiles(where, "*.part"))
        {
            DeleteIfThere(stray);
        }
        // Milliseconds in the name keep two snapshots in the same second apart; two in the same
        // millisecond share a path, and the later replaces the earlier.
        var path = Path.Combine(where,
            now.UtcDateTime.ToString("yyyyMMdd-HHmmss-fff", CultureInfo.InvariantCulture)
            + (beforeRestore ? " before restore" : "")
            + ".solnolio");
        var taking = path + ".part";
        DeleteIfThere(taking);
        try
        {
            // The connection is closed before the check, so the check reads the file as it was
            // written and the source is not held open while the copy is moved.
            using (var connection = database.OpenConnection())
            {
                using var save = connection.CreateCommand();
                // VACUUM INTO writes a compacted, consistent copy from a live connection, so a
                // plain file copy cannot catch pages still in the WAL.
                save.CommandText = "VACUUM INTO $path;";
                save.Parameters.AddWithValue("$path", taking);
                save.ExecuteNonQuery();
            }
            // Cancellation is honoured only after the copy is written; the catch then removes the
            // part file, so a cancelled snapshot leaves nothing behind.
            cancellationToken.ThrowIfCancellationRequested();
            Check(taking);
            // The file gets its final name only after it passes the check, so List never sees one
            // that is short or broken.
            File.Move(taking, path, overwrite: true);
        }
        catch
        {
            DeleteIfThere(taking);
            throw;
        }
        // Pruning comes after the new file is in place, so the new one counts among those kept;
        // spare is a path exempt from deletion even when it is older.
        Prune(database.TreeId, keep, spare);
        // The first 19 characters are the "yyyyMMdd-HHmmss-fff" stamp; the suffix " before
        // restore" is cut away with the extension.
        var time = Path.GetFileNameWithoutExtension(path)[..19];
        return new DatabaseBackup(path,
            DateTimeOffset.ParseExact(time,
                "yyyyMMdd-HHmmss-fff", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal),
            new FileInfo(path).Length, beforeRestore);
    }
    
    /// <summary>Makes a replica the file at <paramref name="databasePath"/>:
    /// whatever is there now is replaced. Refuses a replica that is not a
    /// database, or one that will not open -- the state would otherwise be
    /// found broken at the next open, with nothing to fall back on.</summary>
    public static void Restore(DatabaseBackup backup, string databasePath)
    {
        if (!File.Exists(backup.Path))
        {
            throw new IOException(Texts.Databases.BackupGone);
        }
        Check(backup.Path);
        // Copy the replica in rather than moving it: the replica is never
        // taken away, however this goes, and what is at the path is whole
        // at every moment.
        var restoring = databasePath + ".restoring";
        File.Copy(backup.Path, restoring, overwrite: true);
        // Journals left from the old database would be replayed against the new file and corrupt
        // it, so they go before the move.
        DeleteIfThere(databasePath + "-wal");
        DeleteIfThere(databasePath + "-shm");
        // The move replaces the file in one step, so the path holds either the old database or the
        // whole replica, never a part copy.
        File.Move(restoring, databasePath, overwrite: true);
    }

    /// <summary>Opens a replica read-only and without pooling, and runs
    /// SQLite's <c>quick_check</c>: throws for anything that is not an
    /// intact database.</summary>
    internal static void Check(string path)
    {
        // Without pooling the file is not held open once checked, so the move or delete that
        // follows is not blocked by a pooled handle.
        var connection = new SqliteConnectionStringBuilder
        {
            DataSource = path,
            Mode = SqliteOpenMode.ReadOnly,
            Pooling = false
        }.ToString();

        using var open = new SqliteConnection(connection);
        open.Open();
        using var test = open.CreateCommand();
        test.CommandText = "PRAGMA quick_check;";
        // quick_check returns "ok" as its only row when the file is intact; anything else,
        // including null, is a failure.
        var result = test.ExecuteScalar() as string;
        if (result != "ok")
        {
            throw new InvalidOperationException(Texts.Databases.BackupCheckFailed(result));
        }
    }

    private static void DeleteIfThere(string path)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    /// <summary>Whether <paramref name="value"/> is a content hash as the media store writes
    /// them: a SHA-256 in 64 lower-case hex digits.</summary>
    internal static bool IsHash(string value)
        => value.Length == 64 && value.All(char.IsAsciiHexDigitLower);

    /// <summary>
    /// Goes through the media files the records name, one per hash, by the
    /// name first recorded for it. A file the store does not hold is copied
    /// back from <paramref name="copyFolder"/> where it is found there.
    /// Returns how many were restored, and how many are still missing that
    /// a live record needs.
    /// </summary>
    public static (int Restored, int Lost) RecoverMedia(SqliteConnection connection,
        MediaStore store, string? copyFolder, CancellationToken cancellationToken = default)
    {
        // The first record of a hash names its bytes; a later record of the
        // same hash only adds whether they are still in use.
        var known = new Dictionary<string, (string Name, bool Alive)>(StringComparer.Ordinal);
        using (var find = connection.CreateCommand())
        {
            find.CommandText = """
                SELECT f.content_hash, f.original_filename, f.deleted_at IS NULL AND m.deleted_at IS NULL
                FROM media_file f JOIN media m ON m.id = f.media_id;
                """;
            using var reader = find.ExecuteReader();
            while (reader.Read())
            {
                var hash = reader.GetString(0);
                // The third column is 1 only when neither the file row nor its media row is
                // deleted.
                var alive = reader.GetInt64(2) == 1;
                known[hash] = known.TryGetValue(hash, out var seen)
                    ? seen with { Alive = seen.Alive || alive }
                    : (reader.GetString(1), alive);
            }
        }
        var restored = 0;
        var lost = 0;
        foreach (var (hash, (name, alive)) in known)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // A hash that is not well formed is skipped before hash[..2] is used on it; one the
            // store still holds needs nothing.
            if (!IsHash(hash) || store.Find(hash, name) is not null)
            {
                continue;
            }
            if (copyFolder is not null && TryCopyBack(store, copyFolder, hash, name, cancellationToken))
            {
                restored++;
            }
            else if (alive)
            {
                lost++;
            }
        }
        return (restored, lost);
    }

    /// <summary>Looks for the bytes of <paramref name="hash"/> among the
    /// copies in <paramref name="copyFolder"/>, sorted into folders by the
    /// first two characters of the hash, and hands the first one the store
    /// accepts over to it. A folder that cannot be read counts as one
    /// without the file.</summary>
    private static bool TryCopyBack(MediaStore store, string copyFolder, string hash, string fileName,
        CancellationToken cancellationToken)
    {
        var bucket = Path.Combine(copyFolder, hash[..2]);
        try
        {
            if (!Directory.Exists(bucket))
            {
                return false;
            }
            // The pattern also matches longer names that start with the hash, so the exact stem is
            // checked next.
            foreach (var file in Directory.EnumerateFiles(bucket, hash + "*"))
            {
                if (Path.GetFileNameWithoutExtension(file) != hash)
                {
                    continue;
                }
                using var stream = File.OpenRead(file);
                // A copy the store refuses, for example because its bytes do not match, does not
                // stop the search for the next one.
                if (store.AddCopy(stream, hash, fileName, cancellationToken))
                {
                    return true;
                }
            }
        }
        catch (Exception x) when (x is IOException or UnauthorizedAccessException)
        {
            // A copy that cannot be read is no copy.
        }
        return false;
    }

    /// <summary>The family's media folder beside its snapshots: a copy of
    /// the store's files (<see cref="MediaStore.Folder"/>), by the same
    /// relative paths.</summary>
    public string MediaFolderOf(Guid treeId)
        => Path.Combine(FolderOf(treeId), "media");

    /// <summary>Copies a replica in among the family's snapshots, then the
    /// store's media files into <see cref="MediaFolderOf"/>; a file already
    /// there with the same length is not written again. Returns how many
    /// media files were written.</summary>
    public int CopyIn(DatabaseBackup backup, Guid treeId, MediaStore media, int keep,
        CancellationToken cancellationToken = default)
    {
        var now = FolderOf(treeId);
        Directory.CreateDirectory(now);
        var copy = Path.Combine(now, Path.GetFileName(backup.Path));
        // A replica whose name is already there is replaced; the name holds the moment, so the
        // content is the same.
        CopyWhole(backup.Path, copy);
        Prune(treeId, keep);

        var written = 0;
        var destination = MediaFolderOf(treeId);
        foreach (var (_, path, length) in media.ListStored())
        {
            cancellationToken.ThrowIfCancellationRequested();
            var target = Path.Combine(destination, Path.GetRelativePath(media.Folder, path));
            // Matching length is taken as the same file, since media files are stored by hash; a
            // changed file of equal length would not be copied again.
            if (File.Exists(target) && new FileInfo(target).Length == length)
            {
                continue;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            CopyWhole(path, target);
            written++;
        }
        return written;
    }

    /// <summary>Copies a file through a working file of its own, so a copy
    /// cut off in the middle leaves nothing of its name behind.</summary>
    private static void CopyWhole(string from, string to)
    {
        var working = to + ".part";
        try
        {
            File.Copy(from, working, overwrite: true);
            File.Move(working, to, overwrite: true);
        }
        finally
        {
            // After a successful move the working file is gone already; after a failure this
            // removes the partial copy.
            DeleteIfThere(working);
        }
    }

    /// <summary>Keeps at most <paramref name="keep"/> snapshots of the
    /// family, and at least the newest: the older ones are deleted, except
    /// <paramref name="spare"/>.</summary>
    public void Prune(Guid treeId, int keep, string? spare = null)
    {
        // A keep of zero or less still keeps the newest, since List returns newest first.
        foreach (var backup in List(treeId).Skip(Math.Max(keep, 1)))
        {
            // Paths are compared in full and without regard to case, so a relative or differently
            // cased spare still matches.
            if (spare is not null && string.Equals(Path.GetFullPath(backup.Path), Path.GetFullPath(spare), StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }
            DeleteIfThere(backup.Path);
        }
    }
}
