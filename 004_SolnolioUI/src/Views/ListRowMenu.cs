/*
 * Shows a context menu for a list row, at the pointer over the clicked row or, for keyboard
 * requests, at the selected row's container.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.VisualTree;

namespace Solnolio.UI.Views;

internal static class ListRowMenu
{
    public static void Open(ListBox list, ContextRequestedEventArgs e, Func<IEnumerable<Control>> items)
    {
        Control? anchor;
        // Only pointer requests carry a position; keyboard requests take the other branch.
        bool hasPoint = e.TryGetPosition(list, out _);
        if (hasPoint)
        {
            anchor = (e.Source as Avalonia.Visual)?.FindAncestorOfType<ListBoxItem>(true);
            var target = anchor?.DataContext;
            if (target is null) return;
            // Selects the clicked row before items() runs, so the menu is built for that row.
            if (!Equals(list.SelectedItem, target)) list.SelectedItem = target;
        }
        else
        {
            anchor = list.SelectedItem is { } s ? list.ContainerFromItem(s) : null;
            if (anchor is null) return;
        }

        var flyout = new MenuFlyout();
        foreach (var item in items()) flyout.Items.Add(item);

        if (hasPoint) flyout.ShowAt(list, showAtPointer: true);
        else flyout.ShowAt(anchor);

        // Reached only once a menu is shown; early returns leave the event unhandled.
        e.Handled = true;
    }
}
