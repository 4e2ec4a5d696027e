/*
 * Keeps the view model's attachment in step with whether this control is on screen. It attaches on
 * entering the visual tree and detaches on leaving. On a data-context change it detaches the old
 * model and attaches the new one only while shown.
 */
using Solnolio.UI.ViewModels;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;

namespace Solnolio.UI.Views;

public partial class OnlineSearchesView : UserControl
{
    private OnlineSearchesViewModel? _page;
    private bool _shown;

    public OnlineSearchesView() => InitializeComponent();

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
        // Any other data context type leaves this null, so later attach and detach calls do
        // nothing.
        _page = DataContext as OnlineSearchesViewModel;
        // Without the shown check, a model set before display would be attached here and again in
        // OnAttachedToVisualTree.
        if (_shown) _page?.Attach();
    }
}
