/*
 * Avalonia user control whose constructor builds its visual content from the paired XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
namespace Solnolio.UI.Views;
public partial class SourceDialogView : UserControl
{
    public SourceDialogView()
    {
        AvaloniaXamlLoader.Load(this);
    }

}
