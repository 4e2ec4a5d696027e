/*
 * Lays out two children, a text first and a control second, either on one line or stacked.
 * MeasureOverride measures the control at its natural size, decides from the available width
 * whether to stack, and records that choice in a field. ArrangeOverride then reads the field, so
 * it depends on the layout system measuring before it arranges.
 */
using Avalonia;
using Avalonia.Controls;
using System;

namespace Solnolio.UI.Controls;

/// <summary>
/// A setting's text with the control beside it, or with the control on its own line below.
/// </summary>
/// <remarks>
/// The row stacks when the width left for the text beside the control would fall below
/// <see cref="MinTextWidth"/>. Two children, in order: the text, then the control.
/// </remarks>
public sealed class SettingRow : Panel
{
    public static readonly StyledProperty<double> ColumnSpacingProperty =
        AvaloniaProperty.Register<SettingRow, double>(nameof(ColumnSpacing), 32);

    public static readonly StyledProperty<double> RowSpacingProperty =
        AvaloniaProperty.Register<SettingRow, double>(nameof(RowSpacing), 10);

    public static readonly StyledProperty<double> MinTextWidthProperty =
        AvaloniaProperty.Register<SettingRow, double>(nameof(MinTextWidth), 260);

    /// <summary>
    /// Written only by MeasureOverride and read by ArrangeOverride.
    /// </summary>
    private bool _stacked;

    static SettingRow()
    {
        AffectsMeasure<SettingRow>(ColumnSpacingProperty, RowSpacingProperty, MinTextWidthProperty);
    }

    public double ColumnSpacing => GetValue(ColumnSpacingProperty);

    public double RowSpacing => GetValue(RowSpacingProperty);

    public double MinTextWidth => GetValue(MinTextWidthProperty);

    protected override Size MeasureOverride(Size availableSize)
    {
        // With fewer than two children nothing is measured and the desired size is zero.
        if (Children is not { Count: >= 2 } children)
        {
            return default;
        }

        var text = children[0];
        var control = children[1];
        // Measured without limits so that its natural width decides both the stacking test and the
        // text's share.
        control.Measure(Size.Infinity);
        var c = control.DesiredSize;
        // With the defaults and a control 200 wide, the threshold is 260 + 32 + 200 = 492: at 500
        // the row stays on one line, and at 480 it stacks.
        _stacked = availableSize.Width < MinTextWidth + ColumnSpacing + c.Width;

        if (_stacked)
        {
            text.Measure(new Size(availableSize.Width, double.PositiveInfinity));
            return new Size(Math.Max(text.DesiredSize.Width, c.Width), text.DesiredSize.Height + RowSpacing + c.Height);
        }

        // The text gets what the control and the spacing leave; at 500 wide that is 500 - 32 - 200
        // = 268.
        text.Measure(new Size(availableSize.Width - ColumnSpacing - c.Width, double.PositiveInfinity));
        return new Size(text.DesiredSize.Width + ColumnSpacing + c.Width, Math.Max(text.DesiredSize.Height, c.Height));
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        if (Children is not { Count: >= 2 } children)
        {
            return finalSize;
        }

        var text = children[0];
        var control = children[1];
        var c = control.DesiredSize;

        if (_stacked)
        {
            text.Arrange(new Rect(0, 0, finalSize.Width, text.DesiredSize.Height));
            control.Arrange(new Rect(0, text.DesiredSize.Height + RowSpacing, c.Width, c.Height));
        }
        else
        {
            // Clamped at zero in case the final width is narrower than the measured one.
            double textWidth = Math.Max(0, finalSize.Width - ColumnSpacing - c.Width);
            text.Arrange(new Rect(0, 0, textWidth, finalSize.Height));
            // The control's right edge meets the panel's right edge, and it is centred vertically
            // within the row.
            control.Arrange(new Rect(finalSize.Width - c.Width, (finalSize.Height - c.Height) / 2, c.Width, c.Height));
        }

        return finalSize;
    }
}
