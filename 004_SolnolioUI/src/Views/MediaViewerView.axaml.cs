/*
 * Code-behind for the media viewer that turns pointer and keyboard input into zoom, pan and
 * navigation on its MediaViewerViewModel. It listens to the view model's PropertyChanged and to
 * the scroll viewer's size changes, and recomputes FitZoom from the picture's output size and the
 * viewport. Pointer handlers are attached to ViewerScroll with tunnel routing, so they see events
 * before its children do. Wheel zoom and drag-pan both work by rewriting ViewerScroll.Offset. The
 * pan handlers share _panFrom and _panOffset, which a press sets, moves read and a release or lost
 * capture clears.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

/// <summary>The media viewer: fit-on-open, wheel zoom at the cursor,
/// drag-pan, arrow keys, and the copy action.</summary>
public partial class MediaViewerView : UserControl
{
    /// <summary>
    /// The view model currently subscribed to; it stays null while DataContext is some other type.
    /// </summary>
    private MediaViewerViewModel? _viewer;
    /// <summary>
    /// Pointer position where a pan started; a non-null value means a pan is in progress.
    /// </summary>
    private Point? _panFrom;
    private Vector _panOffset;

    public MediaViewerView()
    {
        InitializeComponent();

        // A new viewport size changes the fit ratio.
        ViewerScroll.SizeChanged += (_, _) => UpdateFit();
        ViewerScroll.AddHandler(PointerWheelChangedEvent, OnWheel, RoutingStrategies.Tunnel);
        ViewerScroll.AddHandler(PointerPressedEvent, OnPanStart, RoutingStrategies.Tunnel);
        ViewerScroll.AddHandler(PointerMovedEvent, OnPanMove, RoutingStrategies.Tunnel);
        ViewerScroll.AddHandler(PointerReleasedEvent, (_, e) => EndPan(e.Pointer), RoutingStrategies.Tunnel);
        ViewerScroll.AddHandler(PointerCaptureLostEvent, (_, _) => _panFrom = null, RoutingStrategies.Tunnel);
        // Registered with handledEventsToo, so OnKey still runs for keys a child already handled
        // and can decide for itself.
        AddHandler(KeyDownEvent, OnKey, RoutingStrategies.Tunnel, true);
        ToolTip.SetTip(CopyButton, Texts.Viewer.CopyTip(ShortcutText.Format(MediaTransfer.CopyKey)));
    }

    private async void OnCopy(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        if (_viewer?.Copies is { } copies && _viewer.CopyItem is { } item)
            await MediaTransfer.CopyAsync(TopLevel.GetTopLevel(this), copies, [item]);
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        // Unsubscribe from the previous view model first, so its changes no longer trigger fits
        // here.
        if (_viewer is not null) _viewer.PropertyChanged -= OnViewerChanged;
        _viewer = DataContext as MediaViewerViewModel;
        if (_viewer is not null)
        {
            _viewer.PropertyChanged += OnViewerChanged;
            UpdateFit();
            // Posted at Input priority so focus is taken after the current layout pass and keys
            // reach OnKey.
            Avalonia.Threading.Dispatcher.UIThread.Post(() => Focus(), Avalonia.Threading.DispatcherPriority.Input);
        }
    }

    private void OnViewerChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName is nameof(MediaViewerViewModel.Picture) or nameof(MediaViewerViewModel.Tile) or nameof(MediaViewerViewModel.ShownDisplay))
            UpdateFit();
        else if (e.PropertyName is nameof(MediaViewerViewModel.IsEditing) && _viewer?.IsEditing == true)
            Avalonia.Threading.Dispatcher.UIThread.Post(() => CropEditor.Focus(), Avalonia.Threading.DispatcherPriority.Input);
        else if (e.PropertyName is nameof(MediaViewerViewModel.IsEditing))
            Avalonia.Threading.Dispatcher.UIThread.Post(() => Focus(), Avalonia.Threading.DispatcherPriority.Input);
    }

    private void UpdateFit()
    {
        if (_viewer is null) return;
        var natural = MediaImage.Natural(_viewer.Picture, _viewer.File);
        if (natural is null) return;
        var original = natural.Value;
        var output = MediaImage.OutputSize(original, _viewer.ShownDisplay, false);
        var viewport = ViewerScroll.Bounds.Size;
        // Skipped when any size is zero, as before the first layout, which would otherwise divide
        // by zero. Example: viewport 800x600 and output 1600x900 give min(0.5, 0.667) = 0.5.
        if (viewport.Width > 0 && viewport.Height > 0 && output.Width > 0 && output.Height > 0)
            _viewer.FitZoom = Math.Min(viewport.Width / output.Width, viewport.Height / output.Height);
    }

    private void OnWheel(object? sender, PointerWheelEventArgs e)
    {
        if (_viewer is null || _viewer.IsEditing || e.Delta.Y == 0) return;
        var cursorInScroll = e.GetPosition(ViewerScroll);
        var oldZoom = _viewer.EffectiveZoom;
        // Keep the image point under the cursor fixed while zooming.
        var worldPoint = (ViewerScroll.Offset + cursorInScroll - ImageOrigin()) / oldZoom;
        // Each wheel notch multiplies zoom by 1.15^Delta.Y: +1 gives 1.15x and -1 gives about
        // 0.87x.
        _viewer.SetZoom(oldZoom * Math.Pow(1.15, e.Delta.Y));
        // Forces layout so the extent and image bounds reflect the new zoom before the offset is
        // set; otherwise the offset is computed from the old layout.
        ViewerScroll.UpdateLayout();
        var newZoom = _viewer.EffectiveZoom;
        // Maps the same image point back to screen space at the new zoom and shifts the offset so
        // it lands under the cursor again.
        ViewerScroll.Offset = worldPoint * newZoom + ImageOrigin() - cursorInScroll;
        e.Handled = true;
    }

    /// <summary>
    /// Image position inside the scroll content, with negative coordinates clamped to zero.
    /// </summary>
    private Vector ImageOrigin() => new(Math.Max(0, ViewerImage.Bounds.X),
                                        Math.Max(0, ViewerImage.Bounds.Y));

    private void OnPanStart(object? sender, PointerPressedEventArgs e)
    {
        // Returns when there is no view model or while editing.
        if (_viewer?.IsEditing != false) return;
        var point = e.GetCurrentPoint(ViewerScroll);
        if (!point.Properties.IsLeftButtonPressed) return;
        var overflow = ViewerScroll.Extent.Width > ViewerScroll.Viewport.Width
                    || ViewerScroll.Extent.Height > ViewerScroll.Viewport.Height;
        // No pan when the content fits inside the viewport on both axes.
        if (!overflow) return;
        _panFrom = e.GetPosition(ViewerScroll);
        _panOffset = ViewerScroll.Offset;
        // Capture keeps move and release events coming when the pointer leaves the viewer.
        e.Pointer.Capture(ViewerScroll);
        ViewerScroll.Cursor = new Cursor(StandardCursorType.SizeAll);
        e.Handled = true;
    }

    private void OnPanMove(object? sender, PointerEventArgs e)
    {
        if (_panFrom is not { } from) return;
        // Offset moves opposite to the drag, so the image follows the pointer.
        ViewerScroll.Offset = _panOffset - (e.GetPosition(ViewerScroll) - from);
        e.Handled = true;
    }

    private void EndPan(IPointer pointer)
    {
        if (_panFrom is null) return;
        _panFrom = null;
        pointer.Capture(null);
        ViewerScroll.Cursor = Cursor.Default;
    }

    private void OnKey(object? sender, KeyEventArgs e)
    {
        // Keys already handled elsewhere are ignored, except Escape.
        if (_viewer is null || !IsEffectivelyVisible || (e.Handled && e.Key != Key.Escape)) return;
        if (_viewer.IsEditing)
        {
            // While editing, Escape cancels the edit and every other key is left alone.
            if (e.Key == Key.Escape)
            {
                _viewer.CancelEditCommand.Execute(null);
                e.Handled = true;
            }
            return;
        }
        if (MediaTransfer.IsCopyKey(e))
        {
            if (_viewer.CopyItem is not null)
            {
                OnCopy(this, e);
                e.Handled = true;
            }
            return;
        }
        var command = e.Key switch
        {
            Key.Escape => _viewer.CloseCommand,
            Key.Left => _viewer.PreviousCommand,
            Key.Right => _viewer.NextCommand,
            Key.Add or Key.OemPlus => _viewer.ZoomInCommand,
            Key.Subtract or Key.OemMinus => _viewer.ZoomOutCommand,
            Key.D0 or Key.NumPad0 => _viewer.FitCommand,
            Key.D1 or Key.NumPad1 => _viewer.ActualSizeCommand,
            _ => null,
        };
        // Only executable commands run and mark the key handled, so other keys keep routing.
        if (command?.CanExecute(null) == true)
        {
            command.Execute(null);
            e.Handled = true;
        }
    }
}
