/*
 * Backs a dialog that edits a media item's title, description, date and place, plus row view
 * models for picking and showing the records a media item is linked to. The dialog seeds its
 * fields from a MediaRecord and wires the date and place fields so that confirming in either one
 * runs the dialog's confirm command when it can execute. The place field reads the date field's
 * current range each time it needs context. ToInput gathers the edited values into a MediaInput,
 * and chips report their removal through an event that the owner handles.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Media;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

public sealed partial class MediaDialogViewModel : DialogViewModel
{
    private readonly MediaRecord _record;
    private readonly DateFormatter _dates;
    private readonly string? _exifDate;

    public MediaDialogViewModel(MediaRecord record, DateInputParser? parser = null, DateFormatter? dates = null,
                                bool normalizeDates = false, Gazetteer? places = null, PlaceFormatter? placeFormatter = null,
                                string? defaultCountry = null, Task<PlaceCompleter>? placeCompleter = null)
    {
        _record = record;
        _dates = dates ?? new DateFormatter();
        ItemTitle = record.Title ?? "";
        Description = record.Description ?? "";

        Date = new DateFieldViewModel(record.DateValue, record.DatePhrase, parser, _dates,
                                      normalizeDates) { Confirm = () => { if (ConfirmCommand.CanExecute(null)) ConfirmCommand.Execute(null); } };

        // The context is rebuilt on every call. An unparsed date gives null bounds, while a parsed
        // date passes its MinKey and MaxKey, and the default country is sent either way.
        Place = new PlaceFieldViewModel(record.PlaceRecorded ?? record.Place, places, placeFormatter,
                                        () => { var d = Date.ReadDate(); return d is null ? new PlaceContext(null, null, defaultCountry) : new PlaceContext(d.MinKey, d.MaxKey, defaultCountry); },
                                        completer: placeCompleter) { Placeholder = Texts.MediaDialogs.PlacePlaceholder, Confirm = () => { if (ConfirmCommand.CanExecute(null)) ConfirmCommand.Execute(null); } };

        // Only the first file's EXIF is read. With no files, or no date in the EXIF, _exifDate
        // stays null and HasExifDate is false.
        _exifDate = ExifData.FromJson(record.Files.FirstOrDefault()?.ExifJson)?.DateTakenGedcom;
        FileName  = record.Files.FirstOrDefault()?.FileName;
    }

    public override bool IsResizable => true;

    // When the item has no title, the file's name doubles as the placeholder.
    public string?   FileName { get; }
    public string TitlePlaceholder => FileName ?? Texts.MediaDialogs.TitlePlaceholder;
    [ObservableProperty] private string itemTitle = "";
    [ObservableProperty] private string description = "";

    public DateFieldViewModel Date  { get; }
    public PlaceFieldViewModel Place { get; }

    // Offer the photo's own timestamp, in the stored format — "confirm" the recorded date with
    // a click. Shown only when there is one.
    public bool   HasExifDate   => _exifDate is not null;
    /// <summary>
    /// The text is built from the same formatted value that UseExifDate inserts, so the label
    /// matches what a click puts in the field.
    /// </summary>
    public string UseExifDateText => Texts.MediaDialogs.UseDateTaken(_dates.Format(_exifDate, null));

    [RelayCommand]
    private void UseExifDate()
    {
        var text = _dates.Format(_exifDate, null);
        // Format can return null, and in that case the date field is left untouched.
        if (text is null) return;
        Date.Text = text;
        // Leave runs after Text is set, so the field's leave handling sees the inserted date.
        Date.Leave();
    }

    /// <summary>
    /// When the place was not changed, both its text and its reading are passed as null, not the
    /// current values.
    /// </summary>
    public MediaInput ToInput() => new(ItemTitle, Description, Date.ToColumns(),
        Place.Changed ? Place.Text : null, Place.Changed ? Place.ToReading() : null);
}

// One existing record a picture could be anchored to, with a flag for the picker's
// multi-select.
public sealed partial class MediaLinkChoice : ViewModelBase
{
    public MediaLinkChoice(string entityType, Guid id, string text, string? detail = null, string? name = null)
    { EntityType = entityType; Id = id; Text = text; Detail = detail; Name = name; }

    public string EntityType { get; }
    public Guid Id { get; }
    public string Text { get; }     // what the row shows
    public string? Detail { get; }  // second line
    public string? Name { get; }

    // No blank second line for rows without a detail.
    public bool HasDetail => Detail != null;

    [ObservableProperty] private bool isChosen;

    /// <summary>
    /// A new MediaLinkTarget is built from the type and id on every read.
    /// </summary>
    public MediaLinkTarget Target => new(EntityType, Id);
    public override string ToString() => Text;
}

// One entity the media item is currently pinned to — shown as a removable chip.
public sealed partial class MediaLinkChosen : ViewModelBase
{
    public MediaLinkChosen(MediaLinkTarget target, string kind, string text,
        Solnolio.Core.Names.NameParts? parts = null)
    {
        Target = target;
        Kind = kind;
        Text = text;
        Parts = parts;
    }

    public MediaLinkTarget Target { get; }
    public string Kind { get; }
    public string Text { get; }
    public Solnolio.Core.Names.NameParts? Parts { get; }

    public string RemoveName => Texts.MediaDialogs.RemoveNamed(Text);

    public event EventHandler? Removed;

    /// <summary>
    /// Removing only raises Removed, so dropping the chip is up to whoever subscribed.
    /// </summary>
    [RelayCommand]
    private void Remove() => Removed?.Invoke(this, EventArgs.Empty);
}
