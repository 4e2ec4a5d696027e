namespace Solnolio.UI.Services;

/// <summary>One tile of the map, by zoom, column and row.</summary>
public readonly record struct TileKey(int Zoom, int X, int Y);
