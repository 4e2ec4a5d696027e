/*
 * Builds the people statistics card as a bordered stack: a header with title and count, a help
 * line, then a list of person rows. Every text, visibility and list source is a relative binding,
 * so the whole card takes its values from the inherited DataContext rather than from fields.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform.Storage;
using Solnolio.Core;
using Solnolio.Graph.Layout;
using Solnolio.UI;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class StatisticsView : UserControl
{
    private Control BuildPeopleCard()
    {
        var card = new Border();
        card.Classes.Add("card");
        card.Classes.Add("stats-card");

        var body = new StackPanel();
        body.Classes.Add("stats-card-body");
        card.Child = body;

        // The star column gives the title the spare width and the Auto column sizes to the count,
        // so a long title wraps instead of pushing the count out.
        var header = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            ColumnSpacing = 8
        };
        body.Children.Add(header);

        var title = new TextBlock();
        title.Classes.Add("card-title");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        title.TextWrapping = TextWrapping.Wrap;
        header.Children.Add(title);

        var count = new TextBlock();
        Grid.SetColumn(count, 1);
        count.Classes.Add("card-count");
        count.Bind(TextBlock.TextProperty, new Binding("Count"));
        // The count shows only while HasCount is true; the help line below follows HasHelp the
        // same way.
        count.Bind(Visual.IsVisibleProperty, new Binding("HasCount"));
        header.Children.Add(count);

        var help = new TextBlock();
        help.Classes.Add("small-help");
        help.Classes.Add("muted");
        help.Bind(TextBlock.TextProperty, new Binding("Help"));
        help.Bind(Visual.IsVisibleProperty, new Binding("HasHelp"));
        body.Children.Add(help);

        var people = new ItemsControl();
        people.Bind(ItemsControl.ItemsSourceProperty, new Binding("Rows"));
        // The list reuses Title as its automation name, so assistive tools announce it by the
        // card's title.
        people.Bind(AutomationProperties.NameProperty, new Binding("Title"));
        // The template ignores both arguments and builds a new row per item; the row's bindings
        // resolve against the StatPersonRow that ItemsControl sets as each item's DataContext.
        people.ItemTemplate = new FuncDataTemplate<StatPersonRow>((_, _) => BuildPersonRow());
        body.Children.Add(people);

        return card;
    }
}
