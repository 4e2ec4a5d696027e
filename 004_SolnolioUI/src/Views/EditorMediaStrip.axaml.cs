using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Solnolio.Core.Localization;

namespace Solnolio.UI.Views;

/// <summary>
/// Row of thumbnails for the entry's attached media. Each tile carries its own
/// remove button in the corner; below the row sit the buttons for adding media
/// from the library and for importing files.
/// </summary>
public partial class EditorMediaStrip : UserControl
{
    public EditorMediaStrip()
    {
        // Loads the markup; tile remove buttons bind through this control's DataContext, so it
        // must be an EditorMediaViewModel.
        InitializeComponent();
    }

}
