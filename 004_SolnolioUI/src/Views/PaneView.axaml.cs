using Solnolio.UI.ViewModels;
using Avalonia.Controls;

namespace Solnolio.UI.Views;

/// <summary>
/// One pane of the workspace. A header (the position number and, when the
/// pane follows its left neighbour, a badge saying so) sits above the body,
/// which shows the section's content or a placeholder when there is none.
/// A thin marker along the top lights up while the pane is the active one.
/// Clicking anywhere on it makes it the active one.
/// </summary>
public partial class PaneView : UserControl
{
    /// <summary>
    /// A press does nothing while DataContext is not a PaneViewModel. Activate runs on every press,
    /// even when the pane is already active.
    /// </summary>
    public PaneView()
    {
        // Loads the XAML tree, so the header, body and marker exist before any press can arrive.
        InitializeComponent();

        // Listen on the way down, and also to presses a child has already
        // handled, so a click on any control inside the pane still counts.
        AddHandler(Avalonia.Input.InputElement.PointerPressedEvent, (_, _) =>
            (DataContext as PaneViewModel)?.Activate(), Avalonia.Interactivity.RoutingStrategies.Tunnel, true);
    }
}
