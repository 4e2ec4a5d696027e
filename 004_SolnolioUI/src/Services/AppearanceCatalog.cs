using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Localization;
using Avalonia.Media;

namespace Solnolio.UI.Services;

/// <summary>
/// One selectable appearance choice.
/// </summary>
/// <param name="Id">The value stored in settings and used to find the resource dictionary and the translated label.</param>
public record AppearanceOption(string Id, string Name, string Description = "")
{
    /// <summary>
    /// Redeclared get-only, so a `with` expression can't change the Id that settings and lookups
    /// rely on.
    /// </summary>
    public string Id { get; } = Id;
}

/// <summary>
/// A color theme, previewed by its swatches.
/// </summary>
/// <param name="DarkSwatches">Four colors: background, panel, accent, text.</param>
public sealed record ColorOption(string Id, string Name, string Description, IBrush[] LightSwatches, IBrush[] DarkSwatches)
    : AppearanceOption(Id, Name, Description);

/// <summary>
/// A font choice, previewed in the face itself.
/// </summary>
/// <param name="Family">The bundled face, or <c>null</c> for the app's own font.</param>
public sealed record FontOption(string Id, string Name, string Description, FontFamily? Family) : AppearanceOption(Id, Name, Description)
{
    /// <summary>
    /// Redeclared get-only, like Id; null still means the app's own font, and PreviewFamily covers
    /// that case.
    /// </summary>
    public FontFamily? Family { get; } = Family;

    /// <summary>Whatever to show the face with, falling back to the app's own font.</summary>
    public FontFamily PreviewFamily => Family ?? Avalonia.Media.FontFamily.Default;
}

/// <summary>
/// Every appearance the pickers offer, and the resource dictionary behind each one.
///
/// The theme is the whole look picked at once &#8212; a color theme plus the corner and depth
/// treatments that go with it. Fonts stand apart; they are readability, not personality.
/// </summary>
public static class AppearanceCatalog
{
    /// <summary>Where light, dark and system theming comes from.</summary>
    public static IReadOnlyList<AppearanceOption> Themes { get; } =
    [
        new("system", Texts.Appearance.ThemeSystem),
        new("light", Texts.Appearance.ThemeLight),
        new("dark", Texts.Appearance.ThemeDark),
    ];

    /// <summary>The selectable color themes. The first one is the shipped default.</summary>
    public static IReadOnlyList<ColorOption> Colors { get; } =
    [
        new("fjord", Texts.Appearance.Fjord, Texts.Appearance.FjordDescription,
            Swatches("#EEF1F4", "#FFFFFF", "#3D5F80", "#1C2530"),
            Swatches("#12171D", "#1A2129", "#8FB0CF", "#E4E9EE")),
        new("lichen", Texts.Appearance.Lichen, Texts.Appearance.LichenDescription,
            Swatches("#ECEEE8", "#FAFBF8", "#52705A", "#22261F"),
            Swatches("#141613", "#1C1F1A", "#9DBC9F", "#E5E8E0")),
        new("graphite", Texts.Appearance.Graphite, Texts.Appearance.GraphiteDescription,
            Swatches("#F3F3F4", "#FFFFFF", "#6A5876", "#18181B"),
            Swatches("#111113", "#18181B", "#B9A5C6", "#ECECEE")),
        new("parchment", Texts.Appearance.Parchment, Texts.Appearance.ParchmentDescription,
            Swatches("#E0DBD3", "#F5F3F0", "#8F4A22", "#4A4139"),
            Swatches("#1A1714", "#221E1A", "#DC9A68", "#EAE2D7")),
    ];

    /// <summary>The corner treatments, radii only &#8212; which also decides how round a pill reads.</summary>
    public static IReadOnlyList<AppearanceOption> Corners { get; } =
    [
        new("soft", Texts.Appearance.CornersSoft),
        new("square", Texts.Appearance.CornersSquare),
        new("round", Texts.Appearance.CornersRound),
    ];

    /// <summary>How panels are told apart: a shadow, or a border.</summary>
    public static IReadOnlyList<AppearanceOption> Depths { get; } =
    [
        new("shadows", Texts.Appearance.DepthShadows),
        new("lines", Texts.Appearance.DepthLines),
    ];

    /// <summary>The body typefaces.</summary>
    public static IReadOnlyList<FontOption> TextFonts { get; } =
    [
        new("inter", "Inter", Texts.Appearance.InterDescription, new FontFamily("fonts:Inter#Inter")),
        new("noto-sans", "Noto Sans", Texts.Appearance.NotoSansDescription, Bundled("NotoSans", "Noto Sans")),
        new("source-sans-3", "Source Sans 3", Texts.Appearance.SourceSansDescription, Bundled("SourceSans3", "Source Sans 3")),
        new("ibm-plex-sans", "IBM Plex Sans", Texts.Appearance.PlexSansDescription, Bundled("IBMPlexSans", "IBM Plex Sans")),
        new("atkinson-hyperlegible-next", "Atkinson Hyperlegible Next", Texts.Appearance.AtkinsonDescription, Bundled("AtkinsonHyperlegibleNext", "Atkinson Hyperlegible Next")),
    ];

    /// <summary>The heading typefaces.</summary>
    public static IReadOnlyList<FontOption> HeadingFonts { get; } =
    [
        new("source-serif-4", "Source Serif 4", Texts.Appearance.SourceSerifDescription, Bundled("SourceSerif4", "Source Serif 4")),
        new("newsreader", "Newsreader", Texts.Appearance.NewsreaderDescription, Bundled("Newsreader", "Newsreader")),
        new("noto-serif", "Noto Serif", Texts.Appearance.NotoSerifDescription, Bundled("NotoSerif", "Noto Serif")),
        new("same-as-text", Texts.Appearance.SameAsText, Texts.Appearance.SameAsTextDescription, null),
    ];

    /// <summary>The theme that matches <paramref name="id"/>, or the first one.</summary>
    public static AppearanceOption Theme(string id) => Find(Themes, id);

    /// <summary>The color theme that matches <paramref name="id"/>, or the first one.</summary>
    public static ColorOption Color(string id) => Find(Colors, id);

    /// <summary>The corner treatment that matches <paramref name="id"/>, or the first one.</summary>
    public static AppearanceOption Corner(string id) => Find(Corners, id);

    /// <summary>The depth treatment that matches <paramref name="id"/>, or the first one.</summary>
    public static AppearanceOption Depth(string id) => Find(Depths, id);

    /// <summary>The text font that matches <paramref name="id"/>, or the first one.</summary>
    public static FontOption TextFont(string id) => Find(TextFonts, id);

    /// <summary>The heading font that matches <paramref name="id"/>, or the first one.</summary>
    public static FontOption HeadingFont(string id) => Find(HeadingFonts, id);

    /// <summary>The entry whose id matches, or the first one.</summary>
    static T Find<T>(IReadOnlyList<T> options, string id) where T : AppearanceOption =>
        options.FirstOrDefault(o => o.Id == id) ?? options[0];

    /// <summary>One of the faces bundled into <c>Solnolio.UI</c>, so it survives the trip; the
    /// default face stands in for one whose files aren't there.</summary>
    static FontFamily Bundled(string folder, string family) =>
        new($"avares://Solnolio.UI/Assets/Fonts/{folder}#{family}, $Default");

    /// <summary>The swatches of one shade of a palette.</summary>
    static IBrush[] Swatches(params string[] colors) =>
        [.. colors.Select(c => new SolidColorBrush(Avalonia.Media.Color.Parse(c), 1))];
}
