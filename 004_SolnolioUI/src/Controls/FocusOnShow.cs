using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace Solnolio.UI.Controls;

/// <summary>
/// Attached property: when a control with this set is attached to the visual tree,
/// it or its first focusable descendant takes focus. A single-line TextBox gets its
/// text selected so typing replaces the prefill; a multi-line one gets the caret at the end.
/// </summary>
public static class FocusOnShow
{
    public static readonly AttachedProperty<bool> IsEnabledProperty =
        AvaloniaProperty.RegisterAttached<Control, bool>("IsEnabled", typeof(FocusOnShow));

    static FocusOnShow()
    {
        IsEnabledProperty.Changed.AddClassHandler<Control>((control, e) =>
        {
            if (e.NewValue is bool enabled && enabled)
            {
                // Subscribed every time the control is attached, so a view that is removed and
                // shown again takes focus again.
                control.AttachedToVisualTree += OnAttached;
                // Already in the tree when enabled, so the attach event has passed; focus now
                // instead.
                if (control.IsAttachedToVisualTree())
                    Focus(control);
            }
            else
            {
                // Turning the property off only unsubscribes; focus is not taken back.
                control.AttachedToVisualTree -= OnAttached;
            }
        });
    }

    public static void SetIsEnabled(Control control, bool value) => control.SetValue(IsEnabledProperty, value);

    private static void OnAttached(object? sender, VisualTreeAttachmentEventArgs e)
    {
        if (sender is Control control)
            Focus(control);
    }

    private static void Focus(Control control)
    {
        // Deferred so templates and descendants exist before the search; descendants are searched
        // in visual tree order.
        Dispatcher.UIThread.Post(() =>
        {
            var target = control.Focusable
                ? control
                : control.GetVisualDescendants().OfType<InputElement>()
                    .FirstOrDefault(c => c.Focusable && c.IsEffectivelyEnabled && c.IsEffectivelyVisible);

            // A null target, with nothing focusable found, is skipped silently, and the TextBox
            // branches below then do not match.
            target?.Focus(NavigationMethod.Tab);

            if (target is TextBox { AcceptsReturn: true } box)
            {
                box.ClearSelection();
                // A null Text puts the caret at 0.
                box.CaretIndex = box.Text?.Length ?? 0;
            }
            else if (target is TextBox plain)
            {
                plain.SelectAll();
            }
        }, DispatcherPriority.Input);
    }
}
