using Avalonia.Media;

namespace Solnolio.UI.Services;

/// <summary>
/// Maps the curated colours through the settings' contrast slider. Every colour moves
/// away from the surface's lightness, further at higher levels. Text then keeps the
/// ratio it originally struck with its fills at positive levels, and at least the
/// legibility minimum at negative ones.
/// </summary>
public static class ThemeContrast
{
    // What text is actually set against: the surfaces, and the report's own FILL
    // colours where text shares one (clan and onset tags, range and lifespan lines).
    // Text on a transport tint it never touches, and text on its own role's fill
    // (TextMuted and an accent pill, the account pill) is paired against the page, not
    // against itself — either is ratio 1.
    private static readonly string[] Fills =
    [
        "Background", "Surface", "SurfaceHover", "AccentSoft", "DirectLine",
        "HistoryNational", "HistoryGlobal", "WarningSoft", "DangerSoft",
        "FanQuarter1", "FanQuarter2", "FanQuarter3", "FanQuarter4",
    ];

    private static readonly string[] Page = ["Background", "Surface", "SurfaceHover"];

    /// <summary>Text role → the fill roles its original value had to read against at minimum.</summary>
    public static IReadOnlyList<(string Text, string[] Fills)> TextPairs { get; } =
    [
        ("Text", Fills),
        ("TextMuted", Fills),
        ("Accent", [.. Page, "AccentSoft", "DirectLine"]),
        ("Warning", [.. Page, "WarningSoft"]),
        ("Danger", [.. Page, "DangerSoft"]),
        ("ScoreLow", Page),
        ("ScoreMid", Page),
        ("ScoreHigh", Page),
        ("HistoryNationalEdge", ["Surface", "HistoryNational"]),
        ("HistoryGlobalEdge", ["Surface", "HistoryGlobal"]),
        ("SexMaleText", ["SexMale"]),
        ("SexFemaleText", ["SexFemale"]),
        ("SexUnknownText", ["SexUnknown"]),
        ("OnAccent", ["Accent"]),
    ];

    /// <summary>The slider level, clamped to -2..4 — shared by the settings UI and the chart colours.</summary>
    public static int Normalize(int level) => Math.Clamp(level, -2, 4);

    public static Dictionary<string, Color> Adjust(
        IReadOnlyDictionary<string, Color> colors, int level)
    {
        level = Normalize(level);
        var adjusted = new Dictionary<string, Color>(colors);
        // Only the Surface entry anchors every move; a scheme without it, or level 0, comes back
        // as an unchanged copy so callers always own the result.
        if (level == 0 || !colors.TryGetValue("Solnolio.Brush.Surface", out var surface))
        {
            return adjusted;
        }

        // The exponent grows 0.15 per level: level 4 gives 1.6, level -2 gives 0.7, so negative
        // levels pull colours back towards the surface.
        var factor = 1.0 + 0.15 * level;
        // Surface lightness is read from the original map, so each colour moves relative to the
        // same point even though Surface itself moves too.
        var surfaceL = Oklab.FromColor(surface).L;
        foreach (var (key, color) in colors)
        {
            adjusted[key] = Move(color, surfaceL, factor);
        }

        // Each text colour then keeps its ratio with the fills it sits on: the full
        // original ratio at positive levels, otherwise at most the legibility minimum.
        foreach (var (text, fills) in TextPairs)
        {
            KeepReadable("Solnolio.Brush." + text, fills.Select(k => "Solnolio.Brush." + k),
                colors, adjusted, keepContrast: level > 0);
        }
        return adjusted;
    }

    public static double Ratio(Color a, Color b)
    {
        var (x, y) = (RelativeLuminance(a), RelativeLuminance(b));
        return (Math.Max(x, y) + 0.05) / (Math.Min(x, y) + 0.05);
    }

    /// <summary>
    /// Within the span available between the current lightness and its limit, away
    /// from the surface: equal steps of the lightness growth that already happens on a
    /// dark surface. Only opaque colours get lighter or darker; a translucent one is a
    /// wash over whatever is beneath it.
    /// </summary>
    private static Color Move(Color color, double surfaceL, double exponent)
    {
        if (color.A != 255)
        {
            return color;
        }
        var lab = Oklab.FromColor(color);
        // The span is the room left on the colour's side of the surface: up to white when it is at
        // least as light, down to black otherwise.
        var span = lab.L >= surfaceL ? 1 - surfaceL : surfaceL;
        if (span < 1e-6)
        {
            // Already at the limit in the intended direction, so there is nowhere to
            // go: pushing on would oppose the slider on a near-extreme colour.
            return color;
        }
        var along = Math.Clamp(Math.Abs(lab.L - surfaceL) / span, 0, 1);
        // Easing curve: with along 0.5 and exponent 1.6, amount is 1 - 0.5^1.6 ≈ 0.67, so the
        // colour moves further out; at exponent 1 it stays put.
        var amount = 1 - Math.Pow(1 - along, exponent);
        var moved = surfaceL + Math.Sign(lab.L - surfaceL) * amount * span;
        // A move too small to register returns the original colour, avoiding an Oklab round trip
        // that could nudge its bytes.
        return Math.Abs(moved - lab.L) < 1e-9 ? color : lab.WithLightness(moved).ToColor();
    }

    private static double Needed(Color text, Color background, bool keepContrast)
    {
        var ratio = Ratio(text, background);
        // 4.5 is the legibility minimum; at non-positive levels a pair that started below it need
        // only match its own original ratio.
        return keepContrast ? ratio : Math.Min(4.5, ratio);
    }

    internal static void KeepReadable(
        string text, IEnumerable<string> on,
        IReadOnlyDictionary<string, Color> original,
        Dictionary<string, Color> adjusted, bool keepContrast)
    {
        // Translucent text, or a role the original scheme lacks, is left alone because its
        // backdrop cannot be judged.
        if (!adjusted.TryGetValue(text, out var color)
            || color.A != 255
            || !original.TryGetValue(text, out var originalText))
        {
            return;
        }
        // Each requirement is taken from the original text against the original fill, so the
        // target does not drift with the adjusted colours.
        var needs = on.Where(key => original.ContainsKey(key) && adjusted.ContainsKey(key)
                && adjusted[key].A == 255)
            .Select(key => (key, ratio: Needed(originalText, original[key], keepContrast)))
            .ToList();
        if (needs.All(n => Ratio(color, adjusted[n.key]) >= n.ratio))
        {
            return;
        }
        // Push away from the first backdrop that falls short: towards black where the
        // text is the darker of the two, towards white otherwise.
        var anchor = adjusted[needs.First(n => Ratio(color, adjusted[n.key]) < n.ratio).key];
        // Ties go dark, so text equal in luminance to its backdrop is pushed towards black.
        var useDark = RelativeLuminance(color) <= RelativeLuminance(anchor);
        color = Closest(color, useDark ? 0 : 1,
            candidate => needs.All(n => Ratio(candidate, adjusted[n.key]) >= n.ratio));
        adjusted[text] = color;
        // Closest may return the extreme when no lightness satisfies every fill at once; the
        // remaining shortfalls are settled by moving those fills.
        foreach (var (key, ratio) in needs)
        {
            if (Ratio(color, adjusted[key]) < ratio)
            {
                // Where the text alone could not get there, the backdrop moves back
                // towards its original lightness just far enough.
                var towards = Oklab.FromColor(original[key]).L;
                // Only a fill that still falls short moves, and only until this text passes again;
                // another text role checked later may still move the same fill.
                adjusted[key] = Closest(adjusted[key], towards, candidate =>
                    Ratio(color, candidate) >= ratio);
            }
        }
    }

    /// <summary>
    /// The candidate on the line from the colour's own lightness to the target that
    /// still passes and lies closest to the colour — bisected, in the role's own hue.
    /// If even the extreme falls short, that extreme.
    /// </summary>
    private static Color Closest(Color color, double target, Func<Color, bool> passes)
    {
        var origin = Oklab.FromColor(color);
        var extreme = origin.WithLightness(target).ToColor();
        // The target lightness itself failing means no point between passes, so the extreme is the
        // best on offer.
        if (!passes(extreme))
        {
            return extreme;
        }
        var failing = origin.L;
        var holding = target;
        // 24 halvings narrow the lightness interval to under one part in sixteen million, well
        // below one byte step.
        for (var step = 0; step < 24; step++)
        {
            var between = (failing + holding) / 2;
            if (passes(origin.WithLightness(between).ToColor()))
            {
                holding = between;
            }
            else
            {
                failing = between;
            }
        }
        return origin.WithLightness(holding).ToColor();
    }

    private static double RelativeLuminance(Color c)
        => 0.2126 * Linear(c.R) + 0.7152 * Linear(c.G) + 0.0722 * Linear(c.B);

    private static double Linear(byte channel)
    {
        var s = channel / 255.0;
        // Standard sRGB decoding: the linear segment below 0.04045, the 2.4 power curve above.
        return s <= 0.04045 ? s / 12.92 : Math.Pow((s + 0.055) / 1.055, 2.4);
    }

    private static double Encode(double linear)
        => linear <= 0.0031308 ? linear * 12.92 : 1.055 * Math.Pow(linear, 1 / 2.4) - 0.055;

    /// <summary>
    /// Oklab (Ottosson 2020): a perceptual colour space, so an equal lightness step is
    /// an equal perceived change. Lightness L and the hue-plane coordinates A and B.
    /// </summary>
    internal readonly record struct Oklab(double L, double A, double B)
    {
        public static Oklab FromColor(Color c)
        {
            var (r, g, b) = (Linear(c.R), Linear(c.G), Linear(c.B));
            var long3 = Math.Cbrt(0.4122214708 * r + 0.5363325363 * g + 0.0514459929 * b);
            var medium = Math.Cbrt(0.2119034982 * r + 0.6806995451 * g + 0.1073969566 * b);
            var short3 = Math.Cbrt(0.0883024619 * r + 0.2817188376 * g + 0.6299787005 * b);
            return new Oklab(
                0.2104542553 * long3 + 0.7936177850 * medium - 0.0040720468 * short3,
                1.9779984951 * long3 - 2.4285922050 * medium + 0.4505937099 * short3,
                0.0259040371 * long3 + 0.7827717662 * medium - 0.8086757660 * short3);
        }

        /// <summary>
        /// The same hue at another lightness. A colour whose extremes are not sRGB is
        /// walked towards grey until they are; the walk keeps the lightness asked for,
        /// because that is what the slider asked for.
        /// </summary>
        public Oklab WithLightness(double lightness)
        {
            // Clamping keeps pure black and white reachable even when an earlier step overshoots.
            lightness = Math.Clamp(lightness, 0, 1);
            var scaled = this with { L = lightness };
            if (scaled.InGamut())
            {
                return scaled;
            }
            var (low, high) = (0.0, 1.0);
            // Bisection on chroma scale: low stays in gamut, so twenty steps find the most
            // saturated in-gamut version at that lightness.
            for (var step = 0; step < 20; step++)
            {
                var mid = (low + high) / 2;
                var candidate = new Oklab(lightness, A * mid, B * mid);
                if (candidate.InGamut())
                {
                    low = mid;
                }
                else
                {
                    high = mid;
                }
            }
            return new Oklab(lightness, A * low, B * low);
        }

        public Color ToColor()
        {
            byte Byte(double linear)
            {
                // Linear values are clamped before encoding because the power curve is undefined
                // for negatives.
                var encoded = Encode(Math.Clamp(linear, 0, 1));
                return (byte)Math.Round(Math.Clamp(encoded, 0, 1) * 255);
            }
            var (r, g, b) = ToLinear();
            return Color.FromRgb(Byte(r), Byte(g), Byte(b));
        }

        private bool InGamut()
        {
            var (r, g, b) = ToLinear();
            // The 1e-4 tolerance absorbs rounding in the matrices so white and black themselves
            // count as in gamut.
            return r is >= -1e-4 and <= 1 + 1e-4
                && g is >= -1e-4 and <= 1 + 1e-4
                && b is >= -1e-4 and <= 1 + 1e-4;
        }

        private (double R, double G, double B) ToLinear()
        {
            static double Cube(double x) => x * x * x;
            var long3 = Cube(L + 0.3963377774 * A + 0.2158037573 * B);
            var medium = Cube(L - 0.1055613458 * A - 0.0638541728 * B);
            var short3 = Cube(L - 0.0894841775 * A - 1.2914855480 * B);
            return (
                4.0767416621 * long3 - 3.3077115913 * medium + 0.2309699292 * short3,
                -1.2684380046 * long3 + 2.6097574011 * medium - 0.3413193965 * short3,
                -0.0041960863 * long3 - 0.7034186147 * medium + 1.7076147010 * short3);
        }
    }
}
