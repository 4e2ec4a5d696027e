using Solnolio.Core.Dates;
using Solnolio.Core.History;
using Solnolio.Core.Localization;
using Solnolio.Core.Places;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One place region a written historical event can be put in, the defined set or
/// the world level as a whole. <see cref="Id"/> is what the database and the
/// diagram record; <see cref="Name"/> is the word the person sees.
/// </summary>
public sealed record RegionOption(string Id, string Name);

/// <summary>
/// A written historical event as the geography tab lists it, with the date and
/// the place set out for the grid to show and the description alongside them.
/// </summary>
public sealed record OwnHistoricalRow(OwnHistoricalEvent Event, string Date, string Where)
{
    public string Title => Event.Title;

    public string? Description => Event.Description;

    /// <summary>
    /// True only when the description has a non-whitespace character, which matches ToInput storing
    /// blank descriptions as null.
    /// </summary>
    public bool HasDescription => !string.IsNullOrWhiteSpace(Event.Description);
}

/// <summary>
/// The dialog a written historical event is made and edited in: a title, the
/// four columns of a date as they are read, the name as it was written down, and
/// the region the event is put in if the name was left out.
///
/// <para>
/// The region is read into the record only when there is no place name to read
/// instead: with no place name there is nothing to read and the chosen region stands.
/// </para>
/// </summary>
public sealed partial class HistoricalEventDialogViewModel : DialogViewModel
{
    public HistoricalEventDialogViewModel(OwnHistoricalEvent? existing, DateFormatter dates, Gazetteer? places = null,
        PlaceFormatter? formatter = null, string? defaultCountry = null, Task<PlaceCompleter>? completer = null)
    {
        _existing = existing;
        Title_ = existing?.Title ?? "";
        Description = existing?.Description ?? "";
        Date = new DateFieldViewModel(existing?.DateValue, existing?.DatePhrase, null, dates);
        // The place is read in the time the date gives, in the tree's own country when it names none.
        Place = new PlaceFieldViewModel(existing?.PlaceRecorded, places, formatter,
            () => Date.ReadDate() is { } d ? new PlaceContext(d.MinKey, d.MaxKey, defaultCountry) : new PlaceContext(null, null, defaultCountry),
            isLinked: existing?.PlaceId is not null, completer: completer);
        SelectedRegion = Regions.FirstOrDefault(r => r.Id == existing?.Region) ?? Regions[0];
    }

    private readonly OwnHistoricalEvent? _existing;

    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))] private string title_ = "";
    [ObservableProperty] private string description = "";

    public DateFieldViewModel Date { get; }

    public PlaceFieldViewModel Place { get; }

    /// <summary>
    /// Every place the geography view has a map for, the whole world first (which
    /// is also what an event with no named region is).
    /// </summary>
    public IReadOnlyList<RegionOption> Regions { get; } =
        HistoricalRegions.All.Select(r => new RegionOption(r, HistoricalRegions.Name(r))).ToList();

    /// <summary>
    /// Set by the constructor to the event's region, else the whole world; ToInput reads its Id
    /// whenever no place is typed.
    /// </summary>
    [ObservableProperty] private RegionOption selectedRegion = null!;

    public string Help => Texts.Historical.OwnDialogHelp;

    /// Free, to grow with a long text the way an event's description does.
    public override bool IsResizable => true;

    /// <summary>
    /// Tied to Title_ through NotifyCanExecuteChangedFor, so Confirm stays disabled while the title
    /// is blank or whitespace.
    /// </summary>
    protected override bool CanConfirm() => !string.IsNullOrWhiteSpace(Title_);

    public OwnHistoricalEventInput ToInput()
    {
        // A whitespace-only place counts as no place, and that choice decides which of the last
        // two arguments is filled.
        string? place = string.IsNullOrWhiteSpace(Place.Text) ? null : Place.Text.Trim();

        return new OwnHistoricalEventInput(
            Title_.Trim(),
            string.IsNullOrWhiteSpace(Description) ? null : Description.Trim(),
            // An untouched date reads as no change, so an edit keeps the event's own.
            Date.ToColumns() ?? (_existing is null ? null : DateColumns.FromGedcom(_existing.DateValue, _existing.DatePhrase)),
            place,
            place is null ? null : Place.ToReading(),
            place is null ? SelectedRegion.Id : null);
    }
}
