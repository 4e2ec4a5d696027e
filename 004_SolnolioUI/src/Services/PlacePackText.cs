/*
 * Builds the display row for a place pack from its summary, turning each part into localized text.
 * Row assembles the fields in order, and Year turns a stored key into a year.
 */
using System.Linq;
using Solnolio.Core.Localization.Texts;
using Solnolio.Core.Places;

namespace Solnolio.UI.Services;

/// <summary>Presentation text for place packs.</summary>
public static class PlacePackText
{
    public static PlacePackRow Row(PlacePackSummary pack)
    {
        // Shows the English name alone when it matches the local one, otherwise "English (Local)".
        // A pack with no name falls back to its country value.
        var name = pack.Name is {} c ? c.English == c.Local ? c.English : $"{c.English} ({c.Local})" : pack.Country;
        var divisions = pack.Current == pack.Divisions
            ? SettingsPlaces.PackDivisions(pack.Divisions)
            : SettingsPlaces.PackDivisionsToday(pack.Divisions, pack.Current);
        // Church kinds get a separate labelled group only when the pack has any.
        var kinds = pack.Church.Count == 0
            ? string.Join(", ", pack.Civil.Select(k => k.Name))
            : SettingsPlaces.PackKinds(
                string.Join(", ", pack.Civil.Select(k => k.Name)),
                string.Join(", ", pack.Church.Select(k => k.Name)));
        // Only kinds with a completeness start year count as history. If no kind has one, the row
        // says today only.
        var years = pack.Civil.Concat(pack.Church).Where(k => k.CompleteFrom is not null).ToList();
        var history = years.Count == 0 ? SettingsPlaces.PackTodayOnly
            : SettingsPlaces.PackHistory(string.Join(", ", years.Select(k =>
                SettingsPlaces.PackKindFrom(k.Name, Year(k.CompleteFrom!.Value)))));
        var boundaries = pack.Boundaries.Count == 0 ? null
            : SettingsPlaces.PackBoundaries(string.Join(", ", pack.Boundaries.Select(b => b.Label)));
        return new PlacePackRow(pack.Country, name, SettingsPlaces.PackVersion(pack.Version), divisions, kinds, history,
            boundaries, string.IsNullOrWhiteSpace(pack.Attribution) ? null : pack.Attribution);
    }

    /// <summary>
    /// Integer division keeps the digits above the last four, so a key of 18500101 gives 1850.
    /// </summary>
    private static string Year(int key) => (key / 10_000).ToString(System.Globalization.CultureInfo.CurrentCulture);
}
