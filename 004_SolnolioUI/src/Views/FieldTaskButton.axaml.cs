/*
 * Hides the flyout of the button whose popup holds the clicked control, queuing the hide on the UI
 * thread.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.LogicalTree;
using Avalonia.Threading;

namespace Solnolio.UI.Views;

public partial class FieldTaskButton : UserControl
{
    public FieldTaskButton() => this.InitializeComponent();
}

internal static class FlyoutMenus
{
    public static void CloseAfterClick(object sender)
    {
        Control? popupTree = sender as Control;
        // Each step can be null (a non-control sender, no enclosing Popup, no placement target),
        // and then nothing is hidden.
        Control? target = (popupTree?.FindLogicalAncestorOfType<Popup>(includeSelf: false))?.PlacementTarget;
        if (target is Button { Flyout: { } flyout })
            Dispatcher.UIThread.Post(flyout.Hide);
    }
}
