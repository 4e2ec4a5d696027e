/*
 * Builds a grid row in code that pairs a bound text label with a combo box, both taking their data
 * from the row's data context.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Solnolio.UI.ViewModels;
using Avalonia.Media;
using Avalonia.Automation;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    private static Control BuildItemText()
    {
        return new TextBlock
        {
            [!TextBlock.TextProperty] = new Binding("Title")
        };
    }

    internal static Control BuildOnlineSearchChoiceRow()
    {
        // Column 0 is a fixed 28-pixel gap left empty, and the rest splits 2:5, so at 728 pixels
        // the label gets 200 and the combo box gets 500.
        var row = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("28,2*,5*")
        };
        // Lets styles target this row through the online-search-row class.
        row.Classes.Add("online-search-row");

        var label = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            TextWrapping = TextWrapping.Wrap,
            [!TextBlock.TextProperty] = new Binding("Label")
        };
        Grid.SetColumn(label, 1);
        row.Children.Add(label);

        var options = new ComboBox
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Center,
            ItemTemplate = new FuncDataTemplate<TreeOption>((_, _) => BuildTreeOptionText()),
            [!ItemsControl.ItemsSourceProperty] = new Binding("Options"),
            [!ComboBox.SelectedItemProperty] = new Binding("Selected"),
            [!AutomationProperties.NameProperty] = new Binding("Label")
        };
        Grid.SetColumn(options, 2);
        row.Children.Add(options);

        return row;
    }

    private static Control BuildTreeOptionText()
    {
        return new TextBlock
        {
            [!TextBlock.TextProperty] = new Binding("Name")
        };
    }
}
