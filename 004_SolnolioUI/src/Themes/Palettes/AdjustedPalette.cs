/*
 * Builds a resource dictionary that mirrors a palette's theme dictionaries, with each solid brush
 * recolored by dimming and then by contrast for its variant. Theme providers that are not resource
 * dictionaries pass through unchanged. When dimming is nonzero, the variant's neutral colors are
 * dimmed and added only under keys the adjusted dictionary lacks.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Styling;
using Solnolio.UI.Services;

namespace Solnolio.UI.Themes.Palettes;

/// <summary>
/// Per-variant view of a palette. Contrast and dimming shift every solid
/// brush of each variant. While dimming is active, the Fluent neutral colors
/// are also dimmed and added wherever the palette does not define them.
/// </summary>
public sealed class AdjustedPalette : ResourceDictionary
{
    public AdjustedPalette(
        ResourceDictionary palette,
        int contrast,
        int dimming,
        IReadOnlyDictionary<ThemeVariant, Dictionary<string, Color>> fluentNeutrals)
    {
        foreach (var (variant, provider) in palette.ThemeDictionaries)
        {
            if (provider is not ResourceDictionary dict)
            {
                // Adjusted needs a ResourceDictionary to list keys, so any other provider is kept
                // as is.
                ThemeDictionaries[variant] = provider;
                continue;
            }

            var result = Adjusted(dict, variant, contrast, dimming);
            if (dimming != 0 && fluentNeutrals.TryGetValue(variant, out var extra))
            {
                foreach (var (key, color) in extra)
                {
                    // TryAdd leaves palette-defined keys untouched, so neutrals only fill gaps.
                    result.TryAdd(key, new SolidColorBrush(
                        ThemeDimming.Dim(color, variant == ThemeVariant.Light, dimming)));
                }
            }

            ThemeDictionaries[variant] = result;
        }
    }

    private static ResourceDictionary Adjusted(
        ResourceDictionary source, ThemeVariant variant, int contrast, int dimming)
    {
        var values = new Dictionary<string, object>();
        foreach (var key in source.Keys.OfType<string>())
        {
            if (source.TryGetResource(key, variant, out var value))
            {
                values[key] = value;
            }
        }
        // Only solid brushes enter the color map, dimmed first and then contrast-adjusted, so
        // every other value is copied below unchanged.
        var colors = ThemeContrast.Adjust(
            ThemeDimming.Adjust(values
                .Where(v => v.Value is ISolidColorBrush)
                .ToDictionary(v => v.Key, v => ((ISolidColorBrush)v.Value).Color), dimming), contrast);
        // A new dictionary is filled so the source palette stays unmodified.
        var result = new ResourceDictionary();
        foreach (var (key, value) in values)
        {
            result[key] = colors.TryGetValue(key, out var color)
                ? new SolidColorBrush(color)
                : value;
        }
        return result;
    }
}
