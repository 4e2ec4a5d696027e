/*
 * Builds the couple editor dialog entirely in code: a header, a scrolling column of fields and a
 * footer of actions, stacked in a three-row grid. BuildCoupleEditor puts together what
 * BuildCoupleHeader, BuildCoupleFields and BuildCoupleFooter return, and BuildIconLabel supplies
 * the icon-and-text content of the add-task and remove buttons. No control keeps a reference to
 * the view model. Every text, selection, visibility flag and command arrives through string-path
 * bindings resolved against the inherited DataContext, so that object alone decides what is shown
 * and what runs.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Builds the couple dialog purely from code; every binding path is resolved against the
    /// DataContext the dialog inherits, so names like "Title", "Statuses" and "ConfirmCommand" must
    /// match that view model's properties or the binding fails silently and the control shows
    /// empty.
    /// </summary>
    private static Control BuildCoupleEditor()
    {
        // The "Auto,*,Auto" rows give the header and footer their natural height and leave the
        // rest to the middle row, so a long form scrolls instead of pushing the action buttons out
        // of the dialog.
        var root = new Grid
        {
            Classes = { "dialog" },
            RowDefinitions = new RowDefinitions("Auto,*,Auto"),
        };

        // The header is given no Grid.SetRow call because a grid child's row defaults to 0.
        root.Children.Add(BuildCoupleHeader());

        // With horizontal scrolling disabled, the content is measured at the viewport's width, so
        // wrapping text blocks and the multiline box wrap instead of widening the dialog.
        var scroll = new ScrollViewer
        {
            Classes = { "dialog-fields" },
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            Content = BuildCoupleFields(),
        };
        Grid.SetRow(scroll, 1);
        root.Children.Add(scroll);

        var footer = BuildCoupleFooter();
        Grid.SetRow(footer, 2);
        root.Children.Add(footer);

        return root;
    }

    private static Control BuildCoupleHeader()
    {
        // Title and summary both wrap, so a long couple description grows the header downward and
        // never clips.
        var header = new StackPanel { Spacing = 2 };
        header.Children.Add(new TextBlock
        {
            Classes = { "h2" },
            [!TextBlock.TextProperty] = new Binding("Title"),
            TextWrapping = TextWrapping.Wrap,
        });
        header.Children.Add(new TextBlock
        {
            Classes = { "muted" },
            [!TextBlock.TextProperty] = new Binding("Summary"),
            TextWrapping = TextWrapping.Wrap,
        });
        return header;
    }

    private static Control BuildCoupleFields()
    {
        var fields = new StackPanel { Classes = { "fields" } };

        // Kind of union
        var unionField = new StackPanel { Classes = { "field" } };
        unionField.Children.Add(new TextBlock { Classes = { "setting-name" }, Text = Texts.Couples.KindOfUnion });
        // SelectedItem on a selecting control binds two-way by default in Avalonia, so picking an
        // entry writes it back to SelectedKind.
        var unionCombo = new ComboBox
        {
            [!ItemsControl.ItemsSourceProperty] = new Binding("Kinds"),
            [!SelectingItemsControl.SelectedItemProperty] = new Binding("SelectedKind"),
            MinWidth = 200,
            ItemTemplate = CreateTreeOptionTemplate(),
        };
        // This combo box is the only control in the dialog marked with FocusOnShow.
        FocusOnShow.SetIsEnabled(unionCombo, true);
        AutomationProperties.SetName(unionCombo, Texts.Couples.KindOfUnion);
        unionField.Children.Add(unionCombo);
        // This help line collapses when HasKindHelp is false, while the status help below has no
        // visibility binding and stays in the layout even when its text is empty.
        unionField.Children.Add(new TextBlock
        {
            Classes = { "small-help", "muted" },
            [!TextBlock.TextProperty] = new Binding("KindHelp"),
            [!Visual.IsVisibleProperty] = new Binding("HasKindHelp"),
            TextWrapping = TextWrapping.Wrap,
        });
        fields.Children.Add(unionField);

        // Status
        var statusField = new StackPanel { Classes = { "field" } };
        statusField.Children.Add(new TextBlock { Classes = { "setting-name" }, Text = Texts.Common.Status });
        // A ListBox with a custom items panel and the "segmented" class serves as a single-choice
        // selector bound to SelectedStatus.
        var statusList = new ListBox
        {
            Classes = { "segmented" },
            [!ItemsControl.ItemsSourceProperty] = new Binding("Statuses"),
            [!SelectingItemsControl.SelectedItemProperty] = new Binding("SelectedStatus"),
            HorizontalAlignment = HorizontalAlignment.Left,
            ItemsPanel = CreateSegmentedItemsPanel(),
            ItemTemplate = CreateTreeOptionTemplate(),
        };
        AutomationProperties.SetName(statusList, Texts.Couples.StatusOfCouple);
        statusField.Children.Add(statusList);
        statusField.Children.Add(new TextBlock
        {
            Classes = { "small-help", "muted" },
            [!TextBlock.TextProperty] = new Binding("StatusHelp"),
            TextWrapping = TextWrapping.Wrap,
        });
        fields.Children.Add(statusField);

        // Events
        var eventsField = new StackPanel { Classes = { "field" } };
        eventsField.Children.Add(new TextBlock { Classes = { "setting-name" }, Text = Texts.Couples.Events });
        eventsField.Children.Add(new TextBlock
        {
            Classes = { "small-help", "muted" },
            Text = Texts.Couples.EventsHelp,
            TextWrapping = TextWrapping.Wrap,
        });
        // The leading "!" in the path negates the boolean, so this placeholder and the events list
        // bound to HasEvents are never visible together.
        eventsField.Children.Add(new TextBlock
        {
            Classes = { "muted", "small" },
            Text = Texts.Couples.NoEvents,
            [!Visual.IsVisibleProperty] = new Binding("!HasEvents"),
        });
        var eventsList = new ItemsControl
        {
            [!ItemsControl.ItemsSourceProperty] = new Binding("Events"),
            [!Visual.IsVisibleProperty] = new Binding("HasEvents"),
            ItemTemplate = new FuncDataTemplate<CoupleEventRow>((_, _) =>
            {
                // In a DockPanel the last child fills the remaining space, so docking the date
                // right leaves the event type on the left with the date at the far edge. The date
                // is hidden when HasDate is false.
                var date = new TextBlock { [!TextBlock.TextProperty] = new Binding("Date"), [!Visual.IsVisibleProperty] = new Binding("HasDate") };
                date.Classes.Add("muted");
                DockPanel.SetDock(date, Dock.Right);
                var row = new DockPanel { Children = { date, new TextBlock { [!TextBlock.TextProperty] = new Binding("Type") } } };
                // While NotHappened is true, the row carries the "muted" class, which greys out
                // events that did not take place.
                row.BindClass("muted", new Binding("NotHappened"), null!);
                return row;
            }),
        };
        AutomationProperties.SetName(eventsList, Texts.Couples.Events);
        eventsField.Children.Add(eventsList);
        fields.Children.Add(eventsField);

        // Reason
        var reasonField = new StackPanel { Classes = { "field" } };
        reasonField.Children.Add(new TextBlock { Classes = { "setting-name" }, Text = Texts.Couples.Reason });
        var reasonBox = new TextBox
        {
            Classes = { "multiline" },
            [!TextBox.TextProperty] = new Binding("Reason"),
            AcceptsReturn = true,
            TextWrapping = TextWrapping.Wrap,
            PlaceholderText = Texts.Couples.ReasonPlaceholder,
        };
        AutomationProperties.SetName(reasonBox, Texts.Couples.Reason);
        reasonField.Children.Add(reasonBox);
        fields.Children.Add(reasonField);

        // Citations
        var citationsPanel = new StackPanel { Spacing = 2 };
        // Binding DataContext to Citations makes every binding inside FactCitationsView resolve
        // against that object, not against the dialog's view model.
        citationsPanel.Children.Add(new FactCitationsView
        {
            [!StyledElement.DataContextProperty] = new Binding("Citations"),
        });
        fields.Children.Add(citationsPanel);

        // Research tasks
        var tasksField = new StackPanel { Classes = { "field" } };
        // The "*,Auto" columns stretch the heading and push the add-task button to the right edge.
        var tasksHeader = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
        tasksHeader.Children.Add(new TextBlock
        {
            Classes = { "setting-name" },
            Text = Texts.Notes.ResearchTasks,
            VerticalAlignment = VerticalAlignment.Center,
        });
        // The button is removed from the layout when CanAddTask is false, which is separate from
        // any enabled state that the command itself reports.
        var addTaskButton = new Button
        {
            Classes = { "flat" },
            [!Button.CommandProperty] = new Binding("AddTaskCommand"),
            [!Visual.IsVisibleProperty] = new Binding("CanAddTask"),
            Content = BuildIconLabel("Solnolio.Icon.Plus", 14, Texts.Events.AddTask),
        };
        Grid.SetColumn(addTaskButton, 1);
        ToolTip.SetTip(addTaskButton, Texts.Couples.AddTaskTip);
        tasksHeader.Children.Add(addTaskButton);
        tasksField.Children.Add(tasksHeader);
        tasksField.Children.Add(new TextBlock
        {
            Classes = { "muted", "small" },
            Text = Texts.Links.NoTasks,
            [!Visual.IsVisibleProperty] = new Binding("!HasTasks"),
        });
        var tasksList = new ItemsControl
        {
            [!ItemsControl.ItemsSourceProperty] = new Binding("Tasks"),
            ItemTemplate = CreateTaskChoiceTemplate(),
        };
        AutomationProperties.SetName(tasksList, Texts.Notes.ResearchTasks);
        // MaxHeight caps the task list at 132 pixels and scrolls past that. Visibility follows
        // HasTasks, the opposite of the "no tasks" text above.
        tasksField.Children.Add(new ScrollViewer
        {
            MaxHeight = 132,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            [!Visual.IsVisibleProperty] = new Binding("HasTasks"),
            Content = tasksList,
        });
        fields.Children.Add(tasksField);

        // Earlier notes
        var notesField = new StackPanel
        {
            Classes = { "field" },
            [!Visual.IsVisibleProperty] = new Binding("HasNotes"),
        };
        // The whole earlier-notes field, heading included, is hidden while HasNotes is false, so
        // no empty section appears.
        notesField.Children.Add(new TextBlock { Classes = { "setting-name" }, Text = Texts.Links.EarlierNotes });
        var notesList = new ItemsControl
        {
            [!ItemsControl.ItemsSourceProperty] = new Binding("Notes"),
            ItemTemplate = CreateParentNoteTemplate(),
        };
        AutomationProperties.SetName(notesList, Texts.Couples.EarlierNotesName);
        notesField.Children.Add(notesList);
        fields.Children.Add(notesField);

        return fields;
    }

    private static Control BuildCoupleFooter()
    {
        // "Auto,*" keeps the remove button at its natural width on the left, and the confirm and
        // cancel buttons take the rest of the row.
        var footer = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*") };

        // Bottom alignment lines the remove button up with the dialog buttons when the two columns
        // differ in height.
        var removeButton = new Button
        {
            Classes = { "flat", "danger" },
            [!Button.CommandProperty] = new Binding("RemoveCommand"),
            VerticalAlignment = VerticalAlignment.Bottom,
            Content = BuildIconLabel("Solnolio.Icon.Trash", 15, Texts.Couples.RemoveCouple),
        };
        ToolTip.SetTip(removeButton, Texts.Couples.RemoveCoupleTip);
        footer.Children.Add(removeButton);

        var buttons = new StackPanel { Classes = { "dialog-buttons" } };
        Grid.SetColumn(buttons, 1);
        buttons.Children.Add(new Button
        {
            Classes = { "outlined" },
            [!ContentControl.ContentProperty] = new Binding("CancelText"),
            [!Button.CommandProperty] = new Binding("CancelCommand"),
        });
        // The labels of both buttons come from bindings, so the view model picks the wording, for
        // example different confirm text for a new couple and for an edited one.
        buttons.Children.Add(new Button
        {
            Classes = { "primary" },
            [!ContentControl.ContentProperty] = new Binding("ConfirmText"),
            [!Button.CommandProperty] = new Binding("ConfirmCommand"),
        });
        footer.Children.Add(buttons);

        return footer;
    }

    private static Control BuildIconLabel(string iconKey, double iconSize, string label)
    {
        var panel = new StackPanel { Classes = { "navitem" } };
        var icon = new Icon { Size = iconSize };
        // The icon data follows a resource observable and is not read once, so a later change in
        // what iconKey resolves to, such as after a theme switch, updates the icon.
        icon.Bind(Icon.DataProperty, icon.GetResourceObservable(iconKey));
        panel.Children.Add(icon);
        panel.Children.Add(new TextBlock
        {
            Text = label,
            Margin = new Thickness(6, 0, 0, 0),
        });
        return panel;
    }
}
