/*
 * Builds in code a task row whose plain bindings ("Title", "IsDone", "Status" and others) resolve
 * against the row's DataContext, taken to be a task item. Its commands are reached through
 * ViewModelBinding on the nearest enclosing UserControl. Both buttons pass the row's DataContext
 * as the command parameter.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Solnolio.Core.Localization;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    // Row for a single task: opens the task on click, offers a "looks resolved"
    // link and shows the task's status in a badge.
    private static Control BuildTaskRow()
    {
        var row = new Button();
        row.Classes.Add("menu-row");
        row.Classes.Add("person-task");
        row.Bind(Button.CommandProperty, ViewModelBinding("EditTaskCommand"));
        // A Binding with no path yields the DataContext itself, so the command receives the task
        // item, not one of its properties.
        row.Bind(Button.CommandParameterProperty, new Binding());
        ToolTip.SetTip(row, Texts.Person.OpenTaskTip);
        row.Bind(AutomationProperties.NameProperty, new Binding("Title") { Converter = PersonViewTexts.OpenTask });

        // The title column takes the remaining width and wraps, while the link and badge columns
        // size to their content.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto"),
            ColumnSpacing = 12,
        };
        row.Content = grid;

        var title = new TextBlock();
        title.Classes.Add("row-title");
        // BindClass adds the class while the bound value is true and removes it when false.
        title.BindClass("done", new Binding("IsDone"), null);
        title.BindClass("priority-high", new Binding("IsHighPriority"), null);
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        title.TextWrapping = TextWrapping.Wrap;
        title.VerticalAlignment = VerticalAlignment.Center;
        grid.Children.Add(title);

        var resolved = new Button();
        Grid.SetColumn(resolved, 1);
        resolved.Classes.Add("link");
        // Shown only while the task's LooksResolved is true; when hidden, its Auto column
        // collapses to zero width.
        resolved.Bind(Visual.IsVisibleProperty, new Binding("LooksResolved"));
        resolved.VerticalAlignment = VerticalAlignment.Center;
        resolved.Bind(Button.CommandProperty, ViewModelBinding("CloseResolvedTaskCommand"));
        resolved.Bind(Button.CommandParameterProperty, new Binding());
        ToolTip.SetTip(resolved, Texts.Person.LooksResolvedTip);
        resolved.Bind(AutomationProperties.NameProperty, new Binding("Title") { Converter = PersonViewTexts.LooksResolved });
        resolved.Content = new TextBlock { Text = Texts.Person.LooksResolved };
        grid.Children.Add(resolved);

        var badge = new Border();
        Grid.SetColumn(badge, 2);
        badge.Classes.Add("chip");
        badge.Classes.Add("badge");
        // The "!" prefix negates IsDone, so the badge carries "open" exactly while the task is not
        // done.
        badge.BindClass("open", new Binding("!IsDone"), null);
        badge.VerticalAlignment = VerticalAlignment.Center;
        var status = new TextBlock();
        status.Bind(TextBlock.TextProperty, new Binding("Status"));
        badge.Child = status;
        grid.Children.Add(badge);

        return row;
    }

    // Binds to a member of the PersonViewModel held by the enclosing UserControl.
    private static Binding ViewModelBinding(string path)
    {
        // Each row's own DataContext is the task item, so commands must come from the ancestor
        // UserControl's DataContext instead.
        return new Binding("DataContext." + path)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(UserControl),
            },
        };
    }
}
