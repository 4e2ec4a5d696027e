/*
 * Backs a storage clean-up page. It reads a storage report and the list of deletions from the
 * database service, offers counts and texts built from them, and runs three kinds of change:
 * removing media files, compacting the database, and forgetting deleted records. Attach subscribes
 * to the service's events and starts a read; Detach unsubscribes and bumps the version counter so
 * that reads still in flight drop their results. Every change goes through RunAsync, which clears
 * the notice, keeps any failure message and then reads again. Show is the only place that replaces
 * the report and the deletion rows, and it raises each property derived from them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The tool that gives storage back: media files no item uses, the free space inside the database
/// file, and deleted records forgotten for good.
/// </summary>
public sealed partial class CleanUpStorageViewModel : ViewModelBase, IDisposable
{
    private readonly IDatabaseService _database;
    private readonly Func<DialogViewModel, Task<bool>> _showDialog;
    private readonly Func<int> _backupsToKeep;
    /// <summary>
    /// Replaced only by Show. The file and compaction texts and their can-execute checks read from
    /// it, so they stay empty until the first read lands.
    /// </summary>
    private StorageReport _report = StorageReport.Empty;
    /// <summary>
    /// Keeps Attach and Detach from adding or removing the event handlers twice.
    /// </summary>
    private bool _attached;
    /// <summary>
    /// Bumped by every Reload and by Detach. A read compares its own number with this before
    /// touching state, so only the newest read shows its results, and none after detaching.
    /// </summary>
    private int _version;

    public CleanUpStorageViewModel(IDatabaseService database, Func<DialogViewModel, Task<bool>> showDialog,
        Func<int> backupsToKeep)
    {
        _database = database;
        _showDialog = showDialog;
        _backupsToKeep = backupsToKeep;
    }

    public bool IsDatabaseOpen => _database.Current is not null;
    public string Heading => Texts.Storage.Heading;
    public string Help => Texts.Storage.Help;

    [ObservableProperty]
    public partial bool IsLoading { get; private set; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasNotice))]
    public partial string? Notice { get; private set; }

    public bool HasNotice => Notice is not null;

    // --- media files --------------------------------------------------------------------------

    public bool HasUnused => _report.Unused.Count > 0;
    /// <summary>
    /// The size is summed from each file's Size, so two unused files of 3 and 5 bytes give a count
    /// of 2 and a total of 8 bytes.
    /// </summary>
    public string UnusedText => HasUnused
        ? Texts.Storage.Unused(_report.Unused.Count, MediaText.Bytes(_report.Unused.Sum(f => f.Size)))
        : Texts.Storage.NoUnused;

    public bool HasOfDeleted => _report.OfDeletedItems.Count > 0;
    public string OfDeletedText => Texts.Storage.OfDeleted(_report.OfDeletedItems.Count,
        MediaText.Bytes(_report.OfDeletedItems.Sum(f => f.Size)));

    /// <summary>Whether the files of deleted items go too, so undoing those deletions brings them back without their files.</summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(DeleteFilesCommand))]
    public partial bool IncludeOfDeleted { get; set; }

    /// <summary>
    /// Built anew on each access. The unused files are always included; the deleted items' files
    /// are added only while IncludeOfDeleted is set.
    /// </summary>
    private IReadOnlyList<StoredFile> FilesToDelete =>
        [.. _report.Unused, .. IncludeOfDeleted ? _report.OfDeletedItems : []];

    private bool CanDeleteFiles() => FilesToDelete.Count > 0;

    [RelayCommand(CanExecute = nameof(CanDeleteFiles))]
    private async Task DeleteFiles()
    {
        // Taken once, so that the dialog's count and size and the paths that are removed all
        // describe the same files.
        var files = FilesToDelete;
        if (files.Count == 0) return;
        var confirm = new MessageDialogViewModel
        {
            Title = Texts.Storage.DeleteTitle(files.Count),
            Message = Texts.Storage.DeleteMessage(MediaText.Bytes(files.Sum(f => f.Size))),
            ConfirmText = Texts.Storage.DeleteConfirm,
            IsDestructive = true
        };
        if (!await _showDialog(confirm)) return;
        // IncludeOfDeleted is read when the change runs, after the dialog. RunAsync reads the
        // storage again whether or not the removal succeeds.
        await RunAsync(() => _database.RemoveMediaFilesAsync([.. files.Select(f => f.Path)], IncludeOfDeleted));
    }

    // --- database file ------------------------------------------------------------------------

    public bool CanCompact => _report.ReclaimableBytes > 0;
    public string DatabaseText => CanCompact
        ? Texts.Storage.DatabaseCompact(MediaText.Bytes(_report.DatabaseBytes), MediaText.Bytes(_report.ReclaimableBytes))
        : Texts.Storage.DatabaseNoFree(MediaText.Bytes(_report.DatabaseBytes));

    /// <summary>
    /// CanExecute reads the CanCompact property; Show refreshes it after every read.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanCompact))]
    private Task Compact() => RunAsync(_database.CompactAsync);

    // --- deleted records ----------------------------------------------------------------------

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasDeletions), nameof(HasTicked), nameof(ForgetLabel))]
    public partial IReadOnlyList<DeletedRow> Deletions { get; private set; } = Array.Empty<DeletedRow>();

    public bool HasDeletions => Deletions.Count > 0;
    public bool HasTicked => Deletions.Any(d => d.IsSelected);
    public string ForgetLabel => Texts.Storage.Forget(Deletions.Count(d => d.IsSelected));

    /// <summary>The result of the last forget, until the next.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasMessage))]
    public partial string? Message { get; private set; }

    public bool HasMessage => Message is not null;

    /// <summary>Ticks every deletion, or none when all are ticked already.</summary>
    [RelayCommand]
    private void SelectAll()
    {
        // If any row is unticked, every row is ticked; only when all are ticked are they all
        // cleared. With no rows, All is true, so tick is false and nothing changes.
        var tick = !Deletions.All(d => d.IsSelected);
        foreach (var row in Deletions) row.IsSelected = tick;
    }

    [RelayCommand]
    private async Task Forget()
    {
        // Snapshot of the ticked rows, so the confirmation count and the forgotten set match.
        var ticked = Deletions.Where(d => d.IsSelected).ToList();
        if (ticked.Count == 0) return;
        var confirm = new MessageDialogViewModel
        {
            Title = Texts.Storage.ForgetTitle(ticked.Count),
            Message = Texts.Storage.ForgetMessage,
            ConfirmText = Texts.Storage.ForgetConfirm,
            IsDestructive = true
        };
        if (!await _showDialog(confirm)) return;
        // Cleared before the change, so a result from an earlier forget does not stay on screen if
        // this one fails.
        Message = null;
        await RunAsync(async () =>
        {
            // One TxnId is sent per ticked deletion. The history phrase uses the summed row
            // counts, so two deletions of 3 and 4 rows give 7.
            var result = await _database.ForgetAsync([.. ticked.Select(d => d.Change.TxnId)],
                Texts.ToolsHistory.ForgotDeleted(ticked.Sum(d => d.Change.Rows)));
            // The backups made so far still hold what was forgotten; they go only when asked, and
            // only after a new backup holds the tree as it is now.
            var backups = new MessageDialogViewModel
            {
                Title = Texts.Storage.DeleteOldBackupsTitle,
                Message = Texts.Storage.DeleteOldBackupsMessage,
                ConfirmText = Texts.Storage.DeleteOldBackupsConfirm,
                CancelText = Texts.Storage.KeepOldBackups,
                IsDestructive = true
            };
            if (await _showDialog(backups))
            {
                // Taken before the new backup is made, so that backup is newer than the cutoff and
                // survives the removal of the older ones.
                var before = DateTimeOffset.Now;
                await _database.BackUpAsync(onlyIfDue: false, _backupsToKeep());
                var removed = await _database.DeleteBackupsBeforeAsync(before);
                Message = Texts.Storage.ForgottenRowsAndBackups(result.Rows, removed);
            }
            else
            {
                Message = Texts.Storage.ForgottenRows(result.Rows);
            }
        });
    }

    // --- reading ------------------------------------------------------------------------------

    public void Attach()
    {
        if (_attached) return;
        _attached = true;
        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnCurrentChanged;
        // Started without awaiting; Reload catches its own expected failures and shows them as the
        // notice.
        _ = Reload();
    }

    public void Detach()
    {
        if (!_attached) return;
        _attached = false;
        _database.DataChanged -= OnDataChanged;
        _database.CurrentChanged -= OnCurrentChanged;
        // Makes any read still running fail its version check, so it leaves the page's state
        // untouched.
        _version++;
    }

    public void Dispose() => Detach();

    /// <summary>
    /// Each data change starts a fresh read on the UI thread, where the bound properties are set.
    /// </summary>
    private void OnDataChanged(object? sender, DataChangedEventArgs e) =>
        Avalonia.Threading.Dispatcher.UIThread.Post(() => _ = Reload());

    private void OnCurrentChanged(object? sender, EventArgs e) => Avalonia.Threading.Dispatcher.UIThread.Post(() =>
    {
        OnPropertyChanged(nameof(IsDatabaseOpen));
        // Empties the report and rows at once, so nothing from the previous database stays on
        // screen while the new one is read.
        Show(StorageReport.Empty, []);
        _ = Reload();
    });

    [RelayCommand]
    public async Task Reload()
    {
        // The number is taken before the checks, so even a reload that returns early makes older
        // reads discard their results.
        var version = ++_version;
        if (!_attached || _database.Current is null) return;
        IsLoading = true;
        try
        {
            var report = await _database.ReadStorageAsync();
            var deletions = await _database.ReadDeletionsAsync();
            // Both reads are awaited first; if another Reload or a Detach happened meanwhile,
            // these results are dropped.
            if (version != _version) return;
            Notice = null;
            Show(report, [.. deletions.Select(d => new DeletedRow(d))]);
        }
        catch (Exception e) when (e is InvalidOperationException or IOException)
        {
            if (version == _version) Notice = e.Message;
        }
        finally
        {
            // Only the newest read clears the loading flag, so an older read finishing late cannot
            // hide the spinner of a newer one.
            if (version == _version) IsLoading = false;
        }
    }

    private void Show(StorageReport report, IReadOnlyList<DeletedRow> deletions)
    {
        _report = report;
        // Handlers move from the old rows to the new ones, so discarded rows no longer raise
        // HasTicked or ForgetLabel.
        foreach (var row in Deletions) row.PropertyChanged -= OnRowChanged;
        foreach (var row in deletions) row.PropertyChanged += OnRowChanged;
        Deletions = deletions;
        // These properties are computed from _report and are not generated, so each has to be
        // raised by hand here.
        OnPropertyChanged(nameof(HasUnused));
        OnPropertyChanged(nameof(UnusedText));
        OnPropertyChanged(nameof(HasOfDeleted));
        OnPropertyChanged(nameof(OfDeletedText));
        OnPropertyChanged(nameof(CanCompact));
        OnPropertyChanged(nameof(DatabaseText));
        DeleteFilesCommand.NotifyCanExecuteChanged();
        CompactCommand.NotifyCanExecuteChanged();
    }

    private void OnRowChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only a tick change affects HasTicked and the count in ForgetLabel.
        if (e.PropertyName != nameof(DeletedRow.IsSelected)) return;
        OnPropertyChanged(nameof(HasTicked));
        OnPropertyChanged(nameof(ForgetLabel));
    }

    /// <summary>Runs one change, shows why it failed if it did, and reads the storage again.</summary>
    private async Task RunAsync(Func<Task> change)
    {
        // Cleared first, so a notice left over from an earlier failure does not outlive a change
        // that succeeds.
        Notice = null;
        try
        {
            await change();
        }
        catch (Exception e) when (e is InvalidOperationException or IOException or UnauthorizedAccessException)
        {
            Notice = e.Message;
        }
        // Reads again even after a failure, so the page shows what the database now holds.
        await Reload();
    }
}
