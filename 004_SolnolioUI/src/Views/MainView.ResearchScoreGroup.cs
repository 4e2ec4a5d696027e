using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Builds the visual tree for one score group in code. Every binding is by path name ("Heading",
    /// "PointsText", "Items"), so renaming those properties on the group's data object silently breaks
    /// the display.
    /// </summary>
    private Control BuildResearchScoreGroup()
    {
        var group = new StackPanel();
        group.Classes.Add("score-group");

        var header = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto")
        };
        header.Classes.Add("score-group-header");
        group.Children.Add(header);

        var title = new TextBlock();
        title.Classes.Add("eyebrow");
        title.Bind(TextBlock.TextProperty, new Binding("Heading"));
        header.Children.Add(title);

        var summary = new TextBlock();
        // Column 1 is the "Auto" column, so the summary sizes to its text while the title takes
        // the remaining width.
        Grid.SetColumn(summary, 1);
        summary.Classes.Add("muted");
        summary.Classes.Add("small");
        summary.Bind(TextBlock.TextProperty, new Binding("PointsText"));
        header.Children.Add(summary);

        var items = new ItemsControl();
        items.Bind(ItemsControl.ItemsSourceProperty, new Binding("Items"));
        // The template ignores its data argument; each item row gets its values through bindings
        // against the inherited data context.
        items.ItemTemplate = new FuncDataTemplate<ResearchScoreItemRow>((_, _) => BuildScoreRow());
        group.Children.Add(items);

        return group;
    }
}
