/*
 * Builds in code the row for one linked person: a name shown either as a link button or as plain
 * text, a kind line under it, and a remove button on the right. Row values bind to the row's data
 * context, but both commands come from the DataContext of the nearest enclosing UserControl, which
 * must expose OpenPersonCommand and RemoveLinkCommand.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;

namespace Solnolio.UI.Views;

public partial class MediaView : UserControl
{
    private static Control BuildPersonLink()
    {
        // The star column takes the remaining width for the text, while the Auto column sizes to
        // the remove button.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            ColumnSpacing = 8,
            Margin = new Thickness(0, 4, 0, 4)
        };

        var details = new StackPanel { Spacing = 1 };
        grid.Children.Add(details);

        // A plain Panel stacks its children in one slot, so the button and the plain text overlap;
        // the CanOpen and !CanOpen bindings leave only one visible.
        var namePanel = new Panel();
        details.Children.Add(namePanel);

        var openButton = new Button { HorizontalAlignment = HorizontalAlignment.Left };
        openButton.Classes.Add("link");
        openButton.Bind(Visual.IsVisibleProperty, new Binding("CanOpen"));
        // The command belongs to the view's model, not the row item, hence the ancestor lookup.
        openButton.Bind(Button.CommandProperty, new Binding("DataContext.OpenPersonCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
        });
        openButton.Bind(Button.CommandParameterProperty, new Binding("PersonId"));
        openButton.Bind(OpenInNewTab.PersonProperty, new Binding("PersonId"));
        ToolTip.SetTip(openButton, Texts.Media.OpenPersonTip);
        openButton.Bind(AutomationProperties.NameProperty, new Binding("OpenName"));

        var linkText = new TextBlock { TextWrapping = TextWrapping.Wrap };
        linkText.Bind(TextBlock.TextProperty, new Binding("Text"));
        openButton.Content = linkText;
        namePanel.Children.Add(openButton);

        var plainText = new TextBlock { TextWrapping = TextWrapping.Wrap };
        plainText.Bind(TextBlock.TextProperty, new Binding("Text"));
        plainText.Bind(Visual.IsVisibleProperty, new Binding("!CanOpen"));
        namePanel.Children.Add(plainText);

        var lifeText = new TextBlock();
        lifeText.Classes.Add("people-life");
        lifeText.Bind(TextBlock.TextProperty, new Binding("Kind"));
        details.Children.Add(lifeText);

        var removeButton = new Button { VerticalAlignment = VerticalAlignment.Top };
        Grid.SetColumn(removeButton, 1);
        removeButton.Classes.Add("flat");
        removeButton.Classes.Add("square");
        removeButton.Bind(Button.CommandProperty, new Binding("DataContext.RemoveLinkCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
        });
        // The empty binding passes the whole row item as the parameter, whereas opening passes
        // only PersonId.
        removeButton.Bind(Button.CommandParameterProperty, new Binding());
        ToolTip.SetTip(removeButton, Texts.Media.RemoveLinkTip);
        removeButton.Bind(AutomationProperties.NameProperty, new Binding("UnlinkName"));

        var closeIcon = new Icon { Size = 13 };
        // When no application or resource is found, the icon keeps no Data.
        if (Application.Current?.TryFindResource("Solnolio.Icon.Close", out var closeData) == true)
        {
            closeIcon.SetValue(Icon.DataProperty, closeData);
        }
        removeButton.Content = closeIcon;
        grid.Children.Add(removeButton);

        return grid;
    }

    private static Panel BuildPersonLinksPanel()
    {
        // Rows flow onto a new line when the width runs out.
        return new WrapPanel();
    }
}
