namespace Solnolio.Core.Dates;

/// <summary>An age in whole years, and whether it is only approximately that.</summary>
public readonly record struct Age(int Years, bool IsApproximate);

public static class AgeCalculator
{
    /// <summary>
    /// The whole years from one date to another, or null when either has no date or the second
    /// comes first. The age is approximate when <paramref name="approximate"/> says so, or when
    /// the dates' possible days allow more than one age ("1850" to "1900" may be 49 or 50).
    /// </summary>
    public static Age? Between(DateColumns from, DateColumns to, bool approximate)
    {
        if (from?.Sort is not { } start || to?.Sort is not { } end || end < start)
        {
            return null;
        }

        // Keys are yyyymmdd, so the difference divided by 10,000 is the whole years:
        // 15 Jun 1850 to 1 Jan 1900 is (19000101 - 18500615) / 10000 = 49.
        var years = (end - start) / 10_000;
        var sure = from.Min is { } earliestBirth && from.Max is { } latestBirth
            && to.Min is { } earliestEnd && to.Max is { } latestEnd
            && (earliestEnd - latestBirth) / 10_000 == (latestEnd - earliestBirth) / 10_000;
        return new Age(years, approximate || !sure);
    }
}
