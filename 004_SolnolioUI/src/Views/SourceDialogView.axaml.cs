/*
 * Avalonia user control whose constructor only loads its XAML-defined content.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Solnolio.UI.Views;

public partial class SourceDialogView : UserControl
{
    public SourceDialogView()
    {
        // Without this call the control's XAML content is never built.
        InitializeComponent();
    }
}
