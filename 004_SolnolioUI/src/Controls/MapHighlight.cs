using System;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.VisualTree;

namespace Solnolio.UI.Controls;

/// <summary>
/// Wires rows to the event map: a map-highlight class set on a row while the
/// map highlights its event, and the row's hover reported to the map. Map is
/// inherited down the tree; EventId names the row's event.
/// </summary>
public static class MapHighlight
{
    public static readonly AttachedProperty<EventMapViewModel?> MapProperty =
        AvaloniaProperty.RegisterAttached<Control, EventMapViewModel?>("Map", typeof(MapHighlight), inherits: true);

    public static readonly AttachedProperty<Guid?> EventIdProperty =
        AvaloniaProperty.RegisterAttached<Control, Guid?>("EventId", typeof(MapHighlight));

    private static readonly AttachedProperty<Tracker?> TrackerProperty =
        AvaloniaProperty.RegisterAttached<Control, Tracker?>("Tracker", typeof(MapHighlight));

    static MapHighlight()
    {
        // Setting an EventId is what gives a row its tracker. Rows without one never listen to a
        // map.
        EventIdProperty.Changed.AddClassHandler<Control>((control, _) => TrackerOf(control).Refresh());
        // Map is inherited, so this fires on many controls. Only those already tracking react, and
        // no tracker is created here.
        MapProperty.Changed.AddClassHandler<Control>((control, _) => control.GetValue(TrackerProperty)?.Refresh());
    }

    public static EventMapViewModel? GetMap(Control control) => control.GetValue(MapProperty);
    public static Guid? GetEventId(Control control) => control.GetValue(EventIdProperty);

    private static Tracker TrackerOf(Control control)
    {
        var tracker = control.GetValue(TrackerProperty);
        if (tracker != null)
            return tracker;
        tracker = new Tracker(control);
        control.SetValue(TrackerProperty, tracker);
        return tracker;
    }

    /// <remarks>One per row, held on it. It follows whatever map the row has
    /// now, so a recycled row needs no rebuilding.</remarks>
    private sealed class Tracker
    {
        private readonly Control _row;
        private EventMapViewModel? _map;

        public Tracker(Control row)
        {
            _row = row;
            row.PointerEntered += OnEntered;
            row.PointerExited += OnExited;
            // Listen to the map only while the row is in a visual tree.
            row.AttachedToVisualTree += (_, _) => Refresh();
            row.DetachedFromVisualTree += (_, _) => Follow(null);
        }

        /// <summary>
        /// A row with no TopLevel is not in a window. It follows no map, so the map holds no
        /// handler for a row that is gone.
        /// </summary>
        public void Refresh()
            => Follow(TopLevel.GetTopLevel(_row) is null ? null : MapHighlight.GetMap(_row));

        private void Follow(EventMapViewModel? map)
        {
            // Re-subscribes only when the map instance changes, so a map is never subscribed
            // twice. Show still runs, because the EventId may have changed.
            if (!ReferenceEquals(map, _map))
            {
                if (_map != null)
                    _map.PropertyChanged -= OnMapChanged;
                _map = map;
                if (_map != null)
                    _map.PropertyChanged += OnMapChanged;
            }
            Show();
        }

        private void OnMapChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(EventMapViewModel.Highlighted))
                Show();
        }

        private void Show() => _row.Classes.Set("map-highlight",
            _map != null && MapHighlight.GetEventId(_row) is { } id && _map.Highlighted.Contains(id));

        private void OnEntered(object? sender, PointerEventArgs e)
        {
            if (_map != null && MapHighlight.GetEventId(_row) is { } id)
                _map.HoverRow(id);
        }

        /// <summary>
        /// Clears the hover with null whatever the row's id, so leaving any row ends the map's
        /// hover.
        /// </summary>
        private void OnExited(object? sender, PointerEventArgs e)
            => _map?.HoverRow(null);
    }
}
