using Avalonia.Controls;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    public MainView()
    {
        // Loads the markup; bindings expect a MainViewModel DataContext.
        InitializeComponent();
        RegisterDialogs();
        CharacterInput.SetHost(this, CharacterPanel);
        AddHandler(KeyDownEvent, OnShortcutKeyDown);
    }
}
