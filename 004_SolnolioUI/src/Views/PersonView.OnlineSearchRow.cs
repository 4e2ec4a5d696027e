/*
 * Builds one grid row in code, and every control binds by property name to the row's DataContext
 * instead of being set directly. The checkbox, the label stack and the text box read IsChecked,
 * Fact, Field and Value, and flags such as CanTick, IsPersonFact, HasField and HasValue switch
 * them on or off.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    // One row of the online search field list: include checkbox, label with hint, editable value.
    internal static Control BuildOnlineSearchRow()
    {
        // A fixed 28-pixel checkbox column comes first, then label and value split the remaining
        // width 2:5, so 700 spare pixels give 200 and 500.
        var row = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("28,2*,5*")
        };
        row.Classes.Add("online-search-row");
        // The empty class is present while HasValue is false, so styles can target rows without a
        // value.
        row.BindClass("empty", new Binding("!HasValue"), null);

        var includeBox = new CheckBox
        {
            VerticalAlignment = VerticalAlignment.Center
        };
        includeBox.Bind(ToggleButton.IsCheckedProperty, new Binding("IsChecked"));
        includeBox.Bind(InputElement.IsEnabledProperty, new Binding("CanTick"));
        // When hidden, the fixed first column keeps its width, so labels stay aligned across rows.
        includeBox.Bind(Visual.IsVisibleProperty, new Binding("IsPersonFact"));
        // The checkbox shows no text, so it takes its accessible name from Fact.
        includeBox.Bind(AutomationProperties.NameProperty, new Binding("Fact"));
        row.Children.Add(includeBox);

        var labelPanel = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Center
        };
        Grid.SetColumn(labelPanel, 1);
        row.Children.Add(labelPanel);

        var label = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap
        };
        label.Bind(TextBlock.TextProperty, new Binding("Fact"));
        labelPanel.Children.Add(label);

        var hint = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap
        };
        hint.Classes.Add("muted");
        hint.Classes.Add("small");
        hint.Bind(TextBlock.TextProperty, new Binding("Field"));
        hint.Bind(Visual.IsVisibleProperty, new Binding("HasField"));
        labelPanel.Children.Add(hint);

        var valueBox = new TextBox
        {
            VerticalAlignment = VerticalAlignment.Center
        };
        Grid.SetColumn(valueBox, 2);
        valueBox.Bind(TextBox.TextProperty, new Binding("Value"));
        // Without a value the box is disabled rather than hidden, which keeps the column layout
        // intact.
        valueBox.Bind(InputElement.IsEnabledProperty, new Binding("HasValue"));
        valueBox.Bind(AutomationProperties.NameProperty, new Binding("Fact"));
        row.Children.Add(valueBox);

        return row;
    }
}
