/*
 * Lists the user's own historical events from the open database as display rows and lets the user
 * add, edit and delete them through dialogs. Attach subscribes to the database's data and
 * current-database change events and triggers an initial Reload. Every change event is marshalled
 * onto the UI thread before the rows are rebuilt. Reload turns each stored event into a row with a
 * formatted date and a place or region label. Failures from reading or writing are shown through
 * Notice rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core.History;
using Solnolio.Core.Localization;
using Solnolio.Core.Places;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

public sealed partial class HistoricalEventsViewModel : ViewModelBase, IDisposable
{
    private readonly IDatabaseService _database;
    /// <summary>
    /// Event handlers post their work through this delegate, so property changes are raised on the
    /// UI thread.
    /// </summary>
    private readonly Action<Action> _onUiThread;
    /// <summary>
    /// When this is null, Add, Edit and Delete do nothing; the Task result is true only when the
    /// user confirms the dialog.
    /// </summary>
    private readonly Func<DialogViewModel, Task<bool>>? _showDialog;
    /// <summary>
    /// When this is null, the edit dialog gets no place list, formatter, default country or
    /// completer.
    /// </summary>
    private readonly PlacePreferences? _places;
    private readonly DatePreferences _dates;
    /// <summary>
    /// Guards against subscribing twice, and makes Reload a no-op while detached.
    /// </summary>
    private bool _attached;

    public HistoricalEventsViewModel(
        IDatabaseService database,
        Action<Action> onUiThread,
        Func<DialogViewModel, Task<bool>>? showDialog = null,
        DatePreferences? dates = null,
        PlacePreferences? places = null)
    {
        _database = database;
        _onUiThread = onUiThread;
        _showDialog = showDialog;
        _places = places;
        _dates = dates ?? new DatePreferences(new Solnolio.Core.Settings.DateSettings());
        Rows = [];
    }

    public bool IsDatabaseOpen => _database.Current is not null;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEmpty))]
    public partial IReadOnlyList<OwnHistoricalRow> Rows { get; private set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEmpty))]
    public partial bool HasRead { get; private set; }

    /// <summary>
    /// Before the first successful read, or with no database open, this stays false even though
    /// Rows is empty, so the empty state shows only for a real empty result.
    /// </summary>
    public bool ShowsEmpty => HasRead && Rows.Count == 0;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasNotice))]
    public partial string? Notice { get; private set; }

    public bool HasNotice => Notice is not null;

    public string Heading => Texts.Historical.OwnHeading;
    public string Help => Texts.Historical.OwnHelp;

    public void Attach()
    {
        // Attach is idempotent; Reload is started but not awaited.
        if (_attached) return;
        _attached = true;
        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnDataChanged;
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
    /// Both database events share this handler, and IsDatabaseOpen is computed, so its change must
    /// be raised by hand.
    /// </summary>
    private void OnDataChanged(object? sender, EventArgs e) =>
        _onUiThread(() =>
        {
            OnPropertyChanged(nameof(IsDatabaseOpen));
            Reload();
        });

    [RelayCommand]
    public async Task Reload()
    {
        if (!_attached) return;
        try
        {
            // With no open database the list becomes empty and HasRead false.
            var read = _database.Current is null
                ? Array.Empty<OwnHistoricalEvent>()
                : await _database.ReadHistoricalEventsAsync();
            var rows = new List<OwnHistoricalRow>();
            // For the place label, an event with a place id or a recorded place uses PlaceName,
            // then the recorded text, then an empty string; otherwise its region name is used,
            // with a null region treated as "world".
            rows.AddRange(read.Select(e => new OwnHistoricalRow(
                e, _dates.Formatter.Format(e.DateValue, e.DatePhrase) ?? "",
                e.PlaceId is not null || e.PlaceRecorded is not null
                    ? e.PlaceName ?? e.PlaceRecorded ?? ""
                    : HistoricalRegions.Name(e.Region ?? "world"))));
            // A fresh list is assigned so the property setter raises change notification.
            Rows = [.. rows];

            HasRead = _database.Current is not null;
            Notice = null;
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            // Only these exception types are caught, and Rows keeps its previous contents.
            Notice = ex.Message;
        }
    }

    [RelayCommand]
    private Task Add() => Edit(null);

    [RelayCommand]
    private async Task Edit(OwnHistoricalRow? row)
    {
        // A null row means adding a new event, so the dialog starts with no existing event.
        if (_showDialog is null || _database.Current is null) return;
        var form = row?.Event;
        var dialog = new HistoricalEventDialogViewModel(form, _dates.Formatter,
            _places is null ? null : await PlacePreferences.PlacesAsync(),
            _places is null ? null : await _places.FormatterAsync(),
            _places?.DefaultCountry,
            _places?.CompleterAsync())
        {
            Title = row is null ? Texts.Historical.AddOwnTitle : Texts.Historical.EditOwnTitle(row.Title),
            ConfirmText = row is null ? Texts.Common.Add : Texts.Common.Save,
        };
        // A cancelled dialog writes nothing.
        if (!await _showDialog(dialog)) return;

        var input = dialog.ToInput();
        try
        {
            if (row is null)
                await _database.AddHistoricalEventAsync(input, Texts.ToolsHistory.AddedHistoricalEvent(input.Title));
            else
                await _database.UpdateHistoricalEventAsync(row.Event.Id, input, Texts.ToolsHistory.ChangedHistoricalEvent(input.Title));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException or NotSupportedException)
        {
            Notice = ex.Message;
        }
    }

    [RelayCommand]
    private async Task Delete(OwnHistoricalRow row)
    {
        if (_showDialog is null || _database.Current is null) return;
        var dialog = new MessageDialogViewModel
        {
            Title = Texts.Historical.DeleteOwnTitle(row.Title),
            Message = Texts.Historical.DeleteOwnMessage,
            ConfirmText = Texts.Common.Remove,
            IsDestructive = true
        };
        // Deletion happens only after the destructive confirmation returns true.
        if (!await _showDialog(dialog)) return;
        try
        {
            await _database.DeleteHistoricalEventAsync(row.Event.Id, Texts.ToolsHistory.DeletedHistoricalEvent(row.Title));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            Notice = ex.Message;
        }
    }
}
