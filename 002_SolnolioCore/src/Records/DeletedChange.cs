using Solnolio.Core.Localization;

namespace Solnolio.Core.Records;

/// <summary>
/// One transaction's contribution to the deleted pool: when it was deleted,
/// what it was in human terms, and how many rows it holds for the sweep.
/// </summary>
public sealed record DeletedChange(Guid TxnId, Phrase Description, long DeletedAt, int Rows);
