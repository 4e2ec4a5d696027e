using Solnolio.Core.Maps;
using Avalonia.Media;

namespace Solnolio.UI.Services;

/// <summary>
/// One vector tile decoded into drawable geometry: its painted layers and its labels,
/// prepared ahead of display. <see cref="None"/> stands for a tile with nothing to draw.
/// </summary>
public sealed class VectorTileDrawing
{
    /// <summary>
    /// Extent 1 rather than 0 guards against dividing by the extent when scaling.
    /// </summary>
    public static VectorTileDrawing None { get; } = new(default, 1, Array.Empty<(MapPaint, Geometry)>(), Array.Empty<MapLabel>());

    public VectorTileDrawing(
        TileKey key,
        int extent,
        IReadOnlyList<(MapPaint Paint, Geometry Geometry)> layers,
        IReadOnlyList<MapLabel> labels)
    {
        Key = key;
        Extent = extent;
        Layers = layers;
        Labels = labels;
    }

    public TileKey Key { get; }
    public int Extent { get; }
    public IReadOnlyList<(MapPaint Paint, Geometry Geometry)> Layers { get; }
    public IReadOnlyList<MapLabel> Labels { get; }
    /// <summary>
    /// Reference comparison with the shared instance; a separately built empty drawing does not
    /// count as None.
    /// </summary>
    public bool IsNone => this == None;
}
