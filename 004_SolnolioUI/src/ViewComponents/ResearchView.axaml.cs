/*
 * Avalonia user control whose code-behind marks a pressed control with the "is-dragging" style
 * class and clears it on release, so styles can react.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewComponents;

public partial class ResearchView : UserControl
{
    public ResearchView() { InitializeComponent(); }

    private void OnDragPressed(object? sender, PointerPressedEventArgs e)
    {
        // Senders that are not a Control are ignored.
        if (sender is Control c) c.Classes.Add("is-dragging");
    }

    private void OnDragReleased(object? sender, RoutedEventArgs e)
    {
        if (sender is Control c) c.Classes.Remove("is-dragging");
    }
}
