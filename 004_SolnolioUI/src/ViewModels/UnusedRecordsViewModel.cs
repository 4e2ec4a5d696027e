/*
 * Keeps a list of the records the open database reports as unused, and deletes the rows the user
 * ticks once a confirm dialog agrees. A view calls Attach to subscribe to the database's data and
 * current-database events and start a read, and calls Detach to stop. Each Load bumps _version,
 * and a finished read applies its rows on the UI thread only if no later Load or Detach has bumped
 * it again. A tick on any row is passed on as a change to the counts and labels computed from
 * Rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The tool listing the sources, citations, media, repositories and collections nothing uses,
/// and deleting the ones ticked, undoably.
/// </summary>
public sealed partial class UnusedRecordsViewModel : ViewModelBase, IDisposable
{
    private readonly IDatabaseService _database;
    private readonly Action<Action> _onUiThread;
    private readonly Func<DialogViewModel, Task<bool>> _showDialog;
    private readonly ShortcutMap? _shortcuts;
    /// <summary>
    /// True between Attach and Detach; both return early on a repeat call, so the database events
    /// are never subscribed twice.
    /// </summary>
    private bool _attached;
    /// <summary>
    /// Set only by a successful read and cleared when the current database changes; a failed read
    /// leaves it as it was.
    /// </summary>
    private bool _read;
    /// <summary>
    /// Generation counter. For example, Load takes 5 and starts a read, then a data change calls
    /// Load again and takes 6; when the first read ends it sees 6, not 5, and drops its rows.
    /// </summary>
    private int _version;

    public UnusedRecordsViewModel(IDatabaseService database, Action<Action> onUiThread,
        Func<DialogViewModel, Task<bool>> showDialog, ShortcutMap? shortcuts = null)
    {
        _database = database;
        _onUiThread = onUiThread;
        _showDialog = showDialog;
        _shortcuts = shortcuts;
    }

    public bool HasDatabase => _database.Current is not null;
    public string Heading => Texts.Unused.Heading;

    /// <summary>What the tool is for, naming the undo key when there is one.</summary>
    public string Intro => _shortcuts?.Text("undo") is { Length: > 0 } key ? Texts.Unused.HelpWithKey(key) : Texts.Unused.Help;

    public string EmptyState => Texts.Unused.Empty;

    [ObservableProperty]
    public partial bool LoadBusy { get; private set; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasError))]
    public partial string? Error { get; private set; }

    public bool HasError => Error is not null;

    /// <summary>
    /// The derived properties named here are computed from Rows on every get, so changing Rows must
    /// raise them.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsEmpty), nameof(Summary), nameof(HasTicked), nameof(ArchiveLabel))]
    public partial IReadOnlyList<UnusedRow> Rows { get; private set; } = Array.Empty<UnusedRow>();

    /// <summary>True once a read has found nothing, so the empty text never shows while reading.</summary>
    public bool IsEmpty => _read && Rows.Count == 0;

    public bool HasTicked => Rows.Any(r => r.IsSelected);

    public string ArchiveLabel => Texts.Unused.Delete(Rows.Count(r => r.IsSelected));

    /// <summary>"3 sources, 1 media item": how many of each kind are listed.</summary>
    public string Summary => string.Join(", ", Rows.GroupBy(r => r.Record.Kind).OrderBy(g => g.Key).Select(g => g.Key switch
    {
        UnusedKind.Source => Texts.Unused.Sources(g.Count()),
        UnusedKind.Citation => Texts.Unused.Citations(g.Count()),
        UnusedKind.Media => Texts.Unused.MediaItems(g.Count()),
        UnusedKind.Repository => Texts.Unused.Repositories(g.Count()),
        _ => Texts.Unused.Collections(g.Count()),
    }));

    public void Attach()
    {
        if (_attached) return;
        _attached = true;
        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnCurrentChanged;
        // Reads at once, so the list fills without waiting for a data change.
        Load();
    }

    public void Detach()
    {
        if (!_attached) return;
        _attached = false;
        _database.DataChanged -= OnDataChanged;
        _database.CurrentChanged -= OnCurrentChanged;
        // A read still running finds a different version and drops its result.
        _version++;
    }

    public void Dispose() => Detach();

    /// <summary>
    /// Any data change reloads the whole list; Load sets bound properties, so it is handed to
    /// _onUiThread.
    /// </summary>
    private void OnDataChanged(object? sender, DataChangedEventArgs e) => _onUiThread(Load);

    private void OnCurrentChanged(object? sender, EventArgs e) => _onUiThread(() =>
    {
        OnPropertyChanged(nameof(HasDatabase));
        // Cleared before Show because the IsEmpty change raised by the new Rows must read false.
        // The old database's rows go at once and no empty text shows while the new read runs.
        _read = false;
        Show(Array.Empty<UnusedRow>());
        Load();
    });

    [RelayCommand]
    private void Load()
    {
        // The counter is bumped before the check, so even a call that reads nothing, such as after
        // the database closes, voids any read still running.
        var version = ++_version;
        if (!_attached || _database.Current is null)
        {
            LoadBusy = false;
            return;
        }
        LoadBusy = true;
        _ = LoadAsync(version);
    }

    private async Task LoadAsync(int version)
    {
        try
        {
            // With ConfigureAwait(false) the rest of this method may run on any thread, which is
            // why each state change below goes through _onUiThread.
            var records = await _database.ReadUnusedAsync().ConfigureAwait(false);
            _onUiThread(() =>
            {
                // The check runs on the UI thread, where _version is also written, so it compares
                // against the latest Load or Detach.
                if (version != _version) return;
                Error = null;
                // Set before Show, since the Rows change raised inside Show is what refreshes
                // IsEmpty.
                _read = true;
                Show([.. records.Select(r => new UnusedRow(r, KindName(r.Kind)))]);
                LoadBusy = false;
            });
        }
        catch (Exception e) when (e is InvalidOperationException or IOException)
        {
            _onUiThread(() =>
            {
                if (version != _version) return;
                Error = e.Message;
                LoadBusy = false;
            });
        }
    }

    private void Show(IReadOnlyList<UnusedRow> rows)
    {
        // The old rows are unhooked while Rows still holds them, so a row no longer listed can't
        // raise HasTicked or ArchiveLabel.
        foreach (var row in Rows) row.PropertyChanged -= OnRowChanged;
        foreach (var row in rows) row.PropertyChanged += OnRowChanged;
        Rows = rows;
    }

    private void OnRowChanged(object? sender, PropertyChangedEventArgs e)
    {
        // A tick doesn't replace Rows, so nothing else would refresh HasTicked and ArchiveLabel.
        // Other row properties are ignored.
        if (e.PropertyName != nameof(UnusedRow.IsSelected)) return;
        OnPropertyChanged(nameof(HasTicked));
        OnPropertyChanged(nameof(ArchiveLabel));
    }

    /// <summary>Ticks every row, or none when all are ticked already.</summary>
    [RelayCommand]
    private void TickAll()
    {
        // With 2 of 3 rows ticked, All is false and every row is ticked; with all 3 ticked, every
        // row is unticked. On an empty list All is true, and the loop does nothing.
        var tick = !Rows.All(r => r.IsSelected);
        foreach (var row in Rows) row.IsSelected = tick;
    }

    [RelayCommand]
    private async Task ArchiveTicked()
    {
        // Taken before the dialog is awaited, so what is deleted is what was ticked when the
        // command ran.
        var ticked = Rows.Where(r => r.IsSelected).ToList();
        if (ticked.Count == 0) return;
        var confirm = new MessageDialogViewModel
        {
            Title = ticked.Count == 1 ? Texts.Unused.DeleteOneTitle(ticked[0].Title) : Texts.Unused.DeleteTitle(ticked.Count),
            Message = Texts.Unused.DeleteMessage,
            ConfirmText = Texts.Common.Delete,
            IsDestructive = true,
            IsUndoable = true
        };
        // A false result means the user cancelled, and nothing is deleted.
        if (!await _showDialog(confirm)) return;
        try
        {
            // Rows is not changed here. The list only changes through a later Load, such as one
            // started by a DataChanged event.
            await _database.DeleteUnusedAsync([.. ticked.Select(r => r.Record)],
                ticked.Count == 1 ? Described(ticked[0]) : Texts.ToolsHistory.DeletedUnused(ticked.Count));
        }
        catch (Exception e) when (e is InvalidOperationException or IOException)
        {
            Error = e.Message;
        }
    }

    /// <summary>
    /// The last arm serves any kind not named above.
    /// </summary>
    private static Phrase Described(UnusedRow row) => row.Record.Kind switch
    {
        UnusedKind.Source => Texts.ToolsHistory.DeletedUnusedSource(row.Title),
        UnusedKind.Citation => Texts.ToolsHistory.DeletedUnusedCitation(row.Title),
        UnusedKind.Media => Texts.ToolsHistory.DeletedUnusedMedia(row.Title),
        UnusedKind.Repository => Texts.ToolsHistory.DeletedUnusedRepository(row.Title),
        _ => Texts.ToolsHistory.DeletedUnusedCollection(row.Title),
    };

    private static string KindName(UnusedKind kind) => kind switch
    {
        UnusedKind.Source => Texts.Common.Source,
        UnusedKind.Citation => Texts.Common.Citation,
        UnusedKind.Media => Texts.Unused.MediaItem,
        UnusedKind.Repository => Texts.Common.Repository,
        _ => Texts.Unused.Collection,
    };
}
