namespace Solnolio.Core.Records;

/// <summary>
/// The two sets the storage check surfaces — files no row points at, and
/// files only removed rows pointed at — plus the space a compaction would
/// give back.
///
/// The two sets are kept apart on purpose. They are different claims: "nothing
/// here references this" versus "this was referenced, and only by something
/// since removed", and a caller presenting them should not have to re-derive
/// that from one merged list.
/// </summary>
public sealed record StorageReport(
    IReadOnlyList<StoredFile> Unused,
    IReadOnlyList<StoredFile> OfDeletedItems,
    long DatabaseBytes,
    long ReclaimableBytes)
{
    /// <summary>
    /// A shared instance with no files and zero bytes, for when there is nothing to report; both
    /// lists are empty rather than null.
    /// </summary>
    public static StorageReport Empty { get; } =
        new([], [], 0, 0);
}
