namespace Solnolio.Core.Statistics;

/// <summary>Gap counters answering "which persons are still missing data".</summary>
public sealed record Completeness(
    int Persons,
    int WithBirthDate,
    int WithBirthPlace,
    int Deceased,
    int WithDeathDate,
    int WithBothParents,
    int WithAParent,
    int WithoutRelatives,
    int WithoutEvents) {

    /// <summary>
    /// All nine counters are zero, so this is the starting value before any persons have been
    /// counted.
    /// </summary>
    public static Completeness Empty { get; } = new(0, 0, 0, 0, 0, 0, 0, 0, 0);
}
