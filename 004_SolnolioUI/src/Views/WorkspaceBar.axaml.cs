using System.Linq;
using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace Solnolio.UI.Views;

public partial class WorkspaceBar : UserControl
{
    // The tab strip panel inside the list; located lazily to fit width each layout pass.
    private Controls.TabStripPanel? _strip;

    public WorkspaceBar()
    {
        InitializeComponent();
        // LayoutUpdated fires after every layout pass, so the width fit follows every resize and
        // tab change without a separate size handler.
        Bar.LayoutUpdated += (_, _) => FitToWidth();

        // Picking a row in "all tabs" closes that flyout.
        AllTabsList.AddHandler(Button.ClickEvent, OnAllTabsClick, RoutingStrategies.Direct | RoutingStrategies.Bubble);
        // Close the templates menu when one is picked or created.
        TemplatesMenu.AddHandler(Button.ClickEvent, (_, _) =>
            Dispatcher.UIThread.Post(() => TemplatesButton.Flyout?.Hide()), RoutingStrategies.Direct | RoutingStrategies.Bubble);

        // ListBoxItem selects on PointerPressed, so swallow right-clicks before it.
        TabList.AddHandler(PointerPressedEvent, OnTabPressed, RoutingStrategies.Tunnel);
        TabList.ContextRequested += OnTabContextRequested;
    }

    // Eat right-clicks so opening the menu doesn't also change the selection.
    private void OnTabPressed(object? sender, PointerPressedEventArgs e)
    {
        if (e.GetCurrentPoint(TabList).Properties.PointerUpdateKind == PointerUpdateKind.RightButtonPressed
            && e.Source is Visual v && v.FindAncestorOfType<ListBoxItem>(includeSelf: true) is not null)
        {
            e.Handled = true;
        }
    }

    // Right-click (or keyboard menu key) on a tab opens its context menu.
    private void OnTabContextRequested(object? sender, ContextRequestedEventArgs e)
    {
        if (DataContext is not WorkspaceViewModel vm)
        {
            return;
        }

        // A position means the pointer opened the menu; a keyboard request has none, so the active
        // tab is used instead.
        var onPointer = e.TryGetPosition(TabList, out _);
        var item = onPointer
            ? (e.Source as Visual)?.FindAncestorOfType<ListBoxItem>(includeSelf: true)
            : TabList.ContainerFromItem(vm.ActiveTab);
        // Requests outside any tab, or before the active tab's container exists, open no menu.
        if (item?.DataContext is not WorkspaceTabViewModel tab)
        {
            return;
        }

        var menu = new MenuFlyout();
        menu.Items.Add(new MenuItem
        {
            Header = Texts.Workspace.CloseTab,
            Command = vm.CloseTabCommand,
            CommandParameter = tab
        });
        menu.Items.Add(new MenuItem
        {
            Header = Texts.Workspace.CloseOtherTabs,
            Command = vm.CloseOtherTabsCommand,
            CommandParameter = tab,
            IsEnabled = vm.Tabs.Count > 1
        });

        if (onPointer)
        {
            menu.ShowAt(TabList, showAtPointer: true);
        }
        else
        {
            menu.ShowAt(item);
        }

        e.Handled = true;
    }

    // Picking a tab from "all tabs" should also close that flyout.
    private void OnAllTabsClick(object? sender, RoutedEventArgs e)
    {
        if (e.Source is Button { Classes: var cls } && cls.Contains("pick-tab"))
        {
            // Hiding is posted so the button's own click handling finishes before the flyout
            // closes.
            Dispatcher.UIThread.Post(() => AllTabs.Flyout?.Hide());
        }
    }

    /// <summary>
    /// Runs on every layout pass; it sets classes and text only, and skips unchanged text so it
    /// does not keep queuing new passes.
    /// </summary>
    private void FitToWidth()
    {
        // The items panel exists only once the list has built its template, so until then this
        // keeps retrying and returns early.
        _strip ??= TabList.ItemsPanelRoot as Controls.TabStripPanel;
        if (_strip is null)
        {
            return;
        }

        // Width the row has to split between the title and the tab strip.
        var total = Bar.Bounds.Width - Bar.Padding.Left - Bar.Padding.Right
                    - Actions.DesiredSize.Width - Strip.Margin.Right;
        // Tabs plus the new-tab button — the Heading needs what's left over.
        var stripWidth = _strip.NaturalWidth + NewTabButton.DesiredSize.Width + NewTabButton.Margin.Left;
        // Before the first arrange the width is zero or negative, which would wrongly force the
        // narrow layout.
        if (total > 0)
        {
            Bar.Classes.Set("narrow", Heading.NaturalWidth + stripWidth > total);
        }

        // The overflow chip shows while tabs are hidden and stays while its flyout is open.
        var hidden = _strip.HiddenCount;
        // Keeping the chip visible while its flyout is open stops the flyout losing its anchor
        // once the last hidden tab comes back into view.
        AllTabs.IsVisible = hidden > 0 || AllTabs.Flyout?.IsOpen == true;
        // Only re-set the string when it actually changes.
        var hiddenText = hidden.ToString(System.Globalization.CultureInfo.CurrentCulture);
        if (HiddenCount.Text != hiddenText)
        {
            HiddenCount.Text = hiddenText;
        }

        HiddenCount.IsVisible = hidden > 0;
    }
}
