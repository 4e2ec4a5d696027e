namespace Solnolio.Core.Statistics;

/// <summary>A line representing an indirect (Generations) relationship between two persons.</summary>
public sealed record GenerationLine(int Generations, StatPersonRef From, StatPersonRef To);
