using System.Globalization;
using Solnolio.Core;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data;

/// <summary>
/// A tree's database file: opened once at the latest schema, then handing out
/// connections with foreign keys enforced.
/// </summary>
public sealed class FamilyDatabase
{
    /// <summary>The mark every tree file carries in its header (checked again when a package is received).</summary>
    private const long ApplicationId = 1095062612;

    private readonly string _connectionString;

    private FamilyDatabase(string path, string connectionString, Guid treeId)
    {
        Path = path;
        _connectionString = connectionString;
        TreeId = treeId;
    }

    /// <summary>The tree's file.</summary>
    public string Path { get; }

    /// <summary>The tree's own identity, from <c>db_info</c>.</summary>
    public Guid TreeId { get; }

    /// <summary>
    /// Opens the tree at <paramref name="path"/>, making it when there is no file: marks a new
    /// file as a tree, applies the migrations, and gives it its identity and local member.
    /// A database of another program is refused.
    /// </summary>
    public static FamilyDatabase Open(string path)
    {
        var connectionString = new SqliteConnectionStringBuilder
        {
            DataSource = path,
            Mode = SqliteOpenMode.ReadWriteCreate,
            ForeignKeys = true,
        }.ToString();
        using var connection = new SqliteConnection(connectionString);
        connection.Open();
        Scalar(connection, "PRAGMA journal_mode = WAL;");
        if (Convert.ToInt64(Scalar(connection, "PRAGMA application_id;"), CultureInfo.InvariantCulture) != ApplicationId)
        {
            // Only an empty file becomes a tree; anything else is another program's database.
            if (Convert.ToInt64(Scalar(connection, "SELECT count(*) FROM sqlite_master;"), CultureInfo.InvariantCulture) != 0)
                throw new InvalidOperationException(Texts.Databases.NotAnSolnolioDatabase(path));
            Scalar(connection, $"PRAGMA application_id = {ApplicationId};");
        }
        Migrations.Apply(connection);

        using (var transaction = connection.BeginTransaction())
        {
            if (Scalar(connection, "SELECT value FROM db_info WHERE key = 'local_member_id';", transaction) is null)
            {
                var member = Ids.New();
                Scalar(connection, "INSERT INTO member (id) VALUES ($id);", transaction, ("$id", Ids.ToBytes(member)));
                Scalar(connection, "INSERT INTO db_info (key, value) VALUES ('local_member_id', $value);", transaction,
                    ("$value", member.ToString("D")));
            }
            Scalar(connection, "INSERT OR IGNORE INTO db_info (key, value) VALUES ('tree_id', $value);", transaction,
                ("$value", Ids.New().ToString("D")));
            Scalar(connection, "INSERT OR IGNORE INTO db_info (key, value) VALUES ('created_at', $value);", transaction,
                ("$value", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(CultureInfo.InvariantCulture)));
            transaction.Commit();
        }
        var treeId = Guid.Parse((string)Scalar(connection, "SELECT value FROM db_info WHERE key = 'tree_id';")!);
        return new FamilyDatabase(path, connectionString, treeId);
    }

    /// <summary>A new open connection to the tree; the caller disposes it.</summary>
    public SqliteConnection OpenConnection()
    {
        var connection = new SqliteConnection(_connectionString);
        connection.Open();
        return connection;
    }

    /// <summary>
    /// Leaves the file tidy at closing: the query planner's statistics brought up to date and the
    /// write-ahead log folded into the file.
    /// </summary>
    public void Tidy()
    {
        using var connection = OpenConnection();
        Scalar(connection, "PRAGMA optimize;");
        Scalar(connection, "PRAGMA wal_checkpoint(TRUNCATE);");
    }

    private static object? Scalar(SqliteConnection connection, string sql, SqliteTransaction? transaction = null,
        params (string Name, object Value)[] parameters)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value);
        return command.ExecuteScalar();
    }
}
