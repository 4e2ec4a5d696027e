/*
 * Attached properties that play short fade-in animations with a slide or slight scale on controls.
 * Reveal picks a kind that plays when the control becomes visible or its Trigger changes to a new
 * non-null value, while Appear picks a kind that plays on every Loaded event. Each control has at
 * most one tracked animation: starting another cancels it, and hiding a Reveal control cancels it.
 * Reduced, inherited down the tree, turns all of them off.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Styling;

namespace Solnolio.UI.Controls;

/// <summary>
/// Attached motion for controls whose visual state changes.
/// </summary>
public abstract class Motion
{
    public static readonly AttachedProperty<bool> ReducedProperty =
        AvaloniaProperty.RegisterAttached<Control, bool>(
            "Reduced", typeof(Motion), false, inherits: true);

    public static readonly AttachedProperty<MotionKind> RevealProperty =
        AvaloniaProperty.RegisterAttached<Control, MotionKind>(
            "Reveal", typeof(Motion), MotionKind.None);

    public static readonly AttachedProperty<object?> TriggerProperty =
        AvaloniaProperty.RegisterAttached<Control, object?>(
            "Trigger", typeof(Motion));

    /// <summary>
    /// Plays once when the control enters a visual tree.
    /// </summary>
    public static readonly AttachedProperty<MotionKind> AppearProperty =
        AvaloniaProperty.RegisterAttached<Control, MotionKind>(
            "Appear", typeof(Motion), MotionKind.None);

    /// <summary>
    /// A weak table lets a control be collected while its entry is still present.
    /// </summary>
    private static readonly ConditionalWeakTable<Control, CancellationTokenSource> Running = [];

    static Motion()
    {
        // Only controls with a Reveal kind react: becoming visible plays, becoming hidden cancels.
        Visual.IsVisibleProperty.Changed.AddClassHandler<Control>((control, e) =>
        {
            var kind = GetReveal(control);
            if (kind is not MotionKind.None)
            {
                if (e.NewValue is true)
                {
                    PlayIfReady(control, kind);
                }
                else
                {
                    Stop(control);
                }
            }
        });

        TriggerProperty.Changed.AddClassHandler<Control>((control, e) =>
        {
            // A null value or a repeat of the current value does not replay.
            if (e.NewValue is not null && !Equals(e.OldValue, e.NewValue))
            {
                var kind = GetReveal(control);
                if (kind is not MotionKind.None)
                {
                    PlayIfReady(control, kind);
                }
            }
        });

        AppearProperty.Changed.AddClassHandler<Control>((control, e) =>
        {
            // Always unhooking first keeps repeated changes from adding the handler twice; None
            // leaves no handler.
            control.Loaded -= OnLoaded;
            if (e.NewValue is MotionKind kind and not MotionKind.None)
            {
                control.Loaded += OnLoaded;
            }
        });
    }

    public static bool GetReduced(Control control) =>
        control.GetValue(ReducedProperty);

    public static MotionKind GetReveal(Control control) =>
        control.GetValue(RevealProperty);

    public static void SetReveal(Control control, MotionKind value) =>
        control.SetValue(RevealProperty, value);

    public static void SetTrigger(Control control, object? value) =>
        control.SetValue(TriggerProperty, value);

    public static MotionKind GetAppear(Control control) =>
        control.GetValue(AppearProperty);

    private static void OnLoaded(object? sender, RoutedEventArgs _)
    {
        if (sender is Control control)
        {
            var kind = GetAppear(control);
            if (kind is not MotionKind.None)
            {
                Play(control, kind, "Solnolio.Duration.Fast");
            }
        }
    }

    private static void PlayIfReady(Control control, MotionKind kind)
    {
        // A control that is not yet loaded or is hidden does not play.
        if (control.IsLoaded && control.IsVisible)
        {
            Play(control, kind, "Solnolio.Duration.Normal");
        }
    }

    private static void Stop(Control control)
    {
        if (Running.TryGetValue(control, out var cancel))
        {
            cancel.Cancel();
            _ = Running.Remove(control);
        }
    }

    private static void Play(Control control, MotionKind kind, string durationKey)
    {
        // Returning before Stop means turning Reduced on leaves an already running animation
        // alone.
        if (GetReduced(control))
        {
            return;
        }

        // Stop removes any old entry first; ConditionalWeakTable.Add throws when the key is
        // already present.
        Stop(control);
        var cancel = new CancellationTokenSource();
        Running.Add(control, cancel);
        // Falls back to 180 ms when the resource is missing or is not a TimeSpan.
        var duration = control.TryFindResource(durationKey, out var value)
            && value is TimeSpan supplied
                ? supplied : TimeSpan.FromMilliseconds(180);

        // FillMode None means the animated values are not held once it ends or is cancelled, so
        // the control returns to its own opacity and offsets.
        var animation = new Animation
        {
            Duration = duration,
            Easing = new CubicEaseOut(),
            FillMode = FillMode.None,
            Children =
            {
                Frame(0, kind, start: true),
                Frame(1, kind, start: false),
            },
        };
        // Not awaited; RunAsync does its own cleanup.
        _ = RunAsync(control, animation, cancel);
    }

    private static async Task RunAsync(
        Control control, Animation animation, CancellationTokenSource cancel)
    {
        try
        {
            await animation.RunAsync(control, cancel.Token);
        }
        finally
        {
            // A newer Play may have replaced the entry, so only this run's own source is removed;
            // it is disposed either way.
            if (Running.TryGetValue(control, out var running)
                && ReferenceEquals(running, cancel))
            {
                _ = Running.Remove(control);
            }

            cancel.Dispose();
        }
    }

    private static KeyFrame Frame(double cue, MotionKind kind, bool start)
    {
        // Opacity always goes 0 to 1. Left starts 24 to the left, Right 24 to the right, Up 8
        // below, Down 8 above, Pop at 96% size; any other kind only fades.
        var frame = new KeyFrame { Cue = new Cue(cue) };
        frame.Setters.Add(new Setter(Visual.OpacityProperty, start ? 0.0 : 1.0));
        switch (kind)
        {
            case MotionKind.Left:
                frame.Setters.Add(new Setter(TranslateTransform.XProperty, start ? -24.0 : 0.0));
                break;
            case MotionKind.Right:
                frame.Setters.Add(new Setter(TranslateTransform.XProperty, start ? 24.0 : 0.0));
                break;
            case MotionKind.Up:
                frame.Setters.Add(new Setter(TranslateTransform.YProperty, start ? 8.0 : 0.0));
                break;
            case MotionKind.Down:
                frame.Setters.Add(new Setter(TranslateTransform.YProperty, start ? -8.0 : 0.0));
                break;
            case MotionKind.Pop:
                frame.Setters.Add(new Setter(ScaleTransform.ScaleXProperty, start ? 0.96 : 1.0));
                frame.Setters.Add(new Setter(ScaleTransform.ScaleYProperty, start ? 0.96 : 1.0));
                break;
        }

        return frame;
    }
}
