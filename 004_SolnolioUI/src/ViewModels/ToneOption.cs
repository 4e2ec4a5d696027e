using Solnolio.Core.Media;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// A picture tone as it appears in a list: the tone itself and the word for it.
/// </summary>
public sealed record ToneOption(PictureTone Tone, string Label)
{
    /// <summary>
    /// Redeclared as a get-only property so the tone cannot be replaced with a with-expression.
    /// </summary>
    public PictureTone Tone { get; } = Tone;

    /// <summary>A tone labelled with its own translated name.</summary>
    public ToneOption(PictureTone tone) : this(tone, Name(tone))
    {
    }

    public static string Name(PictureTone tone)
        => tone switch
        {
            PictureTone.Gray => Core.Localization.Texts.MediaKinds.ToneGray,
            PictureTone.Sepia => Core.Localization.Texts.MediaKinds.ToneSepia,
            _ => Core.Localization.Texts.MediaKinds.ToneNone,
        };

    /// <summary>
    /// Combo boxes that show items by text get the label.
    /// </summary>
    public override string ToString() => Label;
}
