/*
 * Fits the app bar to its width and handles its brand and menu input. On each layout pass,
 * FitToWidth adds up the desired and natural widths of the bar's parts for four progressively
 * narrower stages. It then sets a style class for each stage that no longer fits the padded width.
 * The constructor wires the layout hook, closes flyouts after menu clicks, and routes pointer
 * releases on the nav list to the view model.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class AppBar : UserControl
{
    /// <summary>
    /// Collapser labels inside Nav, collected on the first fit and reused afterwards.
    /// </summary>
    private Collapser[]? _menuLabels;

    public AppBar()
    {
        InitializeComponent();
        Bar.LayoutUpdated   += (_, _) => FitToWidth();
        // Posting defers hiding the flyout until after the click has finished dispatching.
        DatabaseMenu.AddHandler(Button.ClickEvent, (_, _) => Dispatcher.UIThread.Post(() => Picker.Flyout?.Hide()), RoutingStrategies.Direct | RoutingStrategies.Bubble);
        ToolsMenu.AddHandler   (Button.ClickEvent, (_, _) => Dispatcher.UIThread.Post(() => ToolsButton.Flyout?.Hide()), RoutingStrategies.Direct | RoutingStrategies.Bubble);
        // The final true makes this handler run even when an item has already marked the release
        // as handled.
        Nav.AddHandler(PointerReleasedEvent, OnMenuReleased, RoutingStrategies.Bubble, true);
    }

    private void OnBrandTapped(object? sender, TappedEventArgs e)
    {
        if (DataContext is not MainViewModel vm) return;
        vm.NextAppNameCommand.Execute(null);
    }

    private void OnMenuReleased(object? sender, PointerReleasedEventArgs e)
    {
        // Acts only on a left-button release that lands inside an item that was already selected;
        // the point is taken relative to the item, so its size rectangle starts at the origin.
        if (e.InitialPressMouseButton != MouseButton.Left
            || DataContext is not MainViewModel vm
            || e.Source is not Visual v
            || v.FindAncestorOfType<ListBoxItem>(true) is not { } item
            || !item.IsSelected || !new Rect(item.Bounds.Size).Contains(e.GetPosition(item)))
            return;

        vm.Workspace.ActiveSectionIndex = Nav.IndexFromContainer(item);
    }

    /// <summary>
    /// Base padding is 16 on the left and 8 on the right, plus the caller's insets.
    /// </summary>
    public void SetInsets(double leading, double trailing)
        => Bar.Padding = new Thickness(16 + leading, 0, 8 + trailing, 0);

    private void FitToWidth()
    {
        double budget = Bar.Bounds.Width - Bar.Padding.Left - Bar.Padding.Right;
        _menuLabels ??= [.. Nav.GetVisualDescendants().OfType<Collapser>()];
        if (budget <= 0 || _menuLabels.Length == 0) return;

        double cur      = _menuLabels.Sum(l => l.DesiredSize.Width);   // label widths at the current stage
        double nat      = _menuLabels.Sum(l => l.NaturalWidth);        // label widths with every label fully shown
        // Subtracting the current label widths leaves only the icons.
        double menuNat  = Nav.DesiredSize.Width   - cur;               // icon widths: the same in every stage
        double nameNat  = Picker.DesiredSize.Width - PickerName.DesiredSize.Width;

        double minimal = 24 + menuNat + ToolsButton.DesiredSize.Width + nameNat
                       + SyncButton.DesiredSize.Width + SettingsButton.DesiredSize.Width
                       + Brand.NaturalWidth;
        double compact  = minimal + PickerName.NaturalWidth;             // every menu label collapsed
        double icons    = compact + (SelectedLabel()?.NaturalWidth ?? 0);// the selected tool's label back
        double selected = compact + nat;                                  // every menu label back

        // With budget 500, minimal 300, name 80, selected label 60 and all labels 200, compact is
        // 380, icons 440 and selected 580. Only selected-only is set.
        Bar.Classes.Set("selected-only", selected > budget && icons <= budget);
        Bar.Classes.Set("icons",         icons    > budget);
        Bar.Classes.Set("compact",       compact  > budget);
        Bar.Classes.Set("minimal",       minimal  > budget);
    }

    // The selected menu item's label, if one is realized.
    private Collapser? SelectedLabel()
        => Nav.ContainerFromIndex(Nav.SelectedIndex)?.GetVisualDescendants().OfType<Collapser>().FirstOrDefault();
}
