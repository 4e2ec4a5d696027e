using System.Globalization;
using Solnolio.Core.Localization;
using Solnolio.Core.Places;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>The dialog behind editing a place: its name, its type and its
/// coordinates as decimal degrees, which can be typed or looked up.</summary>
public sealed partial class PlaceEditDialogViewModel : DialogViewModel
{
    public PlaceEditDialogViewModel(PlaceRecord place)
    {
        CanEditName = place.Pack is null;
        Name = place.Name;
        PlaceType = place.Type ?? "";
        // Up to six decimals in the user's culture, trailing zeros dropped: 51.5 shows as "51.5",
        // and as "51,5" where the comma is the decimal sign.
        Latitude = place.Latitude?.ToString("0.######", CultureInfo.CurrentCulture) ?? "";
        Longitude = place.Longitude?.ToString("0.######", CultureInfo.CurrentCulture) ?? "";
    }

    /// <summary>The shared coordinate lookup.</summary>
    public CoordinateLookup Lookup { get; } = CoordinateLookup.Shared;

    /// <summary>The place's name as shown, for the lookup when the name
    /// cannot be edited here.</summary>
    public string ShownName { get; init; } = "";

    /// <summary>What to look near: a search hint only, never stored.</summary>
    public string Around { get; init; } = "";

    /// <summary>A linked place's name comes from elsewhere and cannot be
    /// edited here.</summary>
    public bool CanEditName { get; }

    public string NameHelp => CanEditName ? "" : Texts.Places.NameFromReference;

    /// <summary>Shows the lookup as a dialog nested in this one.</summary>
    public Func<DialogViewModel, Task<bool>>? ShowNested { get; init; }

    /// <summary>The country to search in, or null for anywhere.</summary>
    public string? CountryCode { get; init; }

    /// <summary>False when nothing can show the lookup, like in tests;
    /// Latitude and Longitude are then typed by hand.</summary>
    public bool CanLookUp => ShowNested is not null;

    /// <summary>The name, then where to look, joined by a comma; empty parts
    /// are left out.</summary>
    public string LookupQuery => string.Join(", ",
        new[] { CanEditName ? Name.Trim() : ShownName, Around }.Where(s => s.Length > 0));

    [RelayCommand]
    private async Task LookUp()
    {
        // Without a host for the nested dialog there is nothing to show, so the command does
        // nothing.
        if (ShowNested is null)
        {
            return;
        }

        var lookup = new CoordinateLookupDialogViewModel(Lookup, LookupQuery, CountryCode)
        {
            Title = Texts.Places.LookupTitle(CanEditName ? Name.Trim() : ShownName),
            ConfirmText = Texts.Places.LookupUse,
        };

        // The query is already filled in, so search straight away.
        var searched = lookup.SearchCommand.ExecuteAsync(null);
        // The search runs while the dialog is open; it is awaited only afterwards so the results
        // can fill in as they arrive and any failure still surfaces.
        var confirmed = await ShowNested(lookup);
        await searched;
        if (confirmed && lookup.Chosen is { } place)
        {
            // Rounded to six places, roughly ten centimetres, matching what the fields show when
            // the dialog opens.
            Latitude = Math.Round(place.Latitude, 6).ToString("0.######", CultureInfo.CurrentCulture);
            Longitude = Math.Round(place.Longitude, 6).ToString("0.######", CultureInfo.CurrentCulture);
        }
    }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string Name { get; set; } = "";

    [ObservableProperty]
    public partial string PlaceType { get; set; } = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Problem), nameof(HasProblem))]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string Latitude { get; set; } = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Problem), nameof(HasProblem))]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string Longitude { get; set; } = "";

    /// <summary>The geometry check behind Confirm: both coordinates or
    /// neither, each a number within range.</summary>
    public string? Problem
    {
        get
        {
            var lat = Number(Latitude);
            var lon = Number(Longitude);

            // A field with text that does not parse is reported first, before the both-or-neither
            // check, so "abc" with an empty partner reads as a format problem.
            if ((Latitude.Trim().Length > 0 && lat is null)
                || (Longitude.Trim().Length > 0 && lon is null))
            {
                return Texts.Places.CoordinatesFormat;
            }

            // Exactly one coordinate given is refused; both empty means no position.
            if ((lat is null) != (lon is null))
            {
                return Texts.Places.CoordinatesBoth;
            }

            // Bounds are inclusive: 90 and -180 pass, 90.0001 does not.
            if (lat is < -90 or > 90 || lon is < -180 or > 180)
            {
                return Texts.Places.CoordinatesRange;
            }

            return null;
        }
    }

    public bool HasProblem => Problem is not null;

    /// <summary>
    /// A linked place's name is not edited here, so an empty name does not block Confirm for it.
    /// </summary>
    protected override bool CanConfirm() => !HasProblem && (!CanEditName || Name.Trim().Length > 0);

    public PlaceInput ToInput() => new(Name, PlaceType, Number(Latitude), Number(Longitude));

    private static double? Number(string text)
    {
        var trimmed = text.Trim();
        if (trimmed.Length == 0)
        {
            return null;
        }

        // The user's culture is tried first, then the invariant one, so "51.5" is also read where
        // the comma is the decimal sign; in a culture that uses the dot for grouping, "51.5" may
        // parse as the culture reads it.
        return double.TryParse(trimmed, NumberStyles.Float, CultureInfo.CurrentCulture, out var value)
            || double.TryParse(trimmed, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
            ? value : null;
    }
}
