/*
 * Builds in code the item panels and data templates that SettingsView exposes as static fields.
 * Each style card stacks a two-column grid of light and dark colour swatches above a name and a
 * description, all bound to the item's data context. Each swatch row is its own ItemsControl of
 * brushes, and CSS-like classes carry the styling.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace Solnolio.UI.Views;

public partial class SettingsView : UserControl
{
    /// <summary>
    /// Each field is shared, but the factory runs on every build, so each list gets a fresh panel.
    /// </summary>
    public static readonly ITemplate<Panel?> HorizontalItemsPanelTemplate = new FuncTemplate<Panel?>(CreateHorizontalItemsPanel);

    /// <summary>
    /// The item argument is ignored and the text comes from binding Name on the data context.
    /// </summary>
    public static readonly IDataTemplate NameItemTemplate = new FuncDataTemplate<object>((_, _) => CreateNameText());

    public static readonly ITemplate<Panel?> WrapItemsPanelTemplate = new FuncTemplate<Panel?>(CreateWrapItemsPanel);

    public static readonly IDataTemplate StyleCardItemTemplate = new FuncDataTemplate<object>((_, _) => CreateStyleCard());

    private static Panel CreateHorizontalItemsPanel()
    {
        return new StackPanel { Orientation = Orientation.Horizontal };
    }

    private static Control CreateNameText()
    {
        var text = new TextBlock();
        text.Bind(TextBlock.TextProperty, new Binding("Name"));
        return text;
    }

    private static Panel CreateWrapItemsPanel()
    {
        return new WrapPanel { ItemSpacing = 12, LineSpacing = 12 };
    }

    private static Control CreateStyleCard()
    {
        var card = new StackPanel();
        card.Classes.Add("style-card");

        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,*"),
            ColumnSpacing = 6
        };
        card.Children.Add(grid);

        // Grid.Column defaults to 0, so light swatches sit left and dark swatches right.
        grid.Children.Add(CreateSwatches("LightSwatches"));

        var darkSwatches = CreateSwatches("DarkSwatches");
        Grid.SetColumn(darkSwatches, 1);
        grid.Children.Add(darkSwatches);

        var name = new TextBlock();
        name.Classes.Add("setting-name");
        name.Bind(TextBlock.TextProperty, new Binding("Name"));
        card.Children.Add(name);

        var help = new TextBlock();
        help.Classes.Add("muted");
        help.Classes.Add("small-help");
        help.Bind(TextBlock.TextProperty, new Binding("Description"));
        card.Children.Add(help);

        return card;
    }

    private static ItemsControl CreateSwatches(string path)
    {
        var swatches = new ItemsControl
        {
            ItemsPanel = new FuncTemplate<Panel?>(() => new UniformGrid { Rows = 1 }),
            ItemTemplate = new FuncDataTemplate<IBrush>((_, _) => CreateSwatch())
        };
        swatches.Classes.Add("swatches");
        // The path names the item property holding the brushes, either LightSwatches or
        // DarkSwatches.
        swatches.Bind(ItemsControl.ItemsSourceProperty, new Binding(path));
        return swatches;
    }

    private static Control CreateSwatch()
    {
        var swatch = new Border();
        swatch.Classes.Add("swatch");
        // A path-less binding targets the data context itself, here the IBrush item, so each
        // border is painted with its own brush.
        swatch.Bind(Border.BackgroundProperty, new Binding());
        return swatch;
    }
}
