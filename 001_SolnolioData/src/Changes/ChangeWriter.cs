/*
 * Writes every change to the family tree through one SQLite connection, with all work serialised
 * on a single lock. Execute, ExecuteBaseline and Revert all go through Run. Run opens a
 * transaction, inserts a change_txn header stamped by a hybrid logical clock, lets a ChangeBuilder
 * stage row writes, records the touched subjects, commits, and then raises Committed. Revert reads
 * a logged transaction back and replays its entries in reverse, collecting conflicts with later
 * edits. Forget and its helpers permanently remove soft-deleted rows and everything depending on
 * them, scrub the log of their keys and names, and add one system entry.
 */
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core;
using Solnolio.Core.Changes;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Data.Records;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Changes;

/// <summary>
/// Mutates the family tree. Executes edits, undo, redo and import as
/// transactions that commit atomically together with their own change records.
/// </summary>
public sealed class ChangeWriter : IDisposable
{
    private static readonly string[] DateColumnSuffixes =
    [
        "_value", "_phrase", "_kind", "_precision", "_sort", "_min", "_max"
    ];

    /// <summary>
    /// Tables whose rows go along with a forgotten record even when they are
    /// not deleted themselves. A live row in any other table that refers to the
    /// record refuses the forget.
    /// </summary>
    private static readonly HashSet<string> AttachmentTables = new(StringComparer.Ordinal)
    {
        "citation_ref", "note_ref", "media_ref", "tag_ref", "research_task_ref", "favorite",
        "identifier", "web_link", "gedcom_extra", "collection_item", "source_repository", "source_event"
    };

    /// <summary>
    /// The single connection every method uses; the constructor opens it and Dispose closes it.
    /// </summary>
    private readonly SqliteConnection _connection;
    /// <summary>
    /// Held around every use of _connection so that one caller's transaction, commands and readers
    /// never interleave with another's. Run takes it again while ExecuteBaseline already holds it.
    /// </summary>
    private readonly Lock _gate = new();
    private readonly TableSchema _schema;
    /// <summary>
    /// Seeded once, at construction, with the largest hlc already in change_txn. Run and Forget
    /// each take one stamp per transaction from it.
    /// </summary>
    private readonly HybridLogicalClock _clock;
    /// <summary>
    /// Supplies wall-clock milliseconds to the clock; the caller may pass its own source, otherwise
    /// UTC now is used.
    /// </summary>
    private readonly Func<long> _wallClock;
    /// <summary>
    /// These Guid bytes are written as device_id and author_id on every change_txn row, and as id
    /// and member_id of the device row.
    /// </summary>
    private readonly byte[] _deviceId;
    private readonly byte[] _authorId;

    /// <summary>
    /// The order matters: the schema and the local member id are read from the freshly opened
    /// connection, the clock is seeded from the log before any stamp is taken, and the device row
    /// is upserted last because it needs both ids. Without an authorId, the local member from
    /// db_info is used, and the constructor throws when there is none.
    /// </summary>
    public ChangeWriter(
        FamilyDatabase database,
        Guid deviceId,
        Guid? authorId = null,
        string? deviceName = null,
        string? platform = null,
        Func<long>? wallClockMilliseconds = null)
    {
        _connection = database.OpenConnection();
        _schema = TableSchema.Load(_connection);
        _deviceId = Ids.ToBytes(deviceId);
        _authorId = Ids.ToBytes(authorId ?? ReadLocalMemberId());
        _wallClock = wallClockMilliseconds
            ?? (() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        _clock = new HybridLogicalClock(ReadMaxHlc(), _wallClock);
        RegisterDevice(deviceName, platform);
    }

    /// <summary>
    /// Raised by Run after a commit and after Run leaves its own lock; for a baseline,
    /// ExecuteBaseline's outer lock is still held at that point. Forget never raises it.
    /// </summary>
    public event EventHandler<CommittedTransaction>? Committed;

    /// <summary>
    /// Executes an edit. The delegate reads the database and stages its writes
    /// through the builder. Nothing is written when the delegate stages nothing.
    /// </summary>
    public CommittedTransaction Execute(
        Phrase description,
        Action<ChangeBuilder> build,
        TxnKind kind = TxnKind.Edit)
    {
        // Undo and redo need the reverts_txn_id link and the reversed entries, which only Revert
        // supplies.
        if (kind is TxnKind.Undo or TxnKind.Redo)
        {
            throw new ArgumentException("Use Revert for undo and redo.", nameof(kind));
        }
        RequireText(description);
        // An edit has no reverted transaction, and Run completes dates after the delegate has
        // staged its writes.
        return Run(kind, description, null, build);
    }

    /// <summary>
    /// Records a tree state that was never edited: the data an import found, or
    /// created for it. Allowed only on a database with no history other than
    /// system entries.
    /// </summary>
    public CommittedTransaction? ExecuteBaseline(Phrase description, Action<ChangeBuilder> build)
    {
        RequireText(description);
        lock (_gate)
        {
            using SqliteCommand command = _connection.CreateCommand();
            // Any transaction that is not a system one counts as history, so a log holding only
            // system entries, such as the ones Forget writes, still accepts a baseline.
            command.CommandText = "SELECT EXISTS (SELECT 1 FROM change_txn WHERE kind <> 'system');";
            if (Convert.ToInt64(command.ExecuteScalar(), System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                throw new InvalidOperationException("A baseline can only be written to a new database.");
            }
            // The check and Run happen under the same lock, so no edit can come in between them.
            // In baseline mode, date completion and subject rows are skipped, and the result is
            // marked not reversible.
            return Run(TxnKind.Import, description, null, build, baseline: true);
        }
    }

    /// <summary>
    /// Reverses an earlier transaction. Conflicts with later changes abort the
    /// reversal and are reported, unless <paramref name="force"/>, in which case
    /// it is written anyway.
    /// </summary>
    public RevertResult Revert(Guid txnId, bool force = false)
    {
        (TxnKind kind, Phrase description, List<ChangeRecord> entries, List<(string Type, byte[] Key)> subjects) =
            ReadTransaction(Ids.ToBytes(txnId));
        // Entries come back newest first. A transaction with no entries is refused with the
        // baseline message, and nothing is written.
        if (entries.Count == 0)
        {
            throw new InvalidOperationException(Texts.Databases.CannotRevertBaseline(description));
        }

        // ReverseEntry fills this while the builder runs; it is returned whether or not the
        // reversal commits.
        List<RevertConflict> conflicts = [];
        try
        {
            // Reversing an undo makes a redo; reversing anything else makes an undo. The new
            // transaction keeps the original description and points back to the original through
            // reverts_txn_id.
            CommittedTransaction committed = Run(
                kind == TxnKind.Undo ? TxnKind.Redo : TxnKind.Undo,
                description,
                txnId,
                builder =>
                {
                    // Entries are applied newest first, so an update logged after an insert is
                    // undone before the insert's row is deleted.
                    foreach (ChangeRecord entry in entries)
                    {
                        ReverseEntry(builder, entry, conflicts);
                    }
                    // Throwing here unwinds out of Run before the commit. Its transaction is
                    // disposed uncommitted, so every staged reversal and the new change_txn header
                    // roll back.
                    if (conflicts.Count > 0 && !force)
                    {
                        throw new RevertAbortedException();
                    }
                    // The reversal names the same subjects as the original. They are added after
                    // the conflict check, so an aborted reversal never reaches this step.
                    foreach ((string type, byte[] key) in subjects)
                    {
                        builder.AddSubject(type, Ids.FromBytes(key));
                    }
                });
            return new RevertResult(committed, conflicts);
        }
        catch (RevertAbortedException)
        {
            // An aborted reversal returns no transaction, only the conflicts that stopped it.
            return new RevertResult(null, conflicts);
        }
    }

    /// <summary>
    /// Runs reads through a builder inside a deferred transaction that is rolled
    /// back afterwards.
    /// </summary>
    public T Inspect<T>(Func<ChangeBuilder, T> read)
    {
        // The deferred transaction takes no database lock until its first read. It is never
        // committed, so disposing it rolls back anything staged, after read has returned its
        // result.
        lock (_gate)
        {
            using SqliteTransaction transaction = _connection.BeginTransaction(deferred: true);
            using ChangeBuilder builder = new(_connection, transaction, _schema,
                Ids.ToBytes(Guid.Empty), 0, 0, baseline: false, readOnly: true);
            return read(builder);
        }
    }

    /// <summary>
    /// Closes the connection the constructor opened.
    /// </summary>
    public void Dispose() => _connection.Dispose();

    /// <summary>
    /// Every logged transaction needs non-blank English text, because that text is stored in
    /// change_txn.description.
    /// </summary>
    private static void RequireText(Phrase description)
    {
        ArgumentNullException.ThrowIfNull(description);
        ArgumentException.ThrowIfNullOrWhiteSpace(description.English);
    }

    /// <summary>
    /// Shared core for edits, imports, baselines and reversals. When the delegate stages no change,
    /// Run returns null and rolls everything back, header included. Otherwise it commits and then
    /// raises Committed. An exception from the delegate leaves the transaction uncommitted, so
    /// disposing it rolls back all staged work.
    /// </summary>
    private CommittedTransaction? Run(
        TxnKind kind,
        Phrase description,
        Guid? revertsTxnId,
        Action<ChangeBuilder> build,
        bool baseline = false)
    {
        CommittedTransaction committed;
        lock (_gate)
        {
            using SqliteTransaction transaction = _connection.BeginTransaction();
            Guid txnId = Ids.New();
            // One clock stamp per transaction. The millisecond value derived from that stamp
            // becomes created_at and is handed to the builder, so stored times come from the hlc
            // rather than from a separate clock read.
            long hlc = _clock.Next();
            long unixMilliseconds = HybridLogicalClock.ToUnixMilliseconds(hlc);

            using (SqliteCommand command = _connection.CreateCommand())
            {
                command.Transaction = transaction;
                // The header is inserted before the delegate runs, inside the same transaction as
                // everything the builder stages.
                command.CommandText =
                    """
                    INSERT INTO change_txn (id, hlc, author_id, device_id, kind, reverts_txn_id, description, description_phrase, created_at)
                    VALUES ($id, $hlc, $author, $device, $kind, $reverts, $description, $phrase, $now);
                    """;
                command.Parameters.AddWithValue("$id", Ids.ToBytes(txnId));
                command.Parameters.AddWithValue("$hlc", hlc);
                command.Parameters.AddWithValue("$author", _authorId);
                command.Parameters.AddWithValue("$device", _deviceId);
                command.Parameters.AddWithValue("$kind", kind.ToDb());
                command.Parameters.AddWithValue("$reverts", revertsTxnId is { } reverts ? (object)Ids.ToBytes(reverts) : DBNull.Value);
                command.Parameters.AddWithValue("$description", description.English);
                // Phrase JSON is stored only for keyed phrases; a phrase with an empty key is
                // literal text and keeps only its English description.
                command.Parameters.AddWithValue(
                    "$phrase", description.Key.Length > 0 ? description.ToJson() : DBNull.Value);
                command.Parameters.AddWithValue("$now", unixMilliseconds);
                command.ExecuteNonQuery();
            }

            ChangeBuilder builder = new(_connection, transaction, _schema,
                Ids.ToBytes(txnId), hlc, unixMilliseconds, baseline);
            try
            {
                build(builder);
                // A baseline records data as it was found, so date completion is skipped for it.
                if (!baseline)
                {
                    builder.CompleteDates();
                }
                // Returning here disposes the transaction without a commit, which discards the
                // header row inserted above.
                if (builder.Changes.Count == 0)
                {
                    return null;
                }

                // Baseline transactions get no subject rows, so a later Revert has no subjects to
                // copy for them.
                IReadOnlyList<(string Type, byte[] Key)> subjects = baseline
                    ? Array.Empty<(string, byte[])>()
                    : builder.Subjects;
                foreach ((string type, byte[] key) in subjects)
                {
                    using SqliteCommand command = _connection.CreateCommand();
                    command.Transaction = transaction;
                    // Subject rows link the transaction to the records it concerns; Revert copies
                    // them onto its reversal.
                    command.CommandText =
                        """
                        INSERT OR IGNORE INTO change_subject (txn_id, entity_type, entity_id) VALUES ($txn, $type, $id);
                        """;
                    command.Parameters.AddWithValue("$txn", Ids.ToBytes(txnId));
                    command.Parameters.AddWithValue("$type", type);
                    command.Parameters.AddWithValue("$id", key);
                    command.ExecuteNonQuery();
                }

                transaction.Commit();
                // The changes are copied into a new list, so the result no longer depends on the
                // builder once it is disposed. Only non-baseline transactions are marked
                // reversible.
                committed = new CommittedTransaction(
                    txnId, kind, description, hlc, revertsTxnId, builder.Changes.ToList(), Reversible: !baseline);
            }
            finally
            {
                builder?.Dispose();
            }
        }
        // This point is reached only after a successful commit. An exception from the delegate or
        // from the commit skips the event.
        Committed?.Invoke(this, committed);
        return committed;
    }

    /// <summary>
    /// Stages the inverse of one logged change against the row as it is now. When the row has since
    /// changed in a way that makes the inverse unsound, it records a conflict and stages nothing.
    /// The one exception is a changed field, which is both reported and overwritten. A row counts
    /// as deleted when its deleted_at column holds a value.
    /// </summary>
    private static void ReverseEntry(
        ChangeBuilder builder,
        ChangeRecord entry,
        List<RevertConflict> conflicts)
    {
        IReadOnlyDictionary<string, object?>? row = builder.Get(entry.EntityType, entry.Key);
        bool deleted = row is not null
            && row.TryGetValue("deleted_at", out object? flag)
            && flag is not null;

        switch (entry.Op)
        {
            // An insert is undone by soft-deleting the row, unless the row is already gone or is
            // locked.
            case ChangeOp.Insert:
                if (row is null || deleted)
                {
                    Conflict(RevertConflictReason.DeletedSince);
                }
                else if (ChangeBuilder.IsLocked(row))
                {
                    Conflict(RevertConflictReason.Locked);
                }
                else
                {
                    builder.Delete(entry.EntityType, entry.Key);
                }
                break;

            case ChangeOp.Update:
                // A column that no longer exists in the table is skipped without a conflict.
                if (!builder.HasColumn(entry.EntityType, entry.Field!))
                {
                    break;
                }
                if (row is null || deleted)
                {
                    Conflict(RevertConflictReason.DeletedSince);
                }
                else if (entry.Field != "locked" && ChangeBuilder.IsLocked(row))
                {
                    Conflict(RevertConflictReason.Locked);
                }
                else
                {
                    object? current = row[entry.Field!];
                    // If the field no longer holds the value this entry wrote, a later change has
                    // touched it. Example: the entry changed a field from A to B, and it now reads
                    // C. The conflict reports expected B and current C, and the field is still set
                    // back to A, which is kept only when force lets the reversal commit.
                    if (!DbValue.AreEqual(current, entry.NewValue))
                    {
                        Conflict(RevertConflictReason.ChangedSince, entry.NewValue, current);
                    }
                    builder.Update(entry.EntityType, entry.Key, entry.Field!, entry.OldValue);
                }
                break;

            case ChangeOp.Delete:
                // A soft delete is reversed by restoring the row. A row that has since been
                // removed outright, or is live again, is reported instead.
                if (row is null)
                {
                    Conflict(RevertConflictReason.DeletedSince);
                }
                else if (!deleted)
                {
                    Conflict(RevertConflictReason.ExistsSince);
                }
                else
                {
                    builder.Restore(entry.EntityType, entry.Key);
                }
                break;

            // Undoing a restore deletes the row again, under the same already-deleted and locked
            // checks as undoing an insert.
            case ChangeOp.Restore:
                if (row is null || deleted)
                {
                    Conflict(RevertConflictReason.DeletedSince);
                }
                else if (ChangeBuilder.IsLocked(row))
                {
                    Conflict(RevertConflictReason.Locked);
                }
                else
                {
                    builder.Delete(entry.EntityType, entry.Key);
                }
                break;

            case ChangeOp.Purge:
                // A purge entry keeps the whole row as JSON in old_value. The row is reinserted
                // only while no row with that key exists.
                if (row is not null)
                {
                    Conflict(RevertConflictReason.ExistsSince);
                }
                else
                {
                    builder.InsertLoggedRow(entry.EntityType, RowJson.Deserialize((string)entry.OldValue!));
                }
                break;
        }

        // Captures the entry's type, key and field. Expected and current values are filled only
        // for a changed field.
        void Conflict(RevertConflictReason reason, object? expected = null, object? current = null)
        {
            conflicts.Add(new RevertConflict(entry.EntityType, entry.Key, entry.Field, reason, expected, current));
        }
    }

    /// <summary>
    /// Reads, under the lock, a transaction's kind and description, its change entries newest first
    /// by seq, and its subjects. An unknown id throws ArgumentException.
    /// </summary>
    private (TxnKind Kind, Phrase Description, List<ChangeRecord> Entries, List<(string Type, byte[] Key)> Subjects)
        ReadTransaction(byte[] txnId)
    {
        lock (_gate)
        {
            TxnKind kind;
            Phrase description;
            using (SqliteCommand command = _connection.CreateCommand())
            {
                command.CommandText = "SELECT kind, description, description_phrase FROM change_txn WHERE id = $id;";
                command.Parameters.AddWithValue("$id", txnId);
                using SqliteDataReader reader = command.ExecuteReader();
                if (!reader.Read())
                {
                    throw new ArgumentException($"Transaction {Ids.FromBytes(txnId)} does not exist.", nameof(txnId));
                }
                kind = ChangeDbValues.ParseKind(reader.GetString(0));
                // The stored phrase JSON, when present, is combined with the English text; a null
                // phrase gives a literal description.
                description = Phrase.FromJson(reader.IsDBNull(2) ? null : reader.GetString(2), reader.GetString(1));
            }

            List<ChangeRecord> entries = [];
            using (SqliteCommand command = _connection.CreateCommand())
            {
                command.CommandText =
                    """
                    SELECT entity_type, entity_id, op, field, old_value, new_value FROM change_entry
                    WHERE txn_id = $id ORDER BY seq DESC;
                    """;
                command.Parameters.AddWithValue("$id", txnId);
                using SqliteDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // Entity ids and values keep whatever SQLite type they were stored with, and
                    // SQL NULL becomes null.
                    entries.Add(new ChangeRecord(
                        reader.GetString(0),
                        reader.GetValue(1),
                        ChangeDbValues.ParseOp(reader.GetString(2)),
                        reader.IsDBNull(3) ? null : reader.GetString(3),
                        reader.IsDBNull(4) ? null : reader.GetValue(4),
                        reader.IsDBNull(5) ? null : reader.GetValue(5)));
                }
            }

            List<(string Type, byte[] Key)> subjects = [];
            using (SqliteCommand command = _connection.CreateCommand())
            {
                command.CommandText = "SELECT entity_type, entity_id FROM change_subject WHERE txn_id = $id;";
                command.Parameters.AddWithValue("$id", txnId);
                using SqliteDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // Subject ids are read as blobs.
                    subjects.Add((reader.GetString(0), (byte[])reader.GetValue(1)));
                }
            }

            return (kind, description, entries, subjects);
        }
    }

    /// <summary>
    /// Used when the constructor receives no author. The local member id is stored as text in
    /// db_info, and a missing or non-text value throws.
    /// </summary>
    private Guid ReadLocalMemberId()
    {
        using SqliteCommand command = _connection.CreateCommand();
        command.CommandText = "SELECT value FROM db_info WHERE key = 'local_member_id';";
        return Guid.Parse(command.ExecuteScalar() as string
            ?? throw new InvalidOperationException("Database has no local member."));
    }

    private long ReadMaxHlc()
    {
        using SqliteCommand command = _connection.CreateCommand();
        // An empty log gives 0.
        command.CommandText = "SELECT ifnull(max(hlc), 0) FROM change_txn;";
        return Convert.ToInt64(command.ExecuteScalar(), System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Records this installation's device identity, and refreshes its name and
    /// platform when they are known.
    /// </summary>
    private void RegisterDevice(string? name, string? platform)
    {
        // This reads the system clock directly, not the injected wall clock. When the device id
        // already exists, last_seen_at is refreshed, name and platform change only when non-null
        // values are given, and member_id and created_at keep their first values.
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        using SqliteCommand command = _connection.CreateCommand();
        command.CommandText =
            """
            INSERT INTO device (id, member_id, name, platform, created_at, last_seen_at)
            VALUES ($id, $member, $name, $platform, $now, $now)
            ON CONFLICT (id) DO UPDATE SET last_seen_at = excluded.last_seen_at,
                                           name = coalesce(excluded.name, device.name),
                                           platform = coalesce(excluded.platform, device.platform);
            """;
        command.Parameters.AddWithValue("$id", _deviceId);
        command.Parameters.AddWithValue("$member", _authorId);
        command.Parameters.AddWithValue("$name", (object?)name ?? DBNull.Value);
        command.Parameters.AddWithValue("$platform", (object?)platform ?? DBNull.Value);
        command.Parameters.AddWithValue("$now", now);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// The deletions that are still in force, grouped into the transaction that
    /// made them, newest first. A later insert, delete, restore or purge of the
    /// same record cancels a delete entry.
    /// </summary>
    public IReadOnlyList<DeletedChange> ReadDeletions(CancellationToken cancellationToken = default)
    {
        // The reads run inside one deferred transaction, so the delete entries and the rows'
        // deleted_at flags come from the same view of the database. The transaction is never
        // committed.
        lock (_gate)
        {
            using SqliteTransaction transaction = _connection.BeginTransaction(deferred: true);
            // A null scope means delete entries from every transaction are considered.
            List<(Guid Txn, string Type, byte[] Key)> still = StillDeleted(transaction, null, cancellationToken);

            List<DeletedChange> result = [];
            // One result per transaction, counting its still-deleted records. A transaction whose
            // header row is missing is left out.
            foreach (IGrouping<Guid, (Guid Txn, string Type, byte[] Key)> group in still.GroupBy(r => r.Txn))
            {
                using SqliteCommand command = _connection.CreateCommand();
                command.Transaction = transaction;
                command.CommandText =
                    "SELECT description, description_phrase, created_at FROM change_txn WHERE id = $id;";
                command.Parameters.AddWithValue("$id", Ids.ToBytes(group.Key));
                using SqliteDataReader reader = command.ExecuteReader();
                if (reader.Read())
                {
                    Phrase description = Phrase.FromJson(
                        reader.IsDBNull(1) ? null : reader.GetString(1), reader.GetString(0));
                    result.Add(new DeletedChange(group.Key, description, reader.GetInt64(2), group.Count()));
                }
            }
            // DeletedAt is the transaction's created_at, so the newest deletions come first.
            return [.. result.OrderByDescending(d => d.DeletedAt)];
        }
    }

    /// <summary>
    /// Removes rows from the tree for good, together with every row that refers
    /// to them and every change record about them. Transactions left empty are
    /// removed, the removed names are replaced in the descriptions of the rest,
    /// and the log gains one system entry. All of it is one transaction.
    /// </summary>
    public ForgetResult Forget(
        IReadOnlyCollection<Guid> deletions,
        Phrase description,
        Phrase removedPerson,
        Phrase removedRecord)
    {
        RequireText(description);
        lock (_gate)
        {
            using SqliteTransaction transaction = _connection.BeginTransaction();
            // Rows are removed in no particular order, so foreign keys are
            // checked only at commit.
            Sql("PRAGMA defer_foreign_keys = ON;", transaction);
            // Holds the transaction ids whose deletes the caller chose. Deletes from other
            // transactions are ignored, even for the same record.
            HashSet<Guid> scope = deletions.ToHashSet();

            // Only rows that are still deleted may go.
            HashSet<(string Type, string Key)> purge = [];
            // purge keys rows by type and hex key, because byte arrays compare by reference. queue
            // holds rows whose dependents are still to be found. A record deleted by two chosen
            // transactions is queued only once.
            Queue<(string Type, byte[] Key)> queue = [];
            foreach ((Guid txn, string type, byte[] key) in StillDeleted(transaction, scope, CancellationToken.None))
            {
                if (purge.Add((type, Convert.ToHexString(key))))
                {
                    queue.Enqueue((type, key));
                }
            }
            // When nothing is still deleted, the method returns without committing anything.
            if (purge.Count == 0)
            {
                return new ForgetResult(0, 0);
            }

            // What refers to what, read from the schema rather than named here.
            Dictionary<string, List<(string Source, string Column)>> references = ReferencesTo(transaction);
            // Tables with entity_type and entity_id columns refer to records by type and key
            // rather than by foreign key, so they are searched separately.
            List<string> subjectTables = _schema.All
                .Where(t => t.Has("entity_type") && t.Has("entity_id"))
                .Select(t => t.Name).ToList();

            List<(string Type, byte[] Key)> removed = [];
            // A breadth-first walk: each dequeued row is marked for removal, and the rows that
            // point at it are queued in turn. Example: forgetting a deleted record queues the rows
            // that refer to its key, then the rows that refer to those, until no new row turns up.
            // Any live row outside the attachment tables throws, and the whole forget rolls back.
            while (queue.TryDequeue(out (string Type, byte[] Key) row))
            {
                removed.Add(row);
                foreach ((string source, string column) in references.GetValueOrDefault(row.Type, []))
                {
                    AddDependents(transaction, source, $"\"{column}\" = $key", row.Key, null, purge, queue);
                }
                // Only registered tables are looked up through the entity_type and entity_id
                // columns of the subject tables.
                if (DatabaseChecker.RegisteredTables.Contains(row.Type))
                {
                    foreach (string table in subjectTables)
                    {
                        AddDependents(transaction, table, "entity_type = $type AND entity_id = $key",
                            row.Key, row.Type, purge, queue);
                    }
                }
            }

            // Names and touched transactions must be read before the deletes below, because both
            // come from rows and change entries that are about to go.
            Dictionary<string, bool> names = Names(transaction, removed);
            // Hex strings of every removed key, matched later against blob values left in the log.
            HashSet<string> removedKeys = removed.Select(r => Convert.ToHexString(r.Key)).ToHashSet(StringComparer.Ordinal);

            // The rows go, together with the change entries and subjects that
            // name them.
            HashSet<byte[]> touched = TouchedTransactions(transaction, removed);
            // Each removed row is hard-deleted by its key column, together with its own change
            // entries and subject rows.
            foreach ((string type, byte[] key) in removed)
            {
                TableInfo info = _schema.Get(type);
                Sql($"DELETE FROM \"{info.Name}\" WHERE \"{info.KeyColumn}\" = $key;", transaction,
                    ("$key", key));
                Sql("DELETE FROM change_entry WHERE entity_type = $type AND entity_id = $key;", transaction,
                    ("$type", type), ("$key", key));
                Sql("DELETE FROM change_subject WHERE entity_type = $type AND entity_id = $key;", transaction,
                    ("$type", type), ("$key", key));
            }

            // The order matters: the surviving entries are scrubbed of removed keys, then the
            // transactions left with nothing are dropped, and only the survivors among the touched
            // transactions have their descriptions rewritten.
            ClearValues(transaction, removedKeys);
            HashSet<byte[]> empty = RemoveEmpty(transaction, touched);
            // Except on byte arrays compares references. It matches here because RemoveEmpty adds
            // the same array instances it took from touched.
            Rename(transaction, touched.Except(empty), names, removedPerson, removedRecord);

            // The forget is logged as a system entry without change entries, so ExecuteBaseline
            // still treats such a log as having no history.
            long hlc = _clock.Next();
            Sql(
                """
                INSERT INTO change_txn (id, hlc, author_id, device_id, kind, description, description_phrase, created_at)
                VALUES ($id, $hlc, $author, $device, 'system', $description, $phrase, $now);
                """,
                transaction,
                ("$id", Ids.ToBytes(Ids.New())),
                ("$hlc", hlc),
                ("$author", _authorId),
                ("$device", _deviceId),
                ("$description", description.English),
                ("$phrase", description.Key.Length > 0 ? (object)description.ToJson() : DBNull.Value),
                ("$now", HybridLogicalClock.ToUnixMilliseconds(hlc)));

            transaction.Commit();
            // The removed count includes dependents found by the walk, not only the chosen
            // deletions.
            return new ForgetResult(removed.Count, empty.Count);
        }
    }

    /// <summary>
    /// Delete entries that no later insert, delete, restore or purge of the same
    /// record follows, and whose record is still marked deleted.
    /// </summary>
    private List<(Guid Txn, string Type, byte[] Key)> StillDeleted(
        SqliteTransaction transaction,
        IReadOnlySet<Guid>? only,
        CancellationToken cancellationToken)
    {
        // Only blob keys are considered. A later insert, delete, restore or purge of the same
        // record, ordered by seq, supersedes the delete; later updates do not.
        List<(Guid Txn, string Type, byte[] Key)> candidates = [];
        using (SqliteCommand command = _connection.CreateCommand())
        {
            command.Transaction = transaction;
            command.CommandText =
                """
                SELECT e.txn_id, e.entity_type, e.entity_id FROM change_entry e
                WHERE e.op = 'delete' AND typeof(e.entity_id) = 'blob'
                  AND NOT EXISTS (SELECT 1 FROM change_entry l WHERE l.entity_type = e.entity_type AND l.entity_id = e.entity_id
                                  AND l.op IN ('insert', 'delete', 'restore', 'purge') AND l.seq > e.seq);
                """;
            using SqliteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                cancellationToken.ThrowIfCancellationRequested();
                Guid txn = Ids.FromBytes((byte[])reader.GetValue(0));
                // With a scope, only deletes made by those transactions are kept.
                if (only is null || only.Contains(txn))
                {
                    candidates.Add((txn, reader.GetString(1), (byte[])reader.GetValue(2)));
                }
            }
        }

        // The second pass runs after the reader is closed: the record must still exist with
        // deleted_at set. A missing row gives a null scalar and is dropped.
        List<(Guid Txn, string Type, byte[] Key)> result = [];
        foreach ((Guid txn, string type, byte[] key) in candidates)
        {
            TableInfo info = _schema.Get(type);
            using SqliteCommand command = _connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = $"SELECT deleted_at IS NOT NULL FROM \"{info.Name}\" WHERE \"{info.KeyColumn}\" = $key;";
            command.Parameters.AddWithValue("$key", key);
            if (command.ExecuteScalar() is long flag && flag == 1)
            {
                result.Add((txn, type, key));
            }
        }
        return result;
    }

    /// <summary>
    /// For every table, the foreign keys that point into it.
    /// </summary>
    private Dictionary<string, List<(string Source, string Column)>> ReferencesTo(SqliteTransaction transaction)
    {
        // Keyed by the referenced table; each list holds the referring table and its column.
        // Example: if table B has a column x referencing table A, result[A] holds (B, x).
        Dictionary<string, List<(string Source, string Column)>> result =
            new(StringComparer.Ordinal);
        foreach (TableInfo table in _schema.All)
        {
            using SqliteCommand command = _connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = "SELECT \"table\", \"from\" FROM pragma_foreign_key_list($table);";
            command.Parameters.AddWithValue("$table", table.Name);
            using SqliteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                string source = reader.GetString(0);
                if (!result.TryGetValue(source, out List<(string Source, string Column)>? list))
                {
                    result[source] = list = [];
                }
                list.Add((table.Name, reader.GetString(1)));
            }
        }
        return result;
    }

    /// <summary>
    /// Queues every row of table that matches where for the removed key, and for the type when one
    /// is given. Rows already in purge are skipped, which also stops cycles. A row blocks the
    /// forget when it is live and its table is not an attachment table; live means not
    /// soft-deleted, or in a table without deleted_at.
    /// </summary>
    private void AddDependents(
        SqliteTransaction transaction,
        string table,
        string where,
        byte[] key,
        string? type,
        HashSet<(string Type, string Key)> purge,
        Queue<(string Type, byte[] Key)> queue)
    {
        TableInfo info = _schema.Get(table);
        using SqliteCommand command = _connection.CreateCommand();
        command.Transaction = transaction;
        // Tables without soft delete select 0, so all of their rows count as live.
        command.CommandText =
            $"SELECT \"{info.KeyColumn}\", {(info.HasSoftDelete ? "deleted_at IS NOT NULL" : "0")} FROM \"{info.Name}\" WHERE {where};";
        command.Parameters.AddWithValue("$key", key);
        if (type is not null)
        {
            command.Parameters.AddWithValue("$type", type);
        }
        using SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read())
        {
            byte[] found = (byte[])reader.GetValue(0);
            if (purge.Contains((table, Convert.ToHexString(found))))
            {
                continue;
            }
            if (reader.GetInt64(1) == 0 && !AttachmentTables.Contains(table))
            {
                // Throwing here abandons the whole forget. No row has been deleted yet at this
                // stage.
                throw new InvalidOperationException(Texts.Storage.ForgetRefused(table));
            }
            purge.Add((table, Convert.ToHexString(found)));
            queue.Enqueue((table, found));
        }
    }

    /// <summary>
    /// Every name the removed records were known by, now or earlier; true for
    /// the names of people.
    /// </summary>
    private Dictionary<string, bool> Names(SqliteTransaction transaction, List<(string Type, byte[] Key)> rows)
    {
        // Values are true for person names. Keys use ordinal comparison, so names that differ only
        // in case are kept apart.
        Dictionary<string, bool> names = new(StringComparer.Ordinal);
        foreach ((string type, byte[] key) in rows)
        {
            TableInfo info = _schema.Get(type);
            foreach (Dictionary<string, object?> version in Versions(transaction, info, key))
            {
                string? Field(string column)
                {
                    string? value = version.GetValueOrDefault(column) as string;
                    return string.IsNullOrWhiteSpace(value) ? null : value.Trim();
                }

                // A person name yields three forms: all parts in order, given plus surname, and
                // the free-text name. Example: given X and surname Y with no prefix or suffix give
                // X Y twice, plus name_text if it is set. Results shorter than two characters are
                // ignored. A person entry overwrites an earlier record entry for the same text.
                if (type == "person_name")
                {
                    List<string> same = new[]
                        { Field("name_prefix"), Field("given"), Field("surname_prefix"), Field("surname"), Field("name_suffix") }
                        .OfType<string>().ToList();
                    foreach (string? candidate in new[] { string.Join(' ', same), string.Join(' ', new[] { Field("given"), Field("surname") }.OfType<string>()), Field("name_text") })
                    {
                        if (candidate is { Length: >= 2 })
                        {
                            names[candidate] = true;
                        }
                    }
                }
                else
                {
                    // Other records contribute their title, or their name when there is no title.
                    // TryAdd keeps a person flag that is already set.
                    string? candidate = Field("title") ?? Field("name");
                    if (candidate is { Length: >= 2 })
                    {
                        names.TryAdd(candidate, false);
                    }
                }
            }
        }
        return names;
    }

    /// <summary>
    /// The record as it is now, then as it was at each point of change,
    /// newest first.
    /// </summary>
    private List<Dictionary<string, object?>> Versions(
        SqliteTransaction transaction, TableInfo info, byte[] key)
    {
        // Returns no versions when the row no longer exists.
        Dictionary<string, object?> current = new(StringComparer.Ordinal);
        using (SqliteCommand command = _connection.CreateCommand())
        {
            command.Transaction = transaction;
            command.CommandText = $"SELECT * FROM \"{info.Name}\" WHERE \"{info.KeyColumn}\" = $key;";
            command.Parameters.AddWithValue("$key", key);
            using SqliteDataReader reader = command.ExecuteReader();
            if (!reader.Read())
            {
                return [];
            }
            for (int i = 0; i < reader.FieldCount; i++)
            {
                current[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
            }
        }

        // The first version is a copy of the current row, because current is then rolled back in
        // place.
        List<Dictionary<string, object?>> versions = [new Dictionary<string, object?>(current, StringComparer.Ordinal)];
        using (SqliteCommand command = _connection.CreateCommand())
        {
            command.Transaction = transaction;
            // Entries are replayed newest first; each update writes its old value into current,
            // which undoes that update.
            command.CommandText =
                """
                SELECT txn_id, op, field, old_value, new_value FROM change_entry
                WHERE entity_type = $type AND entity_id = $key AND op IN ('update', 'insert')
                ORDER BY seq DESC;
                """;
            command.Parameters.AddWithValue("$type", info.Name);
            command.Parameters.AddWithValue("$key", key);
            using SqliteDataReader reader = command.ExecuteReader();
            byte[]? last = null;
            while (reader.Read())
            {
                byte[] txn = (byte[])reader.GetValue(0);
                // A new transaction id snapshots the state reached so far, so each version is the
                // row as it stood after one transaction. Example: name is now C, T2 changed it
                // from B to C, and T1 changed it from A to B. The versions are C, B, A.
                if (last is not null && !txn.AsSpan().SequenceEqual(last))
                {
                    versions.Add(new Dictionary<string, object?>(current, StringComparer.Ordinal));
                }
                last = txn;
                // An insert's new_value holds the whole created row as JSON, which is added as a
                // version of its own.
                if (reader.GetString(1) == "insert")
                {
                    if (!reader.IsDBNull(4) && reader.GetValue(4) is string created)
                    {
                        versions.Add(new Dictionary<string, object?>(
                            RowJson.Deserialize(created), StringComparer.Ordinal));
                    }
                }
                else if (!reader.IsDBNull(2))
                {
                    current[reader.GetString(2)] = reader.IsDBNull(3) ? null : reader.GetValue(3);
                }
            }
            // The oldest reconstructed state is added last, and only when at least one entry was
            // read.
            if (last is not null)
            {
                versions.Add(current);
            }
        }
        return versions;
    }

    private HashSet<byte[]> TouchedTransactions(SqliteTransaction transaction, List<(string Type, byte[] Key)> rows)
    {
        // Ids are deduplicated by hex, because byte arrays compare by reference. The result holds
        // one array per transaction, and RemoveEmpty relies on those same instances.
        HashSet<string> keys = [];
        HashSet<byte[]> result = [];
        foreach ((string type, byte[] key) in rows)
        {
            foreach (string sql in new[]
            {
                "SELECT DISTINCT txn_id FROM change_entry WHERE entity_type = $type AND entity_id = $key;",
                "SELECT txn_id FROM change_subject WHERE entity_type = $type AND entity_id = $key;"
            })
            {
                using SqliteCommand command = _connection.CreateCommand();
                command.Transaction = transaction;
                command.CommandText = sql;
                command.Parameters.AddWithValue("$type", type);
                command.Parameters.AddWithValue("$key", key);
                using SqliteDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    byte[] txn = (byte[])reader.GetValue(0);
                    if (keys.Add(Convert.ToHexString(txn)))
                    {
                        result.Add(txn);
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Clears from the log every value that is the key of a removed record, also
    /// inside the whole rows that inserts and purges keep.
    /// </summary>
    private void ClearValues(SqliteTransaction transaction, HashSet<string> keys)
    {
        // Updates are gathered during the scan and applied after the reader is closed.
        List<(long Seq, string Column, object? Value)> changes = [];
        using (SqliteCommand command = _connection.CreateCommand())
        {
            command.Transaction = transaction;
            command.CommandText = "SELECT seq, op, old_value, new_value FROM change_entry WHERE typeof(old_value) IN ('blob', 'text') OR typeof(new_value) IN ('blob', 'text');";
            using SqliteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                long seq = reader.GetInt64(0);
                // Insert and purge entries hold whole rows as JSON, so keys inside them are
                // cleared column by column. Other text values are left as they are.
                bool whole = reader.GetString(1) is "insert" or "purge";
                foreach ((string column, int index) in new[] { ("old_value", 2), ("new_value", 3) })
                {
                    object value = reader.GetValue(index);
                    // A blob value equal to a removed key is set to NULL outright.
                    if (value is byte[] key)
                    {
                        if (keys.Contains(Convert.ToHexString(key)))
                        {
                            changes.Add((seq, column, null));
                        }
                        continue;
                    }
                    if (value is not string json)
                    {
                        continue;
                    }
                    if (whole)
                    {
                        Dictionary<string, object?> row = RowJson.Deserialize(json);
                        // Example: a stored row with one column holding a removed key keeps all
                        // its other columns, gets that column set to null, and is serialised back.
                        List<string> gone = row.Where(c => c.Value is byte[] b && keys.Contains(Convert.ToHexString(b))).Select(c => c.Key).ToList();
                        if (gone.Count > 0)
                        {
                            foreach (string name in gone) row[name] = null;
                            changes.Add((seq, column, RowJson.Serialize(row)));
                        }
                    }
                }
            }
        }
        foreach ((long seq, string column, object? value) in changes)
        {
            Sql($"UPDATE change_entry SET {column} = $value WHERE seq = $seq;", transaction,
                ("$value", value ?? DBNull.Value), ("$seq", seq));
        }
    }

    /// <summary>
    /// Removes every transaction the forget left without entries, subjects or
    /// reverting transactions, repeating until none more is freed.
    /// </summary>
    private HashSet<byte[]> RemoveEmpty(SqliteTransaction transaction, HashSet<byte[]> touched)
    {
        // A transaction named by some reverts_txn_id is kept until its reverter goes, so the loop
        // repeats. If B reverted A and both lost their entries, A can survive a pass where it is
        // checked before B, and then goes on the next pass.
        HashSet<byte[]> empty = [];
        while (true)
        {
            bool any = false;
            foreach (byte[] txn in touched.Except(empty).ToList())
            {
                using SqliteCommand command = _connection.CreateCommand();
                command.Transaction = transaction;
                command.CommandText =
                    """
                    SELECT NOT EXISTS (SELECT 1 FROM change_entry WHERE txn_id = $id)
                       AND NOT EXISTS (SELECT 1 FROM change_subject WHERE txn_id = $id)
                       AND NOT EXISTS (SELECT 1 FROM change_txn WHERE reverts_txn_id = $id);
                    """;
                command.Parameters.AddWithValue("$id", txn);
                // The three NOT EXISTS tests together yield 1 only when no entry, subject or
                // reverting transaction refers to this one.
                if (Convert.ToInt64(command.ExecuteScalar(), System.Globalization.CultureInfo.InvariantCulture) == 1)
                {
                    Sql("DELETE FROM change_txn WHERE id = $id;", transaction, ("$id", txn));
                    empty.Add(txn);
                    any = true;
                }
            }
            if (!any)
            {
                return empty;
            }
        }
    }

    /// <summary>
    /// Replaces every removed name in the kept transactions' descriptions with
    /// one that names nothing, longest first; a phrase argument that holds a
    /// removed name is replaced whole.
    /// </summary>
    private void Rename(
        SqliteTransaction transaction,
        IEnumerable<byte[]> kept,
        Dictionary<string, bool> names,
        Phrase removedPerson,
        Phrase removedRecord)
    {
        // With no names, no description can change.
        if (names.Count == 0)
        {
            return;
        }
        // Longest names first, so a full name is replaced before a shorter name inside it.
        // Replacing X first would turn X Y into the placeholder followed by Y, and the full name
        // would no longer match.
        List<KeyValuePair<string, bool>> ordered = names.OrderByDescending(n => n.Key.Length).ToList();
        foreach (byte[] txn in kept)
        {
            string description;
            string? phrase;
            using (SqliteCommand command = _connection.CreateCommand())
            {
                command.Transaction = transaction;
                command.CommandText = "SELECT description, description_phrase FROM change_txn WHERE id = $id;";
                command.Parameters.AddWithValue("$id", txn);
                using SqliteDataReader reader = command.ExecuteReader();
                // A transaction without a header row is skipped.
                if (!reader.Read())
                {
                    continue;
                }
                description = reader.GetString(0);
                phrase = reader.IsDBNull(1) ? null : reader.GetString(1);
            }

            Phrase keptPhrase = Phrase.FromJson(phrase, description);
            Phrase replacement;
            // Literal descriptions are rewritten by plain ordinal substring replacement, using the
            // English text of the person or record phrase.
            if (keptPhrase.Key.Length == 0)
            {
                string rewritten = description;
                foreach ((string name, bool isPerson) in ordered)
                {
                    rewritten = rewritten.Replace(name, (isPerson ? removedPerson : removedRecord).English, StringComparison.Ordinal);
                }
                replacement = Phrase.Literal(rewritten);
            }
            else
            {
                // Keyed phrases keep their template. A string argument that contains any removed
                // name is replaced whole by the person or record phrase; other arguments pass
                // through unchanged.
                object[] args = keptPhrase.Args.Select(a =>
                {
                    if (a is string arg)
                    {
                        KeyValuePair<string, bool> match = ordered.FirstOrDefault(n => arg.Contains(n.Key, StringComparison.Ordinal));
                        if (match.Key is not null)
                        {
                            return match.Value ? removedPerson : removedRecord;
                        }
                    }
                    return a;
                }).ToArray()!;
                replacement = new Phrase(keptPhrase.Key, args);
            }

            // Only rows whose English text actually changes are written.
            if (replacement.English != description)
            {
                Sql("UPDATE change_txn SET description = $description, description_phrase = $phrase WHERE id = $id;",
                    transaction, ("$description", replacement.English), ("$phrase", replacement.Key.Length > 0 ? replacement.ToJson() : DBNull.Value), ("$id", txn));
            }
        }
    }

    /// <summary>
    /// Runs one statement inside the given transaction with named parameters; callers pass
    /// DBNull.Value for SQL NULL.
    /// </summary>
    private void Sql(string sql, SqliteTransaction transaction, params (string Name, object Value)[] parameters)
    {
        using SqliteCommand command = _connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        foreach ((string name, object value) in parameters)
        {
            command.Parameters.AddWithValue(name, value);
        }
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Thrown from inside Revert's build delegate to unwind Run without committing; only Revert
    /// catches it.
    /// </summary>
    private sealed class RevertAbortedException : Exception;
}
