using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Dates;
using Solnolio.Core.Settings;
using Solnolio.Core.Localization;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.Services;

/// <summary>A row that changed, by its table and id.</summary>
public readonly record struct ChangedRow(string Table, Guid Id);

/// <summary>What a data change carries: null rows mean everything changed.</summary>
public sealed class DataChangedEventArgs(IReadOnlyCollection<ChangedRow>? rows) : EventArgs
{
    /// <summary>
    /// Null means every row may have changed; a non-null collection lists only the rows that did.
    /// </summary>
    public IReadOnlyCollection<ChangedRow>? Rows { get; } = rows;

    /// <summary>
    /// One shared instance with null rows, which readers must treat as "everything changed" rather
    /// than as no change.
    /// </summary>
    public static DataChangedEventArgs Everything { get; } = new(null);
}

/// <summary>The persons that changed on a chart, and that chart's details.</summary>
public sealed record PersonListChanges(IReadOnlyCollection<Guid> Persons, Solnolio.Graph.Layout.TreeDetails Details);

/// <summary>Exposes `Normalize` as a toggle and the format choice with a live example.</summary>
public sealed class DatePreferences : ObservableObject
{
    /// <summary>
    /// Rebuilt whenever the numeric order changes, because the examples depend on it; never empty,
    /// since Option falls back to its first entry.
    /// </summary>
    public IReadOnlyList<DateFormatOption> Formats { get; private set; }

    /// <summary>The numeric date orders offered.</summary>
    public static IReadOnlyList<DateOrderOption> Orders { get; } =
    [
        new("day-first", DateOrder.DayMonthYear, Texts.SettingsDates.DayFirst),
        new("month-first", DateOrder.MonthDayYear, Texts.SettingsDates.MonthFirst),
    ];

    /// <summary>
    /// The persisted settings object; every getter reads from it so the view and storage cannot
    /// drift apart.
    /// </summary>
    private readonly DateSettings _settings;

    public DatePreferences(DateSettings settings)
    {
        // Order matters here: the order id is made canonical first, the formats are built in that
        // order, then the format id is checked against those formats, and only then is the
        // formatter created.
        _settings = settings;
        // Keep the displayed option canonical, including a stale preference from an older build.
        _settings.NumericOrder = OrderOption(_settings.NumericOrder).Id;
        // The order setter also rebuilds the formats, so the format list always matches the
        // current order.
        Formats = BuildFormats(SelectedOrder.Order);
        // An unknown or stale format id is replaced by the first option's id, "short".
        _settings.Format = Option(_settings.Format).Id;
        Formatter = Create();
    }

    /// <summary>Raised when any date preference changes, so a view of the tree can redraw.</summary>
    public event EventHandler? Changed;

    public bool Normalize
    {
        get => _settings.Normalize;
        set
        {
            // Setting the current value again raises no notifications and no Changed event, so a
            // combo box echoing its selection does not redraw the tree.
            if (value == _settings.Normalize) return;
            _settings.Normalize = value;
            Update();
        }
    }

    public DateFormatOption SelectedFormat
    {
        get => Option(_settings.Format);
        set
        {
            // Combo boxes can set null while their items are being replaced; that, and a repeat of
            // the current id, are ignored.
            if (value == null || value.Id == _settings.Format) return;
            _settings.Format = value.Id;
            Update();
        }
    }

    public DateOrderOption SelectedOrder
    {
        get => OrderOption(_settings.NumericOrder);
        set
        {
            if (value == null || value.Id == _settings.NumericOrder) return;
            _settings.NumericOrder = value.Id;
            // Formats is replaced before Update so the format list's examples re-render in the new
            // order; the selected format keeps its id and is looked up again in the new list.
            Formats = BuildFormats(value.Order); // examples render in the chosen order
            OnPropertyChanged(nameof(Formats));
            Update();
        }
    }

    public DateFormatter Formatter { get; private set; }

    /// <summary>Whether typed dates are normalised on entry.</summary>
    public bool NormalizesTypedDates => _settings.Normalize;

    /// <summary>
    /// Normalizing is the inverse of keeping the typed original, hence asWritten is the
    /// negation of Normalize.
    /// </summary>
    private DateFormatter Create() => new(
        language: null,
        style: Option(_settings.Format).Style,
        asWritten: !_settings.Normalize,
        numericOrder: SelectedOrder.Order);

    /// <summary>
    /// The formatter is rebuilt before anything is notified, so listeners reading Formatter or
    /// handling Changed see the new settings.
    /// </summary>
    private void Update()
    {
        Formatter = Create();
        OnPropertyChanged(nameof(Normalize));
        OnPropertyChanged(nameof(SelectedFormat));
        OnPropertyChanged(nameof(SelectedOrder));
        OnPropertyChanged(nameof(Formatter));
        Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Falls back to the first format, so SelectedFormat never returns null even for an unknown id.
    /// </summary>
    private DateFormatOption Option(string id) =>
        Formats.FirstOrDefault(f => f.Id == id) ?? Formats[0];

    /// <summary>
    /// Falls back to day-first, the first listed order, for an unknown or stale id.
    /// </summary>
    private static DateOrderOption OrderOption(string id) =>
        Orders.FirstOrDefault(o => o.Id == id) ?? Orders[0];

    private static List<DateFormatOption> BuildFormats(DateOrder order)
    {
        // One fixed date, with a day above 12, so the numeric forms show their difference.
        var example = GedcomDateParser.Parse("22 JUN 1892").Date!;
        (string id, DateDisplayStyle style)[] styles =
        [
            ("short", DateDisplayStyle.ShortMonth), ("long", DateDisplayStyle.LongMonth),
            ("numeric", DateDisplayStyle.Numeric), ("iso", DateDisplayStyle.Iso),
            ("gedcom", DateDisplayStyle.Gedcom),
        ];
        // Examples are rendered with normalization on (asWritten false), so they show the
        // style itself rather than any original text.
        return styles.Select(f => new DateFormatOption(f.id, f.style,
            new DateFormatter(null, f.style, false, order).Format(example))).ToList();
    }
}

/// <summary>One date format, with a live example.</summary>
public sealed record DateFormatOption(string Id, DateDisplayStyle Style, string Example)
{
    /// <summary>
    /// The combo box lists formats by their example, such as the fixed date in the chosen style,
    /// not by id.
    /// </summary>
    public override string ToString() => Example; // this is what fills the settings combo box
}

/// <summary>A numeric-date order with the label it is shown by.</summary>
public sealed record DateOrderOption(string Id, DateOrder Order, string Label)
{
    /// <summary>
    /// Unlike formats, orders are listed by their label, since one example date would not explain
    /// day or month order on its own.
    /// </summary>
    public override string ToString() => Label; // the settings combo box shows the label
}
