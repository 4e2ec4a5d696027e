using Solnolio.UI.ViewModels;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;

namespace Solnolio.UI.Views;

/// <summary>
/// Displays statistics in a readable card layout.
/// <para>
/// Each row is a <see cref="Grid"/> with a muted label column and a value
/// column.
/// </para>
/// </summary>
public partial class StatisticsView : UserControl
{
    /// <summary>
    /// Row template for a labelled fact: muted label on the left, value on the right.
    /// </summary>
    private static Control BuildFactRow()
    {
        // With "*,Auto", the value keeps its full width and only the label wraps.
        var row = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            ColumnSpacing = 12,
        };
        row.Classes.Add("stats-fact");
        // Binding paths are plain strings resolved against each item, so renaming an item property
        // breaks them without a compile error.
        row.Bind(ToolTip.TipProperty, new Binding("Tip"));

        var label = new TextBlock { TextWrapping = TextWrapping.Wrap };
        label.Classes.Add("muted");
        label.Bind(TextBlock.TextProperty, new Binding("Label"));
        row.Children.Add(label);

        var value = new TextBlock();
        Grid.SetColumn(value, 1);
        value.Classes.Add("stats-value");
        value.Bind(TextBlock.TextProperty, new Binding("Value"));
        row.Children.Add(value);

        return row;
    }

    /// <summary>
    /// Row template for a change entry: optional chip and description on the left,
    /// life range on the right.
    /// </summary>
    private static Control BuildChangeRow()
    {
        var row = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            ColumnSpacing = 12,
        };
        row.Classes.Add("stats-change");

        var dock = new DockPanel();
        row.Children.Add(dock);

        var chip = new Border();
        chip.Classes.Add("chip");
        DockPanel.SetDock(chip, Dock.Left);
        // When HasBadge is false, the hidden chip takes no space, so the description starts at the
        // left edge.
        chip.Bind(IsVisibleProperty, new Binding("HasKind"));
        var chipText = new TextBlock();
        chipText.Bind(TextBlock.TextProperty, new Binding("Kind"));
        chip.Child = chipText;
        dock.Children.Add(chip);

        var description = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap,
            VerticalAlignment = VerticalAlignment.Center,
        };
        description.Bind(TextBlock.TextProperty, new Binding("Description"));
        // The description must stay the last child, because the DockPanel gives its last child the
        // remaining width. If the chip were added after it, the chip would stretch instead.
        dock.Children.Add(description);

        // Top alignment keeps the life range level with the first line of a wrapped description.
        var life = new TextBlock { VerticalAlignment = VerticalAlignment.Top };
        Grid.SetColumn(life, 1);
        life.Classes.Add("people-life");
        life.Bind(TextBlock.TextProperty, new Binding("When"));
        life.Bind(ToolTip.TipProperty, new Binding("WhenTip"));
        row.Children.Add(life);

        return row;
    }

    /// <summary>
    /// Row template for a derived figure, laid out like a fact row.
    /// </summary>
    private static Control BuildDerivedRow()
    {
        // This matches BuildFactRow, including the "stats-fact" class, so changes to one belong in
        // both.
        var row = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            ColumnSpacing = 12,
        };
        row.Classes.Add("stats-fact");
        row.Bind(ToolTip.TipProperty, new Binding("Tip"));

        var label = new TextBlock { TextWrapping = TextWrapping.Wrap };
        label.Classes.Add("muted");
        label.Bind(TextBlock.TextProperty, new Binding("Label"));
        row.Children.Add(label);

        var value = new TextBlock();
        Grid.SetColumn(value, 1);
        value.Classes.Add("stats-value");
        value.Bind(TextBlock.TextProperty, new Binding("Value"));
        row.Children.Add(value);

        return row;
    }
}
