namespace Solnolio.Data.Library;

/// <summary>
/// Counts of the major entities stored in a database.
/// </summary>
public sealed record DatabaseStats(long Persons, long Families, long Events, long Sources, long Places);
