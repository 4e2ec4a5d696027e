using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>Ties one person's relatives to close kin: who they are, context, and the table.</summary>
/// <remarks>Either <see cref="Person"/> is already chosen — aimed at one called — or it is picked here first.</remarks>
public sealed partial class LinkRelativesDialogViewModel : DialogViewModel
{
    private readonly RelativeLookup _relatives;
    private readonly Action<Action> _onUiThread;
    private RelativeFacts? _facts;
    private int _reading;

    public LinkRelativesDialogViewModel(RelativeLookup relatives, Action<Action> onUiThread, PersonOption? person,
        Func<Guid, string> nameOf, bool choosesPerson = false, IReadOnlyList<PersonOption>? suggestions = null)
    {
        _relatives = relatives;
        _onUiThread = onUiThread;
        // The table reads facts lazily through this delegate, so it always sees whatever the
        // latest read stored, or null while one runs.
        Table = new RelationTable(relatives, onUiThread, () => _facts, nameOf);
        Table.Changed += (_, _) => ConfirmCommand.NotifyCanExecuteChanged();
        if (choosesPerson)
        {
            var open = relatives.Search;
            if (open is not null)
            {
                PersonSearch = open(Choose);
                PersonSearch.Placeholder = Texts.Links.SearchOtherParent;
            }
        }
        // Suggestions only mean anything while picking a person; otherwise the list stays empty
        // even if some were passed.
        Suggestions = choosesPerson ? suggestions ?? [] : [];
        // Choosing goes through the same path as a search pick, so the facts read starts at once
        // for a preset person.
        if (person is not null) Choose(person);
    }

    public override bool IsResizable => true;
    /// <summary>An optional note above the table — the person already called, when one is aimed here.</summary>
    public string? Intro { get; init; }
    public bool HasIntro => Intro is not null;
    public RelationTable Table { get; }
    /// <summary>Looking for a second parent: the other people in the tree to choose from. Null otherwise.</summary>
    public PersonSearchViewModel? PersonSearch { get; }
    /// <summary>Whether the dialog is also picking who the table is linked to.</summary>
    public bool ChoosesPerson => PersonSearch is not null;
    public string TableHeading => ChoosesPerson ? Texts.Links.ChildrenHeading : Texts.Links.RelativesHeading;
    /// <summary>The people <see cref="ShowsPersonSearch"/> offers — empty when nobody fits.</summary>
    public IReadOnlyList<PersonOption> Suggestions { get; }
    /// <summary>Whether there are any people for <see cref="ShowsPersonSearch"/> to list.</summary>
    public bool HasSuggestions => Suggestions.Count > 0;
    /// <summary>The marriage the people being linked form, when the link completes one — carried into the link.</summary>
    public Guid? CompletesCouple { get; init; }
    /// <summary>Whether the page can also step sideways to record someone new instead.</summary>
    public bool OffersNewPerson { get; init; }
    /// <summary>Set when the dialog closed because that option was chosen, so the caller records the new person.</summary>
    public bool AddNewInstead { get; private set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasPerson), nameof(ShowsPersonSearch))]
    public partial PersonOption? Person { get; private set; }

    public bool HasPerson => Person is not null;
    /// <summary>Whether the person is still to be found — so the screen offers a search.</summary>
    public bool ShowsPersonSearch => ChoosesPerson && Person is null;
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasPersonNotice))]
    public partial string? PersonNotice { get; private set; }
    public bool HasPersonNotice => PersonNotice is not null;

    [RelayCommand]
    private void Choose(PersonOption? person)
    {
        if (person is null) return;
        Person = person;
        PersonNotice = null;
        // Facts for the previous person must not judge rows while the new read is pending, so they
        // are cleared first.
        _facts = null;
        Table.Subject = person.Name;
        ConfirmCommand.NotifyCanExecuteChanged(); // the page may not be actionable until this read resolves
        // Each choice bumps the counter, so only the newest read may apply its facts; an earlier
        // read finishing late is dropped.
        _ = ReadFactsAsync(person, ++_reading);
    }

    /// <summary>Let go of the chosen person and search again. Shown by
    /// <see cref="ShowsPersonSearch"/> — never by a caller aiming at one already.</summary>
    [RelayCommand]
    private void ChangePerson()
    {
        if (!ChoosesPerson) return;
        Person = null;
        PersonNotice = null;
        _facts = null;
        _reading++; // a read still running for the dropped person says nothing
        Table.Check();
        ConfirmCommand.NotifyCanExecuteChanged();
    }

    [RelayCommand]
    private void AddNew()
    {
        AddNewInstead = true;
        Close(false);
    }

    /// <summary>Read the person's own facts, so the table can tell duplicates and existing spouses.</summary>
    /// <remarks>A read for someone deselected meanwhile says nothing.</remarks>
    private async Task ReadFactsAsync(PersonOption person, int reading)
    {
        RelativeFacts? facts = null;
        string? error = null;
        // The read runs off the UI thread and is never cancelled; staleness is judged by the
        // counter, not by cancellation.
        try { facts = await _relatives.ReadFacts(person.Id, CancellationToken.None).ConfigureAwait(false); }
        catch (Exception e) when (e is InvalidOperationException or IOException) { error = e.Message; }
        // Results go back through the UI-thread callback, since they set bound properties and
        // recheck the table.
        _onUiThread(() =>
        {
            if (reading != _reading) return;
            // A read that returns no facts, without an error, means the person has gone from the
            // tree, and that is said instead of leaving the notice empty.
            PersonNotice = error ?? (facts is null ? Texts.Relations.NoLongerInTree(person.Name) : null);
            _facts = facts;
            Table.Check(); // what was typed before the facts arrived is judged now
            ConfirmCommand.NotifyCanExecuteChanged(); // a page that waited on this read may be actionable now
        });
    }

    /// <summary>
    /// Confirm needs a person, at least one row, and a table ready to link; all three can change,
    /// hence the repeated notifications.
    /// </summary>
    protected override bool CanConfirm() =>
        Person is not null && Table.Rows.Count > 0 && Table.IsReady;

    public RelativesLink ToLink() =>
        new((Person ?? throw new InvalidOperationException("No one is chosen.")).Id, Table.ToInputs(), CompletesCouple);

    /// <remarks>A group of children is the parent's children as a unit, phrased as one act — not each of them in turn.</remarks>
    public Phrase Description()
    {
        var of = Person?.Name ?? "";
        var relatives = Table.Rows.Where(r => r.SelectedKind is not null).ToList();
        // When every chosen kind is Child, the person is phrased as the parent of the named
        // children, as one act.
        if (relatives.Count > 0 && relatives.All(r => r.SelectedKind?.Value == RelationKind.Child))
            return Linked(QuickActions.ParentKind(Person?.Sex), of, Names(relatives.Select(r => r.Name).ToList()));
        // Otherwise one relative is phrased by kind, and two or more fall back to a count.
        if (relatives.Count == 1) return Linked(relatives[0].SelectedKind!.Value, relatives[0].Name, of);
        return Texts.EditHistory.LinkedRelatives(relatives.Count, of);
    }

    private static Phrase Linked(RelationKind kind, string name, object of) => kind switch
    {
        RelationKind.Father => Texts.EditHistory.LinkedAsFather(name, of),
        RelationKind.Mother => Texts.EditHistory.LinkedAsMother(name, of),
        RelationKind.Parent => Texts.EditHistory.LinkedAsParent(name, of),
        RelationKind.Child => Texts.EditHistory.LinkedAsChild(name, of),
        RelationKind.Partner => Texts.EditHistory.LinkedAsPartner(name, of),
        _ => Texts.EditHistory.LinkedAsSibling(name, of),
    };

    /// <remarks>A group of children is phrased as the parent's children, so it names them — one bare name can't stand
    /// for several.</remarks>
    private static object Names(IReadOnlyList<string> names) => names.Count > 1
        ? Texts.EditHistory.Both(string.Join(", ", names.Take(names.Count - 1)), names[^1])
        : (Phrase)string.Concat(names);
}
