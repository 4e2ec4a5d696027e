namespace Solnolio.Data.Changes;

/// <summary>Category of a change-log row.</summary>
public enum ChangeOp
{
    /// <summary>A new row was created.</summary>
    Insert,

    /// <summary>An existing row had a column set to a new value.</summary>
    Update,

    /// <summary>A row was deleted permanently.</summary>
    Delete,

    /// <summary>A soft-deleted row (<c>deleted_at</c> set) was brought back by clearing the column.</summary>
    Restore,

    /// <summary>A soft-deleted row was removed from the database entirely.</summary>
    Purge
}

/// <summary>The kind of thing a transaction did to the tree.</summary>
public enum TxnKind
{
    /// <summary>An ordinary edit, or a batch of related edits.</summary>
    Edit,

    /// <summary>Reversal of an earlier transaction (the ctrl+z path).</summary>
    Undo,

    /// <summary>Re-application of an undone transaction.</summary>
    Redo,

    /// <summary>A GEDCOM import.</summary>
    Import,

    /// <summary>A merge of tree branches or other-user changes.</summary>
    Merge,

    /// <summary>Maintenance performed by the application itself.</summary>
    System
}

/// <summary>Why a revert refused to undo a row.</summary>
public enum RevertConflictReason
{
    /// <summary>The row has been edited since, and changing it will not put it back.</summary>
    ChangedSince,

    /// <summary>The row has been deleted outright since the change being reverted.</summary>
    DeletedSince,

    /// <summary>A row removed by the change being reverted has since been recreated under the same key.</summary>
    ExistsSince,

    /// <summary>Another transaction changed the same row after this one — undo that first.</summary>
    Locked
}
