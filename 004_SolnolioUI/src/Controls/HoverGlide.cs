using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;

namespace Solnolio.UI.Controls;

/// <summary>
/// Glide geometry for the hover wash: the highlight travels toward the pointer's target
/// rather than snapping to whichever item the pointer is over.
/// </summary>
public static class HoverGlide
{
    /// <summary>
    /// Where the highlight is drawn for <paramref name="pointer"/> within the row nearest it:
    /// the first item's rect up to that item's centre, an eased blend of two neighbors' rects
    /// between their centres, and the last item's rect past its centre — or null when there
    /// are no items.
    /// </summary>
    public static Rect? Target(IReadOnlyList<Rect> items, Point pointer)
    {
        var row = RowAt(items, pointer);
        // With no items there is no row and no highlight.
        if (row.Count == 0)
            return null;
        // Left of the first centre, and right of the last one below, the highlight stays on the
        // end item.
        if (pointer.X <= row[0].Center.X)
            return row[0];

        for (var i = 0; i < row.Count - 1; i++)
        {
            var current = row[i];
            var next = row[i + 1];
            if (pointer.X >= next.Center.X)
                continue;

            // t runs 0 to 1 from the current centre to the next; e.g. centres 10 and 50 with the
            // pointer at 30 give 0.5.
            var t = (pointer.X - current.Center.X) / (next.Center.X - current.Center.X);
            return Lerp(current, next, Ease(t));
        }

        return row[^1];
    }

    /// <summary>
    /// The rect of the item in the pointer's row that is horizontally nearest the pointer
    /// (at no distance when the pointer is over it), or null when there are no items.
    /// </summary>
    public static Rect? Under(IReadOnlyList<Rect> items, Point pointer)
    {
        var row = RowAt(items, pointer);
        if (row.Count == 0)
            return null;

        var nearest = row[0];
        var nearestDistance = double.MaxValue;
        foreach (var item in row)
        {
            // Distance is 0 inside an item's horizontal span, so the first item containing the
            // pointer wins ties.
            var distance = item.Left > pointer.X
                ? item.Left - pointer.X
                : Math.Max(0, pointer.X - item.Right);
            if (distance < nearestDistance)
            {
                nearest = item;
                nearestDistance = distance;
            }
        }

        return nearest;
    }

    /// <summary>
    /// Smoothstep over the middle of the gap: 0 up to 0.28, 1 from 0.72, eased in between.
    /// </summary>
    public static double Ease(double t)
    {
        // e.g. t = 0.5 gives phase 0.5 and result 0.5; t = 0.1 gives 0.
        var phase = Math.Clamp((t - 0.28) / (0.72 - 0.28), 0, 1);
        return phase * phase * (3 - 2 * phase);
    }

    public static Rect Lerp(Rect from, Rect to, double t) =>
        new(
            from.X + (to.X - from.X) * t,
            from.Y + (to.Y - from.Y) * t,
            from.Width + (to.Width - from.Width) * t,
            from.Height + (to.Height - from.Height) * t);

    /// <summary>
    /// The row the pointer's height belongs to: every item whose vertical extent overlaps
    /// the anchor item's, sorted left to right by horizontal centre. The anchor is the item
    /// whose vertical extent already reaches the pointer, else the one nearest vertically
    /// — so between the rows of a wrapped panel the highlight answers for the nearer one.
    /// </summary>
    private static List<Rect> RowAt(IReadOnlyList<Rect> items, Point pointer)
    {
        if (items.Count == 0)
            return [];

        var anchor = items[0];
        var nearest = double.MaxValue;
        foreach (var item in items)
        {
            // Same gap rule as Under, measured vertically; 0 when the pointer is within an item's
            // height.
            var distance = item.Top > pointer.Y
                ? item.Top - pointer.Y
                : Math.Max(0, pointer.Y - item.Bottom);
            if (distance < nearest)
            {
                anchor = item;
                nearest = distance;
            }
        }

        // Items overlapping the anchor vertically form its row, the anchor included.
        var row = items
            .Where(item => item.Top < anchor.Bottom && anchor.Top < item.Bottom)
            .ToList();
        row.Sort((a, b) => a.Center.X.CompareTo(b.Center.X));
        return row;
    }
}
