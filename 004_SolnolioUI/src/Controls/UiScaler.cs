using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Solnolio.UI.Controls;

/// <summary>
/// Draws one child at a scale of its own — a magnifier that leaves the rest of the window
/// alone.
/// </summary>
public sealed class UiScaler : LayoutTransformControl
{
    public static readonly StyledProperty<double> ScaleProperty =
        AvaloniaProperty.Register<UiScaler, double>(nameof(Scale), 1.0);

    /// <summary>
    /// Reapplied on every change; the constructor applies the default, which raises no change.
    /// </summary>
    static UiScaler() =>
        ScaleProperty.Changed.AddClassHandler<UiScaler>((scaler, _) => scaler.ApplyScale());

    public UiScaler() => ApplyScale();

    /// <summary>size drawn relative to its own size; 1 draws nothing differently</summary>
    public double Scale => GetValue(ScaleProperty);

    // Styled as a LayoutTransformControl, so that control's template applies.
    protected override Type StyleKeyOverride => typeof(LayoutTransformControl);

    private void ApplyScale()
    {
        // A scale of exactly 1 drops the transform instead of applying an identity one.
        LayoutTransform = Scale == 1.0 ? null : new ScaleTransform(Scale, Scale);
    }
}
