using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;

namespace Solnolio.UI.Controls;

/// <summary>
/// Opens a person in a new workspace tab from anything that opens them in place: a middle click, or a
/// click with Ctrl (Cmd on macOS) held, on a control carrying <see cref="PersonProperty"/>. The tab is
/// opened by the pane the control sits in.
/// </summary>
public static class OpenInNewTab
{
    public static readonly AttachedProperty<Guid?> PersonProperty =
        AvaloniaProperty.RegisterAttached<Control, Guid?>("Person", typeof(OpenInNewTab));

    static OpenInNewTab()
    {
        PersonProperty.Changed.AddClassHandler<Control>((control, change) =>
        {
            // Tunnelling, so the press is taken before a button turns it into its own click.
            control.RemoveHandler(InputElement.PointerPressedEvent, OnPressed);
            if (change.NewValue is Guid) control.AddHandler(InputElement.PointerPressedEvent, OnPressed, RoutingStrategies.Tunnel);
        });
    }

    public static Guid? GetPerson(Control control) => control.GetValue(PersonProperty);
    public static void SetPerson(Control control, Guid? value) => control.SetValue(PersonProperty, value);

    private static void OnPressed(object? sender, PointerPressedEventArgs e)
    {
        if (sender is not Control control || GetPerson(control) is not { } person) return;
        var point = e.GetCurrentPoint(control).Properties;
        var command = e.KeyModifiers.HasFlag(KeyModifiers.Control) || e.KeyModifiers.HasFlag(KeyModifiers.Meta);
        if (!point.IsMiddleButtonPressed && !(point.IsLeftButtonPressed && command)) return;
        var pane = control.GetSelfAndVisualAncestors().OfType<Control>().Select(c => c.DataContext).OfType<PaneViewModel>().FirstOrDefault();
        if (pane is not null && pane.OpenInNewTab(person)) e.Handled = true;
    }
}
