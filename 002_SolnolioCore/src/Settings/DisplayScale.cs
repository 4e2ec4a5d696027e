using System.Linq;

namespace Solnolio.Core.Settings;

/// <summary>
/// The sizes ⌘+ and ⌘− step through.
/// </summary>
public static class DisplayScale
{
    /// <summary>
    /// Must stay ascending with 1.0 present: Larger and Smaller rely on order, and Normalize falls
    /// back to 1.0.
    /// </summary>
    public static IReadOnlyList<double> Steps { get; } = [0.75, 0.8, 0.9, 1.0, 1.1, 1.25, 1.5, 1.75, 2.0];

    public static double Smallest => Steps[0];
    public static double Largest => Steps[^1];

    /// <summary>The nearest step, for a scale no longer on one — say, a setting
    /// written by an older Solnolio, whose levels no longer all exist.</summary>
    public static double Normalize(double scale)
    {
        // NaN or infinity from a hand-edited file would make every distance NaN, so the default
        // scale is used instead.
        if (!double.IsFinite(scale)) return 1.0;
        // On a tie MinBy keeps the first, so 0.85 normalizes to 0.8 rather than 0.9.
        return Steps.MinBy(step => Math.Abs(step - scale));
    }

    public static double Larger(double scale)
    {
        var current = Normalize(scale);
        // At the top step there is nothing larger, so 2.0 stays 2.0.
        return Steps.FirstOrDefault(step => step > current, Largest);
    }

    public static double Smaller(double scale)
    {
        var current = Normalize(scale);
        // At the bottom step there is nothing smaller, so 0.75 stays 0.75.
        return Steps.LastOrDefault(step => step < current, Smallest);
    }
}
