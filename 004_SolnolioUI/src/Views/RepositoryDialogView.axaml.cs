/*
 * Avalonia user control whose constructor builds its UI from the paired XAML markup.
 */
using Avalonia.Controls;

namespace Solnolio.UI.Views;

public partial class RepositoryDialogView : UserControl
{
    public RepositoryDialogView()
    {
        InitializeComponent();
    }
}
