/*
 * Builds, in code rather than markup, one settings row for a keyboard shortcut, with the name and
 * help text on the left and the key controls on the right. The bindings have no explicit source,
 * so they resolve against whatever DataContext the row inherits once it is placed in the tree.
 * That context supplies the key list, the recording state, the record and reset commands, and
 * their accessible names.
 */
using System.Net.Http;
using System.Text.Json;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Solnolio.Core;
using Avalonia.Styling;
using Solnolio.Core.Localization;

namespace Solnolio.UI.Views;

public partial class SettingsView : UserControl
{
    /// <summary>
    /// Returns a fresh control tree on each call, so every shortcut entry gets its own row.
    /// </summary>
    private Control BuildShortcutRow()
    {
        var row = new Border();
        row.Classes.Add("shortcut-row");

        // The star column takes the leftover width for the text, and the Auto column sizes to the
        // controls so they stay at the right edge.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            ColumnSpacing = 16
        };
        row.Child = grid;

        var textPanel = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
        textPanel.Classes.Add("setting-text");
        grid.Children.Add(textPanel);

        var name = new TextBlock();
        name.Classes.Add("setting-name");
        name.Bind(TextBlock.TextProperty, new Binding("Name"));
        textPanel.Children.Add(name);

        var help = new TextBlock();
        help.Classes.Add("muted");
        help.Classes.Add("setting-help");
        help.Bind(TextBlock.TextProperty, new Binding("Help"));
        // Hiding the help block when HasHelp is false keeps an empty line from adding height under
        // the name.
        help.Bind(Visual.IsVisibleProperty, new Binding("HasHelp"));
        textPanel.Children.Add(help);

        var controlPanel = new StackPanel();
        Grid.SetColumn(controlPanel, 1);
        controlPanel.Classes.Add("setting-control");
        grid.Children.Add(controlPanel);

        var keys = new ItemsControl
        {
            VerticalAlignment = VerticalAlignment.Center,
            ItemsPanel = KeycapPanelTemplate,
            ItemTemplate = RemovableKeycapTemplate
        };
        keys.Bind(ItemsControl.ItemsSourceProperty, new Binding("Keys"));
        controlPanel.Children.Add(keys);

        var noKey = new TextBlock
        {
            Text = Texts.SettingsShortcuts.NoKey,
            VerticalAlignment = VerticalAlignment.Center
        };
        noKey.Classes.Add("muted");
        noKey.Classes.Add("small-help");
        // This placeholder appears only when HasNoKeys is true, so the row shows either keycaps or
        // this text.
        noKey.Bind(Visual.IsVisibleProperty, new Binding("HasNoKeys"));
        controlPanel.Children.Add(noKey);

        var record = new Button { MinWidth = 104 };
        record.Classes.Add("outlined");
        record.Classes.Add("shortcut-record");
        // Adds the "recording" style class while IsRecording is true, which lets styles restyle
        // the button without swapping controls.
        record.BindClass("recording", new Binding("IsRecording"), null);
        record.Bind(Button.CommandProperty, new Binding("RecordCommand"));
        record.Bind(AutomationProperties.NameProperty, new Binding("RecordName"));
        controlPanel.Children.Add(record);

        // A Panel overlays its children in one cell, so both contents share the button's space.
        var recordContent = new Panel();
        record.Content = recordContent;

        var addKey = new StackPanel();
        addKey.Classes.Add("navitem");
        // The "!" negates the bound value, so this label and the prompt below bind to opposite
        // states and only one is visible at a time.
        addKey.Bind(Visual.IsVisibleProperty, new Binding("!IsRecording"));
        recordContent.Children.Add(addKey);

        var plus = new Icon();
        plus.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Plus"));
        plus.Size = 14;
        addKey.Children.Add(plus);

        var addText = new TextBlock
        {
            Text = Texts.SettingsShortcuts.AddKey,
            Margin = new Thickness(6, 0, 0, 0)
        };
        addKey.Children.Add(addText);

        var pressKeys = new TextBlock
        {
            Text = Texts.SettingsShortcuts.PressKeys,
            HorizontalAlignment = HorizontalAlignment.Center
        };
        pressKeys.Bind(Visual.IsVisibleProperty, new Binding("IsRecording"));
        recordContent.Children.Add(pressKeys);

        var reset = new Button();
        reset.Classes.Add("flat");
        reset.Classes.Add("square");
        reset.Bind(Button.CommandProperty, new Binding("ResetCommand"));
        // The reset button appears only while IsChanged is true.
        reset.Bind(Visual.IsVisibleProperty, new Binding("IsChanged"));
        // The button shows only an icon, so ResetName supplies both the tooltip and the accessible
        // name.
        reset.Bind(ToolTip.TipProperty, new Binding("ResetName"));
        reset.Bind(AutomationProperties.NameProperty, new Binding("ResetName"));
        controlPanel.Children.Add(reset);

        var restore = new Icon();
        restore.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Restore"));
        reset.Content = restore;

        return row;
    }
}
