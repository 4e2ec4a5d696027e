using System.Text.Json;
using Solnolio.Core;
using Solnolio.Core.Records;
using Solnolio.Data.Tree;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Records;

public static class SourceExporter
{
    /// <summary>
    /// Runs one query inside the caller's transaction and hands each row to the callback.
    /// Cancellation is checked before the command starts and, through the registration, cancels a
    /// command already running.
    /// </summary>
    private static void Query(SqliteConnection connection, SqliteTransaction transaction, CancellationToken cancellationToken,
        string sql, Action<SqliteDataReader> row)
    {
        cancellationToken.ThrowIfCancellationRequested();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        using var registration = cancellationToken.Register(command.Cancel);
        using var reader = command.ExecuteReader();
        while (reader.Read()) row(reader);
    }
    /// <summary>
    /// Expects the column to hold an id as a byte array; any other stored type fails the cast.
    /// </summary>
    private static Guid Id(SqliteDataReader reader, int ordinal) => Ids.FromBytes((byte[])reader.GetValue(ordinal));
    private static string? Text(SqliteDataReader reader, int ordinal) => TreeDetailsReader.Text(reader, ordinal);
}
