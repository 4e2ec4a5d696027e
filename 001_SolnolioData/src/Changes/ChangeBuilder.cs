using System.Data.Common;
using Solnolio.Core;
using Solnolio.Core.Dates;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Changes;

/// <summary>
/// FR-140 — records one edit as many fields of many rows. The caller does
/// the work; this writes one change-log entry per field that actually
/// changed.
/// </summary>
public sealed class ChangeBuilder : IDisposable
{
    /// <summary>
    /// With baseline set, inserts skip RETURNING and Record only collects entries in memory,
    /// writing nothing to change_entry. With readOnly set, every write throws, while reads still
    /// run.
    /// </summary>
    internal ChangeBuilder(
        SqliteConnection connection, SqliteTransaction transaction, TableSchema schema,
        byte[] txnId, long hlc, long now, bool baseline = false, bool readOnly = false)
    {
        _baseline = baseline;
        _readOnly = readOnly;
        _connection = connection;
        _transaction = transaction;
        _schema = schema;
        _txnId = txnId;
        _hlc = hlc;
        Now = now;
    }

    /// <summary>The wall clock for this save, fixed for its whole duration.</summary>
    public long Now { get; }

    /// <summary>What was written, one entry per changed field, in order.</summary>
    internal IReadOnlyList<ChangeRecord> Changes => _changes;

    /// <summary>Every person or family touched, for its change count.</summary>
    internal IReadOnlyList<(string EntityType, byte[] Id)> Subjects => _subjects;

    internal bool HasColumn(string table, string column) => _schema.Get(table).Has(column);

    /// <summary>Insert one row, including its created/updated stamps, and log it.</summary>
    public Guid Insert(string table, IReadOnlyDictionary<string, object?> values)
    {
        var info = _schema.Get(table);
        // Only tables keyed by "id" take a Guid. Any other key column goes through InsertWithKey.
        if (info.KeyColumn != "id")
        {
            throw new ArgumentException(
                $"Table '{table}' is keyed by '{info.KeyColumn}'; use InsertWithKey.", nameof(table));
        }
        // Only a Guid under "id" is kept. Any other value there is replaced by a fresh id, because
        // InsertRow drops the key column from the dictionary.
        var id = values.TryGetValue("id", out var given) && given is Guid supplied
            ? supplied
            : Ids.New();
        InsertRow(info, Ids.ToBytes(id), values, allowManagedColumns: false);
        return id;
    }

    /// <summary>
    /// Insert a row under a key that is not a fresh Guid — a source citation,
    /// whose id is its XREF.
    /// </summary>
    public void InsertWithKey(string table, string key, IReadOnlyDictionary<string, object?> values)
        => InsertRow(_schema.Get(table), DbValue.Key(key), values, allowManagedColumns: false);

    /// <summary>
    /// Change one field. False where nothing would change: an edit that
    /// nobody made is not one to log or to undo.
    /// </summary>
    public bool Update(string table, object key, string field, object? value)
    {
        var info = _schema.Get(table);
        var idKey = DbValue.Key(key);
        // An unknown column is reported as a column, not as a row lookup that
        // quietly returns null a line later.
        TableSchema.Column(info, field);
        // The key column is refused along with the managed stamps, so no update can re-key a row.
        if (field == info.KeyColumn || ManagedColumns.Contains(field))
        {
            throw new ArgumentException(
                $"'{field}' is managed by the change log and cannot be set directly.", nameof(field));
        }

        var current = RequireLiveRow(info, idKey);
        // The lock column itself stays writable on a locked row; otherwise a lock could never be
        // lifted.
        if (field != "locked" && IsLocked(current))
        {
            throw new RecordLockedException(table, idKey);
        }
        var normalized = DbValue.Normalize(value);
        var oldValue = current[field];
        // The comparison is made after normalizing, so a value that only differs in form writes
        // nothing, logs nothing and leaves updated_at alone.
        if (DbValue.AreEqual(oldValue, normalized)) return false;

        // Only tables that carry updated_at get it bumped.
        var assignments = info.Has("updated_at")
            ? $"\"{field}\" = $value, updated_at = $now"
            : $"\"{field}\" = $value";
        Execute(
            $"UPDATE \"{info.Name}\" SET {assignments} WHERE \"{info.KeyColumn}\" = $key;",
            ("$value", normalized), ("$now", Now), ("$key", idKey));

        Record(new ChangeRecord(info.Name, idKey, ChangeOp.Update, field, oldValue, normalized));
        return true;
    }

    /// <summary>Change several fields, as editors save them.</summary>
    public void Update(string table, object key, IReadOnlyDictionary<string, object?> values)
    {
        // Each field re-reads the row. If "locked" becomes 1 early in the dictionary, the later
        // fields throw RecordLockedException, and the fields already written stay in the
        // transaction.
        foreach (var (field, value) in values) Update(table, key, field, value);
    }

    /// <summary>
    /// Change a date field's seven columns. The shape of the date never
    /// changes, so nothing here can move a row between calendars.
    /// </summary>
    public void SetDate(string table, object key, DateColumns date, string prefix = "date")
    {
        // Parts whose value is unchanged return false here. CompleteDates logs them later if any
        // other part moved.
        Update(table, key, prefix + "_value", date.Value);
        Update(table, key, prefix + "_phrase", date.Phrase);
        Update(table, key, prefix + "_kind", date.Kind);
        Update(table, key, prefix + "_precision", date.Precision);
        Update(table, key, prefix + "_sort", date.Sort);
        Update(table, key, prefix + "_min", date.Min);
        Update(table, key, prefix + "_max", date.Max);
    }

    /// <summary>Set a row's deleted_at. Restoring it is a change, not silence.</summary>
    public void Delete(string table, object key)
    {
        var info = RequireSoftDelete(table);
        var idKey = DbValue.Key(key);
        // An already-deleted row is refused as deleted, and a locked row cannot be deleted.
        if (IsLocked(RequireLiveRow(info, idKey)))
        {
            throw new RecordLockedException(table, idKey);
        }
        Execute(
            $"UPDATE \"{info.Name}\" SET deleted_at = $now, updated_at = $now WHERE \"{info.KeyColumn}\" = $key;",
            ("$now", Now), ("$key", idKey));
        Record(new ChangeRecord(info.Name, idKey, ChangeOp.Delete, null, null, null));
    }

    /// <summary>Clear a row's deleted_at.</summary>
    public void Restore(string table, object key)
    {
        var info = RequireSoftDelete(table);
        var idKey = DbValue.Key(key);
        // This reads the row whatever its deleted_at. A missing row and a live row are both
        // refused.
        var row = ReadRow(info, idKey)
            ?? throw new InvalidOperationException($"{table} {DbValue.Describe(idKey)} does not exist.");
        if (row["deleted_at"] is null)
        {
            throw new InvalidOperationException($"{table} {DbValue.Describe(idKey)} is not deleted.");
        }
        Execute(
            $"UPDATE \"{info.Name}\" SET deleted_at = NULL, updated_at = $now WHERE \"{info.KeyColumn}\" = $key;",
            ("$now", Now), ("$key", idKey));
        Record(new ChangeRecord(info.Name, idKey, ChangeOp.Restore, null, null, null));
    }

    /// <summary>Name a person or family in the subject list, for "5 people changed".</summary>
    public void AddSubject(string entityType, Guid id) => AddSubject(entityType, Ids.ToBytes(id));

    /// <summary>Read one row, or null.</summary>
    public IReadOnlyDictionary<string, object?>? Get(string table, object key)
        => ReadRow(_schema.Get(table), DbValue.Key(key));

    /// <summary>The live rows whose given column holds the given value.</summary>
    public IReadOnlyList<IReadOnlyDictionary<string, object?>> FindLive(string table, string column, object value)
        => FindLive(table, ((column, value)));

    /// <summary>The live rows whose given column holds no value at all.</summary>
    public IReadOnlyList<IReadOnlyDictionary<string, object?>> FindLiveWhereNull(string table, string column)
    {
        var info = _schema.Get(table);
        TableSchema.Column(info, column);
        // Tables without soft delete have no deleted_at, so every row counts as live there.
        var guard = info.HasSoftDelete ? " AND deleted_at IS NULL" : "";
        var command = Command(
            $"SELECT * FROM \"{info.Name}\" WHERE \"{column}\" IS NULL{guard};");
        var rows = new List<IReadOnlyDictionary<string, object?>>();
        using var reader = command.ExecuteReader();
        while (reader.Read()) rows.Add(ReadCurrentRow(reader));
        return rows;
    }

    /// <summary>
    /// The live rows holding every given field/value pair. A row whose
    /// deleted_at is set is not found at all.
    /// </summary>
    public IReadOnlyList<IReadOnlyDictionary<string, object?>> FindLive(
        string table, params (string Column, object Value)[] where)
    {
        var info = _schema.Get(table);
        if (where.Length == 0) throw new ArgumentException("Say which rows to find.", nameof(where));
        var condition = new List<string>();
        var parameters = new List<(string Name, object? Value)>();
        for (var i = 0; i < where.Length; i++)
        {
            TableSchema.Column(info, where[i].Column);
            // A null is refused because "= NULL" matches no row in SQL; FindLiveWhereNull covers
            // that case.
            ArgumentNullException.ThrowIfNull(where[i].Value, nameof(where) + "[i].Value");
            // Parameters are numbered by position, so naming the same column twice still binds two
            // separate values.
            condition.Add($"\"{where[i].Column}\" = $value{i}");
            parameters.Add(($"$value{i}", DbValue.Normalize(where[i].Value)));
        }
        var guard = info.HasSoftDelete ? " AND deleted_at IS NULL" : "";
        var command = Command(
            $"SELECT * FROM \"{info.Name}\" WHERE {string.Join(" AND ", condition)}{guard};",
            parameters.ToArray());
        var rows = new List<IReadOnlyDictionary<string, object?>>();
        using var reader = command.ExecuteReader();
        while (reader.Read()) rows.Add(ReadCurrentRow(reader));
        return rows;
    }

    /// <summary>
    /// Replay one logged insert while rolling a change back: the row comes
    /// back as it was, limited to the columns this version has (FR-147).
    /// </summary>
    internal void InsertLoggedRow(string table, Dictionary<string, object?> row)
    {
        var info = _schema.Get(table);
        var key = row[info.KeyColumn]
            ?? throw new InvalidOperationException("Logged row has no key.");
        // Columns logged under an older schema but absent now are dropped. Managed stamps are
        // allowed, so the row returns with its logged created_at, updated_at and deleted_at.
        var values = row.Where(pair => info.Has(pair.Key))
            .ToDictionary(pair => pair.Key, pair => pair.Value, StringComparer.Ordinal);
        InsertRow(info, key, values, allowManagedColumns: true);
    }

    private void InsertRow(
        TableInfo info, object key, IReadOnlyDictionary<string, object?> values, bool allowManagedColumns)
    {
        var row = new Dictionary<string, object?>(StringComparer.Ordinal);
        foreach (var (field, value) in values)
        {
            TableSchema.Column(info, field);
            if (field == info.KeyColumn) continue;   // the parameter, not the dictionary, names the key
            if (!allowManagedColumns && ManagedColumns.Contains(field))
            {
                throw new ArgumentException(
                    $"'{field}' is managed by the change log and cannot be set directly.", nameof(values));
            }
            row[field] = DbValue.Normalize(value);
        }
        row[info.KeyColumn] = key;
        // TryAdd lets a logged stamp win; otherwise both stamps are Now.
        if (info.Has("created_at")) row.TryAdd("created_at", Now);
        if (info.Has("updated_at")) row.TryAdd("updated_at", Now);

        // Column order is the dictionary's, so `$p{i}` must mean the
        // column at `i` — one list, indexed once, not re-derived by position.
        var columns = row.Keys.ToList();
        var parameters = columns.Select((_, i) => $"$p{i}").ToList();
        var sql =
            $"INSERT INTO \"{info.Name}\" ({string.Join(", ", columns.Select(c => "\"" + c + "\""))}) " +
            $"VALUES ({string.Join(", ", parameters)})";
        var bound = columns.Select((c, i) => (parameters[i], row[c])).ToArray();

        // This check is needed here because the inserts below call Command directly, bypassing
        // Execute.
        RefuseWhenReadOnly();
        // Baseline rows are not read back, so their insert entry carries no serialized row.
        if (_baseline)
        {
            Command(sql + ";", bound).ExecuteNonQuery();
            Record(new ChangeRecord(info.Name, key, ChangeOp.Insert, null, null, null));
            return;
        }

        Dictionary<string, object?> inserted;
        // RETURNING * captures the row as stored, defaults included, which is what InsertLoggedRow
        // replays. The reader is closed before Record runs its own statement.
        using (var reader = Command(sql + " RETURNING *;", bound).ExecuteReader())
        {
            reader.Read();
            inserted = ReadCurrentRow(reader);
        }
        Record(new ChangeRecord(
            info.Name, key, ChangeOp.Insert, null, null, RowJson.Serialize(inserted)));
    }

    private void Record(ChangeRecord change)
    {
        // Baseline entries never reach change_entry, Subjects or the date tracking, so
        // CompleteDates has nothing to do after a baseline.
        if (_baseline)
        {
            _changes.Add(change);
            return;
        }
        Execute(
            """
            INSERT INTO change_entry (txn_id, hlc, entity_type, entity_id, op, field, old_value, new_value)
            VALUES ($txn, $hlc, $type, $key, $op, $field, $old, $new);
            """,
            ("$txn", _txnId), ("$hlc", _hlc), ("$type", change.EntityType), ("$key", change.Key),
            ("$op", ChangeDbValues.ToDb(change.Op)), ("$field", change.Field), ("$old", change.OldValue), ("$new", change.NewValue));
        _changes.Add(change);
        // Any BLOB-keyed row becomes a subject, whatever its table; text keys such as citation
        // XREFs never do.
        if (change.Key is byte[] id) AddSubject(change.EntityType, id);
        // A field seen before is not re-examined. The prefix + "*" marker queues each date of a
        // row only once, however many of its parts change.
        if (change.Op == ChangeOp.Update && _logged.Add(FieldKey(change.EntityType, change.Key, change.Field)))
        {
            var prefix = DatePrefix(change.EntityType, change.Field);
            if (prefix is not null && _logged.Add(FieldKey(change.EntityType, change.Key, prefix + "*")))
            {
                _dates.Add((change.EntityType, change.Key, prefix));
            }
        }
    }

    /// <summary>
    /// A date's columns must stand or fall together: a resolution edit that
    /// moved only date_sort would leave a row sorted by a date it no longer
    /// has. When any part of one changed, log the parts that did not move on
    /// their own.
    /// </summary>
    internal void CompleteDates()
    {
        // Records written here add nothing to _dates, because the "*" marker for their prefix is
        // already in _logged.
        for (var i = 0; i < _dates.Count; i++)
        {
            var (table, key, prefix) = _dates[i];
            var info = _schema.Get(table);
            var row = ReadRow(info, key);
            // A row that has since vanished or been deleted gets no completion entries.
            if (row is null || (info.HasSoftDelete && row["deleted_at"] is not null)) continue;
            foreach (var suffix in DateSuffixes)
            {
                var field = prefix + suffix;
                if (_logged.Contains(FieldKey(table, key, field))) continue;
                // Old and new are the current value. If only date_sort moved, the six other parts
                // are logged here with old equal to new. Since current values are read, this
                // belongs after the edits it completes.
                Record(new ChangeRecord(table, key, ChangeOp.Update, field, row[field], row[field]));
            }
        }
    }

    private static readonly HashSet<string> ManagedColumns = new(StringComparer.Ordinal)
    {
        "created_at", "updated_at", "deleted_at",
    };

    private static readonly string[] DateSuffixes =
        ["_value", "_phrase", "_kind", "_precision", "_sort", "_min", "_max"];

    private string? DatePrefix(string table, string field)
    {
        // For example, "birth_date_sort" gives the prefix "birth_date".
        var suffix = DateSuffixes.FirstOrDefault(field.EndsWith);
        if (suffix is null) return null;
        var prefix = field[..^suffix.Length];
        var info = _schema.Get(table);
        // A column that merely ends in "_value" is no date unless all seven siblings exist.
        return DateSuffixes.All(s => info.Has(prefix + s)) ? prefix : null;
    }

    // A BLOB key is written as hex, so equal keys give equal strings.
    private static string FieldKey(string table, object? key, string field)
        => $"{table}|{(key is byte[] bytes ? Convert.ToHexString(bytes) : key)}|{field}";

    private void AddSubject(string entityType, byte[] id)
    {
        // Hex text is used because byte arrays compare by reference, so two equal ids must map to
        // one string.
        if (_subjectKeys.Add(entityType + ":" + Convert.ToHexString(id)))
        {
            _subjects.Add((entityType, id));
        }
    }

    private TableInfo RequireSoftDelete(string table)
    {
        var info = _schema.Get(table);
        if (!info.HasSoftDelete)
        {
            throw new InvalidOperationException($"Rows in '{table}' cannot be deleted.");
        }
        return info;
    }

    private Dictionary<string, object?> RequireLiveRow(TableInfo info, object key)
    {
        var row = ReadRow(info, key)
            ?? throw new InvalidOperationException($"{info.Name} {DbValue.Describe(key)} does not exist.");
        // A deleted person or family cannot be edited — that would make it live again.
        if (info.HasSoftDelete && row["deleted_at"] is not null)
        {
            throw new InvalidOperationException($"{info.Name} {DbValue.Describe(key)} is deleted.");
        }
        return row;
    }

    /// <summary>
    /// A person or family row carries `locked`; a lock holds against any
    /// change to that row, except a change to the `locked` column itself (FR-151).
    /// </summary>
    internal static bool IsLocked(IReadOnlyDictionary<string, object?> row)
        => row.TryGetValue("locked", out var value) && value is long and 1L;

    private Dictionary<string, object?>? ReadRow(TableInfo info, object key)
    {
        // There is no deleted_at filter here, so Get also returns deleted rows.
        using var reader = Command(
            $"SELECT * FROM \"{info.Name}\" WHERE \"{info.KeyColumn}\" = $key;", ("$key", key)).ExecuteReader();
        return reader.Read() ? ReadCurrentRow(reader) : null;
    }

    private static Dictionary<string, object?> ReadCurrentRow(SqliteDataReader reader)
    {
        var row = new Dictionary<string, object?>(reader.FieldCount, StringComparer.Ordinal);
        for (var i = 0; i < reader.FieldCount; i++)
        {
            // DBNull is turned into null, so callers can test columns with "is null".
            row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
        }
        return row;
    }

    private void RefuseWhenReadOnly()
    {
        if (_readOnly) throw new InvalidOperationException(
            "Inspect is for reading; nothing may be changed.");
    }

    private void Execute(string sql, params (string Name, object? Value)[] parameters)
    {
        RefuseWhenReadOnly();
        Command(sql, parameters).ExecuteNonQuery();
    }

    private SqliteCommand Command(string sql, params (string Name, object? Value)[] parameters)
    {
        // One command per statement text, reused with fresh parameters.
        if (!_commands.TryGetValue(sql, out var command))
        {
            command = _connection.CreateCommand();
            command.Transaction = _transaction;
            command.CommandText = sql;
            _commands[sql] = command;
        }
        // Commands are shared by text: a returned command's parameters hold only until the next
        // call with the same statement.
        command.Parameters.Clear();
        foreach (var (name, value) in parameters)
        {
            // ADO.NET needs DBNull.Value rather than null to bind SQL NULL.
            command.Parameters.AddWithValue(name, value ?? DBNull.Value);
        }
        return command;
    }

    /// <summary>
    /// Only the cached commands are disposed; the connection and transaction stay with whoever
    /// passed them in.
    /// </summary>
    public void Dispose()
    {
        foreach (var command in _commands.Values) command.Dispose();
        _commands.Clear();
    }

    private readonly SqliteConnection _connection;
    private readonly SqliteTransaction _transaction;
    private readonly TableSchema _schema;
    private readonly byte[] _txnId;
    private readonly long _hlc;
    private readonly bool _baseline;
    private readonly bool _readOnly;
    private readonly List<ChangeRecord> _changes = [];
    private readonly List<(string EntityType, byte[] Id)> _subjects = [];
    private readonly HashSet<string> _subjectKeys = new(StringComparer.Ordinal);
    private readonly List<(string Table, object Key, string Prefix)> _dates = [];
    private readonly HashSet<string> _logged = new(StringComparer.Ordinal);
    private readonly Dictionary<string, SqliteCommand> _commands = new(StringComparer.Ordinal);
}
