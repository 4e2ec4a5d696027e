using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.VisualTree;

namespace Solnolio.UI.Controls;

/// <summary>
/// A StackPanel that draws one hover glider across its children: it slides instead of recoloring.
/// </summary>
public class GlideStackPanel : StackPanel {
  public static readonly StyledProperty<IBrush?> HoverBrushProperty = HoverGlider.HoverBrushProperty.AddOwner<GlideStackPanel>();
  public static readonly StyledProperty<CornerRadius> HoverCornerRadiusProperty = HoverGlider.HoverCornerRadiusProperty.AddOwner<GlideStackPanel>();

  /// <summary>
  /// The glider's layer is an extra visual child beside the panel's own children, so only this
  /// panel measures, arranges and repaints it.
  /// </summary>
  private readonly HoverGlider _glider;

  static GlideStackPanel() {
    // The glider is arranged by hand and isn't the panel's child, so a color change has to be repainted here.
    HoverBrushProperty.Changed.AddClassHandler<GlideStackPanel>((panel, _) => panel._glider.Layer.InvalidateVisual());
    HoverCornerRadiusProperty.Changed.AddClassHandler<GlideStackPanel>((panel, _) => panel._glider.Layer.InvalidateVisual());
  }

  public GlideStackPanel() {
    // The glider is built before its layer is added, so the static property handlers can reach
    // _glider on any instance.
    _glider = new HoverGlider(this);
    VisualChildren.Add(_glider.Layer);
    // Hover must always be detectable, so a transparent background is set.
    Background = Brushes.Transparent;
  }

  protected override Size MeasureOverride(Size availableSize) {
    var size = base.MeasureOverride(availableSize);
    // The layer is measured against the full available size, but only the children's size is
    // reported back, so it never widens the panel.
    _glider.Layer.Measure(availableSize);
    return size;
  }

  protected override Size ArrangeOverride(Size finalSize) {
    var size = base.ArrangeOverride(finalSize);
    // The layer covers exactly the size the children took, and only after they are arranged does
    // Arranged run, so the glider can use their final bounds.
    _glider.Layer.Arrange(new Rect(size));
    _glider.Arranged();
    return size;
  }

  protected override void OnPointerMoved(Avalonia.Input.PointerEventArgs e) {
    base.OnPointerMoved(e);
    _glider.PointerMoved(e);
  }

  protected override void OnPointerExited(Avalonia.Input.PointerEventArgs e) {
    base.OnPointerExited(e);
    _glider.PointerExited();
  }

  protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
    base.OnDetachedFromVisualTree(e);
    _glider.Detached();
  }
}
