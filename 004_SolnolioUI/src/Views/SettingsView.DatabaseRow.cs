/*
 * Builds in code the row shown for each recent database on the settings view: a grid with the
 * item's name and path on the left and open, remove and delete buttons on the right. Each row's
 * DataContext is its RecentDatabaseItem, but the buttons' commands live on the enclosing list's
 * view model, so they bind upward to it and pass the item itself as the command parameter.
 * Converters give the buttons accessible names that include the database name.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class SettingsView : UserControl
{
    /// <summary>
    /// Joins the remove text, one space and the name, so a name "Budget" gives the remove text
    /// followed by " Budget"; a null name leaves just the text and the trailing space.
    /// </summary>
    public static IValueConverter RemoveNamed { get; } =
        new FuncValueConverter<string?, string>(name => Texts.SettingsDatabases.RemoveFromList + " " + name);

    /// <summary>
    /// Both template arguments are ignored; every item gets a fresh control tree whose bindings
    /// resolve against that item.
    /// </summary>
    public static IDataTemplate DatabaseRowTemplate { get; } =
        new FuncDataTemplate<RecentDatabaseItem>((_, _) => BuildDatabaseRow());

    /// <summary>
    /// For "OpenRecentCommand" this binds to DataContext.Databases.OpenRecentCommand on the nearest
    /// ancestor ItemsControl, because the row's own DataContext is the item, not the settings view
    /// model.
    /// </summary>
    private static Binding SettingsCommand(string command) =>
        new Binding("DataContext.Databases." + command)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(ItemsControl)
            }
        };

    private static Control BuildDatabaseRow()
    {
        var row = new Grid
        {
            Classes = { "list-row" },
            ColumnDefinitions = new ColumnDefinitions("*,Auto")
        };

        var info = new StackPanel { VerticalAlignment = VerticalAlignment.Center };

        var name = new TextBlock { Classes = { "setting-name" } };
        name.Bind(TextBlock.TextProperty, new Binding("Name"));
        info.Children.Add(name);

        var path = new TextBlock
        {
            Classes = { "muted", "small-help" },
            TextTrimming = TextTrimming.PathSegmentEllipsis
        };
        path.Bind(TextBlock.TextProperty, new Binding("Path"));
        info.Children.Add(path);

        row.Children.Add(info);

        var buttons = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 4,
            VerticalAlignment = VerticalAlignment.Center
        };
        Grid.SetColumn(buttons, 1);

        var openButton = new Button
        {
            Classes = { "outlined" },
            Content = Texts.SettingsDatabases.Open
        };
        openButton.Bind(AutomationProperties.NameProperty, new Binding("Name") { Converter = OpenNamed });
        openButton.Bind(Button.CommandProperty, SettingsCommand("OpenRecentCommand"));
        // An empty binding passes the row's RecentDatabaseItem as the parameter.
        openButton.Bind(Button.CommandParameterProperty, new Binding());
        buttons.Children.Add(openButton);

        var removeButton = new Button
        {
            Classes = { "flat" },
            Content = Texts.SettingsDatabases.RemoveFromList
        };
        ToolTip.SetTip(removeButton, Texts.SettingsDatabases.FileKept);
        removeButton.Bind(Button.CommandProperty, SettingsCommand("ForgetRecentCommand"));
        removeButton.Bind(Button.CommandParameterProperty, new Binding());
        buttons.Children.Add(removeButton);

        var deleteButton = new Button { Classes = { "flat", "danger" } };
        ToolTip.SetTip(deleteButton, Texts.SettingsDatabases.MoveToDeleted);
        deleteButton.Bind(AutomationProperties.NameProperty, new Binding("Name") { Converter = DeleteNamed });
        deleteButton.Bind(Button.CommandProperty, SettingsCommand("DeleteDatabaseCommand"));
        deleteButton.Bind(Button.CommandParameterProperty, new Binding());

        var trashIcon = new Icon();
        // If no application or no trash resource is found, the icon stays empty and the button
        // shows no glyph.
        if (Application.Current?.TryFindResource("Solnolio.Icon.Trash", out var trash) == true)
            trashIcon.SetValue(Icon.DataProperty, trash);
        deleteButton.Content = trashIcon;
        buttons.Children.Add(deleteButton);

        row.Children.Add(buttons);

        return row;
    }
}
