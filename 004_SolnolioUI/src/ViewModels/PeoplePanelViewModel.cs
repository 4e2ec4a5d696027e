/*
 * Backs the people panel, which shows pinned and recent people and a flat list that is either the
 * whole directory or the result of a name search and/or a filter by sex, labels and tags. Attach
 * subscribes to the directory, calls Use and runs Refresh; Detach undoes this and cancels any
 * search in flight. Refresh copies the directory's lists and runs Search again only when the
 * directory's All list is a new reference. A search with text or a filter runs on a background
 * task, and its result is sent back through the UI-thread callback. After any list change, Select
 * highlights the current person in each list, and a user selection opens that person through the
 * open delegate.
 */
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

public sealed partial class PeoplePanelViewModel : ViewModelBase
{
    /// <summary>
    /// The directory is the shared source of All, Pinned, Recent, Tags and Counts, and its lists
    /// are compared by reference to tell whether they changed.
    /// </summary>
    private readonly PeopleDirectory _directory;
    /// <summary>
    /// Called with the trimmed text, a result cap, an optional predicate limiting which ids may
    /// match, and a token; the returned ids are mapped back to entries through the directory.
    /// </summary>
    private readonly Func<string, int, Func<Guid, bool>?, CancellationToken, Task<IReadOnlyList<Guid>>> _find;
    /// <summary>
    /// Applied only to searches started by typing, so each keystroke cancels the previous search
    /// while it is still waiting.
    /// </summary>
    private static readonly TimeSpan SearchDelay = TimeSpan.FromMilliseconds(120);
    /// <summary>
    /// Only its completion state is read, to decide whether the heading should say the search is
    /// being prepared.
    /// </summary>
    private readonly Func<Task> _searchReady;
    private readonly PersonPageSettings _settings;
    /// <summary>
    /// Every property set made by the background search goes through this callback.
    /// </summary>
    private readonly Action<Action> _onUiThread;
    private readonly Action<Guid> _open;
    private readonly Func<Guid, bool>? _openInNewTab;
    private readonly PeopleScores? _scores;
    /// <summary>
    /// Token source of the search in flight, or null; Replace and Cancel keep at most one live.
    /// </summary>
    private CancellationTokenSource? _search;
    /// <summary>
    /// Id of the person shown on the person page; Chosen skips it and Select highlights it.
    /// </summary>
    private Guid? _current;
    /// <summary>
    /// Guards Attach and Detach so the Changed subscription and the Use/Release calls stay
    /// balanced.
    /// </summary>
    private bool _attached;
    /// <summary>
    /// The directory's All list that the current matches were computed from; Detach clears it so
    /// the next Attach searches again.
    /// </summary>
    private IReadOnlyList<PersonListEntry>? _searched;
    /// <summary>
    /// The Tags list that TagChoices was built from: a new reference rebuilds the choices, the same
    /// one only updates their counts.
    /// </summary>
    private IReadOnlyList<TagRecord>? _tagsListed;
    /// <summary>
    /// True while Select writes the selection properties, so their change handlers do not open
    /// anyone.
    /// </summary>
    private bool _selecting;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsSearching), nameof(IsFiltered), nameof(ShowsGroups), nameof(AllHeading))]
    private string _searchText = "";

    public PeoplePanelViewModel(
        PeopleDirectory directory, PersonPageSettings settings,
        Action<Action> onUiThread, Action<Guid> open,
        Func<string, int, Func<Guid, bool>?, CancellationToken, Task<IReadOnlyList<Guid>>> find,
        Func<Task>? searchReady = null, PeopleFilter? filter = null,
        Func<Guid, bool>? openInNewTab = null,
        PeopleScores? scores = null)
    {
        _scores = scores;
        _openInNewTab = openInNewTab;
        _directory = directory;
        _find = find;
        // Without a readiness task, search counts as ready at once and the preparing heading never
        // shows.
        _searchReady = searchReady ?? (() => Task.CompletedTask);
        _settings = settings;
        _onUiThread = onUiThread;
        _open = open;
        Filter = filter ?? PeopleFilter.None;
        SexChoices = [
            new PeopleSexChoice(this, "M", Texts.Common.Male),
            new PeopleSexChoice(this, "F", Texts.Common.Female),
            new PeopleSexChoice(this, "X", Texts.Common.OtherSex),
            new PeopleSexChoice(this, "U", Texts.Common.Unknown),
        ];
        List<PeopleFilterChoice> labels = [];
        // Built in enum order, which RefreshFilter relies on when it zips these choices with the
        // enum values.
        labels.AddRange(Enum.GetValues<PeopleLabel>().Select(LabelChoice));
        LabelChoices = labels;
        // Fills counts, tag choices and chips before Attach, so the panel shows the initial filter
        // right away.
        RefreshFilter();
    }

    /// <summary>
    /// Whitespace-only text counts as no search.
    /// </summary>
    public bool IsSearching => SearchText.Trim().Length > 0;
    public bool IsFiltered => IsSearching || IsFiltering;
    public bool ShowsGroups => !IsSearching && !IsFiltering;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(PinnedHeading), nameof(HasNoPinned))]
    private IReadOnlyList<PersonListEntry> _pinned = [];

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(RecentHeading), nameof(HasNoRecent))]
    private IReadOnlyList<PersonListEntry> _recent = [];

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(AllHeading), nameof(HasNoMatches))]
    private IReadOnlyList<PersonListEntry> _matches = [];

    [ObservableProperty]
    private bool _isLoading;

    public bool HasNoPinned => Pinned.Count == 0;
    public bool HasNoRecent => Recent.Count == 0;
    /// <summary>
    /// Stays false while the directory loads, so the empty message does not flash before data
    /// arrives.
    /// </summary>
    public bool HasNoMatches => Matches.Count == 0 && !IsLoading;

    public string NoMatchesText =>
        IsFiltering ? Texts.People.NoMatchesFiltered : Texts.People.NoMatches;
    public string PinnedHeading => Texts.People.PinnedHeading(Pinned.Count);
    public string RecentHeading => Texts.People.RecentHeading(Recent.Count);
    /// <summary>
    /// For example, a filter matching 12 of 300 people without search text shows
    /// FilteredHeading(12, 300).
    /// </summary>
    public string AllHeading => IsSearching
        ? (IsPreparingSearch ? Texts.People.PreparingSearch
            : Texts.People.MatchesHeading(Matches.Count))
        : IsFiltering
            ? Texts.People.FilteredHeading(Matches.Count, _directory.All.Count)
            : Texts.People.AllHeading(Matches.Count);

    // True while a name search waits for the search to be ready, so the heading
    // states what it is doing.
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(AllHeading))]
    private bool _isPreparingSearch;

    public bool ShowPinned
    {
        get => _settings.ShowPinned;
        // Writes through to the settings object and raises the change only when the value differs.
        set => SetProperty(_settings.ShowPinned, value, _settings,
            static (s, v) => s.ShowPinned = v, nameof(ShowPinned));
    }

    public bool ShowRecent
    {
        get => _settings.ShowRecent;
        set => SetProperty(_settings.ShowRecent, value, _settings,
            static (s, v) => s.ShowRecent = v, nameof(ShowRecent));
    }

    public bool ShowAll
    {
        get => _settings.ShowAllPeople;
        set
        {
            if (SetProperty(_settings.ShowAllPeople, value, _settings,
                static (s, v) => s.ShowAllPeople = v, nameof(ShowAll)))
            {
                // ListsAll depends on ShowAll, so it is raised whenever the setting actually
                // changes.
                OnPropertyChanged(nameof(ListsAll));
            }
        }
    }

    // The flat list is shown whenever it is switched on, asked for through the
    // search, or narrowed by a filter.
    public bool ListsAll => ShowAll || IsSearching || IsFiltering;

    public bool CanShowScore => _scores?.IsAvailable ?? false;

    public bool ShowsScore
    {
        get => _scores?.Shown ?? false;
        set
        {
            // With no scores object the value is dropped.
            if (_scores != null) _scores.Shown = value;
        }
    }

    // Null unless the scores are showing.
    public PeopleScores? Scores => _scores?.IsShowing == true ? _scores : null;
    public bool IsShowingScores => Scores != null;
    public string ScoreToggleTip => ShowsScore ? Texts.People.ShowLines
                                                : Texts.People.ShowScores;

    // Any change to the scores reaches the view through these names.
    private void OnScoresShownChanged(object? sender, EventArgs e)
    {
        // Also called once from Attach to bring the view in line with the scores' current state.
        OnPropertyChanged(nameof(CanShowScore));
        OnPropertyChanged(nameof(ShowsScore));
        OnPropertyChanged(nameof(Scores));
        OnPropertyChanged(nameof(IsShowingScores));
        OnPropertyChanged(nameof(ScoreToggleTip));
    }

    [ObservableProperty] private PersonListEntry? _selectedPinned;
    [ObservableProperty] private PersonListEntry? _selectedRecent;
    [ObservableProperty] private PersonListEntry? _selectedMatch;

    public event EventHandler? PersonChosen;

    public void OpenFirstMatch()
    {
        // Setting the selection goes through OnSelectedMatchChanged, so this opens the first match
        // unless it is already the current person.
        if (Matches.Count > 0) SelectedMatch = Matches[0];
    }

    // Asks for the person in a new tab and reports whether it was opened.
    public bool OpenInNewTab(PersonListEntry entry) =>
        _openInNewTab?.Invoke(entry.Id) ?? false;

    // A click on the row already shown stays put, it is not a second open.
    private void Chosen(PersonListEntry? entry)
    {
        if (_selecting || entry is null || entry.Id == _current) return;
        _open(entry.Id);
        PersonChosen?.Invoke(this, EventArgs.Empty);
    }

    public PeopleFilter Filter { get; private set; }
    public bool IsFiltering => !Filter.IsEmpty;
    public event EventHandler? FilterChanged;

    public IReadOnlyList<PeopleSexChoice> SexChoices { get; }
    public IReadOnlyList<PeopleFilterChoice> LabelChoices { get; }

    [ObservableProperty] private IReadOnlyList<PeopleFilterChoice> _tagChoices = [];
    [ObservableProperty] private string _tagSearch = "";
    [ObservableProperty] private bool _hasTags;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasTagHint))]
    private string? _tagHint;

    public bool HasTagHint => TagHint != null;

    [ObservableProperty] private string _noTagsCount = "";

    public bool NoTags
    {
        get => Filter.NoTags;
        // Each toggle builds a new filter and routes it through SetFilter, which refreshes and
        // searches again.
        set => SetFilter(Filter.WithNoTags(value));
    }

    public bool AllTags
    {
        // AllTags and AnyTag are the two sides of one flag in the filter.
        get => !Filter.AnyTag;
        set => SetFilter(Filter.WithAnyTag(!value));
    }

    public bool AnyTag
    {
        get => Filter.AnyTag;
        set => SetFilter(Filter.WithAnyTag(value));
    }

    [ObservableProperty] private IReadOnlyList<PeopleFilterChip> _chips = [];

    public void SetFilter(PeopleFilter filter)
    {
        // Receiving the same instance does nothing: no refresh, no search and no FilterChanged.
        if (ReferenceEquals(filter, Filter)) return;
        Filter = filter;
        // Counts and chips are refreshed before the search starts, and listeners hear of the
        // change last.
        RefreshFilter();
        Search();
        FilterChanged?.Invoke(this, EventArgs.Empty);
    }

    [RelayCommand]
    private void RemoveChip(PeopleFilterChip? chip)
    {
        if (chip != null) SetFilter(chip.Without);
    }

    [RelayCommand]
    private void ClearFilter() => SetFilter(PeopleFilter.None);

    [RelayCommand]
    private void ClearAll()
    {
        // Clearing the text starts a delayed search; if the filter is not already empty, SetFilter
        // then starts another one, which cancels the delayed search.
        SearchText = "";
        SetFilter(PeopleFilter.None);
    }

    /// <summary>
    /// The state and setter lambdas read Filter when called, so each choice always reflects the
    /// current filter.
    /// </summary>
    private PeopleFilterChoice LabelChoice(PeopleLabel label) => new(
        LabelName(label), null,
        () => Filter.StateOf(label),
        state => SetFilter(Filter.WithLabel(label, state)));

    private static string LabelName(PeopleLabel label) => label switch
    {
        PeopleLabel.Living => Texts.Common.Living,
        PeopleLabel.Private => Texts.Person.PrivateBadge,
        _ => Texts.Person.LockedBadge,
    };

    private static string SexName(string sex) => sex switch
    {
        "M" => Texts.Common.Male,
        "F" => Texts.Common.Female,
        "X" => Texts.Common.OtherSex,
        _ => Texts.Common.Unknown,
    };

    private void RefreshFilter()
    {
        var counts = _directory.Counts;
        foreach (var choice in SexChoices) choice.Refresh(counts);
        // Pairs each label choice with its enum value by position.
        foreach (var (choice, label) in LabelChoices.Zip(Enum.GetValues<PeopleLabel>()))
        {
            choice.Refresh(counts.Labels.GetValueOrDefault(label));
        }
        // A new Tags list rebuilds the tag choices; otherwise only their counts are updated.
        if (!ReferenceEquals(_tagsListed, _directory.Tags)) ListTags();
        else RefreshTags();
        NoTagsCount = PeopleFilterChoice.Number(counts.NoTags);
        Chips = MakeChips();
        OnPropertyChanged(nameof(NoTags));
        OnPropertyChanged(nameof(AllTags));
        OnPropertyChanged(nameof(AnyTag));
        OnPropertyChanged(nameof(IsFiltering));
        OnPropertyChanged(nameof(IsFiltered));
        OnPropertyChanged(nameof(ShowsGroups));
        OnPropertyChanged(nameof(ListsAll));
        OnPropertyChanged(nameof(AllHeading));
        OnPropertyChanged(nameof(NoMatchesText));
    }

    private void ListTags()
    {
        var tags = _directory.Tags;
        _tagsListed = tags;
        var pool = TagRules.Find(tags, TagSearch);
        // The list is kept short: every applied tag, plus at most 30 unapplied ones.
        var listed = pool.Where(t => Filter.StateOf(t.Id) != PeopleFilterState.Off)
            .Concat(pool.Where(t => Filter.StateOf(t.Id) == PeopleFilterState.Off).Take(30))
            .ToList();
        List<PeopleFilterChoice> choices = [];
        choices.AddRange(listed.Select(tag => new PeopleFilterChoice(
            tag.Name, tag.Color,
            () => Filter.StateOf(tag.Id),
            state => SetFilter(Filter.WithTag(tag.Id, state))) { TagId = tag.Id }));
        TagChoices = choices;
        HasTags = tags.Count > 0;
        // The hint tells apart an empty tree, a search that found nothing and a list cut short; it
        // is null when every found tag is listed.
        TagHint = tags.Count == 0 ? Texts.People.TreeHasNoTags
            : pool.Count == 0 ? Texts.People.NoTagFound
            : listed.Count < pool.Count ? Texts.People.MoreTags(listed.Count, pool.Count)
            : null;
        RefreshTags();
    }

    private void RefreshTags()
    {
        var counts = _directory.Counts.Tags;
        for (var i = 0; i < TagChoices.Count; i++)
        {
            // A tag with no entry in the counts gets the default count.
            TagChoices[i].Refresh(counts.GetValueOrDefault(TagChoices[i].TagId));
        }
    }

    /// <summary>One chip for each condition the filter holds, each taking that one condition out:
    /// the sexes, the labels, the tags in the directory's order, and the no-tags condition.</summary>
    private IReadOnlyList<PeopleFilterChip> MakeChips()
    {
        var chips = new List<PeopleFilterChip>();
        // Sex chips follow the order of PeopleFilter.SexValues, not the order in which they were
        // applied.
        chips.AddRange(PeopleFilter.SexValues.Where(Filter.Sexes.Contains)
            .Select(sex => new PeopleFilterChip(SexName(sex), null, Filter.WithSex(sex, false))));
        chips.AddRange(Enum.GetValues<PeopleLabel>().Where(label => Filter.StateOf(label) != PeopleFilterState.Off)
            .Select(label => new PeopleFilterChip(Chip(LabelName(label), Filter.StateOf(label)), null,
                Filter.WithLabel(label, PeopleFilterState.Off))));
        chips.AddRange(_directory.Tags.Where(tag => Filter.StateOf(tag.Id) != PeopleFilterState.Off)
            .Select(tag => new PeopleFilterChip(Chip(tag.Name, Filter.StateOf(tag.Id)), TagSwatches.Brush(tag.Color),
                Filter.WithTag(tag.Id, PeopleFilterState.Off))));
        if (Filter.NoTags) chips.Add(new PeopleFilterChip(Texts.Tags.NoTags, null, Filter.WithNoTags(false)));
        return chips;
    }

    /// <summary>
    /// A HasNot condition is shown as a negated chip; any other state uses the bare name.
    /// </summary>
    private static string Chip(string name, PeopleFilterState state) =>
        state == PeopleFilterState.HasNot ? Texts.People.NotChip(name) : name;

    public void Attach()
    {
        if (_attached) return;
        _attached = true;
        _directory.Changed += OnDirectoryChanged;
        _directory.Use();
        if (_scores != null)
        {
            _scores.ShownChanged += OnScoresShownChanged;
            // Pushes the scores' current state to the view before any event arrives.
            OnScoresShownChanged(this, EventArgs.Empty);
        }
        // Loads the lists and runs the first search for this attachment.
        Refresh();
    }

    public void Detach()
    {
        if (!_attached) return;
        _attached = false;
        // Forces Refresh to search again after the next Attach, even if All has not changed.
        _searched = null;
        _directory.Changed -= OnDirectoryChanged;
        _directory.Release();
        if (_scores != null) _scores.ShownChanged -= OnScoresShownChanged;
        // A callback still queued by the cancelled search sees the cancellation and leaves the
        // matches alone.
        Cancel();
    }

    public void SetCurrent(Guid? personId)
    {
        _current = personId;
        // Only the highlight changes; Select suppresses the open, so this never reopens the
        // person.
        Select();
    }

    private void OnDirectoryChanged(object? sender, EventArgs e) => Refresh();

    private void Refresh()
    {
        IsLoading = _directory.IsLoading;
        Pinned = _directory.Pinned;
        Recent = _directory.Recent;
        // With the same All list the matches are still valid, and only the selection is refreshed.
        if (!ReferenceEquals(_directory.All, _searched))
        {
            // The tags are known only once the tree has loaded, so a filter naming
            // tags it lacks is cleared only then, or a tag still on its way in would
            // be thrown out of the filter.
            if (!_directory.IsLoading && _directory.All.Count > 0)
            {
                // Drops tag conditions whose ids are no longer in the directory's tags.
                var filter = Filter.Keeping(_directory.Tags.Select(t => t.Id).ToHashSet());
                if (!ReferenceEquals(filter, Filter))
                {
                    Filter = filter;
                    FilterChanged?.Invoke(this, EventArgs.Empty);
                }
            }
            RefreshFilter();
            Search();
        }
        else Select();
        // IsLoading may have changed above, and HasNoMatches depends on it.
        OnPropertyChanged(nameof(HasNoMatches));
    }

    // With neither text nor filter the whole list is shown at once; otherwise the
    // search runs off the UI thread and replaces any earlier one.
    private void Search(bool delay = false)
    {
        // Text, list and filter are captured on the UI thread so the background task works on one
        // consistent snapshot.
        var text = SearchText.Trim();
        var all = _directory.All;
        var filter = Filter;
        // Recorded at once, so a directory change while this search runs triggers a new search.
        _searched = all;
        if (text.Length == 0 && filter.IsEmpty)
        {
            // Cancels any search in flight so it cannot overwrite the full list.
            Cancel();
            SetMatches(all);
            return;
        }
        var cancellation = Replace();
        _ = Task.Run(async () =>
        {
            try
            {
                // A cancellation during the wait throws OperationCanceledException, which is
                // caught below.
                if (delay) await Task.Delay(SearchDelay, cancellation.Token).ConfigureAwait(false);
                IReadOnlyList<PersonListEntry> matches;
                if (text.Length == 0)
                {
                    matches = all.Where(e => e.Passes(filter)).ToList();
                }
                else
                {
                    // With no filter the predicate is null, so the find delegate may match anyone.
                    var allowed = filter.IsEmpty
                        ? null
                        : all.Where(e => e.Passes(filter)).Select(e => e.Id).ToHashSet();
                    // The preparing heading is shown only when the readiness task has not finished
                    // by the time the search starts.
                    if (!_searchReady().IsCompleted) _onUiThread(() => IsPreparingSearch = true);
                    var ids = await _find(text, 20000, allowed == null ? null : allowed.Contains,
                        cancellation.Token).ConfigureAwait(false);
                    // Ids the directory no longer finds are dropped.
                    matches = ids.Select(_directory.Find).OfType<PersonListEntry>().ToList();
                }
                // Preparing is always cleared, but matches are applied only if no newer search or
                // Detach cancelled this one by the time the callback runs.
                _onUiThread(() =>
                {
                    IsPreparingSearch = false;
                    if (!cancellation.IsCancellationRequested) SetMatches(matches);
                });
            }
            catch (Exception ex) when (ex is OperationCanceledException or IOException or InvalidOperationException)
            {
                // A superseded or failed search leaves the panel's previous
                // matches in place.
            }
        }, cancellation.Token);
    }

    private void SetMatches(IReadOnlyList<PersonListEntry> matches)
    {
        Matches = matches;
        // New matches can add or remove the current person, so the highlight is recomputed.
        Select();
    }

    // Keep the person page's selection highlighted when the panel is searched or
    // filtered. The selection does not change, so nothing triggers this on its
    // own. Each list tracks its own entry rather than sharing one.
    private void Select()
    {
        _selecting = true;
        try
        {
            SelectedPinned = Pinned.FirstOrDefault(e => e.Id == _current);
            SelectedRecent = Recent.FirstOrDefault(e => e.Id == _current);
            // During a search the current person is highlighted only if they are among the
            // matches; otherwise only if they pass the filter, which an empty filter presumably
            // lets everyone do.
            SelectedMatch = _current is { } id && _directory.Find(id) is { } entry
                && (IsSearching ? Matches.Contains(entry) : entry.Passes(Filter)) ? entry : null;
        }
        finally
        {
            _selecting = false;
        }
    }

    private CancellationTokenSource Replace()
    {
        // Cancelling first keeps a single search live at a time.
        Cancel();
        _search = new CancellationTokenSource();
        return _search;
    }

    private void Cancel()
    {
        _search?.Cancel();
        _search = null;
    }

    partial void OnSearchTextChanged(string value)
    {
        // ListsAll is not in the generated notify list, so it is raised here.
        OnPropertyChanged(nameof(ListsAll));
        Search(delay: true);
    }

    // Selecting an entry in any list opens that person.
    partial void OnSelectedPinnedChanged(PersonListEntry? value) => Chosen(value);
    partial void OnSelectedRecentChanged(PersonListEntry? value) => Chosen(value);
    partial void OnSelectedMatchChanged(PersonListEntry? value) => Chosen(value);

    /// <summary>
    /// Every change to the tag search text rebuilds the tag choices from the full tag list.
    /// </summary>
    partial void OnTagSearchChanged(string value) => ListTags();
}
