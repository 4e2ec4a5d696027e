/*
 * Renders a geometry drawn in a 24-unit box as a line icon that scales to any square size. Measure
 * always asks for a Size-by-Size square, and Render scales the geometry by Size/24 and strokes it
 * with Foreground. Changing Data, StrokeThickness or Foreground only repaints; changing Size
 * re-measures.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Media;

namespace Solnolio.UI.Controls;

/// <summary>
/// A line icon: a Geometry drawn at the foreground color. The data spaces are normalized to a 24 x 24 box so that one StrokeThickness serves every size.
/// </summary>
public class Icon : Control {
  public static readonly StyledProperty<Geometry?> DataProperty = AvaloniaProperty.Register<Icon, Geometry?>("Data");
  public static readonly StyledProperty<double> SizeProperty = AvaloniaProperty.Register<Icon, double>("Size", 16);
  public static readonly StyledProperty<double> StrokeThicknessProperty = AvaloniaProperty.Register<Icon, double>("StrokeThickness", 1.5);
  public static readonly StyledProperty<IBrush?> ForegroundProperty = TextElement.ForegroundProperty.AddOwner<Icon>();

  static Icon() {
    AffectsRender<Icon>(DataProperty, StrokeThicknessProperty, ForegroundProperty);
    AffectsMeasure<Icon>(SizeProperty);
  }

  public Geometry? Data {
    get => GetValue(DataProperty);
    set => SetValue(DataProperty, value);
  }

  public double Size {
    get => GetValue(SizeProperty);
    set => SetValue(SizeProperty, value);
  }

  public double StrokeThickness {
    get => GetValue(StrokeThicknessProperty);
    set => SetValue(StrokeThicknessProperty, value);
  }

  public IBrush? Foreground => GetValue(ForegroundProperty);

  /// <summary>
  /// Ignores availableSize, so the icon keeps its square even when its slot is smaller.
  /// </summary>
  protected override Size MeasureOverride(Size availableSize) => new(Size, Size);

  public override void Render(DrawingContext context) {
    // Without geometry or foreground nothing is drawn, but the measured square is still kept.
    if (Data is null || Foreground is null) return;
    var scale = Size / 24d;
    // The transform scales the pen too, so the thickness is divided back: Size 32 gives scale
    // 1.333 and a 1.125 pen, which draws as 1.5 on screen.
    var pen = new Pen(Foreground, StrokeThickness / scale, lineCap: PenLineCap.Round, lineJoin: PenLineJoin.Round);
    using (context.PushTransform(Matrix.CreateScale(scale, scale))) context.DrawGeometry(null, pen, Data);
  }
}
