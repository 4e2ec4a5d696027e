using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

// The date calculator. Three independent answers, each of which can be missing. An event date and the
// age someone was at it give a date of birth. A church feast and a year give the date it falls on. And
// a date in the Julian, Gregorian or Hebrew calendar is shown in the others. All follow what is typed.
public sealed partial class DateCalculatorViewModel : ViewModelBase
{
    /// <summary>
    /// Used only when no preferences are given, so the screen still parses and formats on its own.
    /// </summary>
    private static readonly DateFormatter DefaultFormatter =
        new DateFormatter(null, default(DateDisplayStyle), false, default(DateOrder));

    private readonly DatePreferences? _dates;
    // Taken from the shell's date preferences; defaulted outside one, so the calculator still parses
    // and formats without them.
    private DateFormatter Formatter => _dates?.Formatter ?? DefaultFormatter;

    public DateCalculatorViewModel(DatePreferences? dates = null)
    {
        _dates = dates;
        // Outside a shell the field still tidies typed dates, because the default is true.
        EventDate = new DateFieldViewModel(null, null, null, dates?.Formatter, normalize: dates?.NormalizesTypedDates ?? true)
        {
            Label = Texts.DateCalculator.EventDate,
            Placeholder = Texts.DateCalculator.EventDatePlaceholder,
        };
        EventDate.PropertyChanged += OnEventDateChanged;
        // Setting this runs WorkOutChurchDay at once; with no year yet it only clears the texts.
        // ChurchDays must hold at least one day.
        ChurchDay = ChurchDays[0];
    }

    public string Heading => Texts.DateCalculator.Heading;

    private void OnEventDateChanged(object? sender, PropertyChangedEventArgs e)
    {
        // The whole answer, not just when the field is filled in: leaving it blank takes the date of
        // birth back out rather than leaving the last one there.
        if (e.PropertyName is nameof(DateFieldViewModel.Text) or nameof(DateFieldViewModel.Picked))
            WorkOutBirth();
    }

    // The date of birth that the event date and the age at it give; the months and days of the age
    // may be left out.
    private void WorkOutBirth()
    {
        // Cleared before anything else so that every early return below leaves no GEDCOM date from
        // an earlier answer behind.
        BirthDate = "";

        GenDate? when = EventDate.ReadDate();
        // Years is read in the current culture, the same as months and days below.
        if (when is null || !int.TryParse(Years, NumberStyles.Integer, CultureInfo.CurrentCulture, out int on))
        {
            // Stays silent while either the event text or the years is still blank, and only asks
            // for both once something has been typed in each. Years that are only spaces count as
            // typed and bring the message.
            BirthText = string.IsNullOrWhiteSpace(EventDate.Text) || Years.Length == 0
                ? "" : global::Solnolio.Core.Localization.Texts.DateCalculator.GiveDateAndAge;
            return;
        }

        // Months or days that are blank or don't parse go in as null, the same as leaving them
        // out. A null result means the age can't be taken back from that event date.
        if (DateCalculator.BirthFromAge(when, on,
                int.TryParse(Months, NumberStyles.Integer, CultureInfo.CurrentCulture, out int months)
                    ? months : null,
                int.TryParse(Days, NumberStyles.Integer, CultureInfo.CurrentCulture, out int days)
                    ? days : null) is not { } span)
        {
            BirthText = Texts.DateCalculator.AgeDoesNotFit;
            return;
        }

        // The pair that comes back is turned into one date here. If it is a range, the date keeps
        // that rather than a single day.
        GenDate born = DateCalculator.ToDate(span.Item1, span.Item2);
        BirthText = global::Solnolio.Core.Localization.Texts.DateCalculator.Born(Formatter.Format(born));
        BirthDate = born.ToGedcom();
    }

    public IReadOnlyList<ChurchDay> ChurchDays => DateCalculator.ChurchDays;

    [ObservableProperty] private ChurchDay churchDay;

    [ObservableProperty] private string churchYear = "";

    public string ChurchText { get; private set => SetProperty(ref field, value); } = "";

    public bool HasChurchNote => ChurchNote.Length > 0;

    public string ChurchNote { get; private set { if (SetProperty(ref field, value)) OnPropertyChanged(nameof(HasChurchNote)); } } = "";

    public bool HasChurchDate => ChurchDate.Length > 0;

    // The date the calculation settles on in GEDCOM, empty until it does.
    public string ChurchDate { get; private set { if (SetProperty(ref field, value)) OnPropertyChanged(nameof(HasChurchDate)); } } = "";

    // The date the chosen church day falls on in the entered year, run whenever its entries change
    // rather than on a button press. Years from 1000 to 2999 are accepted.
    private void WorkOutChurchDay()
    {
        ChurchNote = "";
        ChurchDate = "";

        // Read with the invariant culture, so the year needs no culture's digit grouping or signs.
        if (!(int.TryParse(ChurchYear, NumberStyles.Integer, CultureInfo.InvariantCulture, out int year)
              && year is >= 1000 and <= 2999))
        {
            // An empty year shows nothing, while a year that is typed but out of range or
            // unreadable asks again.
            ChurchText = ChurchYear.Length == 0 ? "" : global::Solnolio.Core.Localization.Texts.DateCalculator.GiveYear;
            return;
        }

        ChurchDayDate? found = DateCalculator.DateOf(ChurchDay, year);
        if (found is null)
        {
            // The day's name is lowercased here because it sits inside a sentence.
            ChurchText = global::Solnolio.Core.Localization.Texts.DateCalculator.NoSuchDay(year.ToString(CultureInfo.InvariantCulture),
                ChurchDay!.Name.ToLower(CultureInfo.CurrentCulture));
            return;
        }

        GenDate date = GenDate.Exact(found.Date);
        // The weekday is taken from the Gregorian date even when the result is Julian. The weekday
        // is the same in both calendars.
        string weekday = CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(found.Gregorian.DayOfWeek);
        ChurchText = Capitalize(weekday) + " " + Formatter.Format(date);
        ChurchDate = date.ToGedcom();

        var notes = new List<string>();
        // For a Julian result, the same day in the Gregorian calendar is added as a note,
        // alongside any note the church day carries.
        if (found.Date.Calendar == GenCalendar.Julian)
            notes.Add(global::Solnolio.Core.Localization.Texts.DateCalculator.JulianNote(Formatter.Format(GenDate.Exact(
                new DatePart(found.Gregorian.Year, found.Gregorian.Month, found.Gregorian.Day)))));
        if (found.Note is { } note)
            notes.Add(note);
        // With neither note this joins to an empty string, which keeps HasChurchNote false.
        ChurchNote = string.Join(" ", notes);
    }

    // 0 reads the entered date as Julian, 1 as Gregorian and 2 as Hebrew.
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsHebrew))]
    private int fromCalendarIndex;

    public IReadOnlyList<string> CalendarChoices { get; } =
    [
        Texts.DateCalculator.Julian,
        Texts.DateCalculator.Gregorian,
        Texts.DateCalculator.Hebrew,
    ];

    public bool IsHebrew => FromCalendarIndex == 2;

    [ObservableProperty] private string convertDay = "";

    [ObservableProperty] private string convertMonth = "";

    [ObservableProperty] private int hebrewMonthIndex;

    [ObservableProperty] private string convertYear = "";

    public IReadOnlyList<string> HebrewMonths { get; } =
    [
        Texts.DateCalculator.HebrewTishrei, Texts.DateCalculator.HebrewHeshvan, Texts.DateCalculator.HebrewKislev, Texts.DateCalculator.HebrewTevet, Texts.DateCalculator.HebrewShevat, Texts.DateCalculator.HebrewAdar,
        Texts.DateCalculator.HebrewAdarI, Texts.DateCalculator.HebrewAdarII, Texts.DateCalculator.HebrewNisan, Texts.DateCalculator.HebrewIyar, Texts.DateCalculator.HebrewSivan, Texts.DateCalculator.HebrewTammuz,
        Texts.DateCalculator.HebrewAv, Texts.DateCalculator.HebrewElul,
    ];

    public string ConvertText { get; private set => SetProperty(ref field, value); } = "";

    public bool HasConvertNote => ConvertNote.Length > 0;

    public string ConvertNote { get; private set { if (SetProperty(ref field, value)) OnPropertyChanged(nameof(HasConvertNote)); } } = "";

    private void WorkOutConversion()
    {
        ConvertText = "";
        ConvertNote = "";

        // Day and year are needed in every calendar. The month is parsed after the Hebrew branch
        // because there it comes from the list, not from ConvertMonth.
        if (!int.TryParse(ConvertDay, NumberStyles.Integer, CultureInfo.InvariantCulture, out int day)
            || !int.TryParse(ConvertYear, NumberStyles.Integer, CultureInfo.InvariantCulture, out int year))
            return;

        if (IsHebrew)
        {
            WorkOutFromHebrew(day, year);
            return;
        }

        if (!int.TryParse(ConvertMonth, NumberStyles.Integer, CultureInfo.InvariantCulture, out int month))
            return;

        // Index 0 is Julian, and any other index that reaches this line is 1, Gregorian; 2 went to
        // WorkOutFromHebrew above.
        GenCalendar entered = FromCalendarIndex == 0 ? GenCalendar.Julian : GenCalendar.Gregorian;
        if (DateCalculator.ToGregorian(year, month, day, entered) is not { } found)
        {
            ConvertText = global::Solnolio.Core.Localization.Texts.DateCalculator.NoSuchDate;
            return;
        }

        GenCalendar other = entered == GenCalendar.Julian ? GenCalendar.Gregorian : GenCalendar.Julian;
        ConvertText = string.Join("\n",
            InCalendar(found, other),
            global::Solnolio.Core.Localization.Texts.DateCalculator.InHebrew(Hebrew(HebrewDate.FromGregorian(found))));
        // A Hebrew day begins at sunset, so an evening event on this Gregorian day falls on the
        // Hebrew date of the next one.
        ConvertNote = global::Solnolio.Core.Localization.Texts.DateCalculator.HebrewAfterSunset(
            Hebrew(HebrewDate.FromGregorian(found.AddDays(1))));
    }

    // A Hebrew date is already a calendar in itself, so the day and the year are its own and only the
    // month is chosen; what comes out is the Gregorian date that day falls on, and the Julian one
    // besides.
    private void WorkOutFromHebrew(int day, int year)
    {
        // Only the years the conversion covers.
        if (year is < 3761 or > 6760)
        {
            ConvertText = global::Solnolio.Core.Localization.Texts.DateCalculator.GiveHebrewYear;
            return;
        }

        // The list index plus one is cast to the month, and Hebrew() below goes back with the
        // month minus one. HebrewMonths must therefore stay in the same order as HebrewMonth.
        // Reordering or inserting a name would shift every month chosen or shown.
        var month = (HebrewMonth)(HebrewMonthIndex + 1);
        string years = year.ToString(CultureInfo.InvariantCulture);
        if (!HebrewDate.HasMonth(year, month))
        {
            ConvertText = month == HebrewMonth.Adar
                ? global::Solnolio.Core.Localization.Texts.DateCalculator.AdarInLeapYear(years)
                : global::Solnolio.Core.Localization.Texts.DateCalculator.OneAdar(years);
            return;
        }

        if (DateCalculator.FromHebrew(new HebrewDate(year, month, day)) is not { } found)
        {
            ConvertText = global::Solnolio.Core.Localization.Texts.DateCalculator.NoSuchDate;
            return;
        }

        ConvertText = string.Join("\n",
            InCalendar(found, GenCalendar.Gregorian), InCalendar(found, GenCalendar.Julian));
        // Going the other way, the Hebrew day already began at sunset on the Gregorian day before
        // the one it mostly falls on.
        ConvertNote = global::Solnolio.Core.Localization.Texts.DateCalculator.HebrewDayBegan(
            Format(found.AddDays(-1)));
    }

    // A Gregorian date shown in one of the two calendars, in the formatter's own layout.
    private string InCalendar(System.DateOnly gregorian, GenCalendar calendar)
    {
        DatePart source = DateCalculator.FromGregorian(gregorian, calendar);
        // Only year, month and day go on, so the formatter shows the numbers alone, with no
        // calendar mark.
        string date = Formatter.Format(GenDate.Exact(new DatePart(source.Year, source.Month, source.Day)));
        return calendar == GenCalendar.Julian
            ? global::Solnolio.Core.Localization.Texts.DateCalculator.InJulian(date)
            : global::Solnolio.Core.Localization.Texts.DateCalculator.InGregorian(date);
    }

    private string Format(System.DateOnly gregorian) =>
        Formatter.Format(GenDate.Exact(new DatePart(gregorian.Year, gregorian.Month, gregorian.Day)));

    private string Hebrew(HebrewDate date) =>
        Texts.DateCalculator.HebrewDate(date.Day.ToString(CultureInfo.InvariantCulture),
            HebrewMonths[(int)date.Month - 1], date.Year.ToString(CultureInfo.InvariantCulture));

    /// <summary>
    /// The culture's day name may start with a lower-case letter, but here it opens the line. An
    /// empty name is returned unchanged.
    /// </summary>
    private static string Capitalize(string text) => text.Length == 0 ? text
        : char.ToUpper(text[0], CultureInfo.CurrentCulture) + text[1..];

    public DateFieldViewModel EventDate { get; }

    // Written in GEDCOM.
    public string BirthDate { get; private set { if (SetProperty(ref field, value)) OnPropertyChanged(nameof(HasBirthDate)); } } = "";

    public bool HasBirthDate => BirthDate.Length > 0;

    public string BirthText { get; private set => SetProperty(ref field, value); } = "";

    [ObservableProperty]
    private string years = "";

    [ObservableProperty] private string months = "";

    [ObservableProperty] private string days = "";

    partial void OnYearsChanged(string value) => WorkOutBirth();

    partial void OnMonthsChanged(string value) => WorkOutBirth();

    partial void OnDaysChanged(string value) => WorkOutBirth();

    partial void OnChurchDayChanged(ChurchDay value) => WorkOutChurchDay();

    partial void OnChurchYearChanged(string value) => WorkOutChurchDay();

    partial void OnFromCalendarIndexChanged(int value) => WorkOutConversion();

    partial void OnConvertDayChanged(string value) => WorkOutConversion();

    partial void OnConvertMonthChanged(string value) => WorkOutConversion();

    partial void OnHebrewMonthIndexChanged(int value) => WorkOutConversion();

    partial void OnConvertYearChanged(string value) => WorkOutConversion();
}
