/*
 * Builds in code the controls for one people filter row, plus a data template for relative rows.
 * The row's bindings name no source, so they resolve against the item set as its DataContext.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Markup.Xaml.Templates;
using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    private static Control BuildPeopleFilterRow()
    {
        // The star column gives the check box all the width left after the count and leave-out
        // toggle take their natural size.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto")
        };
        grid.Classes.Add("filter-row");

        var check = new CheckBox();
        check.Bind(ToggleButton.IsCheckedProperty, new Binding("IsSelected"));
        // The check box content is a panel rather than text, so screen readers are given the label
        // explicitly.
        check.Bind(AutomationProperties.NameProperty, new Binding("Label"));

        var content = new DockPanel();

        var dot = new Ellipse();
        DockPanel.SetDock(dot, Dock.Left);
        dot.Classes.Add("tag-dot");
        dot.Bind(Shape.FillProperty, new Binding("Brush"));
        // When an item has no brush, the dot and its margin drop out of layout, so the label
        // starts flush.
        dot.Bind(Visual.IsVisibleProperty, new Binding("HasBrush"));
        dot.Margin = new Thickness(0, 0, 6, 0);
        content.Children.Add(dot);

        var label = new TextBlock();
        label.Bind(TextBlock.TextProperty, new Binding("Label"));
        // Long labels end in an ellipsis instead of crowding the count and toggle.
        label.TextTrimming = TextTrimming.CharacterEllipsis;
        content.Children.Add(label);

        check.Content = content;
        grid.Children.Add(check);

        var count = new TextBlock();
        Grid.SetColumn(count, 1);
        count.Classes.Add("filter-count");
        count.Bind(TextBlock.TextProperty, new Binding("CountText"));
        grid.Children.Add(count);

        var leaveOut = new ToggleButton();
        Grid.SetColumn(leaveOut, 2);
        leaveOut.Classes.Add("filter-not");
        leaveOut.Bind(ToggleButton.IsCheckedProperty, new Binding("IsExcluded"));
        leaveOut.Content = Texts.People.LeaveOut;
        leaveOut.Bind(ToolTip.TipProperty, new Binding("LeaveOutTip"));
        leaveOut.Bind(AutomationProperties.NameProperty, new Binding("LeaveOutTip"));
        grid.Children.Add(leaveOut);

        return grid;
    }

    private static IDataTemplate BuildRelativeRowTemplate()
    {
        // The item and name scope arguments are ignored, so the built control gets its item
        // through the inherited DataContext.
        return new FuncDataTemplate<RelativeRow>((_, _) => BuildRelativeRow());
    }
}
