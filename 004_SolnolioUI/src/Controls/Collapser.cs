using Avalonia;
using Avalonia.Controls;

namespace Solnolio.UI.Controls;

/// <summary>
/// Shows its child at <see cref="Openness"/> of its natural width, so a label can fold away to
/// nothing (0) and open again (1), animated by a transition on Openness. What doesn't fit is clipped.
/// </summary>
public class Collapser : Decorator
{
    public static readonly StyledProperty<double> OpennessProperty =
        AvaloniaProperty.Register<Collapser, double>(nameof(Openness), 1d);

    static Collapser()
    {
        AffectsMeasure<Collapser>(OpennessProperty);
        ClipToBoundsProperty.OverrideDefaultValue<Collapser>(true);
    }

    public double Openness
    {
        get => GetValue(OpennessProperty);
        set => SetValue(OpennessProperty, value);
    }

    /// <summary>The width the child takes fully open, as of the last measure.</summary>
    public double NaturalWidth { get; private set; }

    protected override Size MeasureOverride(Size availableSize)
    {
        if (Child is not { } child)
        {
            NaturalWidth = 0;
            return default;
        }
        child.Measure(new Size(double.PositiveInfinity, availableSize.Height));
        NaturalWidth = child.DesiredSize.Width;
        var width = NaturalWidth * Math.Clamp(Openness, 0, 1);
        return new Size(Math.Min(width, availableSize.Width), child.DesiredSize.Height);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        // The child keeps its natural width and is cut off on the right rather than squeezed.
        Child?.Arrange(new Rect(0, 0, Math.Max(NaturalWidth, finalSize.Width), finalSize.Height));
        return new Size(Math.Min(finalSize.Width, NaturalWidth * Math.Clamp(Openness, 0, 1)), finalSize.Height);
    }
}
