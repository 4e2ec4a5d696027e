/*
 * Lays children out in rows of equal columns in two passes. Measure picks the column count, wraps
 * children into rows, and records each child's column, span and row in _places, each row's tallest
 * height in _rowHeights, and the column width. Arrange reads only those records, so it relies on a
 * measure pass over the same Children in the same order.
 */
using Avalonia;
using Avalonia.Controls;

namespace Solnolio.UI.Controls;

/// <summary>
/// Cards in rows of equal columns: as many columns as fit at <see cref="MinColumnWidth"/>, at most
/// <see cref="MaxColumns"/>. A card spans <see cref="SpanProperty"/> columns; one that doesn't fit
/// the rest of a row starts the next, and every card in a row takes the row's height. With
/// <see cref="AlignWithColumnWidth"/> set, the count is a whole multiple of the columns a grid of that
/// width has, so a grid of small tiles lines up with the card grids beside it.
/// </summary>
public class CardGridPanel : Panel
{
    public static readonly StyledProperty<double> MinColumnWidthProperty =
        AvaloniaProperty.Register<CardGridPanel, double>(nameof(MinColumnWidth), 320);

    public static readonly StyledProperty<int> MaxColumnsProperty =
        AvaloniaProperty.Register<CardGridPanel, int>(nameof(MaxColumns), 4);

    public static readonly StyledProperty<double> AlignWithColumnWidthProperty =
        AvaloniaProperty.Register<CardGridPanel, double>(nameof(AlignWithColumnWidth));

    public static readonly StyledProperty<double> SpacingProperty =
        AvaloniaProperty.Register<CardGridPanel, double>(nameof(Spacing), 16);

    public static readonly AttachedProperty<int> SpanProperty =
        AvaloniaProperty.RegisterAttached<CardGridPanel, Control, int>("Span", 1);

    private readonly List<(int Column, int Span, int Row)> _places = [];
    private readonly List<double> _rowHeights = [];
    private double _columnWidth;

    static CardGridPanel()
    {
        AffectsMeasure<CardGridPanel>(MinColumnWidthProperty, MaxColumnsProperty, AlignWithColumnWidthProperty, SpacingProperty);
        // Changing a child's Span remeasures the panel that holds it.
        AffectsParentMeasure<CardGridPanel>(SpanProperty);
    }

    public double MinColumnWidth
    {
        get => GetValue(MinColumnWidthProperty);
        set => SetValue(MinColumnWidthProperty, value);
    }

    public int MaxColumns
    {
        get => GetValue(MaxColumnsProperty);
        set => SetValue(MaxColumnsProperty, value);
    }

    public double AlignWithColumnWidth
    {
        get => GetValue(AlignWithColumnWidthProperty);
        set => SetValue(AlignWithColumnWidthProperty, value);
    }

    public double Spacing
    {
        get => GetValue(SpacingProperty);
        set => SetValue(SpacingProperty, value);
    }

    public static int GetSpan(Control control) => control.GetValue(SpanProperty);
    public static void SetSpan(Control control, int value) => control.SetValue(SpanProperty, value);

    private int Columns(double width)
    {
        // Counts the columns of the given width that fit with Spacing between them, at least 1.
        // With width 1000, column 320 and spacing 16: 1016 / 336 = 3.02, so 3.
        int Fit(double column) => column > 0 ? Math.Max(1, (int)((width + Spacing) / (column + Spacing))) : 1;
        var columns = Math.Clamp(Fit(MinColumnWidth), 1, Math.Max(1, MaxColumns));
        if (AlignWithColumnWidth > 0)
        {
            var wide = Fit(AlignWithColumnWidth);
            // Rounds down to a whole multiple of wide, but never below wide. With 3 columns and
            // wide 2: 3 / 2 * 2 = 2.
            columns = Math.Max(wide, columns / wide * wide);
        }
        return columns;
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        // Unbounded width falls back to MinColumnWidth times MaxColumns. With the defaults that is
        // 1280, and Fit still gives only 3 columns, because the spacing takes room.
        var width = double.IsFinite(availableSize.Width) ? availableSize.Width : MinColumnWidth * Math.Max(1, MaxColumns);
        var columns = Columns(width);
        // Shares the width left after the gaps: 1000 wide, 3 columns, spacing 16 gives (1000 - 32)
        // / 3 = 322.67.
        _columnWidth = Math.Max(0, (width - Spacing * (columns - 1)) / columns);
        _places.Clear();
        _rowHeights.Clear();
        var column = 0;
        var row = 0;
        foreach (var child in Children)
        {
            if (!child.IsVisible)
            {
                // A hidden child still gets an entry, with row -1, so _places stays index-aligned
                // with Children.
                _places.Add((0, 0, -1));
                continue;
            }
            // A span wider than the grid is cut to the whole row.
            var span = Math.Clamp(GetSpan(child), 1, columns);
            if (column + span > columns)
            {
                column = 0;
                row++;
            }
            // A spanning child's width includes the gaps it covers, and its height is left
            // unbounded.
            child.Measure(new Size(_columnWidth * span + Spacing * (span - 1), double.PositiveInfinity));
            if (_rowHeights.Count <= row) _rowHeights.Add(0);
            _rowHeights[row] = Math.Max(_rowHeights[row], child.DesiredSize.Height);
            _places.Add((column, span, row));
            column += span;
        }
        // The panel's height is the sum of the row heights plus one Spacing between each pair of
        // rows.
        var height = _rowHeights.Sum() + Spacing * Math.Max(0, _rowHeights.Count - 1);
        return new Size(width, height);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        var tops = new double[_rowHeights.Count];
        // Each row's top is the previous top plus that row's height and one Spacing.
        for (var r = 1; r < tops.Length; r++) tops[r] = tops[r - 1] + _rowHeights[r - 1] + Spacing;
        // Both counts bound the loop, so a child with no recorded place is not arranged.
        for (var i = 0; i < Children.Count && i < _places.Count; i++)
        {
            var (column, span, row) = _places[i];
            if (row < 0) continue;
            // Every child is given the full row height, whatever its own desired height.
            Children[i].Arrange(new Rect(column * (_columnWidth + Spacing), tops[row],
                _columnWidth * span + Spacing * (span - 1), _rowHeights[row]));
        }
        return finalSize;
    }
}
