/*
 * Builds, in code, the controls that the media view's item templates produce: a checkbox filter
 * entry showing a name and a count, plain name text, and a tile list whose MediaTile items are
 * each built by BuildMediaTile. No binding here sets a source, so each one resolves against the
 * DataContext the control gets from its template.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class MediaView : UserControl
{
    /// <summary>
    /// Builds one media type filter entry; its bindings carry no source, so they resolve against
    /// whatever MediaTypeFilter becomes this control's DataContext.
    /// </summary>
    private Control BuildTypeFilterToggle()
    {
        var toggle = new CheckBox();
        // Two-way by default for IsChecked, so ticking the box writes IsChecked back to the item.
        toggle.Bind(ToggleButton.IsCheckedProperty, new Binding("IsChecked"));

        var panel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 6
        };
        // With the panel as the checkbox's Content, clicking the name or the count also toggles
        // the box.
        toggle.Content = panel;

        var name = new TextBlock();
        name.Bind(TextBlock.TextProperty, new Binding("Name"));
        panel.Children.Add(name);

        var life = new TextBlock();
        life.Classes.Add("people-life");
        life.Bind(TextBlock.TextProperty, new Binding("Count"));
        panel.Children.Add(life);

        return toggle;
    }

    private Control BuildTitleText()
    {
        var text = new TextBlock();
        text.Bind(TextBlock.TextProperty, new Binding("Name"));
        return text;
    }

    /// <summary>
    /// Each call returns a new TextBlock, so every template instance owns its own control.
    /// </summary>
    private Control BuildSelectedTitleText()
    {
        var text = new TextBlock();
        text.Bind(TextBlock.TextProperty, new Binding("Name"));
        return text;
    }

    private Control BuildTileList()
    {
        var list = new ItemsControl();
        list.Bind(ItemsControl.ItemsSourceProperty, new Binding("Tiles"));
        // The returned StackPanel stacks tiles vertically unless a style for the media-row class
        // changes its orientation.
        list.ItemsPanel = new FuncTemplate<Panel?>(BuildTileRowPanel);
        // Both lambda arguments are ignored, so each tile reaches its MediaTile only through
        // DataContext.
        list.ItemTemplate = new FuncDataTemplate<MediaTile>((_, _) => BuildMediaTile());
        return list;
    }

    private Panel? BuildTileRowPanel()
    {
        var panel = new StackPanel();
        panel.Classes.Add("media-row");
        return panel;
    }
}
