using Avalonia.Controls;
using Avalonia.Input;

namespace Solnolio.UI.Views;

public partial class ResearchView : UserControl
{
    /// <summary>
    /// Layout, bindings and drag-drop permission are all declared in the markup.
    /// </summary>
    public ResearchView()
    {
        // Must run first; it loads the markup that defines this view.
        InitializeComponent();
    }
}
