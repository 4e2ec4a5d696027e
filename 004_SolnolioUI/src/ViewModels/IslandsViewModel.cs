/*
 * Turns the open database's island report into rows, a summary line and counts, and reads it again
 * when the data or the open database changes. Attach subscribes to the database events and starts
 * a read; until then Reload does nothing, and Detach unsubscribes and cancels pending work. Each
 * Reload bumps a version number and replaces the load token, and a finished read is applied on the
 * UI thread only if its version is still current. Data changes are debounced before reloading.
 * Show rebuilds the full row list, and Filter derives the visible Rows from it and ShowOrphans.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.UI.Services;

namespace Solnolio.UI.ViewModels;

/// <summary>The book's islands: how the family graph is split into separate
/// clusters, plus the people not linked to anything else at all. Read again
/// whenever the data changes.</summary>
public sealed partial class IslandsViewModel : ViewModelBase, IDisposable
{
    /// <summary>
    /// Each DataChanged restarts this wait, so edits arriving 100 ms apart cause one Reload 400 ms
    /// after the last of them.
    /// </summary>
    static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(400);

    /// <summary>
    /// Unfiltered rows of the last report; Rows is either this same list or a copy without the
    /// orphans.
    /// </summary>
    IReadOnlyList<IslandRow> _all = Array.Empty<IslandRow>();
    readonly PaneViewModel _pane;
    readonly IDatabaseService _database;
    /// <summary>
    /// Runs a callback on the UI thread; every property change after an await or a timer goes
    /// through it.
    /// </summary>
    readonly Action<Action> _onUiThread;
    readonly PeopleDirectory? _people;
    readonly Func<DialogViewModel, Task<bool>>? _showDialog;
    /// <summary>
    /// Keeps a second Attach from adding the event handlers twice.
    /// </summary>
    bool _attached;
    /// <summary>
    /// Raised by every Reload, even with no database open; a read's result is kept only while its
    /// captured number still equals this.
    /// </summary>
    int _version;
    /// <summary>
    /// Token sources for the running read and the pending debounce, null when nothing is pending;
    /// Cancel and Replace dispose them.
    /// </summary>
    CancellationTokenSource? _load;
    CancellationTokenSource? _changeDelay;

    public IslandsViewModel(
        PaneViewModel pane,
        IDatabaseService database,
        Action<Action> onUiThread,
        PeopleDirectory? people = null,
        Func<DialogViewModel, Task<bool>>? showDialog = null)
    {
        _pane = pane;
        _database = database;
        _onUiThread = onUiThread;
        _people = people;
        _showDialog = showDialog;
    }

    public bool IsDatabaseOpen => _database.Current is not null;

    [ObservableProperty]
    public partial bool IsLoading { get; private set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasNotice))]
    public partial string? Notice { get; private set; }

    public bool HasNotice => Notice is not null;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEmpty))]
    public partial bool HasRead { get; private set; }

    // --- Filters ------------------------------------------------------------

    /// <summary>Whether the people linked to no one are listed along with the
    /// islands; they are by default.</summary>
    [ObservableProperty]
    public partial bool ShowOrphans { get; set; } = true;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEmpty))]
    public partial IReadOnlyList<IslandRow> Rows { get; private set; } = Array.Empty<IslandRow>();

    /// <summary>
    /// True only after a read has been applied and left nothing visible, so no empty text shows
    /// before the first read.
    /// </summary>
    public bool ShowsEmpty => HasRead && Rows.Count == 0;

    // --- Summary ------------------------------------------------------------

    /// <summary>About the main island: whom it is around and its size out of
    /// the total.</summary>
    [ObservableProperty]
    public partial string Summary { get; private set; } = "";

    [ObservableProperty]
    public partial string Counts { get; private set; } = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(OrphansLabel))]
    public partial int OrphanCount { get; private set; }

    public bool HasOrphans => OrphanCount > 0;
    public string OrphansLabel => Texts.Islands.ShowOrphans(OrphanCount);
    public string Heading => Texts.Islands.Heading;

    /// <summary>
    /// Tells apart a list empty only because orphans are hidden from a book with no rows at all.
    /// </summary>
    public string EmptyText =>
        !ShowOrphans && OrphanCount > 0
            ? Texts.Islands.EmptyHidden
            : Texts.Islands.Empty;

    public string Help => Texts.Islands.Help;

    /// <summary>"1836 – 1907" when both years are known, the born or died text
    /// when only one is, and <see langword="null"/> for a person with neither,
    /// where the little column stays empty.</summary>
    internal static string? Life(int? birth, int? death) => (birth, death) switch
    {
        ({ } b, { } d) => $"{b} – {d}",
        ({ } b, null) => Texts.Islands.LifeBorn(b),
        (null, { } d) => Texts.Islands.LifeDied(d),
        _ => null,
    };

    public void Attach()
    {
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
        // Cancelling both keeps a late debounce or read from touching the view after Detach.
        Cancel(ref _load);
        Cancel(ref _changeDelay);
    }

    public void Dispose() => Detach();

    void OnDataChanged(object? sender, EventArgs e)
    {
        // Replace cancels the previous wait, and its continuation, limited to
        // OnlyOnRanToCompletion, then never runs.
        var delay = Replace(ref _changeDelay);
        // The delay finishes off the UI thread, so the reload is handed to _onUiThread.
        _ = Task.Delay(DataChangeDelay, delay.Token)
            .ContinueWith(
                _ => _onUiThread(Reload),
                delay.Token,
                TaskContinuationOptions.OnlyOnRanToCompletion,
                TaskScheduler.Default);
    }

    void OnDatabaseChanged(object? sender, EventArgs e) =>
        _onUiThread(() =>
        {
            OnPropertyChanged(nameof(IsDatabaseOpen));
            // Clears the previous database's islands at once, with read false so no summary or
            // empty text shows while the new read runs.
            Show(IslandReport.Empty, read: false);
            Reload();
        });

    [RelayCommand]
    public void Reload()
    {
        if (!_attached)
        {
            return;
        }

        // Bumped before the null check, so a read still running for a just-closed database is
        // ignored even if it finishes.
        var version = ++_version;
        if (_database.Current is null)
        {
            Cancel(ref _load);
            Show(IslandReport.Empty, read: false);
            IsLoading = false;
            return;
        }

        var load = Replace(ref _load);
        IsLoading = true;
        // Not awaited; LoadAsync catches failures itself and passes the home person, or null, to
        // the read.
        _ = LoadAsync(version, _people?.Home, load.Token);
    }

    /// <summary>Read on a pool thread: the graph walk can be heavy, and a big
    /// tree would otherwise stall the window while it sorted the islands.</summary>
    async Task LoadAsync(int version, Guid? home, CancellationToken cancellationToken)
    {
        try
        {
            // ConfigureAwait(false) resumes off the UI thread, which is why the result is posted
            // back through _onUiThread.
            var report = await _database.ReadIslandsAsync(home, cancellationToken).ConfigureAwait(false);
            _onUiThread(() =>
            {
                // If Reload A took version 3 and Reload B then took 4, A's late result sees 3 ≠ 4
                // and is dropped.
                if (version != _version)
                {
                    return;
                }

                // The read is done, so the next Reload has nothing of it to cancel.
                _load = null;
                Notice = null;
                Show(report, read: true);
                IsLoading = false;
            });
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            // Cancellation is not reported, since it means a newer Reload or Detach replaced this
            // read; other errors keep the old rows and show the message.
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
    void OpenPerson(Guid personId) => Open(personId, AppSection.Person);

    [RelayCommand]
    void ShowInTree(IslandRow row) => Open(row.FirstPerson, AppSection.Tree);

    /// <summary>Opens in the pane beside this one when there is one, otherwise
    /// in the same pane.</summary>
    void Open(Guid personId, AppSection section)
    {
        var beside = _pane.Beside;
        // The pane beside is used only if it exists and neither pane is following; otherwise this
        // pane opens the person.
        var target = beside is { IsFollowing: false } && !_pane.IsFollowing ? beside : _pane;
        target.ShowRecord(personId);
        target.Section = section;
    }

    [RelayCommand]
    async Task Delete(IslandRow row)
    {
        var persons = row.Island.Persons;
        var name = PersonText.Name(persons[0].Name);
        // With no dialog callback the delete goes ahead without asking.
        if (_showDialog is not null)
        {
            var dialog = new MessageDialogViewModel
            {
                IsUndoable = true,
                Title = row.IsOrphan
                    ? Texts.Islands.DeletePersonTitle(name)
                    : Texts.Islands.DeleteIslandTitle(persons.Count),
                Message = row.IsOrphan
                    ? Texts.Islands.DeletePersonMessage(name)
                    : Texts.Islands.DeleteIslandMessage(persons.Count),
                ConfirmText = Texts.Common.Delete,
                IsDestructive = true,
            };
            if (!await _showDialog(dialog))
            {
                return;
            }
        }

        try
        {
            var undo = row.IsOrphan
                ? Texts.ToolsHistory.DeletedPerson(name)
                : Texts.ToolsHistory.DeletedIsland(persons.Count, name);
            // Removes every person of the island in one call under one undo label; the rows are
            // not changed here.
            await _database.DeletePersonsAsync(
                [.. persons.Select(p => p.Id)], undo);
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException or NotSupportedException)
        {
            // Only these three exception types become a notice; any other leaves the command.
            Notice = ex.Message;
        }
    }

    void Show(IslandReport report, bool read)
    {
        _all = [.. report.Islands.Select(i => new IslandRow(i))];
        HasRead = read;
        // Set before Counts, because CountsText reads OrphanCount.
        OrphanCount = _all.Count(r => r.IsOrphan);
        Summary = read ? SummaryText(report) : "";
        Counts = read ? CountsText() : "";
        // Last, so Rows is built from the new _all and ShowsEmpty sees the new HasRead.
        Filter();
    }

    /// <summary>
    /// With orphans shown Rows is _all itself; otherwise a new list without them.
    /// </summary>
    void Filter() =>
        Rows = ShowOrphans ? _all : [.. _all.Where(r => !r.IsOrphan)];

    // --- Text ---------------------------------------------------------------

    static string SummaryText(IslandReport report)
    {
        // An empty book gets its own text, and no main island is described.
        if (report.Persons == 0)
        {
            return Texts.Islands.NoPersons;
        }

        var main = report.MainAroundName is { } name
            ? PersonText.Name(name)
            : Texts.Common.UnknownLower;
        var home = report.MainIsHome;
        // With MainSize 40 of 50 persons and no home, this gives MainHasLargest(main, 40, 50);
        // with 50 of 50 it gives AllInMainLargest.
        return (home, report.MainSize == report.Persons) switch
        {
            (true, true) => Texts.Islands.AllInMainHome(report.Persons, main),
            (true, false) => Texts.Islands.MainHasHome(
                main, report.MainSize, report.Persons),
            (false, true) => Texts.Islands.AllInMainLargest(report.Persons, main),
            _ => Texts.Islands.MainHasLargest(
                main, report.MainSize, report.Persons),
        };
    }

    /// <summary>
    /// For groups of 5 and 3 people and 4 orphans this gives IslandsWith(2, 8) · Orphans(4); with
    /// neither it joins to "".
    /// </summary>
    string CountsText()
    {
        var groups = _all.Where(r => r.IsGroup).ToList();
        var parts = new List<string>();
        if (groups.Count > 0)
        {
            parts.Add(Texts.Islands.IslandsWith(
                groups.Count, groups.Sum(g => g.Island.Persons.Count)));
        }

        if (OrphanCount > 0)
        {
            parts.Add(Texts.Islands.Orphans(OrphanCount));
        }

        return string.Join(" · ", parts);
    }

    static CancellationTokenSource Replace(ref CancellationTokenSource? current)
    {
        // The previous source is cancelled and disposed before the field takes the new one.
        Cancel(ref current);
        current = new CancellationTokenSource();
        return current;
    }

    static void Cancel(ref CancellationTokenSource? current)
    {
        // Cancel comes before Dispose, and the ref clears the caller's field.
        current?.Cancel();
        current?.Dispose();
        current = null;
    }

    partial void OnShowOrphansChanged(bool value)
    {
        OnPropertyChanged(nameof(EmptyText));
        // Toggling only refilters the rows already read; nothing is read again.
        Filter();
    }

    partial void OnOrphanCountChanged(int value)
    {
        // HasOrphans and EmptyText depend on OrphanCount but are not generated properties, so they
        // are raised here.
        OnPropertyChanged(nameof(HasOrphans));
        OnPropertyChanged(nameof(EmptyText));
    }
}
