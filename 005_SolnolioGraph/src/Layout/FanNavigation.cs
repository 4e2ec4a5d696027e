namespace Solnolio.Graph.Layout;

/// <summary>Moves a fan focus with the keyboard tree navigator: to a parent of the focused cell,
/// to the child it descends into, or to the same-generation neighbour.</summary>
public static class FanNavigation
{
    /// <summary>
    /// With a null from, the result is the focus cell, or the first cell if there is no focus.
    /// Placeholder cells are never chosen as targets. When a move has no target, the current cell
    /// is returned.
    /// </summary>
    public static FanSegment? Move(FanLayout layout, FanSegment? from, TreeMove move)
    {
        if (layout.Segments.Count == 0) return null;
        if (from is null) return layout.Segments.FirstOrDefault(s => s.IsFocus) ?? layout.Segments[0];
        var real = layout.Segments.Where(s => !s.Card.IsPlaceholder);
        return move switch
        {
            // The lower-numbered parent of this cell in the next generation out.
            TreeMove.Up => real.Where(s => s.Generation == from.Generation + 1 && (s.Number / 2) == from.Number)
                .MinBy(s => s.Number) ?? from,
            // The child this cell descends into, one generation in.
            TreeMove.Down => real.FirstOrDefault(s => s.Generation == from.Generation - 1 && s.Number == (from.Number / 2)) ?? from,
            TreeMove.Left => real.Where(s => s.Generation == from.Generation && s.StartAngle < from.StartAngle)
                .MaxBy(s => s.StartAngle) ?? from,
            _ => real.Where(s => s.Generation == from.Generation && s.StartAngle > from.StartAngle)
                .MinBy(s => s.StartAngle) ?? from,
        };
    }
}
