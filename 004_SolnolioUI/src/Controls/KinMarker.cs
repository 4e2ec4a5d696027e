using System;
using Solnolio.Graph;
using Solnolio.UI.Services;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;

namespace Solnolio.UI.Controls;

/// <summary>
/// Draws a person's kinship marks beside their name, when the marks are on and the person has any.
///
/// Each mark stands side by side: the lines first, the blood mark after them. A couple is marked from
/// PersonId and SecondPersonId together; a lone person from PersonId alone. The marks' description is
/// the marker's tooltip and its help text for screen readers.
/// </summary>
public sealed class KinMarker : Control {
  /// <summary>
  /// Inherited, so the marks can be set once on a container and reach every marker beneath it.
  /// </summary>
  public static readonly AttachedProperty<HomeMarks?> MarksProperty =
    AvaloniaProperty.RegisterAttached<KinMarker, Control, HomeMarks?>("Marks", null, inherits: true);

  public static readonly StyledProperty<Guid?> PersonIdProperty =
    AvaloniaProperty.Register<KinMarker, Guid?>(nameof(PersonId));

  public static readonly StyledProperty<Guid?> SecondPersonIdProperty =
    AvaloniaProperty.Register<KinMarker, Guid?>(nameof(SecondPersonId));

  /// <summary>
  /// Whether an empty marker reports no width instead of the width reserved for kin marks. Without it, the marker
  /// keeps the width of every mark the settings could draw, so rows line up whether or not the person has them.
  /// </summary>
  public static readonly StyledProperty<bool> CollapsesWhenEmptyProperty =
    AvaloniaProperty.Register<KinMarker, bool>(nameof(CollapsesWhenEmpty));

  static KinMarker() {
    AffectsMeasure<KinMarker>(MarksProperty, PersonIdProperty, SecondPersonIdProperty, CollapsesWhenEmptyProperty);
    // CollapsesWhenEmpty only changes the width, so it affects measure and not render.
    AffectsRender<KinMarker>(MarksProperty, PersonIdProperty, SecondPersonIdProperty);
  }

  public KinMarker() => VerticalAlignment = VerticalAlignment.Center;

  public Guid? PersonId => GetValue(PersonIdProperty);
  public Guid? SecondPersonId => GetValue(SecondPersonIdProperty);

  public bool CollapsesWhenEmpty {
    get => GetValue(CollapsesWhenEmptyProperty);
    set => SetValue(CollapsesWhenEmptyProperty, value);
  }

  private HomeMarks? Marks => GetValue(MarksProperty);

  protected override Size MeasureOverride(Size availableSize) {
    var marks = Marks;
    // With marks off or absent the marker takes no space at all, whatever CollapsesWhenEmpty says.
    var width = marks is null || !marks.IsOn
      ? 0
      : CollapsesWhenEmpty
        ? KinMarkPainter.DrawnWidth(marks, CurrentMark(), KinMarkPainter.Diamond)
        : KinMarkPainter.Width(marks, KinMarkPainter.Diamond);
    // The 6 adds a margin beyond the marks; the height is always one diamond. Two marks of 9 with
    // a gap of 3 give 21, so a 27 by 9 box.
    return width <= 0 ? new Size() : new Size(width + 6, KinMarkPainter.Diamond);
  }

  protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
    base.OnPropertyChanged(change);
    // The tooltip and help text follow the same three inputs that choose the mark, so they are
    // refreshed together.
    if (change.Property == MarksProperty || change.Property == PersonIdProperty || change.Property == SecondPersonIdProperty) {
      var mark = CurrentMark();
      var tip = Marks?.Describe(mark);
      ToolTip.SetTip(this, tip);
      AutomationProperties.SetHelpText(this, tip);
    }
  }

  public override void Render(DrawingContext context) {
    var marks = Marks;
    if (marks is null || !marks.IsOn) return;
    var mark = CurrentMark();
    KinMarkPainter.Draw(
      context,
      new Point(0, (Bounds.Height - KinMarkPainter.Diamond) / 2),
      KinMarkPainter.Diamond,
      mark,
      marks,
      brushKey => Brush(brushKey)
    );
  }

  private HomeMark CurrentMark() {
    var marks = Marks;
    if (marks is null) return HomeMark.None;
    // A second id makes this a couple, marked together; the result is dereferenced as never null.
    if (SecondPersonId is not null) return marks.OfFamily(PersonId, SecondPersonId)!;
    // Without a PersonId there is nothing to mark, and None draws nothing.
    return PersonId is { } id ? marks.Of(id) : HomeMark.None;
  }

  private IBrush? Brush(string key) {
    // A missing key or a resource that isn't a brush gives null, and the painter then leaves out
    // whatever needed it.
    return this.TryFindResource(key, ActualThemeVariant, out var resource) && resource is IBrush brush ? brush : null;
  }
}
