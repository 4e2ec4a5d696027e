namespace Solnolio.UI.Views;


using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;

using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

public partial class PersonView : UserControl
{
    /// <summary>
    /// Builds the names card with no DataContext of its own; every binding resolves against the
    /// inherited section context, which must expose IsCollapsed, Title and Page.
    /// </summary>
    private Control BuildNamesCard()
    {
        var card = new Border();
        card.Classes.Add("card");
        card.Classes.Add("person-card");
        card.BindClass("collapsed", new Binding("IsCollapsed"), null);

        var layout = new StackPanel();
        card.Child = layout;

        var header = new HeaderBar();
        layout.Children.Add(header);
        header.Classes.Add("card-header");

        var titleRow = new StackPanel();
        header.Children.Add(titleRow);
        titleRow.Orientation = Orientation.Horizontal;
        titleRow.Spacing = 6;

        var grip = new ContentControl();
        titleRow.Children.Add(grip);
        // An empty Binding passes the whole section context to the template, so the grip and the
        // collapse toggle act on this section rather than on the page.
        grip.Bind(ContentControl.ContentProperty, new Binding());
        grip.SetValue(ContentControl.ContentTemplateProperty, this.FindResource("Solnolio.Template.SectionGrip"));

        var title = new TextBlock();
        titleRow.Children.Add(title);
        title.Classes.Add("card-title");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));

        var count = new TextBlock();
        titleRow.Children.Add(count);
        count.Classes.Add("card-count");
        // With three names the count reads "(3)".
        count.Bind(TextBlock.TextProperty, new Binding("Page.Counts.Names") { StringFormat = "({0})" });

        var collapse = new ContentControl();
        titleRow.Children.Add(collapse);
        collapse.Bind(ContentControl.ContentProperty, new Binding());
        collapse.SetValue(ContentControl.ContentTemplateProperty, this.FindResource("Solnolio.Template.SectionCollapse"));

        var addButton = new Button();
        header.Children.Add(addButton);
        addButton.Classes.Add("outlined");
        addButton.Bind(Button.CommandProperty, new Binding("Page.AddNameCommand"));
        // The add button shows only while Page.CanEdit is true; the command is bound regardless.
        addButton.Bind(Visual.IsVisibleProperty, new Binding("Page.CanEdit"));
        ToolTip.SetTip(addButton, Texts.Person.AddNameTip);
        AutomationProperties.SetName(addButton, Texts.Person.AddNameTitle);

        var addContent = new StackPanel();
        addButton.Content = addContent;
        addContent.Classes.Add("navitem");

        var addIcon = new Icon();
        addContent.Children.Add(addIcon);
        addIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Plus"));
        addIcon.Size = 15;

        var addLabel = new Collapser();
        addContent.Children.Add(addLabel);
        addLabel.Classes.Add("fit-label");
        addLabel.Child = new TextBlock { Text = Texts.Common.Add };

        var body = new StackPanel();
        layout.Children.Add(body);
        // The body hides on the same IsCollapsed flag that adds the "collapsed" class, so the
        // header stays visible while the names and the note collapse together.
        body.Bind(Visual.IsVisibleProperty, new Binding("!IsCollapsed"));
        Motion.SetReveal(body, MotionKind.Down);

        var names = new ItemsControl();
        body.Children.Add(names);
        names.Bind(ItemsControl.ItemsSourceProperty, new Binding("Page.Names"));
        // Each row is built in code through BuildPersonRow; items that are not PersonNameRow do not
        // match this template.
        names.ItemTemplate = new FuncDataTemplate<PersonNameRow>((_, _) => BuildPersonRow());

        var empty = new TextBlock();
        body.Children.Add(empty);
        empty.Classes.Add("empty-text");
        empty.Text = Texts.Person.NoNames;
        // "!" negates the count, so the note shows only when Names is empty; a null Names
        // yields no value and leaves the note in its default visibility.
        empty.Bind(Visual.IsVisibleProperty, new Binding("!ItemCount") { Source = names });

        return card;
    }
}
