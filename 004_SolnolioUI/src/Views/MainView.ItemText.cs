using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views
{
    public partial class MainView : UserControl
    {
        // Item template: a single text line bound to the item's text property.
        private static Control BuildItemText(System.IServiceProvider? serviceProvider)
        {
            // A new TextBlock per call, since each list entry needs its own control instance.
            var textBlock = new TextBlock();
            // The path resolves against the TextBlock's DataContext, which the list sets to each
            // item, so text follows that item's change notifications.
            textBlock.Bind(TextBlock.TextProperty, new Binding("Text"));
            return textBlock;
        }
    }
}
