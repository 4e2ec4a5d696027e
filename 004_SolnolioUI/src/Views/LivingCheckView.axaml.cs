/*
 * Keeps the LivingCheckViewModel attached only while this view is in the visual tree, and detaches
 * the old model whenever DataContext changes.
 */
using Avalonia.Controls;

using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class LivingCheckView : UserControl
{
    private LivingCheckViewModel? _page;
    /// <summary>
    /// Lets a DataContext assigned before display wait to attach until the view is shown.
    /// </summary>
    private bool _shown;

    public LivingCheckView()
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
        // Detach the outgoing model first; a DataContext of another type leaves _page null.
        _page?.Detach();
        _page = DataContext as LivingCheckViewModel;
        if (_shown) _page?.Attach();
    }
}
