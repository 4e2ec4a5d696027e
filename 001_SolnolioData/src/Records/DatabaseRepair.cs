/*
 * Finds and fixes three kinds of inconsistency in a database opened without checks: people whose
 * live names are not numbered 0 to n-1, live sibling groups with fewer than two live members, and
 * live rows in citation_ref, note_ref, media_ref and tag_ref that point at soft-deleted rows. Plan
 * only reads, inside one deferred transaction, and returns the ids it found. Apply turns that plan
 * into deletions and renumbering on a ChangeBuilder, so Plan must run first on the same data. Two
 * separate helpers add missing entity registry rows and recover media files from a folder by
 * SHA-256 digest.
 */
namespace Solnolio.Data.Records;

using System.Security.Cryptography;
using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.Data.Changes;
using Solnolio.Data.Media;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

/// <summary>
/// Repairs a database opened with checking skipped. <see cref="Plan"/> finds what needs fixing
/// and <see cref="Apply"/> makes those fixes through <see cref="ChangeBuilder"/>.
/// </summary>
public static class DatabaseRepair
{
    /// <summary>
    /// Collects the ids to fix without changing anything; the transaction is committed only to end
    /// it, and every query sees one snapshot.
    /// </summary>
    public static DatabaseRepairPlan Plan(
        SqliteConnection connection,
        CancellationToken cancellationToken = default
    )
    {
        var names = new List<Guid>();
        var groups = new List<Guid>();
        var links = new List<(string Table, Guid Id)>();
        using (SqliteTransaction transaction = connection.BeginTransaction(deferred: true))
        {
            // A person is flagged when live sort orders are not exactly 0..n-1: orders 0,1,1 give
            // n=3, hi=1 and d=2, so both checks fail, while 0,1,2 passes.
            TreeDetailsReader.Query(
                connection,
                transaction,
                cancellationToken,
                $"""
                SELECT person_id FROM (
                    SELECT person_id, count(*) AS n, min(sort_order) AS lo, max(sort_order) AS hi, count(DISTINCT sort_order) AS d
                    FROM person_name WHERE deleted_at IS NULL GROUP BY person_id)
                WHERE lo <> 0 OR hi <> n - 1 OR d <> n;
                """,
                reader => names.Add(Id(reader, 0))
            );
            // Counts only live members, so a group whose second member was soft-deleted is flagged
            // even if more member rows exist.
            TreeDetailsReader.Query(
                connection,
                transaction,
                cancellationToken,
                """
                SELECT g.id FROM sibling_group g
                WHERE g.deleted_at IS NULL
                  AND (SELECT count(*) FROM sibling_group_member m WHERE m.group_id = g.id AND m.deleted_at IS NULL) < 2;
                """,
                reader => groups.Add(Id(reader, 0))
            );
            foreach (string table in RefTables)
            {
                var types = new List<string>();
                TreeDetailsReader.Query(
                    connection,
                    transaction,
                    cancellationToken,
                    $"SELECT DISTINCT entity_type FROM {table} WHERE deleted_at IS NULL;",
                    reader => types.Add(reader.GetString(0))
                );
                // Only entity types found in the registered-table list, or the literals collection
                // and media_file, are put into the query text below.
                foreach (
                    string entityType in types.Where(t =>
                        DatabaseChecker.RegisteredTables.Contains(t)
                        || t is "collection" or "media_file"
                    )
                )
                {
                    // An entity type whose table has no deleted_at column is left alone.
                    if (!HasDeletedAt(connection, transaction, entityType))
                    {
                        continue;
                    }
                    // Each returned ref row is recorded together with its table, because Apply
                    // deletes by table and id.
                    TreeDetailsReader.Query(
                        connection,
                        transaction,
                        cancellationToken,
                        $"""
                        SELECT r.id FROM {table} r JOIN {entityType} t ON t.id = r.entity_id
                        WHERE r.entity_type = '{entityType}' AND r.deleted_at IS NULL AND t.deleted_at IS NOT NULL;
                        """,
                        reader => links.Add((table, Id(reader, 0)))
                    );
                }
            }
            transaction.Commit();
            return new DatabaseRepairPlan(names, groups, links);
        }
    }

    /// <summary>
    /// Works on a plan from Plan; the changes reach the database only through the builder.
    /// </summary>
    public static void Apply(ChangeBuilder b, DatabaseRepairPlan plan)
    {
        foreach (Guid personId in plan.NameOrders)
        {
            // Renumbering is left to NameEditor, which is given the whole person rather than the
            // faulty names.
            NameEditor.NumberNames(b, personId);
        }
        foreach (Guid groupId in plan.SiblingGroups)
        {
            foreach (
                IReadOnlyDictionary<string, object?> member in b.FindLive(
                    "sibling_group_member",
                    "group_id",
                    groupId
                )
            )
            {
                // Each member's person is recorded as a subject of the change before its
                // membership row is deleted.
                b.AddSubject("person", Ids.FromBytes((byte[])member["person_id"]!));
                b.Delete("sibling_group_member", member["id"]);
            }
            // The group is deleted after all its live members, so no live member is left pointing
            // at a deleted group.
            b.Delete("sibling_group", groupId);
        }
        foreach ((string table, Guid id) in plan.LinksToDeleted)
        {
            IReadOnlyDictionary<string, object?>? row = b.Get(table, id);
            // A ref row already missing or soft-deleted is skipped, so a repeated entry or a row
            // deleted since Plan does not cause a second delete.
            if (row is not null && row["deleted_at"] is null)
            {
                b.Delete(table, id);
            }
        }
    }

    /// <summary>
    /// Adds an entity registry row for every row of a registered table that has none, and
    /// returns how many were added.
    /// </summary>
    public static int AddMissingToRegistry(SqliteConnection connection)
    {
        var added = 0;
        // All tables share one transaction, so either every missing registry row is added or none
        // is.
        using (SqliteTransaction transaction = connection.BeginTransaction())
        {
            foreach (string table in DatabaseChecker.RegisteredTables)
            {
                using SqliteCommand command = connection.CreateCommand();
                command.Transaction = transaction;
                command.CommandText =
                    $"INSERT INTO entity (id, entity_type) SELECT t.id, '{table}' FROM {table} t WHERE NOT EXISTS (SELECT 1 FROM entity e WHERE e.id = t.id);";
                // ExecuteNonQuery returns the number of rows inserted for this table, so the sum
                // is the total added.
                added += command.ExecuteNonQuery();
            }
            transaction.Commit();
            return added;
        }
    }

    /// <summary>
    /// Finds the digests of media files the database refers to that the store cannot find, then
    /// looks through a folder for files with those digests and adds them to the store. Returns
    /// how many files were added.
    /// </summary>
    public static int LocateMediaFiles(
        SqliteConnection connection,
        MediaStore media,
        string folder,
        IProgress<double>? progress = null,
        CancellationToken cancellationToken = default
    )
    {
        // Digests compare case-insensitively, so an upper-case digest stored in the database still
        // matches the lower-case hex computed below.
        var missing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        using (SqliteTransaction transaction = connection.BeginTransaction(deferred: true))
        {
            TreeDetailsReader.Query(
                connection,
                transaction,
                cancellationToken,
                """
                SELECT DISTINCT f.content_hash, f.original_filename FROM media_file f
                JOIN media m ON m.id = f.media_id AND m.deleted_at IS NULL
                WHERE f.deleted_at IS NULL;
                """,
                reader =>
                {
                    // A file counts as missing when the store cannot find it by digest and
                    // original name; only the digest is kept for the search.
                    if (media.Find(reader.GetString(0), reader.GetString(1)) is null)
                    {
                        missing.Add(reader.GetString(0));
                    }
                }
            );
            transaction.Commit();
        }
        if (missing.Count == 0)
        {
            return 0;
        }
        // The full file list is built first so progress can be reported as a fraction of a known
        // total.
        List<string> files = Directory
            .EnumerateFiles(
                folder,
                "*",
                new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true }
            )
            .ToList();
        var added = 0;
        // The scan stops early once every missing digest has been found.
        for (var i = 0; i < files.Count && missing.Count > 0; i++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // Progress is reported before hashing each file, so with 4 files it goes 0, 0.25, 0.5,
            // 0.75, then 1 after the loop.
            progress?.Report((double)i / files.Count);
            string digest;
            try
            {
                using (FileStream file = File.OpenRead(files[i]))
                {
                    digest = Convert.ToHexStringLower(SHA256.HashData(file));
                }
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                // A file that cannot be opened or read is skipped and the scan goes on.
                continue;
            }
            // Removing the digest means only the first file with a given digest is added, even if
            // the folder holds copies.
            if (missing.Remove(digest))
            {
                media.Add(files[i], cancellationToken);
                added++;
            }
        }
        progress?.Report(1);
        return added;
    }

    /// <summary>
    /// Counts the deleted_at entries in SQLite's table_info for the table, giving true when the
    /// column exists.
    /// </summary>
    private static bool HasDeletedAt(
        SqliteConnection connection,
        SqliteTransaction transaction,
        string table
    )
    {
        using SqliteCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText =
            $"SELECT count(*) FROM pragma_table_info('{table}') WHERE name = 'deleted_at';";
        return Convert.ToInt64(command.ExecuteScalar(), System.Globalization.CultureInfo.InvariantCulture)
            > 0;
    }

    /// <summary>
    /// Reads a blob column and converts it to a Guid through Ids.FromBytes.
    /// </summary>
    private static Guid Id(SqliteDataReader reader, int ordinal) =>
        Ids.FromBytes((byte[])reader.GetValue(ordinal));

    private static readonly string[] RefTables =
    ["citation_ref", "note_ref", "media_ref", "tag_ref"];
}
