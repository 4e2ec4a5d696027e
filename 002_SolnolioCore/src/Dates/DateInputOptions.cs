namespace Solnolio.Core.Dates;

/// <summary>
/// Preferences for reading dates typed as numbers, where the order of day
/// and month is ambiguous. Dates spelled with a month name (5 MAY 2012)
/// are unaffected.
/// </summary>
public sealed record DateInputOptions(DateOrder? PreferredOrder = DateOrder.DayMonthYear)
{
    /// <summary>
    /// Day-first reading.
    /// </summary>
    public static readonly DateInputOptions Default = new();
}
