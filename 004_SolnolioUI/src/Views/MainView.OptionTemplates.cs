/*
 * Builds the Avalonia controls that show a list of options: a wrapping items panel, a name label,
 * and a checkbox that shows a title beside an optional note. Every binding path resolves against
 * the data context of the control it is set on.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// FuncTemplate calls BuildOptionsPanel on each Build, so every consumer gets its own panel
    /// instance.
    /// </summary>
    private static readonly ITemplate<Panel?> OptionsPanelTemplate = new FuncTemplate<Panel?>(BuildOptionsPanel);

    private static Panel? BuildOptionsPanel()
    {
        return new WrapPanel();
    }

    private static Control BuildOptionLabel()
    {
        var label = new TextBlock();
        label.Bind(TextBlock.TextProperty, new Binding("Name"));
        return label;
    }

    private static Control BuildOptionToggle()
    {
        var toggle = new CheckBox();
        toggle.Bind(CheckBox.IsCheckedProperty, new Binding("IsSelected"));

        var layout = new DockPanel();
        toggle.Content = layout;

        var note = new TextBlock();
        DockPanel.SetDock(note, Dock.Right);
        note.Classes.Add("muted");
        note.Classes.Add("small");
        note.Bind(TextBlock.TextProperty, new Binding("Note"));
        // When HasNote is false the note is hidden, so it takes no width.
        note.Bind(Visual.IsVisibleProperty, new Binding("HasNote"));
        note.VerticalAlignment = VerticalAlignment.Center;
        note.Margin = new Thickness(8, 0, 0, 0);
        layout.Children.Add(note);

        var title = new TextBlock();
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        title.TextWrapping = TextWrapping.Wrap;
        // The title is added last so the DockPanel's default last-child fill gives it all the
        // width left beside the right-docked note.
        layout.Children.Add(title);

        return toggle;
    }
}
