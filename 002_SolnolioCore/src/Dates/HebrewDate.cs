/*
 * Converts Hebrew dates to and from DateOnly through a fixed day number where January 1 of year 1
 * is 1. Public members count months as the enum does, from Tishrei, while private helpers count
 * Nisan as 1 and Tishrei as 7, translated by ToRd and FromRd. NewYear fixes each year's first day,
 * LastDay sizes months from the year's length, and FixedFrom sums them; both conversions rest on
 * these.
 */
namespace Solnolio.Core.Dates;

// Hebrew calendar. Conversions use the standard day-number algorithm (Reingold & Dershowitz).
public enum HebrewMonth
{
    /// <summary>
    /// Adar exists only in common years, AdarI and AdarII only in leap years, as HasMonth checks.
    /// </summary>
    Tishrei = 1, Heshvan, Kislev, Tevet, Shevat, Adar, AdarI, AdarII, Nisan, Iyar, Sivan, Tammuz, Av, Elul
}

public readonly record struct HebrewDate(int Year, HebrewMonth Month, int Day)
{
    private const long HebrewEpoch = -1373427;
    private const double MeanYearLength = 365.24682220597794;

    /// <summary>
    /// Example: 5784 gives 7 × 5784 + 1 = 40489, which is 0 mod 19, so it is leap; 5785 gives 7, so
    /// it is not.
    /// </summary>
    public static bool IsLeapYear(int year) => Mod(7L * year + 1, 19) < 7;

    public static bool HasMonth(int year, HebrewMonth month) => month switch
    {
        HebrewMonth.Adar => !IsLeapYear(year),
        HebrewMonth.AdarI or HebrewMonth.AdarII => IsLeapYear(year),
        _ => Enum.IsDefined(month),
    };

    public static int DaysInMonth(int year, HebrewMonth month) =>
        HasMonth(year, month) ? LastDay(ToRd(month), year) : 0;

    public static int DaysInYear(int year) => (int)(NewYear(year + 1) - NewYear(year));

    public static HebrewDate FromGregorian(DateOnly gregorian)
    {
        // Fixed day number: January 1 of year 1 is 1.
        long fixedDate = gregorian.DayNumber + 1;
        // An estimate from the mean year length; the loop below only moves it forward while the
        // next year has already begun.
        int year = (int)Math.Floor((fixedDate - HebrewEpoch) / MeanYearLength);
        while (NewYear(year + 1) <= fixedDate) year++;
        // Private month 1 is Nisan, so a date before Nisan 1 lies in Tishrei to Adar and the
        // search starts at 7.
        int month = fixedDate < FixedFrom(year, 1, 1) ? 7 : 1;
        while (fixedDate > FixedFrom(year, month, LastDay(month, year))) month++;
        int day = (int)(fixedDate - FixedFrom(year, month, 1) + 1);
        return new HebrewDate(year, FromRd(month, year), day);
    }

    public bool IsValid => Year is >= 1 and <= 10000 && Day >= 1 && Day <= DaysInMonth(Year, Month);

    public DateOnly? ToGregorian()
    {
        if (!IsValid) return null;
        long fixedDate = FixedFrom(Year, ToRd(Month), Day);
        long dayNumber = fixedDate - 1;
        // A valid Hebrew date can still fall outside DateOnly's day numbers, 0 to 3652058, and
        // then gives null.
        return dayNumber is >= 0 and <= 3652058 ? DateOnly.FromDayNumber((int)dayNumber) : null;
    }

    // Reingold & Dershowitz month numbering: Adar is 12 in common years, Adar I=12/Adar II=13 in leap years.
    private static int ToRd(HebrewMonth month) => month switch
    {
        < HebrewMonth.Adar => (int)month + 6,
        HebrewMonth.Adar => 12,
        HebrewMonth.AdarI => 12,
        HebrewMonth.AdarII => 13,
        _ => (int)month - 9 + 1,
    };

    private static HebrewMonth FromRd(int month, int year) => month switch
    {
        < 7 => (HebrewMonth)(9 + (month - 1)),
        12 => IsLeapYear(year) ? HebrewMonth.AdarI : HebrewMonth.Adar,
        13 => HebrewMonth.AdarII,
        _ => (HebrewMonth)(1 + (month - 7)),
    };

    private static int LastMonthOf(int year) => IsLeapYear(year) ? 13 : 12;

    private static long ElapsedDays(int year)
    {
        long monthsElapsed = FloorDiv(235L * year - 234, 19);
        long partsElapsed = 12084 + 13753 * monthsElapsed;
        long day = 29 * monthsElapsed + FloorDiv(partsElapsed, 25920);
        return Mod(3 * (day + 1), 7) < 3 ? day + 1 : day;
    }

    private static int YearLengthCorrection(int year)
    {
        long ny0 = ElapsedDays(year - 1);
        long ny1 = ElapsedDays(year);
        long ny2 = ElapsedDays(year + 1);
        if (ny2 - ny1 == 356) return 2;
        return ny1 - ny0 == 382 ? 1 : 0;
    }

    private static long NewYear(int year) => HebrewEpoch + ElapsedDays(year) + YearLengthCorrection(year);

    private static int LastDay(int month, int year)
    {
        // Only the last digit of the year's length matters: Heshvan (8) gets 30 days only when it
        // is 5, and Kislev (9) gets 29 only when it is 3.
        int yearType = DaysInYear(year) % 10;
        bool shortMonth = month is 2 or 4 or 6 or 10 or 13
                          || (month == 12 && !IsLeapYear(year))
                          || (month == 8 && yearType != 5)
                          || (month == 9 && yearType == 3);
        return shortMonth ? 29 : 30;
    }

    private static long FixedFrom(int year, int month, int day)
    {
        long fixedDate = NewYear(year) + day - 1L;
        // Nisan to Elul (1 to 6) follow every month from 7 to the year's last, so those are all
        // added first.
        if (month < 7)
        {
            for (int m = 7; m <= LastMonthOf(year); m++) fixedDate += LastDay(m, year);
            for (int m = 1; m < month; m++) fixedDate += LastDay(m, year);
        }
        else
        {
            for (int m = 7; m < month; m++) fixedDate += LastDay(m, year);
        }

        return fixedDate;
    }

    /// <summary>
    /// Both round towards negative infinity for a positive b: FloorDiv(-1, 19) is -1 and Mod(-3, 7)
    /// is 4.
    /// </summary>
    private static long FloorDiv(long a, long b) => a < 0 ? -((-a + b - 1) / b) : a / b;

    private static long Mod(long a, long b) => ((a % b) + b) % b;
}
