/*
 * Lights rows and cells whose fact keys are in a shared FactHighlights set, and lets hovered or
 * keyboard-focused controls choose what that set holds. A control with a Key gets a private Target
 * that, while attached, subscribes to the inherited FactHighlights and toggles the fact-highlight
 * class whenever Highlighted changes. A control with Keys gets pointer and focus handlers that
 * pass its keys to that same object's Show, or null to clear it.
 */
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.VisualTree;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Controls;

/// <summary>Ties a row or cell to a fact set, so it can light those facts
/// while the pointer or keyboard focus rests on it.</summary>
public static class FactHighlight
{
    /// <summary>
    /// Inherited, so setting it once on a container reaches every row and cell beneath it.
    /// </summary>
    public static readonly AttachedProperty<FactHighlights?> HighlightsProperty =
        AvaloniaProperty.RegisterAttached<Control, FactHighlights?>("Highlights", typeof(FactHighlight), inherits: true);

    public static readonly AttachedProperty<Guid?> KeyProperty =
        AvaloniaProperty.RegisterAttached<Control, Guid?>("Key", typeof(FactHighlight));

    public static readonly AttachedProperty<IReadOnlyCollection<Guid>?> KeysProperty =
        AvaloniaProperty.RegisterAttached<Control, IReadOnlyCollection<Guid>?>("Keys", typeof(FactHighlight));

    /// <summary>
    /// Holds the Target made on first need, so a control subscribes through at most one.
    /// </summary>
    static readonly AttachedProperty<Target?> TargetProperty =
        AvaloniaProperty.RegisterAttached<Control, Target?>("Target", typeof(FactHighlight));

    /// <summary>
    /// Marks controls whose pointer and focus handlers are wired; Innermost and ShowOuter also
    /// search ancestors for it.
    /// </summary>
    static readonly AttachedProperty<bool> PointingProperty =
        AvaloniaProperty.RegisterAttached<Control, bool>("Pointing", typeof(FactHighlight));

    static FactHighlight()
    {
        KeyProperty.Changed.AddClassHandler<Control>((control, _) => TargetOf(control).Refresh());
        // Only controls that already have a Target refresh; controls without a Key stay untouched.
        HighlightsProperty.Changed.AddClassHandler<Control>(
            (control, _) => control.GetValue(TargetProperty)?.Refresh());
        KeysProperty.Changed.AddClassHandler<Control>((control, _) => Point(control));
    }

    public static FactHighlights? GetHighlights(Control control) =>
        control.GetValue(HighlightsProperty);

    public static Guid? GetKey(Control control) => control.GetValue(KeyProperty);

    public static IReadOnlyCollection<Guid>? GetKeys(Control control) =>
        control.GetValue(KeysProperty);

    static Target TargetOf(Control control)
    {
        Target? target = control.GetValue(TargetProperty);
        if (target is not null)
        {
            return target;
        }

        target = new Target(control);
        control.SetValue(TargetProperty, target);
        return target;
    }

    sealed class Target
    {
        readonly Control _row;
        FactHighlights? _highlights;

        public Target(Control row)
        {
            _row = row;
            row.AttachedToVisualTree += (_, _) => Refresh();
            // Dropping the subscription on detach keeps the shared FactHighlights from holding
            // this target and its row through the event handler.
            row.DetachedFromVisualTree += (_, _) => Follow(null);
        }

        public void Refresh()
        {
            // A row outside any top level follows nothing, which unsubscribes it and clears its
            // class.
            Follow(TopLevel.GetTopLevel(_row) is null ? null : GetHighlights(_row));
        }

        void Follow(FactHighlights? highlights)
        {
            // Resubscribes only when the instance changes, but Show runs either way because the
            // Key may have changed.
            if (highlights != _highlights)
            {
                if (_highlights is not null)
                {
                    _highlights.PropertyChanged -= OnChanged;
                }

                _highlights = highlights;
                if (_highlights is not null)
                {
                    _highlights.PropertyChanged += OnChanged;
                }
            }

            Show();
        }

        void OnChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(FactHighlights.Highlighted))
            {
                Show();
            }
        }

        void Show() => _row.Classes.Set(
            "fact-highlight",
            _highlights is not null
            && GetKey(_row) is { } key
            && _highlights.Highlighted.Contains(key));
    }

    static void Point(Control row)
    {
        // Wiring happens once per control; the handlers read Keys when they fire, so later changes
        // need no rewiring.
        if (row.GetValue(PointingProperty))
        {
            return;
        }

        row.SetValue(PointingProperty, true);
        row.PointerEntered += (_, _) => Show(row);
        row.PointerExited += (_, _) => ShowOuter(row);
        row.GotFocus += (_, e) =>
        {
            // Focus events bubble, so only the innermost pointing row around the source reacts,
            // and only to tab or arrow-key focus.
            if (e.NavigationMethod is NavigationMethod.Tab or NavigationMethod.Directional
                && Innermost(e.Source as Visual) == row)
            {
                Show(row);
            }
        };
        row.LostFocus += (_, e) =>
        {
            if (Innermost(e.Source as Visual) == row)
            {
                GetHighlights(row)?.Show(null);
            }
        };
        row.DetachedFromVisualTree += (_, _) =>
        {
            // A hovered row that leaves the tree clears the highlight itself.
            if (row.IsPointerOver)
            {
                GetHighlights(row)?.Show(null);
            }
        };
    }

    static void Show(Control row) => GetHighlights(row)?.Show(GetKeys(row));

    // Where pointing stops, the row above still stands behind the pointer.
    static void ShowOuter(Control row)
    {
        // GetVisualAncestors skips the row itself; leaving a cell B inside a row A still under the
        // pointer shows A's keys, while leaving into empty space shows null.
        Control? above = row.GetVisualAncestors().OfType<Control>()
            .FirstOrDefault(c => c.GetValue(PointingProperty) && c.IsPointerOver);
        GetHighlights(row)?.Show(above is null ? null : GetKeys(above));
    }

    static Control? Innermost(Visual? source) => source?.GetSelfAndVisualAncestors()
        .OfType<Control>().FirstOrDefault(c => c.GetValue(PointingProperty));
}
