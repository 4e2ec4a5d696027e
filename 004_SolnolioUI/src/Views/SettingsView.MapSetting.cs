/*
 * Builds, in code, the settings row for the map download: a separator, then a row holding a text
 * column (name, status, progress bar) and a stack of action buttons. Every binding is given only a
 * path, so it resolves against whatever data context the returned panel inherits where it is
 * placed. Button and progress visibility come from boolean flags on that context, so the context
 * decides which actions are offered at any moment.
 */
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Markup.Xaml;

namespace Solnolio.UI.Views;

public partial class SettingsView : UserControl
{
    /// <summary>
    /// Static and builds a new control tree on each call; it holds no state of its own.
    /// </summary>
    private static Control BuildMapSetting()
    {
        var panel = new StackPanel();

        // Added first, so the separator sits above the setting row in the outer stack.
        var separator = new Border();
        panel.Children.Add(separator);
        separator.Classes.Add("setting-separator");

        var row = new SettingRow();
        panel.Children.Add(row);
        row.Classes.Add("setting");

        var text = new StackPanel();
        row.Children.Add(text);
        text.Classes.Add("setting-text");

        var name = new TextBlock();
        text.Children.Add(name);
        name.Classes.Add("setting-name");
        name.Bind(TextBlock.TextProperty, new Binding("Name"));

        var help = new TextBlock();
        text.Children.Add(help);
        help.Classes.Add("muted");
        help.Classes.Add("setting-help");
        help.Bind(TextBlock.TextProperty, new Binding("Status"));

        var progress = new ProgressBar();
        text.Children.Add(progress);
        // With a range of 0 to 1, Progress is read as a fraction: a bound value of 0.25 fills a
        // quarter of the bar.
        progress.Minimum = 0d;
        progress.Maximum = 1d;
        progress.Bind(RangeBase.ValueProperty, new Binding("Progress"));
        // Shares IsDownloading with the Cancel button, so the bar and Cancel appear and disappear
        // together.
        progress.Bind(Visual.IsVisibleProperty, new Binding("IsDownloading"));

        var controls = new StackPanel();
        row.Children.Add(controls);
        controls.Classes.Add("setting-control-stack");

        var download = new Button();
        controls.Children.Add(download);
        download.Classes.Add("outlined");
        download.Content = Texts.SettingsPlaces.MapDownload;
        download.Bind(Button.CommandProperty, new Binding("DownloadCommand"));
        download.Bind(Visual.IsVisibleProperty, new Binding("CanDownload"));

        var update = new Button();
        controls.Children.Add(update);
        update.Classes.Add("outlined");
        update.Content = Texts.SettingsPlaces.MapUpdate;
        // Runs the same command as the download button; only the label and the visibility flag
        // (CanUpdate rather than CanDownload) differ.
        update.Bind(Button.CommandProperty, new Binding("DownloadCommand"));
        update.Bind(Visual.IsVisibleProperty, new Binding("CanUpdate"));

        var cancel = new Button();
        controls.Children.Add(cancel);
        cancel.Classes.Add("outlined");
        cancel.Content = Texts.Common.Cancel;
        cancel.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        cancel.Bind(Visual.IsVisibleProperty, new Binding("IsDownloading"));

        var delete = new Button();
        controls.Children.Add(delete);
        delete.Classes.Add("outlined");
        delete.Content = Texts.Common.Delete;
        delete.Bind(Button.CommandProperty, new Binding("DeleteCommand"));
        delete.Bind(Visual.IsVisibleProperty, new Binding("CanDelete"));

        return panel;
    }
}
