/*
 * Avalonia user control whose constructor loads its markup.
 */
using Avalonia.Controls;

namespace Solnolio.UI.Views;

public partial class CitationDialogView : UserControl
{
    public CitationDialogView()
    {
        // Builds the controls declared in markup; without it the view stays empty.
        InitializeComponent();
    }
}
