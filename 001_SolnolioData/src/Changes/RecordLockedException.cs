namespace Solnolio.Data.Changes;

/// <summary>
/// A write would change a row that is locked.
/// </summary>
public sealed class RecordLockedException(string table, object key)
    : InvalidOperationException($"{table} {DbValue.Describe(key)} is locked and cannot be changed.");
