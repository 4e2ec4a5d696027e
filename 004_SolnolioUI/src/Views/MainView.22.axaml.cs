using Avalonia.Controls;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    public MainView()
    {
        // Loads the markup; bindings expect a MainViewModel DataContext.
        InitializeComponent();
    }
}
