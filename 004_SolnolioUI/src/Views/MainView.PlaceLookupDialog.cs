using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Threading;
using Avalonia.Interactivity;
using Avalonia.Input;
using Solnolio.UI.ViewModels;
using Solnolio.UI.Controls;
using Solnolio.UI.Views;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Avalonia;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.Services;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
	private static partial class PlaceLookupLayout
	{
		/// <summary>
		/// Builds the place lookup dialog entirely in code. Every binding path is resolved against
		/// the DataContext the dialog inherits, so the view model must expose Title, Query,
		/// SearchCommand, IsSearching, Results, Chosen and the button properties.
		/// </summary>
		public static Control BuildPlaceLookupDialog()
		{
			var dialog = new StackPanel();
			dialog.Classes.Add("dialog");

			var title = new TextBlock();
			title.Classes.Add("h2");
			title.Bind(TextBlock.TextProperty, new Binding("Title"));
			title.TextWrapping = TextWrapping.Wrap;
			dialog.Children.Add(title);

			var searchRow = new Grid
			{
				ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto"),
				ColumnSpacing = 8
			};
			dialog.Children.Add(searchRow);

			var searchBox = new TextBox();
			searchBox.Classes.Add("search");
			searchBox.Bind(TextBox.TextProperty, new Binding("Query"));
			searchBox.PlaceholderText = Texts.Places.LookupSearchPlaceholder;
			FocusOnShow.SetIsEnabled(searchBox, true);
			AutomationProperties.SetName(searchBox, Texts.Places.LookupSearchName);

			var searchIcon = new Icon();
			// FindResource returns null when there is no application or the key is missing, and
			// the icon then shows nothing.
			searchIcon.SetValue(Icon.DataProperty, Application.Current?.FindResource("Solnolio.Icon.Search"));
			searchIcon.Size = 14;
			searchIcon.Margin = new Thickness(10, 0, 0, 0);
			searchBox.InnerLeftContent = searchIcon;

			// Enter in the search box runs the same SearchCommand as the button. This binding does
			// not check IsSearching, so any guard against overlapping searches has to sit in the
			// command itself. A key binding has no DataContext, so the command is read off the box's.
			var enterBinding = new KeyBinding { Gesture = KeyGesture.Parse("Enter") };
			enterBinding.Bind(KeyBinding.CommandProperty, new Binding("DataContext.SearchCommand") { Source = searchBox });
			searchBox.KeyBindings.Add(enterBinding);
			searchRow.Children.Add(searchBox);

			var optionBox = new CheckBox();
			Grid.SetColumn(optionBox, 1);
			optionBox.Bind(CheckBox.IsCheckedProperty, new Binding("OnlyInCountry"));
			optionBox.Bind(ContentControl.ContentProperty, new Binding("OnlyInCountryText"));
			// The option checkbox stays hidden unless HasCountry is true, while its column remains
			// Auto-sized.
			optionBox.Bind(Visual.IsVisibleProperty, new Binding("HasCountry"));
			searchRow.Children.Add(optionBox);

			var searchButton = new Button();
			Grid.SetColumn(searchButton, 2);
			searchButton.Classes.Add("outlined");
			searchButton.Content = Texts.Places.LookupSearch;
			searchButton.Bind(Button.CommandProperty, new Binding("SearchCommand"));
			// The "!" path negates IsSearching, so the button is disabled while a search runs and
			// a second click cannot start another one.
			searchButton.Bind(InputElement.IsEnabledProperty, new Binding("!IsSearching"));
			searchRow.Children.Add(searchButton);

			var progress = new ProgressBar { IsIndeterminate = true };
			progress.Bind(Visual.IsVisibleProperty, new Binding("IsSearching"));
			dialog.Children.Add(progress);

			var status = new TextBlock();
			status.Classes.Add("muted");
			status.Bind(TextBlock.TextProperty, new Binding("Message"));
			// The status line takes no space while HasMessage is false.
			status.Bind(Visual.IsVisibleProperty, new Binding("HasMessage"));
			status.TextWrapping = TextWrapping.Wrap;
			dialog.Children.Add(status);

			var results = new ListBox();
			results.Classes.Add("people-list");
			results.Bind(ItemsControl.ItemsSourceProperty, new Binding("Results"));
			results.Bind(ListBox.SelectedItemProperty, new Binding("Chosen"));
			// The list stays between 120 and 320 pixels tall, so an empty result keeps its space
			// and a long result scrolls.
			results.MinHeight = 120;
			results.MaxHeight = 320;
			AutomationProperties.SetName(results, Texts.Places.ChooserFound);
			// Results are rendered with this template only when an item is a FoundPlace, and both
			// template arguments are ignored.
			results.ItemTemplate = new FuncDataTemplate<FoundPlace>((_, _) => BuildFoundPlaceItem());
			dialog.Children.Add(results);

			var footer = new Grid
			{
				ColumnDefinitions = new ColumnDefinitions("*,Auto"),
				ColumnSpacing = 12
			};
			dialog.Children.Add(footer);

			var footerText = new TextBlock();
			footerText.Classes.Add("small");
			footerText.Classes.Add("muted");
			footerText.Text = CoordinateLookupDialogViewModel.Attribution;
			footerText.VerticalAlignment = VerticalAlignment.Center;
			footerText.TextWrapping = TextWrapping.Wrap;
			footer.Children.Add(footerText);

			var buttons = new StackPanel();
			Grid.SetColumn(buttons, 1);
			buttons.Classes.Add("dialog-buttons");
			footer.Children.Add(buttons);

			var cancelButton = new Button();
			cancelButton.Classes.Add("outlined");
			cancelButton.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
			cancelButton.Bind(Button.CommandProperty, new Binding("CancelCommand"));
			buttons.Children.Add(cancelButton);

			var confirmButton = new Button();
			confirmButton.Classes.Add("primary");
			confirmButton.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
			confirmButton.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
			buttons.Children.Add(confirmButton);

			return dialog;
		}

		/// <summary>One place found: its name, where it lies, and its coordinates to tell namesakes apart.</summary>
		private static Control BuildFoundPlaceItem()
		{
			var item = new StackPanel { Spacing = 1 };
			var name = new TextBlock();
			name.Bind(TextBlock.TextProperty, new Binding("Name"));
			item.Children.Add(name);
			var where = new TextBlock { TextWrapping = TextWrapping.Wrap };
			where.Classes.Add("muted");
			where.Classes.Add("small");
			where.Bind(TextBlock.TextProperty, new Binding("Description"));
			item.Children.Add(where);
			var coordinates = new TextBlock();
			coordinates.Classes.Add("muted");
			coordinates.Classes.Add("small");
			coordinates.Bind(TextBlock.TextProperty, new Binding("CoordinatesText"));
			item.Children.Add(coordinates);
			return item;
		}
	}
}
