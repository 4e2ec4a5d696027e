using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The editor for one kind of name: each of its named places laid out for typing, the built
/// name previewed under them, and a type chosen when the name has one to choose.
/// </summary>
public sealed partial class NameFieldsViewModel : ViewModelBase
{
    private bool _surnameChosen;
    private bool _settingSurname;

    public NameFieldsViewModel(PersonNameRecord? existing = null, bool forNewPerson = false)
    {
        FocusesGiven = forNewPerson;
        ShowsType = !forNewPerson;

        var type = existing is null
            ? NameTypes.Birth
            : NameTypes.Of(existing.Type, existing.TypePhrase);
        // The professional type is added to the list only when the name being edited already has
        // it, so an existing value stays selectable without being offered for new names.
        Types = type == NameTypes.Professional
            ? [.. NameTypes.Offered, NameTypes.Professional]
            : NameTypes.Offered;
        SelectedType = type;

        if (existing is null) return;

        // The free wording is kept only for the spelled-out type; for a common type it is cleared
        // even if the record carried one.
        TypePhrase = type == NameTypes.Other ? existing.TypePhrase ?? "" : "";

        var parts = existing.Parts;
        Prefix = parts.Prefix ?? "";
        Given = parts.Given ?? "";
        Nickname = parts.Nickname ?? "";
        SurnamePrefix = parts.SurnamePrefix ?? "";
        Surname = parts.Surname ?? "";
        Suffix = parts.Suffix ?? "";
        // Optional fields open only when the record has visible text in them; whitespace alone
        // keeps them closed.
        ShowsNickname = HasText(parts.Nickname);
        ShowsSurnamePrefix = HasText(parts.SurnamePrefix);
    }

    public IReadOnlyList<NameTypeChoice> Types { get; }

    /// <summary>Whether focus moves to the given name, for naming someone new.</summary>
    public bool FocusesGiven { get; }

    /// <summary>Whether focus waits on the name type — for editing a person's name.</summary>
    public bool FocusesType => !FocusesGiven;

    public bool ShowsType { get; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsTypePhrase))]
    public partial NameTypeChoice? SelectedType { get; set; }

    /// <summary>Whether the name's type is spelled out rather than named by a common choice.</summary>
    public bool ShowsTypePhrase => SelectedType == NameTypes.Other;

    [ObservableProperty]
    public partial string TypePhrase { get; set; } = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Preview), nameof(HasParts))]
    public partial string Prefix { get; set; } = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Preview), nameof(HasParts))]
    public partial string Given { get; set; } = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Preview), nameof(HasParts))]
    public partial string Surname { get; set; } = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Preview), nameof(HasParts))]
    public partial string Suffix { get; set; } = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Preview), nameof(HasParts))]
    public partial string Nickname { get; set; } = "";

    public bool ShowsNickname { get; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Preview), nameof(HasParts))]
    public partial string SurnamePrefix { get; set; } = "";

    /// <summary>
    /// Whether the surname's prefix field is open. It stays open once someone has one to type.
    /// </summary>
    [ObservableProperty]
    public partial bool ShowsSurnamePrefix { get; private set; }

    /// <summary>
    /// Built fresh on each read from the cleaned fields; the preview reads it each time a part
    /// changes.
    /// </summary>
    public NameParts Parts => new(
        Clean(Prefix), Clean(Given), Clean(Nickname),
        Clean(SurnamePrefix), Clean(Surname), Clean(Suffix));

    /// <summary>Whether anything has been written for the name.</summary>
    public bool HasParts =>
        new[] { Prefix, Given, Nickname, SurnamePrefix, Surname, Suffix }.Any(HasText);

    /// <summary>The name as it will be shown, or null when nothing has been entered.</summary>
    public string? Preview => HasParts ? Texts.Names.ShownAs(PersonText.Name(Parts)) : null;

    /// <summary>The type and its wording, ready to be recorded. Throws when no type is chosen.</summary>
    public (string Type, string? Phrase) TypeToStore()
    {
        var type = SelectedType
            ?? throw new InvalidOperationException("No name type is chosen.");
        // A choice's own phrase wins; otherwise only the spelled-out type takes the typed wording,
        // trimmed, and blank wording is stored as null.
        return (type.Type, type.Phrase ?? (type == NameTypes.Other ? Clean(TypePhrase) : null));
    }

    [ObservableProperty]
    public partial FieldTaskViewModel GivenResearchTask { get; set; } = FieldTaskViewModel.None;

    [ObservableProperty]
    public partial FieldTaskViewModel SurnameResearchTask { get; set; } = FieldTaskViewModel.None;

    /// <summary>The surname ways the relationship data suggests, as buttons to take one from.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasSurnameChoices))]
    public partial IReadOnlyList<SurnameChoice> SurnameChoices { get; private set; } = [];

    public bool HasSurnameChoices => SurnameChoices.Count > 0;

    /// <summary>Says that the surname was suggested, or that the suggestions are uncertain.</summary>
    [ObservableProperty]
    public partial string? SurnameNote { get; private set; }

    /// <summary>
    /// Acts on what the relationship data suggests: offers the ways of taking the surname, and
    /// fills in the advised one unless a surname was typed by hand.
    /// </summary>
    public void Suggest(SurnameAdvice advice)
    {
        SurnameChoices = [.. advice.Suggestions.Select(s => new SurnameChoice(s, Pick))];

        // Choices are refreshed on every call, but once a surname is chosen by hand the fields and
        // note are left alone; picking a suggestion also counts as chosen, since Pick sets the
        // surname without the guard.
        if (_surnameChosen) return;

        var filled = advice.Filled;
        // The guard makes the change handlers below skip SurnameTyped, so filling in the advised
        // surname is not taken for one typed by hand and later advice can still replace it.
        _settingSurname = true;
        try
        {
        (Surname, SurnamePrefix) = (filled?.Surname ?? "", filled?.Prefix ?? "");
        // Or-assignment only ever opens the prefix field; a later suggestion without a prefix
        // never hides one already shown.
        ShowsSurnamePrefix |= filled?.Prefix is not null;
        }
        finally { _settingSurname = false; }
        // Set after the guard is lifted, because the surname setters above would otherwise be free
        // to clear the note through SurnameTyped.
        SurnameNote = filled is not null
            ? Texts.Names.SurnameSuggested
            : advice.Suggestions.Count > 0 ? Texts.Names.SurnameUncertain : null;
    }

    /// <summary>Takes one of the suggested surnames.</summary>
    private void Pick(SurnameSuggestion suggestion)
    {
        Surname = suggestion.Surname;
        SurnamePrefix = suggestion.Prefix ?? "";
        ShowsSurnamePrefix |= suggestion.Prefix is not null;
    }

    /// <summary>
    /// Marks a surname typed by hand as chosen, so later suggestions no longer overwrite it.
    /// </summary>
    private void SurnameTyped()
    {
        // Programmatic fills from Suggest land here too, so the flag is what tells them apart from
        // typing.
        if (_settingSurname) return;

        _surnameChosen = true;
        SurnameNote = null;
    }

    partial void OnGivenChanged(string value) => GivenResearchTask.Refresh();

    partial void OnSurnameChanged(string value)
    {
        SurnameResearchTask.Refresh();
        SurnameTyped();
    }

    partial void OnSurnamePrefixChanged(string value) => SurnameTyped();

    /// <summary>Fills the name in from parts found elsewhere, opening the prefix's field when there is one.</summary>
    public void Fill(NameParts parts)
    {
        // These setters run the surname handlers, so a fill marks the surname as chosen and stops
        // later suggestions from replacing it.
        Given = parts.Given ?? "";
        SurnamePrefix = parts.SurnamePrefix ?? "";
        Surname = parts.Surname ?? "";
        ShowsSurnamePrefix |= parts.SurnamePrefix is not null;
    }

    /// <summary>What to do when the name is submitted. Wired by whoever asks for the name.</summary>
    public Action? Confirm { get; set; }

    [RelayCommand]
    private void Submit() => Confirm?.Invoke();

    private static bool HasText(string? value) => !string.IsNullOrWhiteSpace(value);

    /// <summary>
    /// Blank or whitespace-only text becomes null and other text is trimmed, so "  Ann " is stored
    /// as "Ann".
    /// </summary>
    private static string? Clean(string? text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();
}

/// <summary>
/// One way of taking the surname: the name, as it would come out, and the source that suggests
/// it. Taking it fills the surname in.
/// </summary>
public sealed class SurnameChoice
{
    public SurnameChoice(SurnameSuggestion suggestion, Action<SurnameSuggestion> pick)
    {
        // The prefix is joined with one space, so prefix "van" and surname "Berg" show as "van
        // Berg".
        Text = suggestion.Prefix is null
            ? suggestion.Surname
            : $"{suggestion.Prefix} {suggestion.Surname}";
        // Any source not listed here, including ones added later, is labelled as coming from a
        // sibling.
        Source = suggestion.Source switch
        {
            SurnameSource.Patronymic => Texts.Names.FromPatronymic,
            SurnameSource.Matronymic => Texts.Names.FromMatronymic,
            SurnameSource.Father => Texts.Names.FromFather,
            SurnameSource.Mother => Texts.Names.FromMother,
            SurnameSource.Parents => Texts.Names.FromParents,
            _ => Texts.Names.FromSibling,
        };
        PickCommand = new RelayCommand(() => pick(suggestion));
    }

    public string Text { get; }
    public string Source { get; }
    public IRelayCommand PickCommand { get; }
}
