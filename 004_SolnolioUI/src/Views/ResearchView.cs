/*
 * Builds, entirely in code, the control tree for one research item laid out as a five-column table
 * row. Every visible value comes from a binding path, so the row shows nothing until it gets a
 * DataContext exposing properties such as Title, About, Priority, Status and Updated. Each call
 * returns a new, independent tree.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Solnolio.UI.Controls;
using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class ResearchView : UserControl
{
    private static Control BuildResearchItemRow()
    {
        // Five columns are declared, and the five children below are added in the same order:
        // title, person, priority, status, last updated. Adding, removing or reordering a child
        // without changing the matching column misaligns the row.
        var row = new TableRowPanel { ColumnSpacing = 10 };
        row.Columns.Add(new TableColumn { Fill = true, MinWidth = 140 });
        row.Columns.Add(new TableColumn { MinWidth = 90, MaxShare = 0.35 });
        row.Columns.Add(new TableColumn());
        row.Columns.Add(new TableColumn());
        row.Columns.Add(new TableColumn());

        // Title and details
        var titlePanel = new StackPanel
        {
            Spacing = 1,
            VerticalAlignment = VerticalAlignment.Center
        };
        row.Children.Add(titlePanel);

        var title = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis };
        title.Classes.Add("row-title");
        // The "!IsOpen" path negates the value, so "done" is applied exactly when the item is not
        // open.
        title.BindClass("done", new Binding("!IsOpen"), null);
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        titlePanel.Children.Add(title);

        var details = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis };
        details.Classes.Add("people-life");
        details.Bind(TextBlock.TextProperty, new Binding("Subline"));
        // The details line stays hidden whenever HasSubline is false, even if Subline has text.
        details.Bind(Visual.IsVisibleProperty, new Binding("HasSubline"));
        titlePanel.Children.Add(details);

        // Person name and life dates
        var personGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            ColumnSpacing = 6,
            VerticalAlignment = VerticalAlignment.Center
        };
        // The tooltip sits on the whole grid rather than the name, so hovering either the name or
        // the life dates shows AboutAll.
        personGrid.Bind(ToolTip.TipProperty, new Binding("AboutAll"));
        row.Children.Add(personGrid);

        var personName = new NameBlock();
        personName.Classes.Add("small");
        // Both the structured name parts and the plain About text are bound, so the NameBlock
        // receives both forms.
        personName.Bind(NameBlock.PersonNameProperty, new Binding("AboutParts"));
        personName.Bind(NameBlock.TextProperty, new Binding("About"));
        personGrid.Children.Add(personName);

        var personLife = new TextBlock();
        // Column 1 is the Auto column, so the life dates take only their natural width and the
        // name gets the remaining star space.
        Grid.SetColumn(personLife, 1);
        personLife.Classes.Add("people-life");
        personLife.Bind(TextBlock.TextProperty, new Binding("AboutMore"));
        personLife.Bind(Visual.IsVisibleProperty, new Binding("HasMore"));
        personGrid.Children.Add(personLife);

        // Priority
        var priority = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        priority.Classes.Add("small");
        priority.BindClass("priority-high", new Binding("IsHighPriority"), null);
        priority.Bind(TextBlock.TextProperty, new Binding("Priority"));
        row.Children.Add(priority);

        // Status
        var statusPanel = new StackPanel
        {
            Spacing = 2,
            VerticalAlignment = VerticalAlignment.Center
        };
        row.Children.Add(statusPanel);

        var statusChip = new Border { HorizontalAlignment = HorizontalAlignment.Left };
        statusChip.Classes.Add("chip");
        statusChip.Classes.Add("badge");
        // This is the inverse of the title's "done" class: the chip gets "open" while IsOpen is
        // true.
        statusChip.BindClass("open", new Binding("IsOpen"), null);
        var statusText = new TextBlock();
        statusText.Bind(TextBlock.TextProperty, new Binding("Status"));
        statusChip.Child = statusText;
        statusPanel.Children.Add(statusChip);

        // The text is a fixed localized string; only its visibility depends on the item, through
        // LooksResolved.
        var looksResolved = new TextBlock { Text = Texts.Research.LooksResolved };
        looksResolved.Classes.Add("small-help");
        looksResolved.Classes.Add("warning");
        looksResolved.Bind(Visual.IsVisibleProperty, new Binding("LooksResolved"));
        ToolTip.SetTip(looksResolved, Texts.Research.LooksResolvedTip);
        statusPanel.Children.Add(looksResolved);

        // Last column
        var info = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        info.Classes.Add("small");
        info.Bind(TextBlock.TextProperty, new Binding("Updated"));
        row.Children.Add(info);

        return row;
    }
}
