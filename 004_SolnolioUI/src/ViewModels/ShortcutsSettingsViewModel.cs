using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Solnolio.Core.Localization.Texts;
using Solnolio.UI.Services;
using Avalonia.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>Edits the keys bound to every action of the program.
/// Catalogued actions are recordable and group the actions by usage; the fixed actions follow in their own
/// section. Recording a key moves it from any other action holding it; escape ends the recording without a
/// change, while a rejected key leaves a message and keeps the recording.</summary>
public sealed partial class ShortcutsSettingsViewModel : ViewModelBase
{
    private readonly ShortcutMap _map;

    public ShortcutsSettingsViewModel(ShortcutMap map)
    {
        _map = map;
        Groups = ShortcutCatalog.All
            .GroupBy(definition => definition.Group)
            .Select(group => new ShortcutGroupViewModel(group.Key,
                [.. group.Select(definition => new ShortcutRowViewModel(this, definition))]))
            .ToList();
        FixedGroups = ShortcutCatalog.Fixed
            .GroupBy(key => key.Group)
            .Select(group => new FixedShortcutGroup(group.Key, [.. group]))
            .ToList();
        // Every change to the map, including the ones this screen makes, rebuilds all rows and the
        // reset-all state, so no method here updates rows itself.
        _map.Changed += (_, _) => Refresh();
        Refresh();
    }

    /// <summary>Each group with its actions.</summary>
    public IReadOnlyList<ShortcutGroupViewModel> Groups { get; }

    /// <summary>Actions that keep fixed keys, their keys listed as text in the fixed keyboard groups.</summary>
    public IReadOnlyList<FixedShortcutGroup> FixedGroups { get; }

    /// <summary>Exposed so the rows can change their keys.</summary>
    internal ShortcutMap Map => _map;

    /// <summary>The action currently taking its key, or null while none is.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsRecording))]
    public partial ShortcutRowViewModel? Recording { get; private set; }

    /// <summary>Whether a key is being taken right now; the window watches it to start and end recording.</summary>
    public bool IsRecording => Recording is not null;

    /// <summary>The rejection or notice waiting for a key. Null while none is.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasMessage))]
    public partial string? Message { get; private set; }

    public bool HasMessage => Message is not null;

    /// <summary>Takes the key just pressed for the recording action. Ends the recording unless the key is
    /// rejected and returns whether the window has handled the key. Modifier keys may stay held while one of
    /// the actual keys is pressed.</summary>
    public bool Record(KeyGesture key)
    {
        var row = Recording;
        if (row is null)
            return false;

        // A modifier alone is swallowed and the recording goes on, so a combination can be held
        // before its main key arrives.
        if (ShortcutText.IsModifier(key.Key))
            return true;

        // Only a bare escape cancels; escape with a modifier goes on to the refusal check like any
        // other key.
        if (key is { Key: Key.Escape, KeyModifiers: KeyModifiers.None })
        {
            StopRecording();
            return true;
        }

        // A rejected key keeps the recording running and shows why, so the user can try another
        // key straight away.
        var refusal = ShortcutText.Refusal(key);
        if (refusal is not null)
        {
            Message = refusal;
            return true;
        }

        // Recording stops before the assignment, so the map is no longer paused when its change
        // event rebuilds the rows.
        StopRecording();
        var moved = _map.Assign(row.Id, key);
        // A non-null result names the action the key was taken from; an unknown action leaves its
        // name null in the message.
        Message = moved is null
            ? null
            : SettingsShortcuts.MovedHere(ShortcutText.Format(key),
                ShortcutCatalog.Find(moved)?.Name);
        return true;
    }

    /// <summary>Ends any recording, keeping the keys already set.</summary>
    public void StopRecording()
    {
        if (Recording is { } row)
        {
            row.IsRecording = false;
            Recording = null;
            // Resuming the map here covers every way a recording ends: escape, a taken key, reset,
            // removal and a second press.
            _map.IsPaused = false;
        }
    }

    internal void StartRecording(ShortcutRowViewModel row)
    {
        // A second press on the recording row only stops it; any other row ends the current
        // recording and starts its own.
        var again = Recording == row;
        StopRecording();
        // Starting or stopping a recording always drops an earlier notice, such as a moved key.
        Message = null;
        if (again)
            return;
        row.IsRecording = true;
        Recording = row;
        // The other shortcuts stay off while a key is taken.
        _map.IsPaused = true;
    }

    internal void Clear() => Message = null;

    [RelayCommand(CanExecute = nameof(CanResetAll))]
    private void ResetAll()
    {
        // Recording ends first so the map is not left paused after the reset.
        StopRecording();
        Message = null;
        _map.ResetAll();
    }

    /// <summary>
    /// Re-evaluated on every map change through Refresh, which keeps the button state current.
    /// </summary>
    private bool CanResetAll() => _map.HasChanges;

    private void Refresh()
    {
        foreach (var row in Groups.SelectMany(group => group.Rows))
            row.Refresh();
        ResetAllCommand.NotifyCanExecuteChanged();
    }
}

/// <summary>A usage group of actions. Its name is shown in capitals above its rows.</summary>
public sealed class ShortcutGroupViewModel(string name, IReadOnlyList<ShortcutRowViewModel> rows)
{
    /// <summary>The name as it is looked after in the localization.</summary>
    public string Name { get; } = name;

    /// <summary>The name in capitals, the way a section heading is written here.</summary>
    public string Heading => Name.ToUpper(System.Globalization.CultureInfo.CurrentCulture);

    public IReadOnlyList<ShortcutRowViewModel> Rows { get; } = rows;
}

/// <summary>A usage group of actions that keep fixed keys; their keys are shown written out, unchanged.</summary>
public sealed class FixedShortcutGroup(string name, IReadOnlyList<FixedShortcut> keys)
{
    /// <summary>The name as it is looked after in the localization.</summary>
    public string Name { get; } = name;

    public IReadOnlyList<FixedShortcut> Keys { get; } = keys;
}

/// <summary>One action with its keys.</summary>
public sealed partial class ShortcutRowViewModel : ViewModelBase
{
    private readonly ShortcutsSettingsViewModel _owner;
    private readonly ShortcutDefinition _definition;

    public ShortcutRowViewModel(ShortcutsSettingsViewModel owner, ShortcutDefinition definition)
    {
        _owner = owner;
        _definition = definition;
    }

    /// <summary>The action, for reporting which key moved.</summary>
    public string Id => _definition.Id;

    /// <summary>The action's name, as it appears in report.</summary>
    public string Name => _definition.Name;

    /// <summary>The standing help line, or null when the action has none.</summary>
    public string? Help => _definition.Help;

    public bool HasHelp => Help is not null;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasNoKeys))]
    public partial bool IsRecording { get; set; }

    /// <summary>The action's keys, one piece each.</summary>
    public ObservableCollection<ShortcutKeyViewModel> Keys { get; } = [];

    /// <summary>
    /// A row that is recording counts as having keys, so the empty placeholder gives way to the
    /// recording display.
    /// </summary>
    public bool HasNoKeys => Keys.Count == 0 && !IsRecording;

    /// <summary>Whether the keys differ from the defaults; there is then a default to return to.</summary>
    [ObservableProperty]
    public partial bool IsChanged { get; private set; }

    /// <summary>Starts taking a key for this action, or stops when it is already taking one.</summary>
    [RelayCommand]
    private void Record() => _owner.StartRecording(this);

    public string RecordName => SettingsShortcuts.AddKeyFor(Name);

    [RelayCommand]
    private void Reset()
    {
        // Reset and removal end any recording on this or another row and drop the message before
        // the map changes.
        _owner.StopRecording();
        _owner.Clear();
        _owner.Map.Reset(Id);
    }

    public string ResetName => SettingsShortcuts.DefaultKeysFor(Name);

    internal void Remove(KeyGesture key)
    {
        _owner.StopRecording();
        _owner.Clear();
        _owner.Map.Remove(Id, key);
    }

    /// <summary>Rebuilds the key pieces when the keys have changed, then updates whether they differ
    /// from the defaults.</summary>
    internal void Refresh()
    {
        var keys = _owner.Map.KeysOf(Id);
        // The pieces are rebuilt only when the key list differs in content or order, so unchanged
        // rows keep their existing key objects.
        if (!keys.SequenceEqual(Keys.Select(key => key.Gesture)))
        {
            Keys.Clear();
            foreach (var key in keys)
                Keys.Add(new ShortcutKeyViewModel(this, key));
            // HasNoKeys depends on the count of Keys, which the generated property notifications
            // do not cover.
            OnPropertyChanged(nameof(HasNoKeys));
        }
        IsChanged = _owner.Map.IsChanged(Id);
    }
}

/// <summary>One key of an action, with what removing it involves.</summary>
public sealed partial class ShortcutKeyViewModel : ViewModelBase
{
    private readonly ShortcutRowViewModel _row;

    public ShortcutKeyViewModel(ShortcutRowViewModel row, KeyGesture gesture)
    {
        _row = row;
        Gesture = gesture;
        // The text is formatted once here; a changed key produces a new piece, not an update to
        // this one.
        Text = ShortcutText.Format(gesture);
    }

    public KeyGesture Gesture { get; }

    public string Text { get; }

    [RelayCommand]
    private void Remove() => _row.Remove(Gesture);

    public string RemoveName => SettingsShortcuts.RemoveKeyFrom(Text, _row.Name);
}
