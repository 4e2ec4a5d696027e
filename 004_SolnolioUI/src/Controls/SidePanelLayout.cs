using Avalonia;
using Avalonia.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solnolio.UI.Controls;

/// <summary>
/// Lays children out side by side: left children take their desired width, right
/// children their preferred or desired width, and Fill children the remainder.
/// </summary>
/// <remarks>
/// A right child with a <see cref="PreferredWidthProperty"/> gives way before
/// <see cref="FillMinWidth"/>, so Fill keeps at least that width while the panel has it.
/// </remarks>
public sealed class SidePanelLayout : Panel
{
    /// <summary>
    /// Where a child sits: left, right or in the remainder between them (the default).
    /// </summary>
    public static readonly AttachedProperty<PanelSide> SideProperty =
        AvaloniaProperty.RegisterAttached<SidePanelLayout, Control, PanelSide>("Side", PanelSide.Fill);

    /// <summary>
    /// The width a right child asks for; NaN, the default, for none.
    /// </summary>
    public static readonly AttachedProperty<double> PreferredWidthProperty =
        AvaloniaProperty.RegisterAttached<SidePanelLayout, Control, double>("PreferredWidth", double.NaN);

    /// <summary>The least width Fill keeps when a right child's preferred width would take it.</summary>
    public static readonly StyledProperty<double> FillMinWidthProperty =
        AvaloniaProperty.Register<SidePanelLayout, double>(nameof(FillMinWidth), 320);

    /// <summary>The room a right child's preferred width may take at the current width.</summary>
    public double RightRoom => RoomRight(Bounds.Width, _left);

    /// <summary>
    /// The room left for a right child in <paramref name="total"/> once the left side holds
    /// <paramref name="left"/> and Fill keeps <see cref="FillMinWidth"/>.
    /// </summary>
    private double RoomRight(double total, double left) => Math.Max(0, total - left - FillMinWidth);

    static SidePanelLayout()
    {
        // A child's side or preferred width re-measures the panel holding it.
        AffectsMeasure<SidePanelLayout>(FillMinWidthProperty);
        AffectsParentMeasure<SidePanelLayout>(SideProperty, PreferredWidthProperty);
    }

    public static PanelSide GetSide(Control control) => control.GetValue(SideProperty);

    public static void SetSide(Control control, PanelSide value) => control.SetValue(SideProperty, value);

    public static double GetPreferredWidth(Control control) => control.GetValue(PreferredWidthProperty);

    public double FillMinWidth => GetValue(FillMinWidthProperty);

    /// <returns>
    /// The widest left child, the widest Fill child and the right side's width put side by
    /// side; the tallest child's height.
    /// </returns>
    protected override Size MeasureOverride(Size availableSize)
    {
        double height = 0;
        double left = 0;
        double fill = 0;
        double right = 0;

        foreach (var child in Visible(PanelSide.Left))
        {
            // Left children are offered the full available size, and the widest one sets the left
            // width.
            child.Measure(availableSize);
            left = Math.Max(left, child.DesiredSize.Width);
            height = Math.Max(height, child.DesiredSize.Height);
        }

        // Right before Fill: Fill takes the remainder beside both sides, so it must
        // see the width the right side takes.
        foreach (var child in Visible(PanelSide.Right))
        {
            // With a total of 1000, left 200 and FillMinWidth 320, the room is 480. A preferred
            // width of 600 becomes 480, or 500 if the child's MinWidth is 500.
            double width = RightWidth(child, availableSize.Width, left);
            child.Measure(availableSize.WithWidth(width));
            // Without a preferred width, the child's own desired width counts.
            right = Math.Max(right, HasPreferredWidth(child)
                ? Math.Max(width, child.DesiredSize.Width)
                : child.DesiredSize.Width);
            height = Math.Max(height, child.DesiredSize.Height);
        }

        foreach (var child in Visible(PanelSide.Fill))
        {
            // Fill gets what both sides leave. An infinite width stays infinite.
            double room = Math.Max(0, availableSize.Width - left - right);
            child.Measure(availableSize.WithWidth(room));
            fill = Math.Max(fill, child.DesiredSize.Width);
            height = Math.Max(height, child.DesiredSize.Height);
        }

        return new Size(left + fill + right, height);
    }

    /// <summary>
    /// This records the left width from the last arrange for RightRoom. It is 0 until the first
    /// arrange.
    /// </summary>
    private double _left;

    protected override Size ArrangeOverride(Size finalSize)
    {
        double width = finalSize.Width;

        // The widest left child, no wider than the panel.
        double left = Math.Min(width, Visible(PanelSide.Left).Select(child => child.DesiredSize.Width).DefaultIfEmpty().Max());

        double right = 0;
        foreach (var child in Visible(PanelSide.Right))
        {
            // Without a preferred width, the child's own desired width counts.
            right = Math.Max(right, HasPreferredWidth(child)
                ? Math.Max(RightWidth(child, width, left), child.DesiredSize.Width)
                : child.DesiredSize.Width);
        }

        // Never wider than what the left side leaves.
        right = Math.Min(right, width - left);

        _left = left;

        foreach (var child in Visible(PanelSide.Left))
        {
            child.Arrange(new Rect(0, 0, left, finalSize.Height));
        }

        foreach (var child in Visible(PanelSide.Right))
        {
            // The width may exceed right when MinWidth is larger, so the child can then extend
            // past the panel's right edge.
            child.Arrange(new Rect(
                width - right,
                0,
                Math.Max(right, child.MinWidth),
                finalSize.Height));
        }

        foreach (var child in Visible(PanelSide.Fill))
        {
            // Fill sits between the two sides and gets zero width when they take the whole panel.
            child.Arrange(new Rect(left, 0, Math.Max(0, width - left - right), finalSize.Height));
        }

        return finalSize;
    }

    /// <summary>
    /// The width a right child is measured to: without a preferred width, all the width
    /// beside the left side; with one, the preferred width capped by the room
    /// <see cref="RoomRight"/> gives, but never below the child's <c>MinWidth</c>.
    /// </summary>
    private double RightWidth(Control child, double total, double left) =>
        !HasPreferredWidth(child)
            ? double.IsFinite(total)
                ? Math.Max(0, total - left)
                : double.PositiveInfinity
            : Math.Max(double.IsFinite(total)
                    ? Math.Min(GetPreferredWidth(child), RoomRight(total, left))
                    : GetPreferredWidth(child),
                child.MinWidth);

    /// <summary>
    /// Whether the child sets a finite preferred width.
    /// </summary>
    private static bool HasPreferredWidth(Control child) => double.IsFinite(GetPreferredWidth(child));

    /// <summary>
    /// Collapsed children are neither measured nor arranged, and they add no width or height.
    /// </summary>
    private IEnumerable<Control> Visible(PanelSide side) =>
        Children.Where(child => child.IsVisible && GetSide(child) == side);
}
