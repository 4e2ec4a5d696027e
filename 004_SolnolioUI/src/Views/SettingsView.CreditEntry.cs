/*
 * Builds the controls for one credit entry on the settings view. Every value on screen comes from
 * a binding to a named path on the entry's data context, so the result is meant to be hosted where
 * that context is supplied. The entry stacks three parts: a header with name, use and notice text
 * beside a licence chip; a wrapping row of link buttons and licence-text toggles; and a licence
 * line list that shows only while IsTextShown is true. CreateLinkButton makes each link button,
 * which hands clicks to OpenLink.
 */
using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class SettingsView : UserControl
{
    private Control BuildCreditEntry()
    {
        var name = new TextBlock { TextWrapping = TextWrapping.Wrap };
        name.Classes.Add("setting-name");
        name.Bind(TextBlock.TextProperty, new Binding("Name"));

        var description = new TextBlock { TextWrapping = TextWrapping.Wrap };
        description.Classes.Add("muted");
        description.Classes.Add("small-help");
        description.Bind(TextBlock.TextProperty, new Binding("UsedFor"));

        var copyright = new SelectableTextBlock { TextWrapping = TextWrapping.Wrap };
        copyright.Classes.Add("small-help");
        copyright.Bind(TextBlock.TextProperty, new Binding("Notice"));

        var licenceName = new TextBlock { TextWrapping = TextWrapping.Wrap };
        licenceName.Bind(TextBlock.TextProperty, new Binding("Licence"));

        var licenceChip = new Border
        {
            VerticalAlignment = VerticalAlignment.Top,
            MaxWidth = 220,
            Child = licenceName,
        };
        licenceChip.Classes.Add("chip");
        // Column 1 is Auto-sized, so the chip takes only its own width, capped at 220 and
        // wrapping. The text stack in the star column gets the rest of the row.
        Grid.SetColumn(licenceChip, 1);

        var header = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            ColumnSpacing = 12,
        };
        header.Children.Add(new StackPanel { Spacing = 2, Children = { name, description, copyright } });
        header.Children.Add(licenceChip);

        // Each LicenceTextRow in Texts gets a button from BuildLicenceToggleButton. The template
        // factory ignores both of its arguments, so nothing row-specific is passed in when the
        // button is built.
        var licenceTexts = new ItemsControl
        {
            ItemsPanel = new FuncTemplate<Panel?>(CreateLicenceTextsPanel),
            ItemTemplate = new FuncDataTemplate<LicenceTextRow>((_, _) => BuildLicenceToggleButton()),
        };
        licenceTexts.Bind(ItemsControl.ItemsSourceProperty, new Binding("Texts"));

        // The toggles share the wrap panel with the links, so they flow onto further lines beside
        // them.
        var links = new WrapPanel
        {
            ItemSpacing = 16,
            LineSpacing = 6,
            Children =
            {
                CreateLinkButton(Texts.About.Website, "Website", "HasWebsite", "WebsiteName"),
                CreateLinkButton(Texts.About.LicenceOnWeb, "LicenceUrl", "HasLicenceUrl", "LicenceLinkName"),
                licenceTexts,
            },
        };

        var lines = new ListBox
        {
            ItemTemplate = new FuncDataTemplate<string>((_, _) => BuildTextItem()),
        };
        lines.Classes.Add("licence-lines");
        lines.Bind(ItemsControl.ItemsSourceProperty, new Binding("Lines"));
        // The empty fallback gives the list a blank automation name when ShownText.Title cannot be
        // resolved, for example when ShownText is null.
        lines.Bind(AutomationProperties.NameProperty, new Binding("ShownText.Title") { FallbackValue = "" });

        var licenceBox = new Border { Child = lines };
        licenceBox.Classes.Add("licence-box");
        licenceBox.Bind(IsVisibleProperty, new Binding("IsTextShown"));

        var entry = new Border
        {
            Child = new StackPanel { Spacing = 6, Children = { header, links, licenceBox } },
        };
        entry.Classes.Add("credit");
        return entry;
    }

    /// <summary>
    /// The three path arguments are binding paths on the button's data context, not literal values.
    /// Only the label is fixed text.
    /// </summary>
    private Button CreateLinkButton(string text, string urlPath, string visiblePath, string automationNamePath)
    {
        var label = new TextBlock { Text = text };
        label.Classes.Add("small");

        var icon = new Icon { Width = 13, Height = 13 };
        // The icon geometry is looked up by resource key from this view's resource scope.
        icon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.External"));

        var button = new Button
        {
            Content = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 4,
                Children = { label, icon },
            },
        };
        button.Classes.Add("link");
        // Tag holds the URL from urlPath, and the same path feeds the tooltip, so the button and
        // its hover text show one URL.
        button.Bind(TagProperty, new Binding(urlPath));
        button.Click += OpenLink;
        button.Bind(IsVisibleProperty, new Binding(visiblePath));
        button.Bind(ToolTip.TipProperty, new Binding(urlPath));
        button.Bind(AutomationProperties.NameProperty, new Binding(automationNamePath));
        return button;
    }
}
