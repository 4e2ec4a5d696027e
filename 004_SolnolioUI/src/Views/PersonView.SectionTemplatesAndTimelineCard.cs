/*
 * Builds the person view's section cards in code as Avalonia data templates.
 * CreateSectionTemplates gives each section a template from SectionTemplate, which runs a builder
 * function to create a new control tree each time the template is used. The timeline card has a
 * header made of a grip, a title and a collapse control, with the grip and collapse control taken
 * from shared resources. Its body hides while the section is collapsed. The body shows the life
 * timeline as one horizontally scrolling row, or a text line when there are no entries.
 */
using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Templates;
using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;
using Solnolio.UI.Controls;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    private PersonSectionTemplates CreateSectionTemplates()
    {
        return new PersonSectionTemplates
        {
            Timeline = SectionTemplate(BuildTimelineCard),
            Names = SectionTemplate(BuildNamesCard),
            Events = SectionTemplate(BuildEventsCard),
            Sources = SectionTemplate(BuildSourcesCard),
            Notes = SectionTemplate(BuildNotesCard),
            OnlineSearch = SectionTemplate(() => new PersonOnlineSearchCard()),
            Tasks = SectionTemplate(BuildTasksCard),
            Media = SectionTemplate(BuildLinkedCard),
            Map = SectionTemplate(BuildPathCard),
        };
    }

    private static DataTemplate SectionTemplate(Func<Control> build)
    {
        return new DataTemplate
        {
            DataType = typeof(PersonSectionViewModel),
            Content = (Func<IServiceProvider?, object?>)(_ => new TemplateResult<Control>(build(), new NameScope())),
        };
    }

    private ContentControl SectionChrome(string templateKey)
    {
        var chrome = new ContentControl();
        // The empty Binding makes the section view model itself the content, so the resource
        // template receives the same section as its data.
        chrome.Bind(ContentControl.ContentProperty, new Binding());
        // The `as` cast leaves ContentTemplate null if the key is missing or is not a data
        // template.
        chrome.ContentTemplate = this.FindResource(templateKey) as IDataTemplate;
        return chrome;
    }

    private Control BuildTimelineCard()
    {
        var card = new Border();
        card.Classes.Add("card");
        card.Classes.Add("person-card");
        card.BindClass("collapsed", new Binding("IsCollapsed"), null);

        var layout = new StackPanel();
        card.Child = layout;

        var header = new StackPanel();
        header.Classes.Add("card-header");
        header.Children.Add(SectionChrome("Solnolio.Template.SectionGrip"));
        var title = new TextBlock();
        title.Classes.Add("card-title");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        header.Children.Add(title);
        header.Children.Add(SectionChrome("Solnolio.Template.SectionCollapse"));
        layout.Children.Add(header);

        var body = new StackPanel();
        body.Bind(Visual.IsVisibleProperty, new Binding("!IsCollapsed"));
        Motion.SetReveal(body, MotionKind.Down);

        var strip = new ScrollViewer
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility = ScrollBarVisibility.Disabled,
        };
        strip.Classes.Add("life-timeline");

        var entries = new ItemsControl();
        // "!!" turns the entries' ItemCount into a bool: 0 gives false and hides the strip, while
        // 3 gives true and shows it.
        strip.Bind(Visual.IsVisibleProperty, new Binding("!!ItemCount") { Source = entries });
        entries.Bind(ItemsControl.ItemsSourceProperty, new Binding("Page.LifeTimeline"));
        AutomationProperties.SetName(entries, Texts.Person.SectionTimeline);
        // With Rows = 1, the UniformGrid puts every entry in one row of equal-width columns, so
        // extra width scrolls horizontally.
        entries.ItemsPanel = new FuncTemplate<Panel?>(() => new UniformGrid { Rows = 1 });
        entries.ItemTemplate = new FuncDataTemplate<LifeTimelineEntry>((_, _) => BuildTimelineEntry());
        strip.Content = entries;
        body.Children.Add(strip);

        var empty = new TextBlock();
        empty.Classes.Add("empty-text");
        empty.Text = Texts.Person.NoDatedEvents;
        // This is the opposite test to the strip's, so exactly one of the strip and this text is
        // visible.
        empty.Bind(Visual.IsVisibleProperty, new Binding("!ItemCount") { Source = entries });
        body.Children.Add(empty);

        layout.Children.Add(body);
        return card;
    }
}
