/*
 * Backs the possible-duplicates screen: it reads a duplicate report from the database, turns it
 * into display rows and lets the user mark pairs as not the same or merge them. Attach must come
 * first, because it subscribes to the database events and Reload does nothing until it has run.
 * Each load is stamped with a version, runs off the UI thread and posts its result back through
 * the UI-thread delegate, which drops it if a newer Reload has started. Merges run one session at
 * a time, and the pairs still to compare wait in a queue that decides what opens after each
 * session ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>The possible-duplicates screen: loads the report and merges the pairs it shows in place.</summary>
public sealed partial class DuplicatesViewModel : ViewModelBase, IDisposable
{
    /// <summary>
    /// The pane used to open person records and to follow a record whose subject was merged away.
    /// </summary>
    private readonly PaneViewModel _pane;
    private readonly IDatabaseService _database;
    /// <summary>
    /// Runs an action on the UI thread; every state change started from a background continuation
    /// goes through it.
    /// </summary>
    private readonly Action<Action> _onUiThread;
    /// <summary>
    /// Optional; when null, the shared default formatter is used.
    /// </summary>
    private readonly DatePreferences? _dates;
    /// <summary>
    /// Optional; when null, merges do not move a saved me or home.
    /// </summary>
    private readonly PeopleDirectory? _people;

    /// <summary>
    /// Stops a second Attach from subscribing twice; while false, Reload returns at once.
    /// </summary>
    private bool _attached;
    /// <summary>
    /// Generation counter bumped by each Reload; a load finishing with an older number is ignored.
    /// </summary>
    private int _version;
    private CancellationTokenSource? _load;
    /// <summary>
    /// The pending debounce delay after a data change, replaced on each change.
    /// </summary>
    private CancellationTokenSource? _changeDelay;

    /// <summary>
    /// Every row from the last report, marked pairs included; Rows is derived from it by Filter.
    /// </summary>
    private IReadOnlyList<DuplicatePairRow> _all = [];
    /// <summary>
    /// Pairs to compare after the current merge session ends, in order, with the next one at the
    /// front.
    /// </summary>
    private readonly LinkedList<(Guid first, Guid second)> _waiting = new();
    /// <summary>
    /// Cached by Filter for ShowMarkedLabel, which is refreshed through MarkedText's change
    /// notification.
    /// </summary>
    private int _markedCount;

    public DuplicatesViewModel(
        PaneViewModel pane,
        IDatabaseService database,
        Action<Action> onUiThread,
        DatePreferences? dates = null,
        PeopleDirectory? people = null)
    {
        _pane = pane;
        _database = database;
        _onUiThread = onUiThread;
        _dates = dates;
        _people = people;
    }

    /// <summary>Whether a database is open; the screen is pointless without one.</summary>
    public bool IsDatabaseOpen => _database.Current is not null;

    [ObservableProperty]
    public partial bool IsLoading { get; private set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasNotice))]
    public partial string? Notice { get; private set; }

    public bool HasNotice => Notice is not null;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasMessage))]
    public partial string? Message { get; private set; }

    public bool HasMessage => Message is not null;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsMerging), nameof(ShowsList))]
    public partial PersonMergeViewModel? Merge { get; private set; }

    /// <summary>Whether a report has been read, so the settled view can be told from the first look.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEmpty))]
    public partial bool HasRead { get; private set; }

    /// <summary>Whether the pairs already decided are listed with the rest, greyed out, or left out.</summary>
    [ObservableProperty]
    public partial bool ShowMarked { get; set; }

    /// <summary>The pairs the list shows, narrowed by <see cref="ShowMarked"/>.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEmpty))]
    public partial IReadOnlyList<DuplicatePairRow> Rows { get; private set; } = [];

    /// <summary>Whether a read came back with nothing to show.</summary>
    public bool ShowsEmpty => HasRead && Rows.Count == 0;

    [ObservableProperty]
    public partial string Summary { get; private set; } = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasMarked), nameof(ShowMarkedLabel))]
    public partial string MarkedText { get; private set; } = "";

    public bool HasMarked => MarkedText.Length > 0;

    public string ShowMarkedLabel => Texts.Duplicates.ShowMarked(_markedCount);

    /// <summary>True while a merge is under way and the list is put away.</summary>
    public bool IsMerging => Merge is not null;

    /// <summary>
    /// Depends on IsDatabaseOpen, which has no backing field, so OnDatabaseChanged raises both of
    /// them by hand.
    /// </summary>
    public bool ShowsList => IsDatabaseOpen && !IsMerging;

    public string Heading => Texts.Duplicates.Heading;

    public string EmptyText => ShowMarked ? Texts.Duplicates.Empty : Texts.Duplicates.EmptyHidden;

    public string Help => Texts.Duplicates.Help;

    public void Attach()
    {
        // A repeat Attach does nothing, so the event handlers are never added twice.
        if (_attached)
        {
            return;
        }
        _attached = true;
        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnDatabaseChanged;
        Reload();
    }

    public void Detach()
    {
        if (!_attached)
        {
            return;
        }
        _attached = false;
        _database.DataChanged -= OnDataChanged;
        _database.CurrentChanged -= OnDatabaseChanged;
        // Cancelling both sources stops a pending load and keeps a pending debounced reload from
        // firing.
        Cancel(ref _load);
        Cancel(ref _changeDelay);
    }

    public void Dispose() => Detach();

    void OnDataChanged(object? sender, EventArgs e)
    {
        // Debounced: a burst of changes reloads once.
        var token = Replace(ref _changeDelay);
        // Example: changes at 0, 100 and 300 ms each cancel the earlier delay, so a single reload
        // runs at about 700 ms; OnlyOnRanToCompletion keeps a cancelled delay from reloading.
        Task.Delay(DataChangeDelay, token.Token).ContinueWith(_ => _onUiThread(Reload),
            token.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
    }

    void OnDatabaseChanged(object? sender, EventArgs e) => _onUiThread(() =>
    {
        // A different database invalidates the queued pairs and any open merge session, and the
        // list is blanked with read false so the empty text stays hidden until the new report
        // arrives.
        _waiting.Clear();
        Merge = null;
        Message = null;
        OnPropertyChanged(nameof(IsDatabaseOpen));
        OnPropertyChanged(nameof(ShowsList));
        Show(DuplicateReport.Empty, read: false);
        Reload();
    });

    [RelayCommand]
    public void Reload()
    {
        if (!_attached)
        {
            return;
        }
        // Bumped even when no database is open, so a load still in flight is ignored when it
        // returns.
        var version = ++_version;
        if (_database.Current is null)
        {
            Cancel(ref _load);
            Show(DuplicateReport.Empty, read: false);
            IsLoading = false;
            return;
        }

        // Replace cancels the previous load before this one starts.
        var token = Replace(ref _load);
        IsLoading = true;
        // Not awaited; LoadAsync reports its own results and errors through the UI thread.
        _ = LoadAsync(version, token.Token);
    }

    async Task LoadAsync(int version, CancellationToken cancellationToken)
    {
        try
        {
            // ConfigureAwait(false) lets the continuation run on a pool thread, which is why every
            // state change below is posted through _onUiThread.
            var report = await _database.ReadDuplicatesAsync(cancellationToken)
                .ConfigureAwait(false);
            _onUiThread(() =>
            {
                // Example: if load 3 returns after Reload has made version 4, it is dropped and
                // IsLoading stays true until load 4 reports.
                if (version != _version)
                {
                    return;
                }
                _load = null;
                Notice = null;
                Show(report, read: true);
                IsLoading = false;
            });
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            // Cancellation is not caught, so a cancelled load leaves the screen as it was; other
            // errors keep the current rows and show the message as a notice.
            _onUiThread(() =>
            {
                if (version != _version)
                {
                    return;
                }
                _load = null;
                Notice = ex.Message;
                IsLoading = false;
            });
        }
    }

    [RelayCommand]
    void OpenPerson(Guid personId)
    {
        // Opens the person in the pane beside this one, unless there is none or either pane is
        // following, in which case this pane is used.
        var target = _pane.Beside;
        if (target is null || target.IsFollowing || _pane.IsFollowing)
        {
            target = _pane;
        }
        target.ShowRecord(personId);
        target.Section = AppSection.Person;
    }

    [RelayCommand]
    async Task MarkNotSame(DuplicatePairRow row)
    {
        // Optimistic: the row is marked and the list refiltered before the write. Only these three
        // exception types undo the mark and show a notice; any other exception escapes the
        // command.
        if (row.IsMarkedNotSame)
        {
            return;
        }
        row.IsMarkedNotSame = true;
        Filter();
        try
        {
            await _database.MarkNotSameAsync(row.First.Id, row.Second.Id,
                Texts.ToolsHistory.MarkedNotSame(PersonText.Name(row.First.Name), PersonText.Name(row.Second.Name)));
        }
        catch (Exception ex) when (ex is InvalidOperationException or System.IO.IOException or NotSupportedException)
        {
            row.IsMarkedNotSame = false;
            Notice = ex.Message;
            Filter();
        }
    }

    [RelayCommand]
    async Task ClearNotSame(DuplicatePairRow row)
    {
        // The mirror of MarkNotSame: the mark is cleared first and put back if the write fails
        // with one of the listed types.
        if (!row.IsMarkedNotSame)
        {
            return;
        }
        row.IsMarkedNotSame = false;
        Filter();
        try
        {
            await _database.ClearNotSameAsync(row.First.Id, row.Second.Id,
                Texts.ToolsHistory.ClearedNotSame(PersonText.Name(row.First.Name), PersonText.Name(row.Second.Name)));
        }
        catch (Exception ex) when (ex is InvalidOperationException or System.IO.IOException or NotSupportedException)
        {
            row.IsMarkedNotSame = true;
            Notice = ex.Message;
            Filter();
        }
    }

    [RelayCommand]
    void StartMerge(DuplicatePairRow row)
    {
        // A merge started from the list does not pick up pairs left queued by an earlier session.
        _waiting.Clear();
        Message = null;
        Notice = null;
        Compare(row.First.Id, row.Second.Id);
    }

    void Compare(Guid first, Guid second)
    {
        // A fresh session for each pair. The finish callback captures the pair's ids so
        // OnMergeFinished knows which pair ended, and hasMoreWaiting tells the session whether
        // more pairs follow.
        var session = new PersonMergeViewModel(
            _database, first, second, Formatter,
            _onUiThread,
            result => _onUiThread(() => OnMergeFinished(first, second, result)),
            hasMoreWaiting: _waiting.Count > 0);
        Merge = session;
        _ = session.LoadAsync();
    }

    void OnMergeFinished(Guid first, Guid second, PersonMergeResult result)
    {
        // Example: comparing (A,B) ends MergeFirst with (C,D), so (A,B) goes to the front and
        // (C,D) opens. If that merge returns Next [(E,F),(G,H)], reversing before AddFirst keeps
        // their order, the queue becomes [(E,F),(G,H),(A,B)], and (E,F) opens next.
        switch (result.End)
        {
            // MergeFirst without a nested pair matches no case and falls through to the queue step
            // as it is.
            case PersonMergeEnd.MergeFirst when result.First is { } nested:
                // Put the pair in front so it comes round once the one they clash with is done.
                _waiting.AddFirst((first, second));
                Compare(nested.A, nested.B);
                return;
            case PersonMergeEnd.Merged:
                Message = result.Message;
                if (result.Kept is { } kept)
                {
                    FollowMerge(kept.A, kept.B);
                }
                foreach (var next in result.Next.Reverse())
                {
                    _waiting.AddFirst(next);
                }
                break;
            case PersonMergeEnd.Cancelled:
                // Cancelling drops every queued pair, so the list comes back instead of the next
                // comparison.
                _waiting.Clear();
                break;
        }
        if (_waiting.First is { } nextNode)
        {
            _waiting.RemoveFirst();
            Compare(nextNode.Value.first, nextNode.Value.second);
            return;
        }
        // With nothing left to compare, the session closes and the report is read again, since
        // merges changed the people it lists.
        Merge = null;
        Reload();
    }

    /// <summary>
    /// If the surviving record is the one we are open on, or a saved me or home, point that at the
    /// survivor: its parts moved into it, and without this the screen would still be showing, or
    /// using, a record that no longer exists.
    /// </summary>
    void FollowMerge(Guid kept, Guid merged)
    {
        if (_people is not null)
        {
            if (_people.Me is { } me && me == merged)
            {
                _people.SetMe(kept);
            }
            // Home is moved only when it was chosen, not when it is a default: with Me moved above,
            // a default home can no longer name the merged record.
            if (_people.Home is { } home && home == merged)
            {
                _people.SetHome(kept);
            }
        }
        var beside = _pane.Beside;
        // Only the pane beside this one is followed; this pane's own record is left as it is.
        if (beside?.RecordId is { } id && id == merged)
        {
            beside.ShowRecord(kept);
        }
    }

    void Show(DuplicateReport report, bool read)
    {
        var rows = new List<DuplicatePairRow>();
        foreach (var match in report.Matches)
        {
            // ContainsKey is checked first so the indexer lookups below cannot fail.
            if (!report.Persons.ContainsKey(match.First) || !report.Persons.ContainsKey(match.Second))
            {
                // A pair whose people are missing from the report is left out.
                continue;
            }
            rows.Add(new DuplicatePairRow(match,
                Card(report.Persons[match.First]), Card(report.Persons[match.Second]),
                Chips(match, report)));
        }
        _all = rows;
        // With read false, HasRead is false and the summary is blank, so ShowsEmpty stays false
        // even with no rows.
        HasRead = read;
        // Only unmarked pairs are counted; for example 5 rows with 2 marked and 120 people
        // compared gives Summary(3, 120).
        Summary = read ? SummaryText(_all.Count(r => !r.IsMarkedNotSame), report.Compared) : "";
        Filter();
    }

    void Filter()
    {
        // With ShowMarked on, Rows is the same list as _all; otherwise it is a new list without
        // the marked pairs.
        Rows = ShowMarked ? _all : _all.Where(r => !r.IsMarkedNotSame).ToList();
        _markedCount = _all.Count(r => r.IsMarkedNotSame);
        // A zero count gives an empty MarkedText, which turns HasMarked off.
        MarkedText = _markedCount == 0 ? "" : Texts.Duplicates.Marked(_markedCount);
    }

    /// <summary>
    /// No unmarked pairs picks the separate nothing-found wording, which still reports how many
    /// people were compared.
    /// </summary>
    static string SummaryText(int pairs, int persons) => pairs switch
    {
        0 => Texts.Duplicates.SummaryNone(persons),
        _ => Texts.Duplicates.Summary(pairs, persons),
    };

    DuplicatePersonCard Card(DuplicatePerson person)
    {
        var formatter = Formatter;
        var birth = person.Birth is { } b ? formatter.FormatYear(b.DateValue, b.DatePhrase) : null;
        var death = person.Death is { } d ? formatter.FormatYear(d.DateValue, d.DatePhrase) : null;
        // Example: birth "1820" with no death gives "1820–", death "1890" alone gives "?–1890",
        // and neither gives null.
        var years = birth is null && death is null ? null : $"{birth ?? "?"}–{death}";
        return new DuplicatePersonCard(person.Id, person.Name, years,
            Line(person.Birth, true), Line(person.Death, false));
    }

    /// <summary>One born/died/… line by kind, the other dates where the file had no event of that kind.</summary>
    string? Line(DuplicateVital? vital, bool birth)
    {
        // Formatted date and place are joined with a comma, blank parts are skipped, and a vital
        // with neither yields no line.
        if (vital is null)
        {
            return null;
        }
        var when = Formatter.Format(vital.DateValue, vital.DatePhrase);
        var bits = new[] { when, vital.Place }.Where(p => !string.IsNullOrWhiteSpace(p)).ToList();
        if (bits.Count == 0)
        {
            return null;
        }
        var what = string.Join(", ", bits);
        // Baptism, burial and cremation codes get their own wording; any other type falls back to
        // born or died by the slot given in the birth argument.
        return vital.Type switch
        {
            "CHR" or "BAPM" => Texts.Duplicates.BaptisedLine(what),
            "BURI" => Texts.Duplicates.BuriedLine(what),
            "CREM" => Texts.Duplicates.CrematedLine(what),
            _ => birth ? Texts.Duplicates.BornLine(what) : Texts.Duplicates.DiedLine(what),
        };
    }

    /// <summary>
    /// Read on each use, so a change of date preferences is seen the next time cards are built.
    /// </summary>
    DateFormatter Formatter => _dates?.Formatter ?? DefaultFormatter;

    static readonly DateFormatter DefaultFormatter = new();

    /// <summary>The evidence found, shown in language rather than as codes.</summary>
    static IReadOnlyList<DuplicateEvidenceChip> Chips(DuplicateMatch match, DuplicateReport report)
    {
        // A missing id, or one with no entry in the report's names, reads as the unknown word.
        string Named(Guid? id) => id is { } v && report.Names.TryGetValue(v, out var parts)
            ? PersonText.Name(parts) : Texts.Common.UnknownLower;
        var chips = new List<DuplicateEvidenceChip>();
        foreach (var evidence in match.Evidence)
        {
            // The name match every pair starts from is never shown as a chip.
            if (evidence.Fact == DuplicateFact.Name)
            {
                continue;
            }
            // For dates, an agreement other than Same or Overlaps reads as differing; a fact with
            // no case here shows its enum name.
            var label = evidence.Fact switch
            {
                DuplicateFact.BirthDate when evidence.Agreement == DuplicateAgreement.Same => Texts.Duplicates.SameBirthDate,
                DuplicateFact.BirthDate when evidence.Agreement == DuplicateAgreement.Overlaps => Texts.Duplicates.BirthDatesAgree,
                DuplicateFact.BirthDate => Texts.Duplicates.BirthDatesDiffer,
                DuplicateFact.BirthPlace => Texts.Duplicates.SameBirthPlace,
                DuplicateFact.DeathDate when evidence.Agreement == DuplicateAgreement.Same => Texts.Duplicates.SameDeathDate,
                DuplicateFact.DeathDate when evidence.Agreement == DuplicateAgreement.Overlaps => Texts.Duplicates.DeathDatesAgree,
                DuplicateFact.DeathDate => Texts.Duplicates.DeathDatesDiffer,
                DuplicateFact.DeathPlace => Texts.Duplicates.SameDeathPlace,
                DuplicateFact.Parent => Texts.Duplicates.SameParent(Named(evidence.Shared)),
                DuplicateFact.Partner => Texts.Duplicates.SamePartner(Named(evidence.Shared)),
                _ => evidence.Fact.ToString(),
            };
            // IsFor is passed through unchanged.
            chips.Add(new DuplicateEvidenceChip(label, evidence.IsFor));
        }
        return chips;
    }

    static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(400);

    /// <summary>
    /// Cancels and disposes the old source, stores the new one in the field passed by ref and
    /// returns it.
    /// </summary>
    static CancellationTokenSource Replace(ref CancellationTokenSource? current)
    {
        Cancel(ref current);
        current = new CancellationTokenSource();
        return current;
    }

    static void Cancel(ref CancellationTokenSource? current)
    {
        // Null-safe, and the field is set to null so a second Cancel does nothing.
        current?.Cancel();
        current?.Dispose();
        current = null;
    }

    partial void OnShowMarkedChanged(bool value)
    {
        // Toggling refreshes the empty-list wording and reapplies the filter to the rows already
        // held, without a reload.
        OnPropertyChanged(nameof(EmptyText));
        Filter();
    }
}
