/*
 * Routes resizing and keyboard input from the graph view to the MainViewModel held in DataContext,
 * and does nothing when DataContext is any other type. Every resize runs FitCommand. Space runs
 * TapCommand; the other shortcuts only act when no modifier keys are held.
 */
using Solnolio.UI.ViewModels;
using Avalonia.Controls;
using Avalonia.Input;

namespace Solnolio.UI.Views;

public partial class GraphView : UserControl
{
    public GraphView()
    {
        InitializeComponent();
        SizeChanged += (_, _) => { if (DataContext is MainViewModel vm) vm.FitCommand.Execute(null); };
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (DataContext is MainViewModel vm)
        {
            if (e.Key == Key.Space)
            {
                // Space is the tap accelerator, only when the view itself is the source.
                if (e.Source == this)
                {
                    vm.TapCommand.Execute(null);
                    e.Handled = true;
                }
                // Returning here means base.OnKeyDown never sees Space, even when another element
                // raised it and the tap did not run.
                return;
            }
            // Shift+Up or Ctrl+Tab, for example, skip this switch and go straight to the base
            // handler.
            if (e.KeyModifiers == KeyModifiers.None)
            {
                switch (e.Key)
                {
                    // Handled takes MoveSelection's result, so an arrow press it reports false for
                    // stays unhandled for other handlers.
                    case Key.Up: e.Handled = vm.MoveSelection(0, -1); break;
                    case Key.Down: e.Handled = vm.MoveSelection(0, 1); break;
                    case Key.Left: e.Handled = vm.MoveSelection(-1, 0); break;
                    case Key.Right: e.Handled = vm.MoveSelection(1, 0); break;
                    case Key.Tab:
                        vm.TabNext();
                        e.Handled = true;
                        break;
                    case Key.Escape:
                        vm.Deselect();
                        e.Handled = true;
                        break;
                    case Key.Enter:
                        // With no selected card, Enter and Delete stay unhandled and pass on.
                        if (vm.SelectedCard != null) { vm.EditCommand.Execute(null); e.Handled = true; }
                        break;
                    case Key.Delete:
                        if (vm.SelectedCard != null) { vm.RemoveCommand.Execute(null); e.Handled = true; }
                        break;
                }
            }
        }
        // Every key except Space reaches here, handled or not.
        base.OnKeyDown(e);
    }
}
