/*
 * Lays out a header: the first child is the title on the left, and the remaining visible children
 * are tools packed against the right edge. MeasureOverride decides whether the tools fit, toggles
 * the "compact" class and records in _stacked whether the tools drop to a second row.
 * ArrangeOverride reads that flag, so it relies on the preceding measure pass.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.VisualTree;

namespace Solnolio.UI.Controls;

/// <summary>
/// Header panel: its first child is the title, every other visible child a tool aligned
/// to the right. When the title and the tools don't fit, the panel sets the "compact"
/// class; if the title would then be left less than <see cref="TitleMinWidth"/>, the
/// tools are stacked in a row below the title.
/// </summary>
public class HeaderBar : Panel
{
    public static readonly StyledProperty<double> SpacingProperty =
        AvaloniaProperty.Register<HeaderBar, double>(nameof(Spacing));

    public static readonly StyledProperty<double> TitleMinWidthProperty =
        AvaloniaProperty.Register<HeaderBar, double>(nameof(TitleMinWidth));

    public static readonly StyledProperty<double> RowSpacingProperty =
        AvaloniaProperty.Register<HeaderBar, double>(nameof(RowSpacing));

    private bool _stacked;

    public double Spacing
    {
        get => GetValue(SpacingProperty);
        set => SetValue(SpacingProperty, value);
    }

    public double TitleMinWidth => GetValue(TitleMinWidthProperty);

    public double RowSpacing => GetValue(RowSpacingProperty);

    static HeaderBar()
    {
        AffectsMeasure<HeaderBar>(SpacingProperty, TitleMinWidthProperty, RowSpacingProperty);
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        if (Children.Count == 0)
            return default;

        var title = Children[0];
        // Only the tools are filtered by IsVisible; Children[0] is treated as the title either
        // way.
        var header = Children.Skip(1).Where(c => c.IsVisible).ToList();

        // Measure the tools at their natural width first.
        var toolHeight = 0.0;
        var toolsNatural = 0.0;
        foreach (var child in header)
        {
            child.Measure(new Size(double.PositiveInfinity, availableSize.Height));
            toolsNatural += child.DesiredSize.Width;
            toolHeight = Math.Max(toolHeight, child.DesiredSize.Height);
        }

        // Each tool adds one Spacing, matching arrange, which subtracts Spacing after every tool.
        // Three 40-wide tools with Spacing 8 give 144.
        if (header.Count > 0)
            toolsNatural += header.Count * Spacing;

        title.Measure(new Size(double.PositiveInfinity, availableSize.Height));
        var titleWidth = title.DesiredSize.Width;

        // Collapsers tagged "fit-label" inside the tools, and the width they would still grow by.
        var collapsers = header.SelectMany(a => a.GetVisualDescendants()).OfType<Collapser>()
            .Where(c => c.Classes.Contains("fit-label")).ToList();
        // This adds the width the fit-label collapsers would still gain at NaturalWidth, so
        // "compact" turns on when full labels would not fit, even if the currently narrowed tools
        // do.
        var compactable = collapsers.Sum(c => c.NaturalWidth - c.DesiredSize.Width);

        var bounded = double.IsFinite(availableSize.Width);
        var compact = bounded && titleWidth + toolsNatural + compactable > availableSize.Width;

        Classes.Set("compact", compact);

        // Here tools leaves out the collapsers' current widths. Stacking is chosen only if even
        // that leaves the title narrower than TitleMinWidth. With width 300, tools 220 and
        // TitleMinWidth 100, 80 < 100, so the layout stacks.
        var tools = toolsNatural - collapsers.Sum(c => c.DesiredSize.Width);
        _stacked = compact && TitleMinWidth > 0
            && header.Count > 0
            && availableSize.Width - tools < TitleMinWidth;

        if (_stacked)
        {
            // When stacked, the title gets the full width on its own row, and the height is the
            // title's height plus RowSpacing plus the tallest tool.
            title.Measure(new Size(availableSize.Width, availableSize.Height));
            return new Size(availableSize.Width,
                title.DesiredSize.Height + RowSpacing + toolHeight);
        }

        // When not stacked but too wide, the title is remeasured to the width left over after the
        // tools, floored at 0, so it narrows instead of overlapping them.
        if (bounded && titleWidth + toolsNatural > availableSize.Width)
            title.Measure(new Size(
                Math.Max(0, availableSize.Width - toolsNatural),
                availableSize.Height));

        var height = Math.Max(toolHeight, title.DesiredSize.Height);
        var width = bounded ? availableSize.Width : title.DesiredSize.Width + toolsNatural;

        return new Size(width, height);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        if (Children.Count == 0)
            return finalSize;

        var title = Children[0];
        var titleTop = 0.0;
        var rowHeight = finalSize.Height;

        if (_stacked)
        {
            title.Arrange(new Rect(0, 0, finalSize.Width, title.DesiredSize.Height));

            titleTop = title.DesiredSize.Height + RowSpacing;
            rowHeight = Math.Max(0, finalSize.Height - titleTop);
        }

        var right = finalSize.Width;

        // Tools are placed right to left and centred vertically in rowHeight. When stacked, they
        // are shifted down by titleTop.
        foreach (var child in Children.Skip(1).Where(c => c.IsVisible).Reverse())
        {
            right -= child.DesiredSize.Width;
            child.Arrange(Centered(right, child, rowHeight)
                .Translate(new Vector(0, titleTop)));
            right -= Spacing;
        }

        if (_stacked)
            return finalSize;

        // The title is clipped to the space left of the tools, even if it measured wider.
        title.Arrange(new Rect(0, 0,
            Math.Max(0, Math.Min(title.DesiredSize.Width, right)),
            finalSize.Height));

        return finalSize;
    }

    private static Rect Centered(double x, Control child, double height) =>
        new(x, Math.Max(0, (height - child.DesiredSize.Height) / 2), child.DesiredSize.Width,
            child.DesiredSize.Height);
}
