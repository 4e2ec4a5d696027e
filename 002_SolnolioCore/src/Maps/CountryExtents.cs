using Solnolio.Core.Places.Packs;

namespace Solnolio.Core.Maps;

/// <summary>Where a country lies on the map, from the boundary maps built into the program.</summary>
public static class CountryExtents
{
    private static readonly Lazy<IReadOnlyDictionary<string, IReadOnlyList<BoundarySet>>> Boundaries =
        new(PlaceBoundaries.ReadBuiltIn);

    /// <summary>
    /// The rectangle around every division the built-in boundary maps hold for the country; null
    /// for a country without one.
    /// </summary>
    public static WorldRect? Find(string? country) =>
        country is not null && Boundaries.Value.TryGetValue(country, out var sets)
            ? WorldRect.Around(sets.SelectMany(s => s.Areas.Values).SelectMany(a => a.Polygons)
                .SelectMany(p => p).SelectMany(r => r).Select(WebMercator.ToWorld))
            : null;
}
