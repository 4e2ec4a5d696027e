/*
 * Plain enumerations for date handling: church-holiday placement, display style, date kind,
 * modifier, day and month order, parse notes, precision and calendar. None sets explicit values,
 * so each member's number is its position from 0 and each enum's default is its first member.
 */
namespace Solnolio.Core.Dates;

// How a church holiday is placed in the year.
public enum ChurchDayRule
{
    FromEaster,
    Fixed,
    AfterEpiphany,
    Advent,
}

public enum DateDisplayStyle
{
    LongMonth,
    ShortMonth,
    Numeric,
    Iso,
    Gedcom,
}

public enum DateKind
{
    Exact,
    Approximate,
    Range,
    Period,
    Ambiguous,
    Invalid,
}

public enum DateModifier
{
    None,
    About,
    Calculated,
    Estimated,
    Before,
    After,
    Between,
    From,
    To,
    FromTo,
}

public enum DateOrder
{
    DayMonthYear,
    MonthDayYear,
}

public enum DateParseNote
{
    NoMatch,
    Ambiguous,
    NonPreferredOrder,
    RangeEndsBeforeStart,
    QuestionMarkAsApproximate,
    RangeOrPeriod,
    DayFirst,
    MonthFirst,
}

public enum DatePrecision
{
    Day,
    Month,
    Year,
}

public enum GenCalendar
{
    Gregorian,
    Julian,
}
