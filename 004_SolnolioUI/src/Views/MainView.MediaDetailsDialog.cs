/*
 * Builds the media details dialog as a five-row grid of controls whose text, commands and
 * visibility all come from bindings. The bindings resolve against the DataContext the grid
 * inherits from wherever it is placed, and the dialog holds no state of its own. The heading sits
 * in row 0, the title in row 1, date and place side by side in row 2, the description in row 3 and
 * the cancel and save buttons in row 4. The date and place editors get their own sub-object as
 * DataContext instead of the dialog's model.
 */
using System;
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
    /// <summary>Builds the dialog for editing a media item's title, date, place and description.</summary>
    private static Control BuildMediaDetailsDialog()
    {
        // All five rows size to their content, so the dialog's height is the sum of its fields;
        // adding a field needs a new row definition here as well as a Grid.SetRow call.
        var dialog = new Grid
        {
            RowDefinitions = new RowDefinitions
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
            },
        };
        dialog.Classes.Add("dialog");

        // The heading gets no Grid.SetRow call, so it takes the default row 0.
        var heading = new TextBlock { TextWrapping = TextWrapping.Wrap };
        heading.Classes.Add("h2");
        // "Title" is the dialog's heading text, separate from the "ItemTitle" binding that holds
        // the edited title of the media item.
        heading.Bind(TextBlock.TextProperty, new Binding("Title"));
        dialog.Children.Add(heading);

        var titleField = new StackPanel();
        Grid.SetRow(titleField, 1);
        titleField.Classes.Add("field");
        titleField.Children.Add(CreateSettingName(Texts.Common.Title));

        var titleBox = new TextBox();
        titleBox.Bind(TextBox.TextProperty, new Binding("ItemTitle"));
        FocusOnShow.SetIsEnabled(titleBox, true);
        AutomationProperties.SetName(titleBox, Texts.Common.Title);
        titleBox.Bind(TextBox.PlaceholderTextProperty, new Binding("TitlePlaceholder"));
        ToolTip.SetTip(titleBox, Texts.MediaDialogs.WithoutTitleTip);
        // Pressing Enter in the title box runs the same ConfirmCommand as the save button.
        var confirmOnEnter = new KeyBinding { Gesture = KeyGesture.Parse("Enter") };
        // KeyBinding has no DataContext of its own, so the path goes through the title box as
        // Source to reach the box's inherited DataContext.
        confirmOnEnter.Bind(KeyBinding.CommandProperty, new Binding("DataContext.ConfirmCommand") { Source = titleBox });
        titleBox.KeyBindings.Add(confirmOnEnter);
        titleField.Children.Add(titleBox);
        dialog.Children.Add(titleField);

        // Star widths split the row 2:3, so a 500 pixel wide row gives the date column 200 and the
        // place column 300.
        var dateAndPlace = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(2, GridUnitType.Star),
                new ColumnDefinition(3, GridUnitType.Star),
            },
        };
        Grid.SetRow(dateAndPlace, 2);
        dateAndPlace.Classes.Add("field-row");

        var dateColumn = new StackPanel();
        dateColumn.Classes.Add("field");
        dateColumn.Children.Add(CreateSettingName(Texts.Common.Date));

        var dateField = new DateField();
        // Rebinding DataContext to the "Date" sub-object makes the DateField's own bindings
        // resolve against that object rather than the dialog's model.
        dateField.Bind(StyledElement.DataContextProperty, new Binding("Date"));
        dateColumn.Children.Add(dateField);

        var useExifDate = new Button { HorizontalAlignment = HorizontalAlignment.Left };
        useExifDate.Classes.Add("link");
        useExifDate.Bind(Button.CommandProperty, new Binding("UseExifDateCommand"));
        // The link is shown only while HasExifDate is true.
        useExifDate.Bind(Visual.IsVisibleProperty, new Binding("HasExifDate"));
        ToolTip.SetTip(useExifDate, Texts.MediaDialogs.ExifDateTip);
        // A TextBlock with wrapping is used as the button content so a long label wraps instead of
        // widening the date column.
        var useExifDateText = new TextBlock { TextWrapping = TextWrapping.Wrap };
        useExifDateText.Bind(TextBlock.TextProperty, new Binding("UseExifDateText"));
        useExifDate.Content = useExifDateText;
        dateColumn.Children.Add(useExifDate);
        dateAndPlace.Children.Add(dateColumn);

        // Top alignment keeps the place column at its own height when the date column grows
        // taller, for example when the link below the date is shown.
        var placeColumn = new StackPanel { VerticalAlignment = VerticalAlignment.Top };
        Grid.SetColumn(placeColumn, 1);
        placeColumn.Classes.Add("field");
        placeColumn.Children.Add(CreateSettingName(Texts.Common.Place));

        var placeField = new PlaceField();
        placeField.Bind(StyledElement.DataContextProperty, new Binding("Place"));
        placeColumn.Children.Add(placeField);
        dateAndPlace.Children.Add(placeColumn);
        dialog.Children.Add(dateAndPlace);

        var descriptionField = new StackPanel();
        Grid.SetRow(descriptionField, 3);
        descriptionField.Classes.Add("field");
        descriptionField.Children.Add(CreateSettingName(Texts.Common.Description));

        // AcceptsReturn lets Enter add line breaks here, which is why this box, unlike the title
        // box, has no Enter key binding.
        var descriptionBox = new TextBox
        {
            AcceptsReturn = true,
            TextWrapping = TextWrapping.Wrap,
            PlaceholderText = Texts.MediaDialogs.DescriptionPlaceholder,
        };
        descriptionBox.Classes.Add("multiline");
        descriptionBox.Bind(TextBox.TextProperty, new Binding("Description"));
        AutomationProperties.SetName(descriptionBox, Texts.Common.Description);
        descriptionField.Children.Add(descriptionBox);
        dialog.Children.Add(descriptionField);

        var buttons = new StackPanel();
        Grid.SetRow(buttons, 4);
        buttons.Classes.Add("dialog-buttons");

        var cancelButton = new Button();
        cancelButton.Classes.Add("outlined");
        cancelButton.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
        cancelButton.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        buttons.Children.Add(cancelButton);

        // Save and Enter in the title box both go through ConfirmCommand, so a change to it
        // affects both.
        var saveButton = new Button();
        saveButton.Classes.Add("primary");
        saveButton.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
        saveButton.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
        buttons.Children.Add(saveButton);
        dialog.Children.Add(buttons);

        return dialog;
    }

}
