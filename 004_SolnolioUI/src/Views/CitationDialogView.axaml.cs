/*
 * Code-behind for an Avalonia user control whose constructor only builds its markup-defined
 * content.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Solnolio.UI.Views
{
    public partial class CitationDialogView : UserControl
    {
        public CitationDialogView()
        {
            InitializeComponent();
        }
    }
}
