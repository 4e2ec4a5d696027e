namespace Solnolio.Core.Places.Packs;

/// <summary>
/// A set of divisions, each footprint under its key, with a label and a date.
/// </summary>
/// <param name="Label">The set's label.</param>
/// <param name="Date">The set's date.</param>
public sealed record BoundarySet(
    string Label,
    int Date,
    IReadOnlyDictionary<string, DivisionArea> Areas);
