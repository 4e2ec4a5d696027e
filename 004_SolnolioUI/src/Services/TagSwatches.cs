using System.Collections.Concurrent;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;

namespace Solnolio.UI.Services;

/// <summary>
/// One entry in a tag's colour picker — a named tint, or none. The colour is stored as a string;
/// the brush is built from that string wherever the chip is painted.
/// </summary>
public sealed record TagSwatch(string? Color, string Name)
{
    /// <summary>
    /// Redeclared so Color is get-only, with no init accessor.
    /// </summary>
    public string? Color { get; } = Color;

    /// <summary>
    /// Looked up on every read, but the brush comes from the shared cache, so repeated reads do not
    /// re-parse.
    /// </summary>
    public IBrush? Brush => TagSwatches.Brush(Color);
}

/// <summary>
/// The tints a tag can wear, with the human names the picker and the tag editor show. The
/// hexes are fixed in <see cref="TagRules"/>; only the labels are localised.
/// </summary>
public static class TagSwatches
{
    /// <summary>
    /// Index i pairs with TagRules.Colors[i], so both lists must keep the same order. More colours
    /// than names would throw.
    /// </summary>
    private static readonly Func<string>[] Names =
    [
        () => Texts.Tags.Red, () => Texts.Tags.Orange, () => Texts.Tags.Yellow, () => Texts.Tags.Green,
        () => Texts.Tags.Teal, () => Texts.Tags.Blue, () => Texts.Tags.Purple, () => Texts.Tags.Pink,
        () => Texts.Tags.Gray,
    ];

    /// <summary>
    /// Rebuilt on every read so the labels follow the current language.
    /// </summary>
    public static IReadOnlyList<TagSwatch> All
    {
        get
        {
            // The first entry is always the null "no colour" choice.
            var swatches = new List<TagSwatch> { new(null, Texts.Tags.NoColor) };
            swatches.AddRange(TagRules.Colors.Select((color, i) => new TagSwatch(color, Names[i]())));
            return swatches.AsReadOnly();
        }
    }

    /// <summary>An immutable brush for a stored colour; null for "no colour" or junk.</summary>
    public static IBrush? Brush(string? color)
    {
        if (color is null)
            return null;
        // Brushes are immutable and every chip in a list wants one, so each colour is parsed once and
        // cached; a colour that fails to parse is cached as null, so junk is not re-parsed per row.
        return Brushes.GetOrAdd(color, static c =>
            Color.TryParse(c, out var parsed) ? new ImmutableSolidColorBrush(parsed) : null);
    }

    /// <summary>
    /// Case-insensitive, so "#FF0000" and "#ff0000" share one cached brush.
    /// </summary>
    private static readonly ConcurrentDictionary<string, IBrush?> Brushes = new(StringComparer.OrdinalIgnoreCase);
}
