namespace Solnolio.Core.Maps;

/// <summary>
/// How the features of a Protomaps basemap tile are painted: which <see cref="MapPaint"/> each
/// one takes, and which paints are lines rather than filled areas.
/// </summary>
public static class VectorMapStyle
{
    /// <summary>Whether a paint is drawn as a line; every other paint fills its rings.</summary>
    public static bool IsLine(MapPaint paint) => paint >= MapPaint.River; // the line paints follow Building

    /// <summary>
    /// A tile's features sorted into paints, with the labels of its place, water and island
    /// features in the language of <paramref name="nameKey"/>. A tile read at less than the
    /// deepest zoom its map holds has points closer than half a screen pixel dropped; at the
    /// deepest one every point is kept, since the tile may be drawn enlarged.
    /// </summary>
    public static VectorTilePaints Sorted(byte[] data, int zoom, int maxZoom, string nameKey)
    {
        var tile = VectorTileReader.Read(data);
        var paints = new VectorTilePaints(tile.Layers.Count > 0 ? tile.Layers[0].Extent : 4096);
        // A 256-pixel tile: extent / 512 tile units is half a pixel.
        var tolerance = zoom >= maxZoom ? 0 : paints.Extent / 512;
        foreach (var layer in tile.Layers)
        {
            var kind = layer.KeyIndex("kind");
            var tunnel = layer.KeyIndex("is_tunnel");
            var adminLevel = layer.KeyIndex("admin_level");
            foreach (var feature in layer.Features)
            {
                if (feature.Kind is VectorGeometryKind.Point or VectorGeometryKind.Unknown) continue;
                var what = feature.TryGet(kind, out var value) ? value.ToString() : "";
                var paint = PaintOf(layer.Name, what, feature.Kind == VectorGeometryKind.Polygon,
                    feature.TryGet(tunnel, out var t) && t.AsNumber is > 0,
                    feature.TryGet(adminLevel, out var level) ? level.AsNumber : null);
                if (paint is { } p) paints.Add(p, feature.Parts, tolerance);
            }
            paints.Labels.AddRange(MapLabelReader.Read(layer, nameKey));
        }
        return paints;
    }

    /// <summary>The paint of a feature by its layer and kind, or null for one the map leaves out.</summary>
    private static MapPaint? PaintOf(string layer, string kind, bool area, bool tunnel, double? adminLevel)
    {
        MapPaint? paint = layer switch
        {
            "earth" => area ? MapPaint.Land : null,
            "water" => area ? MapPaint.Water : kind == "river" ? MapPaint.River : MapPaint.Stream,
            "buildings" => area ? MapPaint.Building : null,
            "landuse" or "landcover" or "natural" => area ? AreaOf(kind) : null,
            "roads" or "transit" => area ? null : kind switch
            {
                "highway" => MapPaint.Highway,
                "major_road" => MapPaint.RoadMajor,
                "path" => MapPaint.Path,
                "rail" => MapPaint.Rail,
                "ferry" => MapPaint.Ferry,
                _ => layer == "roads" ? MapPaint.RoadMinor : null,
            },
            "boundaries" => area ? null
                : kind == "country" || adminLevel is <= 2 ? MapPaint.CountryBorder
                : kind == "region" || adminLevel is <= 4 ? MapPaint.RegionBorder : null,
            _ => null,
        };
        // Roads and railways under ground share one faint paint.
        return tunnel && paint is MapPaint.Highway or MapPaint.RoadMajor or MapPaint.RoadMinor or MapPaint.Path or MapPaint.Rail
            ? MapPaint.Tunnel : paint;
    }

    private static MapPaint? AreaOf(string kind) => kind switch
    {
        "farmland" or "farmyard" or "orchard" or "vineyard" or "allotments" => MapPaint.Farmland,
        "grass" or "grassland" or "meadow" or "park" or "garden" or "golf_course" or "pitch"
            or "cemetery" or "scrub" or "heath" or "village_green" or "recreation_ground" => MapPaint.Grass,
        "forest" or "wood" or "nature_reserve" => MapPaint.Forest,
        "urban_area" or "residential" or "industrial" or "commercial" or "retail"
            or "school" or "university" or "college" or "hospital" or "military" => MapPaint.Urban,
        "sand" or "beach" or "barren" or "bare_rock" or "scree" => MapPaint.Sand,
        "glacier" => MapPaint.Ice,
        "wetland" or "water" => MapPaint.Water,
        _ => null,
    };
}
