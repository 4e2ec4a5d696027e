/*
 * Builds the side panel shown for a media selection: heading and detail text bound to the
 * inherited data context, followed by a column of outlined action buttons. The edit, link and
 * delete buttons take their commands from an ancestor UserControl's data context. The collection
 * and adjust buttons instead open menus when clicked. Icons are looked up as resources by key,
 * starting from this view.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Avalonia.Interactivity;

namespace Solnolio.UI.Views;

public partial class MediaView : UserControl
{
    private void OnCollectionMenu(object? sender, RoutedEventArgs e)
    {
        // The method quietly does nothing unless the clicked control's data context is a
        // MediaViewModel. A new flyout is filled from CollectionItems on every click and anchored
        // to the clicked control.
        if (sender is not Control c) return;
        if (c.DataContext is not ViewModels.MediaViewModel vm) return;
        var menu = new MenuFlyout();
        foreach (var item in CollectionItems(vm)) menu.Items.Add(item);
        menu.ShowAt(c);
    }

    private Control BuildSelectionPanel()
    {
        var panel = new StackPanel { Spacing = 10 };

        var title = new TextBlock { TextWrapping = TextWrapping.Wrap };
        title.Classes.Add("h2");
        // The "Heading" and "Detail" paths resolve against whatever data context the panel
        // inherits.
        title.Bind(TextBlock.TextProperty, new Binding("Heading"));
        panel.Children.Add(title);

        var summary = new TextBlock { TextWrapping = TextWrapping.Wrap };
        summary.Classes.Add("muted");
        summary.Bind(TextBlock.TextProperty, new Binding("Detail"));
        panel.Children.Add(summary);

        var actions = new StackPanel { Spacing = 6 };

        // The last argument adds a chevron. It is true only for the collection and adjust buttons,
        // which open menus rather than run commands.
        var edit = ActionButton("Solnolio.Icon.Edit", Texts.Media.EditThem, false);
        edit.Bind(Button.CommandProperty, ViewModelCommand("EditCommand"));
        ToolTip.SetTip(edit, Texts.Media.EditThemTip);
        actions.Children.Add(edit);

        var link = ActionButton("Solnolio.Icon.Link", Texts.Media.LinkThem, false);
        link.Bind(Button.CommandProperty, ViewModelCommand("LinkCommand"));
        ToolTip.SetTip(link, Texts.Media.LinkThemTip);
        actions.Children.Add(link);

        var collection = ActionButton("Solnolio.Icon.Open", Texts.Media.AddThemToCollection, true);
        collection.Click += OnCollectionMenu;
        actions.Children.Add(collection);

        var adjust = ActionButton("Solnolio.Icon.Media", Texts.Media.Adjust, true);
        adjust.Click += OnAdjustMenu;
        ToolTip.SetTip(adjust, Texts.Media.AdjustTip);
        actions.Children.Add(adjust);

        var delete = ActionButton("Solnolio.Icon.Trash", Texts.Media.DeleteThem, false);
        delete.Bind(Button.CommandProperty, ViewModelCommand("DeleteCommand"));
        actions.Children.Add(delete);

        panel.Children.Add(actions);
        return panel;
    }

    private Button ActionButton(string iconKey, string text, bool dropDown)
    {
        var content = new StackPanel();
        content.Classes.Add("navitem");
        // Passing default gives a zero margin, so only the optional chevron gets spacing.
        content.Children.Add(MakeIcon(iconKey, 15, default));
        content.Children.Add(new TextBlock { Text = text, Margin = new Thickness(6, 0, 0, 0) });
        if (dropDown)
            content.Children.Add(MakeIcon("Solnolio.Icon.ChevronDown", 13, new Thickness(4, 0, 0, 0)));

        var button = new Button { HorizontalAlignment = HorizontalAlignment.Left, Content = content };
        button.Classes.Add("outlined");
        return button;
    }

    private Icon MakeIcon(string key, double size, Thickness margin)
    {
        var icon = new Icon { Size = size, Margin = margin };
        // The resource lookup starts at this view and walks up its resource scope.
        icon.SetValue(Icon.DataProperty, this.FindResource(key));
        return icon;
    }

    /// <summary>
    /// For example, "EditCommand" becomes the path DataContext.EditCommand on the nearest
    /// UserControl ancestor, not on the button's own data context.
    /// </summary>
    private static Binding ViewModelCommand(string name) =>
        new($"DataContext.{name}")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
        };
}
