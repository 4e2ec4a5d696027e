using Solnolio.Core.Media;
using Solnolio.Core.Records;
using Solnolio.UI.Controls;
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Imaging;

namespace Solnolio.UI.Services;

/// <summary>
/// Draws a picture the way its viewer shows it - turned, cropped and toned - at a given size,
/// for copies, printed sheets and the website.
/// </summary>
public static class WebPictures
{
    /// <summary>Whether a picture of this type is drawn as PNG, keeping its transparency, rather than as JPEG.</summary>
    public static bool IsPng(string? mime) => mime is "image/png" or "image/gif" or "image/webp";

    /// <summary>
    /// The picture drawn with its display settings, its longer side at most <paramref name="size"/>;
    /// null when the stream can't be decoded.
    /// </summary>
    public static DrawnPicture? Draw(Stream stream, MediaFileRecord file, MediaDisplay display, int size, IMediaDecoder? decoder)
    {
        using var source = Decode(stream, file, size, decoder);
        if (source is null) return null;

        var shown = display.Normalized();
        using var adjusted = shown.Adjustment.IsNone ? null : TonedPictures.MakeAdjusted(source, shown.Adjustment);
        var picture = adjusted ?? source;

        var natural = picture.Size;
        var extent = MediaImage.OutputSize(natural, shown);
        var scale = Math.Min(1, size / Math.Max(extent.Width, extent.Height));
        var pixels = new PixelSize(Math.Max(1, (int)Math.Round(extent.Width * scale)), Math.Max(1, (int)Math.Round(extent.Height * scale)));
        if (MediaImage.Placement(new Size(pixels.Width, pixels.Height), picture.Size, natural, shown, false, double.NaN) is not { } placement)
            return null;

        var png = IsPng(file.MimeType);
        using var target = new RenderTargetBitmap(pixels);
        using (var context = target.CreateDrawingContext())
        {
            // JPEG has no transparency, so what the picture leaves uncovered is white.
            if (!png) context.FillRectangle(Brushes.White, new Rect(0, 0, pixels.Width, pixels.Height));
            using (context.PushClip(placement.Destination))
            using (context.PushTransform(placement.Transform))
            using (context.PushRenderOptions(new RenderOptions { BitmapInterpolationMode = BitmapInterpolationMode.HighQuality }))
                context.DrawImage(picture, new Rect(picture.Size));
        }

        using var encoded = new MemoryStream();
        if (png) target.Save(encoded, PngBitmapEncoderOptions.Default);
        else target.Save(encoded, new JpegBitmapEncoderOptions { Quality = 85 });
        return new DrawnPicture(encoded.ToArray(), pixels.Width, pixels.Height, png);
    }

    /// <summary>The file decoded with its longer side at most the size asked for, the platform decoder first.</summary>
    private static Bitmap? Decode(Stream stream, MediaFileRecord file, int size, IMediaDecoder? decoder)
    {
        var width = Math.Min(size, Math.Max(file.Width ?? size, file.Height ?? size));
        try
        {
            if (decoder?.CanDecode(file.MimeType) == true) return decoder.Decode(stream, file.MimeType, width);
            return (file.Width ?? 1) >= (file.Height ?? 1)
                ? Bitmap.DecodeToWidth(stream, width, BitmapInterpolationMode.HighQuality)
                : Bitmap.DecodeToHeight(stream, width, BitmapInterpolationMode.HighQuality);
        }
        catch (Exception ex) when (ex is ArgumentException or InvalidOperationException or IOException or NotSupportedException)
        {
            return null;
        }
    }
}
