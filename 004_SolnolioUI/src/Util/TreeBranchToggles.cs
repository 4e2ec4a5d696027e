using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Graph.Layout;
using Solnolio.UI.Controls;

namespace Solnolio.UI.Util;

/// <summary>
/// Carries one <see cref="TreeBranchRequest"/> into the two override sets a
/// tree chart settles its fan-out with.
/// </summary>
/// <remarks>
/// For a branch shown by default the sets mean <i>collapsed</i> and
/// <i>expanded</i>, and a collapse erases any earlier expansion of the same
/// branch while an expansion erases a collapse. For a branch hidden by default
/// only the expansion is kept: a collapse erases it.
/// Keeping the pane's two dictionaries and its panel's two sets in step
/// lives here rather than in either of them.
/// </remarks>
public static class TreeBranchToggles
{
    public static void Apply(
        ISet<TreeBranchKey> collapsed,
        ISet<TreeBranchKey> expanded,
        TreeBranchRequest request,
        bool hiddenByDefault)
    {
        var branch = request.Branch;

        if (hiddenByDefault)
        {
            if (request.Toggle == TreeToggle.Collapse)
            {
                // Hidden branches keep no collapsed entry, so collapsing just drops the expansion.
                expanded.Remove(branch);
            }
            else
            {
                // A stale collapse for this branch is cleared so the two sets never both hold it.
                collapsed.Remove(branch);
                expanded.Add(branch);
            }

            return;
        }

        if (request.Toggle == TreeToggle.Collapse)
        {
            // Collapsing a shown branch records the collapse and drops any expansion.
            collapsed.Add(branch);
            expanded.Remove(branch);
        }
        else if (!collapsed.Remove(branch))
        {
            expanded.Add(branch);
        }
    }

    /// <summary>
    /// Whether a branch's default hides its cards on this chart — the reveal
    /// the same control offers, phrased the way a chart asks it.
    /// </summary>
    /// <remarks>
    /// Siblings default to hidden except the focus's own while those are
    /// shown; the other branches follow the chart's depths, which the layout
    /// reads from both sets.
    /// </remarks>
    public static bool HiddenOnChart(TreeBranchKey branch, TreeLayout layout, Guid? focus, bool focusSiblingsShown)
        => branch.Branch switch
        {
            TreeBranch.Siblings => !focusSiblingsShown || branch.PersonId != focus,
            _ => false,
        };
}
