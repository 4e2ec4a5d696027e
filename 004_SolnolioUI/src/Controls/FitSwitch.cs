using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;

namespace Solnolio.UI.Controls;

/// <summary>
/// Shows its first child when that child's natural width fits the available
/// width, otherwise its second; the other child is arranged empty, transparent
/// and disabled.
/// </summary>
public sealed class FitSwitch : Panel
{
    private bool _full = true;

    protected override Size MeasureOverride(Size availableSize)
    {
        if (this.Children.Count == 0)
            return default;
        var full = this.Children[0];
        // Infinite width gives the first child's natural width, which is what the fit test needs.
        full.Measure(new Size(double.PositiveInfinity, availableSize.Height));
        // With a single child there is nothing to fall back to, so it is shown even when too wide.
        this._full = this.Children.Count < 2 || full.DesiredSize.Width <= availableSize.Width;
        if (this.Children.Count > 1)
            this.Children[1].Measure(availableSize);
        return this._full ? full.DesiredSize : this.Children[1].DesiredSize;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        for (var i = 0; i < this.Children.Count; i++)
        {
            var visible = i == (this._full ? 0 : 1);
            var child = this.Children[i];
            child.Opacity = visible ? 1 : 0;
            child.IsHitTestVisible = visible;
            child.IsEnabled = visible;
            // The hidden child gets an empty rect but stays in Children, so switching back needs
            // no rebuild. It is also disabled, so it cannot take focus or input while invisible.
            child.Arrange(visible ? new Rect(0, 0, child.DesiredSize.Width, finalSize.Height) : default);
        }
        return finalSize;
    }
}
