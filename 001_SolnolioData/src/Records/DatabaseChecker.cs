using System.Globalization;
using System.Security.Cryptography;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Data.Media;
using Microsoft.Data.Sqlite;
using Solnolio.Core.Localization.Texts;

namespace Solnolio.Data.Records;

/// <summary>
/// Checks that the family document is sound — its database structure, its links
/// between records, its registry, and its media files. Read-only.
/// </summary>
public static class DatabaseChecker
{
    public static DatabaseCheckReport Run(
        SqliteConnection connection, MediaStore media, bool checkMediaContent,
        IProgress<double>? progress = null, CancellationToken cancellationToken = default)
    {
        // Integrity opens and commits its own transaction and ForeignKeys uses none, so both run
        // before the shared transaction below is begun.
        var results = new List<DatabaseCheckResult> { Integrity(connection), ForeignKeys(connection) };
        progress?.Report(0.3);
        cancellationToken.ThrowIfCancellationRequested();

        // The four record checks share one deferred transaction, so their counts come from the
        // same state of the database.
        using (var transaction = connection.BeginTransaction(deferred: true))
        {
            results.Add(Registry(connection, transaction));
            results.Add(LinksToDeleted(connection, transaction));
            // Counts persons, not names: a person's live names pass only if their sort_order
            // values are exactly 0..n-1. For orders 0, 1, 1 there are n = 3 rows, hi = 1 is not n
            // - 1 = 2 and d = 2 is not 3, so the person is counted. For 0, 2, hi = 2 is not 1.
            results.Add(Count(connection, transaction, DatabaseCheckKind.NameOrder, """
SELECT count(*) FROM (
    SELECT person_id, count(*) AS n, min(sort_order) AS lo, max(sort_order) AS hi, count(DISTINCT sort_order) AS d
    FROM person_name WHERE deleted_at IS NULL GROUP BY person_id)
WHERE lo <> 0 OR hi <> n - 1 OR d <> n;
""", CheckDatabase.NamesNotInOrder));
            // Counts live groups with fewer than two live members, which includes groups with
            // none.
            results.Add(Count(connection, transaction, DatabaseCheckKind.SiblingGroupsOfOne, """
SELECT count(*) FROM sibling_group g
WHERE g.deleted_at IS NULL
  AND (SELECT count(*) FROM sibling_group_member m WHERE m.group_id = g.id AND m.deleted_at IS NULL) < 2;
""", CheckDatabase.SmallSiblingGroups));
            transaction.Commit();
        }
        progress?.Report(0.5);

        // MediaFiles is an iterator, so its transaction and file walk run here while AddRange
        // enumerates it.
        results.AddRange(MediaFiles(connection, media, checkMediaContent, progress, cancellationToken));
        progress?.Report(1);
        return new DatabaseCheckReport(results);
    }

    // ---- structural checks ------------------------------------------------

    private static DatabaseCheckResult Integrity(SqliteConnection connection)
    {
        // The FTS5 index keeps the structure this connection last read, and integrity_check walks that
        // copy even when the search updater's connection has merged its segments away since. A read of
        // search_index in the same transaction brings it up to date first.
        using var transaction = connection.BeginTransaction(deferred: true);
        Scalar(connection, transaction, "SELECT count(*) FROM search_index WHERE rowid = 0;");
        // integrity_check(100) reports at most 100 problem lines, or the single line ok when
        // nothing is wrong. That line is removed, so a sound database gives zero. The count is
        // therefore capped at 100, while the result keeps the first five lines.
        var problems = Lines(connection, transaction, "PRAGMA integrity_check(100);").Where(l => l != "ok").ToList();
        transaction.Commit();
        return new DatabaseCheckResult(DatabaseCheckKind.Integrity, problems.Count, [.. problems.Take(5)]);
    }

    private static DatabaseCheckResult ForeignKeys(SqliteConnection connection)
    {
        var problems = new List<string>();
        using (var command = connection.CreateCommand())
        {
            command.CommandText = "PRAGMA foreign_key_check;";
            using var reader = command.ExecuteReader();
            while (reader.Read())
                problems.Add(CheckDatabase.MissingReference(reader.GetString(0), reader.GetString(2)));
        }
        return new DatabaseCheckResult(DatabaseCheckKind.ForeignKeys, problems.Count, [.. problems.Distinct().Take(5)]);
    }

    private static DatabaseCheckResult Registry(SqliteConnection connection, SqliteTransaction transaction)
    {
        var count = 0;
        var problems = new List<string>();
        foreach (var table in RegisteredTables)
        {
            // missing counts rows of this table with no registry entry of the same type, and gone
            // counts registry entries of this type whose row no longer exists. Both add to one
            // count with a separate message for each non-zero side, so one table can supply two of
            // the five messages.
            var missing = Scalar(connection, transaction, $"SELECT count(*) FROM {table} t WHERE NOT EXISTS (SELECT 1 FROM entity e WHERE e.id = t.id AND e.entity_type = '{table}');");
            var gone = Scalar(connection, transaction, $"SELECT count(*) FROM entity e WHERE e.entity_type = '{table}' AND NOT EXISTS (SELECT 1 FROM {table} t WHERE t.id = e.id);");
            count += (int)(missing + gone);
            if (missing > 0) problems.Add(CheckDatabase.NotInRegistry(missing, table));
            if (gone > 0) problems.Add(CheckDatabase.RegistryGone(gone, table));
        }
        return new DatabaseCheckResult(DatabaseCheckKind.Registry, count, [.. problems.Take(5)]);
    }

    private static DatabaseCheckResult LinksToDeleted(SqliteConnection connection, SqliteTransaction transaction)
    {
        var count = 0;
        var problems = new List<string>();
        foreach (var reftable in RefTables)
        {
            // For each kind of entity actually referenced, count how many
            // references point at one of that kind that is already deleted.
            foreach (var type in Lines(connection, transaction,
                         $"SELECT DISTINCT entity_type FROM {reftable} WHERE deleted_at IS NULL;")
                     .Where(t => (RegisteredTables.Contains(t) || t == "collection" || t == "media_file")
                                 && HasDeletedAt(connection, transaction, t)))
            {
                var n = Scalar(connection, transaction, $"""
SELECT count(*) FROM {reftable} r JOIN {type} t ON t.id = r.entity_id
WHERE r.entity_type = '{type}' AND r.deleted_at IS NULL AND t.deleted_at IS NOT NULL;
""");
                // A type with no such link adds neither to the count nor a message.
                if (n <= 0) continue;
                count += (int)n;
                problems.Add(CheckDatabase.LinksOnDeleted(n, reftable, type));
            }
        }
        return new DatabaseCheckResult(DatabaseCheckKind.LinksToDeleted, count, [.. problems.Take(5)]);
    }

    // ---- media ------------------------------------------------------------

    /// <summary>
    /// Walks the media folder. Always reports whether any file is gone; reports
    /// whether any is altered only when <paramref name="checkContent"/> — hashing
    /// every file is slower and rarely needed.
    /// </summary>
    private static IEnumerable<DatabaseCheckResult> MediaFiles(
        SqliteConnection connection, MediaStore media, bool checkContent,
        IProgress<double>? progress, CancellationToken cancellationToken)
    {
        // Read the references first, so the walk that follows does not hold the
        // transaction open.
        var files = new List<(string Hash, string Name)>();
        using (var transaction = connection.BeginTransaction(deferred: true))
        {
            // A file is listed only when both it and its media record are live; DISTINCT removes
            // repeated pairs of hash and name.
            Solnolio.Data.Tree.TreeDetailsReader.Query(connection, transaction, cancellationToken, """
SELECT DISTINCT f.content_hash, f.original_filename FROM media_file f
JOIN media m ON m.id = f.media_id AND m.deleted_at IS NULL
WHERE f.deleted_at IS NULL;
""", r => files.Add((r.GetString(0), r.GetString(1))));
            transaction.Commit();
        }

        var missing = new List<string>();
        var changed = new List<string>();
        var checked_ = 0;
        // Files sharing one content hash are checked once, under the first name read for it.
        foreach (var (hash, name) in files.DistinctBy(f => f.Hash))
        {
            cancellationToken.ThrowIfCancellationRequested();
            var path = media.Find(hash, name);
            if (path is null) missing.Add(name);
            else if (checkContent && !HashMatches(path, hash, cancellationToken)) changed.Add(name);
            // files.Count counts pairs before the hash de-duplication, so the loop may end below
            // 1, and Run reports 1 afterwards. With four pairs and distinct hashes, the first file
            // reports 0.5 + 0.5 * 1 / 4 = 0.625.
            progress?.Report(0.5 + 0.5 * ++checked_ / Math.Max(files.Count, 1));
        }

        yield return new DatabaseCheckResult(DatabaseCheckKind.MediaMissing, missing.Count, [.. missing.Take(5)]);
        // Skipped is set when content was not hashed, so a zero changed count then means not
        // checked rather than nothing changed.
        yield return new DatabaseCheckResult(DatabaseCheckKind.MediaChanged, changed.Count,
            [.. changed.Take(5)], Skipped: !checkContent);
    }

    private static bool HashMatches(string path, string hash, CancellationToken cancellationToken)
    {
        using var stream = File.OpenRead(path);
        // Hashes the whole file with SHA-256 as lowercase hex; the case-insensitive compare also
        // accepts a stored hash in upper case. Cancellation is checked only after the whole file
        // has been read.
        var actual = Convert.ToHexStringLower(SHA256.HashData(stream));
        cancellationToken.ThrowIfCancellationRequested();
        return string.Equals(actual, hash, StringComparison.OrdinalIgnoreCase);
    }

    // ---- small helpers ----------------------------------------------------

    private static DatabaseCheckResult Count(SqliteConnection connection, SqliteTransaction transaction,
        DatabaseCheckKind kind, string sql, Func<long, string> what)
    {
        var rows = (int)Scalar(connection, transaction, sql);
        // A clean check carries no message; otherwise it carries exactly one, built from the
        // count.
        return new DatabaseCheckResult(kind, rows, rows == 0 ? [] : [what(rows)]);
    }

    private static bool HasDeletedAt(SqliteConnection connection, SqliteTransaction transaction, string table)
        => Lines(connection, transaction, $"SELECT name FROM pragma_table_info('{table}');").Contains("deleted_at");

    private static long Scalar(SqliteConnection connection, SqliteTransaction transaction, string sql)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        // Every query passed here is a count(*), whose value is turned into a long with invariant
        // culture.
        return Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);
    }

    private static List<string> Lines(SqliteConnection connection, SqliteTransaction? transaction, string sql)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        using var reader = command.ExecuteReader();
        var rows = new List<string>();
        while (reader.Read()) rows.Add(reader.GetString(0));
        return rows;
    }

    /// <summary>
    /// Every table holding a record of the family document, which the entity
    /// registry accounts for.
    /// </summary>
    public static IReadOnlyList<string> RegisteredTables { get; } =
    [
        "association", "citation", "citation_ref", "couple", "event", "event_participant",
        "media", "note", "parent_child", "person", "person_name", "persona_link", "place",
        "repository", "research_task", "sibling_group", "source", "submitter",
    ];

    /// <summary>
    /// Reference tables whose entity_type and entity_id columns point at other records;
    /// LinksToDeleted walks each one.
    /// </summary>
    private static readonly string[] RefTables = ["citation_ref", "note_ref", "media_ref", "tag_ref"];
}
