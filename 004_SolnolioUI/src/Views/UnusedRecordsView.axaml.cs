/*
 * Keeps the current UnusedRecordsViewModel attached only while this control is in the visual tree,
 * and detaches it when the control leaves the tree or the data context changes.
 */
using System;
using Avalonia.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class UnusedRecordsView : UserControl
{
    private UnusedRecordsViewModel? _page;
    /// <summary>
    /// True while in the visual tree, so a data context set before display waits until then to
    /// attach.
    /// </summary>
    private bool _shown;

    public UnusedRecordsView()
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

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        // Detach the old view model first so it does not stay attached after it is replaced.
        _page?.Detach();
        _page = DataContext as UnusedRecordsViewModel;
        if (_shown)
        {
            _page?.Attach();
        }
    }
}
