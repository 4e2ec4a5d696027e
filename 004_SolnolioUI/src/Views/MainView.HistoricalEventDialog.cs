/*
 * Builds, entirely in code, the control tree of a dialog for editing a historical event: a
 * heading, a scrollable stack of input fields and a row of two buttons. Every shown value, list
 * and command comes from a binding against whatever DataContext the returned control inherits. The
 * date and place pickers instead rebind their own DataContext to sub-objects of it. The method is
 * static and keeps no state, so each call yields a fresh, independent tree.
 */
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
	private static Control BuildHistoricalEventDialog()
	{
		// Heading and buttons sit in Auto rows while the star row takes the remaining height, so
		// they stay visible while only the fields scroll.
		var dialog = new Grid
		{
			RowDefinitions = new RowDefinitions("Auto,*,Auto")
		};
		dialog.Classes.Add("dialog");

		var heading = new TextBlock { TextWrapping = TextWrapping.Wrap };
		heading.Classes.Add("h2");
		// The heading binds to Title, while the editable box further down binds to the separate
		// path Title_.
		heading.Bind(TextBlock.TextProperty, new Binding("Title"));
		dialog.Children.Add(heading);

		var scrollViewer = new ScrollViewer
		{
			HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled
		};
		scrollViewer.Classes.Add("dialog-fields");
		Grid.SetRow(scrollViewer, 1);
		dialog.Children.Add(scrollViewer);

		var fields = new StackPanel();
		fields.Classes.Add("fields");
		scrollViewer.Content = fields;

		var help = new TextBlock { TextWrapping = TextWrapping.Wrap };
		help.Classes.Add("muted");
		help.Classes.Add("small-help");
		help.Bind(TextBlock.TextProperty, new Binding("Help"));
		fields.Children.Add(help);

		var titleField = new StackPanel();
		titleField.Classes.Add("field");
		titleField.Children.Add(CreateSettingName(Texts.Common.Title));
		var titleBox = new TextBox();
		titleBox.Bind(TextBox.TextProperty, new Binding("Title_"));
		FocusOnShow.SetIsEnabled(titleBox, true);
		AutomationProperties.SetName(titleBox, Texts.Common.Title);
		titleField.Children.Add(titleBox);
		fields.Children.Add(titleField);

		// The 2* and 3* columns split the row width two to three; at 500 pixels the date gets 200
		// and the place 300.
		var fieldRow = new Grid
		{
			ColumnDefinitions = new ColumnDefinitions("2*,3*")
		};
		fieldRow.Classes.Add("field-row");
		fields.Children.Add(fieldRow);

		var dateField = new StackPanel();
		dateField.Classes.Add("field");
		dateField.Children.Add(CreateSettingName(Texts.Common.Date));
		var datePicker = new DateField();
		// Binding DataContext rather than a value property hands the whole Date object to the
		// DateField, so the picker's own bindings resolve against it.
		datePicker.Bind(DataContextProperty, new Binding("Date"));
		dateField.Children.Add(datePicker);
		fieldRow.Children.Add(dateField);

		// Top alignment stops the place column from stretching to the row height when the date
		// column is taller.
		var placeField = new StackPanel { VerticalAlignment = VerticalAlignment.Top };
		placeField.Classes.Add("field");
		Grid.SetColumn(placeField, 1);
		placeField.Children.Add(CreateSettingName(Texts.Common.Place));
		var placePicker = new PlaceField();
		placePicker.Bind(DataContextProperty, new Binding("Place"));
		placeField.Children.Add(placePicker);
		fieldRow.Children.Add(placeField);

		var regionField = new StackPanel();
		regionField.Classes.Add("field");
		regionField.Children.Add(CreateSettingName(Texts.Historical.Region));
		var regionBox = new ComboBox { HorizontalAlignment = HorizontalAlignment.Stretch };
		regionBox.Bind(ItemsControl.ItemsSourceProperty, new Binding("Regions"));
		regionBox.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedRegion"));
		AutomationProperties.SetName(regionBox, Texts.Historical.Region);
		ToolTip.SetTip(regionBox, Texts.Historical.RegionTip);
		// Each item is built by BuildTreeOptionItem; the template ignores its arguments and
		// relies on the item becoming the DataContext.
		regionBox.ItemTemplate = new FuncDataTemplate<RegionOption>((_, _) => BuildTreeOptionItem());
		regionField.Children.Add(regionBox);
		fields.Children.Add(regionField);

		var descriptionField = new StackPanel();
		descriptionField.Classes.Add("field");
		descriptionField.Children.Add(CreateSettingName(Texts.Common.Description));
		// AcceptsReturn makes Enter insert a line break in the description, and the 80-pixel
		// minimum keeps the box usable while it is empty.
		var descriptionBox = new TextBox
		{
			AcceptsReturn = true,
			TextWrapping = TextWrapping.Wrap,
			MinHeight = 80.0
		};
		descriptionBox.Bind(TextBox.TextProperty, new Binding("Description"));
		AutomationProperties.SetName(descriptionBox, Texts.Common.Description);
		descriptionField.Children.Add(descriptionBox);
		fields.Children.Add(descriptionField);

		var buttons = new StackPanel();
		buttons.Classes.Add("dialog-buttons");
		Grid.SetRow(buttons, 2);
		dialog.Children.Add(buttons);

		var cancelButton = new Button();
		cancelButton.Classes.Add("outlined");
		// Both buttons take their label and command from the context, so these texts are not fixed
		// here.
		cancelButton.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
		cancelButton.Bind(Button.CommandProperty, new Binding("CancelCommand"));
		buttons.Children.Add(cancelButton);

		var saveButton = new Button();
		saveButton.Classes.Add("primary");
		saveButton.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
		saveButton.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
		buttons.Children.Add(saveButton);

		// No DataContext is assigned here; the caller must supply one, or every binding above
		// stays unresolved.
		return dialog;
	}

}
