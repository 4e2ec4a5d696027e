using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;

namespace Solnolio.Core.Changes;

// One side of a sync conflict: what it did, the device that did it and when.
public sealed record SyncConflictSide(Phrase Description, Guid DeviceId, DateTimeOffset MadeAt);

// A value on one side of a conflict, in one of several forms.
public sealed record SyncConflictValue
{
    /// <summary>
    /// Raw holds a value without a dedicated form; the others carry dates, person names or a plain
    /// name.
    /// </summary>
    public object? Raw { get; init; }
    public DateColumns? Date { get; init; }
    public NameParts? Person { get; init; }
    public string? Name { get; init; }
}

// One field in conflict, with this side's value and the other side's.
public sealed record SyncConflictField(SyncConflictValue? Now, SyncConflictValue? Other);

/// <summary>
/// Kept is the side whose change stands; Other is the side it won over.
/// </summary>
public sealed record SyncConflict
{
    public SyncConflictSide Kept { get; init; } = null!;
    public SyncConflictSide Other { get; init; } = null!;

    // The fields in conflict, each with this side's value and the other side's.
    public IReadOnlyList<SyncConflictField> Fields { get; init; } = [];

    /// <summary>
    /// True when the record involved no longer exists.
    /// </summary>
    public bool IsGone { get; init; }
}
