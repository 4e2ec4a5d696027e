/*
 * Builds the visual row for one sync conflict item, entirely in code rather than markup. A
 * separator sits above a two-column grid whose left side shows name and description text for the
 * kept and the other change, and whose right side holds Keep and Use Other buttons. The texts bind
 * to properties of the item's own DataContext. The button commands come from the containing
 * ItemsControl's DataContext instead, with the item itself passed as the parameter.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;

namespace Solnolio.UI.Views;

public partial class SettingsView : UserControl
{
    /// <summary>
    /// Every call returns a new, unshared tree, so it can be used once per item.
    /// </summary>
    private static Control BuildSyncConflictRow()
    {
        var root = new StackPanel();

        root.Children.Add(new Border { Classes = { "setting-separator" } });

        // "*,Auto" gives the texts all leftover width and sizes the button column to its content.
        var row = new Grid
        {
            Classes = { "list-row" },
            ColumnDefinitions = new ColumnDefinitions("*,Auto")
        };
        root.Children.Add(row);

        var texts = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Center,
            Spacing = 6d
        };
        row.Children.Add(texts);

        texts.Children.Add(CreateTextPair("Kept", "KeptChange"));
        texts.Children.Add(CreateTextPair("Other", "OtherChange"));

        var buttons = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 6d,
            VerticalAlignment = VerticalAlignment.Center
        };
        // Without column 1 the buttons would share column 0 and overlap the texts.
        Grid.SetColumn(buttons, 1);
        row.Children.Add(buttons);

        var keepButton = new Button
        {
            Classes = { "outlined" },
            Content = Texts.SettingsSync.Keep
        };
        keepButton.Bind(Button.CommandProperty, CreateParentCommandBinding("KeepCommand"));
        // An empty Binding yields the DataContext itself, so the command receives the displayed
        // conflict item.
        keepButton.Bind(Button.CommandParameterProperty, new Binding());
        buttons.Children.Add(keepButton);

        var useOtherButton = new Button
        {
            Classes = { "outlined" },
            Content = Texts.SettingsSync.UseOther
        };
        // The button is shown only while the item's CanUseOther is true.
        useOtherButton.Bind(Visual.IsVisibleProperty, new Binding("CanUseOther"));
        useOtherButton.Bind(Button.CommandProperty, CreateParentCommandBinding("UseOtherCommand"));
        useOtherButton.Bind(Button.CommandParameterProperty, new Binding());
        buttons.Children.Add(useOtherButton);

        return root;

        // Both paths resolve against the row's DataContext, and wrapping keeps long values within
        // the star column.
        static StackPanel CreateTextPair(string namePath, string descriptionPath)
        {
            var pair = new StackPanel();

            var name = new TextBlock
            {
                Classes = { "setting-name" },
                TextWrapping = TextWrapping.Wrap
            };
            name.Bind(TextBlock.TextProperty, new Binding(namePath));
            pair.Children.Add(name);

            var description = new TextBlock
            {
                Classes = { "muted", "small-help" },
                TextWrapping = TextWrapping.Wrap
            };
            description.Bind(TextBlock.TextProperty, new Binding(descriptionPath));
            pair.Children.Add(description);

            return pair;
        }

        // For example, "KeepCommand" becomes the path DataContext.Sync.KeepCommand, read from the
        // nearest ItemsControl ancestor rather than from the item.
        static Binding CreateParentCommandBinding(string commandName) =>
            new Binding("DataContext.Sync." + commandName)
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(ItemsControl)
                }
            };
    }
}

