using Solnolio.Graph;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Relationships;

/// <summary>
/// Builds the app's read model — a <see cref="FamilyGraph"/> — from the database in one pass, under one open
/// connection and one transaction, so no two tables are read at different moments.
/// </summary>
public static class FamilyGraphLoader
{
    /// <summary>Loads on a thread-pool thread, so the caller is not held up by the read.</summary>
    public static Task<FamilyGraph> LoadAsync(FamilyDatabase database, CancellationToken cancellationToken = default) =>
        Task.Run(() => Load(database, cancellationToken), cancellationToken);

    public static FamilyGraph Load(FamilyDatabase database, CancellationToken cancellationToken = default)
    {
        using var connection = database.OpenConnection();
        // Deferred: the read snapshot starts at the first read. After that, every table is read
        // from the same state.
        using var transaction = connection.BeginTransaction(deferred: true);
        var graph = new FamilyGraph();
        try
        {
            graph.Edit(editor => GraphRows.LoadAll(connection, transaction, editor, cancellationToken));
            return graph;
        }
        catch
        {
            // A partly filled graph is disposed rather than returned, and the exception is
            // rethrown to the caller.
            graph.Dispose();
            throw;
        }
    }
}
