using System;
using System.Windows.Input;

using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;

using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

/// <summary>
/// Inline place field with autocomplete dropdowns.
/// </summary>
public partial class PlaceField : UserControl
{
    private PlaceFieldViewModel? _field;

    public PlaceField()
    {
        InitializeComponent();

        // React to the VM being bound / swapped — always resubscribe,
        // since the same view instance gets reused for different rows
        // when list virtualization is on.
        DataContextChanged += (_, _) =>
        {
            // Unsubscribing from the previous view model first keeps a reused view from reacting
            // to a row it no longer shows.
            if (_field is not null)
                _field.SuggestionTaken -= OnSuggestionTaken;
            // Any DataContext that isn't a PlaceFieldViewModel leaves _field null, and no handler
            // is attached.
            _field = DataContext as PlaceFieldViewModel;
            if (_field is not null)
                _field.SuggestionTaken += OnSuggestionTaken;
        };

        // Dismiss the dropdown when focus leaves the field, but not
        // when focus just moves from the text box into the listbox.
        Input.LostFocus += (_, _) =>
        {
            // Defer: focus changes aren't observable synchronously, and
            // jumping into the popup's list box is a focus move too.
            Dispatcher.UIThread.Post(() =>
            {
                // If focus is anywhere inside this control — the text
                // box or either dropdown — it isn't a full leave, and
                // a click must reach its original target (e.g. the ×).
                bool stillInside =
                    TopLevel.GetTopLevel(this)?.FocusManager?.GetFocusedElement() is Avalonia.Visual focused &&
                    (focused == Input ||
                     (ChoicesPopup.Child?.IsVisualAncestorOf(focused) is true) ||
                     (SuggestionsPopup.Child?.IsVisualAncestorOf(focused) is true));
                // Both flags are cleared, so a stale open popup cannot outlive the field's focus.
                if (!stillInside &&
                    DataContext is PlaceFieldViewModel vm)
                {
                    // IsChoiceOpen is cleared before Leave runs, so Leave sees the choices
                    // dropdown already closed.
                    vm.IsChoiceOpen = false;
                    vm.Leave();
                }
            }, DispatcherPriority.Input);
        };
    }

    /// <summary>
    /// A suggestion was committed as typed text: put the caret at the
    /// end, where continued typing appends a qualifier.
    /// </summary>
    private void OnSuggestionTaken(object? sender, EventArgs e)
    {
        // Focus comes back first because the committed suggestion was clicked in the popup, which
        // took focus away from the text box.
        Input.Focus();
        // Input.Text may be null, and then the caret goes to 0.
        Input.CaretIndex = Input.Text?.Length ?? 0;
    }
}
