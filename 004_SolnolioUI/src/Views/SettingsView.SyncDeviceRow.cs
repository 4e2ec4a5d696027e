/*
 * Builds a list row for a sync device entirely in code and exposes it as a reusable item template.
 * Each row binds to its item's Name, Detail and CanRemove values and shows a remove button beside
 * them. The button reaches a command that lives on the surrounding list's data context, not on the
 * item.
 */
using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;

namespace Solnolio.UI.Views;

public partial class SettingsView : UserControl
{
    /// <summary>
    /// The factory ignores both template arguments, so every row is built the same way and gets all
    /// its values through bindings.
    /// </summary>
    private static readonly FuncDataTemplate<object> SyncDeviceRowTemplate =
        new FuncDataTemplate<object>((_, _) => BuildSyncDeviceRow());

    private static Control BuildSyncDeviceRow()
    {
        // The "*" column gives the text all leftover width, and "Auto" sizes the button column to
        // fit.
        var row = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto")
        };
        row.Classes.Add("list-row");

        var text = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Center
        };

        var name = new TextBlock();
        name.Classes.Add("setting-name");
        name.Bind(TextBlock.TextProperty, new Binding("Name"));
        text.Children.Add(name);

        var detail = new TextBlock();
        detail.Classes.Add("muted");
        detail.Classes.Add("small-help");
        detail.Bind(TextBlock.TextProperty, new Binding("Detail"));
        text.Children.Add(detail);

        row.Children.Add(text);

        var remove = new Button
        {
            VerticalAlignment = VerticalAlignment.Center,
            Content = Texts.SettingsSync.Remove
        };
        Grid.SetColumn(remove, 1);
        remove.Classes.Add("outlined");
        remove.Bind(Visual.IsVisibleProperty, new Binding("CanRemove"));
        // Screen readers announce the device name, while the visible content stays the localized
        // remove text.
        remove.Bind(AutomationProperties.NameProperty, new Binding("Name"));
        // The row's own data context is the device item, so this binding climbs to the nearest
        // ItemsControl to reach Sync.RemoveCommand.
        remove.Bind(Button.CommandProperty, new Binding("DataContext.Sync.RemoveCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(ItemsControl)
            }
        });
        // An empty path binds to the whole row item, which tells the command which device to
        // remove.
        remove.Bind(Button.CommandParameterProperty, new Binding());

        row.Children.Add(remove);

        return row;
    }
}
