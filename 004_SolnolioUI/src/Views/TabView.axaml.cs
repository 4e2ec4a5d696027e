/*
 * Keeps a grid's column widths in step with the tab view model's IsSplit flag, moving its
 * PropertyChanged subscription to each new data context and re-laying out on every context change
 * and on IsSplit changes.
 */
using System.ComponentModel;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class TabView : UserControl
{
    private WorkspaceTabViewModel? _tab;

    public TabView() => InitializeComponent();

    protected override void OnDataContextChanged(System.EventArgs e)
    {
        base.OnDataContextChanged(e);
        // Detaching from the previous tab stops a replaced view model from still driving this
        // view's layout.
        if (_tab is not null)
            _tab.PropertyChanged -= OnTabChanged;
        _tab = DataContext as WorkspaceTabViewModel;
        if (_tab is not null)
            _tab.PropertyChanged += OnTabChanged;
        // A data context that is not a WorkspaceTabViewModel leaves _tab null, so the layout falls
        // back to the unsplit form.
        UpdateColumns();
    }

    private void OnTabChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(WorkspaceTabViewModel.IsSplit))
            UpdateColumns();
    }

    private void UpdateColumns()
    {
        var isSplit = _tab?.IsSplit == true;
        // Right column gets 0 width when split is off.
        Columns.ColumnDefinitions[0].Width = new Avalonia.Controls.GridLength(1, Avalonia.Controls.GridUnitType.Star);
        // When split, both star columns share the width evenly but neither shrinks below 280;
        // column 1 is never touched here.
        Columns.ColumnDefinitions[0].MinWidth = isSplit ? 280 : 0;
        Columns.ColumnDefinitions[2].Width = isSplit
            ? new Avalonia.Controls.GridLength(1, Avalonia.Controls.GridUnitType.Star)
            : new Avalonia.Controls.GridLength(0);
        Columns.ColumnDefinitions[2].MinWidth = isSplit ? 280 : 0;
    }
}
