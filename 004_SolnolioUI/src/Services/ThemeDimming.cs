using Avalonia.Media;

namespace Solnolio.UI.Services;

/// <summary>
/// Dims a scheme's curated colours: on a light surface the colours darken, on a dark
/// one they lighten, and text stays readable on the fills it sits on.
/// </summary>
public static class ThemeDimming
{
    /// <summary>Levels run 0 (off) to 5; anything else is a stale save or hand edit.</summary>
    public static int Normalize(int level) => Math.Clamp(level, 0, 5);

    /// <summary>
    /// Every opaque role, the surface included, is dimmed in its own hue; which way
    /// depends on whether the surface is light. Then per pairing: a text colour keeps
    /// at least the legibility minimum with the fills it sits on.
    /// </summary>
    public static Dictionary<string, Color> Adjust(
        IReadOnlyDictionary<string, Color> colors, int level)
    {
        level = Normalize(level);
        var adjusted = new Dictionary<string, Color>(colors);
        if (level == 0 || !colors.TryGetValue("Solnolio.Brush.Surface", out var surface))
        {
            return adjusted;
        }
        // A surface at Oklab lightness 0.5 or above counts as light and makes everything darken.
        var light = ThemeContrast.Oklab.FromColor(surface).L >= 0.5;
        foreach (var (key, color) in colors)
        {
            if (color.A == 255)
            {
                // Translucent roles are left as they are, since they are washes over whatever lies
                // beneath.
                adjusted[key] = Dim(color, light, level);
            }
        }
        // Text colours then keep their ratio with the fills they sit on, up to the
        // legibility minimum.
        foreach (var (text, fills) in ThemeContrast.TextPairs)
        {
            ThemeContrast.KeepReadable("Solnolio.Brush." + text,
                fills.Select(k => "Solnolio.Brush." + k),
                colors, adjusted, keepContrast: false);
        }
        return adjusted;
    }

    /// <summary>
    /// The same hue at another lightness, alpha kept. With light = true the colour
    /// darkens by 2.5% of its lightness per level; with light = false it lightens by
    /// 3% of its remaining distance to white per level.
    /// </summary>
    public static Color Dim(Color color, bool light, int level)
    {
        level = Normalize(level);
        if (level == 0)
        {
            return color;
        }
        var lab = ThemeContrast.Oklab.FromColor(color);
        var lightness = light
            ? lab.L * (1 - 0.025 * level)
            : lab.L + 0.03 * level * (1 - lab.L);
        var dimmed = lab.WithLightness(lightness).ToColor();
        // The alpha byte is copied back because ToColor always produces opaque colours.
        return Color.FromArgb(color.A, dimmed.R, dimmed.G, dimmed.B);
    }
}
