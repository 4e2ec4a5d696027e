namespace Solnolio.Desktop.Printing;

using Avalonia.Platform;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

/// <summary>
/// The faces the sheets are set in and a lazily filled cache of fallback
/// faces for characters they lack.
/// </summary>
/// <remarks>
/// The faces are loaded from the UI assembly's resources; a face that cannot
/// be loaded is replaced by the system's default face in the same style.
/// </remarks>
internal sealed class SheetFonts
{
    /// <summary>
    /// Fonts are loaded once, on first use, and shared by every writer.
    /// </summary>
    public static SheetFonts Shared => Instance.Value;

    private static readonly Lazy<SheetFonts> Instance = new(() => new SheetFonts());

    private readonly Dictionary<(int, int, bool), SKTypeface> _fallbacks = [];

    private readonly Lock _gate = new();

    private SheetFonts()
    {
        Heading = Load("SourceSerif4/SourceSerif4-SemiBold.ttf", SKFontStyle.Bold);
        Text = Load("SourceSans3/SourceSans3-Regular.ttf", SKFontStyle.Normal);
        Strong = Load("SourceSans3/SourceSans3-SemiBold.ttf", SKFontStyle.Bold);
        Italic = Load("SourceSans3/SourceSans3-Italic.ttf", SKFontStyle.Italic);
    }

    public SKTypeface Heading { get; }
    public SKTypeface Text { get; }
    public SKTypeface Strong { get; }
    public SKTypeface Italic { get; }

    /// <summary>The system face holding <paramref name="codepoint"/> in the
    /// style of <paramref name="typeface"/>, or null when there is none. The
    /// answer is cached per codepoint, weight and slant.</summary>
    public SKTypeface Fallback(SKTypeface typeface, int codepoint)
    {
        // Only upright against slanted goes into the key, so italic and oblique faces of one
        // weight share a cached answer.
        var key = (codepoint, typeface.FontWeight, typeface.FontSlant != SKFontStyleSlant.Upright);
        // Lookups and inserts happen under the lock, so callers on several threads can share the
        // cache.
        lock (_gate)
        {
            if (!_fallbacks.TryGetValue(key, out var match))
            {
                // A null answer is cached too, so a codepoint no system face covers is not looked
                // up again.
                match = SKFontManager.Default.MatchCharacter(null, typeface.FontStyle, null, codepoint);
                _fallbacks[key] = match;
            }
            return match;
        }
    }

    private static SKTypeface Load(string file, SKFontStyle style)
    {
        try
        {
            using var stream = new StandardAssetLoader().Open(
                new Uri("avares://Solnolio.UI/Assets/Fonts/" + file));
            using var data = SKData.Create(stream);
            if (SKTypeface.FromData(data) is { } face) return face;
        }
        catch (Exception exception) when (exception is IOException
            or InvalidOperationException)
        {
            // A resource missing on a platform that still links skia is not
            // an error worth stopping a print the user asked for over.
        }
        // Falls back to the system family in the wanted style, and to skia's default face if even
        // that is missing.
        return SKTypeface.FromFamilyName(null, style) ?? SKTypeface.Default;
    }
}
