using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Maps;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.Core.Localization.Texts;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One event in the event rail — a row the badge puts in, which the
/// person can take out again. The type comes first: the rest of the row is
/// put together from the ontology by its family flags, so the row knows
/// whether the type calls for a value, a descriptor, or neither.
/// </summary>
public sealed partial class NewEventRow : ViewModelBase
{
    private readonly Action<NewEventRow> _remove;

    public NewEventRow(
        IReadOnlyList<EventTypeMenuItem> menu, EventTypeChoice? type,
        Action<NewEventRow> remove, Action confirm,
        DateInputParser parser, DateFormatter dates, bool normalizeDates,
        Gazetteer? places = null, PlaceFormatter? placeFormatter = null,
        string? defaultCountry = null, Task<PlaceCompleter>? placeCompleter = null)
    {
        _remove = remove;
        // The menu writes back through SelectedType, so picking from it raises the same
        // notifications as setting the type directly.
        TypeMenu = new EventTypeMenu(menu, choice => SelectedType = choice);
        SelectedType = type;
        Date = new DateFieldViewModel(null, null, parser, dates, normalizeDates)
        {
            Label = Common.Date,
            Placeholder = Edit.ShortDatePlaceholder,
            Confirm = confirm,
        };
        // The date field is the place's disambiguation context: a place typed into an
        // event row is searched against the span the row's own date reads as, with the
        // default country as qualifier, or the country alone when no date reads.
        Place = new PlaceFieldViewModel(
            null, places, placeFormatter,
            () =>
            {
                // Read each time the place asks, so the context always reflects the date's current
                // text rather than the one at construction.
                var reading = Date.ReadDate();
                return reading is null
                    ? new PlaceContext(DefaultCountry: defaultCountry)
                    : new PlaceContext(reading.MinKey, reading.MaxKey, defaultCountry);
            },
            completer: placeCompleter)
        {
            // Place takes an empty placeholder where the date shows a short-date hint.
            Label = Common.Place, Placeholder = "", Confirm = confirm,
        };
        // Whenever the date's text or pick changes, the row announces its date anew
        // and the place re-reads its context.
        Date.PropertyChanged += (_, e) =>
        {
            // Only text and pick changes matter here; other date property changes would otherwise
            // refresh the place context for nothing.
            if (e.PropertyName is nameof(DateFieldViewModel.Text)
                or nameof(DateFieldViewModel.Picked))
            {
                // Raised so bindings and callers reading Date through the row, such as Vital, see
                // the new date although the field object itself is unchanged.
                OnPropertyChanged(nameof(Date));
                Place.DateChanged();
            }
        };
    }

    /// <summary>The core event types, fitted into the menu.</summary>
    public EventTypeMenu TypeMenu { get; }

    /// <summary>
    /// Every member derived from the type is listed here; a new type-dependent property must be
    /// added or the view keeps its old state.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(
        nameof(ShowsValue), nameof(ValueLabel),
        nameof(ShowsDescriptor), nameof(DescriptorLabel),
        nameof(ShowsDetails), nameof(Name))]
    private EventTypeChoice? _selectedType;

    /// <summary>
    /// Keeps the menu's display in step when the type is set from outside the menu, including the
    /// initial type from the constructor.
    /// </summary>
    partial void OnSelectedTypeChanged(EventTypeChoice? value) => TypeMenu.Show(value);

    /// <summary>The attribute's value text — the type's name is the field's
    /// heading.</summary>
    [ObservableProperty]
    private string _value = "";

    /// <summary>The descriptor the type calls for — free text.</summary>
    [ObservableProperty]
    private string _descriptor = "";

    public DateFieldViewModel Date { get; }
    public PlaceFieldViewModel Place { get; }

    /// <summary>
    /// No type chosen means no value or descriptor field shows.
    /// </summary>
    public bool ShowsValue => SelectedType?.Type.IsAttribute ?? false;

    /// <summary>The row's value field names its type, not a generic heading.</summary>
    public string ValueLabel => SelectedType?.Name ?? Texts.Events.Value;

    public bool ShowsDescriptor => SelectedType?.Type.NeedsDescriptor ?? false;
    public string DescriptorLabel => Texts.Events.WhatKind;

    /// <summary>Whether the row expands at all — a type with neither a value nor a
    /// descriptor is bare.</summary>
    public bool ShowsDetails => ShowsValue || ShowsDescriptor;

    /// <summary>The row's name in the rail — its type, where one is chosen.</summary>
    public string Name => SelectedType?.Name ?? Common.Event;

    /// <summary>Whether the row is empty (no date, place, value, nor descriptor).</summary>
    public bool IsEmpty => string.IsNullOrWhiteSpace(Date.Text)
                           && string.IsNullOrWhiteSpace(Place.Text)
                           && string.IsNullOrWhiteSpace(Value)
                           && string.IsNullOrWhiteSpace(Descriptor);

    /// <summary>Whether a non-empty row has a type and, where the type calls for one,
    /// a descriptor — empty rows return true so they're not flagged incomplete.</summary>
    public bool IsComplete => IsEmpty ||
        (SelectedType is { } choice
         && (!choice.Type.NeedsDescriptor || !string.IsNullOrWhiteSpace(Descriptor)));

    /// <summary>This row as a vital: what gap detection asks of a rail
    /// row — its type code, and whether the row carries a date at all.</summary>
    public VitalCandidate Vital => new(
        SelectedType?.Type.Code ?? "",
        HasDate: !string.IsNullOrWhiteSpace(Date.Text),
        IsPreferred: false,
        DateSort: Date.ToColumns()?.Sort);

    /// <summary>
    /// The row does not remove itself; the owner's callback decides what removal means.
    /// </summary>
    [RelayCommand]
    private void Remove() => _remove(this);

    /// <summary>The row as input — the editor saves what the person saw, so the model
    /// stays blind to the UI type (type → code).</summary>
    public EventInput ToInput()
    {
        // Callers should check IsComplete first; an empty row is complete yet has no type and
        // would throw here.
        var type = SelectedType?.Type
            ?? throw new InvalidOperationException("No event type is chosen.");
        // Value and descriptor are kept only where the type calls for them, so text left over from
        // a previously chosen type is dropped.
        return new EventInput(
            Type: type.Code,
            Value: type.IsAttribute ? Clean(Value) : null,
            Descriptor: type.NeedsDescriptor ? Clean(Descriptor) : null,
            Date: Date.ToColumns(),
            // An empty place field makes no claim.
            SetPlace: !string.IsNullOrWhiteSpace(Place.Text),
            Place: Clean(Place.Text),
            // The reading is what the field holds, chosen or raw: exactly what
            // the person sees.
            PlaceReading: Clean(Place.Text) is null ? null : Place.ToReading());
    }

    /// <summary>
    /// Whitespace-only text becomes null and other text is trimmed, e.g. "  Oslo " gives "Oslo".
    /// </summary>
    private static string? Clean(string? text)
        => string.IsNullOrWhiteSpace(text) ? null : text.Trim();
}
