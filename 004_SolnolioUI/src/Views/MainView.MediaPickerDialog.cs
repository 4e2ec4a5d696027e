/*
 * Builds the main view's media picker dialog in code as a five-row grid: a title, a search box, a
 * fixed-height list area, a status line and a button row. The list area is a Panel that layers
 * three things in the same space: the media list, an empty-state message and an indeterminate
 * progress bar. Each of these is switched on by its own binding. The view keeps no state of its
 * own. Text, rows, loading state and both commands all come from the inherited DataContext, so the
 * dialog works once its host sets that context.
 */
using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Input;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views
{
    public partial class MainView : UserControl
    {
        /// <summary>
        /// Builds the dialog in code. Every binding resolves against the inherited DataContext,
        /// which must expose Title, SearchText, Rows, EmptyText, IsLoading, ChosenText, both button
        /// texts and both commands.
        /// </summary>
        private Control BuildMediaPickerDialog()
        {
            // Row heights Auto,Auto,*,Auto,Auto mean only row 2, the list area, takes leftover
            // space. The title, search box, status line and buttons keep their natural heights.
            var grid = new Grid
            {
                RowDefinitions = new RowDefinitions("Auto,Auto,*,Auto,Auto")
            };
            grid.Classes.Add("dialog");

            var title = new TextBlock();
            grid.Children.Add(title);
            title.Classes.Add("h2");
            title.Bind(TextBlock.TextProperty, new Binding("Title"));
            title.TextWrapping = TextWrapping.Wrap;

            var search = new TextBox();
            grid.Children.Add(search);
            // Grid rows are zero-based, and the title was given no row, so it stays in row 0 above
            // the search box.
            Grid.SetRow(search, 1);
            search.Classes.Add("search");
            search.Bind(TextBox.TextProperty, new Binding("SearchText"));
            search.PlaceholderText = Texts.MediaDialogs.SearchMediaPlaceholder;
            FocusOnShow.SetIsEnabled(search, true);
            AutomationProperties.SetName(search, Texts.MediaDialogs.SearchMedia);

            var searchIcon = new Icon();
            search.InnerLeftContent = searchIcon;
            searchIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Search"));
            searchIcon.Size = 14;
            searchIcon.Margin = new Thickness(10, 0, 0, 0);

            var listHost = new Panel();
            grid.Children.Add(listHost);
            Grid.SetRow(listHost, 2);
            // The fixed height of 400 keeps the list area the same size whether Rows holds no
            // items or hundreds, so the overlays stacked in it keep their place.
            listHost.Height = 400;

            var mediaList = new ListBox();
            listHost.Children.Add(mediaList);
            mediaList.Classes.Add("media-picker");
            mediaList.Bind(ItemsControl.ItemsSourceProperty, new Binding("Rows"));
            AutomationProperties.SetName(mediaList, Texts.MediaDialogs.MediaToChoose);
            // The template ignores both the row and the second argument and builds each item from
            // BuildMediaPicker. The list sets each item's DataContext to its MediaRow, so bindings
            // inside the item resolve against that row.
            mediaList.ItemTemplate = new FuncDataTemplate<MediaRow>((row, _) => BuildMediaPicker());

            var emptyMessage = new TextBlock();
            // Added after the list, so inside the Panel it is drawn over the list rather than
            // beside it.
            listHost.Children.Add(emptyMessage);
            emptyMessage.Classes.Add("muted");
            emptyMessage.Bind(TextBlock.TextProperty, new Binding("EmptyText"));
            // Shown only while EmptyText is non-null, so an empty string still shows the block.
            emptyMessage.Bind(Visual.IsVisibleProperty, new Binding("EmptyText") { Converter = ObjectConverters.IsNotNull });
            emptyMessage.TextWrapping = TextWrapping.Wrap;
            emptyMessage.Margin = new Thickness(8, 16, 8, 16);
            emptyMessage.VerticalAlignment = VerticalAlignment.Top;

            var busy = new ProgressBar();
            listHost.Children.Add(busy);
            busy.Classes.Add("tree-busy");
            busy.IsIndeterminate = true;
            busy.Bind(Visual.IsVisibleProperty, new Binding("IsLoading"));
            // Top alignment makes the bar a thin strip along the list's top edge instead of
            // stretching it over the whole area.
            busy.VerticalAlignment = VerticalAlignment.Top;

            var status = new TextBlock();
            grid.Children.Add(status);
            Grid.SetRow(status, 3);
            status.Classes.Add("muted");
            status.Bind(TextBlock.TextProperty, new Binding("ChosenText"));

            var buttons = new StackPanel();
            grid.Children.Add(buttons);
            Grid.SetRow(buttons, 4);
            buttons.Classes.Add("dialog-buttons");

            var cancelButton = new Button();
            // Added before the accept button, so the stack panel lays out cancel first.
            buttons.Children.Add(cancelButton);
            cancelButton.Classes.Add("outlined");
            cancelButton.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
            cancelButton.Bind(Button.CommandProperty, new Binding("CancelCommand"));

            var acceptButton = new Button();
            buttons.Children.Add(acceptButton);
            acceptButton.Classes.Add("primary");
            acceptButton.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
            acceptButton.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));

            return grid;
        }
    }
}
