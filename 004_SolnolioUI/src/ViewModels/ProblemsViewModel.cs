using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.Graph.Layout;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The warning board: all problems in the open database, with a filter for each kind.
/// Each problem names the person it concerns, and what can be fixed without asking is
/// worked out as the board is read.
/// </summary>
public sealed partial class ProblemsViewModel : ViewModelBase, IDisposable
{
    private static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(400);

    private readonly PaneViewModel _pane;
    private readonly IDatabaseService _database;
    private readonly Action<Action> _onUiThread;
    private readonly PersonText _text = new();
    private readonly Func<DialogViewModel, Task<bool>>? _showDialog;
    private readonly DatePreferences _dates;
    private bool _attached;
    private int _version;
    private CancellationTokenSource? _load;
    private CancellationTokenSource? _changeDelay;

    /// <summary>
    /// Every problem, read or not, and how each one may be corrected. Kept whole so that
    /// choosing a filter need not read the whole database again.
    /// </summary>
    private IReadOnlyList<ProblemRow> _all = Array.Empty<ProblemRow>();

    public ProblemsViewModel(
        PaneViewModel pane,
        IDatabaseService database,
        Action<Action> onUiThread,
        Func<DialogViewModel, Task<bool>>? showDialog = null,
        DatePreferences? dates = null)
    {
        _pane = pane;
        _database = database;
        _onUiThread = onUiThread;
        _showDialog = showDialog;
        _dates = dates ?? new DatePreferences(new DateSettings());

        Filters = new[]
        {
            new ProblemFilter(null, Texts.Common.All),
            new ProblemFilter(ProblemGroup.Dates, Texts.Problems.Dates),
            new ProblemFilter(ProblemGroup.Parents, Texts.Problems.Parents),
            new ProblemFilter(ProblemGroup.Names, Texts.Problems.Names),
            new ProblemFilter(ProblemGroup.Events, Texts.Problems.Events),
        };
        // Exactly one filter is chosen at all times; Filter relies on finding it with First.
        Filters[0].IsChosen = true;
    }

    public bool IsDatabaseOpen => _database.Current != null;

    public IReadOnlyList<ProblemFilter> Filters { get; }

    [ObservableProperty]
    public partial bool IsLoading { get; private set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasNotice))]
    public partial string? Notice { get; private set; }
    public bool HasNotice => Notice != null;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEmpty))]
    public partial bool HasRead { get; private set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEmpty))]
    public partial IReadOnlyList<ProblemRow> Rows { get; private set; } = Array.Empty<ProblemRow>();

    public bool ShowsEmpty => HasRead && Rows.Count == 0;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanFixAll), nameof(FixAllLabel))]
    public partial int FixableCount { get; private set; }

    /// <summary>
    /// FixAll is offered only for two or more; a single correction is made from its own row.
    /// </summary>
    public bool CanFixAll => FixableCount > 1;
    public string FixAllLabel => Texts.Problems.FixAll(FixableCount);

    public string Heading => Texts.Problems.Heading;
    public string Help => Texts.Problems.Help;
    public string EmptyText => Texts.Problems.Empty;

    public void Attach()
    {
        // Guards against subscribing twice, which would reload once per subscription for every
        // change.
        if (_attached) return;
        _attached = true;
        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnDatabaseChanged;
        Reload();
    }

    public void Detach()
    {
        if (!_attached) return;
        _attached = false;
        _database.DataChanged -= OnDataChanged;
        _database.CurrentChanged -= OnDatabaseChanged;
        // Both a read in flight and a pending delayed reload are dropped, so nothing reloads once
        // detached.
        Cancel(ref _load);
        Cancel(ref _changeDelay);
    }

    public void Dispose()
    {
        Detach();
    }

    private void OnDataChanged(object? sender, EventArgs e)
    {
        // Each change cancels the wait before it, so a burst of edits (as FixAll writes) causes
        // one reload 400 ms after the last, not one per edit.
        var delay = Replace(ref _changeDelay);
        // The continuation runs only when the delay completes; a cancelled delay never reaches
        // Reload. It hops back to the UI thread because Reload touches bound properties and the
        // token sources.
        Task.Delay(DataChangeDelay, delay.Token)
            .ContinueWith(_ => _onUiThread(Reload), delay.Token,
                TaskContinuationOptions.OnlyOnRanToCompletion,
                TaskScheduler.Default);
    }

    private void OnDatabaseChanged(object? sender, EventArgs e)
    {
        _onUiThread(() =>
        {
            OnPropertyChanged(nameof(IsDatabaseOpen));
            // Clears the board straight away, under the current version, so rows from the previous
            // database are never shown beside the new one while it is read.
            Show(_version, Array.Empty<ProblemRow>(), false);
            Reload();
        });
    }

    [RelayCommand]
    public void Reload()
    {
        if (!_attached) return;
        // Taken before the cancellation below, so a read already in flight finds its number out of
        // date when it returns, even if it was too far along to notice the token.
        var version = ++_version;
        Cancel(ref _load);

        if (_database.Current == null)
        {
            Show(version, Array.Empty<ProblemRow>(), false);
            return;
        }

        var cts = Replace(ref _load);
        IsLoading = true;
        _ = LoadAsync(version, cts.Token);
    }

    private async Task LoadAsync(int version, CancellationToken cancellationToken)
    {
        try
        {
            var problems = await _database.ReadProblemsAsync(cancellationToken).ConfigureAwait(false);
            // Everyone a problem names: the person it is about, and any other person it is measured against.
            var ids = problems.Select(p => p.PersonId)
                .Concat(problems.Select(p => p.Other).OfType<Guid>())
                .Distinct()
                .ToList();
            var details = await _database.ReadTreeDetailsAsync(new TreeDetailsRequest(ids, []), cancellationToken).ConfigureAwait(false);
            var types = (await _database.ReadEventTypesAsync(cancellationToken).ConfigureAwait(false))
                .ToDictionary(t => t.Code, t => t.Name);
            // Sorted by group, then kind, then person name and birth, so problems of one kind stay
            // together and a person's several problems of that kind sit side by side.
            var rows = problems
                .Select(p => (Problem: p, Person: details.Person(p.PersonId)))
                .OrderBy(x => x.Problem.Group)
                .ThenBy(x => x.Problem.Kind)
                .ThenBy(x => (x.Person.Name, x.Person.BirthSort))
                .Select(x => WithFix(new ProblemRow(
                    x.Problem, x.Person.Name, _text.Life(x.Person),
                    Describe(x.Problem, details, types))))
                .ToList();

            // The rows are built on a pool thread but applied on the UI thread; Show checks the
            // version there, where _version can no longer change underneath it.
            _onUiThread(() => Show(version, rows, true));
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            _onUiThread(() =>
            {
                // An error from a superseded read is dropped, as its rows would be.
                if (version != _version) return;
                Notice = ex.Message;
                IsLoading = false;
            });
        }
    }

    [RelayCommand]
    private void Choose(ProblemFilter filter)
    {
        // Reference equality, so only the filter passed in is chosen and every other is cleared.
        foreach (var candidate in Filters)
            candidate.IsChosen = ReferenceEquals(candidate, filter);
        Filter();
    }

    /// <summary>
    /// Corrects one problem, if there is a way of doing so that needs no asking.
    /// </summary>
    [RelayCommand]
    private Task Fix(ProblemRow row)
    {
        var fix = row.Fix;
        if (fix == null) return Task.CompletedTask;
        return Write([fix], Describe(row, fix));
    }

    /// <summary>
    /// Chooses how to read a date written in more than one way. The computer never chooses an
    /// ambiguous reading itself.
    /// </summary>
    [RelayCommand]
    private Task ChooseReading(ProblemReading reading)
    {
        // A date problem that offers readings is taken to carry the id of the record holding the
        // date.
        var fix = new ProblemFix(ProblemKind.DateCanBeRead, reading.Row.Problem.PersonId,
            reading.Row.Problem.RecordId!.Value, Date: reading.Date);
        return Write([fix], Describe(reading.Row, fix));
    }

    /// <summary>
    /// Corrects every shown problem that can be mended without asking, after a single
    /// confirmation. Done as one act in the journal, so it is undone as one.
    /// </summary>
    [RelayCommand]
    private async Task FixAll()
    {
        var rows = Rows.Where(r => r.HasFix).ToList();
        if (rows.Count == 0) return;

        var choices = rows.Select(r => new ProblemFixChoice(r, From(r), To(r))).ToList();
        var dialog = new ProblemFixDialogViewModel
        {
            Title = Texts.Problems.FixAllTitle(rows.Count),
            ConfirmText = Texts.Problems.FixAllConfirm,
            Choices = choices,
        };
        // With no dialog to show, the corrections go ahead unconfirmed, and every choice stays as
        // the dialog was built.
        if (_showDialog != null && !await _showDialog(dialog)) return;
        var chosen = dialog.Chosen;
        // The user may clear every choice in the dialog; nothing is then written.
        if (chosen.Count == 0) return;

        // A single correction is described by name; otherwise only how many.
        await Write(chosen, chosen.Count == 1
            ? Describe(choices.First(c => c.IsChosen).Row, chosen[0])
            : Texts.ToolsHistory.FixedProblems(chosen.Count));
    }

    /// <summary>
    /// Writes the corrections; a failed write is shown as a notice.
    /// </summary>
    private async Task Write(IReadOnlyList<ProblemFix> fixes, Phrase description)
    {
        try
        {
            await _database.FixProblemsAsync(fixes, description);
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException or NotSupportedException)
        {
            Notice = ex.Message;
        }
    }

    /// <summary>
    /// Shows the person the problem is about, in the pane beside this one where there is one,
    /// or in this one. The list stays where it is, so the next problem can be read at once.
    /// </summary>
    [RelayCommand]
    private void OpenPerson(Guid personId)
    {
        // The pane beside is used only when neither pane is following the other.
        var beside = _pane.Beside;
        // Opening beside a pane that follows this one, or from a following pane, would lead the
        // two to chase each other, so the person is then opened here.
        var pane = beside != null && !beside.IsFollowing && !_pane.IsFollowing ? beside : _pane;
        pane.ShowRecord(personId);
        pane.Section = AppSection.Person;
    }

    /// <summary>
    /// Adds to a row the correction that needs no asking, if there is one, or the readings of a
    /// date that can be read in more than one way. A problem with neither is left as it is; it can
    /// still be corrected by hand.
    /// </summary>
    private ProblemRow WithFix(ProblemRow row)
    {
        // Problems that cannot be corrected are returned untouched, without working out a
        // proposal.
        if (!ProblemFixes.CanFix(row.Problem)) return row;

        // The user's preferred day-month order decides how a written date is proposed and which
        // readings it yields.
        var order = new DateInputOptions(_dates.SelectedOrder.Order);
        var fix = ProblemFixes.Proposed(row.Problem, order);
        if (fix != null)
        {
            // The fix is set first because To reads it back from the row to word the change.
            row = row with { Fix = fix };
            return row with { FixText = fix.Kind == ProblemKind.RelationshipRoleInGroup ? Texts.Problems.BecomesPrincipal(fix.Position!) : Texts.Problems.Becomes(To(row)) };
        }

        if (row.Problem.Kind == ProblemKind.DateCanBeRead)
        {
            var text = row.Problem.Text;
            if (text != null)
            {
                var readings = ProblemFixes.Readings(text, order);
                // A date with a single reading is left without choices; only a real ambiguity is
                // offered to the user.
                if (readings.Count > 1)
                    return row with
                    {
                        Readings = readings.Select(d => new ProblemReading(row, d, _dates.Formatter.Format(d))).ToList(),
                    };
            }
        }
        return row;
    }

    /// <summary>
    /// What is wrong as it stands; for extra spaces, the name with its spaces made visible.
    /// </summary>
    private static string From(ProblemRow row) =>
        row.Problem.Kind == ProblemKind.ExtraSpaces && row.Problem.Name is { } name
            ? Visible(name)
            : row.Problem.Text ?? "";

    /// <summary>
    /// What it will become once corrected.
    /// </summary>
    private string To(ProblemRow row) => row.Fix switch
    {
        { Kind: ProblemKind.SurnameInCapitals, Surname: { } s } => s,
        { Kind: ProblemKind.RelationshipRoleInGroup } f => Texts.Problems.PrincipalPosition(f.Position!),
        { Kind: ProblemKind.ExtraSpaces } when row.Problem.Name is { } name => PersonText.Name(ProblemFixes.Tidy(name)),
        { Date: { } date } => _dates.Formatter.Format(date),
        _ => "",
    };

    /// <summary>
    /// Every space in the name, marked with a raised dot — a space is easier to overlook
    /// than a letter.
    /// </summary>
    private static string Visible(NameParts name) =>
        string.Join(" ", new[] { name.Prefix, name.Given, name.Nickname, name.SurnamePrefix, name.Surname, name.Suffix }
            .Where(p => !string.IsNullOrEmpty(p))
            .Select(p => p!.Replace(' ', '·')));

    /// <summary>
    /// How a correction is described in the journal.
    /// </summary>
    private static Phrase Describe(ProblemRow row, ProblemFix fix)
    {
        var person = PersonText.Name(row.Name);

        return fix.Kind switch
        {
            ProblemKind.SurnameInCapitals => Texts.ToolsHistory.WroteSurnameInNormalCase(person),
            ProblemKind.ExtraSpaces => Texts.ToolsHistory.RemovedExtraSpaces(person),
            ProblemKind.RelationshipRoleInGroup => Texts.ToolsHistory.MadePrincipal(person),
            _ => Texts.ToolsHistory.WroteDateKeptAsText(person),
        };
    }

    /// <summary>
    /// The line shown for a problem: what is wrong, naming the event or the other person involved.
    /// </summary>
    private static string Describe(Problem p, TreeDetails details, IReadOnlyDictionary<string, string> types)
    {
        // The event's catalogue name is lowered in the current culture to sit inside a sentence;
        // an unknown or missing code falls back to a generic word.
        var kind = p.EventType is { } code && types.TryGetValue(code, out var name)
            ? name.ToLower(System.Globalization.CultureInfo.CurrentCulture)
            : Texts.Problems.EventFallback;
        // For parent problems Other is the parent; for a misplaced principal it is the principal.
        var parent = p.Other is { } other ? PersonText.Name(details.Person(other).Name) : Texts.Problems.ParentFallback;

        return p.Kind switch
        {
            ProblemKind.DiedBeforeBirth => Texts.Problems.DiedBeforeBirth,
            ProblemKind.EventBeforeBirth => Texts.Problems.EventBeforeBirth(kind),
            ProblemKind.EventAfterDeath => Texts.Problems.EventAfterDeath(kind),

            ProblemKind.ParentBornAfterChild => Texts.Problems.ParentBornAfterChild(parent),
            ProblemKind.ParentTooYoung => Texts.Problems.ParentTooYoung(parent, 13),
            ProblemKind.MotherTooOld => Texts.Problems.MotherTooOld(parent, 55),

            ProblemKind.MotherDiedBeforeBirth => Texts.Problems.MotherDiedBeforeBirth(parent),
            ProblemKind.ParentDiedLongBeforeBirth => Texts.Problems.ParentDiedLongBeforeBirth(parent),

            ProblemKind.PlaceholderName => Texts.Problems.PlaceholderName(p.Text!),
            ProblemKind.SurnameInCapitals => Texts.Problems.SurnameInCapitals(p.Text!),
            ProblemKind.GivenNamesInSurname => Texts.Problems.GivenNamesInSurname(p.Text!),
            ProblemKind.ExtraSpaces => Texts.Problems.ExtraSpaces(p.Text!),
            ProblemKind.DateCanBeRead => Texts.Problems.DateCanBeRead(kind, p.Text!),

            ProblemKind.RelationshipRoleInGroup => p.Other != null
                ? Texts.Problems.RelationshipRole(p.Text!, kind, parent)
                : Texts.Problems.RelationshipRoleNoPrincipal(p.Text!, kind),

            _ => p.Kind.ToString(),
        };
    }

    /// <summary>
    /// Applies a load's result to the view, if it is still the one being shown; an older one
    /// left in flight is quietly discarded.
    /// </summary>
    private void Show(int version, IReadOnlyList<ProblemRow> rows, bool read)
    {
        // Every reload bumps _version, so a result carrying an older number belongs to a read that
        // has since been replaced or cancelled; applying it would show a stale board over a newer
        // one.
        if (version != _version) return;
        // The load that produced these rows is finished, so nothing remains to cancel; Reload
        // disposes any source still held here before starting another.
        _load = null;
        Notice = null;
        _all = rows;
        HasRead = read;

        foreach (var filter in Filters)
            filter.Count = filter.Group is { } group ? rows.Count(r => r.Problem.Group == group) : rows.Count;
        Filter();
        IsLoading = false;
    }

    private void Filter()
    {
        var chosen = Filters.First(f => f.IsChosen).Group;
        // With "All" chosen the full list is shown as it is, without a copy.
        Rows = chosen is { } group ? _all.Where(r => r.Problem.Group == group).ToList() : _all;
        // Counted over the rows shown, so FixAll offers only what the chosen filter leaves
        // visible.
        FixableCount = Rows.Count(r => r.HasFix);
    }

    private static CancellationTokenSource Replace(ref CancellationTokenSource? current)
    {
        Cancel(ref current);
        current = new CancellationTokenSource();
        return current;
    }

    private static void Cancel(ref CancellationTokenSource? current)
    {
        // Cancel before Dispose, so anything waiting on the token is woken before the source goes;
        // then the field is cleared so it is never cancelled twice.
        current?.Cancel();
        current?.Dispose();
        current = null;
    }
}
