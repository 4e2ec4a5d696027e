/*
 * Keeps a sorted, searchable list of families built from the people list of PeopleDirectory and
 * from the database's graph and couple details. Callers share it by pairing Use with Release. The
 * first Use subscribes to people changes and starts a build, and the last Release unsubscribes and
 * cancels any build still running. Each build reads the couples, then sorts and formats the
 * entries on the thread pool. It hands the result back through the UI-thread callback, where Show
 * replaces All and the key index and raises Changed.
 */
using System.Globalization;
using Solnolio.Core.Names;
using Solnolio.Graph;
using Solnolio.Graph.Layout;

namespace Solnolio.UI.Services;

/// <summary>A family entry for search and quick lookup.</summary>
public sealed record FamilyListEntry
{
    public FamilyListEntry(FamilyKey Key, string Title, string Partners, string Detail,
        string Folded, Guid? Partner1Id, Guid? Partner2Id, NameParts? Partner1Name = null,
        NameParts? Partner2Name = null)
    {
        this.Key = Key;
        this.Title = Title;
        this.Partners = Partners;
        this.Detail = Detail;
        this.Folded = Folded;
        this.Partner1Id = Partner1Id;
        this.Partner2Id = Partner2Id;
        this.Partner1Name = Partner1Name;
        this.Partner2Name = Partner2Name;
    }
    public FamilyKey Key { get; }
    public string Title { get; init; }
    public string Partners { get; init; }
    public string? Detail { get; init; }
    /// <summary>
    /// Title and partners text joined by a space and lowercased invariantly in Entry, for matching
    /// search input.
    /// </summary>
    public string Folded { get; }

    public Guid? Partner1Id { get; init; }
    public Guid? Partner2Id { get; init; }

    /// <summary>Each partner's own name parts.</summary>
    public NameParts? Partner1Name { get; init; }
    public NameParts? Partner2Name { get; init; }

    /// <summary>
    /// False when Entry found neither a couple date nor any children.
    /// </summary>
    public bool HasDetail => Detail != null;

    /// <summary>Whether the person is either partner.</summary>
    public bool HasPartner(Guid personId) => Partner1Id == personId || Partner2Id == personId;
}

/// <summary>
/// Builds a searchable view of the family graph. Names and dates are resolved
/// once, in a background task — never per keystroke, and never in view code.
/// </summary>
public sealed class FamilyDirectory
{
    private readonly IDatabaseService _database;
    private readonly PeopleDirectory _people;
    private readonly Action<Action> _onUiThread;
    private readonly ViewModels.PersonText _text = new();

    /// <summary>
    /// Compared by reference with the people list, so an unchanged list instance is not rebuilt;
    /// set to null to force the next change to rebuild.
    /// </summary>
    private IReadOnlyList<PersonListEntry> _builtFrom = null!;
    private CancellationTokenSource? _load;
    /// <summary>
    /// Number of Use calls not yet matched by Release.
    /// </summary>
    private int _users;

    /// <summary>The graph's families, with names and search text resolved.</summary>
    public IReadOnlyList<FamilyListEntry> All { get; private set; } = Array.Empty<FamilyListEntry>();

    private Dictionary<FamilyKey, FamilyListEntry> _byKey = new();

    public FamilyDirectory(IDatabaseService database, PeopleDirectory people,
        Action<Action> onUiThread)
    {
        _database = database;
        _people = people;
        _onUiThread = onUiThread;
    }

    public bool IsLoading { get; private set; }

    public event EventHandler? Changed;

    public FamilyListEntry? Find(FamilyKey key) => _byKey.GetValueOrDefault(key);

    public void Use()
    {
        // Only the first user subscribes, and it calls the handler directly so a build starts
        // without waiting for a people event.
        if (_users++ == 0)
        {
            _people.Changed += OnPeopleChanged;
            _people.Use();
            OnPeopleChanged(null, EventArgs.Empty);
        }
    }

    public void Release()
    {
        // A Release with the count already at zero does nothing; only the last user tears down.
        if (_users == 0 || --_users > 0) return;
        _people.Changed -= OnPeopleChanged;
        _people.Release();
        if (_load != null)
        {
            _load.Cancel();
            _load = null;
            // The cancelled build never showed its list, so clearing this lets the next Use
            // rebuild from the same people instance.
            _builtFrom = null!;
        }
    }

    private void OnPeopleChanged(object? sender, EventArgs e)
    {
        // People rebuild first; take the wheel only when they are not.
        if (_people.IsLoading && _people.All.Count == 0) { SetLoading(true); return; }
        // Rebuilds only for a new list instance whose loading has finished; while people reload
        // with entries present, the current families stay shown.
        if (!ReferenceEquals(_people.All, _builtFrom) && !_people.IsLoading) Load();
    }

    private void SetLoading(bool loading)
    {
        if (IsLoading == loading) return;
        IsLoading = loading;
        Changed?.Invoke(this, EventArgs.Empty);
    }

    private void Load()
    {
        _load?.Cancel();
        var people = _people.All;
        _builtFrom = people;
        // With no open database, or no graph, the list is shown empty. If a database is open but
        // has no graph, clearing _builtFrom lets a later people change try again.
        if (_database.Current == null || _database.Graph is not { } graph)
        {
            _load = null;
            if (_database.Current != null) _builtFrom = null!;
            Show(new());
            return;
        }
        var cancellation = new CancellationTokenSource();
        _load = cancellation;
        SetLoading(true);
        _ = LoadAsync(graph, people, cancellation.Token);
    }

    private async Task LoadAsync(FamilyGraph graph, IReadOnlyList<PersonListEntry> people,
        CancellationToken cancellationToken)
    {
        try
        {
            var couples = await _database.ReadAllCouplesAsync(cancellationToken).ConfigureAwait(false);
            var entries = await Task.Run(
                () => Build(graph.Families(), people, couples), cancellationToken
            ).ConfigureAwait(false);
            _onUiThread(() =>
            {
                // Load and Release cancel the source, so results from a superseded or released
                // build are dropped here.
                if (cancellationToken.IsCancellationRequested) return;
                _load = null;
                Show(entries);
            });
        }
        catch (OperationCanceledException) { }
        catch (Exception exception) when (exception is InvalidOperationException or IOException)
        {
            _onUiThread(() =>
            {
                if (cancellationToken.IsCancellationRequested) return;
                // Allow a later change of people to load again.
                _builtFrom = null!;
                SetLoading(false);
            });
        }
    }

    private List<FamilyListEntry> Build(IReadOnlyList<FamilyUnit> families,
        IReadOnlyList<PersonListEntry> people, TreeDetails couples)
    {
        var byId = people.ToDictionary(p => p.Id);
        (NameParts Parts, int? Birth) Partner(Guid? id)
        {
            if (id is { } value && byId.GetValueOrDefault(value) is { } p)
                return (p.Parts ?? new(null, null, null, null, null, null), p.BirthSort);
            return (new(null, null, null, null, null, null), null);
        }

        // Sorts by first partner, then by second, using the current culture. Families with the
        // same partners follow their couple's DateSort. A family with no couple record gets
        // int.MaxValue and sorts after dated ones. The key hash breaks the remaining ties.
        var ordered = families
            .Select(f => (Family: f, P1: Partner(f.Partner1Id), P2: Partner(f.Partner2Id)))
            .OrderBy(f => f.P1, PersonListOrder.Comparer(CultureInfo.CurrentCulture))
            .ThenBy(f => f.P2, PersonListOrder.Comparer(CultureInfo.CurrentCulture))
            .ThenBy(f => couple(f.Family))
            .ThenBy(f => f.Family.Key.GetHashCode());

        int couple(FamilyUnit f) => f.CoupleId is { } id
            ? couples.Couples.GetValueOrDefault(id)?.DateSort ?? int.MaxValue : int.MaxValue;
        return ordered.Select(f => Entry(f.Family, byId, couples)).ToList();
    }

    private FamilyListEntry Entry(FamilyUnit family, Dictionary<Guid, PersonListEntry> people,
        TreeDetails couples)
    {
        var p1 = family.Partner1Id is { } a ? people.GetValueOrDefault(a) : null;
        var p2 = family.Partner2Id is { } b ? people.GetValueOrDefault(b) : null;
        var title = FamilyText.Title(p1?.Parts, p2?.Parts);
        var partners = FamilyText.Partners(p1?.Parts, p2?.Parts);
        var date = family.CoupleId is { } id
            ? _text.CoupleDate(couples.Couples.GetValueOrDefault(id)) : null;
        // Null parts are dropped before joining. With no couple date and three children, only the
        // children text remains. With neither, the result is empty and Detail becomes null.
        var detail = string.Join(" · ", new[] { date,
            FamilyText.Children(family.Children.Count) }.OfType<string>());
        return new(family.Key, title, partners, detail.Length > 0 ? detail : null,
            (title + " " + partners).ToLowerInvariant(),
            family.Partner1Id, family.Partner2Id, p1?.Parts, p2?.Parts);
    }

    private void Show(List<FamilyListEntry> entries)
    {
        All = entries;
        _byKey = entries.ToDictionary(e => e.Key);
        // Set directly rather than through SetLoading so that Changed is raised once, even when
        // loading was already false.
        IsLoading = false;
        Changed?.Invoke(this, EventArgs.Empty);
    }
}
