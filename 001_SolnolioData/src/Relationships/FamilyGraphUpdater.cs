using Solnolio.Core;
using Solnolio.Data.Changes;
using Solnolio.Graph;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Relationships;

/// <summary>
/// Keeps a <see cref="FamilyGraph"/> up to date with the database as edits are committed: every committed transaction
/// says which objects changed, the updater rereads just those — from its own connection — and applies them to the
/// graph.
/// </summary>
public sealed class FamilyGraphUpdater : IDisposable
{
    /// <summary>
    /// The updater subscribes to this writer's Committed event in the constructor and unsubscribes
    /// in Dispose.
    /// </summary>
    private readonly ChangeWriter _writer;
    /// <summary>
    /// This connection is separate from the writer's and is owned by the updater. Committed changes
    /// are reread through it, and it is disposed with the updater.
    /// </summary>
    private readonly SqliteConnection _connection;
    /// <summary>
    /// Stays null until the first load completes, and becomes null again after Dispose. A null
    /// graph means commits either wait in the pending list or are dropped.
    /// </summary>
    private FamilyGraph? _graph;
    /// <summary>
    /// Guards the graph, the pending list and the connection together, so a commit cannot be
    /// applied while Attach replays the backlog or while Dispose tears things down.
    /// </summary>
    private readonly Lock _gate = new();
    /// <summary>
    /// Collects commits made before the graph is attached. After attach or dispose it is set to
    /// null, so later events never queue here.
    /// </summary>
    private List<CommittedTransaction>? _pending = [];

    private FamilyGraphUpdater(FamilyDatabase database, ChangeWriter writer)
    {
        _writer = writer;
        // The connection is opened and the subscription made before the load starts. Because of
        // that order, a commit that lands during the load is queued rather than missed.
        _connection = database.OpenConnection();
        _writer.Committed += OnCommitted;
    }

    public FamilyGraph Graph => _graph ?? throw new ObjectDisposedException(nameof(FamilyGraphUpdater));

    /// <summary>
    /// Loads the graph and attaches the updater. The load runs off the calling thread, and anything committed while it
    /// was running is applied as soon as it is live — changes since the load cannot be missed in between.
    /// </summary>
    public static async Task<FamilyGraphUpdater> StartAsync(FamilyDatabase database, ChangeWriter writer, CancellationToken cancellationToken = default)
    {
        var updater = new FamilyGraphUpdater(database, writer);
        try
        {
            // Any commit raised while this await runs is captured by OnCommitted into the pending
            // list.
            var graph = await FamilyGraphLoader.LoadAsync(database, cancellationToken).ConfigureAwait(false);
            updater.Attach(graph);
            return updater;
        }
        catch
        {
            // Dispose unsubscribes from the writer and closes the connection, so a failed or
            // cancelled load leaves no handler attached to the writer.
            updater.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Detaches from the writer first: nothing can be committed to a disposed updater, and anything already in flight
    /// finds the graph gone and is dropped.
    /// </summary>
    public void Dispose()
    {
        // Unsubscribes before taking the lock, so no new handler call can start. A call already
        // waiting on the lock then finds the graph null and the pending list null, and does
        // nothing.
        _writer.Committed -= OnCommitted;
        using (_gate.EnterScope())
        {
            _connection.Dispose();
            _graph?.Dispose();
            _graph = null;
            _pending = null;
        }
    }

    private void Attach(FamilyGraph graph)
    {
        using (_gate.EnterScope())
        {
            _graph = graph;
            // These commits come after the snapshot the load read, so replaying them in arrival
            // order brings the graph up to the present. If Dispose ran first, the pending list is
            // null, and the loop does nothing.
            foreach (var transaction in _pending ?? [])
            {
                Apply(graph, transaction);
            }
            _pending = null;
        }
    }

    private void OnCommitted(object? sender, CommittedTransaction transaction)
    {
        using (_gate.EnterScope())
        {
            if (_graph is null)
            {
                _pending?.Add(transaction);
                return;
            }
            // Runs under the lock, so the writer's commit path waits until this transaction's rows
            // have been reread and applied.
            Apply(_graph, transaction);
        }
    }

    // Rereads every graph row this transaction touched, then applies them all to the graph in one edit.
    private void Apply(FamilyGraph graph, CommittedTransaction transaction)
    {
        // A set, so a row touched several times in one transaction is reread only once.
        var rows = new HashSet<(string EntityType, Guid Id)>();
        foreach (var change in transaction.Changes)
        {
            // Keeps only changes to graph tables whose key is a 16-byte GUID blob. Any other
            // change, or a key of another shape, is ignored.
            if (GraphRows.Tables.Contains(change.EntityType) && change.Key is byte[] key && key.Length == 16)
            {
                rows.Add((change.EntityType, Ids.FromBytes(key)));
            }
        }

        if (rows.Count == 0)
        {
            return;
        }

        // Every row is reread before the graph is edited, so a database read never happens inside
        // the edit.
        var updates = rows.Select(row => GraphRows.Refresh(_connection, row.EntityType, row.Id)).ToList();
        graph.Edit(editor =>
        {
            foreach (var update in updates)
            {
                update(editor);
            }
        });
    }
}
