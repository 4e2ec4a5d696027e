using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// What is asked the first time the program opens: a place to keep things, maybe a first person,
/// and how to start.
/// </summary>
public sealed partial class WelcomeDialogViewModel : DialogViewModel
{
    public static string DefaultDatabaseName => Texts.Welcome.DefaultDatabaseName;

    private WelcomeChoice _choice;
    private bool _nameIsOwn;
    private bool _followingSurname;

    /// <summary>How a person is recorded.</summary>
    public IReadOnlyList<TreeChoice<string>> SexChoices { get; } =
    [
        new("M", Texts.Common.Male), new("F", Texts.Common.Female),
        new("X", Texts.Common.OtherSex), new("U", Texts.Common.Unknown),
    ];

    /// <summary>Picks a country.</summary>
    public CountryPickerViewModel Country { get; } = new(null);

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string DatabaseName { get; set; } = DefaultDatabaseName;

    [ObservableProperty] public partial string? Folder { get; set; }

    /// <summary>Asks for a folder; returns null if none is chosen.</summary>
    public Func<Task<string?>>? ChooseFolder { get; init; }

    /// <summary>Whether a folder has been chosen.</summary>
    public bool HasFolder => Folder is not null;

    /// <summary>Whether a folder can be chosen at all.</summary>
    public bool CanChooseFolder => ChooseFolder is not null;

    /// <summary>Whether there is a way of choosing a file: importing GEDCOM, or opening one.</summary>
    public bool CanPickFiles { get; init; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasPerson))]
    public partial string GivenNames { get; set; } = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasPerson))]
    public partial string Surname { get; set; } = "";

    [ObservableProperty] public partial TreeChoice<string>? SelectedSex { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsMeHelp))]
    public partial bool IsMe { get; set; }

    public string IsMeHelp => IsMe ? Texts.Welcome.IsMeHelp : Texts.Welcome.IsNotMeHelp;

    /// <summary>Whether any of the name has been given, which is all a person needs to be recorded.</summary>
    public bool HasPerson => GivenNames.Trim().Length > 0 || Surname.Trim().Length > 0;

    public override bool IsWide => true;

    public WelcomeDialogViewModel()
    {
        ConfirmText = Texts.Welcome.Create;
        CancelText = Texts.Common.Skip;
    }

    /// <summary>How the dialog was finished. Closing it any other way counts as Skip.</summary>
    public WelcomeChoice Choice => Result.IsCompleted && Result.Result ? _choice : WelcomeChoice.Skip;

    /// <summary>
    /// Only the database name is required; the first person and folder are optional.
    /// </summary>
    protected override bool CanConfirm() => DatabaseName.Trim().Length > 0;

    /// <summary>
    /// The first person, made up of what has been written. Null if none of the name was given.
    /// </summary>
    public PersonInput? ToPersonInput()
    {
        if (!HasPerson) return null;

        // Blank parts become null instead of empty strings, and the rest are trimmed.
        NameParts name = new(
            Given: Clean(GivenNames), Surname: Clean(Surname));
        NameTypeChoice type = NameTypes.Birth;

        // With no sex chosen the person is recorded as "U"; IsMe gives true or nothing, never
        // false.
        return new PersonInput(SelectedSex?.Value ?? "U",
            IsMe ? (bool?)true : null,
            new NameInput(type.Type, type.Phrase, name, Form: "normalized"), null, null, null
        );
    }

    /// <summary>
    /// Carries on what was already written when the chooser is opened again — so what has been
    /// typed is not lost when one of its windows is used instead. Whether the database's name was
    /// the person's own carries on too.
    /// </summary>
    public void KeepFrom(WelcomeDialogViewModel? earlier)
    {
        if (earlier is null) return;
        // Setting Surname here may rename the database; DatabaseName is copied afterwards and
        // overrides that.
        GivenNames = earlier.GivenNames;
        Surname = earlier.Surname;
        SelectedSex = earlier.SelectedSex;
        IsMe = earlier.IsMe;
        DatabaseName = earlier.DatabaseName;
        // Copied after DatabaseName, because setting the name here marks it as the user's own;
        // this restores the earlier window's state.
        _nameIsOwn = earlier._nameIsOwn;
        Folder = earlier.Folder;
        Country.Selected = earlier.Country.Selected;
    }

    private static string? Clean(string? text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();

    [RelayCommand]
    private async Task PickFolder()
    {
        // A cancelled chooser returns null and leaves any earlier folder in place.
        if (ChooseFolder is not null && await ChooseFolder() is { } folder) Folder = folder;
    }

    [RelayCommand] private void ImportGedcom() => Choose(WelcomeChoice.ImportGedcom);
    [RelayCommand] private void OpenExisting() => Choose(WelcomeChoice.OpenExisting);
    [RelayCommand] private void OpenTreePackage() => Choose(WelcomeChoice.OpenTreePackage);

    private void Choose(WelcomeChoice choice)
    {
        // Stored before closing, so Choice reads it once Result is complete and true.
        _choice = choice;
        Close(true);
    }

    /// <summary>The database's name follows the surname, until its own name is typed.</summary>
    partial void OnDatabaseNameChanged(string value)
    {
        // Any change not made by the surname counts as the user's own name, including one copied
        // in by KeepFrom.
        if (!_followingSurname) _nameIsOwn = true;
    }

    /// <summary>A new database is named for its subject, until its own name is typed.</summary>
    partial void OnSurnameChanged(string value)
    {
        // Once the user has typed a name of their own, the surname no longer changes it.
        if (_nameIsOwn) return;

        // Raised around the assignment so OnDatabaseNameChanged can tell this change from the
        // user's typing and leave _nameIsOwn false.
        _followingSurname = true;
        // An empty or all-space surname falls back to the default name rather than naming the
        // database after nothing.
        DatabaseName = value.Trim() is { Length: > 0 } surname
            ? Texts.Welcome.SurnameDatabaseName(surname) : DefaultDatabaseName;
        _followingSurname = false;
    }
}
