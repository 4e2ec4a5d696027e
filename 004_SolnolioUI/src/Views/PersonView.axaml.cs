/*
 * Lets the user drag section cards on the person page to rearrange them, auto-scrolling the page
 * near its edges and drawing a drop line, alongside small handlers for sizing, the add menu and
 * column resizers. A left press on an arrangeable section grip records a candidate in _pressed.
 * Moving more than 4 pixels calls StartDrag, which captures the pointer, snapshots the cards and
 * starts a 16 ms scroll timer. Each move and each scroll tick calls UpdateDrop, which picks the
 * nearest card and drop side, stores it in _drop and positions DropIndicator. Release commits
 * through EndDrag, while Escape or loss of capture cancels.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Solnolio.UI.Controls;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

/// <summary>The person record page.</summary>
public partial class PersonView : UserControl
{
    /// <summary>
    /// Height in pixels of the band at the top and bottom of PageScroll where a drag starts
    /// auto-scrolling.
    /// </summary>
    private const double EdgeZone = 48;
    /// <summary>
    /// Scroll distance per timer tick when the pointer is at or beyond the outer edge of that band.
    /// </summary>
    private const double MaxScrollStep = 18;

    private void OnOverviewPressed(object? sender, PointerPressedEventArgs e)
    {
        // Cleared first so that a press anywhere other than an arrangeable grip leaves no drag
        // candidate.
        _pressed = null;
        if (!e.GetCurrentPoint(Overview).Properties.IsLeftButtonPressed)
        {
            return;
        }
        // the gesture belongs to the drag handle
        var grip = (e.Source as Visual)?.FindAncestorOfType<Button>(true);
        if (grip is not null && grip.Classes.Contains("section-grip") &&
            grip.DataContext is PersonSectionViewModel section && section.CanArrange)
        {
            _pressed = section;
            _pressedAt = e.GetPosition(Overview);
        }
    }

    private void OnOverviewMoved(object? sender, PointerEventArgs e)
    {
        if (_dragging is null)
        {
            if (_pressed is null)
            {
                return;
            }
            var travelled = e.GetPosition(Overview) - _pressedAt;
            // A 4-pixel dead zone on both axes keeps a plain click on the grip from starting a
            // drag; a travel of (3, -2) is ignored, while (5, 0) starts one.
            if (Math.Abs(travelled.X) < 4 && Math.Abs(travelled.Y) < 4)
            {
                return;
            }
            StartDrag(_pressed, e.Pointer);
        }
        // Kept in PageScroll coordinates because the scroll timer has no pointer event of its own
        // to read.
        _pointerInPage = e.GetPosition(PageScroll);
        UpdateDrop(e.GetPosition(Overview));
    }

    private void OnOverviewReleased(object? sender, PointerReleasedEventArgs e)
    {
        _pressed = null;
        if (_dragging is not null)
        {
            EndDrag(drop: true);
        }
    }

    private void OnKeyDownWhileDragging(object? sender, KeyEventArgs e)
    {
        if (_dragging is not null && e.Key == Key.Escape)
        {
            EndDrag(drop: false);
            e.Handled = true;
        }
    }

    private void StartDrag(PersonSectionViewModel section, IPointer pointer)
    {
        _pressed = null;
        _dragging = section;
        section.IsDragging = true;
        // Snapshot of every overview-section card paired with its section view model; UpdateDrop
        // and FitBeside search only this list until the drag ends.
        _cards = SectionRows.GetVisualDescendants()
            .OfType<ContentControl>()
            .Where(c => c.Classes.Contains("overview-section"))
            .Select(c => (Card: (Control)c, Section: c.DataContext as PersonSectionViewModel))
            .Where(c => c.Section is not null)
            .Select(c => (c.Card, c.Section!))
            .ToList();
        _pointer = pointer;
        // Capture keeps move and release events arriving at Overview even after the pointer leaves
        // it.
        pointer.Capture(Overview);
        Cursor = new Cursor(StandardCursorType.DragMove);
        // Ticks about 60 times a second, each calling ScrollWhileDragging.
        _scroller = new DispatcherTimer(
            TimeSpan.FromMilliseconds(16), DispatcherPriority.Input,
            (_, _) => ScrollWhileDragging());
        _scroller.Start();
    }

    private void EndDrag(bool drop)
    {
        var dragging = _dragging;
        if (dragging is null)
        {
            return;
        }
        // Cleared before releasing capture, so a nested EndDrag, such as one from the capture-lost
        // handler, returns at the guard above.
        _dragging = null;
        // The last valid drop is read before clearing so it can still be applied at the end.
        var target = _drop;
        _drop = null;
        _cards = [];
        _scroller?.Stop();
        _scroller = null;
        dragging.IsDragging = false;
        DropIndicator.IsVisible = false;
        Cursor = null;
        // Capture is released only if Overview still holds it.
        if (_pointer is { } pointer && pointer.Captured == (IInputElement)Overview)
        {
            pointer.Capture(null);
        }
        _pointer = null;
        // The sections are moved only when committing and a valid drop was last found; cancelling
        // keeps the order.
        if (drop && target is { } resolved)
        {
            _person?.MoveSection(dragging.Kind, resolved.Target.Kind, resolved.Drop);
        }
    }

    private void UpdateDrop(Point pointer)
    {
        // Reset first so a position with no valid drop leaves nothing for a release to commit.
        _drop = null;
        if (_dragging is null || _person is null)
        {
            DropIndicator.IsVisible = false;
            return;
        }
        Control? target = null;
        PersonSectionViewModel? targetSection = null;
        var bounds = default(Rect);
        var nearest = double.MaxValue;
        foreach (var (card, section) in _cards)
        {
            if (BoundsInOverview(card) is not { } area)
            {
                continue;
            }
            // Distance from the pointer to the rectangle, zero inside it; for a card spanning X
            // 100 to 300, a pointer at X 350 gives dx 50, and one at X 200 gives 0.
            var dx = Math.Max(0, Math.Max(area.Left - pointer.X, pointer.X - area.Right));
            var dy = Math.Max(0, Math.Max(area.Top - pointer.Y, pointer.Y - area.Bottom));
            var distance = dx * dx + dy * dy;
            // Squared distances compare the same as real ones, and the strict test keeps the
            // earlier card on ties.
            if (distance < nearest)
            {
                nearest = distance;
                target = card;
                targetSection = section;
                bounds = area;
            }
        }
        // Hovering nearest to the dragged card itself shows no indicator.
        if (target is null || targetSection is null || targetSection == _dragging)
        {
            DropIndicator.IsVisible = false;
            return;
        }
        // the middle of a card offers its own row; the edges divide the page
        var across = (pointer.X - bounds.Left) / Math.Max(1, bounds.Width);
        SectionDrop? drop = across < 0.25
            ? SectionDrop.Left : across > 0.75 ? SectionDrop.Right : null;
        // A side drop is kept only if the row can fit the card beside the target and the view
        // model allows it; otherwise the card's upper or lower half decides Above or Below.
        if (drop is { } joined && FitBeside(_dragging, target) &&
            _person.CanMoveSection(_dragging.Kind, targetSection.Kind, joined))
        {
        }
        else
        {
            drop = pointer.Y < bounds.Center.Y ? SectionDrop.Above : SectionDrop.Below;
        }
        // The fallback is checked too; if refused, nothing is shown or stored.
        if (!_person.CanMoveSection(_dragging.Kind, targetSection.Kind, drop.Value))
        {
            DropIndicator.IsVisible = false;
            return;
        }
        _drop = (targetSection, drop.Value);
        ShowIndicator(target, bounds, drop.Value);
    }

    private void ShowIndicator(Control card, Rect bounds, SectionDrop drop)
    {
        var across = drop is SectionDrop.Above or SectionDrop.Below;
        DropIndicator.Classes.Set("across", across);
        DropIndicator.Classes.Set("upright", !across);
        if (across)
        {
            // the whole row of sections, so the line runs above or below all of it
            var row = card.FindAncestorOfType<SectionRowPanel>();
            // Uses the whole row's bounds so the line spans every section in it, falling back to
            // the card's own bounds.
            var group = row is null ? bounds : BoundsInOverview(row) ?? bounds;
            var gap = (SectionRows.ItemsPanelRoot as StackPanel)?.Spacing ?? 0;
            // Clearing the height lets the style for the across class supply the thickness; an
            // unset height reads as NaN and counts as 0.
            DropIndicator.ClearValue(HeightProperty);
            DropIndicator.Width = Overview.Bounds.Width;
            var thickness = double.IsNaN(DropIndicator.Height) ? 0 : DropIndicator.Height;
            // The line is centred in the gap between rows; a row top of 200 with spacing 12 gives
            // y 194, and a thickness of 2 puts the top at 193.
            var y = drop == SectionDrop.Above
                ? group.Top - gap / 2 : group.Bottom + gap / 2;
            Canvas.SetLeft(DropIndicator, 0);
            Canvas.SetTop(DropIndicator, y - thickness / 2);
        }
        else
        {
            // For side drops the gap is the spacing between cards within the row.
            var gap = card.FindAncestorOfType<SectionRowPanel>()?.Spacing ?? 0;
            DropIndicator.ClearValue(WidthProperty);
            DropIndicator.Height = bounds.Height;
            var thickness = double.IsNaN(DropIndicator.Width) ? 0 : DropIndicator.Width;
            var x = drop == SectionDrop.Left
                ? bounds.Left - gap / 2 : bounds.Right + gap / 2;
            Canvas.SetLeft(DropIndicator, x - thickness / 2);
            Canvas.SetTop(DropIndicator, bounds.Top);
        }
        DropIndicator.IsVisible = true;
    }

    private void ScrollWhileDragging()
    {
        if (_dragging is null)
        {
            return;
        }
        var y = _pointerInPage.Y;
        var viewport = PageScroll.Bounds.Height;
        // Signed strength from -1 to 1 by depth into the band; with a 600-pixel viewport, y 24
        // gives -0.5, so a step of -9, and a pointer outside the page is clamped to full speed.
        var push = y < EdgeZone ? -(EdgeZone - y) / EdgeZone
            : y > viewport - EdgeZone ? (y - (viewport - EdgeZone)) / EdgeZone : 0.0;
        if (push == 0)
        {
            return;
        }
        var step = Math.Clamp(push, -1, 1) * MaxScrollStep;
        // Largest valid offset, floored at 0 when the content is shorter than the viewport.
        var ceiling = Math.Max(0, PageScroll.Extent.Height - PageScroll.Viewport.Height);
        var top = Math.Clamp(PageScroll.Offset.Y + step, 0, ceiling);
        // At either limit nothing moves, so the drop is not recomputed.
        if (top == PageScroll.Offset.Y)
        {
            return;
        }
        PageScroll.Offset = PageScroll.Offset.WithY(top);
        // The content moved under a still pointer, so the same page point is mapped into Overview
        // again to refresh the drop.
        if (PageScroll.TranslatePoint(_pointerInPage, Overview) is { } position)
        {
            UpdateDrop(position);
        }
    }

    private bool FitBeside(PersonSectionViewModel dragging, Control targetCard)
    {
        // With no matching entry, FirstOrDefault gives a default tuple whose Card is null, which
        // leads to false below.
        var draggingCard = _cards.FirstOrDefault(c => c.Section == dragging).Card;
        var dragged = draggingCard?.FindAncestorOfType<ContentPresenter>();
        // FitsBeside is given the ContentPresenter ancestors of both cards rather than the cards
        // themselves.
        var target = targetCard.FindAncestorOfType<ContentPresenter>();
        if (dragged is null || target is null)
        {
            return false;
        }
        var row = targetCard.FindAncestorOfType<SectionRowPanel>();
        return row is not null && row.FitsBeside(dragged, target);
    }

    private Rect? BoundsInOverview(Control control)
    {
        // Null when the control's origin cannot be translated into Overview.
        if (control.TranslatePoint(default, Overview) is not { } origin)
        {
            return null;
        }
        return new Rect(origin, control.Bounds.Size);
    }

    private void OnPageSizeChanged(object? sender, SizeChangedEventArgs e) => FitPanels();

    private void OnRecordSizeChanged(object? sender, SizeChangedEventArgs e) => FitRecord();

    private void OnRecordLayoutUpdated(object? sender, EventArgs e) => FitRecord();

    private void OnPageScrollChanged(object? sender, ScrollChangedEventArgs e) => PlaceSidebar();

    private void OnHeaderSizeChanged(object? sender, SizeChangedEventArgs e) => PlaceSidebar();

    /// <summary>An item without a flyout of its own closes the add menu once the click is done.</summary>
    private void OnAddMenuClick(object? sender, RoutedEventArgs e)
    {
        // A button that opens its own flyout keeps the add menu open; posting the hide lets the
        // current click finish first.
        if (e.Source is not Button { Flyout: not null })
        {
            Dispatcher.UIThread.Post(() => AddButton.Flyout?.Hide());
        }
    }

    private void CloseAddMenu() => AddButton.Flyout?.Hide();

    private void OnMenuItemClick(object? sender, RoutedEventArgs e) =>
        Dispatcher.UIThread.Post(() => AddButton.Flyout?.Hide());

    private void HideAddFlyout() => AddButton.Flyout?.Hide();

    private void OnResizerReleased(object? sender, PointerReleasedEventArgs e) => EndResize();

    private void OnResizerCaptureLost(object? sender, PointerCaptureLostEventArgs e) => EndResize();

    // a tap resets the relationships column's width
    private void OnRelationsResizerTapped(object? sender, TappedEventArgs e) => _person?.ResetRelationshipsWidth();

    private void OnPeopleResizerTapped(object? sender, TappedEventArgs e) => _person?.ResetPeopleWidth();

    /// <summary>Losing the pointer capture cancels the drag.</summary>
    private void OnOverviewCaptureLost(object? sender, PointerCaptureLostEventArgs e) => EndDrag(drop: false);

    private void OnScrollTick(object? sender, EventArgs e) => ScrollWhileDragging();
}
