/*
 * Builds settings controls in code whose text and visibility come from bindings, resolved against
 * each control's DataContext. BuildHelpText makes the small muted bound line that both builders
 * reuse. BuildSettingRow makes a two-column row: title and help lines on the left, Version on the
 * right. BuildShortcutGroup makes a bound heading over a card whose item list creates one row per
 * ShortcutRowViewModel in Rows, each built by BuildShortcutRow.
 */
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;

namespace Solnolio.UI.Views;

public partial class SettingsView : UserControl
{
    /// <summary>
    /// The text is never set directly; it only follows the bound path, and "muted" and "small-help"
    /// are style class names.
    /// </summary>
    private static TextBlock BuildHelpText(string path)
    {
        var text = new TextBlock();
        text.Classes.Add("muted");
        text.Classes.Add("small-help");
        text.Bind(TextBlock.TextProperty, new Binding(path));
        return text;
    }

    private static Control BuildSettingRow()
    {
        // "*,Auto" sizes the second column to the Version text and gives the details column all
        // remaining width.
        var row = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
        row.Classes.Add("list-row");

        var details = new StackPanel { Spacing = 2 };
        row.Children.Add(details);

        var name = new TextBlock();
        name.Classes.Add("setting-name");
        name.Bind(TextBlock.TextProperty, new Binding("Title"));
        details.Children.Add(name);

        details.Children.Add(BuildHelpText("Contents"));
        details.Children.Add(BuildHelpText("Kinds"));
        details.Children.Add(BuildHelpText("History"));

        // The Boundaries and Attribution lines each bind their visibility to a flag, separate from
        // their text, and are hidden unless that flag is true.
        var note = BuildHelpText("Boundaries");
        note.Bind(Visual.IsVisibleProperty, new Binding("HasBoundaries"));
        details.Children.Add(note);

        var warning = BuildHelpText("Attribution");
        warning.Bind(Visual.IsVisibleProperty, new Binding("HasAttribution"));
        details.Children.Add(warning);

        var value = BuildHelpText("Version");
        Grid.SetColumn(value, 1);
        // Top alignment keeps Version level with the title instead of centred against the taller
        // details stack.
        value.VerticalAlignment = VerticalAlignment.Top;
        row.Children.Add(value);

        return row;
    }

    private Control BuildShortcutGroup()
    {
        var group = new StackPanel
        {
            Spacing = 16,
            Margin = new Thickness(0, 0, 0, 16)
        };

        var heading = new TextBlock();
        heading.Classes.Add("group-heading");
        heading.Bind(TextBlock.TextProperty, new Binding("Heading"));
        group.Children.Add(heading);

        var card = new Border();
        card.Classes.Add("card");
        card.Classes.Add("settings-group");
        group.Children.Add(card);

        var rows = new ItemsControl();
        rows.Classes.Add("shortcut-rows");
        rows.Bind(ItemsControl.ItemsSourceProperty, new Binding("Rows"));
        // The template ignores both arguments and builds a new row for each item, so the row's
        // bindings resolve against that item's ShortcutRowViewModel.
        rows.ItemTemplate = new FuncDataTemplate<ShortcutRowViewModel>((_, _) => BuildShortcutRow());
        card.Child = rows;

        return group;
    }
}
