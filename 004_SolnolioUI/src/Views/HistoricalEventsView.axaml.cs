/*
 * Attaches a HistoricalEventsViewModel DataContext only while the control is in the visual tree,
 * and detaches it when the control leaves. On a DataContext change the old model is detached and
 * the new one attached only if the control is on screen.
 */
using Avalonia.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class HistoricalEventsView : UserControl
{
    private HistoricalEventsViewModel? _page;
    private bool _shown;

    public HistoricalEventsView() => InitializeComponent();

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
        _page = DataContext as HistoricalEventsViewModel;
        // _shown records tree membership, because a new DataContext can arrive while the control
        // is out of the tree.
        if (_shown) _page?.Attach();
    }
}
