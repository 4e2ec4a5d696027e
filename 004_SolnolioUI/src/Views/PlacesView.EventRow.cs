/*
 * Builds one list row in code: a two-column grid with the date on the left and a details stack on
 * the right. The details stack holds a horizontal header, made of the type label and a person link
 * button, and an optional detail line under it. Each control receives its text, visibility and
 * command parameter from bindings, and the controls are nested as they are created. The button's
 * command comes from an ancestor control rather than from the row item.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;


namespace Solnolio.UI.Views
{
    public partial class PlacesView : UserControl {
        /// <summary>
        /// Builds one row of the places list in code; every binding is relative to the row's data
        /// item, so the item must expose Date, Type, PersonId, Persons, OpenName, AtText and
        /// HasAt.
        /// </summary>
        private static Control BuildPlaceEntry()
        {
            // The date column has a fixed width of 96 pixels, so the details column starts at the
            // same place in every row; the star column takes the remaining width.
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions
                {
                    new ColumnDefinition(new GridLength(96, GridUnitType.Pixel)),
                    new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                },
                ColumnSpacing = 8,
                Margin = new Thickness(0, 3, 0, 3),
            };

            var dateText = new TextBlock { TextWrapping = TextWrapping.Wrap };
            dateText.Classes.Add("people-life");
            dateText.Bind(TextBlock.TextProperty, new Binding("Date"));
            grid.Children.Add(dateText);

            var details = new StackPanel { Spacing = 1 };
            Grid.SetColumn(details, 1);
            grid.Children.Add(details);

            var headerLine = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 6,
            };
            details.Children.Add(headerLine);

            var labelText = new TextBlock();
            labelText.Bind(TextBlock.TextProperty, new Binding("Type"));
            headerLine.Children.Add(labelText);

            var personLink = new Button();
            personLink.Classes.Add("link");
            // The link is hidden when PersonId is null, so a row with no person shows only the
            // type label in its header.
            personLink.Bind(Visual.IsVisibleProperty, new Binding("PersonId") { Converter = ObjectConverters.IsNotNull });
            // The command is looked up on the DataContext of the nearest ancestor UserControl, not
            // on the row item, so it resolves only once the row is placed inside such a control.
            personLink.Bind(Button.CommandProperty, new Binding("DataContext.OpenPersonCommand")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(UserControl),
                },
            });
            personLink.Bind(Button.CommandParameterProperty, new Binding("PersonId"));
            personLink.Bind(OpenInNewTab.PersonProperty, new Binding("PersonId"));
            personLink.Bind(AutomationProperties.NameProperty, new Binding("OpenName"));

            var personName = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis };
            personName.Bind(TextBlock.TextProperty, new Binding("Persons"));
            personLink.Content = personName;
            headerLine.Children.Add(personLink);

            var detailText = new TextBlock { TextWrapping = TextWrapping.Wrap };
            detailText.Classes.Add("people-life");
            detailText.Bind(TextBlock.TextProperty, new Binding("AtText"));
            // Visibility follows HasAt, not whether AtText is empty, so the two item properties
            // must agree.
            detailText.Bind(Visual.IsVisibleProperty, new Binding("HasAt"));
            details.Children.Add(detailText);

            return grid;
        }
    }
}
