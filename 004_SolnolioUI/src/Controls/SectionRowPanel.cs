using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Media;

namespace Solnolio.UI.Controls;

/// <summary>
/// One row of the person page: a section alone spans the row; two share it, the first taking
/// <see cref="Split"/> of the width, and dragging the gap between them moves the split. Where the
/// row is too narrow for two, or one of them is wide (<see cref="IsWideProperty"/>), they stack.
/// </summary>
public class SectionRowPanel : Panel
{
    /// <summary>The least width a section keeps beside another.</summary>
    private const double MinSectionWidth = 260;

    public static readonly StyledProperty<double> SpacingProperty =
        AvaloniaProperty.Register<SectionRowPanel, double>(nameof(Spacing), 16);

    public static readonly StyledProperty<double> SplitProperty =
        AvaloniaProperty.Register<SectionRowPanel, double>(nameof(Split), 0.5, defaultBindingMode: BindingMode.TwoWay);

    public static readonly AttachedProperty<bool> IsWideProperty =
        AvaloniaProperty.RegisterAttached<SectionRowPanel, Control, bool>("IsWide");

    private bool _dragging;

    static SectionRowPanel()
    {
        AffectsMeasure<SectionRowPanel>(SpacingProperty, SplitProperty);
        AffectsParentMeasure<SectionRowPanel>(IsWideProperty);
    }

    public SectionRowPanel() => Background = Brushes.Transparent;

    public double Spacing
    {
        get => GetValue(SpacingProperty);
        set => SetValue(SpacingProperty, value);
    }

    public double Split
    {
        get => GetValue(SplitProperty);
        set => SetValue(SplitProperty, value);
    }

    public static bool GetIsWide(Control control) => control.GetValue(IsWideProperty);
    public static void SetIsWide(Control control, bool value) => control.SetValue(IsWideProperty, value);

    /// <summary>Whether the two sections could stand side by side in this row.</summary>
    public bool FitsBeside(Control dragged, Control target)
        => !GetIsWide(dragged) && !GetIsWide(target) && Bounds.Width >= MinSectionWidth * 2 + Spacing;

    private List<Control> Shown => Children.Where(c => c.IsVisible).ToList();

    private bool Beside(List<Control> shown, double width)
        => shown.Count == 2 && double.IsFinite(width)
           && !GetIsWide(shown[0]) && !GetIsWide(shown[1]) && width >= MinSectionWidth * 2 + Spacing;

    private double FirstWidth(double width)
    {
        var shared = width - Spacing;
        return Math.Clamp(shared * Split, MinSectionWidth, shared - MinSectionWidth);
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        var shown = Shown;
        if (Beside(shown, availableSize.Width))
        {
            var first = FirstWidth(availableSize.Width);
            shown[0].Measure(new Size(first, double.PositiveInfinity));
            shown[1].Measure(new Size(availableSize.Width - Spacing - first, double.PositiveInfinity));
            return new Size(availableSize.Width, Math.Max(shown[0].DesiredSize.Height, shown[1].DesiredSize.Height));
        }
        var width = 0d;
        var height = 0d;
        foreach (var child in shown)
        {
            child.Measure(new Size(availableSize.Width, double.PositiveInfinity));
            width = Math.Max(width, child.DesiredSize.Width);
            height += child.DesiredSize.Height;
        }
        return new Size(width, height + Spacing * Math.Max(0, shown.Count - 1));
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        var shown = Shown;
        if (Beside(shown, finalSize.Width))
        {
            var first = FirstWidth(finalSize.Width);
            shown[0].Arrange(new Rect(0, 0, first, finalSize.Height));
            shown[1].Arrange(new Rect(first + Spacing, 0, finalSize.Width - first - Spacing, finalSize.Height));
            return finalSize;
        }
        var y = 0d;
        foreach (var child in shown)
        {
            child.Arrange(new Rect(0, y, finalSize.Width, child.DesiredSize.Height));
            y += child.DesiredSize.Height + Spacing;
        }
        return finalSize;
    }

    /// <summary>Whether a point lies in the gap between two sections standing side by side.</summary>
    private bool InGap(Point point)
    {
        var shown = Shown;
        if (!Beside(shown, Bounds.Width)) return false;
        var first = FirstWidth(Bounds.Width);
        return point.X >= first && point.X <= first + Spacing;
    }

    protected override void OnPointerMoved(PointerEventArgs e)
    {
        base.OnPointerMoved(e);
        var point = e.GetPosition(this);
        if (_dragging)
        {
            var shared = Bounds.Width - Spacing;
            Split = Math.Clamp((point.X - Spacing / 2) / shared, MinSectionWidth / shared, 1 - MinSectionWidth / shared);
        }
        Cursor = _dragging || InGap(point) ? new Cursor(StandardCursorType.SizeWestEast) : null;
    }

    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        base.OnPointerPressed(e);
        if (!e.GetCurrentPoint(this).Properties.IsLeftButtonPressed || !InGap(e.GetPosition(this))) return;
        _dragging = true;
        e.Pointer.Capture(this);
        e.Handled = true;
    }

    protected override void OnPointerReleased(PointerReleasedEventArgs e)
    {
        base.OnPointerReleased(e);
        if (!_dragging) return;
        _dragging = false;
        e.Pointer.Capture(null);
    }

    protected override void OnPointerCaptureLost(PointerCaptureLostEventArgs e)
    {
        base.OnPointerCaptureLost(e);
        _dragging = false;
    }
}
