/*
 * Builds the notes section of the person view in code, as a bordered card with a header row and a
 * collapsible body. Paths without a prefix resolve against the card's data context, which carries
 * the title and the IsCollapsed flag. Paths starting with Page reach the page model for the note
 * count, the note list, the add command and edit rights. IsCollapsed drives both the "collapsed"
 * style class on the card and the body's visibility, so the two stay in step.
 */
namespace Solnolio.UI.Views;

using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

public partial class PersonView : UserControl
{
    private Control BuildNotesCard()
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
        titleRow.Spacing = 6d;

        var grip = new ContentControl();
        titleRow.Children.Add(grip);
        // A binding with no path passes the whole data context as content, so the grip template
        // receives the same section object as the card.
        grip.Bind(ContentControl.ContentProperty, new Binding());
        // The as cast leaves the template null if the resource is missing or is not a data
        // template.
        grip.ContentTemplate = this.FindResource("Solnolio.Template.SectionGrip") as IDataTemplate;

        var title = new TextBlock();
        titleRow.Children.Add(title);
        title.Classes.Add("card-title");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));

        var count = new TextBlock();
        titleRow.Children.Add(count);
        count.Classes.Add("card-count");
        // StringFormat wraps the count in parentheses, so a count of 3 shows as "(3)".
        count.Bind(TextBlock.TextProperty, new Binding("Page.Counts.Notes") { StringFormat = "({0})" });

        var collapseToggle = new ContentControl();
        titleRow.Children.Add(collapseToggle);
        collapseToggle.Bind(ContentControl.ContentProperty, new Binding());
        collapseToggle.ContentTemplate = this.FindResource("Solnolio.Template.SectionCollapse") as IDataTemplate;

        var addButton = new Button();
        header.Children.Add(addButton);
        addButton.Classes.Add("outlined");
        addButton.Bind(Button.CommandProperty, new Binding("Page.AddNoteCommand"));
        // Users without edit rights get no add button at all.
        addButton.Bind(Visual.IsVisibleProperty, new Binding("Page.CanEdit"));
        ToolTip.SetTip(addButton, Texts.Person.AddNoteTip);
        AutomationProperties.SetName(addButton, Texts.Person.AddNoteTitle);

        var addContent = new StackPanel();
        addButton.Content = addContent;
        addContent.Classes.Add("navitem");

        var plusIcon = new Icon();
        addContent.Children.Add(plusIcon);
        plusIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Plus"));
        plusIcon.Size = 15d;

        var addLabel = new Collapser();
        addContent.Children.Add(addLabel);
        addLabel.Classes.Add("fit-label");
        addLabel.Child = new TextBlock { Text = Texts.Common.Add };

        var body = new StackPanel();
        layout.Children.Add(body);
        body.Bind(Visual.IsVisibleProperty, new Binding("!IsCollapsed"));
        Motion.SetReveal(body, MotionKind.Down);

        var notes = new ItemsControl();
        body.Children.Add(notes);
        notes.Bind(ItemsControl.ItemsSourceProperty, new Binding("Page.Notes"));
        // Both template arguments are ignored; each row is built fresh by BuildNoteRow and binds
        // to its own PersonNoteRow item.
        notes.ItemTemplate = new FuncDataTemplate<PersonNoteRow>((_, _) => BuildNoteRow());

        var emptyText = new TextBlock();
        body.Children.Add(emptyText);
        emptyText.Classes.Add("empty-text");
        emptyText.Text = Texts.Person.NoNotes;
        // Source points the binding at the items control, and the negation turns ItemCount into a
        // flag: 0 shows the text, while any positive count hides it.
        emptyText.Bind(Visual.IsVisibleProperty, new Binding("!ItemCount") { Source = notes });

        return card;
    }
}
