using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Solnolio.Core.Localization;
using Solnolio.Core.Text;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One chip in the candidate strip; digit keys 1-9 are assigned to the first nine.
/// </summary>
public sealed partial class CharacterStripItem(int index, string label, string key) : ObservableObject
{
    public int Index { get; } = index;

    public string Label { get; } = label;

    /// <summary>Hotkey hint (1...9); empty beyond nine candidates.</summary>
    public string Key { get; } = key;

    public bool HasKey => Key.Length > 0;

    [ObservableProperty]
    public partial bool IsCurrent { get; set; }
}

/// <summary>One character shown in the expanded panel.</summary>
/// <param name="Text">What gets inserted at the caret.</param>
/// <param name="Label">What the tile displays.</param>
/// <param name="Tip">A tooltip spelling out the code points it inserts.</param>
public sealed record CharacterPanelItem(string Text, string Label, string Tip)
{
    public string Text { get; } = Text;
}

/// <summary>One section of the panel; empty while a search has no match.</summary>
/// <param name="Name">Localized heading.</param>
/// <param name="Items">Its characters.</param>
public sealed record CharacterPanelGroup(string Name, IReadOnlyList<CharacterPanelItem> Items);

/// <summary>
/// Replaces <see cref="Length"/> characters at <see cref="Start"/> with <see cref="Text"/>.
/// </summary>
public readonly record struct CharacterEdit(int Start, int Length, string Text)
{
    public int Start { get; } = Start;

    public int Length { get; } = Length;

    public string Text { get; } = Text;
}

/// <summary>
/// Inserts special characters: as options after a typed shortcut, or from the pinned panel.
/// </summary>
/// <param name="settings">The settings the recent characters are remembered in.</param>
public sealed partial class CharacterInputViewModel(SettingsService settings, ShortcutMap? shortcuts = null)
    : ViewModelBase
{
    private readonly SettingsService _settings = settings;

    /// <summary>
    /// The editable shortcut registry.
    /// </summary>
    public ShortcutMap Shortcuts { get; } = shortcuts ?? new ShortcutMap();

    private CharacterChoice? _choice;
    private int _index;

    public ObservableCollection<CharacterStripItem> StripItems { get; } = [];

    [ObservableProperty]
    public partial bool IsStripOpen { get; set; }

    /// <summary>
    /// Cycles the shortcut before the caret to its first alternative.
    /// </summary>
    /// <param name="text">The editor's text.</param>
    /// <param name="caret">The caret's code-unit offset.</param>
    /// <returns>The edit to show, or <see langword="null"/> if <paramref name="caret"/> has none.</returns>
    public CharacterEdit? Begin(string text, int caret)
    {
        var choice = SpecialCharacters.ChoiceAt(text, caret, _settings.Current.Characters.Recent);
        if (choice is null)
            return null;

        _choice = choice;
        // _index must hold what is in the editor before MoveTo runs, since MoveTo measures the
        // replaced length from it.
        _index = choice.Current;

        StripItems.Clear();
        var number = 0;
        for (var i = 0; i < choice.Options.Count; i++)
        {
            // Option 0 gets no digit, so the first alternative is key 1; options after the ninth
            // alternative get an empty key and can only be reached by cycling or pointer.
            var key = i > 0 && ++number <= 9 ? number.ToString(System.Globalization.CultureInfo.InvariantCulture) : "";
            StripItems.Add(new CharacterStripItem(i, choice.Options[i].Label, key));
        }

        IsStripOpen = true;
        // Starts on the option after the one already written, so the first press visibly changes
        // the text; this wraps to 0 when Current is the last option.
        return MoveTo(_index + 1);
    }

    /// <summary>
    /// Cycles to the next (<c>+1</c>) or previous (<c>-1</c>) choice, wrapping around.
    /// </summary>
    /// <returns>The edit that applies, or <see langword="null"/> if nothing is being cycled.</returns>
    public CharacterEdit? Step(int delta) => _choice is null ? null : MoveTo(_index + delta);

    /// <summary>
    /// Picks a candidate by its number key (1-9).
    /// </summary>
    /// <returns>The edit that applies, or <see langword="null"/> if that candidate is not shown.</returns>
    public CharacterEdit? PickNumber(int number)
    {
        // Matches on the hint string, so numbers outside 1-9 and numbers beyond the shown
        // candidates find no chip.
        var item = StripItems.FirstOrDefault(candidate => candidate.Key == number.ToString(System.Globalization.CultureInfo.InvariantCulture));
        return item is null ? null : MoveTo(item.Index);
    }

    /// <summary>
    /// Picks the candidate under the pointer.
    /// </summary>
    /// <returns>The edit that applies, or <see langword="null"/> if nothing is being cycled.</returns>
    public CharacterEdit? Pick(CharacterStripItem item) => _choice is null ? null : MoveTo(item.Index);

    /// <summary>
    /// Puts the shortcut back and closes, returning the edit that does so.
    /// </summary>
    /// <returns>The restoring edit, or <see langword="null"/> if nothing is being cycled.</returns>
    public CharacterEdit? Cancel()
    {
        if (_choice is null)
            return null;

        // Moves back to the option that was written when cycling began, which gives the restoring
        // edit; it is taken before Close clears _choice.
        var restore = MoveTo(_choice.Current);
        Close();
        return restore;
    }

    /// <summary>
    /// Keeps the candidate in the editor and remembers it; a no-op when nothing is being cycled.
    /// </summary>
    public void Accept()
    {
        // Only a real change is remembered: keeping the starting option or landing on option 0
        // records nothing.
        if (_choice is not null && _index != _choice.Current && _index > 0)
            Remember(_choice.Options[_index].Label);

        Close();
    }

    private void Close()
    {
        // Clearing the choice makes Step, Pick and Cancel return null until the next Begin.
        _choice = null;
        IsStripOpen = false;
    }

    /// <summary>
    /// The length to replace is read from the option written before the index changes, so the edit
    /// swaps out exactly what the editor currently holds at Start.
    /// </summary>
    private CharacterEdit MoveTo(int index)
    {
        var options = _choice!.Options;
        var written = options[_index].Text;

        // Wraps in both directions, also for negative steps: with 4 options, index -1 gives ((-1 %
        // 4) + 4) % 4 = 3, and index 4 gives 0.
        _index = ((index % options.Count) + options.Count) % options.Count;

        // Exactly one chip is marked current, the one matching the wrapped index.
        foreach (var item in StripItems)
            item.IsCurrent = item.Index == _index;

        return new CharacterEdit(_choice.Start, written.Length, options[_index].Text);
    }

    [ObservableProperty]
    public partial bool IsPanelOpen { get; set; }

    [ObservableProperty]
    public partial string Query { get; set; } = "";

    [ObservableProperty]
    public partial IReadOnlyList<CharacterPanelGroup> Groups { get; set; } = AllGroups;

    /// <summary>
    /// Whether a search produced nothing.
    /// </summary>
    public bool HasNoMatches => Groups.Count == 0;

    /// <summary>
    /// Opens the panel with everything shown.
    /// </summary>
    public void OpenPanel()
    {
        // Setting Query triggers a refresh only if it changed, so Refresh is called again to pick
        // up recent characters added since the last open.
        Query = "";
        Refresh();
        IsPanelOpen = true;
    }

    /// <summary>Closes the panel.</summary>
    public void ClosePanel()
    {
        IsPanelOpen = false;
    }

    /// <summary>The first match of the current search, for Return to take.</summary>
    public CharacterPanelItem? FirstMatch => Groups.FirstOrDefault()?.Items.FirstOrDefault();

    /// <summary>Remembers the insert the view is about to perform.</summary>
    /// <param name="item">The character being inserted.</param>
    public void Inserted(CharacterPanelItem item) => Remember(item.Text);

    private void Refresh()
    {
        // A query of only spaces counts as empty and shows the full listing.
        var query = Query.Trim();
        if (query.Length > 0)
        {
            Groups = Build(SpecialCharacters.Search(query));
            return;
        }

        var recent = _settings.Current.Characters.Recent;
        // Recent characters form a leading group only when there are any, so an empty history
        // leaves the shared static groups as they are.
        Groups = recent.Count == 0
            ? AllGroups
            : [
                new(Texts.Characters.RecentlyUsed,
                    [.. recent.Select(text => Item(new CharacterOption(text, LabelOf(text))))]),
                .. AllGroups,
            ];
    }

    private void Remember(string character)
    {
        // Saved on every remember, so the history survives a restart without a separate save step.
        _settings.Current.Characters.Remember(character);
        _settings.Save();
    }

    /// <summary>
    /// Built once for all instances; search results are built fresh each time.
    /// </summary>
    private static readonly IReadOnlyList<CharacterPanelGroup> AllGroups = Build(SpecialCharacters.Groups);

    private static IReadOnlyList<CharacterPanelGroup> Build(IReadOnlyList<CharacterGroup> groups)
        => groups
            .Select(group => new CharacterPanelGroup(group.Name, group.Characters.Select(Item).ToList()))
            .ToList();

    /// <summary>
    /// Letters that are themselves combining marks need a carrier to be visible.
    /// </summary>
    private static string LabelOf(string text)
        => text is [var one] && char.GetUnicodeCategory(one) is System.Globalization.UnicodeCategory.NonSpacingMark
            ? "◌" + text
            : text;

    private static CharacterPanelItem Item(CharacterOption option)
        => new(option.Text, option.Label, TipFor(option.Text));

    /// <summary>
    /// A tile's tooltip: the code points it inserts, marked as an accent for a
    /// lone combining mark, or naming the letter when it is one of that letter's forms.
    /// </summary>
    /// <param name="text">What the tile inserts.</param>
    public static string TipFor(string text)
    {
        var codes = string.Join(" ", EnumerateCodes(text));

        // A lone combining mark is described as an accent before any letter-form lookup.
        if (text is [var mark] && char.GetUnicodeCategory(mark) is System.Globalization.UnicodeCategory.NonSpacingMark)
            return Texts.Characters.AccentMarkTip(codes);

        var letter = SpecialCharacters.LetterFor(text);
        // The letter is named only when the text is actually among that letter's forms, not merely
        // mapped to it.
        return letter is not null && SpecialCharacters.FormsFor(letter).Contains(text)
            ? Texts.Characters.FormTip(codes, letter)
            : codes;
    }

    private static IEnumerable<string> EnumerateCodes(string text)
    {
        for (var i = 0; i < text.Length;)
        {
            // X4 pads to at least four hex digits, e.g. é gives U+00E9, while code points above
            // FFFF print five or six digits.
            yield return $"U+{char.ConvertToUtf32(text, i):X4}";
            // A surrogate pair is one code point, so both units are skipped together instead of
            // being listed separately.
            i += char.IsSurrogatePair(text, i) ? 2 : 1;
        }
    }

    /// <summary>
    /// Every change of the query, including the reset in OpenPanel, rebuilds the groups.
    /// </summary>
    partial void OnQueryChanged(string value) => Refresh();

    partial void OnGroupsChanged(IReadOnlyList<CharacterPanelGroup> value)
    {
        // Both properties are derived from Groups and raise no change on their own, so bindings
        // are told here.
        OnPropertyChanged(nameof(HasNoMatches));
        OnPropertyChanged(nameof(FirstMatch));
    }
}
