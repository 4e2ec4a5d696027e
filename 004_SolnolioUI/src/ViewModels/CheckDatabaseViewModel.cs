using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

public sealed record CheckRow(DatabaseCheckResult Result, string Title, string Outcome)
{
    public DatabaseCheckResult Result { get; } = Result;

    /// <summary>The check kinds <see cref="IDatabaseService.RepairDatabaseAsync"/> can
    /// act on; an unrepairable problem (a file re-hashing wrongly) is reported
    /// but never offered a fix.</summary>
    public static IReadOnlySet<DatabaseCheckKind> Repairable { get; } =
        new HashSet<DatabaseCheckKind>
        {
            DatabaseCheckKind.Registry, DatabaseCheckKind.LinksToDeleted,
            DatabaseCheckKind.NameOrder, DatabaseCheckKind.SiblingGroupsOfOne,
        };

    public bool IsOk => Result.IsOk;
    /// <summary>Broken data — the rows integrity checking exists to catch —
    /// rather than merely a count that needs attention.</summary>
    public bool IsDamage => HasProblems
        && Result.Kind is DatabaseCheckKind.Integrity or DatabaseCheckKind.ForeignKeys;
    public bool CanLocate => HasProblems && Result.Kind == DatabaseCheckKind.MediaMissing;
    public bool HasProblems => !Result.IsOk && !Result.Skipped;
    public bool IsSkipped => Result.Skipped;
    public IReadOnlyList<string> Examples => Result.Examples;
}

/// <summary>
/// Runs the whole-database check — integrity, relationships and the computable
/// ordering/grouping promises — and reports each as an item rather than one
/// undifferentiated list.
/// </summary>
public sealed partial class CheckDatabaseViewModel : ViewModelBase, IDisposable
{
    private readonly IDatabaseService _database;
    private readonly Action<Action> _onUiThread;
    private readonly Func<DialogViewModel, Task<bool>>? _showDialog;
    private readonly Func<IFileDialogs>? _fileDialogs;
    private readonly Func<int>? _backupsToKeep;
    private CancellationTokenSource? _run;

    public CheckDatabaseViewModel(
        IDatabaseService database,
        Action<Action> onUiThread,
        Func<DialogViewModel, Task<bool>>? showDialog = null,
        Func<IFileDialogs>? fileDialogs = null,
        Func<int>? backupsToKeep = null)
    {
        _database = database;
        _onUiThread = onUiThread;
        _showDialog = showDialog;
        _fileDialogs = fileDialogs;
        _backupsToKeep = backupsToKeep;
    }

    /// <summary>Nothing needs loading until the check is run.</summary>
    public void Attach() { }

    /// <summary>Cancellation travels with the view's lifetime, like the search
    /// view's warming — leaving the screen stops the walk rather than letting
    /// it read files nobody sees.</summary>
    public void Detach() => _run?.Cancel();

    /// <summary>Disposes with the view (page main-tabs) — cancels the walk.</summary>
    public void Dispose() => Detach();

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(CheckCommand))]
    public partial bool IsChecking { get; private set; }

    [ObservableProperty] public partial double Progress { get; private set; }
    [ObservableProperty] public partial bool CheckMediaContent { get; set; }

    [ObservableProperty] public partial IReadOnlyList<CheckRow> Rows { get; private set; }
        = Array.Empty<CheckRow>();

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasSummary))]
    public partial string Summary { get; private set; } = "";

    public bool HasSummary => Summary.Length > 0;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasNotice))]
    public partial string? Notice { get; private set; }

    public bool HasNotice => Notice is not null;

    /// <summary>A successful check surfaces what <see cref="RepairAsync"/>
    /// would change, so the button only appears when there's something to fix.
    /// Maintenance has its own pass over the same kinds.</summary>
    [ObservableProperty] public partial bool CanRepair { get; private set; }

    /// <summary>The repair report, where there is one. Separate from
    /// <see cref="Summary"/> because it crosses two operations — the fix,
    /// then the check that re-ran straight after to verify it.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasRepaired))]
    public partial string? Repaired { get; private set; }

    public bool HasRepaired => Repaired is not null;
    public bool IsDatabaseOpen => _database.Current is not null;
    public string Heading => Texts.CheckDatabase.Heading;
    public string Help => Texts.CheckDatabase.Help;

    private bool CanCheck() => !IsChecking;

    /// <summary>
    /// Checks the whole database, hand and digits, and shows every verdict at
    /// once. Progress is reported back through the UI thread — the walk
    /// re-hashes and re-reads metadata on a background thread, and every one of
    /// those readers suspends <c>DataReader</c> (counted, so roots that take it
    /// again are unaffected). Unreadable or relocated files come back as
    /// <see cref="DatabaseCheckResult.Skipped"/> verdicts, not failures.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanCheck))]
    private async Task Check()
    {
        if (_database.Current is null) return;

        // Each run replaces the token source without disposing the old one, and Detach cancels
        // only the latest; a check and a repair share the field.
        _run = new CancellationTokenSource();
        IsChecking = true;
        Progress = 0;
        Notice = null;
        try
        {
            // Progress<double> posts to the context it was created on; the extra hop through
            // _onUiThread keeps Progress on the UI thread even when no context was captured.
            var report = await _database.CheckDatabaseAsync(
                CheckMediaContent,
                new Progress<double>(p => _onUiThread(() => Progress = p)),
                _run.Token);

            var rows = new List<CheckRow>();
            rows.AddRange(report.Results.Select(r => new CheckRow(r, Title(r.Kind), Outcome(r))));
            Rows = rows;
            // Offered only for kinds RepairAsync can act on; a failing Integrity or MediaUnchanged
            // row leaves the button hidden, because repair would have nothing to pass it.
            CanRepair = Rows.Any(r => r.HasProblems && CheckRow.Repairable.Contains(r.Result.Kind));

            // Skipped verdicts are not counted as failures, so a check where every file was
            // unreadable still reads as all in order.
            var failed = report.Results.Count(r => !r.IsOk && !r.Skipped);
            Summary = failed == 0
                ? Texts.CheckDatabase.AllInOrder
                : Texts.CheckDatabase.Failed(failed);
        }
        catch (OperationCanceledException)
        {
            // Left the screen; the walk stops with it.
        }
        catch (Exception e) when (e is InvalidOperationException or System.IO.IOException
                                     or UnauthorizedAccessException)
        {
            Notice = e.Message;
        }
        finally
        {
            // Reset in finally so the Check button re-enables on every exit, cancelled or failed
            // alike.
            IsChecking = false;
        }
    }

    /// <summary>
    /// Repairs the problems the check found, then re-runs the check so what is
    /// left on screen is the current state and nobody has to guess whether the
    /// fix worked. Preceded by a backup of the file, and offered only where the
    /// check found something <see cref="CheckRow.Repairable"/>.
    /// </summary>
    [RelayCommand]
    private async Task Repair()
    {
        // Rows starts as an empty array and is only ever assigned a list, so the null test never
        // fires; an empty Rows gives an empty kind set.
        if (_database.Current is null || Rows is null) return;

        // With no dialog host the repair runs unconfirmed, so callers that omit showDialog get no
        // prompt before writing.
        var ok = _showDialog is null || await _showDialog(new MessageDialogViewModel
        {
            Title = Texts.CheckDatabase.RepairTitle,
            Message = Texts.CheckDatabase.RepairMessage,
            ConfirmText = Texts.CheckDatabase.Repair,
            CancelText = Texts.Common.Cancel
        });
        if (!ok) return;

        // IsChecking also disables Check during a repair, but Repair itself has no CanExecute and
        // can be started again while one runs.
        _run = new CancellationTokenSource();
        IsChecking = true;
        Repaired = null;
        Notice = null;
        try
        {
            // A local function rather than a lambda, so it can be wrapped in Progress<double> for
            // the verification run; this.Progress names the property the local shadows.
            void Progress(double p) => _onUiThread(() => this.Progress = p);

            // The service backs the file up first, keeping as many backups as the settings say.
            var actions = await _database.RepairDatabaseAsync(
                Texts.ToolsHistory.RepairedDatabase, _backupsToKeep?.Invoke() ?? 10);

            // Verify against the state now on disk — a repair that claims a
            // count gets checked, not believed.
            var report = await _database.CheckDatabaseAsync(
                CheckMediaContent,
                new Progress<double>(Progress),
                _run.Token);

            var rows = new List<CheckRow>();
            rows.AddRange(report.Results.Select(r => new CheckRow(r, Title(r.Kind), Outcome(r))));
            Rows = rows;
            CanRepair = Rows.Any(r => r.HasProblems && CheckRow.Repairable.Contains(r.Result.Kind));

            // The repair report states what RepairDatabaseAsync claimed; Summary below reflects the
            // re-check, and the two may disagree.
            Repaired = Texts.CheckDatabase.RepairedCount(actions);
            // ProblemsRemain rather than a count, since the rows already carry each count.
            Summary = report.Results.Count(r => !r.IsOk && !r.Skipped) == 0
                ? Texts.CheckDatabase.AllInOrder
                : Texts.CheckDatabase.ProblemsRemain;
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception e) when (e is InvalidOperationException or System.IO.IOException
                                     or UnauthorizedAccessException)
        {
            Notice = e.Message;
        }
        finally
        {
            IsChecking = false;
        }
    }

    /// <summary>
    /// Asks for the folder the missing files were moved to and finds them there again, so a
    /// check that reports someone's media missing is followed by finding it rather than by
    /// reasons to doubt it.
    /// </summary>
    [RelayCommand]
    private async Task LocateMedia()
    {
        // Without a file-dialog host the command ends silently, with no notice.
        if (_database.Current is null || _fileDialogs?.Invoke() is not { } fileDialogs) return;
        if (await fileDialogs.PickFolderAsync(null) is not { } folder) return;

        _run = new CancellationTokenSource();
        IsChecking = true;
        Notice = null;
        try
        {
            var found = await _database.LocateMediaFilesAsync(folder,
                new Progress<double>(p => _onUiThread(() => Progress = p)), _run.Token);
            Notice = Texts.CheckDatabase.MediaFound(found);
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception e) when (e is InvalidOperationException or System.IO.IOException
                                     or UnauthorizedAccessException)
        {
            Notice = e.Message;
        }
        finally
        {
            IsChecking = false;
        }
    }

    /// <summary>
    /// Any kind not listed, including ones added later, falls through to the MediaUnchanged title.
    /// </summary>
    private static string Title(DatabaseCheckKind kind) => kind switch
    {
        DatabaseCheckKind.Integrity => Texts.CheckDatabase.Integrity,
        DatabaseCheckKind.ForeignKeys => Texts.CheckDatabase.ForeignKeys,
        DatabaseCheckKind.Registry => Texts.CheckDatabase.Registry,
        DatabaseCheckKind.LinksToDeleted => Texts.CheckDatabase.LinksToDeleted,
        DatabaseCheckKind.NameOrder => Texts.CheckDatabase.NameOrder,
        DatabaseCheckKind.SiblingGroupsOfOne => Texts.CheckDatabase.SiblingGroups,
        DatabaseCheckKind.MediaMissing => Texts.CheckDatabase.MediaPresent,
        _ => Texts.CheckDatabase.MediaUnchanged,
    };

    /// <summary>
    /// Skipped wins over Count, so a skipped result with a count still reads as not checked.
    /// </summary>
    private static string Outcome(DatabaseCheckResult r) =>
        r.Skipped ? Texts.CheckDatabase.NotChecked
        : r.Count == 0 ? Texts.CheckDatabase.InOrder
        : Texts.CheckDatabase.Problems(r.Count);
}
