using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.VisualTree;

namespace Solnolio.UI.Controls;

/// <summary>
/// The workspace's tabs in one row. Tabs narrow alike down to <see cref="MinItemWidth"/> when the row
/// is short of room; those that still don't fit are left out, counted by <see cref="HiddenCount"/>.
/// One hover glider slides across the tabs, as on <see cref="GlideStackPanel"/>.
/// </summary>
public class TabStripPanel : Panel
{
    public static readonly StyledProperty<double> SpacingProperty =
        AvaloniaProperty.Register<TabStripPanel, double>(nameof(Spacing));

    public static readonly StyledProperty<double> MinItemWidthProperty =
        AvaloniaProperty.Register<TabStripPanel, double>(nameof(MinItemWidth), 80);

    public static readonly StyledProperty<IBrush?> HoverBrushProperty = HoverGlider.HoverBrushProperty.AddOwner<TabStripPanel>();
    public static readonly StyledProperty<CornerRadius> HoverCornerRadiusProperty = HoverGlider.HoverCornerRadiusProperty.AddOwner<TabStripPanel>();

    private readonly HoverGlider _glider;
    private double[] _widths = [];

    static TabStripPanel()
    {
        AffectsMeasure<TabStripPanel>(SpacingProperty, MinItemWidthProperty);
        HoverBrushProperty.Changed.AddClassHandler<TabStripPanel>((panel, _) => panel._glider.Layer.InvalidateVisual());
        HoverCornerRadiusProperty.Changed.AddClassHandler<TabStripPanel>((panel, _) => panel._glider.Layer.InvalidateVisual());
    }

    public TabStripPanel()
    {
        _glider = new HoverGlider(this);
        VisualChildren.Add(_glider.Layer);
        Background = Brushes.Transparent;
    }

    public double Spacing
    {
        get => GetValue(SpacingProperty);
        set => SetValue(SpacingProperty, value);
    }

    public double MinItemWidth
    {
        get => GetValue(MinItemWidthProperty);
        set => SetValue(MinItemWidthProperty, value);
    }

    /// <summary>The width every tab would take at its own width, spacing included.</summary>
    public double NaturalWidth { get; private set; }

    /// <summary>How many tabs, at the end of the row, are left out for want of room.</summary>
    public int HiddenCount { get; private set; }

    protected override Size MeasureOverride(Size availableSize)
    {
        var count = Children.Count;
        var natural = new double[count];
        var height = 0d;
        for (var i = 0; i < count; i++)
        {
            Children[i].Measure(new Size(double.PositiveInfinity, availableSize.Height));
            natural[i] = Children[i].DesiredSize.Width;
            height = Math.Max(height, Children[i].DesiredSize.Height);
        }
        NaturalWidth = natural.Sum() + Spacing * Math.Max(0, count - 1);

        // Short of room, the widest tabs give way first: every tab is capped at one width, found
        // by lowering it until the row fits, but never below the minimum.
        var room = availableSize.Width;
        var cap = double.PositiveInfinity;
        var shown = count;
        if (NaturalWidth > room)
        {
            while (shown > 0 && MinItemWidth * shown + Spacing * (shown - 1) > room) shown--;
            cap = Cap(natural, shown, room - Spacing * Math.Max(0, shown - 1));
        }
        HiddenCount = count - shown;

        _widths = new double[count];
        for (var i = 0; i < count; i++)
        {
            _widths[i] = i < shown ? Math.Min(natural[i], Math.Max(cap, MinItemWidth)) : 0;
            if (i < shown && _widths[i] < natural[i]) Children[i].Measure(new Size(_widths[i], availableSize.Height));
        }
        _glider.Layer.Measure(availableSize);
        var used = _widths.Sum() + Spacing * Math.Max(0, shown - 1);
        return new Size(used, height);
    }

    /// <summary>The largest width that, taken as a cap on the first <paramref name="shown"/> tabs, keeps them within room.</summary>
    private static double Cap(double[] natural, int shown, double room)
    {
        var sorted = natural.Take(shown).OrderBy(w => w).ToArray();
        var before = 0d;
        for (var i = 0; i < sorted.Length; i++)
        {
            // With the narrower tabs at their own width, the rest share what is left.
            var cap = (room - before) / (sorted.Length - i);
            if (cap <= sorted[i]) return cap;
            before += sorted[i];
        }
        return double.PositiveInfinity;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        var x = 0d;
        for (var i = 0; i < Children.Count; i++)
        {
            var width = i < _widths.Length ? _widths[i] : 0;
            Children[i].Arrange(new Rect(x, 0, width, finalSize.Height));
            if (width > 0) x += width + Spacing;
        }
        _glider.Layer.Arrange(new Rect(finalSize));
        _glider.Arranged();
        return finalSize;
    }

    protected override void OnPointerMoved(Avalonia.Input.PointerEventArgs e)
    {
        base.OnPointerMoved(e);
        _glider.PointerMoved(e);
    }

    protected override void OnPointerExited(Avalonia.Input.PointerEventArgs e)
    {
        base.OnPointerExited(e);
        _glider.PointerExited();
    }

    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
    {
        base.OnDetachedFromVisualTree(e);
        _glider.Detached();
    }
}
