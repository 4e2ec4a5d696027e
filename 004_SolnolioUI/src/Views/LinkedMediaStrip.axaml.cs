using Avalonia.Controls;

namespace Solnolio.UI.Views;

/// <summary>
/// Wrapping strip of linked media tiles with open and unlink actions.
/// Host binds a LinkedMediaViewModel.
/// </summary>
public partial class LinkedMediaStrip : UserControl
{
    /// <summary>
    /// Loads the XAML; the host must set DataContext to a LinkedMediaViewModel for compiled
    /// bindings.
    /// </summary>
    public LinkedMediaStrip() => InitializeComponent();
}
