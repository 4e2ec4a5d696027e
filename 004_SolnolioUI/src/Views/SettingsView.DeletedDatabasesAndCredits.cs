/*
 * Builds in code the item templates for two lists on the settings screen: rows for deleted
 * databases, each with restore and delete-forever buttons, and groups of credits, each showing its
 * entries inside a card. Row controls bind their text to their own data item. Their buttons bind
 * to commands on the enclosing list's data context and pass the item itself as the command
 * parameter.
 */
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace Solnolio.UI.Views;

public partial class SettingsView : UserControl
{
    /// <summary>
    /// A row's DataContext is a single item, so the binding walks up to the nearest ItemsControl
    /// and reads DataContext.Databases there. For example, "RestoreDeletedCommand" resolves to
    /// DataContext.Databases.RestoreDeletedCommand. The path is a string, so a renamed view-model
    /// property is only noticed at runtime.
    /// </summary>
    private static Binding SettingsCommandBinding(string command) =>
        new Binding($"DataContext.Databases.{command}")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(ItemsControl)
            }
        };

    private Control BuildDeletedDatabaseRow()
    {
        // The star column takes the name and deletion time. The Auto column sizes itself to the
        // buttons.
        var row = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
        row.Classes.Add("list-row");

        var info = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
        row.Children.Add(info);

        var name = new TextBlock();
        name.Classes.Add("setting-name");
        name.Bind(TextBlock.TextProperty, new Binding("Name"));
        info.Children.Add(name);

        var deletedAt = new TextBlock();
        deletedAt.Classes.Add("muted");
        deletedAt.Classes.Add("small-help");
        deletedAt.Bind(TextBlock.TextProperty, new Binding("DeletedAt") { Converter = DeletedAt });
        info.Children.Add(deletedAt);

        var actions = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 4,
            VerticalAlignment = VerticalAlignment.Center
        };
        Grid.SetColumn(actions, 1);
        row.Children.Add(actions);

        var restore = new Button();
        restore.Classes.Add("outlined");
        // The visible content is an icon plus generic text, so screen readers get a per-row name
        // built from the database name through RestoreNamed.
        restore.Bind(AutomationProperties.NameProperty, new Binding("Name") { Converter = RestoreNamed });
        restore.Bind(Button.CommandProperty, SettingsCommandBinding("RestoreDeletedCommand"));
        // An empty Binding passes the row's whole data item, which tells the command which
        // database to act on.
        restore.Bind(Button.CommandParameterProperty, new Binding());

        var restoreContent = new StackPanel();
        restoreContent.Classes.Add("navitem");
        var icon = new Icon();
        // The icon resource is looked up once while the row is built, not bound, so it does not
        // follow later resource changes.
        icon[Icon.DataProperty] = this.FindResource("Solnolio.Icon.Restore");
        restoreContent.Children.Add(icon);
        restoreContent.Children.Add(new TextBlock
        {
            Text = Texts.SettingsDatabases.Restore,
            Margin = new Thickness(7, 0, 0, 0)
        });
        restore.Content = restoreContent;
        actions.Children.Add(restore);

        var purge = new Button();
        purge.Classes.Add("flat");
        purge.Classes.Add("danger");
        purge.Content = Texts.SettingsDatabases.DeleteForGood;
        purge.Bind(Button.CommandProperty, SettingsCommandBinding("DeleteForeverCommand"));
        purge.Bind(Button.CommandParameterProperty, new Binding());
        actions.Children.Add(purge);

        return row;
    }

    private static Panel BuildCreditsItemsPanel()
    {
        // Puts 16 units of space between consecutive credits groups.
        return new StackPanel { Spacing = 16 };
    }

    private Control BuildCreditsGroup()
    {
        var group = new StackPanel { Spacing = 8 };

        var header = new StackPanel { Spacing = 2 };
        group.Children.Add(header);

        var title = new TextBlock();
        title.Classes.Add("group-heading");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        header.Children.Add(title);

        var description = new TextBlock { TextWrapping = TextWrapping.Wrap };
        description.Classes.Add("muted");
        description.Classes.Add("small-help");
        description.Bind(TextBlock.TextProperty, new Binding("Description"));
        header.Children.Add(description);

        var card = new Border();
        card.Classes.Add("card");
        card.Classes.Add("settings-group");
        group.Children.Add(card);

        var credits = new ItemsControl();
        credits.Classes.Add("credits");
        credits.Bind(ItemsControl.ItemsSourceProperty, new Binding("Credits"));
        // Both lambda arguments are ignored. Each entry from BuildCreditEntry therefore gets its
        // CreditRow through the DataContext that the ItemsControl assigns.
        credits.ItemTemplate = new FuncDataTemplate<CreditRow>((_, _) => BuildCreditEntry());
        card.Child = credits;

        return group;
    }
}
