using System.Globalization;
using Solnolio.Core.Records;
using Solnolio.Data.Media;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

/// <summary>
/// What is kept in <c>media/</c> beyond what the research database says.
/// 
/// A stored file either backs a live media file in the database, is
/// referred to only by deleted rows, or is referred to by nothing at all.
/// Removing a record in this program only marks it gone, so a file that only
/// deleted rows refer to is reported apart from one nothing refers to.
/// </summary>
public static class StorageCleanup
{
    /// <summary>What <paramref name="store"/> holds that the database cannot vouch for, and how much space it would give back.</summary>
    public static StorageReport Read(SqliteConnection connection, MediaStore store, string databasePath,
                                     CancellationToken cancellationToken = default)
    {
        // Both sets are read in one transaction, so the split between live and deleted comes from
        // a single snapshot of the database.
        var (live, deleted) = References(connection, cancellationToken);
        var unreferenced = new List<StoredFile>();
        var retained = new List<StoredFile>();
        foreach (var (hash, path, size) in store.ListStored())
        {
            cancellationToken.ThrowIfCancellationRequested();
            // A live reference wins. A hash that both a live row and a deleted row use is kept,
            // and it is not reported.
            if (live.Contains(hash)) continue;
            (deleted.Contains(hash) ? retained : unreferenced).Add(new StoredFile(path, hash, size));
        }

        // The free space is the free pages times the page size. For example, 12 free pages of 4096
        // bytes each give 49152 bytes that VACUUM could give back.
        var free = Pragma(connection, "freelist_count") * Pragma(connection, "page_size");
        return new StorageReport(unreferenced, retained,
            StatisticsReader.FileSize(databasePath) + StatisticsReader.FileSize(databasePath + "-wal"), free);
    }

    /// <summary>
    /// Deletes those of <paramref name="paths"/> that no live record refers
    /// to; files that only deleted records refer to go only when
    /// <paramref name="includeOfDeletedItems"/> is set. The references are
    /// read again, so a file that became used since the page was read stays.
    /// </summary>
    /// <returns>How many files went.</returns>
    public static int Remove(SqliteConnection connection, MediaStore store, IReadOnlyCollection<string> paths,
                             bool includeOfDeletedItems)
    {
        var (live, deleted) = References(connection, CancellationToken.None);
        // Paths are compared as full paths with case ignored. This lets a relative path, or one
        // written in a different case, still match the stored file it names.
        var chosen = new HashSet<string>(paths.Select(Path.GetFullPath), StringComparer.OrdinalIgnoreCase);
        // Only files that are still in the store can be removed. A chosen path that is no longer
        // listed is ignored, and so is one that a live row has come to use since.
        var files = store.ListStored()
            .Where(f => chosen.Contains(Path.GetFullPath(f.Path)) && !live.Contains(f.Hash) &&
                        (includeOfDeletedItems || !deleted.Contains(f.Hash)))
            .Select(f => f.Path).ToList();
        return store.Remove(files);
    }

    /// <summary>
    /// Every stored file in the database -- all of them, deleted rows
    /// included, because removing a record only marks it gone and the file is
    /// how it comes back. <em>live</em> is what has a row that stands;
    /// <em>deleted</em> is what only deleted rows refer to.
    /// </summary>
    private static (HashSet<string> Live, HashSet<string> Deleted) References(SqliteConnection connection, CancellationToken cancellationToken)
    {
        var live = new HashSet<string>(StringComparer.Ordinal);
        var deleted = new HashSet<string>(StringComparer.Ordinal);
        // The transaction is deferred, so it takes no write lock and only pins a consistent read.
        using var transaction = connection.BeginTransaction(deferred: true);
        TreeDetailsReader.Query(
            connection, transaction, cancellationToken, """
            SELECT f.content_hash, f.deleted_at IS NULL AND m.deleted_at IS NULL
            FROM media_file f JOIN media m ON m.id = f.media_id;
            """, r => (r.GetInt64(1) == 1 ? live : deleted).Add(r.GetString(0)));
        transaction.Commit();
        // The same content can sit behind a live row and a deleted row at once. Taking live out of
        // deleted leaves deleted with only the hashes that nothing live refers to.
        deleted.ExceptWith(live);
        return (live, deleted);
    }

    /// <summary>Gives the free pages of the database back.</summary>
    public static void Compact(SqliteConnection connection)
    {
        using var command = connection.CreateCommand();
        // VACUUM rewrites the whole database file. It fails if a transaction is open on this
        // connection.
        command.CommandText = "VACUUM;";
        command.ExecuteNonQuery();
    }

    private static long Pragma(SqliteConnection connection, string name)
    {
        using var command = connection.CreateCommand();
        command.CommandText = $"PRAGMA {name};";
        return Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);
    }
}
