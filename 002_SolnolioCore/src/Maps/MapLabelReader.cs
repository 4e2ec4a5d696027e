namespace Solnolio.Core.Maps;

/// <summary>
///     Turns the label layers of a <see cref="VectorTileLayer" /> into <see cref="MapLabel" />s.
/// </summary>
public static class MapLabelReader
{
    /// <summary>
    ///     The name property to read for a language. Protomaps publishes
    ///     <c>name</c> for the local, un-transliterated name and one
    ///     <c>name:&lt;language&gt;</c> per supported language, so the language
    ///     ends up in the key. No language reads the base <c>name</c> itself.
    /// </summary>
    public static string NameKey(string? language)
    {
        // Only the primary subtag counts, so "en-GB" and "en_US" both read "name:en". Null or
        // empty falls back to the local name.
        var code = (language ?? "").Split('-', '_')[0].ToLowerInvariant();
        // The three Norwegian codes share one key, and Chinese maps to its simplified script key.
        // Every other code is used as given.
        return code switch
        {
            "" => "name",
            "nb" or "nn" or "no" => "name:no",
            "zh" => "name:zh-Hans",
            _ => $"name:{code}"
        };
    }

    /// <summary>
    ///     The labels in a decoded tile's label layers. Lines and areas are not
    ///     text and are skipped; so is a feature with no name at all.
    /// </summary>
    public static IEnumerable<MapLabel> Read(VectorTileLayer layer, string nameKey)
    {
        // Other layers such as roads and buildings carry no labels here. They yield nothing
        // instead of throwing.
        if (layer.Name != "places" && layer.Name != "water" && layer.Name != "earth")
            yield break;

        var kind = layer.KeyIndex("kind");
        var kindDetail = layer.KeyIndex("kind_detail");
        var localName = layer.KeyIndex("name");
        var languageName = layer.KeyIndex(nameKey);
        var minZoom = layer.KeyIndex("min_zoom");
        var sortKey = layer.KeyIndex("sort_key");

        foreach (var feature in layer.Features)
        {
            // A point's first part holds its position. A point with no parts has no place to draw
            // at.
            if (feature.Kind != VectorGeometryKind.Point || feature.Parts.Count == 0)
                continue;

            // Fall back to the local name when the feature has no name in the chosen language. An
            // empty string counts as missing.
            var text = Text(feature, languageName) ?? Text(feature, localName);
            // kind_detail is read through ToString instead of Text. This lets a non-text value
            // still match, as long as its string form matches.
            var featureKind = feature.TryGet(kind, out var kindValue) ? kindValue.Text : null;
            var detail = feature.TryGet(kindDetail, out var detailValue) ? detailValue.ToString() : null;
            // A feature with a name but a kind outside the labelled set is skipped too.
            if (text == null || KindOf(layer.Name, featureKind, detail) is not { } labelKind)
                continue;

            yield return new MapLabel(
                text,
                labelKind,
                feature.TryGet(minZoom, out var zoom) && zoom.AsNumber is { } zoomValue
                    ? zoomValue
                    : DefaultMinZoom(labelKind),
                feature.TryGet(sortKey, out var rank) && rank.AsNumber is { } rankValue
                    ? (long)rankValue
                    : DefaultRank(labelKind, featureKind),
                feature.Parts[0][0],
                feature.Parts[0][1]);
        }
    }

    /// <summary>
    ///     What a Protomaps feature is, in the small set of kinds the game
    ///     labels. Anything else – a park, a beach, an airport – is ignored
    ///     rather than guessed at.
    /// </summary>
    public static MapLabelKind? KindOf(string layer, string? kind, string? detail) =>
        layer switch
        {
            "places" => kind switch
            {
                "country" => MapLabelKind.Country,
                "region" => MapLabelKind.Region,
                "locality" => detail switch
                {
                    "city" => MapLabelKind.City,
                    "town" => MapLabelKind.Town,
                    "village" => MapLabelKind.Village,
                    _ => MapLabelKind.Hamlet
                },
                "macrohood" or "neighbourhood" => MapLabelKind.Neighbourhood,
                _ => null
            },
            "water" => MapLabelKind.Water,
            "earth" => kind == "island" ? MapLabelKind.Island : null,
            _ => null
        };

    /// <summary>
    ///     A feature's non-empty text under a key, or null.
    /// </summary>
    static string? Text(VectorTileFeature feature, int key) =>
        feature.TryGet(key, out var value) && value.Text is { Length: > 0 } text ? text : null;

    /// <summary>
    ///     Protomaps sets <c>min_zoom</c> on most features and not on all of
    ///     them; when it is missing, an island waits until zoom 12 and
    ///     everything else shows from zoom 10.
    /// </summary>
    static double DefaultMinZoom(MapLabelKind kind) =>
        kind == MapLabelKind.Island ? 12 : 10;

    /// <summary>
    ///     Lower sorts first. Seas and oceans come ahead of everything, other
    ///     water next and all else after; <c>sort_key</c>, where a feature has
    ///     one, is used instead.
    /// </summary>
    static long DefaultRank(MapLabelKind label, string? kind) =>
        label == MapLabelKind.Water
            ? kind is "sea" or "ocean" ? -1_500_000 : 0
            : 500_000;
}
