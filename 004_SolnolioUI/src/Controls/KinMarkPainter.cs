using System;
using System.Linq;
using Solnolio.Graph;
using Solnolio.UI.Services;
using Avalonia;
using Avalonia.Media;

namespace Solnolio.UI.Controls;

/// <summary>
/// Draws the kin marks the settings put beside a person's name: a line mark for the lines the person is on, and a
/// diamond blood mark after it. Which of them a mark records is in HomeMark; this only decides how each is drawn.
/// </summary>
public static class KinMarkPainter {
  /// <summary>
  /// The width every mark in a row keeps when the settings could draw it, whether or not the person has it.
  /// </summary>
  public static double Width(HomeMarks marks, double size) {
    // Counts the marks the settings could draw, ignoring the person: both on gives 2 * 9 + 3 = 21
    // at size 9.
    var count = (marks.ShowLines ? 1 : 0) + (marks.ShowBlood ? 1 : 0);
    return count == 0 ? 0 : count * size + (count - 1) * KinMarkPainter.Gap;
  }

  /// <summary>
  /// A row's own width: only the marks <see cref="Draw" /> actually draws for this person.
  /// </summary>
  public static double DrawnWidth(HomeMarks marks, HomeMark mark, double size) {
    // Returning early keeps the width formula from running with no marks, where it would give
    // -Gap.
    if (!Draws(marks, mark)) return 0;
    // The blood mark only counts when this person is blood; the line mark counts whenever lines
    // are on.
    var width = (marks.ShowLines ? 1 : 0) + (marks.ShowBlood && mark.IsBlood ? 1 : 0);
    return width * size + (width - 1) * KinMarkPainter.Gap;
  }

  /// Whether marks are on, the person has a kinship, and the settings show a mark for it.
  public static bool Draws(HomeMarks marks, HomeMark mark) {
    // && binds tighter than ||, so the blood half needs both ShowBlood and IsBlood.
    return marks.IsOn && mark.Kinship != Kinship.None
     && (marks.ShowLines || marks.ShowBlood && mark.IsBlood);
  }

  /// <summary>
  /// The marks' size in pixels, used for both width and height.
  /// </summary>
  public const double Diamond = 9;

  public const double Gap = 3;

  /// The theme resource a line's color resolves from: Solnolio.Brush.Kin followed by the capitalized color id.
  /// "red" resolves to Solnolio.Brush.KinRed; an empty id to Solnolio.Brush.KinHome.
  public static string ColorKey(string colorId) =>
    colorId.Length == 0
      ? "Solnolio.Brush.KinHome"
      : "Solnolio.Brush.Kin" + char.ToUpperInvariant(colorId[0]) + colorId[1..];

  /// Draws the mark at origin, of the given size, wherever marks are on and the person has any.
  public static void Draw(DrawingContext context, Point origin, double size, HomeMark mark, HomeMarks marks,
    Func<string, IBrush?> brush) {
    if (!Draws(marks, mark)) return;
    using DrawingContext.PushedState? opacity = mark.IsUncertain ? context.PushOpacity(0.45) : null;
    var x = origin.X;
    if (marks.ShowLines) {
      DrawLines(context, new Rect(x, origin.Y, size, size), mark, marks, brush);
      // The blood mark always follows the line mark, a gap to the right.
      x += size + KinMarkPainter.Gap;
    }

    if (marks.ShowBlood && mark.IsBlood) {
      // The blood mark: a muted diamond, filled for a direct line, outlined otherwise.
      var color = brush("Solnolio.Brush.TextMuted");
      if (color is not null) DrawDiamond(context, new Rect(x, origin.Y, size, size), color,
        mark.IsDirectLine);
    }
  }

  private static void DrawLines(DrawingContext context, Rect rect, HomeMark mark, HomeMarks marks, Func<string, IBrush?> brush) {
    var all = marks.Lines.AllLines;
    // No lines, or every line, both draw as one home-colored mark instead of one segment per line.
    var on = mark.Lines == 0 || (mark.Lines & all) == all
      ? []
      : Enumerable.Range(0, marks.Lines.LineCount)
        .Where(i => (mark.Lines & (1 << i)) != 0)
        .ToList();
    var colors = on.Count == 0
      ? new[]
      {
        brush("Solnolio.Brush.KinHome")!
      }
      : on.Select(i => brush(ColorKey(i < marks.Colors.Count ? marks.Colors[i] : ""))!).ToArray();
    var handed = mark.Kinship == Kinship.Partner;
    var thickness = rect.Width * 0.24;
    var center = rect.Center;
    // A ring's pen straddles its radius, so the radius is pulled in by half the thickness to keep
    // the ring within rect.
    var outer = rect.Width / 2 - (handed ? thickness / 2 : 0);
    if (colors.Length == 1) {
      if (handed) context.DrawEllipse(null, new Pen(colors[0], thickness), center, outer, outer);
      else context.DrawEllipse(colors[0], null, center, outer, outer);
      return;
    }

    // Colors share the circle equally: three lines give 120-degree segments.
    var sweep = Math.PI * 2 / colors.Length;
    for (var i = 0; i < colors.Length; i++) {
      // Segment n starts at -90 degrees (straight up, where a clock starts) advanced n * sweep.
      var from = -Math.PI / 2 + i * sweep;
      var to = from + sweep;
      var p = center + new Vector(Math.Cos(from), Math.Sin(from)) * outer;
      var q = center + new Vector(Math.Cos(to), Math.Sin(to)) * outer;
      var s = new StreamGeometry();
      using (var g = s.Open())
        if (handed) {
          g.BeginFigure(p, false);
          // The large-arc flag is only needed when a segment exceeds half the circle, which a
          // single segment, drawn separately above, would be.
          g.ArcTo(q, new Size(outer, outer), 0, sweep > Math.PI, SweepDirection.Clockwise, true);
          g.EndFigure(false);
        } else {
          // Filled segments are wedges from the center; rings are open arcs stroked with the ring
          // pen.
          g.BeginFigure(center, true);
          g.LineTo(p, true);
          g.ArcTo(q, new Size(outer, outer), 0, sweep > Math.PI, SweepDirection.Clockwise, true);
          g.EndFigure(true);
        }

      if (handed) context.DrawGeometry(null, new Pen(colors[i], thickness), s);
      else context.DrawGeometry(colors[i], null, s);
    }
  }

  /// <summary>
  /// Draws a diamond inside rect, filled or outlined, inset so that its edge stays within the bounds.
  /// </summary>
  public static void DrawDiamond(DrawingContext context, Rect rect, IBrush brush, bool filled) {
    var stroke = filled ? 0.5 : 1.2;
    // Insetting by the stroke width keeps the outline inside rect: a 9-pixel rect with an outline
    // leaves a 6.6-pixel diamond.
    var inset = rect.Deflate(stroke);
    var s = new StreamGeometry();
    using (var g = s.Open()) {
      g.BeginFigure(new Point(inset.Center.X, inset.Top), filled);
      g.LineTo(new Point(inset.Right, inset.Center.Y), true);
      g.LineTo(new Point(inset.Center.X, inset.Bottom), true);
      g.LineTo(new Point(inset.Left, inset.Center.Y), true);
      g.EndFigure(true);
    }

    context.DrawGeometry(filled ? brush : null, filled ? null : new Pen(brush, 1.4), s);
  }
}
