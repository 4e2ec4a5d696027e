namespace Solnolio.Core.Records;

/// <summary>
/// One record that nothing points at. Flagged by the check rather than
/// deleted: being unconnected is not evidence the record is wrong.
/// </summary>
public sealed record UnusedRecord(UnusedKind Kind, Guid Id, string Title, string Detail);
