using System;
using System.Collections.Generic;
using System.Linq;

namespace Solnolio.Core.Records;

public sealed record ResearchScoreReport(IReadOnlyList<ResearchScoreItem> Items)
{
    /// <summary>
    /// Items that do not apply count toward neither the points nor the maximum.
    /// </summary>
    public int Points => Items.Where(i => i.Applies).Sum(i => i.Points);

    public int Max => Items.Where(i => i.Applies).Sum(i => i.Max);

    /// <summary>
    /// Rounded; but an unfinished report never shows 100% and a started one
    /// never shows 0%, whatever the arithmetic says.
    /// </summary>
    public int Percent
    {
        get
        {
            // An empty report, or one where no item applies, gives 0 rather than dividing by zero.
            if (Max == 0)
            {
                return 0;
            }
            var rounded = (int)Math.Round(100.0 * Points / Max, MidpointRounding.AwayFromZero);
            // This test comes after rounding because 199 of 200 rounds to 100; only a truly
            // complete report may show that, and the clamp holds the rest at 99.
            if (Points == Max)
            {
                return 100;
            }
            return Math.Clamp(rounded, Points > 0 ? 1 : 0, 99);
        }
    }
}
