using System.Collections.ObjectModel;
using System.Globalization;
using Solnolio.Core.Changes;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

// Settings for syncing the open tree and pairing phones and computers with it.
public sealed partial class SyncSettingsViewModel : ViewModelBase
{
    private readonly ISyncService _sync;
    private readonly IDatabaseService _databases;
    private readonly Func<DialogViewModel, Task<bool>> _showDialog;
    // Puts work back on the UI thread: the sync state can change off it.
    private readonly Action<Action> _onUiThread;
    // How long a sync must run before its badge appears.
    private readonly TimeSpan _syncingDelay;
    private int _syncingRound;
    private SyncState _lastState = SyncState.Off;

    public ObservableCollection<SyncDeviceRow> Devices { get; } = new();

    public ObservableCollection<SyncConflictRow> Conflicts { get; } = new();

    public SyncSettingsViewModel(ISyncService sync, IDatabaseService databases,
        Func<DialogViewModel, Task<bool>> showDialog, Action<Action> onUiThread,
        TimeSpan? syncingDelay = null)
    {
        _sync = sync;
        _databases = databases;
        _showDialog = showDialog;
        _onUiThread = onUiThread;
        // Half a second unless a caller passes its own delay; zero or less shows the syncing badge
        // at once.
        _syncingDelay = syncingDelay ?? TimeSpan.FromSeconds(0.5);
        Server = sync.DefaultServer;
        // The status event can fire off the UI thread, so Refresh is marshalled through
        // onUiThread.
        sync.StatusChanged += (_, _) => onUiThread(Refresh);
        // Opening a different drive changes everything this screen is about.
        databases.CurrentChanged += (_, _) => onUiThread(() =>
        {
            // Pairing details, messages and both lists belong to the previous tree, so they are
            // dropped before Refresh reads the new one.
            PairingCode = null;
            PairingExpires = null;
            PairingLink = null;
            IsComputerCode = false;
            Message = null;
            Devices.Clear();
            Conflicts.Clear();
            Refresh();
        });
        Refresh();
    }

    // Asked each time the conflicts load.
    public Func<DateFormatter>? Dates { get; init; }

    // Whether this build provides sync at all.
    public bool IsAvailable => _sync.IsAvailable;

    // Whether a tree is open for the sync actions to act on.
    public bool HasTree => _databases.Current is not null;

    public SyncStatus Status => _sync.Status;

    public bool IsOff => IsAvailable && HasTree && Status.State == SyncState.Off;

    /// <summary>
    /// Off and NotPairedHere are the states that do not count as on.
    /// </summary>
    public bool IsOn => HasTree && Status.State
        is SyncState.Synced or SyncState.Syncing or SyncState.NeedsUpdate
            or SyncState.Offline or SyncState.Paused or SyncState.Problem;

    // Another tree has been synced here, so joining means switching.
    public bool IsNotPairedHere => HasTree && Status.State == SyncState.NotPairedHere;

    // The tree is still in the cloud, but this drive has set sync aside for a reason it
    // can say.
    public bool IsPaused => HasTree && Status.State == SyncState.Paused;

    public bool IsRestored => IsPaused && Status.Pause == SyncPause.Restored;

    public bool IsForgotten => IsPaused && Status.Pause == SyncPause.Forgotten;

    // Why it is paused, when a sync knows.
    public string? PauseProblem => IsPaused ? Status.Problem : null;

    public bool HasNoTree => IsAvailable && !HasTree;

    /// <summary>
    /// With no tree open, joining is offered whatever the state is.
    /// </summary>
    public bool CanJoin => IsAvailable && (!HasTree || Status.State == SyncState.Off);

    public string ConflictCountText => Texts.SettingsSync.ConflictCount(Status.Conflicts);

    public bool HasConflictCount => IsOn && Status.Conflicts > 0;

    public string? Notice => IsOn ? Status.Notice : null;

    // A synced tree says when it last synced.
    public string StatusText => Status.State switch
    {
        SyncState.Synced => Status.LastSynced is { } when
            ? Texts.SettingsSync.SyncedAt(Time(when))
            : Texts.SettingsSync.Synced,
        SyncState.Syncing => Texts.SettingsSync.Syncing,
        SyncState.Offline => Texts.SettingsSync.Offline,
        SyncState.NeedsUpdate => Texts.Sync.NeedsUpdate,
        SyncState.Paused => Texts.SettingsSync.Paused,
        SyncState.Problem => Status.Problem ?? Texts.SettingsSync.Paused,
        _ => ""
    };

    // Just the reason for a pause, empty when there is none.
    public string PauseText => Status.Pause switch
    {
        SyncPause.Restored => Texts.SettingsSync.PausedRestored,
        SyncPause.Forgotten => Texts.SettingsSync.PausedForgotten,
        _ => ""
    };

    // The badge names the conflict count while changes wait to be answered, and the
    // reason while paused.
    public string BadgeText => Status.State switch
    {
        SyncState.NotPairedHere => Texts.SettingsSync.NotPairedHere,
        SyncState.Synced when Status.Conflicts > 0 => ConflictCountText,
        SyncState.Paused => PauseText.Length > 0 ? PauseText : StatusText,
        _ => StatusText
    };

    public string BadgeName => Texts.Shell.SyncButtonName(BadgeText);

    // --- State --------------------------------------------------------------------------

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsBadge), nameof(BadgeSyncing),
        nameof(BadgeOff), nameof(BadgeAttention))]
    public partial SyncBadge Badge { get; private set; }

    public bool ShowsBadge => Badge != SyncBadge.None;

    public bool BadgeSyncing => Badge == SyncBadge.Syncing;

    public bool BadgeOff => Badge == SyncBadge.Off;

    public bool BadgeAttention => Badge == SyncBadge.Attention;

    [ObservableProperty] public partial string? Server { get; set; }

    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(TurnOnCommand))]
    public partial string SetupPassword { get; set; } = "";

    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(JoinCommand))]
    public partial string JoinCode { get; set; } = "";

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(TurnOnCommand), nameof(JoinCommand),
        nameof(PairPhoneCommand), nameof(PairComputerCommand), nameof(SyncNowCommand),
        nameof(ResumeCommand), nameof(ReplaceCommand), nameof(TurnOffCommand),
        nameof(RemoveFromServerCommand))]
    public partial bool IsBusy { get; set; }

    [ObservableProperty] public partial string? Message { get; set; }

    [ObservableProperty] [NotifyPropertyChangedFor(nameof(HasPairingCode))]
    public partial string? PairingCode { get; set; }

    [ObservableProperty] public partial string? PairingExpires { get; set; }

    [ObservableProperty] [NotifyPropertyChangedFor(nameof(HasPairingLink))]
    public partial string? PairingLink { get; set; }

    public bool HasPairingLink => PairingLink is not null;

    public bool HasPairingCode => PairingCode is not null;

    [ObservableProperty] public partial bool IsComputerCode { get; private set; }

    public bool HasConflicts => Conflicts.Count > 0;

    // With sync on, opening the screen loads the devices and the open conflicts.
    public async Task ShowAsync()
    {
        if (IsOn)
        {
            // Device reading is quiet, but conflict loading is not, so its errors reach the caller
            // of ShowAsync.
            await RunQuietlyAsync(LoadDevicesAsync);
            await LoadConflictsAsync();
        }
    }

    // --- Actions ------------------------------------------------------------------------

    [RelayCommand(CanExecute = nameof(CanTurnOn))]
    private Task TurnOn() => RunAsync(async () =>
    {
        // Server is asserted non-null here; the constructor takes it from DefaultServer and the
        // user can change it.
        await _sync.TurnOnAsync(Server!, SetupPassword);
        // The password is cleared only after a successful turn-on; on failure it stays for another
        // try.
        SetupPassword = "";
        Message = Texts.SettingsSync.TurnedOn;
        await LoadDevicesAsync();
    });

    private bool CanTurnOn() => !IsBusy && SetupPassword.Length > 0;

    [RelayCommand(CanExecute = nameof(IsIdle))]
    private Task SyncNow() => RunAsync(() => _sync.SyncNowAsync());

    [RelayCommand(CanExecute = nameof(CanJoinNow))]
    private Task Join() => RunAsync(async () =>
    {
        // The code is passed untrimmed, though CanJoinNow trims it to decide whether joining is
        // allowed.
        var joined = await _sync.JoinAsync(Server!, JoinCode);
        JoinCode = "";
        Message = joined.WasHere
            ? Texts.SettingsSync.AlreadyHere
            : Texts.SettingsSync.Joined(joined.Name);
        // The join has already succeeded, so a failed device read leaves the list empty instead of
        // replacing the joined message.
        await RunQuietlyAsync(LoadDevicesAsync);
    });

    private bool CanJoinNow() => !IsBusy && JoinCode.Trim().Length > 0;

    [RelayCommand(CanExecute = nameof(IsIdle))]
    private Task PairPhone() => ShowCodeAsync(computer: false);

    // A second kind of code, for a computer rather than a phone.
    [RelayCommand(CanExecute = nameof(IsIdle))]
    private Task PairComputer() => ShowCodeAsync(computer: true);

    private Task ShowCodeAsync(bool computer) => RunAsync(async () =>
    {
        // Which kind of code was last shown is recorded only after a code is created; a failure
        // leaves the previous code on screen.
        var code = await _sync.CreatePairingCodeAsync(computer);
        IsComputerCode = computer;
        PairingCode = code.Code;
        PairingLink = code.Link;
        PairingExpires = Texts.SettingsSync.CodeWorksUntil(
            code.ExpiresAt.ToLocalTime().ToString("t", CultureInfo.CurrentCulture));
    });

    [RelayCommand]
    private Task Keep(SyncConflictRow? row) => ResolveAsync(row, useOther: false);

    [RelayCommand]
    private Task UseOther(SyncConflictRow? row) => ResolveAsync(row, useOther: true);

    private Task ResolveAsync(SyncConflictRow? row, bool useOther)
    {
        // A null row does nothing, and IsBusy is left alone.
        if (row is null) return Task.CompletedTask;
        return RunAsync(async () =>
        {
            try
            {
                // Reloaded in the finally below even when resolving throws; the exception still
                // reaches RunAsync, which shows its message.
                await _sync.ResolveConflictAsync(row.Conflict, useOther);
            }
            finally
            {
                // Reloaded either way, so the list shows what is still open.
                await LoadConflictsAsync();
            }
        });
    }

    [RelayCommand]
    private async Task Remove(SyncDeviceRow? row)
    {
        // Rows the device cannot remove are ignored before any dialog opens.
        if (row is null || !row.CanRemove) return;
        // The dialog comes before RunAsync, so IsBusy stays false while the user decides.
        var confirmed = await _showDialog(new MessageDialogViewModel
        {
            Title = Texts.SettingsSync.RemoveTitle(row.Name),
            Message = Texts.SettingsSync.RemoveMessage,
            ConfirmText = Texts.SettingsSync.Remove,
            IsDestructive = true
        });
        if (!confirmed) return;
        await RunAsync(async () =>
        {
            // Devices are reloaded only after a successful revoke; a failure leaves the list as it
            // was.
            await _sync.RevokeAsync(row.Info.Id);
            await LoadDevicesAsync();
        });
    }

    [RelayCommand(CanExecute = nameof(IsIdle))]
    private Task Resume() => RunAsync(() => _sync.ResumeAsync());

    [RelayCommand(CanExecute = nameof(IsIdle))]
    private async Task Replace()
    {
        // The dialog only belongs to the restored state.
        if (IsRestored && !await _showDialog(new MessageDialogViewModel
            {
                Title = Texts.SettingsSync.ReplaceTitle,
                Message = Texts.SettingsSync.ReplaceMessage,
                ConfirmText = Texts.SettingsSync.MakeThisTheTree,
                IsDestructive = true
            })) return;
        // Outside the restored state the replace runs without asking.
        await RunAsync(() => _sync.ReplaceAsync());
    }

    [RelayCommand(CanExecute = nameof(IsIdle))]
    private async Task RemoveFromServer()
    {
        var confirmed = await _showDialog(new MessageDialogViewModel
        {
            Title = Texts.SettingsSync.RemoveFromServerTitle,
            Message = Texts.SettingsSync.RemoveFromServerMessage,
            ConfirmText = Texts.SettingsSync.RemoveFromServer,
            IsDestructive = true
        });
        if (!confirmed) return;
        await RunAsync(async () =>
        {
            await _sync.RemoveFromServerAsync();
            PairingCode = null;
            PairingLink = null;
            Devices.Clear();
            Message = Texts.SettingsSync.RemovedFromServer;
        });
    }

    [RelayCommand(CanExecute = nameof(IsIdle))]
    private async Task TurnOff()
    {
        var confirmed = await _showDialog(new MessageDialogViewModel
        {
            Title = Texts.SettingsSync.TurnOffTitle,
            Message = Texts.SettingsSync.TurnOffMessage,
            ConfirmText = Texts.SettingsSync.TurnOff,
            IsDestructive = true
        });
        if (!confirmed) return;
        await RunAsync(async () =>
        {
            await _sync.TurnOffAsync();
            PairingCode = null;
            PairingLink = null;
            Devices.Clear();
        });
    }

    private bool IsIdle() => !IsBusy;

    // --- Helpers ------------------------------------------------------------------------

    // The conflicts the service still holds, each with both sides and who made them.
    private async Task LoadConflictsAsync()
    {
        var outstanding = await _sync.ReadConflictsAsync();
        // Asked once per load, so every row in it uses the same formatter.
        var readDates = Dates?.Invoke();
        Conflicts.Clear();
        foreach (var conflict in outstanding)
        {
            // A conflict with several fields reads as one comma-separated list, in field order.
            string ShowAll(Func<SyncConflictField, SyncConflictValue> pick) =>
                string.Join(", ", conflict.Fields.Select(
                    f => Show(pick(f), readDates)));
            Conflicts.Add(new SyncConflictRow(
                conflict,
                Texts.SettingsSync.ConflictKept(ShowAll(f => f.Now)),
                Change(conflict.Kept),
                Texts.SettingsSync.ConflictOther(ShowAll(f => f.Other)),
                Change(conflict.Other)));
        }
        // Raised by hand because HasConflicts is computed from the collection and notifies nothing
        // itself.
        OnPropertyChanged(nameof(HasConflicts));
    }

    private string Change(SyncConflictSide side)
    {
        // An unknown device reads as another device; this one as this computer.
        var device = Devices.FirstOrDefault(d => d.Info.Id == side.DeviceId);
        // A device found but without a name also reads as another device.
        var deviceName = device is null ? Texts.SettingsSync.AnotherDevice
            : !device.Info.IsThisDevice ? device.Info.Name ?? Texts.SettingsSync.AnotherDevice
            : Texts.SettingsSync.ThisComputer;
        return Texts.SettingsSync.ConflictChange(
            $"{side.Description}", deviceName, Time(side.MadeAt));
    }

    // A value the way the app shows it: dates and names read through the user's own rules,
    // everything else exactly as it was saved.
    private static string Show(SyncConflictValue value, DateFormatter? formatter)
    {
        // Dates first, then people, then names, then the raw value.
        if (value is null) return Texts.SettingsSync.OtherRecord;
        if (value.Date is { } date)
        {
            // An empty date shows as empty; otherwise the formatter comes first, then the phrase,
            // then the stored value.
            var shown = date.IsEmpty ? null : formatter?.Format(date.Value, date.Phrase) ?? date.Phrase ?? date.Value;
            return shown ?? Texts.SettingsSync.EmptyValue;
        }
        if (value.Person is { } person) return PersonText.Name(person);
        if (value.Name is { } name) return name;
        // An empty string shows the same as a missing one; numbers use the current culture, and
        // any other type reads as another record.
        return value.Raw switch
        {
            null => Texts.SettingsSync.EmptyValue,
            string { Length: 0 } => Texts.SettingsSync.EmptyValue,
            string text => text,
            long number => number.ToString(CultureInfo.CurrentCulture),
            double number => number.ToString(CultureInfo.CurrentCulture),
            _ => Texts.SettingsSync.OtherRecord
        };
    }

    // Reads that are allowed to come back empty.
    private static async Task RunQuietlyAsync(Func<Task> work)
    {
        try
        {
            await work();
        }
        catch (Exception error) when (error is IOException or InvalidOperationException)
        {
            // Leave the screen empty rather than raising a banner nobody asked for.
        }
    }

    private async Task LoadDevicesAsync()
    {
        // Read fully before clearing, so a failed read leaves the previous rows in place.
        var devices = (await _sync.ReadDevicesAsync()).ToList();
        Devices.Clear();
        // This device first, then the most recently seen.
        foreach (var device in devices
                     .OrderByDescending(d => d.IsThisDevice)
                     .ThenByDescending(d => d.LastSeen))
        {
            // A nameless device is still marked as this device.
            var name = device.IsThisDevice
                ? Texts.SettingsSync.ThisDevice(device.Name ?? Texts.SettingsSync.UnnamedDevice)
                : device.Name ?? Texts.SettingsSync.UnnamedDevice;
            var seen = Time(device.LastSeen);
            var detail = device.CanPush
                ? Texts.SettingsSync.SendsChanges(seen)
                : Texts.SettingsSync.ReadsOnly(seen);
            Devices.Add(new SyncDeviceRow(device, name, detail));
        }
    }

    private async Task RunAsync(Func<Task> work)
    {
        // Set before the work so every command bound to IsBusy is disabled until the finally block
        // clears it.
        IsBusy = true;
        // Cleared first so a message left by an earlier action never sits beside the result of
        // this one.
        Message = null;
        try
        {
            await work();
        }
        catch (Exception error) when (error is IOException or InvalidOperationException)
        {
            // Only I/O and invalid-operation errors become the message; any other exception still
            // escapes the command.
            Message = error.Message;
        }
        finally
        {
            IsBusy = false;
            // Runs after every action, failed or not, so the state-bound properties and the badge
            // match the service even when the work threw.
            Refresh();
        }
    }

    private void Refresh()
    {
        OnPropertyChanged(nameof(HasTree));
        OnPropertyChanged(nameof(HasNoTree));
        OnPropertyChanged(nameof(Status));
        OnPropertyChanged(nameof(IsOff));
        OnPropertyChanged(nameof(IsOn));
        OnPropertyChanged(nameof(IsNotPairedHere));
        OnPropertyChanged(nameof(IsPaused));
        OnPropertyChanged(nameof(IsRestored));
        OnPropertyChanged(nameof(IsForgotten));
        OnPropertyChanged(nameof(PauseProblem));
        // Raised by string, not nameof, so it names no member of this class.
        OnPropertyChanged("IsSyncing");
        OnPropertyChanged(nameof(StatusText));
        OnPropertyChanged(nameof(PauseText));
        OnPropertyChanged(nameof(BadgeText));
        OnPropertyChanged(nameof(BadgeName));
        OnPropertyChanged(nameof(CanJoin));
        OnPropertyChanged(nameof(ConflictCountText));
        OnPropertyChanged(nameof(HasConflictCount));
        OnPropertyChanged(nameof(Notice));
        RefreshBadge();
        // Reloads the list when the number of open conflicts has changed.
        if (Status.Conflicts != Conflicts.Count && IsOn)
            _ = RunQuietlyAsync(LoadConflictsAsync);
    }

    // A sync shows on the badge only once it has run longer than the delay; waiting
    // conflicts, a pause, a needed update or a problem ask for attention.
    private void RefreshBadge()
    {
        // With no tree open the badge treats the state as Off, whatever the service last reported.
        var state = HasTree ? Status.State : SyncState.Off;
        if (state == SyncState.Syncing)
        {
            // Only the start of a sync begins a new round.
            if (_lastState != SyncState.Syncing)
            {
                // Each sync start takes a new round number, so a delayed badge from an earlier
                // sync can tell it has been overtaken and stays down.
                var round = ++_syncingRound;
                // A zero or negative delay shows the syncing badge at once; otherwise it waits,
                // and a short sync never flashes it.
                if (_syncingDelay <= TimeSpan.Zero) Badge = SyncBadge.Syncing;
                else _ = ShowSyncingLaterAsync(round);
            }
            // Recorded even when the badge is unchanged, so a run of Syncing reports counts as one
            // round and the next start is recognised.
            _lastState = state;
            return;
        }
        Badge = state switch
        {
            SyncState.Synced when Status.Conflicts > 0 => SyncBadge.Attention,
            SyncState.Synced => SyncBadge.Synced,
            SyncState.NotPairedHere or SyncState.Offline => SyncBadge.Off,
            SyncState.NeedsUpdate or SyncState.Paused or SyncState.Problem => SyncBadge.Attention,
            _ => SyncBadge.None
        };
        // Kept in step with every state, so ShowSyncingLaterAsync can tell whether the sync it was
        // waiting for is still running.
        _lastState = state;
    }

    private async Task ShowSyncingLaterAsync(int round)
    {
        // The wait runs off the UI thread, and the check below runs after it, back on the UI
        // thread.
        await Task.Delay(_syncingDelay);
        _onUiThread(() =>
        {
            // A later sync replaces an earlier round; one that has already finished
            // has already put its own badge up.
            if (round == _syncingRound && _lastState == SyncState.Syncing)
                Badge = SyncBadge.Syncing;
        });
    }

    /// <summary>
    /// Example: 14:05 on the third of March reads as "3 MMM yyyy 14:05" filled in with the current
    /// culture's month name.
    /// </summary>
    private static string Time(DateTimeOffset when) =>
        when.ToLocalTime().ToString("d MMM yyyy HH:mm", CultureInfo.CurrentCulture);
}

// What the sync control shows.
public enum SyncBadge
{
    None,
    Synced,
    Syncing,  // only once a sync has run long enough to be noticed
    Off,
    Attention // changes waiting to be answered, or sync set aside
}
