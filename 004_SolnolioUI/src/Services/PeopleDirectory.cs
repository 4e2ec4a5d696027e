using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.Graph.Layout;
using Solnolio.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Solnolio.UI.Services;

// Who is in the open tree, read once and shared by every person search in the app.
//
// The database says when changes land. On such a change this reads only the changed rows it was given;
// a backlog too long to keep, a change without rows and the first load read everyone again.
//
// The last list stays in place until the new one is ready. A change that arrives while an update is
// out is read together with that update's rows by the next one.
//
// Whether someone counts as living is worked out from the tree's living rule each time the list is built.
public sealed class PeopleDirectory
{
    // Long enough for a burst of changes to finish being made.
    static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(300);

    readonly IDatabaseService _database;
    readonly PersonPageSettings _settings;
    readonly Action<Action> _onUiThread;
    readonly Func<DateOnly> _today;
    readonly PersonText _text = new();
    CancellationTokenSource? _load;
    CancellationTokenSource? _changeDelay;
    int _users;
    bool _following;
    // The rule the last full reading used, for the updates that follow it.
    LivingRule _livingRule = LivingRule.Default;
    // Changed rows not yet covered by a reading; too many of them stand in for a full reading.
    readonly Lock _gate = new();
    HashSet<ChangedRow>? _updating;
    volatile bool _stale = true;
    readonly HashSet<ChangedRow> _changed = new();
    // A reference, swapped whole: what finding stands on must stay one list from first look to last.
    Dictionary<Guid, PersonListEntry> _byId = new();

    // Everyone in the open tree, in list order; emptied at once when another tree is opened.
    public IReadOnlyList<PersonListEntry> All { get; private set; } = Array.Empty<PersonListEntry>();
    public IReadOnlyList<TagRecord> Tags { get; private set; } = Array.Empty<TagRecord>();

    // Worked out with each reading; empty until the first.
    public PeopleCounts Counts { get; private set; } = PeopleCounts.Empty;

    public PeopleDirectory(IDatabaseService database, PersonPageSettings settings, Action<Action> onUiThread,
        Func<DateOnly>? today = null)
    {
        _database = database;
        _settings = settings;
        _onUiThread = onUiThread;
        _today = today ?? (() => DateOnly.FromDateTime(DateTime.Now));
    }

    public bool IsLoading { get; private set; }

    public event EventHandler? Changed;

    // Who this person is, by their identifier, from what was read; null if they are not in it.
    public PersonListEntry? Find(Guid id) =>
        _byId.GetValueOrDefault(id);

    // Whether a sex is guessed from the name when the tree says nothing.
    public bool GuessesSexFromName => _settings.GuessSexFromName;

    // And whether surname suggestions are offered.
    public bool SuggestsSurnames => _settings.SuggestSurnames;

    // Counted: the list is kept up while anything uses it.
    public void Use()
    {
        // The database events are hooked once and kept for the life of this object, even when no
        // one uses it.
        if (!_following)
        {
            _following = true;
            _database.DataChanged += OnDataChanged;
            _database.CurrentChanged += OnDatabaseChanged;
        }
        // Only the first user starts a reading; later users share the list already kept.
        if (_users++ == 0)
            Refresh();
    }

    public void Release()
    {
        // A Release without a matching Use does nothing, so the count never goes below zero.
        if (_users == 0 || --_users > 0) return;
        if (_load != null)
        {
            // A reading still out is cancelled, and what it covered has to be asked for again: the rows of an
            // update, or everything for a full reading.
            if (_updating != null) Follow(_updating);
            else MarkStale();
        }
        _updating = null;
        Cancel(ref _load);
        Cancel(ref _changeDelay);
    }

    void OnDataChanged(object? sender, DataChangedEventArgs e)
    {
        // A change without rows could touch anyone, so only a full reading covers it.
        if (e.Rows == null) MarkStale();
        else Follow(e.Rows);
        if (_users == 0) return;
        // Each change restarts the wait, so a burst of changes leads to one refresh once it has
        // been quiet for the delay.
        var delay = Replace(ref _changeDelay);
        Task.Delay(DataChangeDelay, delay.Token).ContinueWith(_ => _onUiThread(() =>
        {
            // Checked again on the UI thread because the last user may have released during the
            // wait.
            if (_users > 0) Refresh();
        }), delay.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
    }

    // Everything needs reading again, which covers any single changes as well.
    void MarkStale()
    {
        using var hold = _gate.EnterScope();
        _stale = true;
        _changed.Clear();
    }

    // Changed rows for the next refresh to read; past 2000 a full reading is cheaper.
    void Follow(IEnumerable<ChangedRow> rows)
    {
        using var hold = _gate.EnterScope();
        // A full reading is already owed; keeping single rows would only be thrown away.
        if (_stale) return;
        _changed.UnionWith(rows);
        // Past 2000 rows the set is dropped and a full reading is asked for instead, so the set
        // never grows without bound.
        if (_changed.Count > 2000) { _stale = true; _changed.Clear(); }
    }

    void OnDatabaseChanged(object? sender, EventArgs e)
    {
        _onUiThread(() =>
        {
            // The old tree's people are dropped before anything is read, so no search shows people
            // from the wrong tree.
            All = Array.Empty<PersonListEntry>();
            _byId = new();
            Tags = Array.Empty<TagRecord>();
            Counts = PeopleCounts.Empty;
            if (_users > 0) Load();
            else
            {
                // With no users the new tree is read on the next Use, so it is marked as owed in
                // full.
                MarkStale();
                _updating = null;
                Cancel(ref _load);
                Changed?.Invoke(this, EventArgs.Empty);
            }
        });
    }

    public void Load()
    {
        // A full reading covers every change that came before it, so the pending rows are dropped.
        lock (_gate) { _stale = false; _changed.Clear(); }
        _updating = null;
        var load = Replace(ref _load);
        // With no tree open, the list is shown empty at once, and nothing is read.
        if (_database.Current == null)
        {
            Cancel(ref _load);
            Show(new());
            return;
        }
        IsLoading = true;
        Changed?.Invoke(this, EventArgs.Empty);
        LoadAsync(load.Token);
    }

    async Task LoadAsync(CancellationToken cancellationToken)
    {
        try
        {
            var details = await _database.ReadAllPersonsAsync(cancellationToken).ConfigureAwait(false);
            var tags = await _database.ReadTagsAsync(cancellationToken).ConfigureAwait(false);
            // Read once for the whole tree rather than per person.
            var rule = await _database.ReadLivingRuleAsync(cancellationToken).ConfigureAwait(false);
            // Kept for the updates that follow, which build only changed people and do not read
            // the rule again.
            _livingRule = rule;
            var (entries, counts) = await Task.Run(() =>
            {
                var entries = Build(details, rule);
                return (entries, PeopleCounts.Of(entries));
            }, cancellationToken).ConfigureAwait(false);
            _onUiThread(() =>
            {
                // Checked on the UI thread because a newer reading or Release may have cancelled
                // this one after it finished building.
                if (!cancellationToken.IsCancellationRequested) Show(entries, tags, counts);
            });
        }
        // Cancelled by a newer reading or by Release, which have taken care of what this covered.
        catch (OperationCanceledException) { }
        catch (Exception e) when (e is InvalidOperationException or IOException) { Failed(cancellationToken); }
    }

    void Failed(CancellationToken cancellationToken)
    {
        _onUiThread(() =>
        {
            // A cancelled reading's failure is ignored; whatever replaced it now owns the state.
            if (cancellationToken.IsCancellationRequested) return;
            IsLoading = false;
            _load = null;
            _updating = null;
            // What showed last time may no longer stand; the next refresh looks again as well.
            MarkStale();
            Changed?.Invoke(this, EventArgs.Empty);
        });
    }

    // Reads what changed since the last reading: everyone if the list is stale, otherwise just the changed rows,
    // together with those of an update still out, which this one replaces.
    void Refresh()
    {
        // A stale list is read whole, and that drops the pending rows as well.
        if (_stale) { Load(); return; }
        // A full reading is out, and it covers these as well.
        if (_load != null && _updating == null) return;
        HashSet<ChangedRow> rows;
        CancellationTokenSource load;
        lock (_gate)
        {
            rows = new(_changed);
            _changed.Clear();
        }
        // An update still out is replaced, so its rows are carried into this one rather than lost.
        if (_updating != null) rows.UnionWith(_updating);
        // Nothing to read leaves the list as it is and raises no change.
        if (rows.Count == 0) return;
        _updating = rows;
        load = Replace(ref _load);
        // The list being shown is passed in, so the merge works on one list even if another is
        // shown meanwhile.
        UpdateAsync(rows, All, load.Token);
    }

    async Task UpdateAsync(IReadOnlyCollection<ChangedRow> rows, IReadOnlyList<PersonListEntry> before,
        CancellationToken cancellationToken)
    {
        try
        {
            var changes = await _database.ReadChangedPersonsAsync(rows, cancellationToken).ConfigureAwait(false);
            var tags = await _database.ReadTagsAsync(cancellationToken).ConfigureAwait(false);
            var (fresh, entries, counts) = await Task.Run(() =>
            {
                // Only the changed people are built, under the rule kept from the last full
                // reading.
                var fresh = Build(changes.Details, _livingRule);
                // Everyone read in this change, including those now deleted, is taken out before
                // the fresh entries are set back in.
                var entries = Merge(before, changes.Persons, fresh);
                return (fresh, entries, PeopleCounts.Of(entries));
            }, cancellationToken).ConfigureAwait(false);
            _onUiThread(() =>
            {
                if (cancellationToken.IsCancellationRequested) return;
                Show(entries, tags, counts);
            });
        }
        catch (OperationCanceledException) { }
        catch (Exception e) when (e is InvalidOperationException or IOException) { Failed(cancellationToken); }
    }

    // The list after a change: the old list without the touched people, with the freshly read ones set in
    // where they belong. Both lists are in list order, so each fresh entry is searched for only past the last.
    internal static List<PersonListEntry> Merge(IReadOnlyList<PersonListEntry> all,
        IReadOnlyCollection<Guid> touched, List<PersonListEntry> fresh)
    {
        var gone = touched as IReadOnlySet<Guid> ?? touched.ToHashSet();
        var stays = new List<PersonListEntry>(all.Count);
        // Old entries keep their order, which lets Merge set fresh ones in by binary search.
        foreach (var person in all) if (!gone.Contains(person.Id)) stays.Add(person);
        // Nothing new means the same order again and nothing through it is asked for.
        if (fresh.Count == 0) return stays;
        var order = PersonListOrder.Comparer(CultureInfo.CurrentCulture);
        var by = Comparer<PersonListEntry>.Create(
            (x, y) => order.Compare((x.Parts ?? new(null, null, null, null, null, null), x.BirthSort),
                                    (y.Parts ?? new(null, null, null, null, null, null), y.BirthSort)));
        var into = new List<PersonListEntry>(stays.Count + fresh.Count);
        int i = 0;
        foreach (var person in fresh)
        {
            // The search starts at the last insertion point, so equal keys keep fresh entries
            // after earlier ones and each search only covers what is left.
            var at = stays.BinarySearch(i, stays.Count - i, person, by);
            // Not found: the complement is where it goes.
            at = at < 0 ? ~at : at;
            for (int j = i; j < at; j++) into.Add(stays[j]);
            into.Add(person);
            i = at;
        }
        for (int j = i; j < stays.Count; j++) into.Add(stays[j]);
        return into;
    }

    List<PersonListEntry> Build(TreeDetails details, LivingRule rule)
    {
        // One comparer for the whole order.
        var order = PersonListOrder.Comparer(CultureInfo.CurrentCulture);
        // Today as a sortable number, read once for everyone.
        var today = _today();
        // Year, month and day packed into one comparable number, e.g. 2024-03-07 gives 20240307.
        int todaySort = today.Year * 10_000 + today.Month * 100 + today.Day;
        return details.Persons.OrderBy(p => (p.Value.Name, p.Value.BirthSort), order)
            .Select(p => Entry(p.Key, p.Value, details.Flags.GetValueOrDefault(p.Key), rule, todaySort)).ToList();
    }

    // The shown name, the life line, the lower-cased name searches match against, and whether the person
    // counts as living under the tree's rule.
    PersonListEntry Entry(Guid id, TreePersonInfo person, PersonFlags? flags, LivingRule rule, int today)
    {
        var name = NameTruncator.Render(person.Name, NameTruncationLevel.Full, NameOrder.GivenFirst);
        if (name.Length == 0) name = Texts.Common.NoName;
        bool? isLiving = flags?.IsLiving(rule, person.IsDeceased, person.BirthSort, today);
        // An unknown living state, from missing flags, is shown as not living.
        return new(id, name, _text.Life(person), name.ToLowerInvariant(), person.Name, person.BirthSort, flags,
            isLiving == true);
    }

    void Show(List<PersonListEntry> entries, IReadOnlyList<TagRecord>? tags = default,
        PeopleCounts? counts = default)
    {
        All = entries;
        // ToDictionary throws on a repeated identifier, so each person has to be in the list only
        // once.
        _byId = entries.ToDictionary(e => e.Id);
        Tags = tags ?? Array.Empty<TagRecord>();
        // Without counts given they are empty.
        Counts = counts ?? PeopleCounts.Empty;
        IsLoading = false;
        _load = null;
        _updating = null;
        Changed?.Invoke(this, EventArgs.Empty);
        // Changes that came in while this reading was out are read straight after it.
        Refresh();
    }

    // The pinned and recent people of the open tree, in their saved order; ids not in the list are skipped.
    public IReadOnlyList<PersonListEntry> Pinned => Entries(List()?.Pinned);
    public IReadOnlyList<PersonListEntry> Recent => Entries(List()?.Recent);

    public bool IsPinned(Guid id) => List()?.Pinned.Contains(id) ?? false;

    public void SetPinned(Guid id, bool pinned)
    {
        // Only a real change goes on, so no Changed event is raised for nothing.
        if (List() is not { } list || list.Pinned.Contains(id) == pinned) return;
        if (pinned)
        {
            list.Pinned.Add(id);
            // New pins go to the end; past 500 the oldest at the start are dropped.
            Trim(list.Pinned, 500, fromStart: true);
        }
        else list.Pinned.Remove(id);
        Changed?.Invoke(this, EventArgs.Empty);
    }

    // The user's own person in the open tree, if set.
    public Guid? Me => List()?.Me;

    public void SetMe(Guid? id)
    {
        if (List() is not { } list || list.Me == id) return;
        list.Me = id;
        Changed?.Invoke(this, EventArgs.Empty);
    }

    // The home person of the open tree, or the user's own person when none is set.
    public Guid? Home => List() is { } list ? list.Home ?? list.Me : null;

    // Whether the home person was chosen, rather than standing in for the user's own person.
    public bool HomeIsChosen => List()?.Home is not null;

    public void SetHome(Guid? id)
    {
        if (List() is not { } list || list.Home == id) return;
        list.Home = id;
        Changed?.Invoke(this, EventArgs.Empty);
    }

    public void Visited(Guid id)
    {
        // Visiting the person already at the top changes nothing and raises no event.
        if (List() is not { } list || (list.Recent.Count > 0 && list.Recent[0] == id)) return;
        // Removed first so a person shows up only once, at the front.
        list.Recent.Remove(id);
        list.Recent.Insert(0, id);
        // Only the 20 most recent are kept; the oldest fall off the end.
        Trim(list.Recent, 20, fromStart: false);
        Changed?.Invoke(this, EventArgs.Empty);
    }

    // What is saved for the open tree; null with no tree open.
    SavedPeopleList? List() =>
        _database.Current is { } info ? _settings.PeopleListOf(info.TreeId) : null;

    IReadOnlyList<PersonListEntry> Entries(List<Guid>? ids) =>
        ids is null ? Array.Empty<PersonListEntry>()
            : ids.Select(Find).OfType<PersonListEntry>().ToList();

    static void Trim(List<Guid> ids, int max, bool fromStart)
    {
        // fromStart drops the oldest at the front; otherwise the extras past max at the end go.
        if (ids.Count > max) ids.RemoveRange(fromStart ? 0 : max, ids.Count - max);
    }

    static CancellationTokenSource Replace(ref CancellationTokenSource? current)
    {
        // The earlier token is cancelled before the new one takes its place, so only the latest
        // reading can show.
        Cancel(ref current);
        current = new();
        return current;
    }

    static void Cancel(ref CancellationTokenSource? current)
    {
        current?.Cancel();
        current = null;
    }
}
