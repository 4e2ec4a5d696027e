/*
 * Calls Attach on the view model set as data context only while the control is in the visual tree,
 * and calls Detach when it leaves the tree or is replaced.
 */
using Avalonia.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PedigreeCollapseView : UserControl
{
    private PedigreeCollapseViewModel? _page;
    private bool _shown;

    public PedigreeCollapseView()
    {
        InitializeComponent();
    }

    protected override void OnAttachedToVisualTree(Avalonia.VisualTreeAttachmentEventArgs e)
    {
        base.OnAttachedToVisualTree(e);
        _shown = true;
        _page?.Attach();
    }

    protected override void OnDetachedFromVisualTree(Avalonia.VisualTreeAttachmentEventArgs e)
    {
        base.OnDetachedFromVisualTree(e);
        _shown = false;
        _page?.Detach();
    }

    protected override void OnDataContextChanged(System.EventArgs e)
    {
        base.OnDataContextChanged(e);
        _page?.Detach();
        _page = DataContext as PedigreeCollapseViewModel;
        // A view model assigned before the control is shown is attached later, by
        // OnAttachedToVisualTree.
        if (_shown) _page?.Attach();
    }
}
