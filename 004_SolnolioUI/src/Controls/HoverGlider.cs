/*
 * Keeps one highlight rectangle for a panel and eases it toward the hover target on animation
 * frames. Pointer moves, pointer exits and arrange passes all funnel into Update. With reduced
 * motion, Update jumps straight to the item under the pointer; otherwise it requests a frame.
 * OnFrame moves the rect and opacity a time-based fraction toward their goals and keeps requesting
 * frames until both settle. Layer draws whatever state the glider currently holds.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;

namespace Solnolio.UI.Controls;

/// <summary>
/// The hover wash of a panel: one brush-colored rounded rectangle that glides toward the
/// pointer's target rather than snapping to the item under it. Driven by its own
/// animation-frame chain, easing toward the target's rect, and drawn by
/// <see cref="Layer"/> behind the panel's children. With reduced motion it snaps to the
/// item under the pointer instead.
/// </summary>
internal sealed class HoverGlider
{
    private readonly Panel _panel;
    private Point? _pointer;
    private Rect _current;
    private double _opacity;
    private TimeSpan? _lastFrame;
    /// <summary>
    /// Prevents more than one queued frame callback; OnFrame clears it first thing.
    /// </summary>
    private bool _frameRequested;

    public HoverGlider(Panel owner)
    {
        _panel = owner;
        Layer = new GlideLayer(this);
    }

    public Control Layer { get; }

    public void PointerMoved(PointerEventArgs e)
    {
        _pointer = e.GetPosition(_panel);
        Update();
    }

    public void PointerExited()
    {
        _pointer = null;
        Update();
    }

    public void Arranged()
    {
        // Item rects may have moved after layout, so a visible or fading wash is re-targeted. An
        // idle wash is left alone.
        if (_pointer is not null || _opacity > 0)
            Update();
    }

    public void Detached()
    {
        _pointer = null;
        _opacity = 0;
        _lastFrame = null;
    }

    public void Render(DrawingContext context)
    {
        if (_opacity <= 0
            || _panel.GetValue(HoverBrushProperty) is not { } brush)
            return;

        var radius = _panel.GetValue(HoverCornerRadiusProperty);
        using (context.PushOpacity(_opacity))
            context.DrawRectangle(brush, null, new RoundedRect(_current, radius));
    }

    private void Update()
    {
        if (Motion.GetReduced(_panel))
        {
            _lastFrame = null;
            var rect = _pointer is { } p ? HoverGlide.Under(Items(), p) : null;
            if (rect is { } under)
                _current = under;
            _opacity = rect is not null ? 1 : 0;
            Layer.InvalidateVisual();
            return;
        }

        RequestFrame();
    }

    private void RequestFrame()
    {
        // No frame is requested while the panel has no TopLevel, for example when it is detached.
        if (_frameRequested || TopLevel.GetTopLevel(_panel) is not { } top)
            return;

        _frameRequested = true;
        top.RequestAnimationFrame(OnFrame);
    }

    private void OnFrame(TimeSpan now)
    {
        _frameRequested = false;
        if (Motion.GetReduced(_panel))
        {
            Update();
            return;
        }

        // Elapsed time is clamped to 0–50 ms so a stall can't jump the animation. The first frame
        // after rest assumes 1/60 s.
        var seconds = _lastFrame is { } last
            ? Math.Clamp((now - last).TotalSeconds, 0, 0.05)
            : 1.0 / 60;
        _lastFrame = now;

        var target = _pointer is { } p ? HoverGlide.Target(Items(), p) : null;
        var target_opacity = target is null ? 0 : 1;
        if (target is { } glide)
        {
            // Glide from _current toward the target's rect. A fade-in starts at the target
            // rather than gliding from where the wash last rested.
            _current = _opacity < 0.02
                ? glide
                : HoverGlide.Lerp(_current, glide, Step(seconds, 0.045));
        }
        _opacity += (target_opacity - _opacity) * Step(seconds, 0.06);

        // The wash has settled once opacity is within 0.01 of its goal and, when there is a
        // target, each rect component is within 0.25. The values then snap exactly, and _lastFrame
        // resets so the next run starts with a default step.
        var settled = Math.Abs(_opacity - target_opacity) < 0.01
            && (target is null || Near(_current, target.Value));
        if (settled)
        {
            _opacity = target_opacity;
            if (target is { } rest)
                _current = rest;
            _lastFrame = null;
        }

        Layer.InvalidateVisual();
        if (!settled)
            RequestFrame();
    }

    private List<Rect> Items()
    {
        // Child Bounds are in the panel's coordinates, which matches GetPosition(_panel).
        var items = new List<Rect>(_panel.Children.Count);
        foreach (var child in _panel.Children)
        {
            if (child.IsVisible)
                items.Add(child.Bounds);
        }

        return items;
    }

    /// <summary>
    /// Converts a time constant into a frame-rate-independent fraction. At 1/60 s, τ 0.045 moves
    /// the rect about 31% of the way per frame, and τ 0.06 moves opacity about 24%.
    /// </summary>
    private static double Step(double seconds, double time) =>
        1 - Math.Exp(-seconds / time);

    private static bool Near(Rect a, Rect b) =>
        Math.Abs(a.X - b.X) < 0.25
        && Math.Abs(a.Y - b.Y) < 0.25
        && Math.Abs(a.Width - b.Width) < 0.25
        && Math.Abs(a.Height - b.Height) < 0.25;

    public static readonly StyledProperty<IBrush?> HoverBrushProperty =
        AvaloniaProperty.Register<Panel, IBrush?>("HoverBrush");

    public static readonly StyledProperty<CornerRadius> HoverCornerRadiusProperty =
        AvaloniaProperty.Register<Panel, CornerRadius>("HoverCornerRadius");

    private sealed class GlideLayer : Control
    {
        private readonly HoverGlider _glider;

        public GlideLayer(HoverGlider glider)
        {
            _glider = glider;
            // Drawn behind the panel's children and skipped by hit testing, so the wash never
            // takes the pointer.
            ZIndex = -1;
            IsHitTestVisible = false;
        }

        public override void Render(DrawingContext context) => _glider.Render(context);
    }
}
