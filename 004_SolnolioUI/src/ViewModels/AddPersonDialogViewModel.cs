using System.Collections.ObjectModel;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>A standalone dialog that describes a new person. Nothing is
/// written here; <see cref="ToInput"/> only hands the answer back.</summary>
public sealed partial class AddPersonDialogViewModel : PersonFieldsDialogViewModel {

    /// <summary>How long to wait for the typing to settle before looking
    /// for people who may be the same one.</summary>
    static readonly TimeSpan DuplicateDelay = TimeSpan.FromMilliseconds(200);

    readonly IReadOnlyList<PersonListEntry> _people;
    readonly Action<Action> _onUiThread;

    /// <summary>The name keys of every person, built the first
    /// time someone is looked for.</summary>
    readonly Lazy<List<(PersonListEntry Person, NameKeys Keys)>> _index;

    // How a date year is read out of the rows.
    readonly DateInputParser? _parser;
    readonly DateFormatter? _dates;
    readonly bool _normalizeDates;

    // The one place-name gazetteer, shared with the edit page, its
    // formatter for pre-filling rows, and the country a bare name is
    // read against.
    readonly Gazetteer? _places;
    readonly PlaceFormatter? _placeFormatter;
    readonly string? _defaultCountry;

    // The completer is shared with the edit page.
    readonly Task<PlaceCompleter>? _placeCompleter;

    /// <summary>The menu every row's combobox drops down. Built once.</summary>
    readonly IReadOnlyList<EventTypeMenuItem> _typeMenu;

    /// <summary>The duplicate search last scheduled; a newer one cancels it.</summary>
    CancellationTokenSource? _search;

    /// <summary>Reads the recorded sex of a person, to learn which given
    /// names go with which sex.</summary>
    readonly Func<Guid, string?>? _sexOf;

    /// <summary>The learned name list, read the first time a given name
    /// needs guessing from it.</summary>
    Task<GivenNameSexes>? _nameSexes;

    /// <summary>True once the user has chosen a sex, so the guess no
    /// longer moves it.</summary>
    bool _sexChosen;

    /// <summary>True while the guess itself is being written, so the
    /// resulting change of sex does not read as a choice.</summary>
    bool _settingGuess;

    /// <summary>Reads the family and spellings the surname suggestion
    /// draws on.</summary>
    readonly SurnameLookup? _surnames;

    /// <summary>The learned patronymic spellings, read the first time a
    /// family is read.</summary>
    Task<PatronymicSpellings>? _spellings;

    // The family reading under way, the relatives it was started for,
    // and the task that does it.
    CancellationTokenSource? _surnameRead;
    string? _surnameRows;
    Task? _surnameReading;

    /// <summary>The birth sort the duplicates were last looked for with.</summary>
    int? _lastBirthSort;

    /// <summary>The family last read for the relatives. Everything the
    /// suggestion reads.</summary>
    SurnameFamilyFacts _surnameFamily = SurnameFamilyFacts.Empty;

    public ObservableCollection<NewEventRow> Events { get; } = new();

    /// <summary>The relatives the duplicates were last looked for with.</summary>
    HashSet<Guid> _relativesSearched = [];

    /// <summary>The relatives of the person entered here. Null when there
    /// is no relative search to find them with.</summary>
    public RelationTable? Relationships { get; }

    public bool ShowsRelations => Relationships is not null;

    /// <summary>The relatives added under the names panel.</summary>
    public ObservableCollection<NewRelationRow> Relations
        => Relationships?.Rows ?? [];

    /// <summary>Adds a parent or child the caller asked about by name,
    /// rather than one the user typed here. Relations only; anywhere else
    /// there is nothing to add it to.</summary>
    public void AddRelative(PersonOption person, RelationKind? kind)
        => Relationships?.Add(person, kind);

    /// <summary>The date columns being typed in, gathered from the rows so
    /// the table always reads what the form would save.</summary>
    RelativeFacts Self() {
        var rows = FilledRows;
        var birth = VitalEvents.PickBirth(rows, r => r.Vital);
        var death = VitalEvents.PickDeath(rows, r => r.Vital);
        var date = birth?.Item1.Date.ToColumns();
        return new RelativeFacts(Guid.Empty, SelectedSex.Value, LifeDates.From(
            date?.Min, date?.Max, birth?.Item2 ?? false, death?.Item1.Date.ToColumns()?.Max),
            []);
    }

    public AddPersonDialogViewModel(
        IReadOnlyList<PersonListEntry> people,
        IReadOnlyList<EventTypeRecord> types,
        Action<Action> onUiThread,
        DateInputParser? parser = null,
        DateFormatter? dates = null,
        bool normalizeDates = false,
        Func<DateOnly>? today = null,
        RelativeLookup? relatives = null,
        Gazetteer? places = null,
        PlaceFormatter? placeFormatter = null,
        string? defaultCountry = null,
        Task<PlaceCompleter>? placeCompleter = null,
        IReadOnlyDictionary<string, int>? typeUses = null,
        Func<Guid, string?>? sexOf = null,
        SurnameLookup? surnames = null) : base("U", null, today) {
        _sexOf = sexOf;
        _surnames = surnames;
        _places = places;
        _placeFormatter = placeFormatter;
        _defaultCountry = defaultCountry;
        _placeCompleter = placeCompleter;

        _people = people;
        _onUiThread = onUiThread;
        _parser = parser;
        _dates = dates;
        _normalizeDates = normalizeDates;

        // Only people with name parts can be matched. The keys are built on the first search, not
        // when the dialog opens.
        _index = new Lazy<List<(PersonListEntry, NameKeys)>>(
            () => people
                .Where(p => p.Parts is not null)
                .Select(p => (p, Keys: NameMatcher.Keys(p.Parts!)))
                .ToList());

        Name = new NameFieldsViewModel(null, true) { Confirm = Submit };

        // A changed name means the duplicate list is out of date, and
        // may mean a different sex fits the name.
        Name.PropertyChanged += (_, e) => {
            Changed();
            if (e.PropertyName == nameof(NameFieldsViewModel.Preview)) {
                ScheduleDuplicates();
                _ = GuessSexAsync();
            }
        };

        EventTypes = [.. EventTypeOrder.Grouped(types.Where(static t => !t.IsCouple))
            .Select(t => new EventTypeChoice(t, t.Name))];
        _typeMenu = EventTypeMenuItem.Build(EventTypes, typeUses);

        // Birth and death start as blank rows; the rest are added by
        // the user so the form is not crowded.
        foreach (var code in new[] { "BIRT", "DEAT" }) {
            var choice = EventTypes.FirstOrDefault(t => t.Type.Code == code);
            if (choice is not null) {
                AddRow(choice);
            }
        }

        // The table exists only when a relative search is given. Otherwise Relations is an empty
        // list and CanUseExisting stays false.
        Relationships = relatives?.Search is null ? null : new RelationTable(
            relatives, onUiThread, Self, id => _people.FirstOrDefault(p => p.Id == id)?.Name);
        if (Relationships is not null) {
            Relationships.Changed += (_, _) => {
                Changed();

                // Using an existing person depends on there being a
                // relative; the family read suggests a surname.
                OnPropertyChanged(nameof(CanUseExisting));
                _ = ReadSurnameFamilyAsync();
                // The search runs again only when the set of related people changes. A changed
                // kind alone does not change who is left out.
                if (!_relativesSearched.SetEquals(Relations.Select(r => r.Person.Id))) {
                    _relativesSearched = [.. Relations.Select(r => r.Person.Id)];
                    ScheduleDuplicates();
                }
            };
        }

        // The sex the base set in its constructor is not a user choice, so guessing starts open.
        _sexChosen = false;
    }

    public override bool IsResizable => true;

    public NameFieldsViewModel Name { get; }

    public IReadOnlyList<EventTypeChoice> EventTypes { get; }

    /// <summary>
    /// Substitute events such as burial count as a death too.
    /// </summary>
    protected override bool HasDeath => FilledRows.Any(r => VitalEvents.Death.Contains(r.SelectedType!.Type.Code) || VitalEvents.DeathSubstitutes.Contains(r.SelectedType!.Type.Code));

    /// <summary>The sort key of the birth picked from the rows, so the
    /// duplicate lookup can weigh how far apart two people are born.</summary>
    protected override int? BirthSort => VitalEvents.PickBirth(FilledRows, r => r.Vital)?.Item1.Vital.DateSort;

    void RowChanged() {
        Relationships?.Check();
        // A recorded death means someone died, so the living answer
        // cannot still be yes.
        if (HasDeath && SelectedLiving.Value == LivingChoice.Living) {
            SelectedLiving = LivingChoices[0];
        }
        DatesChanged();
        Changed();
        SuggestSurname();

        // Only a changed birth date calls for looking again.
        var sort = BirthSort;
        if (sort != _lastBirthSort) {
            _lastBirthSort = sort;
            ScheduleDuplicates();
        }
    }

    void Changed() {
        ConfirmCommand.NotifyCanExecuteChanged();
        SaveAndAddAnotherCommand.NotifyCanExecuteChanged();
    }

    [RelayCommand]
    void AddEvent() => AddRow(null);

    void AddRow(EventTypeChoice? type) {
        var row = new NewEventRow(_typeMenu, type, RemoveRow, Submit,
            _parser, _dates, _normalizeDates, _places, _placeFormatter,
            _defaultCountry, _placeCompleter);
        row.PropertyChanged += (_, _) => RowChanged();
        Events.Add(row);
        Changed();
    }

    void RemoveRow(NewEventRow row) {
        if (Events.Remove(row)) {
            RowChanged();
        }
    }

    /// <summary>
    /// Rows count only when they have content and a type. The empty starting Birth and Death rows
    /// are neither saved nor read.
    /// </summary>
    List<NewEventRow> FilledRows => [.. Events.Where(static r => !r.IsEmpty && r.SelectedType is not null)];

    /// <summary>True while the sex shown was guessed from the given name
    /// rather than chosen.</summary>
    [ObservableProperty]
    public partial bool SexIsGuessed { get; private set; }

    protected override void SexChanged() {
        if (!_settingGuess) {
            _sexChosen = true;
            SexIsGuessed = false;
        }
        Relationships?.Check();
        Changed();
        SuggestSurname();
    }

    /// <summary>Reads the family of the relatives whose kind is set, and
    /// then suggests a surname from it. The same relatives as the reading
    /// under way get that reading back.</summary>
    public Task ReadSurnameFamilyAsync() {
        if (_surnames is null) {
            return Task.CompletedTask;
        }

        // The same relatives as last time need no second reading.
        List<(Guid Id, RelationKind Kind)> named = [.. Relations
            .Where(static r => r.SelectedKind is not null)
            .Select(r => (r.Person.Id, r.SelectedKind!.Value))];
        string key = string.Join(";", named.Select(static r => $"{r.Id}:{r.Kind}"));
        // The same set of relatives and kinds gets the reading already under way or done, not a
        // second read. The key holds ids with kinds, so changing only a kind also forces a new
        // read.
        if (key == _surnameRows && _surnameReading is { } reading) {
            return reading;
        }
        _surnameRows = key;
        // Cancels any older reading; the new source also becomes the one ReadSurnameFamilyAsync
        // checks against before it writes.
        _surnameRead?.Cancel();
        CancellationTokenSource read = _surnameRead = new();

        // The spellings are learned once and kept.
        _spellings ??= Task.Run(_surnames.LearnSpellings);
        return _surnameReading = ReadSurnameFamilyAsync(_surnames, named, read);
    }

    /// <summary>The reading itself: off the UI thread, then back on, and
    /// only if no later reading has started. A cancelled or failed
    /// reading is dropped.</summary>
    async Task ReadSurnameFamilyAsync(
        SurnameLookup surnames,
        IReadOnlyList<(Guid Id, RelationKind Kind)> rows,
        CancellationTokenSource read) {

        SurnameFamilyFacts family;
        try {
            family = await surnames.ReadFamily(rows, read.Token)
                .ConfigureAwait(false);
            // Waits for the spellings too, so a suggestion built from this family can read them. A
            // failure in either await drops this reading.
            await _spellings!.ConfigureAwait(false);
        } catch (Exception e) when (e is OperationCanceledException
            or InvalidOperationException
            or IOException) {
            return;
        }
        // Hops back to the UI thread before touching state. Only the latest reading may write the
        // family: a slower, older read that finishes after a newer one started fails the reference
        // check and is dropped.
        _onUiThread(() => {
            if (ReferenceEquals(read, _surnameRead)) {
                _surnameFamily = family;
                SuggestSurname();
            }
        });
    }

    /// <summary>Suggests a surname from the family read, the sex, the
    /// birth year and the birth country. Clears the suggestion while no
    /// family is known.</summary>
    void SuggestSurname() {
        if (_surnames is null) {
            return;
        }
        var family = _surnameFamily.Family;
        if (family.IsEmpty) {
            Name.Suggest(SurnameAdvice.None);
            return;
        }

        // The typed birth year, else one estimated from the family.
        int? year = BirthSort is { } sort ? sort / 10000
            : ChildSurnames.EstimateYear(family);
        // The birth place's country comes first, then where the family lived in that year, then
        // the default.
        var country = BirthCountry() ?? _surnameFamily.CountryAt(year) ?? _defaultCountry;
        var spellings = _spellings is not null
            && _spellings.IsCompletedSuccessfully ? _spellings.Result : null;
        Name.Suggest(ChildSurnames.Suggest(
            family, SelectedSex.Value, country, year, spellings));
    }

    /// <summary>The country of the picked birth's place, when the place
    /// can be looked up.</summary>
    string? BirthCountry() =>
        VitalEvents.PickBirth(FilledRows, r => r.Vital)?.Item1.Place.LookupTarget()?.Item2;

    /// <summary>Guesses the sex from the given name, unless the user has
    /// chosen one. The name list is learned off the UI thread.</summary>
    public async Task GuessSexAsync() {
        if (_sexOf is null || _sexChosen) {
            return;
        }
        string given = Name.Parts.Given;
        _nameSexes ??= Task.Run(() => GivenNameSexes.Learn(
            _people
                .Where(static p => p.Parts is not null)
                .Select(p => (p.Parts!.Given, _sexOf(p.Id)))));
        // Once the list is learned, the guess is applied at once, on the calling thread, with no
        // hop.
        if (_nameSexes.IsCompletedSuccessfully) {
            ApplyGuess(given, _nameSexes.Result.Guess(given));
            return;
        }
        // The first call waits for the learning off the UI thread, then posts the result back
        // through _onUiThread.
        var sexes = await _nameSexes.ConfigureAwait(false);
        string guess = sexes.Guess(given);
        _onUiThread(() => ApplyGuess(given, guess));
    }

    /// <summary>Shows the guess, if the given name is still the one it
    /// was made for and no sex has been chosen since.</summary>
    void ApplyGuess(string given, string guess) {
        // The guess may arrive after an await. It is dropped if the given name changed meanwhile
        // or the user picked a sex.
        if (_sexChosen || Name.Parts.Given != given) {
            return;
        }
        // The flag makes SexChanged treat this write as a guess rather than a choice. The finally
        // clears it even if the assignment throws, so later user changes still count as choices.
        _settingGuess = true;
        try {
            SelectedSex = SexChoices.First(c => c.Value == guess);
        } finally {
            _settingGuess = false;
        }
        // "U" is the unknown value the base starts with, so guessing it is not shown as a guess.
        SexIsGuessed = guess != "U";
    }

    [ObservableProperty]
    public partial string Note { get; set; } = "";

    /// <summary>People already in the tree who may be the one entered.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasDuplicates), nameof(DuplicatesHeading))]
    public partial IReadOnlyList<DuplicateCandidate> Duplicates { get; private set; } = [];

    public bool HasDuplicates => Duplicates.Count > 0;

    public string DuplicatesHeading => Duplicates.Count != 1
        ? Texts.Edit.MayBeInTreeMany
        : Texts.Edit.MayBeInTreeOne;

    /// <summary>The existing person to open in place of adding one.</summary>
    public Guid? OpenInstead { get; private set; }

    [RelayCommand]
    void OpenExisting(DuplicateCandidate? candidate) {
        if (candidate is null) {
            return;
        }
        OpenInstead = candidate.Id;
        Close(false);
    }

    public bool CanUseExisting => Relations.Count > 0;

    /// <summary>The existing person to relate in place of adding one.</summary>
    public DuplicateCandidate? UseInstead { get; private set; }

    [RelayCommand]
    void UseExisting(DuplicateCandidate? candidate) {
        // Relating an existing person only makes sense when there is a relative to relate them to.
        if (candidate is null || !CanUseExisting) {
            return;
        }
        UseInstead = candidate;
        Close(false);
    }

    /// <summary>Looks for duplicates once the typing has paused, dropping
    /// any search scheduled before.</summary>
    void ScheduleDuplicates() {
        _search?.Cancel();
        var search = _search = new CancellationTokenSource();
        // Each keystroke cancels the previous delay, so only the last one within 200 ms reaches
        // FindDuplicatesAsync. OnlyOnRanToCompletion keeps a cancelled delay from running the
        // search at all.
        Task.Delay(DuplicateDelay, search.Token).ContinueWith(
            _ => _onUiThread(() => _ = FindDuplicatesAsync()),
            search.Token,
            TaskContinuationOptions.OnlyOnRanToCompletion,
            TaskScheduler.Default);
    }

    /// <summary>Asks what the tree already knows about a name the user
    /// recognises. Run after a pause, off the UI thread; whatever answer
    /// comes back for a name that has since changed is thrown away.</summary>
    public async Task FindDuplicatesAsync() {
        var typed = NameMatcher.Keys(Name.Parts);

        // Everything in the tree that could be the same person, scored
        // and put in order. The years are only the ones being typed; an
        // empty year means the name alone has to carry it.
        int? year = BirthSort is { } sort ? sort / 10000 : null;

        // Anyone already among the relatives is left out.
        var relatives = Relations.Select(r => r.Person.Id).ToHashSet();
        // The source current when this search began. The answer is kept only if no later
        // ScheduleDuplicates has replaced it, so a slow search cannot overwrite results for a
        // newer name.
        var version = _search;
        var found = await Task.Run(() => (
            from p in _index.Value
            where !relatives.Contains(p.Person.Id)
            let score = NameMatcher.Score(typed, year, p.Keys, p.Person.BirthSort / 10000)
            where score > 0
            orderby score descending,
                year is { } y && p.Person.BirthSort is { } b ? Math.Abs(b / 10000 - y) : int.MaxValue
            select (p.Person, score)).Take(5).Select(static p =>
            new DuplicateCandidate(p.Person.Id, p.Person.Name, p.Person.Life, p.Person.Parts)).ToList())
            .ConfigureAwait(false);
        _onUiThread(() => {
            if (ReferenceEquals(version, _search)) {
                Duplicates = found;
            }
        });
    }

    /// <summary>True when the dialog was closed to add another person.</summary>
    public bool AddAnother { get; private set; }

    [RelayCommand(CanExecute = nameof(CanConfirm))]
    void SaveAndAddAnother() {
        AddAnother = true;
        Close(true);
    }

    /// <summary>
    /// Every row, empty ones included, must report itself complete, and relations must be ready
    /// when present.
    /// </summary>
    protected override bool CanConfirm()
        => Name.HasParts
            && Events.All(static r => r.IsComplete)
            && (Relationships?.IsReady ?? true);

    void Submit() {
        // Enter from a field goes through the same check as the button.
        if (ConfirmCommand.CanExecute(null)) {
            ConfirmCommand.Execute(null);
        }
    }

    /// <summary>The person as entered, ready to be saved.</summary>
    public PersonInput ToInput() {
        var (type, display) = Name.TypeToStore();
        var name = new NameInput(type, display, Name.Parts, null, "normalized", null, null, true, null);
        return new PersonInput(SelectedSex.Value, Living, name,
            [.. FilledRows.Select(static r => r.ToInput())],
            Clean(Note),
            Relationships?.ToInputs() ?? Array.Empty<RelationInput>());
    }

    static string? Clean(string text)
        => string.IsNullOrWhiteSpace(text) ? null : text.Trim();
}
