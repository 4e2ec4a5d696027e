/*
 * Builds, in code rather than markup, the visual row for one task link item and the button used
 * for each of its web links. The row is a two-column grid: a kind label on the left, and on the
 * right either a clickable person name or a block of wrapped text with web links. Which of the two
 * appears depends only on whether the item's PersonId is null. BuildWebLink serves as the per-item
 * template for the WebLinks list, so those buttons bind to each DetailLink rather than to the row.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class ResearchView : UserControl
{
    private Control BuildTaskLinkRow()
    {
        // Column 0 is a fixed 72 wide for the kind label, and column 1 takes the remaining width.
        // Column 1 holds two overlapping children whose visibility is toggled.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("72,*"),
            ColumnSpacing = 8,
            Margin = new Thickness(0, 4, 0, 4)
        };

        var life = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        life.Classes.Add("people-life");
        life.Bind(TextBlock.TextProperty, new Binding("Kind"));
        grid.Children.Add(life);

        var personButton = new Button { HorizontalAlignment = HorizontalAlignment.Left };
        Grid.SetColumn(personButton, 1);
        personButton.Classes.Add("link");
        // Paired with the IsNull converter on details, this shows exactly one of the two column-1
        // children. For example, a null PersonId hides this button and shows the details panel.
        personButton.Bind(Visual.IsVisibleProperty, new Binding("PersonId") { Converter = ObjectConverters.IsNotNull });
        // The open command lives on the enclosing UserControl's DataContext, not on the row item,
        // so the binding walks up to the nearest UserControl ancestor.
        personButton.Bind(Button.CommandProperty, new Binding("DataContext.OpenPersonCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
        });
        personButton.Bind(Button.CommandParameterProperty, new Binding("PersonId"));
        personButton.Bind(OpenInNewTab.PersonProperty, new Binding("PersonId"));
        personButton.Bind(AutomationProperties.NameProperty, new Binding("OpenName"));

        var name = new NameBlock();
        name.Bind(NameBlock.PersonNameProperty, new Binding("Parts"));
        name.Bind(NameBlock.TextProperty, new Binding("Text"));
        personButton.Content = name;
        grid.Children.Add(personButton);

        var details = new StackPanel { Spacing = 2 };
        Grid.SetColumn(details, 1);
        details.Bind(Visual.IsVisibleProperty, new Binding("PersonId") { Converter = ObjectConverters.IsNull });

        var text = new TextBlock { TextWrapping = TextWrapping.Wrap };
        text.Bind(TextBlock.TextProperty, new Binding("Text"));
        details.Children.Add(text);

        var links = new ItemsControl
        {
            ItemTemplate = new FuncDataTemplate<DetailLink>((_, _) => BuildWebLink())
        };
        links.Bind(ItemsControl.ItemsSourceProperty, new Binding("WebLinks"));
        links.Bind(Visual.IsVisibleProperty, new Binding("HasWebLinks"));
        details.Children.Add(links);

        grid.Children.Add(details);
        return grid;
    }

    private Control BuildWebLink()
    {
        var button = new Button { HorizontalAlignment = HorizontalAlignment.Left };
        button.Classes.Add("link");
        // Clicks go to an instance handler on this view rather than to a bound command.
        button.Click += OnOpenWebLink;
        button.Bind(ToolTip.TipProperty, new Binding("Url"));
        button.Bind(AutomationProperties.NameProperty, new Binding("OpenName"));

        var dock = new DockPanel();

        var icon = new Icon
        {
            Width = 13,
            Height = 13,
            Margin = new Thickness(4, 0, 0, 0)
        };
        // The icon is docked right and added before the label. The label, as the last child, fills
        // the remaining space and trims with an ellipsis, which keeps the icon visible.
        DockPanel.SetDock(icon, Dock.Right);
        icon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.External"));
        dock.Children.Add(icon);

        var label = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis };
        label.Bind(TextBlock.TextProperty, new Binding("Text"));
        dock.Children.Add(label);

        button.Content = dock;
        return button;
    }
}
