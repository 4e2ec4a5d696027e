/*
 * Builds, in code, the dialog for creating or editing an item: a title, a name field, a
 * description field and a row of delete, cancel and confirm buttons, stacked in four grid rows.
 * The controls hold no text or state of their own beyond localized labels, and everything else
 * comes from bindings to the data context the dialog inherits. Pressing Enter in the name box runs
 * the same confirm command as the save button. The delete button appears only in edit mode.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Builds the create/edit dialog in code; every binding path is relative to the data context
    /// the dialog inherits, so that object must expose Title, Name, NamePlaceholder, Description,
    /// IsEdit, CancelText, ConfirmText and the Delete, Cancel and Confirm commands.
    /// </summary>
    private static Control BuildEditDialog()
    {
        // Every row is Auto, so each section takes only its own height; the title gets no
        // Grid.SetRow call and so stays in row 0.
        var dialog = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,Auto,Auto,Auto")
        };
        dialog.Classes.Add("dialog");

        var dialogTitle = new TextBlock { TextWrapping = TextWrapping.Wrap };
        dialogTitle.Classes.Add("h2");
        dialogTitle.Bind(TextBlock.TextProperty, new Binding("Title"));
        dialog.Children.Add(dialogTitle);

        var nameField = new StackPanel();
        Grid.SetRow(nameField, 1);
        nameField.Classes.Add("field");

        var nameLabel = new TextBlock { Text = Texts.Common.Name };
        nameLabel.Classes.Add("setting-name");
        nameField.Children.Add(nameLabel);

        var nameTextBox = new TextBox();
        nameTextBox.Bind(TextBox.TextProperty, new Binding("Name"));
        FocusOnShow.SetIsEnabled(nameTextBox, true);
        // The label above is a separate TextBlock with no link to the box, so the same localized
        // text is given to assistive tools here.
        AutomationProperties.SetName(nameTextBox, Texts.Common.Name);
        nameTextBox.Bind(TextBox.PlaceholderTextProperty, new Binding("NamePlaceholder"));

        var enterBinding = new KeyBinding { Gesture = new KeyGesture(Key.Enter) };
        // A KeyBinding has no data context of its own, so the binding uses the text box as its
        // source and reads its DataContext, which reaches the same ConfirmCommand the save button
        // binds to.
        enterBinding.Bind(KeyBinding.CommandProperty, new Binding("DataContext.ConfirmCommand") { Source = nameTextBox });
        nameTextBox.KeyBindings.Add(enterBinding);
        nameField.Children.Add(nameTextBox);
        dialog.Children.Add(nameField);

        var descriptionField = new StackPanel();
        Grid.SetRow(descriptionField, 2);
        descriptionField.Classes.Add("field");

        var descriptionLabel = new TextBlock { Text = Texts.Common.Description };
        descriptionLabel.Classes.Add("setting-name");
        descriptionField.Children.Add(descriptionLabel);

        // AcceptsReturn lets Enter insert a line break here, and this box gets no Enter key
        // binding, so only the name box confirms on Enter.
        var descriptionTextBox = new TextBox
        {
            AcceptsReturn = true,
            TextWrapping = TextWrapping.Wrap
        };
        descriptionTextBox.Classes.Add("multiline");
        descriptionTextBox.Bind(TextBox.TextProperty, new Binding("Description"));
        AutomationProperties.SetName(descriptionTextBox, Texts.Common.Description);
        descriptionField.Children.Add(descriptionTextBox);
        dialog.Children.Add(descriptionField);

        // The Auto column is as wide as the delete button, or zero while it is hidden, and the
        // star column gets all remaining width.
        var buttonRow = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,*")
        };
        Grid.SetRow(buttonRow, 3);

        var deleteButton = new Button { VerticalAlignment = VerticalAlignment.Bottom };
        deleteButton.Classes.Add("flat");
        deleteButton.Classes.Add("danger");
        deleteButton.Bind(Button.CommandProperty, new Binding("DeleteCommand"));
        // The delete button is hidden rather than disabled when IsEdit is false, so the Auto
        // first column collapses and the cancel and save buttons keep their place.
        deleteButton.Bind(Visual.IsVisibleProperty, new Binding("IsEdit"));

        var deleteContent = new StackPanel();
        deleteContent.Classes.Add("navitem");

        var deleteIcon = new Icon { Size = 15 };
        // The icon geometry is resolved through a resource observable, so it is looked up from the
        // icon's place in the tree and follows the resource once the dialog is attached.
        deleteIcon.Bind(Icon.DataProperty, deleteIcon.GetResourceObservable("Solnolio.Icon.Trash"));
        deleteContent.Children.Add(deleteIcon);

        var deleteText = new TextBlock
        {
            Text = Texts.Common.DeleteEllipsis,
            Margin = new Thickness(6, 0, 0, 0)
        };
        deleteContent.Children.Add(deleteText);

        deleteButton.Content = deleteContent;
        buttonRow.Children.Add(deleteButton);

        var dialogButtons = new StackPanel();
        // Cancel and save go in the star column, whose width does not depend on whether delete is
        // shown.
        Grid.SetColumn(dialogButtons, 1);
        dialogButtons.Classes.Add("dialog-buttons");

        var cancelButton = new Button();
        cancelButton.Classes.Add("outlined");
        // Both button captions come from the data context, so one dialog can show different
        // wording for create and edit.
        cancelButton.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
        cancelButton.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        dialogButtons.Children.Add(cancelButton);

        var saveButton = new Button();
        saveButton.Classes.Add("primary");
        saveButton.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
        saveButton.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
        dialogButtons.Children.Add(saveButton);

        buttonRow.Children.Add(dialogButtons);
        dialog.Children.Add(buttonRow);

        // The grid is returned unattached, and its bindings resolve only once it is placed where
        // it inherits a suitable data context.
        return dialog;
    }
}
