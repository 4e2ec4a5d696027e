using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Input;
using Solnolio.Core.Localization;

namespace Solnolio.UI.Services;

/// <summary>
/// The keyboard the user actually has: every function of the <see cref="ShortcutCatalog"/>
/// bound to zero, one or several keys.
/// </summary>
public sealed class ShortcutMap
{
    private readonly Dictionary<string, List<KeyGesture>> _keys = new();
    private readonly Dictionary<string, List<string>> _saved;

    public ShortcutMap(Dictionary<string, List<string>>? saved = null)
    {
        // The dictionary passed in is kept and edited in place, not copied, so the caller sees
        // every Store and ResetAll.
        _saved = saved ?? new Dictionary<string, List<string>>();

        // A saved key that no longer parses or is refused is dropped; a key already bound
        // to an earlier function never becomes a second binding.
        var used = new HashSet<KeyGesture>();
        foreach (var definition in ShortcutCatalog.All)
        {
            // A saved entry, even an empty list, replaces every default for that function; only
            // functions with no saved entry fall back to the factory keys.
            var keys = _saved.TryGetValue(definition.Id, out var stored)
                ? stored.Select(ShortcutText.Parse).OfType<KeyGesture>().Where(key => ShortcutText.Refusal(key) is null)
                : definition.Defaults;
            // used.Add returns false for a gesture an earlier function already holds, so each key
            // ends up in at most one list, and the catalog order decides who wins.
            _keys[definition.Id] = keys.Where(used.Add).ToList();
        }
    }

    public event EventHandler? Changed;

    /// <summary>
    /// True while a window grabbing the keyboard for itself is open. While set,
    /// <see cref="Matches"/> is false for every function; a change raises <see cref="Changed"/>.
    /// </summary>
    public bool IsPaused
    {
        get => _isPaused;
        set
        {
            // Setting the same value again raises no Changed event.
            if (value == _isPaused) return;

            _isPaused = value;
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    private bool _isPaused;

    public IReadOnlyList<KeyGesture> KeysOf(string id)
        => _keys.TryGetValue(id, out var keys) ? keys : [];

    /// <summary>
    /// True when <paramref name="e"/> matches one of the keys of function <paramref name="id"/>.
    /// False while <see cref="IsPaused"/> is set.
    /// </summary>
    public bool Matches(string id, KeyEventArgs e)
        => !IsPaused && KeysOf(id).Any(key => key.Matches(e));

    public string Text(string id)
    {
        var keys = KeysOf(id);
        // Only the first key is shown; with Ctrl+Y and Ctrl+Shift+Z on redo, Ctrl+Y is the one
        // displayed.
        return keys.Count > 0 ? ShortcutText.Format(keys[0]) : "";
    }

    /// <summary>
    /// <see cref="Text"/> in parentheses, behind a space, for a button label; empty when the
    /// function has no key.
    /// </summary>
    public string Hint(string id)
    {
        var text = Text(id);
        return text.Length > 0 ? $" ({text})" : "";
    }

    /// <summary>
    /// The function already carrying <paramref name="key"/>. Null when no function has this key.
    /// </summary>
    public string? UsedBy(KeyGesture key)
        => _keys.FirstOrDefault(pair => pair.Value.Contains(key)).Key;

    /// <summary>
    /// An id counts as changed exactly while it differs from its defaults, because Store removes
    /// entries that match them.
    /// </summary>
    public bool IsChanged(string id) => _saved.ContainsKey(id);

    public bool HasChanges => _saved.Count > 0;

    /// <summary>
    /// Adds <paramref name="key"/> to the keys of <paramref name="id"/>. If another
    /// function has the key it is taken from there, and its id is returned, so the window
    /// can tell the user which function lost it.
    /// </summary>
    public string? Assign(string id, KeyGesture key)
    {
        if (ShortcutText.Refusal(key) is { } refusal)
            throw new InvalidOperationException(refusal);

        // Throws for an id that is not in the catalog.
        var keys = _keys[id];
        var previous = UsedBy(key);
        // A key the function already has is a no-op and raises no event.
        if (previous == id) return null;

        if (previous is not null)
        {
            // The key moves instead of being duplicated, which keeps each gesture in at most one
            // function.
            _keys[previous].Remove(key);
            Store(previous);
        }

        keys.Add(key);
        Store(id);
        Changed?.Invoke(this, EventArgs.Empty);
        return previous;
    }

    public void Remove(string id, KeyGesture key)
    {
        if (_keys.TryGetValue(id, out var keys) && keys.Remove(key))
        {
            Store(id);
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public void Reset(string id)
    {
        var definition = ShortcutCatalog.Find(id);
        if (definition is null) return;

        // A default key another function carries now is taken back from it:
        // the same rule Assign follows.
        foreach (var key in definition.Defaults)
        {
            // Runs before the defaults are restored, so no gesture is left in two lists at once.
            var previous = UsedBy(key);
            if (previous is not null && previous != id)
            {
                _keys[previous].Remove(key);
                Store(previous);
            }
        }

        // Keys the user added beyond the defaults are dropped; restoring the defaults clears the
        // saved entry through Store.
        _keys[id] = definition.Defaults.ToList();
        Store(id);
        Changed?.Invoke(this, EventArgs.Empty);
    }

    public void ResetAll()
    {
        foreach (var definition in ShortcutCatalog.All)
            _keys[definition.Id] = definition.Defaults.ToList();

        // Clearing saved entries is enough, because every function now equals its defaults.
        _saved.Clear();
        Changed?.Invoke(this, EventArgs.Empty);
    }

    private void Store(string id)
    {
        // Only the difference from the factory shortcut is saved, so a key
        // added in a later version is still there for a user who never changed it.
        var keys = _keys[id];
        var definition = ShortcutCatalog.Find(id);
        // SequenceEqual compares order as well, so the same keys in a different order are still
        // saved as a change.
        if (definition is not null && keys.SequenceEqual(definition.Defaults))
        {
            _saved.Remove(id);
            return;
        }

        _saved[id] = keys.Select(ShortcutText.Store).ToList();
    }
}
