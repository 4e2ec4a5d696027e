using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

// One coverage row: an event type picked via a checkbox combo, a date range, and a
// place.
public sealed partial class SourceCoverageRow : ViewModelBase
{
    private readonly SourceCoverageRecord? _existing;

    public SourceCoverageRow(SourceCoverageRecord? existing,
        IReadOnlyList<EventTypeRecord> eventTypes,
        DateInputParser? parser = null, DateFormatter? dates = null,
        bool normalizeDates = false)
    {
        _existing = existing;

        // Offer the catalog's event types; the row's own codes must still appear even
        // if the type was since retired, or the pick would silently drop.
        var current = existing?.EventTypes ?? Array.Empty<string>();
        // Non-attribute types come first because false sorts before true, then they follow the
        // catalog's SortOrder.
        var options = eventTypes
            .OrderBy(t => t.IsAttribute).ThenBy(t => t.SortOrder)
            .Select(t => new EventTypeOption(t.Code, t.Name))
            .ToList();
        // Each code is checked against the catalog list before it is added. The added entries
        // never repeat a catalog code, but a code repeated within the row is added again each time
        // it appears.
        options.AddRange(current
            .Where(code => options.All(o => o.Code != code))
            .Select(code => new EventTypeOption(code, code)));
        foreach (var option in options)
        {
            option.IsChecked = current.Contains(option.Code);
            // Any option change makes the summary text recompute. The handler is never unhooked,
            // but each option lives only as long as this row.
            option.PropertyChanged += (_, _) => OnPropertyChanged(nameof(EventTypesText));
        }
        EventTypes = options;

        Date = new DateFieldViewModel(existing?.DateValue, existing?.DatePhrase,
            parser, dates, normalizeDates)
        {
            Label = Texts.SourceDialogs.Period,
            Placeholder = Texts.SourceDialogs.PeriodPlaceholder,
        };
        Place = existing?.Place ?? "";
    }

    public event EventHandler? Removed;

    // Checkbox options (the trigger label renders EventTypesText).
    public IReadOnlyList<EventTypeOption> EventTypes { get; }
    public string EventTypesText
    {
        get
        {
            // An empty selection shows the prompt text rather than an empty string.
            var names = EventTypes.Where(t => t.IsChecked).Select(t => t.Name).ToList();
            return names is { Count: > 0 } ? string.Join(", ", names) : Texts.SourceDialogs.ChooseWhatItRecords;
        }
    }
    public DateFieldViewModel Date { get; }
    [ObservableProperty] private string _place = "";

    [RelayCommand]
    private void Remove() => Removed?.Invoke(this, EventArgs.Empty);

    // Null when nothing was entered and the row was added fresh: an untouched new
    // row is dropped rather than saved as an empty coverage row.
    public SourceCoverageInput? ToInput()
    {
        // A row that already exists is always returned, even when it has been emptied, so its Id
        // still reaches the save.
        var codes = EventTypes.Where(t => t.IsChecked).Select(t => t.Code).ToList();
        // A null date or an empty date both count as no period entered.
        var date = Date.ToColumns();
        if (_existing is null && codes.Count == 0 && string.IsNullOrWhiteSpace(Place)
            && (date is null || date.IsEmpty))
            return null;
        return new SourceCoverageInput(_existing?.Id, codes, date, Place);
    }
}
