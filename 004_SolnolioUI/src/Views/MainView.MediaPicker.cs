/*
 * Builds a media picker in code: a heading docked on top, then a row of tiles beneath it, with
 * every value bound by path to the inherited data context.
 */
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace Solnolio.UI.Views;
public partial class MainView : UserControl
{
    private static Control BuildMediaPicker()
    {
        var panel = new DockPanel();

        var heading = new TextBlock();
        DockPanel.SetDock(heading, Dock.Top);
        heading.Classes.Add("setting-name");
        heading.Classes.Add("media-picker-heading");
        heading.Bind(TextBlock.TextProperty, new Binding("Heading"));
        // The heading collapses when HasHeading is false, so the tiles move up to take its space.
        heading.Bind(Visual.IsVisibleProperty, new Binding("HasHeading"));
        panel.Children.Add(heading);

        var tiles = new ItemsControl();
        tiles.Bind(ItemsControl.ItemsSourceProperty, new Binding("Tiles"));
        tiles.ItemsPanel = new FuncTemplate<Panel?>(BuildMediaRowPanel);
        // The tile argument goes unused; each generated item receives its tile as data context
        // instead.
        tiles.ItemTemplate = new FuncDataTemplate<MediaTile>((tile, _) => Templates.BuildMediaPickOption());
        // Added last so the dock panel's default last-child fill gives the tiles all remaining
        // space.
        panel.Children.Add(tiles);

        return panel;
    }

    private static Panel BuildMediaRowPanel()
    {
        var row = new StackPanel();
        row.Classes.Add("media-row");
        return row;
    }
}
