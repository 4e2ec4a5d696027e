using Solnolio.Core;

namespace Solnolio.Graph;

/// <summary>
/// Bounds the relationship algorithm.
/// </summary>
public sealed record RelationshipOptions
{
    /// <summary>The shared default bounds.</summary>
    public static RelationshipOptions Default { get; } = new();

    /// <summary>
    /// No initializer, so Default and any options that leave it unset carry the default value of
    /// Traversal.
    /// </summary>
    public Traversal Traversal { get; init; }

    /// <summary>Generations searched per side.</summary>
    public int MaxGenerations { get; init; } = 50;

    /// <summary>Path cap per person.</summary>
    public int MaxPathsPerPerson { get; } = 100_000;

    /// <summary>Relationships returned per query.</summary>
    public int MaxResults { get; init; } = 100;
}
