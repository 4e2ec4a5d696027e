namespace Solnolio.Core.Media;

/// <summary>
/// Display-time crop for a media element, as a normalized rectangle (0…1)
/// of the content's display orientation.
/// </summary>
public readonly record struct MediaCrop(
    double X,
    double Y,
    double Width,
    double Height)
{
    public static MediaCrop Full { get; } = new(0, 0, 1, 1);

    /// <summary>True when the crop leaves the content untouched.</summary>
    public bool IsFull =>
        X <= 0.000001 && Y <= 0.000001 &&
        Width >= 1 - 0.000001 && Height >= 1 - 0.000001;

    /// <summary>
    /// Clamps into bounds, with a minimum extent so a corrupt file can't
    /// collapse the image to a sliver.
    /// </summary>
    public MediaCrop Clamped()
    {
        // A 2% minimum keeps the crop from collapsing, and NaN or infinite values fall back to the
        // full extent.
        var width = Math.Clamp(Finite(Width, 1), 0.02, 1);
        var height = Math.Clamp(Finite(Height, 1), 0.02, 1);
        // The origin is clamped after the size so the rectangle always ends within 1.
        return new MediaCrop(
            Math.Clamp(Finite(X, 0), 0, 1 - width),
            Math.Clamp(Finite(Y, 0), 0, 1 - height),
            width,
            height);
    }

    /// <summary>
    /// The crop re-expressed in a content space rotated a quarter turn
    /// clockwise (display-for-display: rotating the picture right swaps and
    /// re-mirrors the rectangle, it doesn't just transpose it). Width and
    /// height swap to match the new axes.
    /// </summary>
    public MediaCrop TurnedClockwise() => new(
        R(1 - Y - Height),
        X,
        Height,
        Width);

    /// <summary>The exact inverse of <see cref="TurnedClockwise"/>.</summary>
    public MediaCrop TurnedCounterClockwise() => new(
        Y,
        R(1 - X - Width),
        Height,
        Width);

    public MediaCrop TurnedBy(int degrees)
    {
        var crop = this;
        // Truncates to whole quarters and normalizes negatives, so -90 becomes 3 clockwise turns
        // and 45 becomes 0.
        var quarters = ((degrees / 90) % 4 + 4) % 4;
        for (var i = 0; i < quarters; i++) crop = crop.TurnedClockwise();
        return crop;
    }

    /// <summary>
    /// The largest square region a pixel grid can actually contain, fit
    /// inside <paramref name="within"/>. On a non-square image a 0…1
    /// rectangle of <paramref name="frameWidth"/>×<paramref name="frameHeight"/>
    /// isn't square in pixels, so the square gets sized against the
    /// rectangle's smaller side and re-centered. A frame already square in
    /// pixels leaves <paramref name="within"/> untouched.
    /// </summary>
    public static MediaCrop Square(MediaCrop within, double frameWidth, double frameHeight)
    {
        // The negated comparisons also reject NaN sizes.
        if (!(frameWidth > 0) || !(frameHeight > 0) || !double.IsFinite(frameWidth) || !double.IsFinite(frameHeight))
            return within;
        // For example, a full crop on a 200×100 frame gives side 100, so the width becomes 0.5 and
        // the X origin 0.25.
        var side = Math.Min(within.Width * frameWidth, within.Height * frameHeight);
        var width = R(side / frameWidth);
        var height = R(side / frameHeight);
        return new MediaCrop(
            R(within.X + (within.Width - width) / 2),
            R(within.Y + (within.Height - height) / 2),
            width,
            height);
    }

    /// <summary>Null instead of <see cref="Full"/>, for the wire format.</summary>
    public MediaCrop? OrNullWhenFull() => IsFull ? null : this;

    private static double Finite(double value, double fallback) =>
        double.IsFinite(value) ? value : fallback;

    /// <summary>
    /// Rounding to nine places keeps repeated turns from drifting, so four clockwise turns return
    /// the same rectangle.
    /// </summary>
    private static double R(double value) => Math.Round(value, 9);
}
