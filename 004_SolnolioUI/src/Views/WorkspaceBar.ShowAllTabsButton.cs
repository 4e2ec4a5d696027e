/*
 * Declares a styled boolean property on WorkspaceBar, true by default, that XAML, styles or
 * bindings can set.
 */
using Avalonia;
using Avalonia.Controls;

namespace Solnolio.UI.Views;

public partial class WorkspaceBar : UserControl
{
    public static readonly StyledProperty<bool> ShowAllTabsButtonProperty =
        AvaloniaProperty.Register<WorkspaceBar, bool>(
            nameof(ShowAllTabsButton),
            defaultValue: true);

    /// <summary>
    /// The wrapper reads and writes the registered property, so code, styles and bindings share one
    /// value.
    /// </summary>
    public bool ShowAllTabsButton
    {
        get => GetValue(ShowAllTabsButtonProperty);
        set => SetValue(ShowAllTabsButtonProperty, value);
    }
}
