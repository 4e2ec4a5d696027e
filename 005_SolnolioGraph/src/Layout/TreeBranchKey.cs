using System;

namespace Solnolio.Graph.Layout;

/// <summary>An endpoint of a branch — a person together with the branch it belongs to.</summary>
public readonly record struct TreeBranchKey(Guid PersonId, TreeBranch Branch);
