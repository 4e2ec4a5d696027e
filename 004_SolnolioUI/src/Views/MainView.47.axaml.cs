using Solnolio.UI.ViewModels;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Routes the current pane selection into the ViewModel in a single call.
    /// </summary>
    private void OnSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        if (DataContext is not MainViewModel vm)
            return;
        vm.SelectPane(PaneList.SelectedItems);
    }

    /// <summary>
    /// Tray "Choose Type" popup: apply the link kind the user picked.
    /// </summary>
    private void OnPickLinkKind(object? sender, RoutedEventArgs e)
    {
        if (DataContext is not MainViewModel vm)
            return;
        // The parameter must be a string bool.TryParse accepts, "true" or "false" in any case;
        // anything else leaves the link kind unchanged.
        if (sender is not Button { CommandParameter: string isLink } || !bool.TryParse(isLink, out var link))
            return;
        vm.ApplyLinkKind(link);
        vm.ResolveChosenTrayItem();
    }

    /// <summary>
    /// Delete key in the pane list — routes to MainViewModel.DeletePane.
    /// </summary>
    private void PaneList_KeyDown(object? sender, KeyEventArgs e)
    {
        // With several panes selected, only SelectedItem reaches DeletePane.
        if (e.Key != Key.Delete || PaneList.SelectedItem is not MediaListItem item)
            return;

        if (DataContext is MainViewModel vm)
        {
            vm.DeletePane(item);
            // Handled only after a delete, so without a MainViewModel the key keeps routing.
            e.Handled = true;
        }
    }
}
