using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Solnolio.Core.Localization;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data;

public static class Migrations
{
    /// <summary>
    /// Sorted and gap-checked, so the last entry holds the highest version.
    /// </summary>
    public static int LatestVersion { get { var migrations = All.Value; return migrations[^1].Version; } }
    public static int Apply(SqliteConnection connection) => Apply(connection, LatestVersion);

    /// <summary>
    /// Runs scripts above the stored version up to version and returns how many ran.
    /// </summary>
    internal static int Apply(SqliteConnection connection, int version)
    {
        var current = GetVersion(connection);
        // A higher stored version means a newer build wrote this database.
        if (current > LatestVersion) throw new System.InvalidOperationException(Texts.Databases.NewerSchema(current, LatestVersion));
        var applied = 0;

        // With stored version 2 and target 4, scripts 3 and 4 run in ascending order.
        foreach (var migration in All.Value.Where(m => m.Version > current && m.Version <= version)) {
            var foreignKeysOff = migration.Sql.StartsWith("-- solnolio:foreign-keys-off", System.StringComparison.Ordinal);
            if (foreignKeysOff) Execute(connection, null, "PRAGMA foreign_keys = OFF;");
            try {
                using var tx = connection.BeginTransaction();
                Execute(connection, tx, migration.Sql);
                // Throwing here, before Commit, lets the disposed transaction roll the script
                // back.
                if (foreignKeysOff) RequireForeignKeys(connection, tx, migration.Version);
                // Stamping inside the transaction keeps schema and version in step.
                Execute(connection, tx, $"PRAGMA user_version = {migration.Version};");
                tx.Commit();
            }
            finally { if (foreignKeysOff) Execute(connection, null, "PRAGMA foreign_keys = ON;"); }
            applied++;
        }
        return applied;
    }

    private static void Execute(SqliteConnection connection, SqliteTransaction? transaction, string sql)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    private static void RequireForeignKeys(SqliteConnection connection, SqliteTransaction transaction, int version)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = "PRAGMA foreign_key_check;";
        using var reader = command.ExecuteReader();
        // Any returned row is a violation; column 0 names its table.
        if (reader.Read())
            throw new System.InvalidOperationException($"Migration {version} would leave a broken reference in table '{reader.GetString(0)}'. The database was not changed.");
    }

    public static int GetVersion(SqliteConnection connection)
    {
        using var command = connection.CreateCommand();
        command.CommandText = "PRAGMA user_version;";
        return System.Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
    }

    private static IReadOnlyList<Migration> LoadEmbedded()
    {
        var assembly = typeof(Migrations).Assembly;
        var migrations = assembly.GetManifestResourceNames()
            .Where(name => name.StartsWith("Migrations.", System.StringComparison.Ordinal) && name.EndsWith(".sql", System.StringComparison.Ordinal))
            .Select(name => new Migration(ParseVersion(name), ReadResource(assembly, name)))
            .OrderBy(m => m.Version)
            .ToList();
        if (migrations.Count == 0)
            throw new System.InvalidOperationException("No embedded migrations found.");
        // Position i must hold version i + 1, so gaps and duplicates fail at load.
        for (var i = 0; i < migrations.Count; i++)
            if (migrations[i].Version != i + 1)
                throw new System.InvalidOperationException($"Migration versions must be consecutive from 1; found {migrations[i].Version} at position {i + 1}.");
        return migrations;
    }

    private static int ParseVersion(string resourceName)
    {
        var fileName = resourceName["Migrations.".Length..];
        var separator = fileName.IndexOf('_', System.StringComparison.Ordinal);
        // "Migrations.0003_add.sql" gives prefix "0003", parsed as 3; a missing or leading
        // underscore throws.
        if (separator <= 0 || !int.TryParse(fileName[..separator], out var version))
            throw new System.InvalidOperationException($"Migration '{fileName}' must be named NNNN_description.sql.");
        return version;
    }

    private static string ReadResource(Assembly assembly, string name)
    {
        using var stream = assembly.GetManifestResourceStream(name) ?? throw new System.InvalidOperationException($"Missing embedded resource '{name}'.");
        using var reader = new System.IO.StreamReader(stream);
        return reader.ReadToEnd();
    }

    /// <summary>
    /// Loading and validation happen on first use and are then shared.
    /// </summary>
    private static readonly System.Lazy<IReadOnlyList<Migration>> All = new(LoadEmbedded);

    private sealed record Migration(int Version, string Sql);
}
