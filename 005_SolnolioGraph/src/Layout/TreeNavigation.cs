namespace Solnolio.Graph.Layout;

/// <summary>Moves between cards by direction alone, from a layout's own shape.</summary>
public static class TreeNavigation
{
    /// <summary>The card one <paramref name="move"/> away from <paramref name="from"/>, or <paramref name="from"/>
    /// itself when there is nowhere that way. With no starting card, the focus card, or else the first card.</summary>
    public static TreeCard? Move(TreeLayout layout, TreeCard? from, TreeMove move)
    {
        // With no cards there is nothing to select, so the result is null rather than a card.
        if (layout.Cards.Count == 0)
            return null;
        // A missing focus card falls back to the first card in layout order.
        if (from is null)
            return layout.Cards.FirstOrDefault(c => c.Role == TreeCardRole.Focus) ?? layout.Cards[0];

        var horizontal = layout.Orientation == TreeOrientation.Horizontal;
        // On a vertical tree, Up/Down step the generation (depth) and Left/Right move along the rank;
        // a horizontal tree is the transpose, with Left/Right crossing the depth.
        var (depthStep, rankStep) = (move, horizontal) switch
        {
            (TreeMove.Up, false) => (-1, 0),
            (TreeMove.Down, false) => (1, 0),
            (TreeMove.Left, false) => (0, -1),
            (TreeMove.Right, false) => (0, +1),
            // Horizontally, Right steps to the previous row and Left to the next.
            (TreeMove.Right, true) => (-1, 0),
            (TreeMove.Left, true) => (+1, 0),
            (TreeMove.Up, true) => (0, -1),
            (TreeMove.Down, true) => (0, +1),
            _ => (0, +1)
        };

        var along = layout.Along(from);
        // Placeholder cards are never chosen as targets, though the starting card may itself be
        // one.
        var cards = layout.Cards.Where(c => !c.IsPlaceholder).ToList();

        // Within the current row, the nearest card on the chosen side.
        if (rankStep != 0)
        {
            TreeCard? row = null;
            foreach (var c in cards)
            {
                // Positive only for cards on the chosen side, so cards behind or level with the
                // start are skipped.
                var metric = (layout.Along(c) - along) * rankStep;
                if (c.Row == from.Row && metric > 0
                    && (row is null || metric < Math.Abs(layout.Along(row) - along)))
                    row = c;
            }
            // With no card that way in the row, the selection stays put.
            return row ?? from;
        }

        // Between rows: the nearest row on the chosen side.
        int? target = null;
        foreach (var c in cards)
        {
            // Cards in the same row or on the other side are never row targets.
            if ((c.Row - from.Row) * depthStep <= 0)
                continue;
            // Keeps the closest row, so a move skips no row that has a real card.
            if (target is null || Math.Abs(c.Row - from.Row) < Math.Abs(target.Value - from.Row))
                target = c.Row;
        }

        // In that row, the card nearest along the rank; on a tie, the one with the smaller position.
        TreeCard? tied = null;
        foreach (var c in cards)
        {
            if (c.Row != target)
                continue;
            var gap = Math.Abs(layout.Along(c) - along);
            var best = tied is null ? double.MaxValue : Math.Abs(layout.Along(tied) - along);
            // Equal gaps go to the smaller position, so the result does not depend on card order.
            if (tied is null || gap < best || (gap == best && layout.Along(c) < layout.Along(tied)))
                tied = c;
        }
        // Null target means no row lies that way; no card then matches and the start is kept.
        return tied ?? from;
    }
}
