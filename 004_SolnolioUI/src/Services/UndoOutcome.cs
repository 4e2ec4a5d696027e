namespace Solnolio.UI.Services;

/// <summary>What undoing an edit achieved.</summary>
public sealed record UndoOutcome(bool Applied, int Conflicts)
{
    /// <summary>Undone with no conflicts.</summary>
    public static UndoOutcome Done { get; } = new(true, 0);

    /// <summary>Nothing to undo.</summary>
    public static UndoOutcome Nothing { get; } = new(false, 0);
}
