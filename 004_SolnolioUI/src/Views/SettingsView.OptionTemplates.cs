using System.ComponentModel;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.Messaging;

namespace Solnolio.UI.Views;

/// <summary>
/// View for the Settings tab.
/// </summary>
public partial class SettingsView : UserControl
{
    /// <summary>
    /// Item template for font choices: the name shown in its own font, with help text below.
    /// </summary>
    public static readonly IDataTemplate FontOptionItemTemplate =
        new FuncDataTemplate<object>((_, _) => BuildFontOptionItem());

    /// <summary>
    /// Item template for the other option lists: a single label.
    /// </summary>
    public static readonly IDataTemplate LabelItemTemplate =
        new FuncDataTemplate<object>((_, _) => BuildLabelItem("Label"));

    /// <summary>
    /// Builds a fresh tree for each item, because one control cannot sit in two lists. Bindings
    /// resolve by name on the item, so it must expose DisplayName, FontFamily and Description.
    /// </summary>
    private static Control BuildFontOptionItem()
    {
        var panel = new StackPanel { Spacing = 1 };

        var name = new TextBlock { FontSize = 15 };
        name.Bind(TextBlock.TextProperty, new Binding("Name"));
        // Showing the name in the font it names gives the preview.
        name.Bind(TextBlock.FontFamilyProperty, new Binding("PreviewFamily"));
        panel.Children.Add(name);

        var help = new TextBlock();
        help.Classes.Add("muted");
        help.Classes.Add("small-help");
        help.Bind(TextBlock.TextProperty, new Binding("Description"));
        panel.Children.Add(help);

        return panel;
    }

    /// <summary>
    /// A wrong path fails only at runtime.
    /// </summary>
    private static Control BuildLabelItem(string path)
    {
        var label = new TextBlock();
        label.Bind(TextBlock.TextProperty, new Binding(path));
        return label;
    }
}
