/*
 * Code-built Avalonia templates for the shortcut settings screen, each building a small control
 * tree whose text and commands come from string-path bindings against the item's data context. A
 * group row nests an ItemsControl that renders each of its Keys with the fixed-shortcut template.
 * The removable keycap turns a bound RemoveCommand into a small close button beside the key text.
 */
using Solnolio.UI.Controls;
using Solnolio.UI.Services;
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
    // Horizontal panel that lays out key caps side by side.
    private static ITemplate<Panel?> KeycapPanelTemplate { get; } =
        new FuncTemplate<Panel?>(() => new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 6
        });

    // Key cap with a small close button that removes the assigned key.
    private IDataTemplate RemovableKeycapTemplate =>
        new FuncDataTemplate<object>((_, _) =>
        {
            var keyText = new TextBlock();
            keyText.Bind(TextBlock.TextProperty, new Binding("Text"));

            var closeIcon = new Icon { Size = 11 };
            // The icon geometry is looked up through this view's resources when the template
            // builds a keycap, which is why this template is an instance property and not static.
            closeIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Close"));

            var removeButton = new Button { Content = closeIcon };
            removeButton.Classes.Add("flat");
            removeButton.Classes.Add("keycap-remove");
            // Paths are resolved by name on whatever item is the data context, so a renamed
            // view-model property breaks the binding silently instead of failing to compile.
            removeButton.Bind(Button.CommandProperty, new Binding("RemoveCommand"));
            removeButton.Bind(ToolTip.TipProperty, new Binding("RemoveName"));
            // Binding the same RemoveName to both tooltip and automation name gives the icon-only
            // button one label for mouse users and screen readers.
            removeButton.Bind(AutomationProperties.NameProperty, new Binding("RemoveName"));

            var content = new StackPanel { Orientation = Orientation.Horizontal };
            content.Children.Add(keyText);
            content.Children.Add(removeButton);

            var keycap = new Border { Child = content };
            keycap.Classes.Add("keycap");
            keycap.Classes.Add("removable");
            return keycap;
        });

    // A titled group of fixed shortcuts.
    private static IDataTemplate ShortcutGroupTemplate { get; } =
        new FuncDataTemplate<object>((_, _) =>
        {
            var title = new TextBlock();
            title.Classes.Add("setting-name");
            title.Bind(TextBlock.TextProperty, new Binding("Name"));

            // FixedShortcutTemplate is declared later but is read only when this lambda runs for a
            // group, after all static properties are initialized, so declaration order does not
            // matter.
            var shortcuts = new ItemsControl { ItemTemplate = FixedShortcutTemplate };
            shortcuts.Bind(ItemsControl.ItemsSourceProperty, new Binding("Keys"));

            var content = new StackPanel { Spacing = 8 };
            content.Children.Add(title);
            content.Children.Add(shortcuts);

            var row = new Border { Child = content };
            row.Classes.Add("shortcut-row");
            return row;
        });

    // One fixed shortcut: its keys on the left, its description on the right.
    private static IDataTemplate FixedShortcutTemplate { get; } =
        new FuncDataTemplate<FixedShortcut>((_, _) =>
        {
            var keysText = new TextBlock { TextWrapping = TextWrapping.Wrap };
            keysText.Bind(TextBlock.TextProperty, new Binding("Keys"));

            var keycap = new Border
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                Child = keysText
            };
            keycap.Classes.Add("keycap");

            var description = new TextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                VerticalAlignment = VerticalAlignment.Center
            };
            // Column 1 is the star column, so the description takes the remaining width while the
            // keycap stays in the fixed 260-unit column 0.
            Grid.SetColumn(description, 1);
            description.Classes.Add("muted");
            description.Bind(TextBlock.TextProperty, new Binding("Name"));

            // Fixing the first column at 260 keeps descriptions aligned across every shortcut row
            // in a group.
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("260,*"),
                ColumnSpacing = 16,
                Margin = new Thickness(0, 3, 0, 3)
            };
            grid.Children.Add(keycap);
            grid.Children.Add(description);
            return grid;
        });

    // Plain text item showing a display name.
    private static IDataTemplate DisplayNameTemplate { get; } =
        new FuncDataTemplate<object>((_, _) =>
        {
            var text = new TextBlock();
            text.Bind(TextBlock.TextProperty, new Binding("Name"));
            return text;
        });
}
