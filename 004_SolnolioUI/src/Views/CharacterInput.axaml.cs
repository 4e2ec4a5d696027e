/*
 * Text boxes that inherit this control through Host have their key, text, focus, pointer and
 * context-menu events routed to it by static class handlers. A special-characters shortcut opens a
 * strip popup at the caret, which cycles alternatives through the view model's Begin, Step, Accept
 * and Cancel. The insert-character shortcut, a selection, or a refused Begin opens a searchable
 * panel popup instead. The panel inserts at a selection range saved when it opened. Every edit
 * goes through Apply. A non-null _stripTarget marks an open strip, and _panelTarget marks the
 * panel's editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace Solnolio.UI.Views;

/// <summary>
/// Global insertion of special-character strips and the per-language
/// shortcut panel, attached non-invasively to text boxes via attached
/// properties and routed input events.
/// </summary>
public partial class CharacterInput : UserControl
{
    /// <summary>
    /// Because the property inherits, setting Host once on an ancestor lets every descendant text
    /// box find this control through GetHost.
    /// </summary>
    public static readonly AttachedProperty<CharacterInput?> HostProperty =
        AvaloniaProperty.RegisterAttached<CharacterInput, Control, CharacterInput?>("Host", inherits: true);

    public static CharacterInput? GetHost(Control control) => control.GetValue(HostProperty);
    public static void SetHost(Control control, CharacterInput? host) => control.SetValue(HostProperty, host);

    /// <summary>
    /// Set when a strip starts and cleared only by CloseStrip, so it doubles as the "strip is open"
    /// flag for EndStrip and the focus handlers.
    /// </summary>
    private TextBox? _stripTarget;
    private TextBox? _panelTarget;
    /// <summary>
    /// The panel's saved range, normalised so start is at most end. After each insert both move
    /// past the inserted text, so repeated clicks append in order.
    /// </summary>
    private int _panelStart, _panelEnd;
    /// <summary>
    /// Set by a digit pick so the TextInput of the same key press is dropped, and reset at every
    /// key down.
    /// </summary>
    private bool _swallowTextInput;
    private readonly KeyBinding _escapeBinding;
    private readonly KeyBinding _enterBinding;

    public CharacterInput()
    {
        InitializeComponent();
        // Inserted at index 0 of the strip target's KeyBindings while a strip is open, and removed
        // again in CloseStrip.
        _escapeBinding = new KeyBinding { Gesture = new KeyGesture(Key.Escape), Command = new CommunityToolkit.Mvvm.Input.RelayCommand(CancelStrip) };
        _enterBinding = new KeyBinding { Gesture = new KeyGesture(Key.Enter), Command = new CommunityToolkit.Mvvm.Input.RelayCommand(() => EndStrip(null)) };
    }

    private CharacterInputViewModel? ViewModel => DataContext as CharacterInputViewModel;

    static CharacterInput()
    {
        // Registered once for every TextBox. Tunnel lets these handlers see keys and text before
        // the box inserts them. HostOf returns null for boxes without a host, read-only or
        // password boxes, and the panel's own filter, so those boxes are ignored.
        InputElement.KeyDownEvent.AddClassHandler<TextBox>((box, e) => HostOf(box)?.OnTextBoxKeyDown(box, e), RoutingStrategies.Tunnel);
        InputElement.TextInputEvent.AddClassHandler<TextBox>((box, e) => HostOf(box)?.OnTextBoxTextInput(e), RoutingStrategies.Tunnel);
        InputElement.LostFocusEvent.AddClassHandler<TextBox>((box, _) => HostOf(box)?.OnTextBoxLostFocus(box));
        // handledEventsToo lets a press inside the strip's editor accept the strip even if the box
        // already handled the press.
        InputElement.PointerPressedEvent.AddClassHandler<TextBox>((box, _) => HostOf(box)?.EndStrip(box), RoutingStrategies.Tunnel, handledEventsToo: true);
        InputElement.ContextRequestedEvent.AddClassHandler<TextBox>((box, _) => HostOf(box)?.AddMenuItem(box), RoutingStrategies.Tunnel);
    }

    private static CharacterInput? HostOf(TextBox box) =>
        GetHost(box) is { } host && !box.IsReadOnly && box.PasswordChar == '\0'
        && !ReferenceEquals(box, host.Filter)
            ? host : null;

    private void OnTextBoxKeyDown(TextBox box, KeyEventArgs e)
    {
        _swallowTextInput = false;
        if (ViewModel is not { } vm) return;
        if (vm.IsStripOpen && ReferenceEquals(_stripTarget, box))
        {
            OnStripKey(box, vm, e);
            return;
        }

        // Insert-character always opens the panel. Special-characters starts a strip unless text
        // is selected or Begin yields no edit.
        bool insert = vm.Shortcuts.Matches("insert-character", e);
        if (!insert && !vm.Shortcuts.Matches("special-characters", e)) return;
        e.Handled = true;
        // Accepts a strip still open in any box before a new strip or the panel starts.
        EndStrip();
        if (insert || box.SelectionStart != box.SelectionEnd) { OpenPanel(box); return; }
        if (vm.Begin(box.Text, box.CaretIndex) is not { } edit) { OpenPanel(box); return; }

        _stripTarget = box;
        Strip.PlacementTarget = box;
        // Anchors the popup at the edit's start position rather than at the box.
        Strip.PlacementRect = CaretRect(box, edit.Start);
        Apply(box, edit);
        ((InputElement)box).KeyBindings.Insert(0, _escapeBinding);
        ((InputElement)box).KeyBindings.Insert(0, _enterBinding);
        // If the editor leaves the visual tree, the strip is accepted and its bindings are
        // released.
        box.DetachedFromVisualTree += OnStripTargetDetached;
        Strip.IsOpen = true;
    }

    private void CancelStrip()
    {
        if (_stripTarget is { } box && ViewModel is { } vm)
        { Apply(box, vm.Cancel()); }
        CloseStrip();
    }

    private void OnStripKey(TextBox box, CharacterInputViewModel vm, KeyEventArgs e)
    {
        // Special-characters steps forward (+1) and insert-character steps back (-1), so both
        // shortcuts cycle while the strip is open.
        int special = vm.Shortcuts.Matches("special-characters", e) ? 1
            : vm.Shortcuts.Matches("insert-character", e) ? -1 : 0;
        if (special != 0) { Apply(box, vm.Step(special)); e.Handled = true; return; }

        switch (e.Key)
        {
            case Key.Escape: CancelStrip(); e.Handled = true; return;
            case Key.Enter: EndStrip(box); e.Handled = true; return;
            case Key.LWin or Key.RWin or Key.LeftShift or Key.RightShift or
                 Key.LeftCtrl or Key.RightCtrl or Key.LeftAlt or Key.RightAlt:
                return;           // bare modifiers leave the strip open
        }

        // Digits 1 to 9 from KeySymbol pick an entry by number. For example, pressing 3 calls
        // PickNumber(3). A null result falls through to accept-and-pass-through.
        if (e.KeySymbol is { Length: 1 } symbol && symbol[0] is >= '1' and <= '9'
            && vm.PickNumber(symbol[0] - '0') is { } picked)
        {
            Apply(box, picked);
            vm.Accept();          // keep the choice and finish
            CloseStrip();
            e.Handled = true;
            _swallowTextInput = true;
            return;
        }

        // The key is not marked handled, so after accepting, a typed letter still reaches the box
        // and follows the chosen character.
        vm.Accept();              // anything else accepts and passes through
        CloseStrip();
    }

    // Swallows the text input of the digit that picked a strip entry.
    private void OnTextBoxTextInput(TextInputEventArgs e)
    {
        if (_swallowTextInput) { _swallowTextInput = false; e.Handled = true; }
    }

    // The editor accepts its strip on blur — deferred, so focus that comes
    // straight back to the editor keeps the strip open.
    private void OnTextBoxLostFocus(TextBox box)
    {
        if (!ReferenceEquals(_stripTarget, box)) return;
        // Posted so it runs after focus settles. If focus came back to the box, IsFocused is true
        // and the strip stays open.
        Dispatcher.UIThread.Post(() =>
        {
            if (ReferenceEquals(_stripTarget, box) && !box.IsFocused) EndStrip(box);
        });
    }

    /// <summary>Accepts and closes the open strip (focus left the editor,
    /// the editor was clicked or detached). No-op when no strip is open.</summary>
    private void EndStrip(TextBox? box = null)
    {
        // A null box ends any open strip. A given box ends the strip only if it is the strip's
        // target.
        if (_stripTarget is null || (box is not null && !ReferenceEquals(box, _stripTarget))) return;
        ViewModel?.Accept();
        CloseStrip();
    }

    private void OnStripTargetDetached(object? sender, VisualTreeAttachmentEventArgs e)
        => EndStrip(sender as TextBox);

    private void CloseStrip()
    {
        // Removes exactly what OnTextBoxKeyDown added, so the box keeps no leftover bindings or
        // handler.
        if (_stripTarget is { } target)
        {
            ((InputElement)target).KeyBindings.Remove(_escapeBinding);
            ((InputElement)target).KeyBindings.Remove(_enterBinding);
            target.DetachedFromVisualTree -= OnStripTargetDetached;
        }
        _stripTarget = null;
        Strip.IsOpen = false;
    }

    private void OnStripItemPressed(object? sender, PointerPressedEventArgs e)
    {
        // A pointer press on a strip entry picks it directly, accepts, and closes the strip.
        if (sender is not Control { DataContext: CharacterStripItem item } || _stripTarget is not { } target || ViewModel is not { } vm)
            return;
        e.Handled = true;
        Apply(target, vm.Pick(item));
        vm.Accept();
        CloseStrip();
        // Returns focus to the editor after the press landed in the popup.
        target.Focus();
    }

    private void OpenPanel(TextBox box)
    {
        if (ViewModel is not { } vm) return;
        _panelTarget = box;
        // A backward selection has SelectionStart greater than SelectionEnd. For example, start 8
        // and end 3 saves the range 3..8.
        _panelStart = Math.Min(box.SelectionStart, box.SelectionEnd);
        _panelEnd = Math.Max(box.SelectionStart, box.SelectionEnd);
        PanelPopup.PlacementTarget = box;
        PanelPopup.PlacementRect = CaretRect(box, _panelStart);
        vm.OpenPanel();
        // Loaded priority defers until the panel content exists, so the scroll reset and filter
        // focus find their targets.
        Dispatcher.UIThread.Post(() =>
        {
            Groups.GetVisualDescendants().OfType<ScrollViewer>().FirstOrDefault()?.ScrollToHome();
            Filter.Focus();
        }, DispatcherPriority.Loaded);
    }

    private void AddMenuItem(TextBox box)
    {
        if (box.ContextFlyout is not MenuFlyout menu) return;
        // Only the first key gesture of insert-character is shown in the menu.
        var gesture = ViewModel?.Shortcuts.KeysOf("insert-character") is { Count: >= 1 } keys ? keys[0] : null;
        // The tagged item is reused on later openings and only its gesture is refreshed, so the
        // menu never gains duplicates.
        var item = menu.Items.OfType<MenuItem>().FirstOrDefault(item => Equals(item.Tag, "solnolio-insert-character"));
        if (item is not null) { item.InputGesture = gesture; return; }
        item = new MenuItem { Header = Texts.Characters.InsertCharacter, InputGesture = gesture, Tag = "solnolio-insert-character" };
        item.Click += (_, _) =>
        {
            if (menu.Target is not TextBox target) return;
            // Deferred to a later dispatcher turn. HostOf rechecks the menu's current target
            // before the panel opens.
            Dispatcher.UIThread.Post(() => HostOf(target)?.OpenPanel(target));
        };
        menu.Items.Add(item);
    }

    // --- per-language shortcut panel ---

    private void OnCharacterClicked(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        if (sender is Control { DataContext: CharacterPanelItem item }) Insert(item);
    }

    private void Insert(CharacterPanelItem item)
    {
        if (_panelTarget is not { } box || ViewModel is not { } vm) return;
        // The text may have changed while the panel was open. For example, with length 5 and a
        // saved range of 3..8, the insert replaces 3..5.
        int length = (box.Text ?? "").Length;
        int start = Math.Min(_panelStart, length);
        int end = Math.Min(_panelEnd, length);
        Apply(box, new CharacterEdit(start, end - start, item.Text));
        // For example, start 3 and a one-character insert move both ends to 4.
        _panelStart = _panelEnd = start + item.Text.Length;
        vm.Inserted(item);
    }

    private void OnFilterKeyDown(object? sender, KeyEventArgs e)
    {
        // Enter inserts the first matching character (alphabet order).
        if (e.Key == Key.Enter && ViewModel?.FirstMatch is { } first)
        {
            Insert(first);
            ViewModel!.ClosePanel();
            e.Handled = true;
        }
        // Down moves straight into the results below.
        else if (e.Key == Key.Down)
        {
            // Moves focus with the directional method to the first result button.
            Groups.GetVisualDescendants().OfType<Button>().FirstOrDefault()?.Focus(NavigationMethod.Directional);
            e.Handled = true;
        }
    }

    private void OnPanelKeyDown(object? sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape) { ViewModel?.ClosePanel(); e.Handled = true; }
    }

    private void OnPanelClosed(object? sender, EventArgs e)
    {
        if (_panelTarget is not { } box) return;
        _panelTarget = null;
        // Clamped and captured before posting, because the text may be shorter than the saved
        // start.
        int caret = Math.Min(_panelStart, (box.Text ?? "").Length);
        Dispatcher.UIThread.Post(() =>
        {
            // Re-focus the editor only when focus ended up nowhere that
            // matters — never fight a click the user aimed elsewhere.
            var focused = TopLevel.GetTopLevel(box)?.FocusManager?.GetFocusedElement();
            // Focus is restored only when it rests on the top level, MainView, nothing, or inside
            // the panel popup itself.
            if (focused is TopLevel or MainView or null ||
                (focused is Visual visual && PanelPopup.Child is { } panel && panel.IsVisualAncestorOf(visual)))
            {
                box.Focus();
                box.SelectionStart = box.SelectionEnd = caret;
                box.CaretIndex = caret;
            }
        });
    }

    // --- helpers ---

    /// <summary>Applies an edit through the editor's own selection so the
    /// undo stack records it; leaves the selection at the end of the
    /// inserted text.</summary>
    private static void Apply(TextBox box, CharacterEdit? edit)
    {
        // Null edits and edits reaching past the current text end do nothing. For example, Start 4
        // with Length 2 on a 5-character text is ignored.
        if (edit is not { } e || e.Start + e.Length > (box.Text ?? "").Length) return;
        box.SelectionStart = e.Start;
        box.SelectionEnd = e.Start + e.Length;
        // For example, Start 4, Length 1 and Text "ab" select 4..5, replace that character, and
        // leave the caret at 6.
        box.SelectedText = e.Text;
        int end = e.Start + e.Text.Length;
        box.SelectionStart = box.SelectionEnd = end;
        box.CaretIndex = end;
    }

    /// <summary>The caret's rectangle in the box's own coordinates, for
    /// anchoring popups at the text rather than the whole box.</summary>
    private static Rect CaretRect(TextBox box, int index)
    {
        var presenter = box.GetVisualDescendants().OfType<Avalonia.Controls.Presenters.TextPresenter>().FirstOrDefault();
        if (presenter?.TranslatePoint(default, box) is { } origin)
        {
            // The index is clamped into 0..length. The rectangle is one unit wide and as tall as
            // the line, shifted by the presenter's origin inside the box.
            var r = presenter.TextLayout.HitTestTextPosition(Math.Clamp(index, 0, (box.Text ?? "").Length));
            return new Rect(origin.X + r.X, origin.Y + r.Y, 1, r.Height);
        }
        // Without a text presenter, the whole box is used as the anchor.
        return new Rect(box.Bounds.Size);
    }
}
