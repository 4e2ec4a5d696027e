using Solnolio.Core.Media;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Media;

namespace Solnolio.UI.Controls;

/// <summary>
/// The whole picture, turned as it is shown, with its crop as a frame over it: drag inside the frame
/// to move it, drag a corner to resize it, or move it with the arrow keys (Shift for larger steps).
/// Outside the frame the picture is dimmed.
/// </summary>
public class MediaCropEditor : MediaImage
{
    public static readonly StyledProperty<MediaCrop> CropProperty =
        AvaloniaProperty.Register<MediaCropEditor, MediaCrop>(nameof(Crop), MediaCrop.Full, defaultBindingMode: BindingMode.TwoWay);

    /// <summary>How near a corner, in pixels, a press takes that corner.</summary>
    private const double Grab = 12;
    /// <summary>The smallest side a crop keeps, as a share of the picture.</summary>
    private const double Least = 0.05;

    private (bool Left, bool Top, bool Right, bool Bottom) _dragging;
    private Point _start;
    private MediaCrop _startCrop;

    static MediaCropEditor()
    {
        AffectsRender<MediaCropEditor>(CropProperty);
        FocusableProperty.OverrideDefaultValue<MediaCropEditor>(true);
    }

    public MediaCropEditor() => SetValue(WholeFrameProperty, true);

    public MediaCrop Crop
    {
        get => GetValue(CropProperty);
        set => SetValue(CropProperty, value);
    }

    /// <summary>Where the whole picture lies on the control.</summary>
    private Rect? Picture => Source is { } source && Natural(source, File) is { } natural
        && Placement(Bounds.Size, source.Size, natural, Shown, true, Zoom) is { } placement
            ? placement.Destination : null;

    private static Rect Frame(Rect picture, MediaCrop crop) => new(
        picture.X + crop.X * picture.Width, picture.Y + crop.Y * picture.Height,
        crop.Width * picture.Width, crop.Height * picture.Height);

    public override void Render(DrawingContext context)
    {
        base.Render(context);
        if (Picture is not { } picture) return;
        var frame = Frame(picture, Crop);
        if (this.TryFindResource("Solnolio.Brush.Scrim", ActualThemeVariant, out var scrim) && scrim is IBrush dim)
        {
            var outside = new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(picture), new RectangleGeometry(frame));
            context.DrawGeometry(dim, null, outside);
        }
        context.DrawRectangle(null, new Pen(Brushes.White, 1.5), frame);
        foreach (var corner in new[] { frame.TopLeft, frame.TopRight, frame.BottomLeft, frame.BottomRight })
            context.DrawRectangle(Brushes.White, null, new Rect(corner.X - 4, corner.Y - 4, 8, 8));
    }

    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        base.OnPointerPressed(e);
        if (Picture is not { } picture || !e.GetCurrentPoint(this).Properties.IsLeftButtonPressed) return;
        var point = e.GetPosition(this);
        var frame = Frame(picture, Crop);
        bool Near(double a, double b) => Math.Abs(a - b) <= Grab;
        var left = Near(point.X, frame.Left);
        var right = !left && Near(point.X, frame.Right);
        var top = Near(point.Y, frame.Top);
        var bottom = !top && Near(point.Y, frame.Bottom);
        if ((left || right) && (top || bottom)) _dragging = (left, top, right, bottom);
        else if (frame.Contains(point)) _dragging = (true, true, true, true);
        else return;
        _start = point;
        _startCrop = Crop;
        e.Pointer.Capture(this);
        Focus();
        e.Handled = true;
    }

    protected override void OnPointerMoved(PointerEventArgs e)
    {
        base.OnPointerMoved(e);
        if (_dragging == default || Picture is not { } picture || picture.Width <= 0 || picture.Height <= 0) return;
        var moved = e.GetPosition(this) - _start;
        Change(moved.X / picture.Width, moved.Y / picture.Height);
    }

    protected override void OnPointerReleased(PointerReleasedEventArgs e)
    {
        base.OnPointerReleased(e);
        if (_dragging == default) return;
        _dragging = default;
        e.Pointer.Capture(null);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        var step = e.KeyModifiers.HasFlag(KeyModifiers.Shift) ? 0.1 : 0.01;
        (double X, double Y)? by = e.Key switch
        {
            Key.Left => (-step, 0),
            Key.Right => (step, 0),
            Key.Up => (0, -step),
            Key.Down => (0, step),
            _ => null,
        };
        if (by is not { } move) return;
        _dragging = (true, true, true, true);
        _startCrop = Crop;
        Change(move.X, move.Y);
        _dragging = default;
        e.Handled = true;
    }

    /// <summary>Moves the dragged edges from where the drag began, keeping the crop on the picture and not too small.</summary>
    private void Change(double dx, double dy)
    {
        var (x, y, w, h) = _startCrop;
        var (left, top, right, bottom) = _dragging;
        if (left && right)
        {
            x = Math.Clamp(x + dx, 0, 1 - w);
            y = Math.Clamp(y + dy, 0, 1 - h);
        }
        else
        {
            var x2 = x + w;
            var y2 = y + h;
            if (left) x = Math.Clamp(x + dx, 0, x2 - Least);
            if (right) x2 = Math.Clamp(x2 + dx, x + Least, 1);
            if (top) y = Math.Clamp(y + dy, 0, y2 - Least);
            if (bottom) y2 = Math.Clamp(y2 + dy, y + Least, 1);
            w = x2 - x;
            h = y2 - y;
        }
        SetCurrentValue(CropProperty, new MediaCrop(x, y, w, h));
    }
}
