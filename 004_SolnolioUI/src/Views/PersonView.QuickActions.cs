using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    /// <summary>
    /// Builds the content of one quick-action entry. An entry without options is a plain button
    /// that runs the page's quick-action command; an entry with options opens a menu of choices.
    /// </summary>
    private static Control BuildQuickActionItem()
    {
        var root = new Panel();

        // Both buttons sit in one Panel and share its cell; the opposite HasChoices bindings keep
        // exactly one visible per entry.
        var directButton = CreateQuickActionButton("!HasChoices");
        directButton.Bind(Button.CommandProperty, CreateQuickActionCommandBinding(false));
        // An empty binding passes the entry itself, so the shared command receives the item the
        // user picked.
        directButton.Bind(Button.CommandParameterProperty, new Binding());

        var directGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,*"),
            ColumnSpacing = 8,
        };

        var addIcon = CreateIcon("Solnolio.Icon.Plus");
        // The add and link icons share column 0 and are bound to opposite values of IsLink, so
        // exactly one shows.
        addIcon.Bind(Visual.IsVisibleProperty, new Binding("!IsLink"));
        directGrid.Children.Add(addIcon);

        var linkIcon = CreateIcon("Solnolio.Icon.Link");
        linkIcon.Bind(Visual.IsVisibleProperty, new Binding("IsLink"));
        directGrid.Children.Add(linkIcon);

        directGrid.Children.Add(CreateLabel());
        directButton.Content = directGrid;
        root.Children.Add(directButton);

        var menuButton = CreateQuickActionButton("HasChoices");

        // Opens beside the row, aligned to its top, like a submenu.
        var menu = new MenuFlyout { Placement = PlacementMode.RightEdgeAlignedTop };
        // The entry's own choices are listed, anew for each entry the row is given.
        menuButton.DataContextChanged += (_, _) =>
        {
            menu.Items.Clear();
            foreach (var choice in (menuButton.DataContext as QuickAction)?.Choices ?? [])
                menu.Items.Add(CreateOptionItem(choice));
        };
        menuButton.Flyout = menu;

        var menuGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
            ColumnSpacing = 8,
        };

        menuGrid.Children.Add(CreateIcon("Solnolio.Icon.Plus"));
        menuGrid.Children.Add(CreateLabel());

        var chevronIcon = CreateIcon("Solnolio.Icon.ChevronRight");
        Grid.SetColumn(chevronIcon, 2);
        menuGrid.Children.Add(chevronIcon);

        menuButton.Content = menuGrid;
        root.Children.Add(menuButton);

        return root;
    }

    private static Button CreateQuickActionButton(string visibilityPath)
    {
        var button = new Button();
        button.Classes.Add("menu-row");
        button.Classes.Add("quick-action");
        button.Bind(InputElement.IsEnabledProperty, new Binding("IsEnabled"));
        button.Bind(ToolTip.TipProperty, new Binding("ToolTip"));
        // Keeps the tooltip visible on a disabled entry, where it can explain why the action is
        // unavailable.
        ToolTip.SetShowOnDisabled(button, true);
        button.Bind(AutomationProperties.NameProperty, new Binding("Text"));
        button.Bind(Visual.IsVisibleProperty, new Binding(visibilityPath));
        return button;
    }

    private static MenuItem CreateOptionItem(QuickAction choice)
    {
        var item = new MenuItem { Header = choice.Text, CommandParameter = choice };
        item.Bind(MenuItem.CommandProperty, CreateQuickActionCommandBinding(true));
        return item;
    }

    /// <summary>
    /// Binds to the quick-action command of the <see cref="ViewModels.PersonViewModel"/> that is
    /// the data context of the enclosing view.
    /// </summary>
    private static Binding CreateQuickActionCommandBinding(bool fallbackToNull)
    {
        // The view's UserControl ancestor is searched because each entry's own DataContext is the
        // item, not the page's view model.
        var binding = new Binding("DataContext.QuickAddCommand")
        {
            // The logical tree reaches the view from inside the menu's popup too.
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(UserControl),
                Tree = TreeType.Logical,
            },
        };

        // Option items fall back to null so a failed lookup leaves them without a command.
        if (fallbackToNull)
            binding.FallbackValue = null;

        return binding;
    }

    private static Icon CreateIcon(string resourceKey)
    {
        var icon = new Icon
        {
            Size = 13,
            VerticalAlignment = VerticalAlignment.Top,
            Margin = new Thickness(0, 2, 0, 0),
        };
        // Following the resource as an observable updates the icon when the resource changes, such
        // as on a theme switch.
        icon.Bind(Icon.DataProperty, icon.GetResourceObservable(resourceKey));
        return icon;
    }

    private static TextBlock CreateLabel()
    {
        var label = new TextBlock { TextWrapping = TextWrapping.Wrap };
        Grid.SetColumn(label, 1);
        label.Bind(TextBlock.TextProperty, new Binding("Text"));
        return label;
    }
}
