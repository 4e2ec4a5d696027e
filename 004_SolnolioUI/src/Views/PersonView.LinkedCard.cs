/*
 * Builds, in code, the person card that lists linked media, with its header and body driven by
 * bindings against the view's data context. BuildLinkedCard assembles a header row (grip, title,
 * media count and collapse toggle) and two action buttons made by ActionButton, then a body whose
 * visibility follows IsCollapsed. The bindings expect the context to expose Title, IsCollapsed and
 * a Page.Media object carrying Count, IsEmpty, CanEdit and the two commands.
 */
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    private Border BuildLinkedCard()
    {
        var card = new Border { Classes = { "card", "person-card" } };
        // The "collapsed" class and the media panel's visibility both follow IsCollapsed,
        // so the header styling and the hidden body stay in step.
        card.BindClass("collapsed", new Binding("IsCollapsed"), null);

        var titleRow = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 6 };

        var grip = new ContentControl
        {
            ContentTemplate = this.FindResource("Solnolio.Template.SectionGrip") as IDataTemplate
        };
        // An empty Binding passes the whole data context as content, so the grip template sees the
        // same object the card is bound to.
        grip.Bind(ContentControl.ContentProperty, new Binding());
        titleRow.Children.Add(grip);

        var title = new TextBlock { Classes = { "card-title" } };
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        titleRow.Children.Add(title);

        var count = new TextBlock { Classes = { "card-count" } };
        // StringFormat wraps the count in parentheses, so three linked items show as "(3)".
        count.Bind(TextBlock.TextProperty, new Binding("Page.Media.Count") { StringFormat = "({0})" });
        titleRow.Children.Add(count);

        var collapse = new ContentControl
        {
            ContentTemplate = this.FindResource("Solnolio.Template.SectionCollapse") as IDataTemplate
        };
        collapse.Bind(ContentControl.ContentProperty, new Binding());
        titleRow.Children.Add(collapse);

        var header = new HeaderBar { Classes = { "card-header" } };
        header.Children.Add(titleRow);
        header.Children.Add(ActionButton("Page.Media.LinkExistingCommand", Texts.Person.LinkMediaTip,
            Texts.Person.LinkMedia, "Solnolio.Icon.Link", Texts.Person.LinkButton));
        header.Children.Add(ActionButton("Page.Media.ImportCommand", Texts.Person.ImportMediaTip,
            Texts.Person.ImportMedia, "Solnolio.Icon.Import", Texts.Common.Import));

        var media = new StackPanel();
        // The "!" prefix negates the bound value, so the body shows only while IsCollapsed is
        // false.
        media.Bind(Visual.IsVisibleProperty, new Binding("!IsCollapsed"));
        Motion.SetReveal(media, MotionKind.Down);

        var strip = new Panel { Classes = { "card-media" } };
        // The strip and the empty-state text bind to opposite values of IsEmpty, so only one of
        // them shows at a time.
        strip.Bind(Visual.IsVisibleProperty, new Binding("!Page.Media.IsEmpty"));
        var linked = new LinkedMediaStrip();
        // Page.Media becomes the strip's own data context, so the strip's inner bindings resolve
        // against the media object rather than the card's context.
        linked.Bind(StyledElement.DataContextProperty, new Binding("Page.Media"));
        strip.Children.Add(linked);
        media.Children.Add(strip);

        var empty = new TextBlock { Classes = { "empty-text" }, Text = Texts.Media.NoMediaLinked };
        empty.Bind(Visual.IsVisibleProperty, new Binding("Page.Media.IsEmpty"));
        media.Children.Add(empty);

        card.Child = new StackPanel { Children = { header, media } };
        return card;
    }

    private Button ActionButton(string commandPath, string tip, string name, string iconKey, string label)
    {
        var button = new Button { Classes = { "outlined" } };
        button.Bind(Button.CommandProperty, new Binding(commandPath));
        // Both header buttons share this binding, so they hide together when CanEdit is false.
        button.Bind(Visual.IsVisibleProperty, new Binding("Page.Media.CanEdit"));
        ToolTip.SetTip(button, tip);
        AutomationProperties.SetName(button, name);

        var icon = new Icon { Size = 15 };
        // The icon data is looked up once by key while the button is built and set as a plain
        // value, so later changes to that resource are not picked up.
        icon.SetValue(Icon.DataProperty, this.FindResource(iconKey));

        var labelHost = new Collapser { Classes = { "fit-label" } };
        labelHost.Child = new TextBlock { Text = label };

        var content = new StackPanel { Classes = { "navitem" } };
        content.Children.Add(icon);
        content.Children.Add(labelHost);
        button.Content = content;
        return button;
    }
}
