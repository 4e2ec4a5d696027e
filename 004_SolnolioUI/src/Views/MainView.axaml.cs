/*
 * Hosts the main view: while attached it listens for keys at window level, and on attach it shows
 * a modal settings dialog if the project state has no root path. Ctrl+H focuses the home button.
 * Ctrl+1 to Ctrl+9 pick the Nth open non-home pane by Order, select it in the tab control and
 * focus that pane's inner-search box. Shortcuts are skipped while a visible page-search box has
 * focus.
 */
using System;
using System.Linq;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Solnolio.UI.ViewModels.Editor;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    public MainView()
    {
        InitializeComponent();
    }

    protected override async void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
    {
        base.OnAttachedToVisualTree(e);

        // Subscribing on the top level lets shortcuts fire whatever child has focus; OnUnloaded
        // removes the same handler.
        TopLevel.GetTopLevel(this)!.KeyDown += OnWindowKeyDown;

        if (DataContext is MainViewModel vm && string.IsNullOrEmpty(vm.ProjectState.RootPath))
        {
            var settingsVm = new SettingsViewModel(vm.ProjectState);
            var settingsView = new SettingsView(settingsVm);

            var dialog = new Window
            {
                Title = "Settings",
                Width = 650,
                Height = 500,
                CanResize = false,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Content = settingsView
            };

            // Both callbacks only close the dialog, which ends the await below.
            settingsVm.OnStartLearning = () => dialog.Close();
            settingsVm.OnCancel = () => dialog.Close();

            var topLevel = TopLevel.GetTopLevel(this);
            // The dialog is shown only when the top level is a Window; otherwise it is built but
            // never opened.
            if (topLevel is Window parentWindow)
            {
                await dialog.ShowDialog(parentWindow);
            }
        }
    }

    protected override void OnUnloaded(RoutedEventArgs e)
    {
        base.OnUnloaded(e);
        var topLevel = TopLevel.GetTopLevel(this);
        if (topLevel is not null)
            topLevel.KeyDown -= OnWindowKeyDown;
    }

    private void OnWindowKeyDown(object? sender, KeyEventArgs e)
    {
        // The cast yields null when nothing or a non-TextBox has focus, so shortcuts then proceed.
        var fqi = TopLevel.GetTopLevel(this)?.FocusManager?.GetFocusedElement() as TextBox;
        if (fqi != null && fqi.Classes.Contains("page-search") && fqi.IsEffectivelyVisible)
            return;

        if (e.KeyModifiers.HasFlag(KeyModifiers.Control))
        {
            if (e.Key == Key.H)
            {
                e.Handled = true;
                HomeButton?.Focus();
            }

            if (e.Key >= Key.D1 && e.Key <= Key.D9)
            {
                var openPaneViewModels = (DataContext as MainViewModel)?.Panes
                    .Where(p => p.Kind != PaneKind.Home && p.IsOpen)
                    .OrderBy(p => p.Order)
                    .ToList();

                // Key.D1 to Key.D9 are consecutive, so D1 gives 0 and D5 gives 4.
                var index = e.Key - Key.D1;

                // Past the end this is null, so Ctrl+7 with three open panes stays unhandled.
                if (openPaneViewModels?.ElementAtOrDefault(index) is { } targetPane)
                {
                    e.Handled = true;
                    HandleTabNavigation(targetPane, index);
                }
            }
        }
    }

    private void HandleTabNavigation(PaneViewModel targetPane, int expectedIndex)
    {
        var targetView = DockingPaneTabs.GetVisualDescendants().OfType<PaneView>().FirstOrDefault(v => v.DataContext == targetPane);
        var focusTarget = targetView?.GetVisualDescendants().OfType<TextBox>().FirstOrDefault(t => t.Classes.Contains("inner-search"));

        // On a pane change the search is repeated inside a posted callback rather than using
        // focusTarget, so it runs after the new selection has been processed.
        if (DockingPaneTabs.SelectedItem != targetPane)
        {
            if (DataContext is MainViewModel viewModel)
            {
                viewModel.SelectedPane = targetPane;
            }
            Dispatcher.UIThread.Post(() => DockingPaneTabs.GetVisualDescendants().OfType<PaneView>()
                .FirstOrDefault(v => v.DataContext == targetPane)?
                .GetVisualDescendants().OfType<TextBox>()
                .FirstOrDefault(t => t.Classes.Contains("inner-search"))?.Focus(), DispatcherPriority.Input);
        }
        else
        {
            focusTarget?.Focus();
        }
    }
}
