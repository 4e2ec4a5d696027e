using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    /// <summary>
    /// One event in the events table: its type (a link that edits it, where it can be edited),
    /// the date, the place and what else is said of it, and its citations.
    /// </summary>
    private Control BuildEventTableRow()
    {
        var row = new Border { Classes = { "person-row" } };
        row.BindClass("other", new Binding("!IsOwn"), null!);
        row.BindClass("family", new Binding("IsFamily"), null!);
        row.BindClass("national", new Binding("IsNational"), null!);
        row.BindClass("global", new Binding("IsGlobal"), null!);
        row.Bind(MapHighlight.EventIdProperty, new Binding("Id"));
        row.Bind(FactHighlight.KeyProperty, new Binding("Id"));

        // The columns are measured across every row of the table, so they line up.
        var grid = new TableRowPanel { ColumnSpacing = 14 };
        grid.Columns.Add(new TableColumn { MinWidth = 120, MaxShare = 0.4 });
        grid.Columns.Add(new TableColumn());
        grid.Columns.Add(new TableColumn { Fill = true, MinWidth = 80 });
        grid.Columns.Add(new TableColumn());
        grid.Children.Add(EventTitle());

        var date = new StackPanel { Spacing = 1 };
        date.Children.Add(Line("Date", "HasDate"));
        date.Children.Add(Line("DateWords", "HasDateWords", "date-words"));
        date.Children.Add(Line("AgeText", "HasAge", "muted", "small"));
        grid.Children.Add(date);

        var detail = new StackPanel { Spacing = 1 };
        detail.Children.Add(Line("ScopeText", "IsHistorical", "muted", "small"));
        detail.Children.Add(Line("Place", "HasPlace", "muted"));
        detail.Children.Add(Line("PlaceSecond", "HasPlaceSecond", "muted", "small"));
        detail.Children.Add(Line("Detail", "HasDetail", "muted", "small"));
        detail.Children.Add(Line("OthersText", "HasOthersText", "muted", "small"));
        var images = new EventImageStrip { [!StyledElement.DataContextProperty] = new Binding("Images") };
        images.Bind(Visual.IsVisibleProperty, new Binding("HasImages"));
        detail.Children.Add(images);
        grid.Children.Add(detail);

        var cited = new TextBlock { Classes = { "small", "cited" } };
        cited.BindClass("uncited", new Binding("IsUncited"), null!);
        cited.Bind(TextBlock.TextProperty, new Binding("Citations"));
        cited.Bind(ToolTip.TipProperty, new Binding("CiteTip"));
        grid.Children.Add(cited);

        row.Child = grid;
        return row;
    }

    /// <summary>One event on the timeline: the date beside the type, with the place beneath.</summary>
    private Control BuildEventTimelineRow()
    {
        var row = new Grid { Classes = { "timeline-row" }, ColumnDefinitions = new ColumnDefinitions("120,*"), ColumnSpacing = 14 };
        row.Bind(FactHighlight.KeyProperty, new Binding("Id"));
        row.Children.Add(Line("Date", "HasDate", "muted"));
        var what = new StackPanel { Spacing = 1, Children = { EventTitle(), Line("Place", "HasPlace", "muted", "small"), Line("Detail", "HasDetail", "muted", "small") } };
        Grid.SetColumn(what, 1);
        row.Children.Add(what);
        return row;
    }

    /// <summary>The event's type: a link that opens it for editing, or plain text where it can't be edited.</summary>
    private static Panel EventTitle()
    {
        var edit = new Button { Classes = { "title-link" }, HorizontalAlignment = HorizontalAlignment.Left };
        edit.Bind(Visual.IsVisibleProperty, new Binding("IsEditable"));
        edit.Bind(Button.CommandProperty, ViewModelBinding("EditEventCommand"));
        edit.Bind(Button.CommandParameterProperty, new Binding());
        edit.Bind(AutomationProperties.NameProperty, new Binding("Title") { Converter = PersonViewTexts.EditEvent });
        ToolTip.SetTip(edit, Texts.Common.Edit);
        edit.Content = Line("Title", null, "row-title");
        var plain = Line("Title", null, "row-title");
        plain.Bind(Visual.IsVisibleProperty, new Binding("!IsEditable"));
        return new Panel { VerticalAlignment = VerticalAlignment.Top, Children = { edit, plain } };
    }

    /// <summary>One note: its kind, its text (a link that edits it, where it can be edited), and what it is shared with.</summary>
    private Control BuildNoteRow()
    {
        var row = new Border { Classes = { "person-row" } };
        var edit = new Button { Classes = { "title-link" }, HorizontalAlignment = HorizontalAlignment.Stretch, HorizontalContentAlignment = HorizontalAlignment.Left };
        edit.Bind(Visual.IsVisibleProperty, new Binding("IsEditable"));
        edit.Bind(Button.CommandProperty, ViewModelBinding("EditNoteCommand"));
        edit.Bind(Button.CommandParameterProperty, new Binding());
        edit.Bind(AutomationProperties.NameProperty, new Binding("Title") { Converter = PersonViewTexts.EditNote });
        edit.Content = Line("Text", null);
        var plain = Line("Text", null);
        plain.Bind(Visual.IsVisibleProperty, new Binding("!IsEditable"));
        row.Child = new StackPanel
        {
            Spacing = 2,
            Children = { Line("Title", null, "muted", "small"), edit, plain, Line("Shared", "Shared", "muted", "small"), Line("Tasks", "HasTasks", "muted", "small") },
        };
        return row;
    }

    /// <summary>One dated event on the life timeline: the year over the event, named in full in the tip.</summary>
    private static Control BuildTimelineEntry()
    {
        var entry = new StackPanel { Classes = { "timeline-entry" }, Spacing = 1, HorizontalAlignment = HorizontalAlignment.Center };
        entry.Bind(ToolTip.TipProperty, new Binding("ToolTip"));
        entry.Bind(AutomationProperties.NameProperty, new Binding("AccessibleName"));
        entry.Bind(FactHighlight.KeyProperty, new Binding("Row.Id"));
        entry.Children.Add(Line("Year", null, "small", "muted"));
        entry.Children.Add(Line("Title", null, "small"));
        return entry;
    }

    /// <summary>A wrapping line of text bound to a path, shown only while the other path holds, in the given classes.</summary>
    private static TextBlock Line(string path, string? shownWhen, params string[] classes)
    {
        var text = new TextBlock { TextWrapping = TextWrapping.Wrap, [!TextBlock.TextProperty] = new Binding(path) };
        text.Classes.AddRange(classes);
        if (shownWhen is not null)
            text.Bind(Visual.IsVisibleProperty, new Binding(shownWhen) { Converter = shownWhen == path ? ObjectConverters.IsNotNull : null });
        return text;
    }
}
