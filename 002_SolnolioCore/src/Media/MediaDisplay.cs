namespace Solnolio.Core.Media;

/// <summary>
/// How one piece of media is shown: turned a whole number of clockwise
/// quarter turns, tilted a few degrees on top of that, cut to a region,
/// and (for pictures) tinted.
/// </summary>
public sealed record MediaDisplay(int Orientation, double FineRotation, MediaCrop? Crop, PictureTone Tone = PictureTone.None,
    double Brightness = 0, double Contrast = 0)
{
    /// <summary>
    /// Orientation is in degrees; only Normalized snaps it to 0, 90, 180 or 270, so a raw value can
    /// hold any integer.
    /// </summary>
    public int Orientation { get; } = Orientation;

    /// <summary>
    /// No turn, no tilt, no crop, no tone and no level changes.
    /// </summary>
    public static MediaDisplay Upright { get; } = new(0, 0, null);

    /// <summary>The tone and levels as one picture adjustment.</summary>
    public PictureAdjustment Adjustment => new(Tone, Brightness, Contrast);

    /// <summary>
    /// Clamps each field into the representable range: quarter turns to
    /// 0/90/180/270, tilt into -45..45 with two decimals, the crop through
    /// <see cref="MediaCrop.Clamped"/>, a full-frame crop dropped to null,
    /// an unknown tone to none and the levels into -1..1.
    /// </summary>
    public MediaDisplay Normalized() =>
        new(
            (Orientation % 360 + 360) % 360 / 90 * 90,
            double.IsFinite(FineRotation)
                ? Math.Round(Math.Clamp(FineRotation, -45, 45), 2)
                : 0,
            Crop is { } region ? region.Clamped().OrNullWhenFull() : null,
            Enum.IsDefined(Tone) ? Tone : PictureTone.None,
            Level(Brightness),
            Level(Contrast));

    /// <summary>
    /// A level that is NaN or infinite becomes 0; others are held to -1..1 with two decimals, so
    /// 1.234 becomes 1 and -0.456 becomes -0.46.
    /// </summary>
    private static double Level(double value) =>
        double.IsFinite(value) ? Math.Round(Math.Clamp(value, -1, 1), 2) : 0;

    /// <summary>Turning the thumbnail also turns the crop, so the face moves with it.</summary>
    public MediaDisplay Turned(bool clockwise) =>
        new((Orientation + (clockwise ? 90 : 270)) % 360, FineRotation,
            Crop is { } region ? clockwise ? region.TurnedClockwise() : region.TurnedCounterClockwise() : null,
            Tone, Brightness, Contrast);
}
