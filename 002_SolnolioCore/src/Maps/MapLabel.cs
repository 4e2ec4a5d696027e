namespace Solnolio.Core.Maps;

/// <summary>
///     One text label shown on the map.
/// </summary>
public sealed record MapLabel(string Text, MapLabelKind Kind, double MinZoom, long Rank, int X, int Y);
