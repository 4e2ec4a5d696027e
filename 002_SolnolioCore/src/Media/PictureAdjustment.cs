namespace Solnolio.Core.Media;

/// <summary>
/// How one picture is tinted: a tone plus brightness and contrast levels.
/// </summary>
public readonly record struct PictureAdjustment(
    PictureTone Tone,
    double Brightness = 0,
    double Contrast = 0)
{
    /// <summary>
    /// Redeclared so the level is read-only; the record's positional property would have an init
    /// accessor.
    /// </summary>
    public double Brightness { get; } = Brightness;

    public double Contrast { get; } = Contrast;

    /// <summary>A picture left as it is: no tint, no level changes.</summary>
    public bool IsNone => Tone == PictureTone.None && !HasLevels;

    /// <summary>
    /// Exact comparison: any level other than 0, however small, counts.
    /// </summary>
    public bool HasLevels => Brightness != 0 || Contrast != 0;
}
