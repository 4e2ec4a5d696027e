using DayTexts = Solnolio.Core.Localization.Texts.DateCalculator;

namespace Solnolio.Core.Dates;

/// <summary>
/// Julian↔Gregorian arithmetic, birth estimates from recorded ages and the dates of
/// church days. The Gregorian calendar applies from 1 March 1700.
/// </summary>
public static class DateCalculator
{
    /// <summary>The Gregorian calendar is in effect from this date (1 March 1700).</summary>
    public static DateOnly GregorianFrom { get; } = new(1700, 3, 1);

    /// <summary>Which calendar a plain year implies on its own.</summary>
    public static GenCalendar CalendarOf(int year) => year >= 1700 ? GenCalendar.Gregorian : GenCalendar.Julian;

    /// <summary>
    /// The range of birth dates consistent with an age of <paramref name="years"/>, and
    /// optionally months/days, recorded at <paramref name="at"/>. Null when the date has
    /// no bounds, an age part is negative or the range is empty.
    /// </summary>
    public static (DateOnly Earliest, DateOnly Latest)? BirthFromAge(GenDate at, int years, int? months = null, int? days = null)
    {
        if (at.MinKey is not int from || at.MaxKey is not int until || years < 0 || months < 0 || days < 0)
        {
            return null;
        }

        DateOnly earliestLife = FromKey(from), latestLife = FromKey(until);
        // The latest birth comes from the latest possible record date minus the full recorded age;
        // missing months and days count as zero.
        DateOnly latestStart = Back(latestLife, years, months ?? 0, days ?? 0);
        // With only years recorded, the person may be up to a year older than stated, so the
        // earliest birth is one day after the date years+1 back; with months, one day after
        // months+1 back; with days given the age is exact to the day.
        DateOnly earliestEnd = days is { } d ? Back(earliestLife, years, months ?? 0, d)
            : months is { } m ? Back(earliestLife, years, m + 1, 0).AddDays(1)
            : Back(earliestLife, years + 1, 0, 0).AddDays(1);
        // An empty range (earliest after latest) yields null rather than a reversed pair. Example:
        // recorded 10 May 1750 at age 30 gives 11 May 1719 to 10 May 1720.
        return earliestEnd > latestStart ? null : (earliestEnd, latestStart);
    }

    /// <summary>
    /// A calculated birth date: the middle of the possible range, given as a year alone
    /// when only years were recorded and to the month otherwise. Null when no range exists.
    /// </summary>
    public static GenDate? CalculatedBirth(GenDate at, RecordedAge age)
    {
        if (BirthFromAge(at, age.Years, age.Months, age.Days) is not (var earliest, var latest))
        {
            return null;
        }

        // Integer halving rounds the midpoint toward the earliest date when the span has an odd
        // number of days.
        DateOnly middle = earliest.AddDays((latest.DayNumber - earliest.DayNumber) / 2);
        // A years-only age gives a year-only result, because the range spans about a whole year
        // and a month would suggest false precision.
        var unspecific = age.Months is null && age.Days is null;

        return new GenDate(DateModifier.Calculated, new DatePart(middle.Year, unspecific ? null : middle.Month, null, GenCalendar.Gregorian), null);
    }

    /// <summary>
    /// Keys are packed as yyyymmdd, e.g. 17500510 becomes 10 May 1750.
    /// </summary>
    static DateOnly FromKey(int key) => new(key / 10000, key / 100 % 100, key % 100);

    /// <summary>
    /// Months are capped at (year-1)*12 so AddMonths never goes below year 1; the day step is
    /// clamped for the same reason.
    /// </summary>
    static DateOnly Back(DateOnly date, int years, int months, int days) =>
        Calendars.AddDaysClamped(date.AddMonths(-Math.Min(years * 12 + months, (date.Year - 1) * 12)), -days);

    /// <summary>The range as a GenDate: an exact date when both ends are the same day.</summary>
    public static GenDate ToDate(DateOnly earliest, DateOnly latest) => earliest == latest
        ? GenDate.Exact(new(earliest.Year, earliest.Month, earliest.Day, GenCalendar.Gregorian))
        : GenDate.Between(new(earliest.Year, earliest.Month, earliest.Day, GenCalendar.Gregorian),
                          new(latest.Year, latest.Month, latest.Day, GenCalendar.Gregorian));

    /// <summary>
    /// Easter Sunday of the given year, reckoned in the given calendar and returned as a
    /// Gregorian date.
    /// </summary>
    public static DateOnly Easter(int year, GenCalendar calendar)
    {
        if (calendar == GenCalendar.Julian)
        {
            // Meeus' Julian algorithm.
            int p = year % 4, q = year % 7, r = year % 19;
            int s = (19 * r + 15) % 30, t = (2 * p + 4 * q - s + 34) % 7;
            // The value s+t+114 encodes month and day together: dividing by 31 gives March (3) or
            // April (4), the remainder plus one the day.
            int month = (s + t + 114) / 31, day = (s + t + 114) % 31 + 1;
            // The result is a Julian calendar date, converted so every return value is Gregorian.
            return Calendars.ToGregorian(GenCalendar.Julian, year, month, day);
        }

        // Anonymous Gregorian algorithm.
        int a = year % 19, b = year / 100, c = year % 100, d = b / 4, e = b % 4, f = (b + 8) / 25;
        int g = (b - f + 1) / 3, h2 = (19 * a + b - d - g + 15) % 30, i2 = c / 4, k2 = c % 4;
        int l2 = (32 + 2 * e + 2 * i2 - h2 - k2) % 7, m2 = (a + 11 * h2 + 22 * l2) / 451;
        // As in the Julian branch, the quotient by 31 is the month and the remainder plus one is
        // the day.
        int month2 = (h2 + l2 - 7 * m2 + 114) / 31, day2 = (h2 + l2 - 7 * m2 + 114) % 31 + 1;
        return new DateOnly(year, month2, day2);
    }

    /// <summary>
    /// Years in which Easter was kept apart from its computed date; church days reckoned
    /// from Easter carry a note in those years.
    /// </summary>
    public static IReadOnlySet<int> EasterKeptApart { get; } = new HashSet<int> { 1724, 1744 };

    /// <summary>The church days known to the program, in calendar order.</summary>
    public static IReadOnlyList<ChurchDay> ChurchDays { get; } = BuildChurchDays();

    static List<ChurchDay> BuildChurchDays()
    {
        Func<string>[] epiphanyLabels =
        [
            () => DayTexts.DaySundayAfterEpiphany1, () => DayTexts.DaySundayAfterEpiphany2,
            () => DayTexts.DaySundayAfterEpiphany3, () => DayTexts.DaySundayAfterEpiphany4,
            () => DayTexts.DaySundayAfterEpiphany5, () => DayTexts.DaySundayAfterEpiphany6
        ];
        Func<string>[] trinityLabels =
        [
            () => DayTexts.DaySundayAfterTrinity1, () => DayTexts.DaySundayAfterTrinity2,
            () => DayTexts.DaySundayAfterTrinity3, () => DayTexts.DaySundayAfterTrinity4,
            () => DayTexts.DaySundayAfterTrinity5, () => DayTexts.DaySundayAfterTrinity6,
            () => DayTexts.DaySundayAfterTrinity7, () => DayTexts.DaySundayAfterTrinity8,
            () => DayTexts.DaySundayAfterTrinity9, () => DayTexts.DaySundayAfterTrinity10,
            () => DayTexts.DaySundayAfterTrinity11, () => DayTexts.DaySundayAfterTrinity12,
            () => DayTexts.DaySundayAfterTrinity13, () => DayTexts.DaySundayAfterTrinity14,
            () => DayTexts.DaySundayAfterTrinity15, () => DayTexts.DaySundayAfterTrinity16,
            () => DayTexts.DaySundayAfterTrinity17, () => DayTexts.DaySundayAfterTrinity18,
            () => DayTexts.DaySundayAfterTrinity19, () => DayTexts.DaySundayAfterTrinity20,
            () => DayTexts.DaySundayAfterTrinity21, () => DayTexts.DaySundayAfterTrinity22,
            () => DayTexts.DaySundayAfterTrinity23, () => DayTexts.DaySundayAfterTrinity24,
            () => DayTexts.DaySundayAfterTrinity25, () => DayTexts.DaySundayAfterTrinity26,
            () => DayTexts.DaySundayAfterTrinity27
        ];
        Func<string>[] adventLabels =
        [
            () => DayTexts.DayAdvent1, () => DayTexts.DayAdvent2,
            () => DayTexts.DayAdvent3, () => DayTexts.DayAdvent4
        ];

        // Entries are added in calendar order so ChurchDays can be listed as given; a new day
        // should go where it falls in the year.
        var days = new List<ChurchDay>
        {
            new($"Circumcisio Domini", () => DayTexts.DayNewYearsDay, ChurchDayRule.Fixed, 101),
            new($"Epiphania Domini", () => DayTexts.DayEpiphany, ChurchDayRule.Fixed, 106)
        };

        for (int n = 1; n <= 6; n++)
        {
            // Value is the ordinal of the Sunday, used as a week count from the first Sunday after
            // 6 January.
            days.Add(new($"Dom. {n} p. Epiph.", epiphanyLabels[n - 1], ChurchDayRule.AfterEpiphany, n));
        }

        days.AddRange(new[]
        {
            new ChurchDay($"Purificatio Mariae", () => DayTexts.DayCandlemas, ChurchDayRule.Fixed, 202),
            new ChurchDay($"Septuagesima", () => DayTexts.DaySeptuagesima, ChurchDayRule.FromEaster, -63),
            new ChurchDay($"Sexagesima", () => DayTexts.DaySexagesima, ChurchDayRule.FromEaster, -56),
            new ChurchDay($"Quinquagesima (Esto mihi)", () => DayTexts.DayShroveSunday, ChurchDayRule.FromEaster, -49),
            new ChurchDay($"Dies cinerum", () => DayTexts.DayAshWednesday, ChurchDayRule.FromEaster, -46),
            new ChurchDay($"Invocavit", () => DayTexts.DayLent1, ChurchDayRule.FromEaster, -42),
            new ChurchDay($"Reminiscere", () => DayTexts.DayLent2, ChurchDayRule.FromEaster, -35),
            new ChurchDay($"Oculi", () => DayTexts.DayLent3, ChurchDayRule.FromEaster, -28),
            new ChurchDay($"Annuntiatio Mariae", () => DayTexts.DayAnnunciation, ChurchDayRule.Fixed, 325),
            new ChurchDay($"Laetare", () => DayTexts.DayLent4, ChurchDayRule.FromEaster, -21),
            new ChurchDay($"Judica", () => DayTexts.DayLent5, ChurchDayRule.FromEaster, -14),
            new ChurchDay($"Palmarum", () => DayTexts.DayPalmSunday, ChurchDayRule.FromEaster, -7),
            new ChurchDay($"Dies viridium", () => DayTexts.DayMaundyThursday, ChurchDayRule.FromEaster, -3),
            new ChurchDay($"Parasceve", () => DayTexts.DayGoodFriday, ChurchDayRule.FromEaster, -2),
            new ChurchDay($"Pascha", () => DayTexts.DayEasterDay, ChurchDayRule.FromEaster, 0),
            new ChurchDay($"Feria 2 Paschatos", () => DayTexts.DayEasterMonday, ChurchDayRule.FromEaster, 1),
            new ChurchDay($"Quasimodogeniti", () => DayTexts.DayAfterEaster1, ChurchDayRule.FromEaster, 7),
            new ChurchDay($"Misericordias Domini", () => DayTexts.DayAfterEaster2, ChurchDayRule.FromEaster, 14),
            new ChurchDay($"Jubilate", () => DayTexts.DayAfterEaster3, ChurchDayRule.FromEaster, 21),
            new ChurchDay($"Dies precum", () => DayTexts.DayGreatPrayerDay, ChurchDayRule.FromEaster, 26),
            new ChurchDay($"Cantate", () => DayTexts.DayAfterEaster4, ChurchDayRule.FromEaster, 28),
            new ChurchDay($"Rogate", () => DayTexts.DayAfterEaster5, ChurchDayRule.FromEaster, 35),
            new ChurchDay($"Ascensio Domini", () => DayTexts.DayAscensionDay, ChurchDayRule.FromEaster, 39),
            new ChurchDay($"Exaudi", () => DayTexts.DayAfterAscension, ChurchDayRule.FromEaster, 42),
            new ChurchDay($"Pentecoste", () => DayTexts.DayWhitSunday, ChurchDayRule.FromEaster, 49),
            new ChurchDay($"Feria 2 Pentecostes", () => DayTexts.DayWhitMonday, ChurchDayRule.FromEaster, 50),
            new ChurchDay($"Trinitatis", () => DayTexts.DayTrinitySunday, ChurchDayRule.FromEaster, 56)
        });

        for (int n = 1; n <= 27; n++)
        {
            // Trinity Sunday is Easter+56, so the nth Sunday after it is 56+7n days after Easter;
            // 27 Sundays cover the longest season, and any that reach Advent are dropped.
            days.Add(new($"Dom. {n} p. Trin.", trinityLabels[n - 1], ChurchDayRule.FromEaster, 56 + 7 * n));
        }

        days.AddRange(new[]
        {
            new ChurchDay($"Johannes Baptista", () => DayTexts.DayMidsummer, ChurchDayRule.Fixed, 624),
            new ChurchDay($"Visitatio Mariae", () => DayTexts.DayVisitation, ChurchDayRule.Fixed, 702),
            new ChurchDay($"Michaelis", () => DayTexts.DayMichaelmas, ChurchDayRule.Fixed, 929),
            new ChurchDay($"Omnium Sanctorum", () => DayTexts.DayAllSaints, ChurchDayRule.Fixed, 1101)
        });

        for (int n = 1; n <= 4; n++)
        {
            days.Add(new($"Dom. {n} Adventus", adventLabels[n - 1], ChurchDayRule.Advent, n));
        }

        days.AddRange(new[]
        {
            new ChurchDay($"Nativitas Domini", () => DayTexts.DayChristmasDay, ChurchDayRule.Fixed, 1225),
            new ChurchDay($"Stephani", () => DayTexts.DayStStephensDay, ChurchDayRule.Fixed, 1226)
        });

        return days;
    }

    /// <summary>The exact date of a church day in a year, with a note where needed, or null when the year falls outside 1000–2999 or the day did not occur that year.</summary>
    public static ChurchDayDate? DateOf(ChurchDay day, int year)
    {
        // Outside 1000–2999 no date is produced; ToGregorian also stops at 2999.
        if (year is < 1000 or > 2999)
        {
            return null;
        }

        var calendar = CalendarOf(year);
        var easter = Easter(year, calendar);
        DateOnly date;
        // The note attaches only to Easter-based days, since fixed, Epiphany and Advent dates do
        // not move with Easter.
        string? note = EasterKeptApart.Contains(year) && day.Rule == ChurchDayRule.FromEaster ? Solnolio.Core.Localization.Texts.DateCalculator.EasterKeptApart(year) : null;

        switch (day.Rule)
        {
            case ChurchDayRule.FromEaster:
                date = easter.AddDays(day.Value);
                // Only Sundays after Trinity (offset above 56) are cut off; Advent Sunday 1 of the
                // same year marks where the Trinity season ends.
                if (day.Value > 56 && date >= AdventSunday(year, calendar, 1))
                {
                    return null; // a Sunday after Trinity that would fall in Advent does not occur
                }
                break;
            case ChurchDayRule.Fixed:
                // Fixed days are stored as month*100+day, e.g. 1225 for 25 December, and read in
                // the calendar in force on that day.
                date = Calendars.ToGregorian(year == GregorianFrom.Year && day.Value / 100 < GregorianFrom.Month ? GenCalendar.Julian : calendar, year, day.Value / 100, day.Value % 100);
                break;
            case ChurchDayRule.AfterEpiphany:
                date = NextSunday(Calendars.ToGregorian(year == GregorianFrom.Year ? GenCalendar.Julian : calendar, year, 1, 6)).AddDays(7 * (day.Value - 1));
                // Septuagesima is 63 days before Easter; an Epiphany Sunday on or after it is
                // displaced that year.
                if (date >= easter.AddDays(-63))
                {
                    return null; // reaches Septuagesima, so it does not occur that year
                }
                break;
            default:
                date = AdventSunday(year, calendar, day.Value);
                break;
        }

        // The reported calendar follows the resulting date rather than the year, so a day before 1
        // March 1700 is given in Julian reckoning.
        return new(FromGregorian(date, CalendarOf(date)), date, note);
    }

    static DateOnly NextSunday(DateOnly date)
    {
        // DayOfWeek runs Sunday=0 to Saturday=6, so back is 7 on a Sunday; the check moves a
        // Sunday to the following Sunday rather than keeping the same day.
        var back = 7 - (int)date.DayOfWeek;
        return date.AddDays(back == 0 ? 7 : back);
    }

    /// <summary>Advent Sunday n of <paramref name="year"/>: the fourth is the last Sunday before Christmas Day.</summary>
    static DateOnly AdventSunday(int year, GenCalendar calendar, int n)
    {
        var christmas = Calendars.ToGregorian(calendar, year, 12, 25);
        // A Christmas on Sunday counts as weekday 7, so the fourth Advent Sunday is then 18
        // December, a full week earlier, never Christmas itself.
        var weekday = christmas.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)christmas.DayOfWeek;
        // Each earlier Advent Sunday is a further week back; n=1 lies three weeks before the
        // fourth.
        return christmas.AddDays(-weekday - 7 * (4 - n));
    }

    /// <summary>Which calendar a Gregorian date falls under: Julian before 1 March 1700.</summary>
    public static GenCalendar CalendarOf(DateOnly gregorian) =>
        gregorian < GregorianFrom ? GenCalendar.Julian : GenCalendar.Gregorian;

    /// <summary>Converts a Gregorian date to the given calendar's reckoning.</summary>
    public static DatePart FromGregorian(DateOnly gregorian, GenCalendar calendar)
    {
        if (calendar == GenCalendar.Gregorian)
        {
            return new DatePart(gregorian.Year, gregorian.Month, gregorian.Day, GenCalendar.Gregorian);
        }

        // Julian day number, shifted for the conversion to a Julian calendar date.
        long a = gregorian.DayNumber + 1721426L + 32082L;
        long b = (4 * a + 3) / 1461, c = a - 1461 * b / 4, d = (5 * c + 2) / 153;
        // d counts months from March, so d/10 is 1 for January and February; those months move to
        // the next year in the line below.
        int day = (int)(c - (153 * d + 2) / 5 + 1), month = (int)(d + 3 - 12 * (d / 10));
        return new DatePart((int)(b - 4800 + d / 10), month, day, GenCalendar.Julian);
    }

    /// <summary>Converts a date in the given calendar to Gregorian, or null when it is not a
    /// valid date in the years 1–2999.</summary>
    public static DateOnly? ToGregorian(int year, int month, int day, GenCalendar from) =>
        year is >= 1 and <= 2999 && month is >= 1 and <= 12 && day >= 1 && day <= Calendars.DaysInMonth(from, year, month)
            ? Calendars.ToGregorian(from, year, month, day) : null;

    /// <summary>Converts a Hebrew date to Gregorian, or null when it has no Gregorian date
    /// up to the year 2999.</summary>
    public static DateOnly? FromHebrew(HebrewDate date) => date.ToGregorian() is DateOnly result && result.Year <= 2999 ? result : null;
}
