namespace Solnolio.Core.Records;

/// <summary>One person's status for one census column, and whether it is cited.</summary>
public sealed record CensusCell(CensusColumn Column, CensusStatus Status, bool Cited = false);
