using System;
using Avalonia;
using Avalonia.Controls;

namespace Solnolio.UI.Controls;

/// <summary>
/// A square first, of side MinSide or as tall as the second child when that
/// is taller, then the second child beside it after Spacing.
/// </summary>
public class LeadingSquarePanel : Panel
{
    public static readonly StyledProperty<double> MinSideProperty =
        AvaloniaProperty.Register<LeadingSquarePanel, double>(nameof(MinSide), 76);

    public static readonly StyledProperty<double> SpacingProperty =
        AvaloniaProperty.Register<LeadingSquarePanel, double>(nameof(Spacing), 14);

    public double MinSide => this.GetValue(MinSideProperty);
    public double Spacing => this.GetValue(SpacingProperty);

    static LeadingSquarePanel()
    {
        AffectsMeasure<LeadingSquarePanel>(MinSideProperty, SpacingProperty);
    }

    private (Control? Square, Control? Other) Parts()
        => (this.Children is { Count: >= 1 } c && c[0] is { IsVisible: true } first ? first : null,
            this.Children is { Count: >= 2 } r && r[1] is { IsVisible: true } second ? second : null);

    protected override Size MeasureOverride(Size availableSize)
    {
        var (square, rest) = this.Parts();
        if (square is null)
        {
            rest?.Measure(availableSize);
            return rest?.DesiredSize ?? default;
        }
        var side = this.MinSide;
        var restWidth = 0.0;
        if (rest is not null)
            // The rest takes the width left beside the square; when it is taller,
            // the square grows to match and the rest is measured again.
            for (var attempt = 0; attempt < 3; attempt++)
            {
                // An unbounded available width is passed on unbounded. Subtracting from infinity
                // would still be infinity, but Max with it is kept out of the path.
                rest.Measure(new Size(double.IsFinite(availableSize.Width) ? Math.Max(0, availableSize.Width - side - this.Spacing) : double.PositiveInfinity, double.PositiveInfinity));
                restWidth = rest.DesiredSize.Width;
                // A settled side ends the loop. Otherwise the square grows and the narrower width
                // is tried again, because text may wrap taller.
                if (Math.Max(MinSide, rest.DesiredSize.Height) <= side)
                    break;
                side = Math.Max(MinSide, rest.DesiredSize.Height);
            }
        square.Measure(new Size(side, side));
        // Height is the side alone, which is at least as tall as the rest once the side has
        // settled.
        return new Size(side + (rest == null ? 0 : this.Spacing + restWidth), side);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        var (square, rest) = this.Parts();
        if (square is null)
        {
            rest?.Arrange(new Rect(finalSize));
            return finalSize;
        }
        // The square takes the final height but never more than the whole width. The rest gets
        // what remains after Spacing, never less than zero.
        var side = Math.Min(finalSize.Height, finalSize.Width);
        square.Arrange(new Rect(0, 0, side, side));
        rest?.Arrange(new Rect(side + this.Spacing, 0, Math.Max(0, finalSize.Width - side - this.Spacing), finalSize.Height));
        return finalSize;
    }
}
