/*
 * Builds the visual for one person entry, binding a right-docked life summary and a stacked title
 * and details to the row's data context by property name.
 */
using System.Text.Json;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using Solnolio.Core;
using Solnolio.Graph;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    private static Control BuildPersonRow()
    {
        var row = new DockPanel();

        var lifeSummary = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Top,
            Margin = new Thickness(8, 2, 0, 0)
        };
        // The summary is added before the text stack so it claims the right edge first.
        DockPanel.SetDock(lifeSummary, Dock.Right);
        lifeSummary.Classes.Add("people-life");
        lifeSummary.Bind(TextBlock.TextProperty, new Binding("LifeSummary"));
        row.Children.Add(lifeSummary);

        var lines = new StackPanel { Spacing = 1 };

        var title = new TextBlock { TextWrapping = TextWrapping.Wrap };
        title.Classes.Add("row-title");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        lines.Children.Add(title);

        var details = new TextBlock { TextWrapping = TextWrapping.Wrap };
        details.Classes.Add("people-life");
        details.Bind(TextBlock.TextProperty, new Binding("Details"));
        // When HasDetails is false the details line is hidden and takes no space.
        details.Bind(Visual.IsVisibleProperty, new Binding("HasDetails"));
        lines.Children.Add(details);

        // As the last child, the stack fills the width left beside the summary.
        row.Children.Add(lines);

        return row;
    }
}
