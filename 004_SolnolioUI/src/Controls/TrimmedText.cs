using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;

namespace Solnolio.UI.Controls;

// A TextBlock that carries the full text in its tooltip whenever the string is trimmed to fit
// — a name or topic too long for its label, whether the trim is an ellipsis or a line count.
public static class TrimmedText
{
    public static readonly AttachedProperty<bool> ShowsFullProperty =
        AvaloniaProperty.RegisterAttached<TextBlock, bool>("ShowsFull", typeof(TrimmedText));

    static TrimmedText()
    {
        ShowsFullProperty.Changed.AddClassHandler<TextBlock>(OnShowsFullChanged);
    }

    public static void SetShowsFull(TextBlock element, bool value) => element.SetValue(ShowsFullProperty, value);

    private static void OnShowsFullChanged(TextBlock text, AvaloniaPropertyChangedEventArgs e)
    {
        if (e.NewValue is true)
        {
            // Subscribed only while the property is true; the else branch unhooks both handlers,
            // so turning it off and on again does not call Update twice.
            text.SizeChanged += OnSizeChanged;
            text.PropertyChanged += OnTextChanged;
            Update(text);
        }
        else
        {
            text.SizeChanged -= OnSizeChanged;
            text.PropertyChanged -= OnTextChanged;
            // Cleared on switch-off, else a tooltip set while trimmed would stay.
            ToolTip.SetTip(text, null);
        }
    }

    private static void OnSizeChanged(object? sender, SizeChangedEventArgs e) => Update((TextBlock)sender!);

    // Text changed: read the layout once it has settled, else the old size decides.
    private static void OnTextChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
    {
        if (e.Property != TextBlock.TextProperty) return;
        if (sender is TextBlock text) Dispatcher.UIThread.Post(() => Update(text), DispatcherPriority.Background);
    }

    private static void Update(TextBlock text)
    {
        // Any collapsed line counts, so both an ellipsis and a line limit show the full text.
        var trimmed = text.TextLayout.TextLines.Any(line => line.HasCollapsed);
        ToolTip.SetTip(text, trimmed ? text.Text : null);
    }
}
