namespace Solnolio.Core.Media;

/// <summary>
/// The tints a picture can carry, their stored codes, and the pixel work
/// that applies and measures them.
/// </summary>
public static class PictureTones
{
    /// <summary>
    /// Any tone other than grey or sepia is stored as "none".
    /// </summary>
    public static string Code(PictureTone tone) => tone switch
    {
        PictureTone.Gray => "gray",
        PictureTone.Sepia => "sepia",
        _ => "none",
    };

    /// <summary>
    /// Codes must match exactly: "Gray" or an unknown code reads back as no tone.
    /// </summary>
    public static PictureTone FromCode(string code) => code switch
    {
        "gray" => PictureTone.Gray,
        "sepia" => PictureTone.Sepia,
        _ => PictureTone.None,
    };

    /// <summary>
    /// What a picture of a person is shown with. Without a chosen look the
    /// picture's own tone stays; a picture with a tone of its own takes the
    /// look. An untoned picture takes the look only when it is known to be
    /// black and white, none when it is known to be in colour, and null when
    /// that is not known.
    /// </summary>
    public static PictureTone? ForPersonPicture(PictureTone own, PictureTone look, bool? isColour) =>
        look == PictureTone.None ? own :
        own != PictureTone.None ? look :
        isColour is { } isColourKnown ? isColourKnown ? PictureTone.None : look : (PictureTone?)null;

    /// <summary>
    /// Applies the adjustment in place to premultiplied BGRA pixels: the
    /// levels first, shifting each pixel by its luma's change, then the tone
    /// from the result.
    /// </summary>
    public static void Apply(Span<byte> pixels, int width, int height, int stride, PictureAdjustment adjustment)
    {
        // Leaves the buffer untouched, with no premultiply round trip, when there is nothing to
        // do.
        if (adjustment.IsNone)
        {
            return;
        }

        // The curve is built once per call and indexed by luma, so each pixel costs a table
        // lookup.
        var levels = adjustment.HasLevels ? Levels(adjustment.Brightness, adjustment.Contrast) : null;
        var tone = adjustment.Tone != PictureTone.None;
        var isSepia = adjustment.Tone == PictureTone.Sepia;
        for (var row = 0; row < height; row++)
        {
            // Each row starts at row * stride; only width * 4 bytes are touched, so any padding at
            // the end of a row stays as it is.
            var line = pixels.Slice(row * stride, width * 4);
            for (var index = 0; index + 4 <= line.Length; index += 4)
            {
                int alpha = line[index + 3];
                // Fully transparent pixels carry no colour to change.
                if (alpha == 0)
                {
                    continue;
                }

                int blue = line[index];
                int green = line[index + 1];
                int red = line[index + 2];
                // Levels and tone work on straight colour; partly transparent pixels are
                // unpremultiplied first and premultiplied again afterwards.
                if (alpha < 255)
                {
                    (red, green, blue) = (Unpremultiply(red, alpha), Unpremultiply(green, alpha), Unpremultiply(blue, alpha));
                }

                if (levels is not null)
                {
                    // Integer luma with weights 77, 150 and 29 out of 256; the 128 rounds. White
                    // gives (255*256 + 128) >> 8 = 255.
                    var luma = (red * 77 + green * 150 + blue * 29 + 128) >> 8;
                    // Every channel moves by the same amount, so hue holds while the luma follows
                    // the curve.
                    var delta = levels[luma] - luma;
                    (red, green, blue) = (Math.Clamp(red + delta, 0, 255), Math.Clamp(green + delta, 0, 255), Math.Clamp(blue + delta, 0, 255));
                }

                if (tone)
                {
                    // Luma is taken again after the levels, so the tone follows the adjusted
                    // brightness.
                    var luma = (red * 77 + green * 150 + blue * 29 + 128) >> 8;
                    (red, green, blue) = isSepia ? (SepiaRed[luma], SepiaGreen[luma], SepiaBlue[luma]) : (luma, luma, luma);
                }

                if (alpha < 255)
                {
                    (red, green, blue) = (Premultiply(red, alpha), Premultiply(green, alpha), Premultiply(blue, alpha));
                }

                (line[index], line[index + 1], line[index + 2]) = ((byte)blue, (byte)green, (byte)red);
            }
        }
    }

    /// <summary>
    /// The brightness and contrast that stretch the luma range of the
    /// displayed region, trimmed of one in 200 pixels at each end, to the
    /// full range. Nothing is suggested when the range is already nearly full.
    /// </summary>
    public static (double Brightness, double Contrast) AutoContrast(ReadOnlySpan<byte> pixels, int width, int height, int stride, MediaDisplay display)
    {
        if (width <= 0 || height <= 0)
        {
            return (0, 0);
        }

        // A quarter or three-quarter turn swaps the displayed width and height.
        var (displayedWidth, displayedHeight) = display.Orientation is 90 or 270 ? (height, width) : (width, height);
        var angle = (display.Orientation + display.FineRotation) * Math.PI / 180;
        var (cos, sin) = (Math.Cos(angle), Math.Sin(angle));
        // Without a crop the whole displayed frame is measured.
        var region = display.Crop ?? MediaCrop.Full;
        const int Bins = 256;
        var histogram = new int[Bins];
        var counted = 0;
        // About 65,536 pixels, whatever the picture's size.
        var step = Math.Max(1, (int)Math.Ceiling(Math.Sqrt((double)width * height / 65536)));
        for (var row = 0; row < height; row += step)
        {
            var source = pixels.Slice(row * stride, width * 4);
            var (points, x) = (row + 0.5 - height / 2.0, 0);
            for (; x < width; x += step)
            {
                var (viewX, viewY) = (x + 0.5 - width / 2.0, points);
                // Centred-unit coordinates of the displayed thumbnail, 0..1.
                var (u, v) = ((viewX * cos - viewY * sin) / displayedWidth + 0.5, (viewX * sin + viewY * cos) / displayedHeight + 0.5);
                // Pixels that fall outside the crop, as shown after turning and tilting, are left
                // out.
                if (u < region.X || u > region.X + region.Width || v < region.Y || v > region.Y + region.Height)
                {
                    continue;
                }

                if (Chroma(source, x) is (_, _, var luma, _))
                {
                    histogram[luma]++;
                    counted++;
                }
            }
        }

        if (counted == 0)
        {
            return (0, 0);
        }

        var lo = Percentile(histogram, counted, 0.005);
        var hi = Percentile(histogram, counted, 0.995);
        // A picture with a single luma level has no range to stretch.
        if (hi <= lo)
        {
            return (0, 0);
        }

        // The gain that stretches lo..hi to 0..255, held to 1..4; a range of 64..191 gives 255 /
        // 127, about 2.01.
        var lift = Math.Clamp(255.0 / (hi - lo), 1, 4);
        // Below a three percent gain the picture already spans nearly the full range.
        if (lift < 1.03)
        {
            return (0, 0);
        }

        var center = (lo + hi) / 2.0 / 255;
        // Levels scales by 4 to the power of the contrast, so the contrast is the base-4 logarithm
        // of the gain: gain 2 gives 0.5.
        var exponent = Math.Log(lift) / Math.Log(4);
        // Puts the middle of the range back at mid grey: a centre of 0.4 with gain 2 gives
        // brightness (0.5 - 0.4) * 2 / 0.5 = 0.4.
        return (Math.Round(Math.Clamp((0.5 - center) * lift / 0.5, -1, 1), 2), Math.Round(Math.Clamp(exponent, -1, 1), 2));
    }

    /// <summary>
    /// The lowest level at which more than <paramref name="share"/> of the
    /// counted pixels lie at or below it.
    /// </summary>
    private static int Percentile(int[] histogram, int count, double share)
    {
        var target = share * count;
        var seen = 0;
        for (var level = 0; level < histogram.Length; level++)
        {
            seen += histogram[level];
            if (seen > target)
            {
                return level;
            }
        }

        // Reached only when no level passes the target.
        return histogram.Length - 1;
    }

    /// <summary>
    /// The 256-entry curve for a contrast and a brightness in -1..1: levels
    /// are scaled about the middle by four to the power of the contrast,
    /// then moved by half the brightness.
    /// </summary>
    private static byte[] Levels(double brightness, double contrast)
    {
        // Four to the power of the contrast: -1 gives a quarter, 0 gives 1, 1 gives 4.
        var exponent = Math.Pow(2, 2 * Math.Clamp(contrast, -1, 1));
        var shift = 0.5 * Math.Clamp(brightness, -1, 1);
        var curve = new byte[256];
        for (var level = 0; level < 256; level++)
        {
            // Scaled about mid grey, then shifted by up to half the full range.
            var value = (level / 255.0 - 0.5) * exponent + 0.5 + shift;
            curve[level] = (byte)Math.Round(Math.Clamp(value, 0, 1) * 255);
        }

        return curve;
    }

    /// <summary>Undoes premultiplication, rounded.</summary>
    private static int Unpremultiply(int value, int alpha) => Math.Min(255, (value * 255 + alpha / 2) / alpha);

    /// <summary>
    /// Rounded to the nearest: 200 at alpha 128 gives (25600 + 127) / 255 = 100.
    /// </summary>
    private static int Premultiply(int value, int alpha) => (value * alpha + 127) / 255;

    /// <summary>The pixel's two colour differences, its luma and its luma band; null for mostly transparent pixels.</summary>
    private static (int RedBlue, int GreenBlue, int Luma, int Bin)? Chroma(ReadOnlySpan<byte> row, int x)
    {
        var offset = x * 4;
        var alpha = row[offset + 3];
        // Pixels under half opacity are skipped by both auto-contrast and the colour test.
        if (alpha < 128)
        {
            return null;
        }

        int blue = row[offset], green = row[offset + 1], red = row[offset + 2];
        if (alpha < 255)
        {
            (red, green, blue) = (red * 255 / alpha, green * 255 / alpha, blue * 255 / alpha);
        }

        // Held to 255 because unpremultiplying here neither rounds nor caps the channels.
        var luma = Math.Min(255, (red * 77 + green * 150 + blue * 29 + 128) >> 8);
        // The band splits luma into 16 bands of 16 levels, for the per-band means in IsColour.
        return (red - green, (red + green) / 2 - blue, luma, luma * 16 / 256);
    }

    /// <summary>Whether more than 3% of the sampled pixels carry colour beyond the picture's overall tint.</summary>
    public static bool IsColour(ReadOnlySpan<byte> pixels, int width, int height, int stride)
    {
        if (width <= 0 || height <= 0)
        {
            return false;
        }

        // About 16,384 pixels are enough to tell colour from none.
        var step = Math.Max(1, (int)Math.Ceiling(Math.Sqrt((double)width * height / 16384)));
        long chromatic = 0, saturation = 0;
        var axis = new long[16];
        var axisGreenBlue = new long[16];
        var samples = new int[16];
        var counted = 0;
        for (var row = 0; row < height; row += step)
        {
            var source = pixels.Slice(row * stride, width * 4);
            for (var x = 0; x < width; x += step)
            {
                if (Chroma(source, x) is (var redBlue, var greenBlue, _, var bin))
                {
                    chromatic += redBlue;
                    saturation += greenBlue;
                    axis[bin] += redBlue;
                    axisGreenBlue[bin] += greenBlue;
                    samples[bin]++;
                    counted++;
                }
            }
        }

        if (counted == 0)
        {
            return false;
        }

        var (meanRedBlue, meanGreenBlue) = (chromatic / (double)counted, saturation / (double)counted);
        var length = Math.Sqrt(meanRedBlue * meanRedBlue + meanGreenBlue * meanGreenBlue);
        // A mean tint shorter than 4 counts as no tint; pixels are then measured from neutral
        // grey.
        var (axisX, axisY) = length < 4 ? (0.0, 0.0) : (meanRedBlue / length, meanGreenBlue / length);
        const double Tolerance = 24;
        var off = 0;
        for (var row = 0; row < height; row += step)
        {
            var source = pixels.Slice(row * stride, width * 4);
            for (var x = 0; x < width; x += step)
            {
                if (Chroma(source, x) is not (var redBlue, var greenBlue, _, var bin))
                {
                    continue;
                }

                bool away;
                if (axisX == 0 && axisY == 0)
                {
                    away = Length(redBlue, greenBlue) > Tolerance;
                }
                else
                {
                    // Measured against the whole picture's mean hue: far off
                    // its line, or well behind it, counts as colour.
                    var sideways = Math.Abs(redBlue * axisY - greenBlue * axisX);
                    // Positive along the picture's tint, so a pixel well behind it counts as
                    // colour.
                    var ahead = redBlue * axisX + greenBlue * axisY;
                    away = sideways > Tolerance || ahead < -Tolerance;
                }

                // Bands with enough samples are also measured against their own mean.
                var count = samples[bin];
                // A band with fewer than 8 samples gives too loose a mean to test against.
                if (!away && count >= 8)
                {
                    away = Length(redBlue - (double)axis[bin] / count, greenBlue - (double)axisGreenBlue[bin] / count) > Tolerance;
                }

                if (away)
                {
                    off++;
                }
            }
        }

        // Strictly more than 3%; with 1,000 counted pixels it takes 31 off-tint ones.
        return off > counted * 0.03;
    }

    private static double Length(double a, double b) => Math.Sqrt(a * a + b * b);

    /// <summary>A tone curve that lifts the midtones by the warmth, or lowers them when it is negative.</summary>
    private static byte[] SepiaCurve(double warmth)
    {
        var curve = new byte[256];
        for (var luma = 0; luma < 256; luma++)
        {
            var scale = luma / 255.0;
            // At mid grey a warmth of 0.16 lifts 0.5 to 0.5 + 0.16 * 4 * 0.25 = 0.66; black and
            // white stay put.
            var value = scale + warmth * 4 * scale * (1 - scale);
            curve[luma] = (byte)Math.Round(Math.Clamp(value, 0, 1) * 255);
        }

        return curve;
    }

    /// <summary>
    /// Red lifted most, green a little and blue lowered, which gives the warm cast.
    /// </summary>
    private static readonly byte[] SepiaRed = SepiaCurve(0.16);
    private static readonly byte[] SepiaGreen = SepiaCurve(0.04);
    private static readonly byte[] SepiaBlue = SepiaCurve(-0.12);
}
