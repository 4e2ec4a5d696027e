namespace Solnolio.Core.Dates;

/// <summary>
/// Day arithmetic shared by the date types: calendar dates to the proleptic Gregorian
/// <see cref="DateOnly"/>, month lengths, and the yyyymmdd keys the date columns store.
/// </summary>
public static class Calendars
{
    /// <summary>
    /// A valid date of the calendar as a Gregorian day. A Julian date before 3 January 1 AD
    /// (there is no earlier DateOnly) gives the first day DateOnly holds.
    /// </summary>
    public static DateOnly ToGregorian(GenCalendar calendar, int year, int month, int day)
    {
        if (calendar == GenCalendar.Gregorian)
        {
            return new DateOnly(year, month, day);
        }

        // Julian day number of a Julian calendar date; DayNumber counts from JDN 1721426.
        int a = (14 - month) / 12;
        long y = year + 4800 - a, m = month + 12 * a - 3;
        long julianDay = day + (153 * m + 2) / 5 + 365 * y + y / 4 - 32083;
        return DateOnly.FromDayNumber((int)Math.Clamp(julianDay - 1721426L, 0, DateOnly.MaxValue.DayNumber));
    }

    private static bool IsLeapYear(GenCalendar calendar, int year) =>
        year % 4 == 0 && (calendar == GenCalendar.Julian || year % 100 != 0 || year % 400 == 0);

    public static int DaysInMonth(GenCalendar calendar, int year, int month) => month switch
    {
        2 => IsLeapYear(calendar, year) ? 29 : 28,
        4 or 6 or 9 or 11 => 30,
        _ => 31,
    };

    /// <summary>The date packed as yyyymmdd: 10 May 1750 is 17500510.</summary>
    public static int ToKey(DateOnly date) => date.Year * 10_000 + date.Month * 100 + date.Day;

    /// <summary>Adds days, stopping at the first and last day DateOnly holds.</summary>
    public static DateOnly AddDaysClamped(DateOnly date, int days) =>
        DateOnly.FromDayNumber((int)Math.Clamp((long)date.DayNumber + days, 0, DateOnly.MaxValue.DayNumber));
}
