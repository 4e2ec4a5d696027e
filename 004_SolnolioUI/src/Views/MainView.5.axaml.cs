/*
 * Builds two controls in code for the main view: an empty wrap panel, and a text block bound to
 * StatusMessage.
 */
using Avalonia.Controls;
using Avalonia.Data;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    private static Control BuildWrapPanel()
    {
        return new WrapPanel();
    }

    private static Control BuildStatusMessageText()
    {
        var textBlock = new TextBlock();
        // The path resolves against the inherited DataContext, so the text stays empty until it
        // exposes StatusMessage.
        textBlock.Bind(TextBlock.TextProperty, new Binding("StatusMessage"));
        return textBlock;
    }
}
