using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Settings;
using Solnolio.UI.Themes.Corners;
using Solnolio.UI.Themes.Depth;
using Solnolio.UI.Themes.Palettes;
using Avalonia;
using Avalonia.Media;
using Avalonia.Themes.Fluent;
using Avalonia.Controls;
using Avalonia.Styling;

namespace Solnolio.UI.Services;

/// <summary>
/// Switches the look of the app by swapping its resource dictionaries.
///
/// Three kinds of dictionary are at play at once &#8212; the color palette, the corner treatment and the
/// depth treatment &#8212; and each one owns a disjoint set of keys. So any mix of them composes
/// without one replacement losing the other's resources. The fonts are plain resources,
/// set on the application, including Fluent's own font key.
///
/// Loaded dictionaries are cached, so switching back is instant and builds nothing again.
/// </summary>
public sealed class AppearanceService
{
    /// <summary>Already-loaded dictionaries, keyed by kind and name.</summary>
    readonly Dictionary<string, ResourceDictionary> _cache = [];

    /// <summary>Maps each Fluent resource key to its true (R = G = B) neutral, per variant.</summary>
    Dictionary<ThemeVariant, Dictionary<string, Color>>? _fluentNeutrals;

    /// <summary>
    /// Applies <paramref name="settings"/> to the running application.
    /// </summary>
    public void Apply(AppearanceSettings settings)
    {
        // With no running application, such as in a designer or a test, nothing is applied and
        // nothing is cached.
        if (Avalonia.Application.Current is not { } application)
        {
            return;
        }

        // An unknown or empty setting resolves to the first theme, "system", whose Default variant
        // follows the operating system.
        application.RequestedThemeVariant = AppearanceCatalog.Theme(settings.Theme).Id switch
        {
            "light" => ThemeVariant.Light,
            "dark" => ThemeVariant.Dark,
            _ => ThemeVariant.Default,
        };

        var merged = application.Resources.MergedDictionaries;

        // The key is built from the resolved catalog Id, so an unknown setting caches under the
        // first option's key, e.g. "corners:soft", rather than under its own stray value.
        Use(merged, Cached($"corners:{AppearanceCatalog.Corner(settings.Corners).Id}", id => id switch
        {
            "square" => new SquareCorners(),
            "round" => new RoundCorners(),
            _ => new SoftCorners(),
        }));

        Use(merged, Cached($"depth:{AppearanceCatalog.Depth(settings.Depth).Id}", id => id switch
        {
            "lines" => new LinesDepth(),
            _ => new ShadowsDepth(),
        }));

        // Resolved once so the plain and adjusted cache keys name the same palette.
        var colorsId = AppearanceCatalog.Color(settings.Colors).Id;
        var palette = Cached($"colors:{colorsId}", id => id switch
        {
            "lichen" => new LichenPalette(),
            "graphite" => new GraphitePalette(),
            "parchment" => new ParchmentPalette(),
            _ => new FjordPalette(),
        });
        // FluentTheme is the only main theme; its neutrals feed the dimming applied below.
        var fluent = application.Styles.OfType<FluentTheme>().FirstOrDefault();

        var contrast = ThemeContrast.Normalize(settings.Contrast);
        var dimming = ThemeDimming.Normalize(settings.Dimming);
        // With both at zero the shared cached palette is used as is, and no neutral table is ever
        // built.
        if (contrast != 0 || dimming != 0)
        {
            // The adjustment is cached per palette, contrast and dimming.
            var original = palette;
            // The key is e.g. "adjusted:lichen/1/2", so each mix is built once; the factory
            // ignores the id Cached passes it. The neutral table is read from Fluent once and kept
            // for the service's lifetime.
            palette = Cached($"adjusted:{colorsId}/{contrast}/{dimming}",
                _ => new AdjustedPalette(
                    original, contrast, dimming,
                    // Dimming actively uses the neutral table; contrast-only doesn't.
                    dimming != 0
                        ? _fluentNeutrals ??= FluentNeutrals(fluent)
                        : new Dictionary<ThemeVariant, Dictionary<string, Color>>()));
        }

        // The palette goes in before the accent step, which reads the accent from this same
        // dictionary.
        Use(merged, palette);

        UseFluentAccent(fluent, palette);

        var text = AppearanceCatalog.TextFont(settings.TextFont).Family ?? Avalonia.Media.FontFamily.Default;
        // A heading of "same-as-text" has no Family and follows the body font, including the app's
        // default.
        var heading = AppearanceCatalog.HeadingFont(settings.HeadingFont).Family ?? text;
        application.Resources["Solnolio.Font.Body"] = text;
        application.Resources["Solnolio.Font.Heading"] = heading;

        // Fluent's own font key, so controls that read it get the body font too.
        application.Resources["ContentControlThemeFontFamily"] = text;
    }

    /// <summary>
    /// Copies the palette's accent into Fluent's own palettes so Fluent-drawn controls match. A
    /// variant is skipped when it has no theme dictionary, no accent, or the accent isn't a solid
    /// brush.
    /// </summary>
    static void UseFluentAccent(FluentTheme? fluent, ResourceDictionary palette)
    {
        if (fluent is null) return;
        foreach (var variant in new[] { ThemeVariant.Light, ThemeVariant.Dark })
        {
            if (!palette.ThemeDictionaries.TryGetValue(variant, out var themePalette)) continue;
            if (!themePalette.TryGetResource("Solnolio.Brush.Accent", variant, out var brush)) continue;
            if (brush is not ISolidColorBrush solid) continue;
            if (!fluent.Palettes.TryGetValue(variant, out var colors)) continue;
            colors.Accent = solid.Color;
        }
    }

    /// <summary>
    /// Collects, per variant, Fluent's keys whose brushes are opaque and have R = G = B. Fluent's
    /// Default dictionary is read as Light. Without FluentTheme every variant is missing from the
    /// result.
    /// </summary>
    static Dictionary<ThemeVariant, Dictionary<string, Color>> FluentNeutrals(FluentTheme? fluent)
    {
        var result = new Dictionary<ThemeVariant, Dictionary<string, Color>>();
        if (fluent is null) return result;
        foreach (var variant in new[] { ThemeVariant.Light, ThemeVariant.Dark })
        {
            var map = new Dictionary<string, Color>();
            foreach (var key in fluent.Resources.ThemeDictionaries
                         .Where(d => d.Key == variant || (variant == ThemeVariant.Light && d.Key == ThemeVariant.Default))
                         .SelectMany(d => d.Value is ResourceDictionary rd
                             ? rd.Keys.OfType<string>()
                             : Array.Empty<string>()))
            {
                if (!fluent.TryGetResource(key, variant, out var resource)) continue;
                // Translucent brushes are left out, as are colored ones in the next check.
                if (resource is not ISolidColorBrush brush || brush.Opacity != 1) continue;
                if (brush.Color.R != brush.Color.G || brush.Color.G != brush.Color.B) continue;
                map[key] = brush.Color;
            }
            result[variant] = map;
        }
        return result;
    }

    /// <summary>Drops any earlier copy of the same <paramref name="dictionary"/>'s kind, then adds it.</summary>
    static void Use(IList<IResourceProvider> merged, ResourceDictionary dictionary)
    {
        // Kind is the type's namespace, so each dictionary kind must live in its own namespace;
        // one sharing a namespace with another kind would displace it.
        var kind = Kind(dictionary);
        for (var i = 0; i < merged.Count; i++)
        {
            // Already present as this same instance, so nothing changes.
            if (ReferenceEquals(merged[i], dictionary))
            {
                return;
            }

            if (Kind(merged[i]) == kind)
            {
                // Replaced in place, so its position, and with it the lookup order among merged
                // dictionaries, stays the same.
                merged[i] = dictionary;
                return;
            }
        }

        // First time this kind is applied: appended at the end.
        merged.Add(dictionary);
    }

    /// <summary>The namespace of a dictionary's type is the kind of dictionary it is.</summary>
    static string? Kind(IResourceProvider provider) => provider.GetType().Namespace;

    /// <summary>
    /// Entries are never evicted. The factory gets the text after the first colon, e.g.
    /// "corners:round" gives "round".
    /// </summary>
    ResourceDictionary Cached(string key, Func<string, ResourceDictionary> create)
    {
        if (!_cache.TryGetValue(key, out var dictionary))
        {
            dictionary = create(key[(key.IndexOf(':') + 1)..]);
            _cache[key] = dictionary;
        }

        return dictionary;
    }
}
