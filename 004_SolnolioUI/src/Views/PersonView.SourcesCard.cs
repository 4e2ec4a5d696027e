/*
 * Builds in code the person page's collapsible sources card: a header with grip, title, a
 * bracketed count and a collapse control, over a body hidden while IsCollapsed is true. Each item
 * of Page.Sources renders through BuildSourceRow, and a fallback text shows when that list is
 * empty.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    private Border BuildSourcesCard()
    {
        var card = new Border();
        card.Classes.Add("card");
        card.Classes.Add("person-card");
        card.BindClass("collapsed", new Binding("IsCollapsed"), null);

        var body = new StackPanel();
        card.Child = body;

        var header = new StackPanel();
        header.Classes.Add("card-header");
        body.Children.Add(header);

        var grip = new ContentControl();
        header.Children.Add(grip);
        // An empty Binding passes the whole data context as content, so the shared grip template
        // receives the section itself.
        grip.Bind(ContentControl.ContentProperty, new Binding());
        // The template stays bound to the resource and resolves once the control sits in a tree
        // that defines it.
        grip.Bind(ContentControl.ContentTemplateProperty, grip.GetResourceObservable("Solnolio.Template.SectionGrip"));

        var title = new TextBlock();
        header.Children.Add(title);
        title.Classes.Add("card-title");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));

        var count = new TextBlock();
        header.Children.Add(count);
        count.Classes.Add("card-count");
        // A count of 3 reads "(3)".
        count.Bind(TextBlock.TextProperty, new Binding("Page.Counts.Sources") { StringFormat = "({0})" });

        var collapse = new ContentControl();
        header.Children.Add(collapse);
        collapse.Bind(ContentControl.ContentProperty, new Binding());
        collapse.Bind(ContentControl.ContentTemplateProperty, collapse.GetResourceObservable("Solnolio.Template.SectionCollapse"));

        var sources = new StackPanel();
        body.Children.Add(sources);
        sources.Bind(Visual.IsVisibleProperty, new Binding("!IsCollapsed"));
        Motion.SetReveal(sources, MotionKind.Down);

        var groups = new ItemsControl();
        sources.Children.Add(groups);
        groups.Bind(ItemsControl.ItemsSourceProperty, new Binding("Page.Sources"));
        // Lets shared-size grid columns inside every row line up across rows.
        Grid.SetIsSharedSizeScope(groups, true);
        groups.ItemTemplate = new FuncDataTemplate<PersonSourceGroup>((_, _) => BuildSourceRow());

        var empty = new TextBlock();
        sources.Children.Add(empty);
        empty.Classes.Add("empty-text");
        empty.Text = Solnolio.Core.Localization.Texts.Person.NothingCited;
        // Binds to the items control rather than the data context; zero items negates to true and
        // shows the text.
        empty.Bind(Visual.IsVisibleProperty, new Binding("!ItemCount") { Source = groups });

        return card;
    }
}
