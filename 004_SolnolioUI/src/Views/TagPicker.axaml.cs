using Avalonia.Controls;
using Avalonia.Input;
using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

/// <summary>
/// Tag picker. The trigger is an icon-only button that opens a flyout
/// working the picker's own selection; the chips themselves are the
/// caller's — rendering them is not this control's business.
/// </summary>
public partial class TagPicker : UserControl
{
    public TagPicker()
    {
        InitializeComponent();

        DropDown.Opened += async (_, _) =>
        {
            // Focus comes first so typing lands in the query while OpenAsync is still awaiting.
            Query.Focus();
            if (DataContext is TagPickerViewModel vm)
                await vm.OpenAsync();
        };

        Query.KeyDown += OnQueryKeyDown;
    }

    Avalonia.Controls.Primitives.FlyoutBase DropDown => Toggle.Flyout;

    /// <summary>
    /// Click is raised before the button's command runs, so hiding is posted to run afterwards
    /// rather than closing the flyout mid-click.
    /// </summary>
    void OnTaken(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        => Avalonia.Threading.Dispatcher.UIThread.Post(DropDown.Hide);

    void OnQueryKeyDown(object? sender, KeyEventArgs e)
    {
        if (e.Key != Key.Enter) return;

        if (DataContext is TagPickerViewModel vm)
        {
            // The flyout stays open when nothing was chosen. Enter is marked handled either way,
            // so it never reaches enclosing controls.
            if (vm.ChooseFirst())
                DropDown.Hide();

            e.Handled = true;
        }
    }
}
