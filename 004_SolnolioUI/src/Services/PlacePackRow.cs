using Solnolio.Core.Localization;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;

namespace Solnolio.UI.Services;

/// <summary>
///     One place pack as a row in the list.
/// </summary>
public sealed record PlacePackRow(
    string Country, string Title, string Version, string Contents, string Kinds,
    string History, string? Boundaries, string? Attribution)
{
    /// <summary>
    /// Redeclared so Country is get-only, with no init accessor.
    /// </summary>
    public string Country { get; } = Country;

    /// <summary>
    /// These flags let the row show or hide the optional lines.
    /// </summary>
    public bool HasBoundaries => Boundaries is not null;
    public bool HasAttribution => Attribution is not null;
}
