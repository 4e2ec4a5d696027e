using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Solnolio.UI.Services;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    public MainView()
    {
        // Loads the markup; bindings expect a MainViewModel DataContext.
        InitializeComponent();
        RegisterDialogs();
        LegendLines.ItemsPanel = new FuncTemplate<Panel?>(() => (Panel)XamlClosure_33.Build_7(null!));
        LegendLines.ItemTemplate = new FuncDataTemplate<LegendEntry>((_, _) => (Control)XamlClosure_33.Build_6(null!));
        LegendSymbols.ItemTemplate = new FuncDataTemplate<LegendEntry>((_, _) => (Control)XamlClosure_33.Build_8(null!));
        CharacterInput.SetHost(this, CharacterPanel);
    }
}
