using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.VisualTree;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

/// <summary>
/// Dragging the grip on an ordered child's row across the other rows moves the
/// child to a new place in the order. The indicator shows where it would land,
/// across the whole row. Drags start at the grip - elsewhere on the row it's a
/// button to press.
/// </summary>
public static class ChildReorder
{
    /// <summary>The lists that take part.</summary>
    public static readonly AttachedProperty<bool> IsEnabledProperty =
        AvaloniaProperty.RegisterAttached<ItemsControl, bool>("IsEnabled",
            typeof(ChildReorder));

    private static readonly AttachedProperty<Drag?> StateProperty =
        AvaloniaProperty.RegisterAttached<ItemsControl, Drag?>("State",
            typeof(ChildReorder));

    static ChildReorder()
    {
        IsEnabledProperty.Changed.AddClassHandler<ItemsControl>(OnEnabledChanged);
    }

    public static void SetIsEnabled(ItemsControl list, bool value)
        => list.SetValue(IsEnabledProperty, value);

    private static void OnEnabledChanged(ItemsControl list, AvaloniaPropertyChangedEventArgs e)
    {
        if (e.NewValue is true)
        {
            // Tunnel, and handled events too: the grip is a Button, which handles its own press
            // before bubbling would reach the list.
            list.AddHandler(InputElement.PointerPressedEvent, OnPressed,
                RoutingStrategies.Tunnel, handledEventsToo: true);
            list.AddHandler(InputElement.PointerMovedEvent, OnMoved,
                RoutingStrategies.Bubble, handledEventsToo: true);
            // Bubble, handled or not - the button's tap handler may be what
            // marked the release as handled, and a half-tracked drag would
            // swallow the next click as its "release" if nothing ended it.
            list.AddHandler(InputElement.PointerReleasedEvent, OnReleased,
                RoutingStrategies.Bubble, handledEventsToo: true);
            // Direct covers the list itself holding the capture. Bubble covers a row under it.
            list.AddHandler(InputElement.PointerCaptureLostEvent, OnCaptureLost,
                RoutingStrategies.Direct | RoutingStrategies.Bubble, handledEventsToo: false);
            // Tunnel, so Escape cancels before the focused control can act on it.
            list.AddHandler(InputElement.KeyDownEvent, OnKeyDown,
                RoutingStrategies.Tunnel, handledEventsToo: true);
        }
        else
        {
            // Turning the list off cancels a drag in progress without dropping, so no capture or
            // line is left behind.
            End(list, drop: false);
            list.RemoveHandler(InputElement.PointerPressedEvent, OnPressed);
            list.RemoveHandler(InputElement.PointerMovedEvent, OnMoved);
            list.RemoveHandler(InputElement.PointerReleasedEvent, OnReleased);
            list.RemoveHandler(InputElement.PointerCaptureLostEvent, OnCaptureLost);
            list.RemoveHandler(InputElement.KeyDownEvent, OnKeyDown);
        }
    }

    private static void OnPressed(object? sender, PointerPressedEventArgs e)
    {
        if (sender is not ItemsControl list) return;
        // Clears any drag left over from a press that never saw its release, so each press starts
        // fresh.
        End(list, drop: false);
        if (!e.GetCurrentPoint(list).Properties.IsLeftButtonPressed) return;
        // Only from the grip: the rest of the row keeps its own pointer
        // handling.
        if ((e.Source as Visual)?.FindAncestorOfType<Button>(includeSelf: true) is not
                { } grip || !grip.Classes.Contains("child-grip"))
            return;
        if (grip.DataContext is not IOrderedChildRow { Order: { CanReorder: true } order } row)
            return;
        list.SetValue(StateProperty, new Drag(row.PersonId, order,
            e.GetPosition(list)));
    }

    private static void OnMoved(object? sender, PointerEventArgs e)
    {
        if (sender is not ItemsControl list || list.GetValue(StateProperty) is not { } drag)
            return;
        var at = e.GetPosition(list);
        if (drag.Pointer is null)
        {
            // Wait for a real pull - a press-release on the grip is nothing.
            var delta = at - drag.PressedAt;
            // The pull needs at least 4 pixels on either axis. Until then the press stays a click.
            if (Math.Abs(delta.X) < 4 && Math.Abs(delta.Y) < 4) return;
            drag.Pointer = e.Pointer;
            // Capture keeps moves and the release coming to the list when the pointer leaves the
            // rows or the window.
            e.Pointer.Capture(list);
            list.Cursor = new Cursor(StandardCursorType.DragMove);
            Container(list, drag.Order.Children.ToList().IndexOf(drag.Child))?.Classes.Add("child-dragging");
        }
        ShowDrop(list, drag, at);
    }

    private static void OnReleased(object? sender, PointerReleasedEventArgs e)
    {
        if (sender is ItemsControl list) End(list, drop: true);
    }

    private static void OnCaptureLost(object? sender, PointerCaptureLostEventArgs e)
    {
        // Lost without a release: a window deactivation during the pull, or
        // the capture moving to something else - never treat that as a drop.
        // Untracked presses are left alone: nothing to lose there.
        if (sender is ItemsControl list && list.GetValue(StateProperty) is { } drag
            && drag.Pointer is not null)
            End(list, drop: false);
    }

    private static void OnKeyDown(object? sender, KeyEventArgs e)
    {
        if (sender is not ItemsControl list || e.Key != Key.Escape) return;
        if (list.GetValue(StateProperty) is { Pointer: not null })
        {
            End(list, drop: false);
            e.Handled = true;
        }
    }

    private static void ShowDrop(ItemsControl list, Drag drag, Point at)
    {
        var count = drag.Order.Children.Count;
        // A pointer below every row's middle means the end of the list.
        var index = count;
        for (var i = 0; i < count; i++)
        {
            // Rows without a realized container are skipped and can't be a target.
            if (Container(list, i) is not { } row) continue;
            // The first row whose middle lies below the pointer is where the
            // child goes in front of.
            if (row.TranslatePoint(new Point(0, row.Bounds.Height / 2), list) is { } mid
                && at.Y < mid.Y)
            {
                index = i;
                break;
            }
        }
        // Where the child would end up if dropped now - and nothing at all
        // when that's right where it is.
        drag.Place = index > drag.Order.Children.ToList().IndexOf(drag.Child)
            ? index - 1 : index;
        if (drag.Place == drag.Order.Children.ToList().IndexOf(drag.Child))
        {
            Mark(drag, null, false);
            return;
        }
        // Past the last row the mark sits at its bottom edge, otherwise at the
        // top edge of the row the child would go in front of.
        var below = index == count;
        Mark(drag, Container(list, below ? count - 1 : index), below);
    }

    private static void Mark(Drag drag, Control? row, bool below)
    {
        // The old line goes when the row changes, or when the mark flips between top and bottom
        // edge on the same row.
        if (drag.Marked is { } old && (!ReferenceEquals(old, row) || drag.MarkedBelow != below))
        {
            AdornerLayer.SetAdorner(old, null);
            drag.Marked = null;
        }
        // The same row and edge keep their existing adorner, so moving within one slot doesn't
        // rebuild it.
        if (row is null || ReferenceEquals(drag.Marked, row)) return;
        var line = new Border
        {
            IsHitTestVisible = false,
            VerticalAlignment = below ? VerticalAlignment.Bottom : VerticalAlignment.Top,
        };
        line.Classes.Add("drop-indicator");
        line.Classes.Add("across");
        AdornerLayer.SetAdorner(row, line);
        drag.Marked = row;
        drag.MarkedBelow = below;
    }

    private static void End(ItemsControl list, bool drop)
    {
        if (list.GetValue(StateProperty) is not { } drag) return;
        // State is cleared first. Releasing capture below raises capture-lost, and OnCaptureLost
        // then finds no drag and won't end it a second time.
        list.SetValue(StateProperty, (Drag?)null);
        Mark(drag, null, false);
        foreach (var t in list.GetRealizedContainers().OfType<Control>())
            t.Classes.Remove("child-dragging");
        list.Cursor = null;
        if (drag.Pointer is { } pointer)
        {
            if (ReferenceEquals(pointer.Captured, list))
                pointer.Capture(null);
            // Only a pull past the threshold can drop. A plain press-release on the grip leaves
            // Pointer null and moves nothing.
            if (drop && drag.Place is { } place)
                drag.Order.MoveAsync(drag.Child, place);
        }
    }

    private static Control? Container(ItemsControl list, int index)
        => index >= 0 ? list.ContainerFromIndex(index) : null;

    /// <summary>
    /// Pointer stays null until the pull passes the threshold. Place is the target index among the
    /// children.
    /// </summary>
    private sealed class Drag(Guid child, ChildOrderList order, Point pressedAt)
    {
        public Guid Child { get; } = child;
        public ChildOrderList Order { get; } = order;
        public Point PressedAt { get; } = pressedAt;
        public IPointer? Pointer { get; set; }
        public int? Place { get; set; }
        public Control? Marked { get; set; }
        public bool MarkedBelow { get; set; }
    }
}
