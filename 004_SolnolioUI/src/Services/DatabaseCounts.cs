namespace Solnolio.UI.Services;

/// <summary>
/// How many of each kind of record a family history collection has.
/// </summary>
public sealed record DatabaseCounts(
    long Persons,
    long Families,
    long Events,
    long Sources,
    long Places);
