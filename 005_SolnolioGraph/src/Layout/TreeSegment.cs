/*
 * A line from (X1,Y1) to (X2,Y2) with a style and a separate uncertainty flag. IsHorizontal
 * accepts Y values less than 0.01 apart, and the Min and Max properties give its bounds whatever
 * the endpoint order.
 */
namespace Solnolio.Graph.Layout;
public readonly record struct TreeSegment(
    double X1, double Y1, double X2, double Y2, TreeLineStyle Style, bool IsUncertain = false)
{
    public double X1 { get; init; } = X1;
    public double Y1 { get; init; } = Y1;
    public double X2 { get; init; } = X2;
    public double Y2 { get; init; } = Y2;
    public TreeLineStyle Style { get; init; } = Style;
    /// <summary>Marks a line as uncertain, independently of its <see cref="Style"/>.</summary>
    public bool IsUncertain { get; } = IsUncertain;

    /// <summary>A horizontal segment.</summary>
    public bool IsHorizontal => Math.Abs(Y1 - Y2) < 0.01;

    /// <summary>
    /// For X1 = 40 and X2 = 10, MinX is 10 and MaxX is 40.
    /// </summary>
    public double MinX => Math.Min(X1, X2);
    public double MaxX => Math.Max(X1, X2);
    public double MinY => Math.Min(Y1, Y2);
    public double MaxY => Math.Max(Y1, Y2);
}
