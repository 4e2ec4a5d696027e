/*
 * Checks the date code on three fronts: typed text turned into GEDCOM date strings, a birth range
 * worked back from an age at a recorded date, and conversion between the Julian and Gregorian
 * counts around the change of 1700.
 */
using Solnolio.Core.Dates;
using Xunit;

namespace Solnolio.Tests;

public class CoreDateTests
{
    [Fact]
    public void TypedDatesReadAsGedcom()
    {
        var parser = new DateInputParser();

        Assert.Equal("12 MAR 1879", parser.Parse("12th March 1879").Date?.ToGedcom());
        // A trailing question mark reads as an approximate date, while a loose word such as "ish"
        // makes the whole input invalid rather than being dropped.
        Assert.Equal("ABT 1850", parser.Parse("1850?").Date?.ToGedcom());
        Assert.Equal("BET 1880 AND 1890", parser.Parse("between 1880 and 1890").Date?.ToGedcom());
        Assert.False(parser.Parse("1900 ish").IsValid);
    }

    [Fact]
    public void CalculatorDatesBirthFromAgeAndCrossesTheJulianCalendar()
    {
        var recorded = GedcomDateParser.Parse("10 MAY 1750").Date!;

        // Age 30 at the recorded day gives a window one year wide: the latest birth is exactly 30
        // years before that day, and the earliest is one day after the date 31 years before.
        Assert.Equal((new DateOnly(1719, 5, 11), new DateOnly(1720, 5, 10)), DateCalculator.BirthFromAge(recorded, 30));
        // The last Julian day before the change of 1700 was 28 February in the Gregorian count.
        Assert.Equal(new DateOnly(1700, 2, 28), DateCalculator.ToGregorian(1700, 2, 18, GenCalendar.Julian));
        // Julian 1700 has a 29 February and the Gregorian count does not, so the next Julian day
        // after the one above lands on 1 March.
        Assert.Equal(new DatePart(1700, 2, 19, GenCalendar.Julian), DateCalculator.FromGregorian(new DateOnly(1700, 3, 1), GenCalendar.Julian));
    }

    [Fact]
    public void ChurchDaysBeforeTheChangeOf1700AreReadInTheJulianCalendar()
    {
        var newYear = DateCalculator.DateOf(DateCalculator.ChurchDays[0], 1700)!;

        Assert.Equal(new DatePart(1700, 1, 1, GenCalendar.Julian), newYear.Date);
        Assert.Equal(new DateOnly(1700, 1, 11), newYear.Gregorian);
    }
}
