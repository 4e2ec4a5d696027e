/*
 * Builds the visual tree for one entry of a backup list in code and exposes it as a data template.
 * Each row binds to the item's When, Size, BeforeRestore and InSecondPlace properties. The restore
 * button gets its command from the data context of the enclosing ItemsControl and passes the item
 * itself as the command parameter.
 */
using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Solnolio.UI.Controls;

namespace Solnolio.UI.Views;

public partial class SettingsView : UserControl
{
    // One row of the backup list: name, details, state chips and a restore button.
    public static readonly IDataTemplate BackupRowTemplate =
        new FuncDataTemplate<object>((_, _) => BuildBackupRow());

    /// <summary>
    /// A new, independent row is built each time the template is applied. The data context is bound
    /// afterwards, so nothing here reads the item directly.
    /// </summary>
    private static Control BuildBackupRow()
    {
        // The star column takes the leftover width for the info panel. The Auto column keeps the
        // button at the right edge, sized to its content.
        var row = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
        row.Classes.Add("list-row");

        var info = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 10,
            VerticalAlignment = VerticalAlignment.Center
        };
        row.Children.Add(info);

        var name = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        name.Classes.Add("setting-name");
        name.Bind(TextBlock.TextProperty, new Binding("When"));
        info.Children.Add(name);

        var details = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        details.Classes.Add("muted");
        details.Classes.Add("small-help");
        details.Bind(TextBlock.TextProperty, new Binding("Size"));
        info.Children.Add(details);

        var beforeRestore = new Border
        {
            Child = new TextBlock { Text = Solnolio.Core.Localization.Texts.SettingsDatabases.BeforeRestore }
        };
        beforeRestore.Classes.Add("chip");
        // The chip is shown only while the item's BeforeRestore value is true.
        beforeRestore.Bind(Visual.IsVisibleProperty, new Binding("BeforeRestore"));
        ToolTip.SetTip(beforeRestore, Solnolio.Core.Localization.Texts.SettingsDatabases.BeforeRestoreTip);
        info.Children.Add(beforeRestore);

        var inSecondPlace = new Border
        {
            Child = new TextBlock { Text = Solnolio.Core.Localization.Texts.SettingsDatabases.InSecondPlace }
        };
        inSecondPlace.Classes.Add("chip");
        inSecondPlace.Bind(Visual.IsVisibleProperty, new Binding("InSecondPlace"));
        ToolTip.SetTip(inSecondPlace, Solnolio.Core.Localization.Texts.SettingsDatabases.InSecondPlaceTip);
        info.Children.Add(inSecondPlace);

        var restore = new Button { VerticalAlignment = VerticalAlignment.Center };
        Grid.SetColumn(restore, 1);
        restore.Classes.Add("outlined");
        // The visible label is the same on every row, so the accessible name comes from When
        // through the converter to tell rows apart.
        restore.Bind(AutomationProperties.NameProperty, new Binding("When") { Converter = RestoreBackupFrom });
        // Inside the row, the data context is the backup item. The command is therefore looked up
        // from the nearest ItemsControl ancestor's data context.
        restore.Bind(Button.CommandProperty, new Binding("DataContext.Databases.RestoreBackupCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(ItemsControl) }
        });
        // A path-less binding passes the row's whole data context, the backup item, to the
        // command.
        restore.Bind(Button.CommandParameterProperty, new Binding());

        var content = new StackPanel();
        content.Classes.Add("navitem");

        var icon = new Icon();
        // If there is no application or the resource key is not found, the icon stays empty but
        // the text label still renders.
        if (Application.Current is { } app && app.TryFindResource("Solnolio.Icon.Restore", out var data))
        {
            icon.SetValue(Icon.DataProperty, data);
        }
        content.Children.Add(icon);

        content.Children.Add(new TextBlock
        {
            Text = Solnolio.Core.Localization.Texts.SettingsDatabases.Restore,
            Margin = new Thickness(7, 0, 0, 0)
        });

        restore.Content = content;
        row.Children.Add(restore);

        return row;
    }
}
