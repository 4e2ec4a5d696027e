/*
 * Keeps focus moving sensibly between the date text box, its choices popup and its estimate popup,
 * and reports changes to the DateFieldViewModel in DataContext. Focus checks are posted to the
 * dispatcher so they see where focus ended up.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Solnolio.UI.ViewModels;
namespace Solnolio.UI.Views;

public partial class DateField : UserControl
{
    public DateField()
    {
        InitializeComponent();

        Input.GotFocus += (_, _) => (DataContext as DateFieldViewModel)?.Reopen();
        // Moving focus into the choices popup counts as staying inside, so the list stays open and
        // Leave is not called.
        Input.LostFocus += (_, _) => Dispatcher.UIThread.Post(() =>
        {
            var focused = FocusedElement();
            bool stillInside = focused != null &&
                (focused == Input || ChoicesPopup.Child?.IsVisualAncestorOf(focused) == true);
            if (!stillInside)
            {
                if (DataContext is DateFieldViewModel vm)
                {
                    vm.IsChoiceOpen = false;
                    vm.Leave();
                }
            }
        }, DispatcherPriority.Input);

        // Puts focus on the first TextBox inside the estimate popup once it has opened.
        EstimatePopup.Opened += (_, _) =>
            Dispatcher.UIThread.Post(
                () => EstimatePopup.Child?.GetVisualDescendants()
                    .OfType<TextBox>().FirstOrDefault()?.Focus(NavigationMethod.Tab),
                DispatcherPriority.Input);
        EstimatePopup.Closed += (_, _) => Dispatcher.UIThread.Post(() =>
        {
            var focused = FocusedElement();
            // Focus returns to Input only if it was lost, is detached or sits in the closed popup;
            // focus moved elsewhere is left alone.
            if (focused == null || !focused.IsAttachedToVisualTree() ||
                EstimatePopup.Child?.IsVisualAncestorOf(focused) == true)
                Input.Focus(NavigationMethod.Tab);
        }, DispatcherPriority.Input);
        EstimatePopup.Child?.AddHandler(KeyDownEvent, (_, e) =>
        {
            if (e.Key == Key.Escape && DataContext is DateFieldViewModel vm)
            {
                vm.IsEstimateOpen = false;
                // Marking the key handled stops Escape from bubbling further.
                e.Handled = true;
            }
        }, RoutingStrategies.Bubble, handledEventsToo: false);
    }

    /// <summary>
    /// Null when the control has no top level or the focused element is not a Visual.
    /// </summary>
    private Visual? FocusedElement() =>
        TopLevel.GetTopLevel(this)?.FocusManager?.GetFocusedElement() as Visual;
}
