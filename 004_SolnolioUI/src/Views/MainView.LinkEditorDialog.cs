/*
 * Builds in code the dialog for editing one link. It has a header, a scrolling column of fields
 * and a footer of actions. Every control gets its text, items, selection and commands by binding
 * to property names on the inherited data context, so this code only lays out controls and the
 * bound object supplies all state and behaviour. Small static helpers make the field panels,
 * labels and row templates. CreateIconLabel is an instance method because it looks up icon data
 * through this control's resources.
 */
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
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

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Returns a new control tree on each call and sets no data context itself. The bindings
    /// resolve against whatever object the tree inherits, and that object must expose Title,
    /// Summary, Statuses, SelectedStatus, Kinds, Reason, Citations, Tasks, Notes and the four
    /// commands.
    /// </summary>
    private Control BuildLinkEditorDialog()
    {
        // The Auto rows give the header and footer their content height, and the star row gives
        // the fields all the remaining space. A long form then scrolls in the middle while the
        // action buttons stay on screen.
        var root = new Grid { RowDefinitions = new RowDefinitions("Auto,*,Auto") };
        root.Classes.Add("dialog");

        var header = new StackPanel { Spacing = 2 };
        root.Children.Add(header);

        var title = new TextBlock { TextWrapping = TextWrapping.Wrap };
        title.Classes.Add("h2");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        header.Children.Add(title);

        var subtitle = new TextBlock { TextWrapping = TextWrapping.Wrap };
        subtitle.Classes.Add("muted");
        subtitle.Bind(TextBlock.TextProperty, new Binding("Summary"));
        header.Children.Add(subtitle);

        // With horizontal scrolling disabled, the viewer measures its content to its own width.
        // Wrapping text and the multiline reason box then break lines instead of growing sideways.
        var scroll = new ScrollViewer { HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled };
        Grid.SetRow(scroll, 1);
        scroll.Classes.Add("dialog-fields");
        root.Children.Add(scroll);

        var fields = new StackPanel();
        fields.Classes.Add("fields");
        scroll.Content = fields;

        // Status
        var statusField = CreateField();
        fields.Children.Add(statusField);
        statusField.Children.Add(CreateSettingName(Texts.Common.Status));

        // The items panel and the segmented class lay the statuses out as one row of toggle-like
        // segments. SelectedItem binds two-way by default in Avalonia, so picking a segment writes
        // back to SelectedStatus.
        var statusList = new ListBox
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            ItemsPanel = CreateSegmentedItemsPanel(),
            ItemTemplate = CreateTreeOptionTemplate(),
        };
        statusList.Classes.Add("segmented");
        statusList.Bind(ItemsControl.ItemsSourceProperty, new Binding("Statuses"));
        statusList.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedStatus"));
        FocusOnShow.SetIsEnabled(statusList, true);
        AutomationProperties.SetName(statusList, Texts.Links.StatusOfLink);
        statusField.Children.Add(statusList);

        var statusHelp = new TextBlock { TextWrapping = TextWrapping.Wrap };
        statusHelp.Classes.Add("small-help");
        statusHelp.Classes.Add("muted");
        statusHelp.Bind(TextBlock.TextProperty, new Binding("StatusHelp"));
        statusField.Children.Add(statusHelp);

        // Kind
        var kindField = CreateField();
        fields.Children.Add(kindField);
        kindField.Children.Add(CreateSettingName(Texts.Common.KindOfLink));

        // MinWidth keeps the box at least 160 wide even when the selected kind's label is short.
        var kindBox = new ComboBox
        {
            MinWidth = 160,
            ItemTemplate = CreateTreeOptionTemplate(),
        };
        kindBox.Bind(ItemsControl.ItemsSourceProperty, new Binding("Kinds"));
        kindBox.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedKind"));
        AutomationProperties.SetName(kindBox, Texts.Common.KindOfLink);
        kindField.Children.Add(kindBox);

        // Reason
        var reasonField = CreateField();
        fields.Children.Add(reasonField);
        reasonField.Children.Add(CreateSettingName(Texts.Links.Reason));

        // AcceptsReturn lets Enter insert a line break in the reason text.
        var reasonBox = new TextBox
        {
            AcceptsReturn = true,
            TextWrapping = TextWrapping.Wrap,
            PlaceholderText = Texts.Links.ReasonPlaceholder,
        };
        reasonBox.Classes.Add("multiline");
        // TextBox.Text binds two-way by default, so typed text flows back to Reason.
        reasonBox.Bind(TextBox.TextProperty, new Binding("Reason"));
        AutomationProperties.SetName(reasonBox, Texts.Links.Reason);
        reasonField.Children.Add(reasonBox);

        // Citations
        var citations = new FactCitationsView();
        // Binding DataContext to Citations scopes the whole citations view to that sub-object. Its
        // own bindings then resolve against Citations rather than the dialog's object.
        citations.Bind(DataContextProperty, new Binding("Citations"));
        fields.Children.Add(citations);

        // Research tasks
        var tasksField = CreateField();
        fields.Children.Add(tasksField);

        // The star column lets the label take the free width, and the Auto column pins the add
        // button to the right edge of the header row.
        var tasksHeader = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
        tasksField.Children.Add(tasksHeader);

        var tasksLabel = CreateSettingName(Texts.Notes.ResearchTasks);
        tasksLabel.VerticalAlignment = VerticalAlignment.Center;
        tasksHeader.Children.Add(tasksLabel);

        var addTaskButton = new Button
        {
            Content = CreateIconLabel("Solnolio.Icon.Plus", 14, Texts.Events.AddTask),
        };
        Grid.SetColumn(addTaskButton, 1);
        addTaskButton.Classes.Add("flat");
        addTaskButton.Bind(Button.CommandProperty, new Binding("AddTaskCommand"));
        // When CanAddTask is false the button is removed from layout rather than shown disabled.
        addTaskButton.Bind(IsVisibleProperty, new Binding("CanAddTask"));
        ToolTip.SetTip(addTaskButton, Texts.Links.AddTaskTip);
        tasksHeader.Children.Add(addTaskButton);

        var noTasks = new TextBlock { Text = Texts.Links.NoTasks };
        noTasks.Classes.Add("muted");
        noTasks.Classes.Add("small");
        // The leading "!" negates HasTasks. This message and the task scroller are bound to
        // opposite values, so exactly one of them is visible at a time.
        noTasks.Bind(IsVisibleProperty, new Binding("!HasTasks"));
        tasksField.Children.Add(noTasks);

        // A MaxHeight of 132 caps the task list. Beyond that it scrolls inside its own viewer,
        // nested within the outer field scroller.
        var tasksScroll = new ScrollViewer
        {
            MaxHeight = 132,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
        };
        tasksScroll.Bind(IsVisibleProperty, new Binding("HasTasks"));
        tasksField.Children.Add(tasksScroll);

        var tasksList = new ItemsControl { ItemTemplate = CreateTaskChoiceTemplate() };
        tasksList.Bind(ItemsControl.ItemsSourceProperty, new Binding("Tasks"));
        AutomationProperties.SetName(tasksList, Texts.Notes.ResearchTasks);
        tasksScroll.Content = tasksList;

        // Earlier notes
        var notesField = CreateField();
        // The whole earlier-notes field, label included, is hidden when HasNotes is false,
        // so no empty heading is shown.
        notesField.Bind(IsVisibleProperty, new Binding("HasNotes"));
        fields.Children.Add(notesField);
        notesField.Children.Add(CreateSettingName(Texts.Links.EarlierNotes));

        var notesList = new ItemsControl { ItemTemplate = CreateParentNoteTemplate() };
        notesList.Bind(ItemsControl.ItemsSourceProperty, new Binding("Notes"));
        AutomationProperties.SetName(notesList, Texts.Links.EarlierNotesName);
        notesField.Children.Add(notesList);

        // Footer
        var footer = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*") };
        Grid.SetRow(footer, 2);
        root.Children.Add(footer);

        // Bottom alignment keeps the remove button level with the bottom edge of the button stack
        // if that stack is taller.
        var removeButton = new Button
        {
            VerticalAlignment = VerticalAlignment.Bottom,
            Content = CreateIconLabel("Solnolio.Icon.Trash", 15, Texts.Links.RemoveLink),
        };
        removeButton.Classes.Add("flat");
        removeButton.Classes.Add("danger");
        removeButton.Bind(Button.CommandProperty, new Binding("RemoveCommand"));
        ToolTip.SetTip(removeButton, Texts.Links.RemoveLinkTip);
        footer.Children.Add(removeButton);

        var buttons = new StackPanel();
        Grid.SetColumn(buttons, 1);
        buttons.Classes.Add("dialog-buttons");
        footer.Children.Add(buttons);

        var cancelButton = new Button();
        cancelButton.Classes.Add("outlined");
        // The labels of both buttons are bound rather than fixed, so the bound object decides the
        // wording of cancel and confirm.
        cancelButton.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
        cancelButton.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        buttons.Children.Add(cancelButton);

        var saveButton = new Button();
        saveButton.Classes.Add("primary");
        saveButton.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
        saveButton.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
        buttons.Children.Add(saveButton);

        return root;
    }

    /// <summary>A research task to tick, by its title, with its status as the tip.</summary>
    private static IDataTemplate CreateTaskChoiceTemplate() =>
        new FuncDataTemplate<NoteTaskChoice>((_, _) => new CheckBox
        {
            [!ToggleButton.IsCheckedProperty] = new Binding("IsChecked") { Mode = BindingMode.TwoWay },
            [!ContentControl.ContentProperty] = new Binding("Title"),
            [!ToolTip.TipProperty] = new Binding("Status"),
        });

    /// <summary>An earlier note on the link: its kind above its text.</summary>
    private static IDataTemplate CreateParentNoteTemplate() =>
        new FuncDataTemplate<ParentLinkNoteRow>((_, _) =>
        {
            // The [!Property] indexer assigns a binding, not a value. Each row therefore shows the
            // Kind of its ParentLinkNoteRow, and the template builds fresh controls for each row.
            var kind = new TextBlock { [!TextBlock.TextProperty] = new Binding("Kind") };
            kind.Classes.Add("muted");
            kind.Classes.Add("small");
            return new StackPanel
            {
                Spacing = 1,
                Children = { kind, new TextBlock { TextWrapping = TextWrapping.Wrap, [!TextBlock.TextProperty] = new Binding("Text") } },
            };
        });

    /// <summary>
    /// Every field panel carries the field class, so spacing between fields comes from styles
    /// rather than from this code.
    /// </summary>
    private static StackPanel CreateField()
    {
        var field = new StackPanel();
        field.Classes.Add("field");
        return field;
    }

    /// <summary>
    /// The setting-name class gives all field labels one look; the text is passed in already
    /// localized.
    /// </summary>
    private static TextBlock CreateSettingName(string text)
    {
        var name = new TextBlock { Text = text };
        name.Classes.Add("setting-name");
        return name;
    }

    /// <summary>
    /// The icon comes from a resource found by key through this control, so it needs a control that
    /// can reach the resources that hold the key.
    /// </summary>
    private StackPanel CreateIconLabel(string iconKey, double iconSize, string text)
    {
        var panel = new StackPanel();
        panel.Classes.Add("navitem");

        var icon = new Icon { Size = iconSize };
        icon.SetValue(Icon.DataProperty, this.FindResource(iconKey));
        panel.Children.Add(icon);

        // The 6-unit left margin separates the label text from the icon; the rest of the row's
        // layout comes from the navitem class.
        panel.Children.Add(new TextBlock
        {
            Text = text,
            Margin = new Thickness(6, 0, 0, 0),
        });
        return panel;
    }
}
