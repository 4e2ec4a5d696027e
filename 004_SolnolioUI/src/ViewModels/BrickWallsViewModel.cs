/*
 * The view model lists the ancestors of a chosen person who lack a mother, a father or both in the
 * family graph, and adds a research score for each one when research facts exist. Attach
 * subscribes to database, data and research-preference events and picks a starting person. Each
 * change of person, data, open database or score setting then leads to Reload. Reload bumps a
 * version counter, cancels the earlier load and starts LoadAsync off the UI thread, which hands
 * its result back through the UI-thread callback to Show. Show drops stale versions, keeps the
 * full list and lets Filter derive the visible rows and summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Records;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.Graph.Naming;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The ancestors of a person whose mother, father or both are not
/// known.
/// </summary>
public sealed partial class BrickWallsViewModel : ViewModelBase, IDisposable
{
    /// <summary>
    /// Data changes closer together than this collapse into one reload, because each new event
    /// cancels the pending delay of the one before.
    /// </summary>
    private static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(400);
    private readonly PaneViewModel _pane;
    private readonly IDatabaseService _database;
    /// <summary>
    /// Runs an action on the UI thread; every property update made after background work goes
    /// through it.
    /// </summary>
    private readonly Action<Action> _onUiThread;
    /// <summary>
    /// Optional; when null there is no home person, so Start falls back to the pane's record and
    /// IsHome stays false.
    /// </summary>
    private readonly PeopleDirectory? _people;
    /// <summary>
    /// Supplies the date that scores are computed against; defaults to the local current date.
    /// </summary>
    private readonly Func<DateOnly> _today;
    private readonly ResearchPreferences _research;
    private readonly IRelationshipNamer _namer =
        Solnolio.Graph.Naming.RelationshipNamers.Current;
    private readonly PersonText _text = new();
    /// <summary>
    /// The full, unfiltered result of the last accepted load; Rows and Summary are derived from it
    /// by Filter.
    /// </summary>
    private IReadOnlyList<BrickWallRow> _all = Array.Empty<BrickWallRow>();
    private bool _attached;
    /// <summary>
    /// Makes Start choose the first person once per database; OnDatabaseChanged clears it so a
    /// newly opened database chooses again.
    /// </summary>
    private bool _started;
    /// <summary>
    /// Incremented by each Reload; a result or error is applied only while its version still
    /// matches, so a slower earlier load cannot overwrite a newer one.
    /// </summary>
    private int _version;
    private CancellationTokenSource? _load;
    private CancellationTokenSource? _changeDelay;
    /// <summary>
    /// Cached copy of the score preference, compared in OnResearchChanged so that preference
    /// changes not touching it cause no reload.
    /// </summary>
    private bool _scored;
    /// <summary>
    /// While true, Reload returns at once, so setting Person inside Start or OnDatabaseChanged does
    /// not load through OnPersonChanged; the caller reloads once afterwards.
    /// </summary>
    private bool _batching;

    public BrickWallsViewModel(
        PaneViewModel pane,
        IDatabaseService database,
        Action<Action> onUiThread,
        PeopleDirectory? people = null,
        Func<DateOnly>? today = null,
        ResearchPreferences? research = null)
    {
        _pane = pane;
        _database = database;
        _onUiThread = onUiThread;
        _people = people;
        _today = today ?? (() => DateOnly.FromDateTime(DateTime.Now));
        _research = research ?? new ResearchPreferences(
            new Solnolio.Core.Settings.PersonPageSettings());
        _scored = _research.Score;

        // Picking a result sets Person, which reloads, and leaves changing mode so the card is
        // shown again.
        Search = new PersonSearchViewModel(database, onUiThread,
            id => { Person = id; IsChanging = false; })
        { Placeholder = Texts.Tools.FindPerson };
    }

    public bool IsDatabaseOpen => _database.Current is not null;

    /// <summary>The person search, used when the person is changed.</summary>
    public PersonSearchViewModel Search { get; }

    [ObservableProperty]
    private Guid? _person;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasCard),
                                                  nameof(ShowsPicker))]
    private bool _isChanging;

    /// <summary>
    /// Left null by a load when the chosen person has no parents in the graph, which keeps the
    /// picker shown.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasCard),
                                                  nameof(ShowsPicker))]
    public partial RelationshipStep? Card { get; private set; }

    /// <summary>The card is shown once a person chosen.</summary>
    public bool HasCard => Card is not null && !IsChanging;

    /// <summary>The picker is shown until then, and in order to change.</summary>
    public bool ShowsPicker => Card is null || IsChanging;

    [ObservableProperty]
    public partial bool IsHome { get; private set; }

    /// <summary>
    /// Whether ancestors missing only one parent are listed too.
    /// </summary>
    [ObservableProperty]
    private bool _includeOneMissing = true;

    [ObservableProperty]
    public partial bool IsLoading { get; private set; }

    /// <summary>
    /// The message of the last failed load; the next accepted Show clears it.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasNotice))]
    public partial string? Notice { get; private set; }

    public bool HasNotice => Notice is not null;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsEmpty))]
    public partial bool HasRead { get; private set; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsEmpty))]
    public partial IReadOnlyList<BrickWallRow> Rows { get; private set; } = Array.Empty<BrickWallRow>();

    [ObservableProperty]
    public partial string Summary { get; private set; } = "";

    /// <summary>The empty message, once a list was read and nothing found.</summary>
    public bool ShowsEmpty => HasRead && Rows.Count == 0 && !HasNotice;

    public string Heading => Texts.BrickWalls.Heading;
    public string Help => _scored
        ? Texts.BrickWalls.HelpScored
        : Texts.BrickWalls.Help;
    public string EmptyText => Texts.BrickWalls.Empty;

    /// <summary>Listens while the pane is on this page.</summary>
    public void Attach()
    {
        // Repeated calls are ignored so the handlers are never subscribed twice.
        if (_attached) return;
        _attached = true;
        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnDatabaseChanged;
        _research.Changed += OnResearchChanged;
        // The score setting may have changed while detached, when no Changed event was heard.
        _scored = _research.Score;
        OnPropertyChanged(nameof(Help));
        // Start sets Person under batching, so this Reload is the only load.
        Start();
        Reload();
    }

    public void Detach()
    {
        if (!_attached) return;
        _attached = false;
        _database.DataChanged -= OnDataChanged;
        _database.CurrentChanged -= OnDatabaseChanged;
        _research.Changed -= OnResearchChanged;
        // Stops the search, any running load and any delayed reload still waiting.
        Search.Cancel();
        Cancel(ref _load);
        Cancel(ref _changeDelay);
    }

    public void Dispose() => Detach();

    /// <summary>Starts on the family house, or on the person the pane shows.</summary>
    private void Start()
    {
        // Without an open database nothing is chosen yet; the next database change runs Start
        // again.
        if (_started || _database.Current is null) return;
        _started = true;
        _batching = true;
        // The home person is preferred; otherwise the pane's current record, which may be null and
        // leaves the picker shown.
        Person = _people?.Home ?? _pane.RecordId;
        _batching = false;
    }

    private void OnDataChanged(object? sender, EventArgs e)
    {
        // The continuation runs only when the delay finishes uncancelled, then moves to the UI
        // thread; a newer event cancels this token first.
        var wait = Replace(ref _changeDelay);
        Task.Delay(DataChangeDelay, wait.Token).ContinueWith(_ =>
            _onUiThread(Reload),
            wait.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
    }

    private void OnResearchChanged(object? sender, EventArgs e)
    {
        // Only a flip of the score setting changes the help text or the scores.
        if (_research.Score == _scored) return;
        _scored = _research.Score;
        OnPropertyChanged(nameof(Help));
        Reload();
    }

    private void OnDatabaseChanged(object? sender, EventArgs e) =>
        _onUiThread(() =>
        {
            OnPropertyChanged(nameof(IsDatabaseOpen));
            _started = false;
            _batching = true;
            Person = null;
            _batching = false;
            Start();
            Reload();
        });

    /// <summary>Starts changing the person.</summary>
    [RelayCommand]
    private void Change() => IsChanging = true;

    /// <summary>Recomputes the list from the current person.</summary>
    [RelayCommand]
    public void Reload()
    {
        // Nothing loads while detached or while Person is being set in a batch.
        if (!_attached || _batching) return;
        var version = ++_version;
        Cancel(ref _load);
        var graph = _database.Graph;
        // With no graph or no person the list is cleared at once with read false, so ShowsEmpty
        // stays false and no empty message appears.
        if (graph is null || Person is not { } person)
        {
            Show(version, null, false, Array.Empty<BrickWallRow>(),
                 read: false);
            return;
        }
        var wait = Replace(ref _load);
        IsLoading = true;
        // Not awaited; LoadAsync catches its own failures and reports them through Notice.
        _ = LoadAsync(version, graph, person, wait.Token);
    }

    [RelayCommand]
    private void OpenPerson(Guid personId) => Open(personId, AppSection.Person);

    [RelayCommand]
    private void ShowInTree(Guid personId) => Open(personId, AppSection.Tree);

    /// <summary>
    /// A record belongs in its own secondary pane, beside the tool
    /// rather than within it.
    /// </summary>
    private void Open(Guid personId, AppSection section)
    {
        // The record goes to the beside pane only when it exists and neither pane is following;
        // otherwise this pane shows it.
        var target = _pane.Beside is { IsFollowing: false } beside && !_pane.IsFollowing
            ? beside
            : _pane;
        target.ShowRecord(personId, null);
        target.Section = section;
    }

    /// <summary>
    /// Finds the ends of line, their details and research scores away
    /// from the UI thread.
    /// </summary>
    private async Task LoadAsync(
        int version,
        FamilyGraph graph,
        Guid person,
        CancellationToken cancellationToken)
    {
        try
        {
            // The graph walk runs on the thread pool so the UI stays responsive.
            var found = await Task.Run(() => graph.EndsOfLine(person),
                                       cancellationToken)
                .ConfigureAwait(false);
            cancellationToken.ThrowIfCancellationRequested();

            // Details are read for every end of line plus the chosen person, whose name and life
            // text the card needs; the set removes duplicates.
            var details = await _database.ReadTreeDetailsAsync(
                    new TreeDetailsRequest(found.Select(e => e.PersonId).Append(person).ToHashSet(), []),
                    cancellationToken).ConfigureAwait(false);
            cancellationToken.ThrowIfCancellationRequested();

            // An unread person scores nothing: until a document
            // has been read there is no ratio to give.
            Dictionary<Guid, int>? scores = null;
            var reads = await _database
                .ReadResearchFactsAsync(found.Select(e => e.PersonId).ToList(), cancellationToken)
                .ConfigureAwait(false);
            cancellationToken.ThrowIfCancellationRequested();
            // When no facts are read at all, scores stays null and every row's score is null.
            if (reads.Count > 0)
            {
                var today = ResearchSuggestions.Today(_today());
                scores = reads.ToDictionary(f => f.PersonId,
                    f => ResearchScore.Of(
                        f, details.Person(f.PersonId).Name, today).Percent);
            }

            // A person with no parents in the graph gets no card, so the picker stays visible.
            var card = graph.Parents(person).Count == 0
                ? null
                : new RelationshipStep(person, details.Person(person).Name, _text.Life(details.Person(person)));

            // Nearest generation first, then birth order with unknown births last through
            // int.MaxValue, then name; of two at generation 3, one with a birth sort and one
            // without, the dated one comes first.
            var rows = found
                .Select(e => (e, details.Person(e.PersonId)))
                .OrderBy(x => x.Item1.Generations)
                .ThenBy(x => x.Item2.BirthSort ?? int.MaxValue)
                .ThenBy(x => PersonText.Name(x.Item2.Name))
                .Select(x =>
                {
                    var (end, info) = x;
                    // Both missing gives the no-parents text; otherwise a missing father gives the
                    // no-father text, and anything else the no-mother text.
                    var missing = end.MissingBoth
                        ? Texts.BrickWalls.NoParents
                        : end.MissingFather
                            ? Texts.BrickWalls.NoFather
                            : Texts.BrickWalls.NoMother;
                    return new BrickWallRow(end.PersonId, info.Name,
                        _text.Life(info), Relation(graph, person, end),
                        end.Generations, missing, end.MissingBoth,
                        scores?.GetValueOrDefault(end.PersonId));
                })
                .ToList();

            // Show checks the version again on the UI thread, where _version is changed.
            _onUiThread(() =>
                Show(version, card, person == _people?.Home, rows, read: true));
        }
        catch (OperationCanceledException) { }
        catch (Exception ex)
        {
            _onUiThread(() =>
            {
                // An error from a superseded load is dropped so it cannot replace a newer list's
                // state.
                if (version != _version) return;
                Notice = ex.Message;
                IsLoading = false;
            });
        }
    }

    /// <summary>The relation, rendered as a phrase about them.</summary>
    private string Relation(
        FamilyGraph graph, Guid person, EndOfLine end)
    {
        // Generation 0 means the chosen person is itself an end of line, named as the home person
        // or as the person.
        if (end.Generations == 0)
            return IsHomeOrNull(person)
                ? Texts.BrickWalls.RelationHome
                : Texts.BrickWalls.RelationPerson;
        // Describes a direct blood line of Generations steps up from the person to the ancestor,
        // so the namer gives names such as a grandparent form.
        var relationship = new Relationship(
            person, end.PersonId, end.Generations, 0, LineKind.Direct,
            new[] { end.PersonId }, null, new[] { person },
            Array.Empty<Guid>(), IsBlood: true, IsUncertain: false);
        var name = _namer.Name(relationship, graph.SexOf);
        // An empty name is returned as is; otherwise only the first character is upper-cased, in
        // the current culture.
        return name.Length == 0
            ? name
            : char.ToUpper(name[0], System.Globalization.CultureInfo.CurrentCulture)
              + name[1..];
    }

    private bool IsHomeOrNull(Guid person) =>
        _people is { Home: { } home } && home == person;

    private void Show(int version, RelationshipStep? card, bool isHome,
                      IReadOnlyList<BrickWallRow> rows, bool read)
    {
        // Results from any load other than the latest Reload are ignored.
        if (version != _version) return;
        _load = null;
        Notice = null;
        Card = card;
        IsHome = isHome;
        _all = rows;
        HasRead = read;
        Filter();
        IsLoading = false;
    }

    /// <summary>The one-parent rows left out unless asked for, and the summary.</summary>
    private void Filter()
    {
        // When one-missing rows are excluded, only rows missing both parents remain.
        Rows = IncludeOneMissing
            ? _all
            : _all.Where(r => r.MissingBoth).ToList();
        Summary = SummaryText();
    }

    /// <summary>"12 have neither parent and 8 one missing, ten generations".</summary>
    private string SummaryText()
    {
        // When _all is not empty at least one of the two counts is positive, so parts[0] always
        // exists below.
        if (!HasRead || _all.Count == 0) return "";
        var neither = _all.Count(r => r.MissingBoth);
        var one = _all.Count - neither;
        var parts = new List<string>();
        if (neither > 0) parts.Add(Texts.BrickWalls.CountNoParents(neither));
        if (one > 0) parts.Add(Texts.BrickWalls.CountOneMissing(one));
        // Counted over _all, not the filtered rows, so the summary does not change with the
        // filter; with 12 missing both, 8 missing one and nearest generation 10, it joins both
        // counts and names generation 10.
        var nearest = _all.Min(r => r.Generation);
        var counts = parts.Count == 2
            ? Texts.BrickWalls.CountsAnd(parts[0], parts[1])
            : parts[0];
        return nearest == 0
            ? Texts.BrickWalls.NearestPerson(counts)
            : Texts.BrickWalls.NearestGeneration(counts, nearest);
    }

    /// <summary>
    /// Cancels and disposes the old source before creating its replacement, so at most one is live
    /// per field.
    /// </summary>
    private static CancellationTokenSource Replace(
        ref CancellationTokenSource? current)
    {
        Cancel(ref current);
        current = new CancellationTokenSource();
        return current;
    }

    private static void Cancel(ref CancellationTokenSource? current)
    {
        current?.Cancel();
        current?.Dispose();
        current = null;
    }

    /// <summary>
    /// Setting Person reloads, unless a batch suppresses it.
    /// </summary>
    partial void OnPersonChanged(Guid? value) => Reload();

    /// <summary>
    /// Toggling the filter reuses the loaded list without reading again.
    /// </summary>
    partial void OnIncludeOneMissingChanged(bool value) => Filter();
}
