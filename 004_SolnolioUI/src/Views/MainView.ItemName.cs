/*
 * Builds a text block whose text is bound to the Name property of its data context, for showing an
 * item's name.
 */
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    private static TextBlock BuildItemText()
    {
        var text = new TextBlock();
        text.Bind(TextBlock.TextProperty, new Binding("Name"));
        return text;
    }
}
