/*
 * Keeps a list of online-search rows for the open database in step with it and runs the commands
 * that change them. Attach subscribes to the database's change events and loads once; each event
 * reloads through the UI-thread delegate, and Detach or Dispose unsubscribes. Edit-style commands
 * open a form through the optional dialog delegate, and destructive ones first ask for
 * confirmation. Every write passes through Write, so read or write failures of the handled kinds
 * end up as a Notice text rather than an exception.
 */
using Solnolio.Core.OnlineSearches;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>Suche-Online-Einträge der geöffneten Datenbank verwalten.</summary>
public sealed partial class OnlineSearchesViewModel : ViewModelBase, IDisposable
{
    private readonly IDatabaseService _database;
    /// <summary>
    /// Receives each change-event reload, so Rows and the property notifications happen on the
    /// thread the caller's delegate chooses.
    /// </summary>
    private readonly Action<Action> _onUiThread;
    /// <summary>
    /// When null, Add, Edit and Duplicate do nothing, while Confirm answers yes on its own.
    /// </summary>
    private readonly Func<DialogViewModel, Task<bool>>? _showDialog;
    /// <summary>
    /// Guards against subscribing twice and makes Reload a no-op while detached.
    /// </summary>
    private bool _attached;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasNotice))]
    public partial string? Notice { get; private set; }

    public bool HasNotice => Notice is not null;

    public OnlineSearchesViewModel(IDatabaseService database, Action<Action> onUiThread,
                                   Func<DialogViewModel, Task<bool>>? showDialog = null)
    {
        _database = database;
        _onUiThread = onUiThread;
        _showDialog = showDialog;
        Rows = [];
    }

    public bool IsDatabaseOpen => _database.Current is not null;

    [ObservableProperty]
    public partial IReadOnlyList<OnlineSearchRow> Rows { get; private set; }

    public void Attach()
    {
        // A second Attach returns here; without this the handlers would be added twice and every
        // change would reload twice.
        if (_attached) return;
        _attached = true;
        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnDataChanged;
        // The returned task is not awaited; the handled failures still land in Notice.
        Reload();
    }

    public void Detach()
    {
        if (!_attached) return;
        _attached = false;
        _database.DataChanged -= OnDataChanged;
        _database.CurrentChanged -= OnDataChanged;
    }

    public void Dispose() => Detach();

    /// <summary>
    /// Both database events share this handler; IsDatabaseOpen is derived from Current, so its
    /// change has to be announced by hand.
    /// </summary>
    private void OnDataChanged(object? sender, EventArgs e) => _onUiThread(() =>
    {
        OnPropertyChanged(nameof(IsDatabaseOpen));
        Reload();
    });

    // --- Laden -----------------------------------------------------------------

    /// <summary>Die eingebauten Suchen und die selbst gepflegten lesen.</summary>
    [RelayCommand]
    public async Task Reload()
    {
        if (!_attached) return;
        try
        {
            // With no database open the list is empty and no read is made.
            IReadOnlyList<OnlineSearchRow> rows = _database.Current is null
                ? []
                : [.. (await _database.ReadOnlineSearchesAsync())
                      .Select(s => new OnlineSearchRow(s))];
            Rows = rows;
            // A successful read clears any earlier error, including one left by Write.
            Notice = null;
        }
        catch (Exception e) when (e is InvalidOperationException or IOException)
        {
            // Only these two exception kinds become a notice; any other propagates to the caller.
            Notice = e.Message;
        }
    }

    // --- Anlegen, ändern, kopieren ----------------------------------------------

    [RelayCommand]
    private Task Add() => EditAsync(null, null);

    /// <summary>
    /// Edit passes the row's search as both the entry to replace and the form's start values; Add
    /// passes null for both, and Duplicate passes null as the entry with a renamed copy as the
    /// start, so saving a duplicate creates a new entry.
    /// </summary>
    [RelayCommand]
    private Task Edit(OnlineSearchRow? row) => row is null ? Task.CompletedTask : EditAsync(row.Search, row.Search);

    /// <summary>Kopieren öffnet das Formular mit den Daten der Kopiervorlage — Name mit
    /// „(Kopie)" — und legt bei OK einen neuen freien Eintrag an.</summary>
    [RelayCommand]
    private Task Duplicate(OnlineSearchRow? row) => row is null
        ? Task.CompletedTask
        : EditAsync(null, row.Search with { Name = Solnolio.Core.Localization.Texts.OnlineSearches.CopyName(row.Name) });

    private async Task EditAsync(OnlineSearch? existing, OnlineSearch? start)
    {
        // Without a dialog delegate or an open database nothing is shown or saved.
        if (_showDialog is null || _database.Current is null) return;
        var dialog = new OnlineSearchDialogViewModel(start)
        {
            Title = existing is null ? Solnolio.Core.Localization.Texts.OnlineSearches.AddTitle
                                     : Solnolio.Core.Localization.Texts.OnlineSearches.EditTitle(existing.Name),
            ConfirmText = existing is null ? Solnolio.Core.Localization.Texts.Common.Add : Solnolio.Core.Localization.Texts.Common.Save
        };
        // A cancelled form writes nothing.
        if (!await _showDialog(dialog)) return;

        var input = dialog.ToInput();
        // A null existing entry means a new search, which also picks the added rather than the
        // changed history text.
        await Write(() => _database.SaveOnlineSearchAsync(existing, input,
            existing is null ? Solnolio.Core.Localization.Texts.OnlineSearchesHistory.AddedSearch(input.Name)
                             : Solnolio.Core.Localization.Texts.OnlineSearchesHistory.ChangedSearch(input.Name)));
    }

    /// <summary>Ausblenden und wieder einblenden.</summary>
    [RelayCommand]
    private Task ToggleHidden(OnlineSearchRow? row) => row is null
        ? Task.CompletedTask
        : Write(() => _database.SetOnlineSearchHiddenAsync(row.Search, !row.IsHidden,
            row.IsHidden ? Solnolio.Core.Localization.Texts.OnlineSearchesHistory.ShowedSearch(row.Name)
                         : Solnolio.Core.Localization.Texts.OnlineSearchesHistory.HidSearch(row.Name)));

    /// <summary>„Neue Adresse" auf der veralteten Karte — der Eintrag folgt wieder
    /// der eingebauten Suche.</summary>
    [RelayCommand]
    private Task UseNewAddress(OnlineSearchRow? row) => row?.Search.OwnId is { } id
        ? Write(() => _database.FollowShippedOnlineSearchAsync(id, true, Solnolio.Core.Localization.Texts.OnlineSearchesHistory.TookNewAddress(row.Name)))
        : Task.CompletedTask;

    /// <summary>„Behalten" auf der veralteten Karte — der Eintrag behält seine
    /// Adresse.</summary>
    [RelayCommand]
    private Task KeepMine(OnlineSearchRow? row) => row?.Search.OwnId is { } id
        ? Write(() => _database.FollowShippedOnlineSearchAsync(id, false, Solnolio.Core.Localization.Texts.OnlineSearchesHistory.KeptAddress(row.Name)))
        : Task.CompletedTask;

    /// <summary>Die geänderte Karte der eingebauten Suche verwerfen: der eigene Eintrag
    /// wird gelöscht — verlangt die Bestätigung.</summary>
    [RelayCommand]
    private async Task Restore(OnlineSearchRow? row)
    {
        // Restore applies only to shipped searches that have an own entry; the pattern binds that
        // entry's id for the delete.
        if (row?.Search is not { IsShipped: true, OwnId: { } id }) return;
        if (!await Confirm(Solnolio.Core.Localization.Texts.OnlineSearches.RestoreTitle(row.Name),
                           Solnolio.Core.Localization.Texts.OnlineSearches.RestoreMessage,
                           Solnolio.Core.Localization.Texts.OnlineSearches.Restore)) return;
        // Den Namen vor dem Löschen mitnehmen — der „zurückgeholt"-Eintrag gehört
        // zur eingebauten Suche.
        var shipped = OnlineSearchList.Find(row.Search.ShippedId)?.Name ?? row.Name;
        // The history text uses the shipped search's name as found by ShippedId, falling back to
        // the row's name when the lookup gives null.
        await Write(() => _database.DeleteOnlineSearchAsync(id, Solnolio.Core.Localization.Texts.OnlineSearchesHistory.RestoredSearch(shipped)));
    }

    /// <summary>Die eigene Suche löschen — verlangt die Bestätigung.</summary>
    [RelayCommand]
    private async Task Delete(OnlineSearchRow? row)
    {
        // Only non-shipped searches with an own id can be deleted here; shipped ones go through
        // Restore.
        if (row?.Search is not { IsShipped: false, OwnId: { } id }) return;
        if (!await Confirm(Solnolio.Core.Localization.Texts.OnlineSearches.DeleteTitle(row.Name),
                           Solnolio.Core.Localization.Texts.OnlineSearches.DeleteMessage,
                           Solnolio.Core.Localization.Texts.Common.Delete)) return;
        await Write(() => _database.DeleteOnlineSearchAsync(id, Solnolio.Core.Localization.Texts.OnlineSearchesHistory.DeletedSearch(row.Name)));
    }

    /// <summary>
    /// With no dialog delegate the short-circuit returns true, so the deletion proceeds unasked.
    /// </summary>
    private async Task<bool> Confirm(string title, string message, string confirm) => _showDialog is null
        || await _showDialog(new MessageDialogViewModel
        {
            IsUndoable = true,
            Title = title,
            Message = message,
            ConfirmText = confirm,
            IsDestructive = true
        });

    /// <summary>
    /// Write never clears Notice itself; only a later successful Reload does.
    /// </summary>
    private async Task Write(Func<Task> write)
    {
        try
        {
            await write();
        }
        catch (Exception e) when (e is InvalidOperationException or IOException or NotSupportedException)
        {
            Notice = e.Message;
        }
    }
}
