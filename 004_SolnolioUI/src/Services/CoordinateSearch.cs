using System.Collections.Generic;
using System.Globalization;

namespace Solnolio.UI.Services;

/// <summary>
/// A place a web search returned. Kind is null when the service attached no marker class (a plain
/// place), so the list can tell a station or a peak from anything else at a glance.
/// </summary>
public sealed record FoundPlace(string Name, string? Description, string? Kind, double Latitude, double Longitude)
{
    /// <summary>
    /// Redeclared as get-only, so a with-expression cannot move a place to other coordinates.
    /// </summary>
    public double Latitude { get; } = Latitude;

    public double Longitude { get; } = Longitude;

    /// <summary>Whether the service said what sort of place this is.</summary>
    public bool HasKind => Kind is not null;

    /// <summary>The position as the user would have typed it, to tell identically named places apart.</summary>
    public string CoordinatesText =>
        string.Create(CultureInfo.CurrentCulture,
            $"{Latitude.ToString("0.#####", CultureInfo.CurrentCulture)}, {Longitude.ToString("0.#####", CultureInfo.CurrentCulture)}");
}

/// <summary>
/// One web search and what it found — kept even when the list is empty.
/// </summary>
public sealed record CoordinateSearch(string Query, IReadOnlyList<FoundPlace> Places);
