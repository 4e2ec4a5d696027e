using Solnolio.Core.Media;

namespace Solnolio.Core.Records;

/// <summary>
/// A picture of a person, plus the region of it that shows them,
/// where one was drawn.
/// </summary>
public sealed record PersonPicture(
    Guid MediaId,
    Guid LinkId,
    MediaFileRecord File,
    MediaCrop? Region)
{
    /// <summary>
    /// The region that ends up shown: the drawn one, else the file's,
    /// else the whole picture - clamped, and made square when the
    /// file's shown size is known.
    /// </summary>
    public MediaCrop Shown
    {
        get
        {
            // Fallback order is drawn region, then the file's crop, then the whole picture.
            // Clamping comes before squaring, so the square is built from an in-range region.
            MediaCrop crop = (Region ?? File.Crop ?? MediaCrop.Full).Clamped();

            // Without a known shown size there is nothing to square against, so the clamped crop
            // is used as is.
            return File.ShownSize is var (width, height)
                ? MediaCrop.Square(crop, width, height)
                : crop;
        }
    }

    /// <summary>The media file's display, cropped to the shown region.</summary>
    public MediaDisplay Display =>
        File.Display with { Crop = Shown };

    /// <summary>
    /// The size to decode the picture at so that the shown region comes
    /// out <paramref name="pixels"/> wide, capped at the picture's long
    /// side. Without a known size or crop width, <paramref name="pixels"/>.
    /// </summary>
    public int DecodeSize(int pixels)
    {
        MediaCrop crop = Shown;

        // A zero or negative crop width would make the division below meaningless, so fall back to
        // the requested size.
        if (File.ShownSize is not var (width, height) || crop.Width <= 0)
            return pixels;

        int longSide = Math.Max(width, height);
        // Example: pixels 200, size 1000×800, crop width 0.25 gives 200·1000/250 = 800, so the
        // region comes out 200 wide.
        double factor = Math.Min(pixels * (double)longSide / (crop.Width * width), longSide);

        return (int)Math.Ceiling(factor);
    }
}
