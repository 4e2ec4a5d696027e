/*
 * A control that measures and draws a bitmap the way a media file is meant to be shown: turned by
 * its orientation and fine rotation, cropped, then scaled to fit the room or to a fixed zoom. The
 * natural size comes from the file record when both its dimensions are positive, else from the
 * bitmap, so a bitmap of another pixel size is stretched to those dimensions. Measure and
 * Placement build the cropped, turned extent the same way, so the size asked for matches the area
 * drawn. Render passes the bitmap, the display's adjustment and an optional person tone to
 * TonedPictures.Shown, and keeps the last result for the same source.
 */
using System;
using Solnolio.Core.Media;
using Solnolio.Core.Records;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Imaging;

namespace Solnolio.UI.Controls;

public class MediaImage : Control
{
    public static readonly StyledProperty<Bitmap?> SourceProperty =
        AvaloniaProperty.Register<MediaImage, Bitmap?>(nameof(Source));

    public static readonly StyledProperty<MediaFileRecord?> FileProperty =
        AvaloniaProperty.Register<MediaImage, MediaFileRecord?>(nameof(File));

    public static readonly StyledProperty<MediaDisplay?> DisplayProperty =
        AvaloniaProperty.Register<MediaImage, MediaDisplay?>(nameof(Display));

    /// <summary>
    /// NaN means fit into the available room; any other value is a fixed scale factor applied to
    /// the cropped, turned size.
    /// </summary>
    public static readonly StyledProperty<double> ZoomProperty =
        AvaloniaProperty.Register<MediaImage, double>(nameof(Zoom), double.NaN);

    public static readonly StyledProperty<bool> WholeFrameProperty =
        AvaloniaProperty.Register<MediaImage, bool>(nameof(WholeFrame));

    public static readonly StyledProperty<bool> OriginalProperty =
        AvaloniaProperty.Register<MediaImage, bool>(nameof(Original));

    public static readonly StyledProperty<bool> IsPersonPictureProperty =
        AvaloniaProperty.Register<MediaImage, bool>(nameof(IsPersonPicture));

    /// <summary>
    /// Inherited, so a tone set on a container reaches every MediaImage inside it; Render reads it
    /// only when IsPersonPicture is true and Original is false.
    /// </summary>
    public static readonly AttachedProperty<PictureTone> PersonPictureLookProperty =
        AvaloniaProperty.RegisterAttached<MediaImage, AvaloniaObject, PictureTone>(
            "PersonPictureLook", PictureTone.None, inherits: true);

    static MediaImage()
    {
        // The person-picture properties change only the drawn pixels, so they force a redraw but
        // not a new measure.
        AffectsRender<MediaImage>(
            SourceProperty, FileProperty, DisplayProperty,
            ZoomProperty, WholeFrameProperty, OriginalProperty,
            IsPersonPictureProperty, PersonPictureLookProperty);
        AffectsMeasure<MediaImage>(
            SourceProperty, FileProperty, DisplayProperty,
            ZoomProperty, WholeFrameProperty, OriginalProperty);
    }

    public static PictureTone GetPersonPictureLook(AvaloniaObject target)
        => target.GetValue(PersonPictureLookProperty);

    public Bitmap? Source => GetValue(SourceProperty);

    public MediaFileRecord? File => GetValue(FileProperty);

    public MediaDisplay? Display => GetValue(DisplayProperty);

    /// <summary>
    /// An explicit Display wins over the file's own display, and Upright is used when neither is
    /// set.
    /// </summary>
    public MediaDisplay Shown => Display ?? File?.Display ?? MediaDisplay.Upright;

    public double Zoom => GetValue(ZoomProperty);

    public bool WholeFrame => GetValue(WholeFrameProperty);

    public bool Original => GetValue(OriginalProperty);

    /// <summary>
    /// This picture looks a person, and takes the tone a reader
    /// has set for the people in a place.
    /// </summary>
    public bool IsPersonPicture
    {
        get => GetValue(IsPersonPictureProperty);
        set => SetValue(IsPersonPictureProperty, value);
    }

    /// <summary>
    /// Original ignores the crop just as WholeFrame does, and Render also drops the adjustment and
    /// tone for it.
    /// </summary>
    private bool ShowsWholeFrame => WholeFrame || Original;

    protected override Size MeasureOverride(Size availableSize)
    {
        if (Natural(Source, File) is not { } natural)
        {
            return default;
        }

        var extent = OutputSize(natural, Shown, ShowsWholeFrame);
        // With a fixed zoom, the available size is ignored entirely.
        if (!double.IsNaN(Zoom))
        {
            return extent * Zoom;
        }

        // An infinite side gives no limit. Example: extent 400x300 with 200 wide and infinite
        // height gives bywidth 0.5, byHeight infinity, fit 0.5, so 200x150; fit can exceed 1 and
        // enlarge. Both infinite returns the extent unchanged.
        var bywidth = double.IsInfinity(availableSize.Width)
            ? double.PositiveInfinity : availableSize.Width / extent.Width;
        var byHeight = double.IsInfinity(availableSize.Height)
            ? double.PositiveInfinity : availableSize.Height / extent.Height;
        var fit = Math.Min(bywidth, byHeight);
        return double.IsInfinity(fit) ? extent : extent * fit;
    }

    public override void Render(DrawingContext context)
    {
        var source = Source;
        if (source is null || Natural(source, File) is not { } natural
            || Placement(Bounds.Size, source.Size, natural, Shown, ShowsWholeFrame,
                Zoom) is not { } placement)
        {
            return;
        }

        var adjustment = Original ? default : Shown.Adjustment;
        var tone = IsPersonPicture && !Original
            ? (PictureTone?)GetPersonPictureLook(this) : null;
        var drawn = TonedPictures.Shown(source, adjustment, tone,
            InvalidateVisual);
        // A null result with the same source keeps the previous picture on screen; a new source
        // with no result draws nothing.
        if (drawn is not null)
        {
            _lastSource = source;
            _lastDrawn = drawn;
        }
        else if (ReferenceEquals(_lastSource, source))
        {
            drawn = _lastDrawn;
        }

        if (drawn is null)
        {
            return;
        }

        // The clip keeps a rotated or cropped picture inside the destination; the transform maps
        // bitmap pixels straight to control coordinates.
        using (context.PushClip(placement.Destination))
        using (context.PushTransform(placement.Transform))
        using (context.PushRenderOptions(new RenderOptions
        {
            BitmapInterpolationMode = BitmapInterpolationMode.HighQuality,
        }))
        {
            context.DrawImage(drawn, new Rect(drawn.Size));
        }
    }

    public static Size OutputSize(Size natural, MediaDisplay display, bool wholeFrame = false)
    {
        var turned = Turned(natural, display);
        // Crop values are fractions of the turned size, so a 0.5 width crop of an 800-wide turned
        // frame gives 400.
        var crop = wholeFrame ? MediaCrop.Full : display.Crop ?? MediaCrop.Full;
        return new Size(crop.Width * turned.Width, crop.Height * turned.Height);
    }

    /// <summary>
    /// Only quarter turns swap width and height; fine rotation does not change the measured size.
    /// </summary>
    private static Size Turned(Size natural, MediaDisplay display)
        => display.Orientation is 90 or 270
            ? new Size(natural.Height, natural.Width)
            : natural;

    public static MediaPlacement? Placement(
        Size room, Size bitmap, Size natural, MediaDisplay display, bool wholeFrame,
        double zoom)
    {
        // Any empty size returns null so Render draws nothing, and later divisions by these sizes
        // never see zero.
        if (bitmap.Width <= 0 || bitmap.Height <= 0
            || natural.Width <= 0 || natural.Height <= 0
            || room.Width <= 0 || room.Height <= 0)
        {
            return null;
        }

        var turned = Turned(natural, display);
        var crop = wholeFrame ? MediaCrop.Full : display.Crop ?? MediaCrop.Full;
        var extent = new Size(crop.Width * turned.Width, crop.Height * turned.Height);
        var scale = double.IsNaN(zoom)
            ? Math.Min(room.Width / extent.Width, room.Height / extent.Height) : zoom;
        var size = extent * scale;

        var destination = new Rect(
            (room.Width - size.Width) / 2, (room.Height - size.Height) / 2,
            size.Width, size.Height);

        // Offset of the crop's center from the middle of the turned frame. Example: X 0.5, width
        // 0.5, turned width 800 gives (0.5 + 0.25 - 0.5) * 800 = 200.
        var center = new Vector(
            (crop.X + crop.Width / 2 - 0.5) * turned.Width,
            (crop.Y + crop.Height / 2 - 0.5) * turned.Height);

        // Avalonia matrices apply left to right: bitmap pixels to natural units, image center to
        // origin, rotate, crop center to origin, scale, then move to the destination center.
        var transform =
            Matrix.CreateScale(
                natural.Width / bitmap.Width,
                natural.Height / bitmap.Height)
            * Matrix.CreateTranslation(
                -natural.Width / 2, -natural.Height / 2)
            * Matrix.CreateRotation((display.Orientation + display.FineRotation) * Math.PI / 180)
            * Matrix.CreateTranslation(-center.X, -center.Y)
            * Matrix.CreateScale(scale, scale)
            * Matrix.CreateTranslation(
                destination.Center.X, destination.Center.Y);

        // Frame is the whole uncropped turned image at the same scale, placed so its crop center
        // sits on the destination center.
        var full = turned * scale;
        var origin = destination.Center - center * scale;
        return new MediaPlacement(
            destination,
            new Rect(origin.X - full.Width / 2, origin.Y - full.Height / 2,
                full.Width, full.Height),
            transform,
            scale);
    }

    public readonly record struct MediaPlacement(Rect Destination, Rect Frame,
        Matrix Transform, double Scale);

    /// <summary>
    /// The bitmap fallback requires only a positive width; with neither source usable the result is
    /// null and nothing is measured or drawn.
    /// </summary>
    internal static Size? Natural(Bitmap? bitmap, MediaFileRecord? file)
        => file is { Width: > 0 and var width, Height: > 0 and var height }
            ? new Size(width, height)
            : bitmap is { Size.Width: > 0 } b ? b.Size : null;

    private Bitmap? _lastSource;
    private Bitmap? _lastDrawn;
}
