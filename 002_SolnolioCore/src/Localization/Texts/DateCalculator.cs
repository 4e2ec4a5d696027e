using System.Runtime.CompilerServices;
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

// ------------------------------------------------------------------
// DateCalculator: The date calculator's texts: a birth worked out from
// an age, the days of the church year, and dates between calendars.
// ------------------------------------------------------------------
public static class DateCalculator
{
    // ------------------------------------------------------------------
    // CALCULATOR: The calculator's own words: headings, labels and messages.
    // ------------------------------------------------------------------

    // Shown: the tool's heading.
    public static string Heading => _area.Text(0);
    // Shown: the heading over the age-based birth calculator.
    public static string BirthHeading => _area.Text(1);
    // Shown: what the age-based birth calculator does.
    public static string BirthHelp => _area.Text(2);
    // Shown: the date of the event.
    public static string EventDate => _area.Text(3);
    // Shown: example dates the field reads.
    public static string EventDatePlaceholder => _area.Text(4);
    // Shown: the age in years.
    public static string Years => _area.Text(5);
    // Shown: the age in years, by its screen reader name.
    public static string YearsName => _area.Text(6);
    // Shown: months.
    public static string Months => _area.Text(7);
    // Shown: months, by its screen reader name.
    public static string MonthsName => _area.Text(8);
    // Shown: days.
    public static string Days => _area.Text(9);
    // Shown: days, by its screen reader name.
    public static string DaysName => _area.Text(10);
    // Shown: the date to copy the birth from.
    public static string BirthCopyName => _area.Text(11);
    // Shown: the heading over the calculator that works from the church days.
    public static string ChurchHeading => _area.Text(12);
    // Shown: what the church-day calculator does.
    public static string ChurchHelp => _area.Text(13);
    // Shown: a day of the month, or a day of the church year.
    public static string Day => _area.Text(14);
    // Shown: the church day, by its screen reader name.
    public static string ChurchDayName => _area.Text(15);
    // Shown: the date to copy the day as.
    public static string DayCopyName => _area.Text(16);
    // Shown: the heading over the calculator that changes calendars.
    public static string CalendarHeading => _area.Text(17);
    // Shown: when countries changed to the Gregorian calendar.
    public static string CalendarHelp => _area.Text(18);
    // Shown: the month of the year.
    public static string Month => _area.Text(19);
    // Shown: the month of the year, by its screen reader name.
    public static string MonthName => _area.Text(20);
    // Shown: "Written in the" — the calendar the date is written in.
    public static string WrittenIn => _area.Text(21);
    // Shown: the calendar the date is written in, by its screen reader name.
    public static string CalendarName => _area.Text(22);
    // "The Julian calendar."
    public static string Julian => _area.Text(23);
    // "The Gregorian calendar."
    public static string Gregorian => _area.Text(24);
    // "The Hebrew (Jewish) calendar."
    public static string Hebrew => _area.Text(25);
    // Shown: the month of the Hebrew year, by its screen reader name.
    public static string HebrewMonthName => _area.Text(26);
    // "A month of the Hebrew calendar."
    public static string HebrewTishrei => _area.Text(27);
    // "A month of the Hebrew calendar."
    public static string HebrewHeshvan => _area.Text(28);
    // "A month of the Hebrew calendar."
    public static string HebrewKislev => _area.Text(29);
    // "A month of the Hebrew calendar."
    public static string HebrewTevet => _area.Text(30);
    // "A month of the Hebrew calendar."
    public static string HebrewShevat => _area.Text(31);
    // "The one Adar of a common Hebrew year."
    public static string HebrewAdar => _area.Text(32);
    // "The first Adar of a Hebrew leap year."
    public static string HebrewAdarI => _area.Text(33);
    // "The second Adar of a Hebrew leap year."
    public static string HebrewAdarII => _area.Text(34);
    // "A month of the Hebrew calendar."
    public static string HebrewNisan => _area.Text(35);
    // "A month of the Hebrew calendar."
    public static string HebrewIyar => _area.Text(36);
    // "A month of the Hebrew calendar."
    public static string HebrewSivan => _area.Text(37);
    // "A month of the Hebrew calendar."
    public static string HebrewTammuz => _area.Text(38);
    // "A month of the Hebrew calendar."
    public static string HebrewAv => _area.Text(39);
    // "A month of the Hebrew calendar."
    public static string HebrewElul => _area.Text(40);
    /// <summary>
    /// Shown: a day in the Hebrew calendar, such as 14 Nisan 5620. The arguments go in the order
    /// day, month, year, to match the names given to entry 41. The month is the month's name, not
    /// its number.
    /// </summary>
    public static string HebrewDate(object day, object month, object year) => _area.Format(41, [day, month, year]);
    // Shown: asks for a date that reads and an age in whole years.
    public static string GiveDateAndAge => _area.Text(42);
    // Shown: the age does not fit the date.
    public static string AgeDoesNotFit => _area.Text(43);
    // Shown: the year must be between 1000 and 2999.
    public static string GiveYear => _area.Text(44);
    // Shown: the date does not exist.
    public static string NoSuchDate => _area.Text(45);
    /// <summary>
    /// Shown: the worked-out birth. The date may be one day or a range, such as between 16 Jun 1786
    /// and 15 Jun 1787, because an age in whole years leaves up to a year open.
    /// </summary>
    public static string Born(object date) => _area.Format(46, [date]);
    // "day is the name of a day of the church year in lower case (6th sunday after epiphany)."
    public static string NoSuchDay(object year, object day) => _area.Format(47, [year, day]);
    /// <summary>
    /// Shown: a date read as Julian, as Denmark–Norway used until 1700, followed by the same day in
    /// the Gregorian calendar. Entry 48 has only one argument, so date is the Gregorian day.
    /// </summary>
    public static string JulianNote(object date) => _area.Format(48, [date]);
    /// <summary>
    /// Shown: the converted date in the Gregorian calendar.
    /// </summary>
    public static string InGregorian(object date) => _area.Format(49, [date]);
    /// <summary>
    /// Shown: the converted date in the Julian calendar.
    /// </summary>
    public static string InJulian(object date) => _area.Format(50, [date]);
    /// <summary>
    /// Shown: the converted date in the Hebrew calendar.
    /// </summary>
    public static string InHebrew(object date) => _area.Format(51, [date]);
    // Shown: the Hebrew year must be between 3761 and 6760.
    public static string GiveHebrewYear => _area.Text(52);
    // Shown: the year has two Adar months, so one must be chosen before converting.
    public static string AdarInLeapYear(object year) => _area.Format(53, [year]);
    // Shown: the year has one Adar, so there is nothing to choose.
    public static string OneAdar(object year) => _area.Format(54, [year]);
    // Shown: the Hebrew day began at sunset on the day before.
    public static string HebrewDayBegan(object date) => _area.Format(55, [date]);
    /// <summary>
    /// Shown: the Hebrew date that began after sunset. The date is the next day in the Hebrew
    /// calendar, such as 15 Nisan 5620, and it goes with HebrewDayBegan, which gives the Gregorian
    /// day before.
    /// </summary>
    public static string HebrewAfterSunset(object date) => _area.Format(56, [date]);
    // Shown: Denmark–Norway kept Easter that year on another day than the rule gives.
    public static string EasterKeptApart(object year) => _area.Format(57, [year]);
    // ------------------------------------------------------------------
    // The church-year days and the name the calculator shows for them.
    // ------------------------------------------------------------------

    // "A day of the church year, shown beside its Latin name. The days follow the church year of Denmark–Norway."
    public static string DayNewYearsDay => _area.Text(58);
    /// <summary>
    /// From here to St Stephen's Day, the order of these properties follows the church year, which
    /// is also the order of their entries in the list. Each index is one more than the line before.
    /// </summary>
    public static string DayEpiphany => _area.Text(59);
    /// <summary>
    /// Shown: the Sundays after Epiphany, 1st to 6th. In a year with an early Easter the later ones
    /// do not occur, and NoSuchDay then names the missing day in lower case.
    /// </summary>
    public static string DaySundayAfterEpiphany1 => _area.Text(60);
    public static string DaySundayAfterEpiphany2 => _area.Text(61);
    public static string DaySundayAfterEpiphany3 => _area.Text(62);
    public static string DaySundayAfterEpiphany4 => _area.Text(63);
    public static string DaySundayAfterEpiphany5 => _area.Text(64);
    public static string DaySundayAfterEpiphany6 => _area.Text(65);
    public static string DayCandlemas => _area.Text(66);
    public static string DaySeptuagesima => _area.Text(67);
    public static string DaySexagesima => _area.Text(68);
    public static string DayShroveSunday => _area.Text(69);
    public static string DayAshWednesday => _area.Text(70);
    public static string DayLent1 => _area.Text(71);
    public static string DayLent2 => _area.Text(72);
    public static string DayLent3 => _area.Text(73);
    /// <summary>
    /// Shown: Annunciation. It sits between the 3rd and 4th Sundays in Lent, so the indexes stay in
    /// list order and not grouped by kind of day.
    /// </summary>
    public static string DayAnnunciation => _area.Text(74);
    public static string DayLent4 => _area.Text(75);
    public static string DayLent5 => _area.Text(76);
    public static string DayPalmSunday => _area.Text(77);
    public static string DayMaundyThursday => _area.Text(78);
    public static string DayGoodFriday => _area.Text(79);
    public static string DayEasterDay => _area.Text(80);
    public static string DayEasterMonday => _area.Text(81);
    public static string DayAfterEaster1 => _area.Text(82);
    public static string DayAfterEaster2 => _area.Text(83);
    public static string DayAfterEaster3 => _area.Text(84);
    /// <summary>
    /// Shown: Great Prayer Day. It sits between the 3rd and 4th Sundays after Easter, as in the
    /// list.
    /// </summary>
    public static string DayGreatPrayerDay => _area.Text(85);
    public static string DayAfterEaster4 => _area.Text(86);
    public static string DayAfterEaster5 => _area.Text(87);
    public static string DayAscensionDay => _area.Text(88);
    public static string DayAfterAscension => _area.Text(89);
    public static string DayWhitSunday => _area.Text(90);
    public static string DayWhitMonday => _area.Text(91);
    public static string DayTrinitySunday => _area.Text(92);
    /// <summary>
    /// Shown: the Sundays after Trinity, 1st to 27th. Like the Epiphany Sundays, not every year has
    /// all of them.
    /// </summary>
    public static string DaySundayAfterTrinity1 => _area.Text(93);
    public static string DaySundayAfterTrinity2 => _area.Text(94);
    public static string DaySundayAfterTrinity3 => _area.Text(95);
    public static string DaySundayAfterTrinity4 => _area.Text(96);
    public static string DaySundayAfterTrinity5 => _area.Text(97);
    public static string DaySundayAfterTrinity6 => _area.Text(98);
    public static string DaySundayAfterTrinity7 => _area.Text(99);
    public static string DaySundayAfterTrinity8 => _area.Text(100);
    public static string DaySundayAfterTrinity9 => _area.Text(101);
    public static string DaySundayAfterTrinity10 => _area.Text(102);
    public static string DaySundayAfterTrinity11 => _area.Text(103);
    public static string DaySundayAfterTrinity12 => _area.Text(104);
    public static string DaySundayAfterTrinity13 => _area.Text(105);
    public static string DaySundayAfterTrinity14 => _area.Text(106);
    public static string DaySundayAfterTrinity15 => _area.Text(107);
    public static string DaySundayAfterTrinity16 => _area.Text(108);
    public static string DaySundayAfterTrinity17 => _area.Text(109);
    public static string DaySundayAfterTrinity18 => _area.Text(110);
    public static string DaySundayAfterTrinity19 => _area.Text(111);
    public static string DaySundayAfterTrinity20 => _area.Text(112);
    public static string DaySundayAfterTrinity21 => _area.Text(113);
    public static string DaySundayAfterTrinity22 => _area.Text(114);
    public static string DaySundayAfterTrinity23 => _area.Text(115);
    public static string DaySundayAfterTrinity24 => _area.Text(116);
    public static string DaySundayAfterTrinity25 => _area.Text(117);
    public static string DaySundayAfterTrinity26 => _area.Text(118);
    public static string DaySundayAfterTrinity27 => _area.Text(119);
    /// <summary>
    /// Shown: Midsummer (St John's Day). The fixed days from here on follow the last Sunday after
    /// Trinity in list order.
    /// </summary>
    public static string DayMidsummer => _area.Text(120);
    public static string DayVisitation => _area.Text(121);
    public static string DayMichaelmas => _area.Text(122);
    public static string DayAllSaints => _area.Text(123);
    /// <summary>
    /// Shown: the Sundays of Advent, 1st to 4th.
    /// </summary>
    public static string DayAdvent1 => _area.Text(124);
    public static string DayAdvent2 => _area.Text(125);
    public static string DayAdvent3 => _area.Text(126);
    public static string DayAdvent4 => _area.Text(127);
    /// <summary>
    /// Shown: Christmas Day. Its entry and St Stephen's Day's are the last two, at indexes 128 and
    /// 129.
    /// </summary>
    public static string DayChristmasDay => _area.Text(128);
    public static string DayStStephensDay => _area.Text(129);

    /// <summary>
    /// Each property reads its text by position, so the n-th name in this list and the n-th entry
    /// below must be the same text, and the number passed to Text or Format must equal that
    /// position. There are 130 entries, numbered 0 to 129. Putting a new text in the middle moves
    /// every text after it, so every later number must move with it. Adding a text at the end
    /// leaves the earlier numbers as they are.
    /// </summary>
    internal static readonly TextArea _area = new("DateCalculator",
        ["Heading", "BirthHeading", "BirthHelp", "EventDate", "EventDatePlaceholder", "Years", "YearsName", "Months", "MonthsName", "Days", "DaysName", "BirthCopyName", "ChurchHeading", "ChurchHelp", "Day", "ChurchDayName", "DayCopyName", "CalendarHeading", "CalendarHelp", "Month", "MonthName", "WrittenIn", "CalendarName", "Julian", "Gregorian", "Hebrew", "HebrewMonthName", "HebrewTishrei", "HebrewHeshvan", "HebrewKislev", "HebrewTevet", "HebrewShevat", "HebrewAdar", "HebrewAdarI", "HebrewAdarII", "HebrewNisan", "HebrewIyar", "HebrewSivan", "HebrewTammuz", "HebrewAv", "HebrewElul", "HebrewDate", "GiveDateAndAge", "AgeDoesNotFit", "GiveYear", "NoSuchDate", "Born", "NoSuchDay", "JulianNote", "InGregorian", "InJulian", "InHebrew", "GiveHebrewYear", "AdarInLeapYear", "OneAdar", "HebrewDayBegan", "HebrewAfterSunset", "EasterKeptApart", "DayNewYearsDay", "DayEpiphany", "DaySundayAfterEpiphany1", "DaySundayAfterEpiphany2", "DaySundayAfterEpiphany3", "DaySundayAfterEpiphany4", "DaySundayAfterEpiphany5", "DaySundayAfterEpiphany6", "DayCandlemas", "DaySeptuagesima", "DaySexagesima", "DayShroveSunday", "DayAshWednesday", "DayLent1", "DayLent2", "DayLent3", "DayAnnunciation", "DayLent4", "DayLent5", "DayPalmSunday", "DayMaundyThursday", "DayGoodFriday", "DayEasterDay", "DayEasterMonday", "DayAfterEaster1", "DayAfterEaster2", "DayAfterEaster3", "DayGreatPrayerDay", "DayAfterEaster4", "DayAfterEaster5", "DayAscensionDay", "DayAfterAscension", "DayWhitSunday", "DayWhitMonday", "DayTrinitySunday", "DaySundayAfterTrinity1", "DaySundayAfterTrinity2", "DaySundayAfterTrinity3", "DaySundayAfterTrinity4", "DaySundayAfterTrinity5", "DaySundayAfterTrinity6", "DaySundayAfterTrinity7", "DaySundayAfterTrinity8", "DaySundayAfterTrinity9", "DaySundayAfterTrinity10", "DaySundayAfterTrinity11", "DaySundayAfterTrinity12", "DaySundayAfterTrinity13", "DaySundayAfterTrinity14", "DaySundayAfterTrinity15", "DaySundayAfterTrinity16", "DaySundayAfterTrinity17", "DaySundayAfterTrinity18", "DaySundayAfterTrinity19", "DaySundayAfterTrinity20", "DaySundayAfterTrinity21", "DaySundayAfterTrinity22", "DaySundayAfterTrinity23", "DaySundayAfterTrinity24", "DaySundayAfterTrinity25", "DaySundayAfterTrinity26", "DaySundayAfterTrinity27", "DayMidsummer", "DayVisitation", "DayMichaelmas", "DayAllSaints", "DayAdvent1", "DayAdvent2", "DayAdvent3", "DayAdvent4", "DayChristmasDay", "DayStStephensDay"],
        [
            new("Date calculator"),
            new("BIRTH FROM AN AGE"),
            new("Works out a birth from an age given at a burial or census."),
            new("Date of the event"),
            new("15 June 1850, 1850 …") { Note = "Examples of dates the field reads." },
            new("Years"),
            new("Age in years"),
            new("Months"),
            new("And months"),
            new("Days"),
            new("And days"),
            new("The birth as a date to copy"),
            new("CHURCH DAYS"),
            new("Church books often date by the church year, such as Dom. 3 p. Trin. 1784."),
            new("Day") { Note = "A day of the month, or a day of the church year." },
            new("Day of the church year"),
            new("The day as a date to copy"),
            new("JULIAN, GREGORIAN AND HEBREW"),
            new("Denmark–Norway changed to the Gregorian calendar in 1700, Britain in 1752 and Sweden in 1753."),
            new("Month"),
            new("Month (1 to 12)"),
            new("Written in the") { Note = "Label above the choice of calendar, Julian or Gregorian: \"Written in the Julian\" (calendar)." },
            new("Calendar the day is written in"),
            new("Julian") { Note = "A choice after \"Written in the\": the Julian calendar." },
            new("Gregorian") { Note = "A choice after \"Written in the\": the Gregorian calendar." },
            new("Hebrew") { Note = "A choice after \"Written in the\": the Hebrew (Jewish) calendar." },
            new("Month of the Hebrew year"),
            new("Tishrei") { Note = "A month of the Hebrew calendar, as written in the language's own spelling." },
            new("Heshvan"),
            new("Kislev"),
            new("Tevet"),
            new("Shevat"),
            new("Adar") { Note = "The one Adar of a common Hebrew year." },
            new("Adar I") { Note = "The first Adar of a Hebrew leap year." },
            new("Adar II") { Note = "The second Adar of a Hebrew leap year." },
            new("Nisan"),
            new("Iyar"),
            new("Sivan"),
            new("Tammuz"),
            new("Av"),
            new("Elul"),
            new("{day} {month} {year}", ["day", "month", "year"]) { Note = "A day in the Hebrew calendar (14 Nisan 5620); month is the month's name." },
            new("Give a date that reads, and the age in whole years."),
            new("That age does not fit the date."),
            new("Give a year between 1000 and 2999."),
            new("That day does not exist in that calendar."),
            new("Born {date}", ["date"]) { Note = "date is a date or a range (between 16 Jun 1786 and 15 Jun 1787)." },
            new("{year} has no {day}: the season was too short that year.", ["year", "day"]) { Note = "day is the name of a day of the church year in lower case (6th sunday after epiphany)." },
            new("Julian calendar, as Denmark–Norway used until 1700; {date} in the Gregorian calendar.", ["date"]),
            new("{date} in the Gregorian calendar", ["date"]),
            new("{date} in the Julian calendar", ["date"]),
            new("{date} in the Hebrew calendar", ["date"]),
            new("Give a Hebrew year between 3761 and 6760."),
            new("{year} is a leap year with two months of Adar: choose Adar I or Adar II.", ["year"]),
            new("{year} is not a leap year: it has one Adar.", ["year"]),
            new("The Hebrew day began at sunset on {date}.", ["date"]) { Note = "date is the Gregorian day before." },
            new("After sunset it was {date} in the Hebrew calendar.", ["date"]) { Note = "date is the next day in the Hebrew calendar (15 Nisan 5620)." },
            new("Denmark–Norway kept Easter {year} on another day than this rule gives: check the year's almanac.", ["year"]),
            new("New Year's Day") { Note = "A day of the church year, shown beside its Latin name. The days follow the church year of Denmark–Norway." },
            new("Epiphany"),
            new("1st Sunday after Epiphany"),
            new("2nd Sunday after Epiphany"),
            new("3rd Sunday after Epiphany"),
            new("4th Sunday after Epiphany"),
            new("5th Sunday after Epiphany"),
            new("6th Sunday after Epiphany"),
            new("Candlemas"),
            new("Septuagesima"),
            new("Sexagesima"),
            new("Shrove Sunday"),
            new("Ash Wednesday"),
            new("1st Sunday in Lent"),
            new("2nd Sunday in Lent"),
            new("3rd Sunday in Lent"),
            new("Annunciation"),
            new("4th Sunday in Lent"),
            new("5th Sunday in Lent"),
            new("Palm Sunday"),
            new("Maundy Thursday"),
            new("Good Friday"),
            new("Easter Day"),
            new("Easter Monday"),
            new("1st Sunday after Easter"),
            new("2nd Sunday after Easter"),
            new("3rd Sunday after Easter"),
            new("Great Prayer Day"),
            new("4th Sunday after Easter"),
            new("5th Sunday after Easter"),
            new("Ascension Day"),
            new("Sunday after Ascension"),
            new("Whit Sunday"),
            new("Whit Monday"),
            new("Trinity Sunday"),
            new("1st Sunday after Trinity"),
            new("2nd Sunday after Trinity"),
            new("3rd Sunday after Trinity"),
            new("4th Sunday after Trinity"),
            new("5th Sunday after Trinity"),
            new("6th Sunday after Trinity"),
            new("7th Sunday after Trinity"),
            new("8th Sunday after Trinity"),
            new("9th Sunday after Trinity"),
            new("10th Sunday after Trinity"),
            new("11th Sunday after Trinity"),
            new("12th Sunday after Trinity"),
            new("13th Sunday after Trinity"),
            new("14th Sunday after Trinity"),
            new("15th Sunday after Trinity"),
            new("16th Sunday after Trinity"),
            new("17th Sunday after Trinity"),
            new("18th Sunday after Trinity"),
            new("19th Sunday after Trinity"),
            new("20th Sunday after Trinity"),
            new("21st Sunday after Trinity"),
            new("22nd Sunday after Trinity"),
            new("23rd Sunday after Trinity"),
            new("24th Sunday after Trinity"),
            new("25th Sunday after Trinity"),
            new("26th Sunday after Trinity"),
            new("27th Sunday after Trinity"),
            new("Midsummer (St John's Day)"),
            new("Visitation"),
            new("Michaelmas"),
            new("All Saints' Day"),
            new("1st Sunday of Advent"),
            new("2nd Sunday of Advent"),
            new("3rd Sunday of Advent"),
            new("4th Sunday of Advent"),
            new("Christmas Day"),
            new("St Stephen's Day"),
        ]);
}
