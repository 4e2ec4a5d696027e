/*
 * Finds people whose living flag disagrees with their dates and lists them with a suggested fix.
 * Attach subscribes to the database events and starts a read, and Detach undoes both and cancels
 * any pending work. Each Reload raises a version number, and only the run holding the latest
 * version may fill the list, so late results from an older read are dropped in Show. Data changes
 * are batched by a short delay before reloading, while a database switch clears the list at once.
 * The fix commands only write living flags, and the resulting data change triggers the reload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Graph.Layout;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
///     People marked as living who are probably dead, and those whose status
///     cannot be decided from the dates.
/// </summary>
public sealed partial class LivingCheckViewModel : ViewModelBase, IDisposable
{
    // Several changes in a row reload only once.
    private static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(400);

    private readonly PaneViewModel _pane;
    private readonly IDatabaseService _database;
    /// <summary>
    /// Runs an action on the UI thread. Results from the background read and the delayed reload
    /// reach the properties only through it.
    /// </summary>
    private readonly Action<Action> _onUiThread;
    private readonly Func<DialogViewModel, Task<bool>>? _showDialog;
    /// <summary>
    /// Gives the date the check is judged against, by default the local date.
    /// </summary>
    private readonly Func<DateOnly> _today;
    private readonly PersonText _text = new();

    // The rule's age limit until the rule has been read.
    private int _years = 110;
    /// <summary>
    /// Every row of the last accepted read. Rows is this list after the undecided filter.
    /// </summary>
    private IReadOnlyList<LivingRow> _all = [];
    private bool _attached;
    /// <summary>
    /// Raised by each Reload. A run whose version no longer matches writes nothing.
    /// </summary>
    private int _version;
    /// <summary>
    /// Owned here and swapped through Replace and Cancel, which dispose the old source.
    /// </summary>
    private CancellationTokenSource? _load;
    private CancellationTokenSource? _changeDelay;

    public LivingCheckViewModel(
        PaneViewModel pane,
        IDatabaseService database,
        Action<Action> onUiThread,
        Func<DialogViewModel, Task<bool>>? showDialog = null,
        Func<DateOnly>? today = null)
    {
        _pane = pane;
        _database = database;
        _onUiThread = onUiThread;
        _showDialog = showDialog;
        _today = today ?? (() => DateOnly.FromDateTime(DateTime.Now));
    }

    /// <summary>
    /// Not generated, so OnDatabaseChanged raises its change by hand.
    /// </summary>
    public bool IsDatabaseOpen => _database.Current is not null;

    [ObservableProperty]
    public partial bool IsLoading { get; private set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasNotice))]
    public partial string? Notice { get; private set; }

    public bool HasNotice => Notice is not null;

    // Read, and nobody. Not read yet is neither.
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEmpty))]
    public partial bool HasRead { get; private set; }

    [ObservableProperty]
    public partial bool ShowUndecided { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEmpty))]
    public partial IReadOnlyList<LivingRow> Rows { get; private set; } = [];

    public bool ShowsEmpty => HasRead && Rows.Count == 0;

    [ObservableProperty]
    public partial string Summary { get; private set; } = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasUndecided))]
    [NotifyPropertyChangedFor(nameof(UndecidedLabel))]
    public partial int UndecidedCount { get; private set; }

    public bool HasUndecided => UndecidedCount > 0;
    public string UndecidedLabel => Texts.LivingCheck.ShowUndecided(UndecidedCount);

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanFixAll))]
    [NotifyPropertyChangedFor(nameof(FixAllLabel))]
    public partial int FixableCount { get; private set; }

    /// <summary>
    /// Needs at least two fixable rows. A single row is handled by its own Fix command.
    /// </summary>
    public bool CanFixAll => FixableCount > 1;
    public string FixAllLabel => Texts.LivingCheck.FixAll(FixableCount);

    public string Heading => Texts.LivingCheck.Heading;
    public string Help => Texts.LivingCheck.Help;
    public string EmptyText => Texts.LivingCheck.Empty;

    public void Attach()
    {
        // Without this guard a second Attach would subscribe twice, and every event would reload
        // twice.
        if (_attached)
        {
            return;
        }

        _attached = true;
        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnDatabaseChanged;
        // Comes after setting _attached, because Reload returns at once when detached.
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
        // A running LoadAsync then stops at its next cancellation check and writes nothing.
        Cancel(ref _load);
        Cancel(ref _changeDelay);
    }

    public void Dispose() => Detach();

    private void OnDataChanged(object? sender, EventArgs e)
    {
        // Each change cancels the pending delay and starts a new one. Three changes 100 ms apart
        // therefore reload once, 400 ms after the last. A cancelled delay does not run the
        // continuation, because of OnlyOnRanToCompletion.
        var cancellation = Replace(ref _changeDelay);
        _ = Task
            .Delay(DataChangeDelay, cancellation.Token)
            .ContinueWith(_ => _onUiThread(Reload),
                cancellation.Token,
                TaskContinuationOptions.OnlyOnRanToCompletion,
                TaskScheduler.Default);
    }

    // Another database: clear the list and read it again.
    private void OnDatabaseChanged(object? sender, EventArgs e)
    {
        _onUiThread(() =>
        {
            OnPropertyChanged(nameof(IsDatabaseOpen));
            // Clears the list under the current version with read false, so the empty text stays
            // hidden until the new database has been read.
            Show(_version, [], false);
            Reload();
        });
    }

    // Every run is a new version, so one still going cannot fill the list in.
    [RelayCommand]
    public void Reload()
    {
        if (!_attached)
        {
            return;
        }

        // The version is raised before the database check, so clearing the view also outdates any
        // older run.
        var version = ++_version;
        Cancel(ref _load);
        if (_database.Current is null)
        {
            Show(version, [], false);
            return;
        }

        // Replace cancels the previous load before this one starts.
        var cancellation = Replace(ref _load);
        IsLoading = true;
        _ = LoadAsync(version, cancellation.Token);
    }

    // Reading takes a while for a large tree, so it runs off the UI thread.
    // The details are loaded in one go rather than person by person.
    private async Task LoadAsync(int version, CancellationToken cancellationToken)
    {
        try
        {
            var today = _today();
            // The date is packed as year times 10000 plus month times 100 plus day, so month 3 and
            // day 5 give a number ending in 0305.
            var findings = await _database.ReadLivingCheckAsync(today.Year * 10000 + today.Month * 100 + today.Day,
                cancellationToken).ConfigureAwait(false);
            var rule = await _database.ReadLivingRuleAsync(cancellationToken).ConfigureAwait(false);
            // Asks for the details of every finding's id in a single request.
            var details = await _database.ReadTreeDetailsAsync(
                new TreeDetailsRequest(findings.Select(f => f.Id).ToList(), []), cancellationToken).ConfigureAwait(false);
            var located = findings.Select(f => (f, details.Person(f.Id))).ToArray();
            // Orders by issue first, then by name and birth sort key within each issue.
            var ordered = located.OrderBy(x => x.Item1.Issue).ThenBy(x => (x.Item2.Name, x.Item2.BirthSort));
            var rows = ordered.Select(x => new LivingRow(x.Item1, x.Item2.Name, _text.Life(x.Item2), Problem(x.Item1), FixText(x.Item1))).ToList();

            // The window was closed or the database closed rather than opened.
            cancellationToken.ThrowIfCancellationRequested();
            _onUiThread(() =>
            {
                // The rule's age limit is kept only for the current run. Show checks the version
                // again before touching the list.
                if (version == _version)
                {
                    _years = rule.Years;
                }

                Show(version, rows, true);
            });
        }
        catch (OperationCanceledException)
        {
            // The one that started after it writes the screen.
        }
        catch (Exception e) when (e is InvalidOperationException or IOException)
        {
            // Only the current run reports its error. The rows from the last good read stay on
            // screen, and loading ends.
            _onUiThread(() =>
            {
                if (version != _version)
                {
                    return;
                }

                Notice = e.Message;
                IsLoading = false;
            });
        }
    }

    [RelayCommand]
    private void OpenPerson(Guid personId)
    {
        // In the pane beside, if there is one and neither pane follows.
        var beside = _pane.Beside;
        // Uses the pane beside only when it exists and neither pane is following. Otherwise it
        // uses this pane.
        var target = beside is not null && !beside.IsFollowing && !_pane.IsFollowing ? beside : _pane;
        target.ShowRecord(personId);
        target.Section = AppSection.Person;
    }

    /// <summary>
    /// A suggestion of false marks the person deceased. Any other suggestion, true or null, is
    /// written as is and recorded as setting living to automatic.
    /// </summary>
    [RelayCommand]
    private Task Fix(LivingRow row) =>
        Write(new Dictionary<Guid, bool?> { [row.Id] = row.Finding.Suggested },
            row.Finding.Suggested is false
                ? Texts.ToolsHistory.MarkedDeceased(PersonText.Name(row.Name))
                : Texts.ToolsHistory.SetLivingAutomatic(PersonText.Name(row.Name)));

    [RelayCommand]
    private Task MarkLiving(LivingRow row) => Write(
        new Dictionary<Guid, bool?> { [row.Id] = true },
        Texts.ToolsHistory.MarkedLiving(PersonText.Name(row.Name)));

    [RelayCommand]
    private Task MarkDeceased(LivingRow row) => Write(
        new Dictionary<Guid, bool?> { [row.Id] = false },
        Texts.ToolsHistory.MarkedDeceased(PersonText.Name(row.Name)));

    // One write for all of them, so one Undo takes it all back.
    [RelayCommand]
    private async Task FixAll()
    {
        // Takes the shown Rows, so rows hidden by the undecided filter are left out.
        var fixable = Rows.Where(r => r.HasFix).ToList();
        if (fixable.Count == 0)
        {
            return;
        }

        // With no dialog function the write goes ahead without asking.
        if (_showDialog is not null && !await _showDialog(new MessageDialogViewModel
            {
                IsUndoable = true,
                Title = Texts.LivingCheck.FixAllTitle(fixable.Count),
                Message = Texts.LivingCheck.FixAllMessage,
                ConfirmText = Texts.LivingCheck.FixAllConfirm,
            }))
        {
            return;
        }

        await Write(fixable.ToDictionary(r => r.Id, r => r.Finding.Suggested), Texts.ToolsHistory.FixedLiving(fixable.Count));
    }

    private async Task Write(Dictionary<Guid, bool?> living, Phrase description)
    {
        try
        {
            await _database.SetLivingAsync(living, description);
        }
        catch (Exception e) when (e is InvalidOperationException or IOException or NotSupportedException)
        {
            // Only these exception types become a notice. Others pass to the caller.
            Notice = e.Message;
        }

        // The list reloads on its own, through the data change.
    }

    /// <summary>
    /// Turns the issue into text. ProbablyDeceased has a separate wording when the evidence is a
    /// child's birth. Any other issue names the latest birth year if there is one, or says nothing
    /// is dated.
    /// </summary>
    private static string Problem(LivingFinding f) => f.Issue switch
    {
        LivingIssue.MarkedLivingButDied => Texts.LivingCheck.MarkedLivingButDied,
        LivingIssue.MarkedLivingButTooOld => Texts.LivingCheck.MarkedLivingButTooOld(f.LatestBirthYear),
        LivingIssue.ProbablyDeceased when FromChild(f) => Texts.LivingCheck.ProbablyDeceasedChild(f.LatestBirthYear),
        LivingIssue.ProbablyDeceased => Texts.LivingCheck.ProbablyDeceasedEvent(f.LatestBirthYear),
        _ => f.LatestBirthYear is { } year
            ? FromChild(f) ? Texts.LivingCheck.MayBeLivingChild(year) : Texts.LivingCheck.MayBeLivingEvent(year)
            : Texts.LivingCheck.NothingDated,
    };

    private static bool FromChild(LivingFinding f) => f.Evidence is LivingEvidence.ChildBirth;

    /// <summary>
    /// A false suggestion offers Mark deceased. An undecided row with no false suggestion gets an
    /// empty fix text. Everything else offers Set automatic.
    /// </summary>
    private static string FixText(LivingFinding f) => f.Suggested switch
    {
        false => Texts.LivingCheck.MarkDeceased,
        _ when f.Issue is LivingIssue.Undecided => "",
        _ => Texts.LivingCheck.SetAutomatic,
    };

    private void Show(int version, IReadOnlyList<LivingRow> rows, bool read)
    {
        // A run nobody asked for any longer.
        if (version != _version)
        {
            return;
        }

        _load = null;
        Notice = null;
        _all = rows;
        HasRead = read;
        // Counted over all rows rather than the shown ones, so the toggle label still gives the
        // number while they are hidden.
        UndecidedCount = rows.Count(r => r.Finding.Issue is LivingIssue.Undecided);
        Filter();
        IsLoading = false;
    }

    // Changing this does not read the database again.
    partial void OnShowUndecidedChanged(bool value) => Filter();

    private void Filter()
    {
        // Switching the filter reuses _all and never reads the database again.
        Rows = ShowUndecided ? _all : _all.Where(r => r.Finding.Issue is not LivingIssue.Undecided).ToList();
        // Counts the shown rows only, which matches what FixAll will write.
        FixableCount = Rows.Count(r => r.HasFix);

        var parts = new List<string>();
        void Count(LivingIssue issue, Func<long, string> text)
        {
            // Counts over all rows, so the summary does not change with the filter.
            var n = _all.Count(r => r.Finding.Issue == issue);
            if (n > 0)
            {
                parts.Add(text(n));
            }
        }
        Count(LivingIssue.MarkedLivingButDied, Texts.LivingCheck.CountDied);
        // The too old text names the rule's age limit, which stays at 110 until a read has
        // succeeded.
        Count(LivingIssue.MarkedLivingButTooOld, n => Texts.LivingCheck.CountTooOld(n, _years));
        Count(LivingIssue.ProbablyDeceased, Texts.LivingCheck.CountProbablyDeceased);
        // Two died and one probably deceased give two parts joined by a middle dot. A finished
        // read with nothing found gives an empty summary.
        Summary = HasRead && parts.Count == 0 && UndecidedCount == 0 ? "" : string.Join(" · ", parts);
    }

    private static CancellationTokenSource Replace(ref CancellationTokenSource? current)
    {
        // The old source is cancelled and disposed before the new one takes its place.
        Cancel(ref current);
        current = new CancellationTokenSource();
        return current;
    }

    private static void Cancel(ref CancellationTokenSource? current)
    {
        // Both calls skip a null source, and the field is then cleared so it is not cancelled
        // twice.
        current?.Cancel();
        current?.Dispose();
        current = null;
    }
}
