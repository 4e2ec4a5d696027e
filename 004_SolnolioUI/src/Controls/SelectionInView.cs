using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using System;
using System.Linq;

namespace Solnolio.UI.Controls;

/// <summary>
/// Keeps the selected row of a <see cref="ListBox"/> in view, and brings a requested row
/// into view, optionally giving it keyboard focus.
/// </summary>
/// <remarks>
/// A request is handled in steps posted at background priority, after the current layout
/// pass. While the list is not laid out, a step waits for <c>LayoutUpdated</c>. A row whose
/// container is not realised is approached by scrolling towards an estimate of its position,
/// for at most four steps, before <c>ScrollIntoView</c> is called. At most one chain of steps
/// runs per list.
/// </remarks>
public static class SelectionInView
{
    /// <summary>
    /// While true, the list's SelectionChanged and AttachedToVisualTree events drive this class;
    /// setting false unhooks them and hands scrolling back to the list.
    /// </summary>
    public static readonly AttachedProperty<bool> IsEnabledProperty =
        AvaloniaProperty.RegisterAttached<ListBox, bool>("IsEnabled", typeof(SelectionInView));

    /// <summary>
    /// True while a chain of steps is queued or waiting for layout. Schedule and AskForRow start a
    /// chain only when it is false, so each list has at most one chain.
    /// </summary>
    private static readonly AttachedProperty<bool> IsPendingProperty =
        AvaloniaProperty.RegisterAttached<ListBox, bool>("IsPending", typeof(SelectionInView));

    /// <summary>
    /// -1 means no explicit request, and the chain then follows the selected row. It is reset to -1
    /// whenever a chain ends.
    /// </summary>
    private static readonly AttachedProperty<int> RowIndexProperty =
        AvaloniaProperty.RegisterAttached<ListBox, int>("RowIndex", typeof(SelectionInView), defaultValue: -1);

    private static readonly AttachedProperty<bool> FocusesRowProperty =
        AvaloniaProperty.RegisterAttached<ListBox, bool>("FocusesRow", typeof(SelectionInView));

    static SelectionInView()
    {
        IsEnabledProperty.Changed.AddClassHandler<ListBox>((list, e) =>
        {
            if (e.NewValue is true)
            {
                // Scrolling belongs to this class while enabled; the built-in auto-scroll
                // would fight every request it makes.
                list.AutoScrollToSelectedItem = false;
                list.SelectionChanged += OnSelectionChanged;
                list.AttachedToVisualTree += OnAttached;
                Schedule(list);
            }
            else
            {
                list.SelectionChanged -= OnSelectionChanged;
                list.AttachedToVisualTree -= OnAttached;
                // Removing this stops a step that is waiting for layout from resuming after the
                // list is disabled.
                list.LayoutUpdated -= OnLayoutUpdated;
                list.AutoScrollToSelectedItem = true;
            }
        });
    }

    /// <summary>Turns keeping the selected row in view on or off.</summary>
    public static void SetIsEnabled(ListBox list, bool value) => list.SetValue(IsEnabledProperty, value);

    /// <summary>
    /// Scrolls the row into view and gives it keyboard focus.
    /// </summary>
    public static void FocusRow(ListBox list, int index) => AskForRow(list, index, focus: true);

    /// <summary>
    /// Scrolls the row into view without taking focus.
    /// </summary>
    public static void ShowRow(ListBox list, int index) => AskForRow(list, index, focus: false);

    private static void AskForRow(ListBox list, int index, bool focus)
    {
        // Out-of-range indexes are ignored, so on an empty list every request is dropped.
        if (index < 0 || index >= list.ItemCount)
        {
            return;
        }

        // A chain already running reads the stored index when it steps, so the latest
        // request wins.
        list.SetValue(RowIndexProperty, index);
        list.SetValue(FocusesRowProperty, focus);

        if (!list.GetValue(IsPendingProperty))
        {
            list.SetValue(IsPendingProperty, true);

            Next(list, 0);
        }
    }

    private static void OnSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        if (sender is ListBox list)
        {
            Schedule(list);
        }
    }

    private static void OnAttached(object? sender, VisualTreeAttachmentEventArgs e)
    {
        if (sender is ListBox list)
        {
            // Drop any wait left over from before the list was detached and start afresh.
            list.LayoutUpdated -= OnLayoutUpdated;
            list.SetValue(IsPendingProperty, false);

            Schedule(list);
        }
    }

    /// <summary>
    /// Starts a chain of steps for the selected row unless one is already running; at most
    /// one runs per list.
    /// </summary>
    private static void Schedule(ListBox list)
    {
        if (list.SelectedIndex < 0 || list.GetValue(IsPendingProperty))
        {
            return;
        }

        list.SetValue(IsPendingProperty, true);

        Next(list, 0);
    }

    /// <summary>
    /// Runs a step at <see cref="DispatcherPriority.Background"/>, after the current layout
    /// pass has finished.
    /// </summary>
    private static void Next(ListBox list, int step) =>
        Dispatcher.UIThread.Post(() => Step(list, step), DispatcherPriority.Background);

    private static void Step(ListBox list, int step)
    {
        // A detached list cannot scroll. Clearing the flag lets OnAttached or a later request
        // start a new chain.
        if (!list.IsAttachedToVisualTree())
        {
            list.SetValue(IsPendingProperty, false);

            return;
        }

        // Not laid out yet: wait for the next layout pass and step again from there.
        if (!IsLaidOut(list))
        {
            list.LayoutUpdated += OnLayoutUpdated;
            return;
        }

        int requested = list.GetValue(RowIndexProperty);
        // A stored request that is now out of range, for example because items were removed, falls
        // back to the selected row.
        int index = requested >= 0 && requested < list.ItemCount ? requested : list.SelectedIndex;

        if (index < 0)
        {
            list.SetValue(IsPendingProperty, false);
            list.SetValue(RowIndexProperty, -1);

            return;
        }

        // An unmaterialised container is the one thing ScrollIntoView cannot manufacture.
        if (list.ContainerFromIndex(index) == null && step < 4 && MoveTowards(list, index))
        {
            // Steps 0 to 3 may each move the offset. At step 4 the chain falls through to
            // ScrollIntoView whether or not the row is realised.
            Next(list, step + 1);
            return;
        }

        // Both values are cleared before scrolling, so the next request or selection change starts
        // a fresh chain.
        list.SetValue(IsPendingProperty, false);
        list.SetValue(RowIndexProperty, -1);

        list.ScrollIntoView(index);

        // Only an explicit request that asked for focus moves it to the row.
        if (requested == index && list.GetValue(FocusesRowProperty) && list.ContainerFromIndex(index) is { } container)
        {
            container.Focus(NavigationMethod.Pointer);
        }
    }

    /// <summary>
    /// Scrolls towards <paramref name="index"/> by estimating its position from the realised
    /// containers, centring it in the viewport. Returns false when there is no scroller, no
    /// realised container to go by, or the offset is already there.
    /// </summary>
    private static bool MoveTowards(ListBox list, int index)
    {
        if (list.Scroll is not ScrollViewer scroll)
        {
            return false;
        }

        // Only containers that map to an item and have a height take part in the estimate.
        var realised = list.GetRealizedContainers()
            .Select(c => (Index: list.IndexFromContainer(c), c.Bounds))
            .Where(c => c.Index >= 0 && c.Bounds.Height > 0)
            .ToList();

        if (realised.Count == 0)
        {
            return false;
        }

        double row = realised.Average(c => c.Bounds.Height);
        var nearest = realised.MinBy(c => Math.Abs(c.Index - index));
        // Suppose the nearest realised row is index 10 at top 200, rows are 20 high, the target is
        // 30 and the viewport is 100. Then 200 + 20*20 + 10 - 50 = 560, which centres row 30.
        double top = nearest.Bounds.Top + (index - nearest.Index) * row + row / 2 - scroll.Viewport.Height / 2;

        // This is the largest valid offset, and it is 0 when the content is shorter than the
        // viewport. Clamping keeps the estimate scrollable.
        double max = Math.Max(0, scroll.Extent.Height - scroll.Viewport.Height);
        top = Math.Clamp(top, 0, max);

        // Already there to within a pixel.
        if (Math.Abs(top - scroll.Offset.Y) < 1)
        {
            return false;
        }

        scroll.Offset = new Avalonia.Vector(scroll.Offset.X, top);
        return true;
    }

    private static void OnLayoutUpdated(object? sender, EventArgs e)
    {
        // Detachment also ends the wait, so that Step runs and clears the pending flag.
        if (sender is ListBox list && (IsLaidOut(list) || !list.IsAttachedToVisualTree()))
        {
            list.LayoutUpdated -= OnLayoutUpdated;

            Step(list, 0);
        }
    }

    /// <summary>
    /// A hidden, unarranged or zero-height list has no usable container positions yet.
    /// </summary>
    private static bool IsLaidOut(ListBox list) =>
        list.IsEffectivelyVisible && list.IsArrangeValid && list.Bounds.Height > 0;
}
