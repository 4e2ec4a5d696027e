using Solnolio.Data.Changes;
using Microsoft.Data.Sqlite;
using System.Threading;

namespace Solnolio.Data.Search;

/// <summary>A private search-update worker holding its own SQLite connection.</summary>
public sealed class PersonSearchUpdater : IDisposable {
	readonly ChangeWriter _writer;
	readonly SqliteConnection _connection;
	readonly Lock _gate = new();
	readonly CancellationTokenSource _stop = new();
	/// <summary>
	/// Non-null while a fill is running; commits arriving then are queued here instead of applied,
	/// and null otherwise.
	/// </summary>
	List<CommittedTransaction>? _pending;
	Task _ready = Task.CompletedTask;
	bool _disposed;

	PersonSearchUpdater(FamilyDatabase database, ChangeWriter writer) {
		_writer = writer;
		_connection = database.OpenConnection();
		_writer.Committed += OnCommitted;
		// Taken under the lock so a commit raised right after subscribing either sees _pending set
		// or finishes applying first.
		lock (_gate) StartFill(onlyIfOld: true);
	}

	/// <summary>Starts the private worker and begins repairing search rows in background.</summary>
	public static PersonSearchUpdater Start(FamilyDatabase database, ChangeWriter writer)
		=> new(database, writer);

	/// <summary>Completes after startup reconciliation and queued rows finish.</summary>
	public Task Ready { get { lock (_gate) return _ready; } }

	/// <summary>Unsubscribes and waits briefly for the private connection to close.</summary>
	public void Dispose() {
		_writer.Committed -= OnCommitted;
		_stop.Cancel();
		// Waited outside the lock because Fill needs _gate to finish; holding it here would
		// deadlock until the timeout.
		Ready.Wait(TimeSpan.FromSeconds(10));
		lock (_gate) {
			_disposed = true;
			_connection.Dispose();
		}
	}

	void StartFill(bool onlyIfOld) {
		_pending = [];
		_ready = Task.Run(() => Fill(onlyIfOld));
	}

	void Fill(bool onlyIfOld) {
		while (true) {
			try {
				if (!_stop.IsCancellationRequested
					&& (!onlyIfOld || !PersonSearchIndex.IsCurrent(_connection))) {
					PersonSearchIndex.Rebuild(_connection, _stop.Token);
				}
			}
			catch (Exception exception) when (exception is SqliteException or OperationCanceledException or InvalidOperationException) {
				MarkOld();
			}

			lock (_gate) {
				var pending = _pending ?? [];
				// Repeats the rebuild until a pass ends with no large transaction queued.
				if (!_disposed && pending.Any(IsLarge)) {
					// Work committed during a large fill may be absent from that
					// snapshot, so replace the rowset and rebuild unconditionally.
					_pending = [];
					onlyIfOld = false;
					continue;
				}

				// Once disposed the connection is closed, so queued work is dropped.
				if (!_disposed)
					foreach (var transaction in pending)
						SafelyApply(transaction);
				// Cleared under the same lock that drained the queue, so later commits are applied
				// directly and none is lost between the two.
				_pending = null;
				break;
			}
		}
	}

	void OnCommitted(object? sender, CommittedTransaction transaction) {
		lock (_gate) {
			if (_disposed) return;
			if (_pending is not null) { _pending.Add(transaction); return; }
			// A large commit gets a full rebuild rather than per-person updates.
			if (IsLarge(transaction)) { StartFill(onlyIfOld: false); return; }
			SafelyApply(transaction);
		}
	}

	static bool IsLarge(CommittedTransaction transaction) => transaction.IsLarge;

	void SafelyApply(CommittedTransaction transaction) {
		try {
			var people = ChangedPersons.Of(
				_connection,
				ChangedPersons.Rows(transaction),
				places: true,
				_stop.Token);
			PersonSearchIndex.Update(_connection, people, _stop.Token);
		}
		catch (Exception exception) when (
			exception is SqliteException or OperationCanceledException
				or InvalidOperationException) {
			MarkOld();
		}
	}

	void MarkOld() {
		// During shutdown there may be nowhere left to record staleness.
		try { PersonSearchIndex.MarkOld(_connection); }
		catch (SqliteException) { }
	}
}
