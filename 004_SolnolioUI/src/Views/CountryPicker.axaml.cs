using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class CountryPicker : UserControl
{
    /// <summary>
    /// Throws if Toggle has no flyout; the markup always sets Button.Flyout, so the constructor
    /// relies on that.
    /// </summary>
    private FlyoutBase DropDown => Toggle.Flyout!;

    public CountryPicker()
    {
        InitializeComponent();

        DropDown.Opened += (_, _) =>
        {
            // Reset the list, then scroll the current selection into view and
            // focus the search box.
            (DataContext as CountryPickerViewModel)?.Reset();

            // Posted so the scroll and focus run after the just-opened popup has laid out its list
            // and search box.
            Dispatcher.UIThread.Post(() =>
            {
                if (DataContext is CountryPickerViewModel vm)
                {
                    List.ScrollIntoView(vm.Selected);
                }

                Query.Focus();
            });
        };

        // Enter selects the first listed result.
        Query.KeyDown += OnQueryKeyDown;
    }

    /// <summary>
    /// Closes the drop-down when an item is clicked. The hide is deferred to
    /// the dispatcher.
    /// </summary>
    private void OnCountryClicked(object? sender, RoutedEventArgs e) =>
        Dispatcher.UIThread.Post(DropDown.Hide);

    private void OnQueryKeyDown(object? sender, KeyEventArgs e)
    {
        if (e.Key != Key.Enter)
        {
            return;
        }

        if (DataContext is CountryPickerViewModel vm)
        {
            if (vm.ChooseFirst())
            {
                DropDown.Hide();
            }

            // Enter is marked handled even when nothing matched, so the drop-down stays open.
            e.Handled = true;
        }
    }
}
