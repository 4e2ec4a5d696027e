/*
 * Supplies MainView with shared, static Avalonia templates: two items-panel factories that each
 * build a new WrapPanel whenever a list asks for one, and an item template that shows each entry's
 * Label as text. Because the factories run on every use, controls sharing a template never share
 * one panel instance.
 */
using System.Security.Cryptography;
using Solnolio.Core;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.Graph;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.Threading;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    // Items panel laying out entries in wrapping rows
    private static readonly FuncTemplate<Panel?> WrapItemsPanel = new(() => new WrapPanel());

    // Item template showing a single label
    private static readonly FuncDataTemplate<object> LabelItemTemplate = new((_, _) =>
    {
        var text = new TextBlock();
        // The path is resolved against the item the template displays, so items without a Label
        // property show no text.
        text.Bind(TextBlock.TextProperty, new Binding("Label"));
        return text;
    });

    // Second wrapping items panel
    private static readonly FuncTemplate<Panel?> WrapItemsPanelAlt = new(() => new WrapPanel());
}
