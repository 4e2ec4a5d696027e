using System;
using System.Collections.Generic;
using System.Linq;

namespace Solnolio.UI.Controls;

/// <summary>
/// A line of a chart - a name for its legend and one value per category. A missing
/// value is null.
/// </summary>
public sealed record ChartSeries(string Name, IReadOnlyList<double?> Values);

/// <summary>
/// What a chart is built from: its kind, the category axis, the lines, the formatter
/// for values, and whether values are whole numbers.
/// </summary>
public sealed record ChartData(
    ChartKind Kind,
    IReadOnlyList<string> Categories,
    IReadOnlyList<ChartSeries> Series,
    Func<double, string> Format,
    bool Whole = false)
{
    /// <summary>True where there is nothing to draw - no category, or no value in any
    /// series.</summary>
    public bool IsEmpty => Categories.Count == 0
        || Series.All(s => s.Values.All(v => !v.HasValue));
}

/// <summary>
/// Axis arithmetic: steps of 1, 2, 2.5 or 5 times a power of ten.
/// </summary>
public static class ChartScale
{
    public static double Step(double max, int ticks = 4, bool whole = false)
    {
        // Zero, negative, NaN or infinite maxima get a step of 1, which keeps Log10 below finite
        // and positive.
        if (max <= 0 || double.IsNaN(max) || double.IsInfinity(max)) return 1;
        // A tick count below 1 is treated as 1, so this never divides by zero.
        var raw = max / System.Math.Max(1, ticks);
        var magnitude = System.Math.Pow(10, System.Math.Floor(System.Math.Log10(raw)));
        var rel = raw / magnitude;
        // 2.5 is used only when the magnitude is 10 or more, so small steps stay round. For
        // example, max 100 over 4 ticks gives raw 25 and step 25, but max 10 gives raw 2.5 and
        // step 5.
        var step = rel <= 1 ? 1
            : rel <= 2 ? 2
            : rel <= 2.5 && magnitude >= 10 ? 2.5
            : rel <= 5 ? 5
            : 10;
        // Whole-number axes never step below 1. For example, max 2 over 4 ticks gives 0.5, which
        // is raised to 1.
        return whole ? System.Math.Max(1, step * magnitude) : step * magnitude;
    }

    /// <summary>The rounded-up limit - the top grid line, a step above 0.</summary>
    public static double Top(double max, double step)
        => max > 0 ? System.Math.Ceiling(max / step) * step : step;
}
