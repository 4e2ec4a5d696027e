using Avalonia.Input;

namespace Solnolio.UI.Services;

/// <summary>The one place a keyboard shortcut is turned to text and back — a preference is <em>stored</em> through it and <em>shown</em> by it, so
/// the two never drift apart.</summary>
public static class ShortcutText
{
    /// <summary>The one order a shortcut is spelled in.</summary>
    private static readonly (KeyModifiers Flag, string Name)[] Modifiers =
    [
        (KeyModifiers.Control, "Ctrl"),
        (KeyModifiers.Alt, "Alt"),
        (KeyModifiers.Shift, "Shift"),
        (KeyModifiers.Meta, "Meta"),
    ];

    /// <summary>A gesture as a stored string — Ctrl, Alt, Shift, Meta, then the key, joined by <c>+</c>: the order a shortcut is read in.</summary>
    public static string Store(KeyGesture key) =>
        string.Join('+', Modifiers.Where(m => key.KeyModifiers.HasFlag(m.Flag)).Select(m => m.Name).Append(key.Key.ToString()));

    /// <summary>A stored gesture back to a value — <c>null</c> for nothing, an unknown key, or an unknown modifier: a string no
    /// <see cref="Store"/> ever wrote, so a gesture that will not round-trip is refused at the door rather than saved.</summary>
    public static KeyGesture? Parse(string? text)
    {
        // Each token is trimmed, so spaces around a `+` do not matter.
        string[] parts = (text ?? "").Split('+', StringSplitOptions.TrimEntries);
        // Splitting never yields an empty array, so an empty or null text leaves one empty token
        // that fails the key parse. Only the last token is tried as the key, so "Ctrl+A+B" is
        // refused when "A" is not a modifier name.
        if (parts.Length == 0 || !Enum.TryParse(parts[^1], false, out Key key) || key == Key.None || int.TryParse(parts[^1], out _))
            return null; // A bare number would parse as a Key — it has never been one.
        // Every token before the last must be one of the four names in Modifiers, matched exactly
        // and case-sensitively; a repeated name just sets the same flag again.
        KeyModifiers modifiers = KeyModifiers.None;
        foreach (string part in parts[..^1])
        {
            var match = Modifiers.FirstOrDefault(m => m.Name == part);
            // FirstOrDefault on a tuple array gives a default tuple with a null name when nothing
            // matches, which is the only way an unknown modifier shows here.
            if (match.Name is null) return null;
            modifiers |= match.Flag;
        }
        return new KeyGesture(key, modifiers);
    }

    /// <summary>A gesture as a person reads it — the single source the settings editor shows; never re-derived per surface.</summary>
    public static string Format(KeyGesture key)
    {
        // Meta is shown as "Win" while Store writes "Meta", so display text must never be fed back
        // to Parse.
        string where = "Win";
        var parts = new List<string>();
        // The modifier order matches the Modifiers table, so shown and stored text list keys
        // alike.
        if (key.KeyModifiers.HasFlag(KeyModifiers.Control)) parts.Add("Ctrl");
        if (key.KeyModifiers.HasFlag(KeyModifiers.Alt)) parts.Add("Alt");
        if (key.KeyModifiers.HasFlag(KeyModifiers.Shift)) parts.Add("Shift");
        if (key.KeyModifiers.HasFlag(KeyModifiers.Meta)) parts.Add(where);
        parts.Add(KeyName(key.Key));
        return string.Join('+', parts);
    }

    /// <summary>A key by the name a keyboard shows — digits as digits, number-pad keys with a "Num" prefix, punctuation written as the key the user
    /// sees; any other key keeps its <see cref="Key"/> name.</summary>
    public static string KeyName(Key key) => key switch
    {
        >= Key.D0 and <= Key.D9 => (key - Key.D0).ToString(System.Globalization.CultureInfo.InvariantCulture),
        >= Key.NumPad0 and <= Key.NumPad9 => "Num " + (key - Key.NumPad0).ToString(System.Globalization.CultureInfo.InvariantCulture),
        Key.Add => "Num Plus",
        Key.Subtract => "Num Minus",
        Key.Multiply => "Num *",
        Key.Divide => "Num /",
        Key.Decimal => "Num ,",
        Key.OemPlus => "Plus",
        Key.OemMinus => "Minus",
        Key.OemComma => ",",
        Key.OemPeriod => ".",
        Key.OemQuestion => "/",
        Key.Oem1 => ";",
        Key.Oem7 => "'",
        Key.Oem4 => "[",
        Key.Oem6 => "]",
        Key.Oem5 => "\\",
        Key.Oem102 => "\\",
        Key.Oem3 => "`",
        Key.Enter => "Enter",
        Key.Escape => "Esc",
        Key.Back => "Backspace",
        Key.PageUp => "Page Up",
        Key.PageDown => "Page Down",
        Key.Left => "Left",
        Key.Right => "Right",
        Key.Up => "Up",
        Key.Down => "Down",
        _ => key.ToString(),
    };

    /// <summary>A modifier key on its own is not a shortcut — it is a gesture in progress.</summary>
    public static bool IsModifier(Key key) => key is Key.LWin or Key.RWin or Key.LeftShift or Key.RightShift or Key.LeftCtrl or Key.RightCtrl or Key.LeftAlt or Key.RightAlt or Key.System;

    /// <summary>Why a captured gesture is refused — a bare modifier, a reserved accelerator, or a key that would fire while typing (a bare key
    /// or a shift chord would consume a typed character). <see langword="null"/> when the gesture is usable.</summary>
    public static string? Refusal(KeyGesture key)
    {
        // A missing key or a lone modifier is checked first, so a reserved-gesture lookup never
        // sees a half-formed chord.
        if (key.Key is Key.None || IsModifier(key.Key)) return Solnolio.Core.Localization.Texts.Shortcuts.RefusalModifierOnly;
        if (ShortcutCatalog.Reserved.Contains(key)) return Solnolio.Core.Localization.Texts.Shortcuts.RefusalReserved(Format(key));
        // A function key stands alone. Any other key must carry Ctrl, Alt or Meta, or it would consume the very character the user might want
        // in a text field.
        bool standsAlone = key.Key is >= Key.F1 and <= Key.F24;
        // Shift is left out on purpose: Shift with a letter still types a character, so "Shift+A"
        // is refused while "Ctrl+Shift+A" passes.
        bool modified = (key.KeyModifiers & (KeyModifiers.Control | KeyModifiers.Alt | KeyModifiers.Meta)) != 0;
        return !(standsAlone || modified) ? Solnolio.Core.Localization.Texts.Shortcuts.RefusalNeedsModifier(Format(key)) : null;
    }
}
