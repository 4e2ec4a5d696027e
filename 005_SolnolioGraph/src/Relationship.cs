using System;
using System.Collections.Generic;
using Solnolio.Core;

namespace Solnolio.Graph;

/// <summary>
/// One relationship between two people. The same pair can produce several.
/// </summary>
/// <param name="PathFromA">Chain from A to the first shared person.</param>
/// <param name="PathFromB">Chain from B to the first shared person.</param>
public sealed record Relationship(
    Guid A,
    Guid B,
    int GenerationsFromA,
    int GenerationsFromB,
    LineKind Line,
    IReadOnlyList<Guid> CommonAncestors,
    Guid? SiblingGroupId,
    IReadOnlyList<Guid> PathFromA,
    IReadOnlyList<Guid> PathFromB,
    bool IsBlood,
    bool IsUncertain)
{
    /// <summary>Total edges between the two people; lower means closer.</summary>
    public int Degree => GenerationsFromA + GenerationsFromB;
}

/// <summary>Everything connecting two people within the traversal bounds.</summary>
/// <param name="Truncated">True when a bound stopped the search — more relationships may exist.</param>
public sealed record RelationshipResult(
    Guid A,
    Guid B,
    IReadOnlyList<Relationship> Relationships,
    bool Truncated)
{
    /// <summary>True for a query of a person against themselves.</summary>
    public bool IsSamePerson => A == B;

    /// <summary>True when at least one relationship was found.</summary>
    public bool AreRelated => Relationships.Count > 0;
}
