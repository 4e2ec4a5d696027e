/*
 * Builds badge visuals in code: WrapPanel templates for laying out items, and a bordered chip
 * whose text, tooltip and warning style come from bindings on its data context.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    private static ITemplate<Panel?> CreateWrapPanelTemplate()
    {
        // Each use of the template creates a new panel.
        return new FuncTemplate<Panel?>(() => new WrapPanel());
    }

    private static Control CreateBadge()
    {
        var badge = new Border();
        badge.Classes.Add("chip");
        badge.Classes.Add("badge");
        // Adds or removes the warning class as the bound IsWarning value changes.
        badge.BindClass("warning", new Binding("IsWarning"), null);
        badge.Bind(ToolTip.TipProperty, new Binding("ToolTip"));

        var text = new TextBlock();
        badge.Child = text;
        text.Bind(TextBlock.TextProperty, new Binding("Text"));

        return badge;
    }

    private static ITemplate<Panel?> CreateSecondWrapPanelTemplate()
    {
        return new FuncTemplate<Panel?>(() => new WrapPanel());
    }
}
