using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    public MainView()
    {
        // Loads MainView.axaml; named canvases like ToprankText exist only after this.
        InitializeComponent();
    }
}
