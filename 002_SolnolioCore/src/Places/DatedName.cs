namespace Solnolio.Core.Places;

/// <summary>A name and the earliest and latest years it applies in; a null bound is open.</summary>
public sealed record DatedName(string Name, int? From, int? To);
