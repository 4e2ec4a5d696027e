/*
 * Moves keyboard focus to a chosen element after the control that carries the Target attached
 * property is clicked. Setting Target subscribes the control to the Click routed event, and
 * OnClick reads the target back and posts the focus call at Input priority. The target is checked
 * again when the posted call runs, because it may have been detached, hidden or disabled by then.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace Solnolio.UI.Controls;

public static class FocusAfterPick
{
    public static readonly AttachedProperty<InputElement?> TargetProperty =
        AvaloniaProperty.RegisterAttached<Control, InputElement?>("Target", typeof(FocusAfterPick));

    static FocusAfterPick()
    {
        TargetProperty.Changed.AddClassHandler<Control>((control, e) =>
        {
            // Removing first keeps a single subscription when Target changes, and a null Target
            // leaves none.
            control.RemoveHandler(Button.ClickEvent, OnClick);
            if (e.NewValue is not null)
                control.AddHandler(Button.ClickEvent, OnClick, RoutingStrategies.Direct | RoutingStrategies.Bubble);
        });
    }

    public static InputElement? GetTarget(Control control) => control.GetValue(TargetProperty);

    private static void OnClick(object? sender, RoutedEventArgs e)
    {
        if (sender is not Control { } button || GetTarget(button) is not { } target)
            return;

        Dispatcher.UIThread.Post(() =>
        {
            if (target.IsAttachedToVisualTree() && target.IsEffectivelyVisible && target.IsEffectivelyEnabled)
                target.Focus(NavigationMethod.Tab);
        }, DispatcherPriority.Input);
    }
}
