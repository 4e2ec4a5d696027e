/*
 * Lets the user choose two people and shows every way the family graph relates them, each path as
 * a row under a headline and a summary line. Choices arrive through the two search view models or
 * the pane prefill and land in PersonA and PersonB, whose change hooks call Recalculate.
 * Recalculate bumps a version counter, cancels the previous run and starts CalculateAsync, which
 * searches the graph on the thread pool, reads names for everyone on the paths, and builds rows
 * and texts. It then posts Show to the UI thread, which drops any result whose version is no
 * longer current. Nothing is computed until Attach runs. Data changes are debounced, and Detach
 * unsubscribes and cancels pending work.
 */
using System.Globalization;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.Graph.Naming;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RelationshipCalculatorTexts = Solnolio.Core.Localization.Texts.RelationshipCalculator;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// How two people are related.
/// </summary>
public sealed partial class RelationshipCalculatorViewModel : ViewModelBase, IDisposable
{
    /// <summary>
    /// Quiet period after the last DataChanged event. Each new event restarts the wait, so a burst
    /// of edits causes one recalculation.
    /// </summary>
    private static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(300);

    private readonly PaneViewModel _pane;
    private readonly IDatabaseService _database;
    /// <summary>
    /// Runs the given action on the UI thread. Background results, errors and debounced
    /// recalculations come back through it.
    /// </summary>
    private readonly Action<Action> _onUiThread;
    private readonly PeopleDirectory? _people;

    /// <summary>
    /// Recalculate does nothing unless this is true.
    /// </summary>
    private bool _attached;
    /// <summary>
    /// Makes the home and pane prefill happen once per open database. OnDatabaseChanged resets it.
    /// </summary>
    private bool _started;
    /// <summary>
    /// Incremented by every Recalculate. Results carry the value they started with and are
    /// discarded if it has moved on.
    /// </summary>
    private int _version;
    private CancellationTokenSource? _work;
    private CancellationTokenSource? _changeDelay;
    /// <summary>
    /// While true, the PersonA and PersonB change hooks skip Recalculate, so Set can change both
    /// and the caller recalculates once.
    /// </summary>
    private bool _batching;

    public RelationshipCalculatorViewModel(
        PaneViewModel pane,
        IDatabaseService database,
        Action<Action> onUiThread,
        PeopleDirectory? people = null)
    {
        _pane = pane;
        _database = database;
        _onUiThread = onUiThread;
        _people = people;

        // Picking a person stores the id and closes the picker. The PersonA hook recalculates only
        // if the id actually differs from the current one.
        SearchA = new PersonSearchViewModel(database, onUiThread, id =>
        {
            PersonA = id;
            IsChangingA = false;
        })
        { Placeholder = RelationshipCalculatorTexts.FindFirst };

        SearchB = new PersonSearchViewModel(database, onUiThread, id =>
        {
            PersonB = id;
            IsChangingB = false;
        })
        { Placeholder = RelationshipCalculatorTexts.FindSecond };
    }

    // ---- View state ----

    public bool IsDatabaseOpen => _database.Current != null;

    public PersonSearchViewModel SearchA { get; }
    public PersonSearchViewModel SearchB { get; }

    [ObservableProperty]
    public partial bool IncludeAdoption { get; set; } = true;

    [ObservableProperty]
    public partial Guid? PersonA { get; set; }

    [ObservableProperty]
    public partial Guid? PersonB { get; set; }

    [ObservableProperty] [NotifyPropertyChangedFor(nameof(ShowsPickerA))]
    public partial bool IsChangingA { get; set; }

    [ObservableProperty] [NotifyPropertyChangedFor(nameof(ShowsPickerB))]
    public partial bool IsChangingB { get; set; }

    [ObservableProperty] [NotifyPropertyChangedFor(nameof(HasCardA))]
    public partial RelationshipStep? CardA { get; private set; }

    [ObservableProperty] [NotifyPropertyChangedFor(nameof(HasCardB))]
    public partial RelationshipStep? CardB { get; private set; }

    /// <summary>
    /// HasCardA and ShowsPickerA are exact opposites, so the view shows either the card or the
    /// picker, never both.
    /// </summary>
    public bool HasCardA => CardA != null && !IsChangingA;
    public bool HasCardB => CardB != null && !IsChangingB;

    public bool ShowsPickerA => CardA == null || IsChangingA;
    public bool ShowsPickerB => CardB == null || IsChangingB;

    [ObservableProperty]
    public partial bool IsLoading { get; private set; }

    [ObservableProperty] [NotifyPropertyChangedFor(nameof(HasHeadline))]
    public partial string Headline { get; private set; } = "";

    public bool HasHeadline => Headline.Length > 0;

    [ObservableProperty] [NotifyPropertyChangedFor(nameof(HasSubline))]
    public partial string Subline { get; private set; } = "";

    public bool HasSubline => Subline.Length > 0;

    [ObservableProperty]
    public partial IReadOnlyList<RelationshipRow> Rows { get; private set; } = Array.Empty<RelationshipRow>();

    [ObservableProperty] [NotifyPropertyChangedFor(nameof(HasNotice))]
    public partial string? Notice { get; private set; }

    public bool HasNotice => Notice != null;

    public string Heading => RelationshipCalculatorTexts.Heading;
    public string Help => RelationshipCalculatorTexts.Help;

    private readonly IRelationshipNamer _namer = RelationshipNamers.Current;
    private readonly PersonText _text = new();

    partial void OnPersonAChanged(Guid? value) => Recalculate();

    partial void OnPersonBChanged(Guid? value) => Recalculate();

    /// <summary>
    /// HasCardA depends on both IsChangingA and CardA. One dependency is wired by attribute and the
    /// other by this hook, and ShowsPickerA is handled the same way.
    /// </summary>
    partial void OnIsChangingAChanged(bool value) => OnPropertyChanged(nameof(HasCardA));

    partial void OnIsChangingBChanged(bool value) => OnPropertyChanged(nameof(HasCardB));

    partial void OnCardAChanged(RelationshipStep? value) => OnPropertyChanged(nameof(ShowsPickerA));

    partial void OnCardBChanged(RelationshipStep? value) => OnPropertyChanged(nameof(ShowsPickerB));

    partial void OnIncludeAdoptionChanged(bool value) => Recalculate();

    // ---- Lifecycle ----

    public void Attach()
    {
        // Calling Attach twice does nothing the second time, so events are never subscribed twice.
        if (_attached) return;
        _attached = true;

        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnDatabaseChanged;

        // Start sets the people while batching, so this explicit call is the single recalculation.
        Start();
        Recalculate();
    }

    /// <summary>
    /// Puts the home person first and the pane's person second, unless they are the same person.
    /// </summary>
    private void Start()
    {
        // With no database open, Start returns without setting _started, so it can run again once
        // a database appears.
        if (_started || _database.Current == null) return;
        _started = true;

        var home = _people?.Home;
        // Prefers the pane's own record and falls back to the neighbouring pane's. If it equals
        // the home person, B stays empty; for example, home X with the pane showing X gives A = X
        // and B = null.
        var subject = _pane.RecordId ?? _pane.Beside?.RecordId;

        Set(
            a: home,
            b: subject != null && subject != home ? subject : null);
    }

    private void Set(Guid? a, Guid? b)
    {
        // Setting PersonA or PersonB here triggers no recalculation; every caller follows with
        // Recalculate or relies on Attach doing so.
        _batching = true;
        PersonA = a;
        PersonB = b;
        _batching = false;
    }

    public void Detach()
    {
        if (!_attached) return;
        _attached = false;

        _database.DataChanged -= OnDataChanged;
        _database.CurrentChanged -= OnDatabaseChanged;

        // Cancels the searches, any running calculation and any pending debounce, so no late
        // callback updates a detached view.
        SearchA.Cancel();
        SearchB.Cancel();
        Cancel(ref _work);
        Cancel(ref _changeDelay);
    }

    public void Dispose() => Detach();

    // ---- Database events ----

    /// <summary>
    /// Recalculates a short while after the last data change.
    /// </summary>
    private void OnDataChanged(object? sender, EventArgs e)
    {
        // Replace cancels the previous delay. Because of OnlyOnRanToCompletion, a cancelled delay
        // never continues, and only the last change in a burst reaches Recalculate on the UI
        // thread.
        var timer = Replace(ref _changeDelay);
        _ = Task
            .Delay(DataChangeDelay, timer.Token)
            .ContinueWith(_ => _onUiThread(Recalculate), timer.Token,
                TaskContinuationOptions.OnlyOnRanToCompletion,
                TaskScheduler.Default);
    }

    private void OnDatabaseChanged(object? sender, EventArgs e)
    {
        // Resets everything for the new database: clears both people without recalculating,
        // prefills again, then recalculates. If no database is open, Start returns early and
        // Recalculate shows an empty view.
        _onUiThread(() =>
        {
            OnPropertyChanged(nameof(IsDatabaseOpen));
            _started = false;
            Set(null, null);
            Start();
            Recalculate();
        });
    }

    // ---- Commands ----

    [RelayCommand]
    private void ChangeA() => IsChangingA = true;

    [RelayCommand]
    private void ChangeB() => IsChangingB = true;

    [RelayCommand]
    private void Swap()
    {
        // Set suppresses both change hooks, so the swap produces exactly one calculation.
        Set(PersonB, PersonA);
        Recalculate();
    }

    [RelayCommand]
    private void OpenPerson(Guid personId)
    {
        var beside = _pane.Beside;
        // Opens the person in the neighbouring pane when it exists and neither pane has
        // IsFollowing set; otherwise it opens in this pane.
        var target = beside is { IsFollowing: false } && !_pane.IsFollowing ? beside : _pane;
        target.ShowRecord(personId);
        target.Section = AppSection.Person;
    }

    // ---- Calculation ----

    private void Recalculate()
    {
        if (!_attached || _batching) return;

        // The version is bumped before the empty case too, so a calculation still in flight cannot
        // overwrite the cleared view.
        var version = ++_version;
        Cancel(ref _work);

        var graph = _database.Graph;
        if (graph == null || PersonA == null && PersonB == null)
        {
            // With no graph or no people, the view is cleared directly through Show with the
            // current version.
            Show(version, null, null, Array.Empty<RelationshipRow>(), "", "");
            return;
        }

        var work = Replace(ref _work);
        IsLoading = true;
        _ = CalculateAsync(version, graph, PersonA, PersonB, IncludeAdoption, work.Token);
    }

    private async Task CalculateAsync(
        int version, FamilyGraph graph, Guid? a, Guid? b, bool adoption, CancellationToken cancellationToken)
    {
        try
        {
            // If only one person is chosen, it is used as both ends, so its card still loads. The
            // headline stays blank because Show needs both cards.
            var first = a ?? b!.Value;
            var second = b ?? a!.Value;
            var options = new RelationshipOptions { Traversal = adoption ? Traversal.BloodAndAdoption : Traversal.Blood };

            // The token only stops the search from starting. A search already running finishes,
            // and cancellation is next observed by the details read.
            var result = await Task.Run(() => graph.FindRelationships(first, second, options), cancellationToken)
                .ConfigureAwait(false);

            // Gathers everyone on any path, plus both ends even when no relationship exists,
            // without duplicates, so one read supplies every name.
            var people = result.Relationships
                .SelectMany(r => r.PathFromA.Concat(r.PathFromB).Concat(r.CommonAncestors))
                .Prepend(second).Prepend(first).Distinct().ToList();
            var details = await _database.ReadTreeDetailsAsync(new TreeDetailsRequest(people, []), cancellationToken)
                .ConfigureAwait(false);

            // Builds a step from the loaded details. It is used for rows, texts and both cards.
            RelationshipStep Step(Guid id) =>
                new(id, details.Person(id).Name, _text.Life(details.Person(id)));

            var rows = BuildRows(result, graph, Step);
            // The partner check is separate from blood or adoptive relationship, so partners who
            // are not related get their own wording.
            var (headline, subline) = Texts(result, rows, partners: graph.Partners(first).Contains(second), Step);

            // ConfigureAwait(false) leaves this method off the UI thread, so results are posted
            // back. Show discards stale versions.
            _onUiThread(() =>
                Show(version, a == null ? null : Step(a.Value), b == null ? null : Step(b.Value), rows, headline, subline));
        }
        catch (OperationCanceledException)
        {
            // A newer Recalculate has already set the loading state, so only the current version
            // clears it.
            if (version == _version) IsLoading = false;
        }
        catch (Exception ex)
        {
            // The exception message becomes the notice. Rows and cards from the last successful
            // result stay on screen.
            _onUiThread(() =>
            {
                if (version != _version) return;
                Notice = ex.Message;
                IsLoading = false;
            });
        }
    }

    private List<RelationshipRow> BuildRows(
        RelationshipResult result, FamilyGraph graph, Func<Guid, RelationshipStep> step)
    {
        return result.Relationships.Select(r =>
        {
            // The namer receives the relationship and the graph's sex lookup, and its first letter
            // is uppercased for the row title.
            var name = Capitalize(_namer.Name(r, graph.SexOf));
            // Both paths are reversed from the order the graph returns them before being turned
            // into steps.
            var path = r.PathFromA.Reverse().Select(step).ToList();
            var pathFromB = r.PathFromB.Reverse().Select(step).ToList();
            return new RelationshipRow(name, Detail(r), [.. r.CommonAncestors.Select(step)], path, pathFromB, r.IsUncertain,
                r.IsBlood);
        }).ToList();
    }

    private static string Detail(Relationship r)
    {
        var parts = new List<string>();
        if (r.Line == LineKind.Direct)
        {
            // Direct lines report the larger generation count. For example, counts of 2 and 0 give
            // 2 generations apart.
            var generations = Math.Max(r.GenerationsFromA, r.GenerationsFromB);
            parts.Add(RelationshipCalculatorTexts.GenerationsApart(generations));
        }
        else
        {
            // For other lines, both counts are shown, first from A and then from B.
            parts.Add(RelationshipCalculatorTexts.UpAndDown(
                RelationshipCalculatorTexts.Generations(r.GenerationsFromA),
                RelationshipCalculatorTexts.Generations(r.GenerationsFromB)));
        }

        // Direct and any other unmatched kind fall to the default text.
        parts.Add(r.Line switch
        {
            LineKind.Full => RelationshipCalculatorTexts.FullLine,
            LineKind.Half => RelationshipCalculatorTexts.HalfLine,
            LineKind.Unknown => RelationshipCalculatorTexts.SiblingsUnknown,
            _ => RelationshipCalculatorTexts.DirectLine,
        });

        if (!r.IsBlood) parts.Add(RelationshipCalculatorTexts.ThroughAdoption);
        if (r.IsUncertain) parts.Add(RelationshipCalculatorTexts.ThroughChallenged);

        // Joins the parts with a middle dot separator.
        return string.Join(" · ", parts);
    }

    private static (string Headline, string Subline) Texts(
        RelationshipResult result, List<RelationshipRow> rows, bool partners, Func<Guid, RelationshipStep> step)
    {
        var a = PersonText.Name(step(result.A).Name);
        var b = PersonText.Name(step(result.B).Name);

        // The same-person check comes first, so it wins over any rows.
        if (result.IsSamePerson)
            return (RelationshipCalculatorTexts.SamePerson, "");

        // No rows means no relationship; partners still get a dedicated not-related text.
        if (rows.Count == 0)
            return partners
                ? (RelationshipCalculatorTexts.PartnersNotRelated(b, a), "")
                : (RelationshipCalculatorTexts.NotRelated(b, a), "");

        // Only the first row drives the headline. Its name is lowercased because BuildRows
        // capitalized it for the row title.
        var term = rows[0].Name.ToLower(CultureInfo.CurrentCulture);
        var headline = rows[0].IsUncertain
            ? RelationshipCalculatorTexts.HeadlineChallenged(b, a, term)
            : RelationshipCalculatorTexts.Headline(b, a, term);

        // Counts distinct relationship names. Rows named cousin, cousin and second cousin give 3
        // rows and 2 names, so RelatedInDistinct(3, 2) is used; three cousins give RelatedIn(3).
        var otherPeople = rows.Select(r => r.Name).Distinct().Count();
        var subline = rows.Count == 1
            ? (partners ? RelationshipCalculatorTexts.AlsoPartners : "")
            : otherPeople > 1
                ? (partners ? RelationshipCalculatorTexts.RelatedInDistinctPartners(rows.Count, otherPeople)
                            : RelationshipCalculatorTexts.RelatedInDistinct(rows.Count, otherPeople))
                : (partners ? RelationshipCalculatorTexts.RelatedInPartners(rows.Count)
                            : RelationshipCalculatorTexts.RelatedIn(rows.Count));

        // Truncated results append MoreLines, preceded by a space only when the subline already
        // has text.
        if (result.Truncated) subline = (subline.Length > 0 ? subline + " " : "") + RelationshipCalculatorTexts.MoreLines;
        return (headline, subline);
    }

    private void Show(
        int version,
        RelationshipStep? a, RelationshipStep? b,
        IReadOnlyList<RelationshipRow> rows,
        string headline, string subline)
    {
        // Stale results from a superseded calculation are dropped here on the UI thread.
        if (version != _version) return;
        // The finished calculation's source is forgotten, so the next Recalculate has nothing to
        // cancel.
        _work = null;
        Notice = null;
        CardA = a;
        CardB = b;
        Rows = rows;
        // The headline needs both people; with one missing, the cards show but no sentence does.
        Headline = a != null && b != null ? headline : "";
        Subline = subline;
        IsLoading = false;
    }

    private static string Capitalize(string text)
        => text.Length == 0 ? text : char.ToUpper(text[0], CultureInfo.CurrentCulture) + text[1..];

    private static CancellationTokenSource Replace(ref CancellationTokenSource? current)
    {
        // The old source is cancelled and disposed before the new one is stored and returned.
        Cancel(ref current);
        current = new CancellationTokenSource();
        return current;
    }

    private static void Cancel(ref CancellationTokenSource? current)
    {
        // Both calls are null-safe, so cancelling an absent source does nothing besides setting
        // the field to null.
        current?.Cancel();
        current?.Dispose();
        current = null;
    }
}
