using System;
using System.Linq;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace Solnolio.UI.Controls;

/// <summary>Keeps a list's scroll position between visits, remembered on its
/// page under the name given by List.</summary>
public static class ListPlaceKeeper
{
    /// <summary>The ListPlaces list this control's position belongs to.</summary>
    public static readonly AttachedProperty<string?> ListProperty =
        AvaloniaProperty.RegisterAttached<Control, string?>("List", typeof(ListPlaceKeeper));

    private static readonly AttachedProperty<Keeper?> KeeperProperty =
        AvaloniaProperty.RegisterAttached<Control, Keeper?>("Keeper", typeof(ListPlaceKeeper));

    private static readonly TimeSpan RememberDelay = TimeSpan.FromMilliseconds(400);

    static ListPlaceKeeper()
    {
        // A control gets its keeper the first time a list name is set on it;
        // the keeper wants the control handed to it at construction.
        ListProperty.Changed.AddClassHandler<Control>((control, e) =>
            {
                // A null name or a second name leaves the existing keeper in place. The keeper
                // reads List on every use, so a renamed list is followed.
                if (e.NewValue is string && control.GetValue(KeeperProperty) == null)
                    control.SetValue(KeeperProperty, new Keeper(control));
            });
    }

    public static void SetList(Control control, string? value) => control.SetValue(ListProperty, value);

    /// <summary>Drop a pending restore: the control stays where it is now and
    /// its own autoscroll comes back.</summary>
    public static void Forget(Control control) => control.GetValue(KeeperProperty)?.Forget();

    /// <remarks>One per control, held on it as an attached property.</remarks>
    private sealed class Keeper
    {
        private readonly Control _control;
        private IListPlaces? _page;
        private Vector? _pending;
        private bool _restorePosted;
        private Vector _seen;
        private Vector _remembered;
        private DispatcherTimer? _timer;

        public Keeper(Control control)
        {
            _control = control;
            control.AttachedToVisualTree += (_, _) => Take();
            control.DetachedFromVisualTree += (_, _) => Flush();
            // A new page takes over: write down the old one's place, then pick up the new one's.
            control.DataContextChanged += (_, _) => { Flush(); Take(); };
            // Bubble is needed because a ListBox's scroller lives in its template, and its events
            // reach the control only by bubbling.
            control.AddHandler(ScrollViewer.ScrollChangedEvent, OnScrollChanged, RoutingStrategies.Direct | RoutingStrategies.Bubble);
            if (control.IsAttachedToVisualTree())
                Take();
        }

        private string? List => _control.GetValue(ListProperty);

        public void Forget()
        {
            _pending = null;
            Resume();
        }

        // -- page ----------------------------------------------------------------

        /// <summary>Pick up the page and remembered position, and prepare to return there.</summary>
        private void Take()
        {
            var page = _control.DataContext as IListPlaces;
            // Same page as before: keep the pending target and remembered offsets rather than
            // resetting them to the saved place.
            if (ReferenceEquals(page, _page) && _page != null)
                return;           // nothing new, nothing to say

            _page = page;
            if (_page is null || List is not { } list)
                return;

            var saved = _page.ListPlace(list);
            // No saved place starts the list at the top-left, 0,0. Seen and remembered match, so
            // Flush writes nothing until the user scrolls.
            _seen = _remembered = new Vector(saved?.ScrollX ?? 0, saved?.ScrollY ?? 0);
            _pending = _seen;

            // With the offset to land at known, a selected row ListBox's
            // bring-selection-into-view would only undo it. Restore does the keeping.
            if (_control is ListBox box)
                box.AutoScrollToSelectedItem = false;

            PostRestore();
        }

        /// <summary>Write down where this page was left. Called when the page goes.</summary>
        private void Flush()
        {
            _timer?.Stop();
            // Nothing is written while a restore is pending, since _seen would still hold the
            // target and not a real scroll. Nothing is written when the offset has not moved since
            // it was last remembered.
            if (_page is not null && List is { } list
                && _pending == null && _seen != _remembered)
            {
                _remembered = _seen;
                _page.RememberScroll(list, _seen.X, _seen.Y);
            }
            // A detach drops the page so the next attach takes it afresh. A DataContext change
            // while attached keeps it, so Take can tell whether the page is new.
            if (!_control.IsAttachedToVisualTree())
                _page = null;
        }

        // -- scroll --------------------------------------------------------------

        private void OnScrollChanged(object? sender, ScrollChangedEventArgs e)
        {
            // Scroll events from nested scrollers arrive here too; only this
            // list's own scroller counts.
            if (e.Source != Scroller())
                return;

            // Scrolling before the restore lands comes from layout or the control itself, not the
            // user. Retry the restore instead of recording that offset.
            if (_pending is not null)
            {
                PostRestore();
                return;
            }
            if (Scroller() is not { } scroller || scroller.Offset == _seen)
                return;
            _seen = scroller.Offset;
            // Written down after a pause, or at once when the control detaches.
            (_timer ??= CreateTimer()).Stop();
            _timer.Start();
        }

        private DispatcherTimer CreateTimer()
        {
            var timer = new DispatcherTimer { Interval = RememberDelay };
            timer.Tick += (_, _) => Flush();
            return timer;
        }

        /// <summary>The scroller this keeper speaks for: the control itself when
        /// it is one, otherwise the one from its own template.</summary>
        private ScrollViewer? Scroller() => _control as ScrollViewer
            ?? _control.GetVisualDescendants().OfType<ScrollViewer>().FirstOrDefault(s => s.TemplatedParent == _control);

        /// <summary>Restore once layout has settled: posted at background
        /// priority, at most once at a time.</summary>
        private void PostRestore()
        {
            // Several scroll events per layout pass would otherwise queue several restores. One
            // posted restore covers them all.
            if (_restorePosted)
                return;
            _restorePosted = true;
            Dispatcher.UIThread.Post(Restore, DispatcherPriority.Background);
        }

        private void Restore()
        {
            // Cleared first so a later scroll event can post again when this attempt returns early
            // with _pending still set.
            _restorePosted = false;
            if (_pending is not { } target
                || Scroller() is not { } scroller || !scroller.IsEffectivelyVisible
                // Nothing to land on yet: wait for items and an extent.
                || _control is ItemsControl { ItemCount: 0 }
                || (scroller.Extent.Width <= 0 && scroller.Extent.Height <= 0))
                return;

            // Cleared before setting Offset, so the ScrollChanged it raises is recorded as seen
            // and not taken for another restore.
            _pending = null;
            // Clamped to the current extent. For example, saved Y 900 with extent 1000 and
            // viewport 300 lands at 700.
            var max = Math.Max(0, scroller.Extent.Width - scroller.Viewport.Width);
            var maxY = Math.Max(0, scroller.Extent.Height - scroller.Viewport.Height);
            scroller.Offset = new Vector(Math.Clamp(target.X, 0, max), Math.Clamp(target.Y, 0, maxY));
            // Remembered equals seen, so the restore itself is not written back as a user scroll.
            _seen = _remembered = scroller.Offset;
            Resume();

            // Then bring the selection into view, unless the restored scroll
            // already shows it.
            if (_control is ListBox { SelectedIndex: >= 0 } box)
                Dispatcher.UIThread.Post(() => BringSelectionIntoView(box, scroller), DispatcherPriority.Background);
        }

        /// <summary>Hand scrolling back to the control, its own autoscroll included.</summary>
        private void Resume()
        {
            if (_control is ListBox box)
                box.AutoScrollToSelectedItem = true;
        }

        private static void BringSelectionIntoView(ListBox listBox, ScrollViewer scroller)
        {
            if (listBox.SelectedIndex < 0)
                return;
            if (listBox.ContainerFromIndex(listBox.SelectedIndex) is { } row
                && row.IsEffectivelyVisible
                && row.TranslatePoint(default, scroller) is { } point
                && point.Y >= 0 && point.Y + row.Bounds.Height <= scroller.Viewport.Height + 0.5)
                return;   // already in view: leave the restored scroll alone
            listBox.ScrollIntoView(listBox.SelectedIndex);
        }
    }
}
