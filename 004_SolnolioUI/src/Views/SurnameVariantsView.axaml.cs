using Avalonia.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

/// <summary>
/// Code-behind shell for the surname-variants view: forwards the
/// DataContext's Attach/Detach lifecycle to the VM while the view is shown.
/// </summary>
public partial class SurnameVariantsView : UserControl
{
    SurnameVariantsViewModel? _page;
    bool _shown;

    public SurnameVariantsView()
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
        // Detach the old view model before swapping, so a replaced DataContext stops receiving its
        // attached lifecycle.
        _page?.Detach();
        _page = DataContext as SurnameVariantsViewModel;
        // Attach only while in the visual tree; a context set before showing is attached later by
        // OnAttachedToVisualTree.
        if (_shown) _page?.Attach();
    }
}
