using System.Collections.Generic;
using System.Linq;
using Avalonia.Input;
using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Services;

/// <summary>
/// One single keyboard function: the stable <see cref="Id"/> that changed keys are saved under, the
/// group it is listed in, and the factory <see cref="Defaults"/>. Users cannot add or remove
/// functions, only change which keys they have, so the functions are data for the catalog and not
/// user data.
/// </summary>
public sealed class ShortcutDefinition
{
    /// <summary>
    /// The params array becomes Defaults unchanged; an empty call gives a function with no factory
    /// key.
    /// </summary>
    public ShortcutDefinition(string id, string group, string name, string? help, params KeyGesture[] defaults)
    {
        Id = id;
        Group = group;
        Name = name;
        Help = help;
        Defaults = defaults;
    }

    public string Id { get; }
    public string Group { get; }
    public string Name { get; }
    public string? Help { get; }
    public IReadOnlyList<KeyGesture> Defaults { get; }
}

/// <summary>
/// A key that is not a remappable action and is listed only in the ? window: where it works and
/// what it does. <see cref="Keys"/> is the printed key reference and is shown as typed.
/// </summary>
public sealed record FixedShortcut(string Group, string Keys, string Name)
{
    /// <summary>
    /// The group is re-declared as a get-only property, so a with-expression cannot set it to a
    /// different value.
    /// </summary>
    public string Group { get; } = Group;
}

/// <summary>
/// Every keyboard function of the application: its factory keys, the group it is listed in and
/// the user-facing text that belongs to it. Handling is not here; <see cref="ShortcutMap"/> holds
/// the keys the user actually has.
/// </summary>
public static class ShortcutCatalog
{
    /// <summary>
    /// Order matters: the map constructor keeps a key only for the first function in this list that
    /// claims it, so a later function whose default repeats an earlier one starts without that key.
    /// </summary>
    public static IReadOnlyList<ShortcutDefinition> All { get; } =
    [
        new("settings", Texts.Shortcuts.GroupApp, Texts.Shortcuts.Settings, null,
            Gesture(Key.OemComma, KeyModifiers.Control)),
        new("undo", Texts.Shortcuts.GroupApp, Texts.Shortcuts.Undo, Texts.Shortcuts.UndoHelp,
            Gesture(Key.Z, KeyModifiers.Control)),
        new("redo", Texts.Shortcuts.GroupApp, Texts.Shortcuts.Redo, null,
            Gesture(Key.Y, KeyModifiers.Control), Gesture(Key.Z, KeyModifiers.Control | KeyModifiers.Shift)),

        new("scale-up", Texts.Shortcuts.GroupApp, Texts.Shortcuts.ScaleUp, Texts.Shortcuts.ScaleUpHelp,
            Gesture(Key.OemPlus, KeyModifiers.Control), Gesture(Key.Add, KeyModifiers.Control)),
        new("scale-down", Texts.Shortcuts.GroupApp, Texts.Shortcuts.ScaleDown, null,
            Gesture(Key.OemMinus, KeyModifiers.Control), Gesture(Key.Subtract, KeyModifiers.Control)),
        new("scale-reset", Texts.Shortcuts.GroupApp, Texts.Shortcuts.ScaleReset, null,
            Gesture(Key.D0, KeyModifiers.Control), Gesture(Key.NumPad0, KeyModifiers.Control)),

        new("new-tab", Texts.Shortcuts.GroupTabs, Texts.Shortcuts.NewTab, Texts.Shortcuts.NewTabHelp,
            Gesture(Key.T, KeyModifiers.Control)),
        new("close-tab", Texts.Shortcuts.GroupTabs, Texts.Shortcuts.CloseTab, null,
            Gesture(Key.W, KeyModifiers.Control)),
        new("next-tab", Texts.Shortcuts.GroupTabs, Texts.Shortcuts.NextTab, null,
            Gesture(Key.Tab, KeyModifiers.Control)),
        new("previous-tab", Texts.Shortcuts.GroupTabs, Texts.Shortcuts.PreviousTab, null,
            Gesture(Key.Tab, KeyModifiers.Control | KeyModifiers.Shift)),

        .. GoToSections(),

        new("find", Texts.Shortcuts.GroupPages, Texts.Shortcuts.Find, Texts.Shortcuts.FindHelp,
            Gesture(Key.F, KeyModifiers.Control)),
        new("left-panel", Texts.Shortcuts.GroupPages, Texts.Shortcuts.LeftPanel, Texts.Shortcuts.LeftPanelHelp,
            Gesture(Key.F1)),
        new("right-panel", Texts.Shortcuts.GroupPages, Texts.Shortcuts.RightPanel, Texts.Shortcuts.RightPanelHelp,
            Gesture(Key.F2)),
        new("copy-source", Texts.Shortcuts.GroupPages, Texts.Shortcuts.CopySource, Texts.Shortcuts.CopySourceHelp,
            Gesture(Key.D, KeyModifiers.Control)),

        new("special-characters", Texts.Shortcuts.GroupTextFields, Texts.Shortcuts.SpecialCharacters, Texts.Shortcuts.SpecialCharactersHelp,
            Gesture(Key.F9)),
        new("insert-character", Texts.Shortcuts.GroupTextFields, Texts.Shortcuts.InsertCharacter, Texts.Shortcuts.InsertCharacterHelp,
            Gesture(Key.F9, KeyModifiers.Shift))
    ];

    /// <summary>The fixed keys the ? window shows beside the functions.</summary>
    public static IReadOnlyList<FixedShortcut> Fixed { get; } =
    [
        new(Texts.Shortcuts.GroupAnywhere, "Esc", Texts.Shortcuts.CloseDialog),
        new(Texts.Shortcuts.GroupAnywhere, Texts.Shortcuts.KeysMenu, Texts.Shortcuts.OpenMenu),
        new(Texts.Shortcuts.GroupTextFields, "Ctrl+A, Ctrl+C, Ctrl+X, Ctrl+V", Texts.Shortcuts.SelectCopyPaste),

        new(Texts.Shortcuts.GroupFamilyTree, Texts.Shortcuts.KeysArrows, Texts.Shortcuts.NextPerson),
        new(Texts.Shortcuts.GroupFamilyTree, Texts.Shortcuts.KeysShiftArrows, Texts.Shortcuts.MoveChart),
        new(Texts.Shortcuts.GroupFamilyTree, Texts.Shortcuts.KeysEnterSpace, Texts.Shortcuts.CenterPerson),
        new(Texts.Shortcuts.GroupFamilyTree, Texts.Shortcuts.KeysPlusMinus, Texts.Shortcuts.ZoomInOut),
        new(Texts.Shortcuts.GroupFamilyTree, "0", Texts.Shortcuts.FitChart),
        new(Texts.Shortcuts.GroupFamilyTree, "Home", Texts.Shortcuts.BackToCenter),
        new(Texts.Shortcuts.GroupFamilyTree, "Esc", Texts.Shortcuts.ClearSelection),
        new(Texts.Shortcuts.GroupFamilyTree, Texts.Shortcuts.KeysEnterOutline, Texts.Shortcuts.CenterPerson),

        new(Texts.Shortcuts.GroupLists, Texts.Shortcuts.KeysEnterSearch, Texts.Shortcuts.OpenFirstMatch),
        new(Texts.Shortcuts.GroupLists, Texts.Shortcuts.KeysDownSearch, Texts.Shortcuts.IntoList),
        new(Texts.Shortcuts.GroupLists, "Home, End, Page Up, Page Down", Texts.Shortcuts.FirstLastPage),

        new(Texts.Shortcuts.GroupRecords, "Enter", Texts.Shortcuts.EditRecord),
        new(Texts.Shortcuts.GroupRecords, "Delete", Texts.Shortcuts.DeleteRecord),

        new(Texts.Shortcuts.GroupMedia, Texts.Shortcuts.KeysMediaMove, Texts.Shortcuts.MoveSelection),
        new(Texts.Shortcuts.GroupMedia, "Ctrl+A", Texts.Shortcuts.SelectAll),
        new(Texts.Shortcuts.GroupMedia, "Enter", Texts.Shortcuts.ShowLarge),
        new(Texts.Shortcuts.GroupMedia, "Delete", Texts.Shortcuts.DeleteItems),
        new(Texts.Shortcuts.GroupMedia, "Esc", Texts.Shortcuts.ClearSelection),

        new(Texts.Shortcuts.GroupMediaViewer, Texts.Shortcuts.KeysLeftRight, Texts.Shortcuts.PreviousNext),
        new(Texts.Shortcuts.GroupMediaViewer, Texts.Shortcuts.KeysZoomFit, Texts.Shortcuts.ZoomFit),
        new(Texts.Shortcuts.GroupMediaViewer, "1", Texts.Shortcuts.ActualSize),
        new(Texts.Shortcuts.GroupMediaViewer, "Esc", Texts.Shortcuts.CloseViewer),

        new(Texts.Shortcuts.GroupMaps, Texts.Shortcuts.KeysArrows, Texts.Shortcuts.MoveMap),
        new(Texts.Shortcuts.GroupMaps, Texts.Shortcuts.KeysPlusMinus, Texts.Shortcuts.ZoomInOut),
        new(Texts.Shortcuts.GroupMaps, Texts.Shortcuts.KeysZeroHome, Texts.Shortcuts.ShowEverything)
    ];

    /// <summary>
    /// Keys the application uses that are not functions at all, so nobody can take them over.
    /// </summary>
    public static IReadOnlyList<KeyGesture> Reserved { get; } =
    [
        Gesture(Key.A, KeyModifiers.Control),           // select all
        Gesture(Key.C, KeyModifiers.Control),           // copy
        Gesture(Key.X, KeyModifiers.Control),           // cut
        Gesture(Key.V, KeyModifiers.Control),           // paste
        Gesture(Key.F10, KeyModifiers.Shift),           // context menu
        Gesture(Key.F4, KeyModifiers.Alt)               // close window
    ];

    /// <summary>
    /// Linear search over All; returns null for an id that is not in the catalog, and callers treat
    /// that as having no defaults.
    /// </summary>
    public static ShortcutDefinition? Find(string id)
        => All.FirstOrDefault(definition => definition.Id == id);

    // One entry per section from Person to Media. The sections are consecutive from Person,
    // and Alt+number is the ordinal counted from 1, so the number's position is the section's position.
    private static IEnumerable<ShortcutDefinition> GoToSections()
    {
        const KeyModifiers modifier = KeyModifiers.Alt;
        // Every section from Person through Media gets exactly one entry; inserting an enum member
        // inside that range shifts the digits of all sections after it.
        var section = AppSection.Person;
        while (section <= AppSection.Media)
        {
            // Offsets D1 by the enum value, not by the distance from Person, so the digit matches
            // the section's ordinal only while Person has the value 0; with Person at 0, Person
            // gets Alt+1, and the next section gets Alt+2.
            var key = (Key)((int)Key.D1 + (int)section);
            // The id comes from ShortcutIds.GoTo, so saved changes stay attached to a section's id
            // rather than to its position in the list.
            yield return new(ShortcutIds.GoTo(section), Texts.Shortcuts.GroupGoTo,
                AppSections.Label(section), null, Gesture(key, modifier));
            section++;
        }
    }

    /// <summary>
    /// Without modifiers the gesture is a bare key, as the F1, F2 and F9 defaults use.
    /// </summary>
    private static KeyGesture Gesture(Key key, KeyModifiers modifiers = KeyModifiers.None) => new(key, modifiers);
}
