/*
 * Resizes the data panel to track the graph canvas after each layout pass, and hands activated
 * lineages to the family view model for opening.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data.Converters;
using Solnolio.Graph;
using Solnolio.UI.Controls;
using Solnolio.UI.Localization;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class FamilyView : UserControl
{
    protected override void OnAttachedToVisualTree(Avalonia.VisualTreeAttachmentEventArgs e)
    {
        base.OnAttachedToVisualTree(e);
        GraphCanvas.LayoutStabilized += (s, args) =>
        {
            // For example, a canvas 1000 high gives a panel 1000*0.75-300 = 450 high.
            dataView.Height = (GraphCanvas.Height*.75) - 300;

        };
            
    }
    
    private void OnLineageActivated(object? sender, LineageActivatedEventArgs e)
    {
        if (DataContext is not FamilyViewModel vm) return;
        // A non-null Subject must hold a boxed Guid for the cast below.
        if (e.Subject is null) return;
        vm.OpenLineage((Guid)e.Subject);
    }
}
