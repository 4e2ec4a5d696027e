/*
 * Builds the batch details dialog, where a date, a place and a description are edited, as a
 * control tree made in code. Every text, value and command comes from bindings, so the grid's
 * DataContext must expose Title, Help, Date, Place, Description, CancelText, ConfirmText,
 * CancelCommand and ConfirmCommand. The method is static and holds no state, so each call returns
 * a new, independent tree. The rows hold, in order, the heading, the help text, the date and place
 * fields, the description and the buttons.
 */
using Solnolio.Core.Localization.Texts;
using Solnolio.UI.Controls;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    // --- Batch details dialog ---

    private static Grid BuildBatchDetailsDialog()
    {
        // There are five Auto rows, and a child with no Grid.SetRow stays in row 0, which is where
        // the heading sits.
        var root = new Grid
        {
            Classes = { "dialog" },
            RowDefinitions = new RowDefinitions("Auto,Auto,Auto,Auto,Auto"),
        };

        var heading = new TextBlock { Classes = { "h2" }, TextWrapping = TextWrapping.Wrap };
        heading.Bind(TextBlock.TextProperty, new Binding("Title"));
        root.Children.Add(heading);

        var subheading = new TextBlock { Classes = { "muted" }, TextWrapping = TextWrapping.Wrap };
        subheading.Bind(TextBlock.TextProperty, new Binding("Help"));
        Grid.SetRow(subheading, 1);
        root.Children.Add(subheading);

        // The 2*,3* split gives the date two fifths of the width and the place three fifths; a 500
        // px row gives 200 and 300.
        var fieldRow = new Grid
        {
            Classes = { "field-row" },
            ColumnDefinitions = new ColumnDefinitions("2*,3*"),
        };
        Grid.SetRow(fieldRow, 2);

        var dateStack = new StackPanel { Classes = { "field" } };
        dateStack.Children.Add(new TextBlock { Classes = { "setting-name" }, Text = Common.Date });
        var dateField = new DateField();
        // This sets the Date object as the field's own DataContext rather than binding a value, so
        // the field's inner bindings resolve against that object.
        dateField.Bind(DataContextProperty, new Binding("Date"));
        // Only the date field is flagged with FocusOnShow.
        FocusOnShow.SetIsEnabled(dateField, true);
        dateStack.Children.Add(dateField);
        fieldRow.Children.Add(dateStack);

        var placeStack = new StackPanel { Classes = { "field" }, VerticalAlignment = VerticalAlignment.Top };
        Grid.SetColumn(placeStack, 1);
        placeStack.Children.Add(new TextBlock { Classes = { "setting-name" }, Text = Common.Place });
        var placeBox = new TextBox { PlaceholderText = MediaDialogs.BatchPlacePlaceholder };
        placeBox.Bind(TextBox.TextProperty, new Binding("Place"));
        // The label TextBlock above is not linked to the box, so the name is set here for screen
        // readers.
        AutomationProperties.SetName(placeBox, Common.Place);
        var enterBinding = new KeyBinding { Gesture = KeyGesture.Parse("Enter") };
        // With placeBox as the Source, the path reads ConfirmCommand from the text box's inherited
        // DataContext, so pressing Enter in the place box runs the same command as the apply
        // button.
        enterBinding.Bind(KeyBinding.CommandProperty, new Binding("DataContext.ConfirmCommand") { Source = placeBox });
        placeBox.KeyBindings.Add(enterBinding);
        placeStack.Children.Add(placeBox);
        fieldRow.Children.Add(placeStack);

        root.Children.Add(fieldRow);

        var descriptionStack = new StackPanel { Classes = { "field" } };
        Grid.SetRow(descriptionStack, 3);
        descriptionStack.Children.Add(new TextBlock { Classes = { "setting-name" }, Text = Common.Description });
        // AcceptsReturn makes Enter insert a line break here, so this box, unlike the place box,
        // does not confirm on Enter.
        var descriptionBox = new TextBox
        {
            Classes = { "multiline" },
            AcceptsReturn = true,
            TextWrapping = TextWrapping.Wrap,
            PlaceholderText = MediaDialogs.BatchDescriptionPlaceholder,
        };
        descriptionBox.Bind(TextBox.TextProperty, new Binding("Description"));
        AutomationProperties.SetName(descriptionBox, Common.Description);
        descriptionStack.Children.Add(descriptionBox);
        root.Children.Add(descriptionStack);

        var buttons = new StackPanel { Classes = { "dialog-buttons" } };
        Grid.SetRow(buttons, 4);

        var cancelBtn = new Button { Classes = { "outlined" } };
        cancelBtn.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
        cancelBtn.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        buttons.Children.Add(cancelBtn);

        var applyBtn = new Button { Classes = { "primary" } };
        applyBtn.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
        // This is the same ConfirmCommand that the Enter key binding on the place box runs.
        applyBtn.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
        buttons.Children.Add(applyBtn);

        root.Children.Add(buttons);

        return root;
    }
}
