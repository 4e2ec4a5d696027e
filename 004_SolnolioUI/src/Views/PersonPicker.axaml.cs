using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Threading;
using Solnolio.Core.Names;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PersonPicker : UserControl
{
    public PersonPicker()
    {
        InitializeComponent();
        Query.KeyDown += OnQueryKeyDown;
    }

    public event EventHandler? PersonChosen;

    public void FocusSearch() => Query.Focus();

    private void OnPersonClicked(object? sender, RoutedEventArgs e)
    {
        // Click comes before the row's Command, so the host hears of the choice once the Command has
        // passed the item to ChooseCommand.
        Dispatcher.UIThread.Post(() => PersonChosen?.Invoke(this, EventArgs.Empty));
    }

    private void OnQueryKeyDown(object? sender, KeyEventArgs e)
    {
        // Enter picks the top result when one is on offer:
        if (e.Key == Key.Enter && DataContext is PersonSearchViewModel vm
            && vm.Results is { Count: > 0 })
        {
            // The pick runs through the view model before PersonChosen fires, so the host sees the
            // new choice; Handled stops the TextBox acting on Enter again.
            vm.ChooseCommand.Execute(vm.Results[0]);
            PersonChosen?.Invoke(this, EventArgs.Empty);
            e.Handled = true;
        }
        // ...otherwise, with no match, Enter adds a new person:
        else if (e.Key == Key.Enter && DataContext is PersonSearchViewModel { FoundNone: true, CanAddNew: true } empty)
        {
            // Unlike a pick, adding raises no PersonChosen, so the host is not told here.
            empty.AddNewPersonCommand.Execute(null);
            e.Handled = true;
        }
    }
}
