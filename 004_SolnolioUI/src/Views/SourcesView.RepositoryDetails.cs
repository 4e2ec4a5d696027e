/*
 * Builds, in code, the details pane for one repository in the sources view. Plain binding paths
 * such as Name, Fields and Record.Id resolve against the data context the pane inherits where it
 * is placed. Commands go through ViewModelBinding, which reads them from the data context of the
 * nearest enclosing UserControl. The tree is a header with the title and an edit button, lists of
 * fields and links drawn with shared templates, an optional comparison row, and a box that
 * summarizes the repository's sources.
 */
namespace Solnolio.UI.Views
{
    using Solnolio.Core.Localization;
    using Solnolio.UI.Controls;
    using Avalonia;
    using Avalonia.Automation;
    using Avalonia.Controls;
    using Avalonia.Data;
    using Avalonia.Layout;
    using Avalonia.Media;

    public partial class SourcesView : UserControl
    {
        /// <summary>
        /// Reaches past the local data context to the DataContext of the closest UserControl
        /// ancestor; for example, "EditCommand" becomes the path "DataContext.EditCommand" resolved
        /// on that ancestor.
        /// </summary>
        private static Binding ViewModelBinding(string property)
        {
            return new Binding("DataContext." + property)
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(UserControl),
                },
            };
        }

        /// <summary>
        /// Each call returns a new, separate control tree, and the named resources are looked up
        /// through this view when it runs.
        /// </summary>
        private Control BuildRepositoryDetails()
        {
            var root = new StackPanel { Spacing = 12 };

            // Header: title and edit button
            var header = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("*,Auto"),
                ColumnSpacing = 10,
            };
            root.Children.Add(header);

            var title = new SelectableTextBlock { TextWrapping = TextWrapping.Wrap };
            title.Classes.Add("details-title");
            title.Bind(TextBlock.TextProperty, new Binding("Name") { Mode = BindingMode.OneWay });
            header.Children.Add(title);

            var editButton = new Button { VerticalAlignment = VerticalAlignment.Top };
            // The title sits in the star column and the button in the Auto column, so a long title
            // wraps while the button keeps its size.
            Grid.SetColumn(editButton, 1);
            editButton.Classes.Add("flat");
            editButton.Classes.Add("square");
            editButton.Bind(Button.CommandProperty, ViewModelBinding("EditCommand"));
            ToolTip.SetTip(editButton, Texts.Sources.EditTheRepository);
            AutomationProperties.SetName(editButton, Texts.Sources.EditTheRepository);
            var editIcon = new Icon { Size = 15 };
            // FindResource returns an untyped object, so the icon data is assigned through
            // SetValue on the property.
            editIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Edit"));
            editButton.Content = editIcon;
            header.Children.Add(editButton);

            // Fields
            var fields = new ItemsControl();
            fields.Bind(ItemsControl.ItemsSourceProperty, new Binding("Fields"));
            fields.SetValue(ItemsControl.ItemTemplateProperty, this.FindResource("Solnolio.Template.DetailFields"));
            root.Children.Add(fields);

            // Links
            var links = new ItemsControl();
            links.Bind(ItemsControl.ItemsSourceProperty, new Binding("Links"));
            links.SetValue(ItemsControl.ItemTemplateProperty, this.FindResource("Solnolio.Template.DetailLink"));
            // Visibility follows HasLinks, not whether the Links collection has items.
            links.Bind(Visual.IsVisibleProperty, new Binding("HasLinks"));
            root.Children.Add(links);

            // Likely repository comparison
            var comparePanel = new DockPanel();
            comparePanel.Bind(Visual.IsVisibleProperty, new Binding("HasLikelyRepository"));
            root.Children.Add(comparePanel);

            var compareButton = new Button
            {
                Content = Texts.Sources.CompareLikely,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(10, 0, 0, 0),
            };
            // The button is docked right and added before the text, so the text, as the
            // DockPanel's last child, fills the remaining width to its left.
            DockPanel.SetDock(compareButton, Dock.Right);
            compareButton.Classes.Add("link");
            compareButton.Bind(Button.CommandProperty, ViewModelBinding("CompareLikelyRepositoryCommand"));
            AutomationProperties.SetName(compareButton, Texts.Sources.CompareRepositoryName);
            comparePanel.Children.Add(compareButton);

            var likelyText = new TextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                VerticalAlignment = VerticalAlignment.Center,
            };
            likelyText.Classes.Add("muted");
            likelyText.Classes.Add("small");
            likelyText.Bind(TextBlock.TextProperty, new Binding("LikelyRepositoryText"));
            comparePanel.Children.Add(likelyText);

            // Details box
            var detailsBox = new Border();
            detailsBox.Classes.Add("details-box");
            root.Children.Add(detailsBox);

            var detailsPanel = new StackPanel { Spacing = 4 };
            detailsBox.Child = detailsPanel;

            var cardTitle = new TextBlock { TextWrapping = TextWrapping.Wrap };
            cardTitle.Classes.Add("card-title");
            cardTitle.Bind(TextBlock.TextProperty, new Binding("SourcesText"));
            detailsPanel.Children.Add(cardTitle);

            var showButton = new Button
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(0, 0, 0, 4),
            };
            showButton.Classes.Add("link");
            showButton.Bind(Button.CommandProperty, ViewModelBinding("ShowRepositorySourcesCommand"));
            // The command comes from the view model, but its parameter is the id of the repository
            // record shown in this pane, so the command is told which repository's sources to
            // list.
            showButton.Bind(Button.CommandParameterProperty, new Binding("Record.Id"));
            // When HasSources is false, only this button is hidden; the card title above it stays
            // visible.
            showButton.Bind(Visual.IsVisibleProperty, new Binding("HasSources"));
            showButton.Content = new TextBlock { Text = Texts.Sources.ShowThemInList };
            detailsPanel.Children.Add(showButton);

            return root;
        }
    }
}
