using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Solnolio.UI.Views;

public partial class AppBar : UserControl
{
    /// <summary>
    /// Builds the item lists whose commands bind through the ItemsControl DataContext.
    /// </summary>
    public AppBar() => InitializeComponent();
}
