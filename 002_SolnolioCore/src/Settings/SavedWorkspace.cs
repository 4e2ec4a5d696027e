/*
 * Plain mutable data holders nest a workspace's saved state: a tree state with a focus id and
 * branches, where each branch lists expansions keyed by node id, each carrying per-path x/y node
 * positions, alongside the shared tree view and the tab list.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Solnolio.Core.Settings;

/// <summary>
/// Saved tree state and tabs configuration of a workspace.
/// </summary>
public sealed class SavedWorkspace
{
    public SavedTreeState TreeState { get; set; } = new();
    public SavedTreeView TreeView { get; set; } = new();
    /// <summary>
    /// Starts empty, so a new workspace has zero tabs while ActiveTabIndex defaults to 0.
    /// </summary>
    public List<SavedTab> Tabs { get; set; } = new();
    public int ActiveTabIndex { get; set; }
}

public sealed class SavedTreeState
{
    public System.Guid FocusId { get; set; }
    public List<SavedBranch> Branches { get; set; } = new();
}

public sealed class SavedBranch
{
    public string Direction { get; set; } = string.Empty;
    public string StartPath { get; set; } = string.Empty;
    public List<SavedExpansion> Expansions { get; set; } = new();
}

public sealed class SavedExpansion
{
    public System.Guid NodeId { get; set; }
    public List<SavedNodePosition> NodePositions { get; set; } = new();
}

public sealed class SavedNodePosition
{
    public string Path { get; set; } = string.Empty;
    public double X { get; set; }
    public double Y { get; set; }
}
