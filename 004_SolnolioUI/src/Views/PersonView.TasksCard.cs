/*
 * Builds the tasks card of the person page in code as a tree of Avalonia controls, with every
 * changing value bound to the inherited data context rather than set once. IsCollapsed and Title
 * are read from the context itself, and everything else comes through its Page: task count, tasks,
 * edit permission, commands and suggestion state. A header carries the grip, title, count,
 * collapse control and add button. A collapsible section below holds the task list, an empty note
 * and a suggestions panel, whose rows come from BuildTaskRow and BuildSuggestionRow.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    /// <summary>
    /// Each call builds a fresh tree and caches nothing, so all bindings resolve against whatever
    /// DataContext the returned card inherits.
    /// </summary>
    private Control BuildTasksCard()
    {
        var card = new Border();
        card.Classes.Add("card");
        card.Classes.Add("person-card");
        // The "collapsed" class follows IsCollapsed so styles can restyle the card, while the
        // section below hides through its own binding.
        card.BindClass("collapsed", new Binding("IsCollapsed"), null);

        var body = new StackPanel();
        card.Child = body;

        var header = new HeaderBar();
        header.Classes.Add("card-header");
        body.Children.Add(header);

        var titleRow = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 6 };
        header.Children.Add(titleRow);

        var grip = new ContentControl();
        titleRow.Children.Add(grip);
        // An empty Binding hands the whole data context to the template as content, so the
        // SectionGrip template sees the same object the card does.
        grip.Bind(ContentControl.ContentProperty, new Binding());
        grip.SetValue(ContentControl.ContentTemplateProperty, this.FindResource("Solnolio.Template.SectionGrip"));

        var title = new TextBlock();
        titleRow.Children.Add(title);
        title.Classes.Add("card-title");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));

        var count = new TextBlock();
        titleRow.Children.Add(count);
        count.Classes.Add("card-count");
        // StringFormat wraps the number in parentheses, so a count of 3 displays as "(3)".
        count.Bind(TextBlock.TextProperty, new Binding("Page.Counts.Tasks") { StringFormat = "({0})" });

        var collapse = new ContentControl();
        titleRow.Children.Add(collapse);
        // As with the grip, the collapse template receives the card's whole data context.
        collapse.Bind(ContentControl.ContentProperty, new Binding());
        collapse.SetValue(ContentControl.ContentTemplateProperty, this.FindResource("Solnolio.Template.SectionCollapse"));

        var addTask = new Button();
        header.Children.Add(addTask);
        addTask.Classes.Add("outlined");
        addTask.Bind(Button.CommandProperty, new Binding("Page.AddTaskCommand"));
        // When Page.CanEditTasks is false the button is hidden, not merely disabled.
        addTask.Bind(Visual.IsVisibleProperty, new Binding("Page.CanEditTasks"));
        ToolTip.SetTip(addTask, Texts.Person.AddTaskTip);
        AutomationProperties.SetName(addTask, Texts.Person.AddResearchTask);

        var addContent = new StackPanel();
        addTask.Content = addContent;
        addContent.Classes.Add("navitem");

        var plusIcon = new Icon();
        addContent.Children.Add(plusIcon);
        plusIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Plus"));
        plusIcon.Size = 15;

        var addLabel = new Collapser();
        addContent.Children.Add(addLabel);
        addLabel.Classes.Add("fit-label");
        // Only the label sits inside the Collapser, while the plus icon stays outside it.
        addLabel.Child = new TextBlock { Text = Texts.Common.Add };

        var section = new StackPanel();
        body.Children.Add(section);
        // The "!" negation shows the section only while IsCollapsed is false, and Motion.SetReveal
        // attaches a downward reveal to it.
        section.Bind(Visual.IsVisibleProperty, new Binding("!IsCollapsed"));
        Motion.SetReveal(section, MotionKind.Down);

        var tasks = new ItemsControl();
        section.Children.Add(tasks);
        tasks.Bind(ItemsControl.ItemsSourceProperty, new Binding("Page.Tasks"));
        // Every PersonTaskRow item gets its own freshly built row from BuildTaskRow.
        tasks.ItemTemplate = new FuncDataTemplate<PersonTaskRow>((_, _) => BuildTaskRow());

        var noTasks = new TextBlock();
        section.Children.Add(noTasks);
        noTasks.Classes.Add("empty-text");
        noTasks.Text = Texts.Person.NoTasks;
        // The "!" negation turns a count of 0 into true, so the note shows only when
        // Page.Tasks is empty and hides as soon as one task exists.
        noTasks.Bind(Visual.IsVisibleProperty, new Binding("!ItemCount") { Source = tasks });

        var suggestions = new Border();
        section.Children.Add(suggestions);
        suggestions.Classes.Add("suggestions");
        // The whole panel, including the toggle, stays hidden unless Page.HasSuggestions is true,
        // whatever Page.ShowSuggestions holds.
        suggestions.Bind(Visual.IsVisibleProperty, new Binding("Page.HasSuggestions"));

        var suggestionsBody = new StackPanel();
        suggestions.Child = suggestionsBody;

        var toggle = new Button();
        suggestionsBody.Children.Add(toggle);
        toggle.Classes.Add("flat");
        toggle.Classes.Add("suggestions-toggle");
        toggle.Bind(Button.CommandProperty, new Binding("Page.ToggleSuggestionsCommand"));
        toggle.HorizontalAlignment = HorizontalAlignment.Left;
        ToolTip.SetTip(toggle, Texts.Person.SuggestionsTip);
        // The accessible name is derived from Page.SuggestionsText through the
        // PersonViewTexts.ToggleSuggestions converter, so it updates whenever that text changes.
        toggle.Bind(AutomationProperties.NameProperty, new Binding("Page.SuggestionsText")
        {
            Converter = PersonViewTexts.ToggleSuggestions
        });

        var toggleContent = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 6 };
        toggle.Content = toggleContent;

        var expandedIcon = new Icon();
        toggleContent.Children.Add(expandedIcon);
        expandedIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.ChevronDown"));
        expandedIcon.Size = 14;
        // This chevron and the next bind the same flag with opposite sense, so exactly one shows:
        // down when Page.ShowSuggestions is true, right when false.
        expandedIcon.Bind(Visual.IsVisibleProperty, new Binding("Page.ShowSuggestions"));

        var collapsedIcon = new Icon();
        toggleContent.Children.Add(collapsedIcon);
        collapsedIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.ChevronRight"));
        collapsedIcon.Size = 14;
        collapsedIcon.Bind(Visual.IsVisibleProperty, new Binding("!Page.ShowSuggestions"));

        var eyebrow = new TextBlock();
        toggleContent.Children.Add(eyebrow);
        eyebrow.Classes.Add("eyebrow");
        eyebrow.Bind(TextBlock.TextProperty, new Binding("Page.SuggestionsText"));
        eyebrow.VerticalAlignment = VerticalAlignment.Center;

        var suggestionList = new ItemsControl();
        suggestionsBody.Children.Add(suggestionList);
        suggestionList.Bind(ItemsControl.ItemsSourceProperty, new Binding("Page.Suggestions"));
        // Like the down chevron, the list follows Page.ShowSuggestions, while the toggle and its
        // heading stay visible either way.
        suggestionList.Bind(Visual.IsVisibleProperty, new Binding("Page.ShowSuggestions"));
        // Each ResearchSuggestionRow item gets its own row built by BuildSuggestionRow.
        suggestionList.ItemTemplate = new FuncDataTemplate<ResearchSuggestionRow>((_, _) => BuildSuggestionRow());

        return card;
    }
}
