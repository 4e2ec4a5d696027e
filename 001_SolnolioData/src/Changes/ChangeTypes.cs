/*
 * Describes what a committed transaction recorded: its per-row changes, and the outcome of
 * reverting it with any conflicts found. It also provides helpers that turn the transaction-kind
 * and change-operation enums into lowercase database text and back again.
 */
using Solnolio.Core.Localization;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Changes;

internal static class ChangeDbValues
{
    public static string ToDb(this TxnKind kind) => kind.ToString().ToLowerInvariant();
    public static string ToDb(this ChangeOp op) => op.ToString().ToLowerInvariant();
    /// <summary>
    /// Parsing ignores case, so lowercase stored text maps back to its enum member. Text that names
    /// no member makes Enum.Parse throw.
    /// </summary>
    public static TxnKind ParseKind(string value) => Enum.Parse<TxnKind>(value, ignoreCase: true);
    public static ChangeOp ParseOp(string value) => Enum.Parse<ChangeOp>(value, ignoreCase: true);
}

public sealed record ChangeRecord(
    string EntityType,
    object Key,
    ChangeOp Op,
    string? Field,
    object? OldValue,
    object? NewValue);

public sealed record CommittedTransaction(
    Guid Id,
    TxnKind Kind,
    Phrase Description,
    long Hlc,
    Guid? RevertsTxnId,
    IReadOnlyList<ChangeRecord> Changes,
    bool Reversible = true,
    bool Pulled = false)
{
    /// <summary>Not reversible, or more than 2000 changes.</summary>
    public bool IsLarge => !Reversible || Changes.Count > 2000;
}

public sealed record RevertConflict(
    string EntityType,
    object Key,
    string? Field,
    RevertConflictReason Reason,
    object? Expected,
    object? Current);

public sealed record RevertResult(CommittedTransaction? Transaction, IReadOnlyList<RevertConflict> Conflicts)
{
    /// <summary>
    /// A revert counts as applied exactly when it produced a transaction; a null transaction means
    /// it was not applied.
    /// </summary>
    public bool Applied => Transaction is not null;
}
