using System;
using Solnolio.UI.Services;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Solnolio.UI.Controls;

/// <summary>
/// One symbol of a kin mark, in its theme color, for places where a mark appears on its own, such as the marks
/// settings. A Line symbol is a filled circle in its line's color; MarriedIn is an open ring; DirectLine and Blood
/// are diamonds, filled for DirectLine.
/// </summary>
public sealed class KinSwatch : Control {
  public static readonly StyledProperty<string?> ColorIdProperty =
    AvaloniaProperty.Register<KinSwatch, string?>(nameof(ColorId));

  public static readonly StyledProperty<KinSymbol> SymbolProperty =
    AvaloniaProperty.Register<KinSwatch, KinSymbol>(nameof(Symbol), KinSymbol.Line);

  public static readonly StyledProperty<double> SizeProperty =
    AvaloniaProperty.Register<KinSwatch, double>(nameof(Size), 12);

  static KinSwatch() {
    AffectsRender<KinSwatch>(ColorIdProperty, SymbolProperty);
    AffectsMeasure<KinSwatch>(SizeProperty);
  }

  public string? ColorId => GetValue(ColorIdProperty);
  public KinSymbol Symbol => GetValue(SymbolProperty);

  public double Size {
    get => GetValue(SizeProperty);
    set => SetValue(SizeProperty, value);
  }

  protected override Size MeasureOverride(Size availableSize) => new(Size, Size);

  public override void Render(DrawingContext context) {
    // Drawn in the largest centered square, so a non-square bounds still gives a round or diamond
    // symbol.
    var size = Math.Min(Bounds.Width, Bounds.Height);
    var bounds = new Rect((Bounds.Width - size) / 2, (Bounds.Height - size) / 2, size, size);
    var key = Symbol switch {
      KinSymbol.Line => KinMarkPainter.ColorKey(ColorId ?? ""),
      KinSymbol.DirectLine or KinSymbol.Blood => "Solnolio.Brush.TextMuted",
      _ => "Solnolio.Brush.KinHome"
    };
    // Without a matching brush in the current theme, nothing is drawn.
    if (!this.TryFindResource(key, ActualThemeVariant, out var resource) || resource is not IBrush brush) return;
    switch (Symbol) {
      case KinSymbol.MarriedIn: {
        // The same open ring the line mark draws for a spouse (KinMarkPainter.Draw).
        var thickness = size * 0.24;
        var outer = size / 2 - thickness / 2;
        context.DrawEllipse(null, new Pen(brush, thickness), bounds.Center, outer, outer);
        break;
      }
      case KinSymbol.DirectLine or KinSymbol.Blood: KinMarkPainter.DrawDiamond(context, bounds, brush, Symbol == KinSymbol.DirectLine); break;
      default: context.DrawEllipse(brush, null, bounds.Center, size / 2, size / 2); break;
    }
  }
}
