/*
 * Two shared item templates for MainView, each building a TextBlock whose content comes from
 * bindings on the item it displays.
 */
using CommunityToolkit.Mvvm.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Threading;
using Avalonia.Interactivity;
using Avalonia.Input;

using Solnolio.UI.ViewModels;
using System.ComponentModel;
using Avalonia.Layout;

namespace Solnolio.UI.Views;


public partial class MainView : UserControl
{
    // Item showing a label with a tooltip, both bound to the item.
    private static readonly FuncDataTemplate<object> LabelWithTipTemplate =
        new((_, _) =>
        {
            var text = new TextBlock();
            // The path is resolved by name against the item set as DataContext, so any item type
            // with a Name property fits.
            text.Bind(TextBlock.TextProperty, new Binding("Name"));
            // Tip is an attached property, so the tooltip needs no wrapping control.
            text.Bind(ToolTip.TipProperty, new Binding("Description"));
            return text;
        });

    // Item showing only a bound label.
    private static readonly FuncDataTemplate<object> LabelTemplate =
        new((_, _) =>
        {
            var text = new TextBlock();
            // This template binds Title, not Name, so it suits items exposing Title.
            text.Bind(TextBlock.TextProperty, new Binding("Title"));
            return text;
        });
}
