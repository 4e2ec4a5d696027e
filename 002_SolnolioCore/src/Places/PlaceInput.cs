namespace Solnolio.Core.Places;

/// <summary>
/// A place's domain input for creating or updating one: its name, its type and
/// coordinates. No id or timestamps — the domain assigns those.
/// </summary>
public sealed record PlaceInput(
    string Name,
    string? Type,
    double? Latitude,
    double? Longitude);
