/*
 * Builds the note editor dialog in code as an Avalonia control tree. Every changing value and
 * action is a binding by property name against the inherited DataContext, and no event handlers
 * are attached. The outer grid stacks five parts: the title, the note type selector, the note text
 * with its shared-note warning, the optional research tasks list, and a footer with delete, cancel
 * and confirm buttons. Visibility and enabled state are driven entirely by bound flags such as
 * IsShared, HasTasks, ShowsTasks and IsEdit.
 */
using System;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Returns a new, unattached tree on each call. Deleting, cancelling and confirming happen only
    /// through the bound commands.
    /// </summary>
    private Control BuildNoteEditorDialog()
    {
        // Only row 2 is star-sized, so the note text area takes all height left over after the
        // title, type field, tasks field and footer are sized to their content.
        var dialog = new Grid { RowDefinitions = new RowDefinitions("Auto,Auto,*,Auto,Auto") };
        dialog.Classes.Add("dialog");

        var title = new TextBlock { TextWrapping = TextWrapping.Wrap };
        title.Classes.Add("h2");
        // The title gets no Grid.SetRow call, so it stays in the default row 0.
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        dialog.Children.Add(title);

        var typeField = new StackPanel();
        Grid.SetRow(typeField, 1);
        typeField.Classes.Add("field");
        dialog.Children.Add(typeField);

        var typeLabel = new TextBlock { Text = Texts.Common.Type };
        typeLabel.Classes.Add("setting-name");
        typeField.Children.Add(typeLabel);

        // Left alignment keeps the segmented list only as wide as its items instead of stretching
        // across the dialog.
        var typeList = new ListBox
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            ItemsPanel = CreateSegmentedItemsPanel(),
            ItemTemplate = CreateTreeOptionTemplate(),
        };
        typeList.Classes.Add("segmented");
        typeList.Bind(ItemsControl.ItemsSourceProperty, new Binding("Types"));
        // SelectedItem binds two-way by default, so picking a segment writes the chosen item back
        // to SelectedType.
        typeList.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedType"));
        AutomationProperties.SetName(typeList, Texts.Notes.NoteType);
        typeField.Children.Add(typeList);

        var typeHelp = new TextBlock();
        typeHelp.Classes.Add("small-help");
        typeHelp.Classes.Add("muted");
        typeHelp.Bind(TextBlock.TextProperty, new Binding("TypeHelp"));
        typeField.Children.Add(typeHelp);

        // The inner grid gives the text box the star row between its label and the warning line,
        // so the box grows with the dialog.
        var textField = new Grid { RowDefinitions = new RowDefinitions("Auto,*,Auto") };
        Grid.SetRow(textField, 2);
        textField.Classes.Add("note-text");
        dialog.Children.Add(textField);

        var textLabel = new TextBlock { Text = Texts.Notes.TextLabel };
        textLabel.Classes.Add("setting-name");
        textField.Children.Add(textLabel);

        var noteText = new TextBox
        {
            AcceptsReturn = true,
            TextWrapping = TextWrapping.Wrap,
        };
        Grid.SetRow(noteText, 1);
        noteText.Classes.Add("note-text");
        // TextBox.Text binds two-way by default, so edits flow back into the view model's Text.
        noteText.Bind(TextBox.TextProperty, new Binding("Text"));
        FocusOnShow.SetIsEnabled(noteText, true);
        AutomationProperties.SetName(noteText, Texts.Notes.NoteText);
        textField.Children.Add(noteText);

        var textWarning = new TextBlock();
        Grid.SetRow(textWarning, 2);
        textWarning.Classes.Add("small-help");
        textWarning.Classes.Add("date-preview");
        textWarning.Classes.Add("warning");
        textWarning.Bind(TextBlock.TextProperty, new Binding("SharedText"));
        // The warning text is always bound but shows only while IsShared is true.
        textWarning.Bind(IsVisibleProperty, new Binding("IsShared"));
        textField.Children.Add(textWarning);

        var tasksField = new StackPanel();
        Grid.SetRow(tasksField, 3);
        tasksField.Classes.Add("field");
        // Binding IsVisible on the whole panel hides the label, summary and list together when
        // HasTasks is false.
        tasksField.Bind(IsVisibleProperty, new Binding("HasTasks"));
        dialog.Children.Add(tasksField);

        var tasksLabel = new TextBlock { Text = Texts.Notes.ResearchTasks };
        tasksLabel.Classes.Add("setting-name");
        tasksField.Children.Add(tasksLabel);

        var taskSummary = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis };
        taskSummary.Classes.Add("small-help");
        taskSummary.Classes.Add("date-preview");
        // The warning class is only toggled here, so the summary keeps its base style whenever
        // LosesTasks is false.
        taskSummary.BindClass("warning", new Binding("LosesTasks"), null);
        taskSummary.Bind(TextBlock.TextProperty, new Binding("TasksHelp"));
        taskSummary.Bind(ToolTip.TipProperty, new Binding("TasksHelp"));
        // Hidden while TasksHelp is null; an empty string still counts as not null and keeps the
        // line visible.
        taskSummary.Bind(IsVisibleProperty, new Binding("TasksHelp") { Converter = ObjectConverters.IsNotNull });
        tasksField.Children.Add(taskSummary);

        // At 132 pixels of task items the list stops growing and scrolls vertically. With
        // horizontal scrolling disabled, items are measured to the viewport width.
        var tasksScroller = new ScrollViewer
        {
            MaxHeight = 132,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
        };
        tasksField.Children.Add(tasksScroller);

        var taskList = new ItemsControl
        {
            ItemTemplate = CreateTaskChoiceTemplate(),
        };
        taskList.Bind(ItemsControl.ItemsSourceProperty, new Binding("Tasks"));
        // Disabling the items control disables every task item under it, so the list stays
        // readable while ShowsTasks is false.
        taskList.Bind(IsEnabledProperty, new Binding("ShowsTasks"));
        tasksScroller.Content = taskList;

        // The Auto column holds the delete button at the left, and the star column gives the
        // remaining width to the cancel and confirm buttons.
        var footer = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*") };
        Grid.SetRow(footer, 4);
        dialog.Children.Add(footer);

        var deleteButton = new Button { VerticalAlignment = VerticalAlignment.Bottom };
        deleteButton.Classes.Add("flat");
        deleteButton.Classes.Add("danger");
        deleteButton.Bind(Button.CommandProperty, new Binding("DeleteCommand"));
        // The delete button exists in the tree for every dialog but is shown only while IsEdit is
        // true.
        deleteButton.Bind(IsVisibleProperty, new Binding("IsEdit"));
        footer.Children.Add(deleteButton);

        var deleteContent = new StackPanel();
        deleteContent.Classes.Add("navitem");
        deleteButton.Content = deleteContent;

        var deleteIcon = new Icon { Size = 15 };
        // The trash geometry is looked up once while building, not held as a dynamic resource
        // reference.
        deleteIcon[Icon.DataProperty] = this.FindResource("Solnolio.Icon.Trash");
        deleteContent.Children.Add(deleteIcon);

        // The 6-pixel left margin spaces the label from the 15-pixel icon.
        var deleteText = new TextBlock
        {
            Text = Texts.Common.DeleteEllipsis,
            Margin = new Avalonia.Thickness(6, 0, 0, 0),
        };
        deleteContent.Children.Add(deleteText);

        var buttons = new StackPanel();
        Grid.SetColumn(buttons, 1);
        buttons.Classes.Add("dialog-buttons");
        footer.Children.Add(buttons);

        var cancelButton = new Button();
        cancelButton.Classes.Add("outlined");
        // Both button labels come from the view model, so the same tree serves whatever wording
        // CancelText and ConfirmText supply.
        cancelButton.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
        cancelButton.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        buttons.Children.Add(cancelButton);

        var confirmButton = new Button();
        confirmButton.Classes.Add("primary");
        confirmButton.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
        // A Button disables itself while its bound command reports that it cannot execute, so the
        // view model's command controls when confirming is allowed.
        confirmButton.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
        buttons.Children.Add(confirmButton);

        return dialog;
    }
}
