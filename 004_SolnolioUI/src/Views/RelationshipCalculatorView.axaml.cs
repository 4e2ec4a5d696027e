using Solnolio.UI.ViewModels;
using Avalonia.Controls;

namespace Solnolio.UI.Views;

public partial class RelationshipCalculatorView : UserControl
{
    /// <summary>
    /// View model resolved once from DataContext so Attach/Detach don't need
    /// it re-cast. Both follow the control's own visual-tree lifecycle; a
    /// DataContext that arrives while the view is already shown is attached
    /// straight away.
    /// </summary>
    RelationshipCalculatorViewModel _page;

    /// <summary>
    /// True between visual-tree attach and detach.
    /// </summary>
    bool _shown;

    public RelationshipCalculatorView()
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
        // Detach the old view model before swapping; otherwise it stays attached while no longer
        // shown here.
        _page?.Detach();
        _page = DataContext as RelationshipCalculatorViewModel;
        // Attach only while in the visual tree, so a DataContext set before the view is shown
        // waits for OnAttachedToVisualTree.
        if (_shown) _page?.Attach();
    }
}
