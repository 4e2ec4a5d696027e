using Solnolio.Graph.Layout;

namespace Solnolio.UI.Controls;

/// <summary>A user's request to open or close one link branch.</summary>
public sealed record TreeBranchRequest(TreeBranchKey Branch, TreeToggle Toggle);
